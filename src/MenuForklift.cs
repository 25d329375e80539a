/*
 * Turns a full gameplay forklift into a still menu display. It registers itself for lookup in
 * Awake, then in Start switches off its control, audio, effect, helper and pallet components. Over
 * the next two frames it brakes every wheel and then lights the forklift with LightColor.
 */
using System.Collections;
using UnityEngine;

public class MenuForklift : MonoBehaviour
{
    public Color LightColor;

    void Awake()
    {
        // CustomizePanel and CustomizePanelPC look this instance up in their Start.
        Dependencies.Set<MenuForklift>(this);
    }

    IEnumerator Start()
    {
        GetComponentInChildren<ForkliftForkController>().VerticalHelper.SetActive(false);
        GetComponentInChildren<ForkliftForkController>().HelperRenderer.enabled = false;
        GetComponentInChildren<ForkliftForkController>().enabled = false;
        GetComponentInChildren<ForceFeedback>().enabled = false;
        GetComponentInChildren<Player>().PalletLocator.gameObject.SetActive(false);
        GetComponentInChildren<Player>().enabled = false;
        GetComponentInChildren<CollisionAudioExtra>().enabled = false;
        GetComponentInChildren<EngineAudio>().enabled = false;
        GetComponentInChildren<fenladex.ForkliftUserControl>().enabled = false;


        // Its own updating is switched off here; it is updated once, by hand, at the end with
        // LightColor.
        var light = GetComponentInChildren<LightmapLightApproximatorV2>();
        light.enabled = false;

        GetComponentInChildren<Pallet>().HelperRenderer.gameObject.SetActive(false);
        GetComponentInChildren<Pallet>().enabled = false;
        GetComponentInChildren<SpeechBubbleController>().enabled = false;

        var comps = GetComponentsInChildren<WheelEffects>();
        foreach (var c in comps)
            c.enabled = false;


        var wheels = this.GetComponentsInChildren<WheelCollider>();
        yield return null;

        foreach (var wheel in wheels)
            wheel.brakeTorque = 1000f;

        yield return null;

        light.UpdateLight(LightColor);
    }
}
