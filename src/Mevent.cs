/// <summary>
/// A game event; which fields are set depends on the type.
/// </summary>
public class Mevent
{
    public enum MeventType
    {
        NewMission,
        MissionCompleted,
        PalletPickup,
        PalletDrop,
        PalletDestroyed,
        ForkliftTipover,
        TimeTrialCompleted,
        NewRank,
        NewRun
    }

    public MeventType Type;
    public Pallet Pallet;
    public RankConfig Rank;
    public float TimeTrialResult;
    public float TimeTrialPriorRecord;

    public Mevent(MeventType type)
    {
        Type = type;
    }
}
