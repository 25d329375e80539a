/*
 * Looks up a prefab for each kind of pallet; the nested enum lists those kinds.
 */
using UnityEngine;
using fenladex;

public class PalletMap : ObjectMap<PalletMap.PalletType, GameObject>
{
    public enum PalletType
    {
        Bottles,
        Crate,
        Armchair,
        Cardboard1,
        Cardboard2,
        BottlesLess,
        CrateDouble,
        Forks,
        Barrels,
        CardboardDogs
    }
}
