/*
 * Turns game events into effects. A destroyed pallet gets a burst at its visual centre. A
 * completed mission spawns the delivered effect and moves the pallet into it. A new mission, after
 * half a second, adds a glow copy of the pallet. Only one glow is kept at a time, and a new run
 * removes it.
 */
using UnityEngine;
using System.Collections;

public class FXManager : MonoBehaviour, IMeventListener<Mevent>
{
    public GameObject PalletDestroyedPrefab;
    public GameObject PalletDeliveredPrefab;
    public GameObject PalletFxPrefab;
    private GameObject palletFx;
    
    void Start()
    {
        MeventDispatcher<Mevent>.Instance.AddListener(this);
    }
    
    void OnDestroy()
    {
        MeventDispatcher<Mevent>.Instance.RemoveListener(this);
    }

    /// <summary>
    /// The earlier glow is removed after the delay, so it stays visible until the new one appears.
    /// </summary>
    IEnumerator CreatePalletFx(Pallet pallet)
    {
        yield return new WaitForSeconds(.5f);

        if( palletFx != null ) {
            Destroy(palletFx);
        }

        palletFx = GameObject.Instantiate(PalletFxPrefab);
        // Target is set before AdvancedGlowEffect's Start runs on a later frame, so the clones are
        // built from this pallet.
        palletFx.GetComponent<AdvancedGlowEffect>().Target = pallet.transform;
        palletFx.transform.SetParent(pallet.transform, false);
    }

    public void OnMevent(Mevent mevent)
    {
        if (mevent.Type == Mevent.MeventType.PalletDestroyed)
        {
            var pallet = mevent.Pallet;
            var destroyedFx = GameObject.Instantiate(PalletDestroyedPrefab);
            destroyedFx.transform.position = pallet.VisualCenter.position;
        }
        else if (mevent.Type == Mevent.MeventType.MissionCompleted)
        {
            StartCoroutine(MisionCompleted(mevent));
        }
        else if (mevent.Type == Mevent.MeventType.NewRun)
        {
            if (palletFx != null)
            {
                Destroy(palletFx);
            }
        }
        else if (mevent.Type == Mevent.MeventType.NewMission)
        {
            StartCoroutine(CreatePalletFx(mevent.Pallet));
        }
    }

    /// <summary>
    /// Waits one frame before spawning the effect and another before moving the pallet under its
    /// "PalletContainer" child.
    /// </summary>
    IEnumerator MisionCompleted(Mevent mevent)
    {
        var pallet = mevent.Pallet;
        yield return null;
        var deliveredFx = GameObject.Instantiate(PalletDeliveredPrefab);
        deliveredFx.transform.position = pallet.transform.position;
        yield return null;
        pallet.transform.SetParent(deliveredFx.transform.Find("PalletContainer"));
    }

}
