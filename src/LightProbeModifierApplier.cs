/*
 * At Start, brightens every baked light probe in the scene by adding addColor as ambient light.
 */
using UnityEngine;

public class LightProbeModifierApplier : MonoBehaviour {
    [SerializeField]
    private Color addColor = new Color(30f / 255, 30f / 255, 30f / 255, 255f / 255) * 0.5f;

    void Start()
    {
        AddLight();
    }

    private void AddLight()
    {
        var p = LightmapSettings.lightProbes.bakedProbes;
        for(int i = 0, c=LightmapSettings.lightProbes.count; i < c; i++) {
            p[i].AddAmbientLight(addColor);
        }
        // The edited array is assigned back so the probes take the change.
        LightmapSettings.lightProbes.bakedProbes = p;
    }
}
