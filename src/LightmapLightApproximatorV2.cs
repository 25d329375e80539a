/*
 * Tints materials to match baked lighting. Every UpdateInterval seconds, it casts rays from
 * RayCasterTransforms and reads the lightmap texel under each hit. It averages the texels, applies
 * a brightness floor, eases toward the result, and writes it, scaled, into material instances.
 * Start waits one frame, then collects renderers and gives each group that shares a material a
 * single instance, which UpdateLight then colours.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LightmapLightApproximatorV2 : MonoBehaviour
{
    public Vector3 RayDirection = new Vector3(0, -1, 0);
    public float RayMaxDistance = 3;

    private RaycastHit raycastHit;
    public LayerMask Mask = -1;

    public float IntensityMul = 1.5f;
    public float IntensityMulPC = 1.0f;
    public float IntensityAddPC = -0.25f;
    /// <summary>
    /// This is a per-update lerp factor that does not scale with time; 0.5 halves the remaining
    /// difference each update.
    /// </summary>
    public float FadeSpeed = 0.5f;
    public float MinBrightness = 0.1f;

    [SerializeField]
    private List<Material> materialInstances= new List<Material>();
    [SerializeField]
    private Color avgLight = Color.white * 0.8f;
    private Color lightmapColor = Color.white;

    public List<Renderer> AffectedRenderers;
    public bool AffectAllChildren = false;

    IEnumerator Start()
    {
        yield return null;

        lightmapColor = avgLight;
        
        if (AffectAllChildren)
        {
            var renderers = GetComponentsInChildren<Renderer>();
            foreach (var item in renderers)
            {
                // Skips materials without _Color, because UpdateLight writes mat.color.
                if (!item.sharedMaterial.HasProperty("_Color"))
                    continue;
                AffectedRenderers.Add(item);
            }
        }

        // Groups renderers by shared material, so each original material gets exactly one
        // instance.
        var matRends = new Dictionary<Material, List<Renderer>>();

        foreach (var rend in AffectedRenderers)
        {
            if (rend == null)
                continue;
            if (!matRends.ContainsKey(rend.sharedMaterial))
            {
                matRends[rend.sharedMaterial] = new List<Renderer>();
            }
            matRends[rend.sharedMaterial].Add(rend);
        }

        foreach (var kv in matRends)
        {
            var list = kv.Value;
            // Reading .material makes an instance for the first renderer; assigning it as
            // sharedMaterial to the rest makes them share that instance instead of each making its
            // own copy.
            var material = list[0].material;
            foreach (var item in list)
            {
                item.sharedMaterial = material;
            }
            materialInstances.Add(material);
        }
    }

    public List<Transform> RayCasterTransforms;

    public float UpdateInterval;
    float time;
    void Update()
    {
        time += Time.deltaTime;
        // Resets the timer to zero rather than subtracting, so leftover time is dropped; an
        // UpdateInterval of 0 runs every frame.
        if (time < UpdateInterval) return;
        time = 0;

        avgLight = Color.black;
        int count = 0;
        for (int i = 0; i < RayCasterTransforms.Count; i++)
        {

            if (Physics.Raycast(RayCasterTransforms[i].position, RayDirection, out raycastHit, RayMaxDistance, Mask.value))
            {
                MeshCollider meshCollider = raycastHit.collider as MeshCollider;
                var rend = raycastHit.collider.GetComponent<Renderer>();

                // lightmapCoord comes from mesh colliders, and the index must name an existing
                // lightmap.
                if (rend != null && meshCollider != null && rend.lightmapIndex >= 0 && rend.lightmapIndex < LightmapSettings.lightmaps.Length)
                {

                    LightmapData lightmapData = LightmapSettings.lightmaps[rend.lightmapIndex];

                    Texture2D lightmap = lightmapData.lightmapColor;

                    var coord = raycastHit.lightmapCoord;

                    // Turns UV into a pixel index; for example, 0.5 on a 1024-wide texture gives
                    // 512.
                    coord.x *= lightmap.width;
                    coord.y *= lightmap.height;

                    var c = lightmap.GetPixel((int)coord.x, (int)coord.y);

                    avgLight += c;
                    count++;
                }

            }
        }
        // Without any hit, the tint stays as it was.
        if (count > 0)
        {
            avgLight /= count;

            // Only rgb is raised to MinBrightness; alpha keeps the averaged value.
            if (avgLight.grayscale < MinBrightness)
            {
                avgLight.r = MinBrightness;
                avgLight.g = MinBrightness;
                avgLight.b = MinBrightness;
            }

            lightmapColor = Color.Lerp(lightmapColor, avgLight, FadeSpeed);

            UpdateLight(lightmapColor);
        }
    }

    public void UpdateLight(Color color)
    {
        // For example, 0.8 · 1.5 = 1.2, which is clamped to 1.
        var c = color * IntensityMul;
        c.r = Mathf.Clamp01(c.r);
        c.g = Mathf.Clamp01(c.g);
        c.b = Mathf.Clamp01(c.b);
        c.a = Mathf.Clamp01(c.a);
        foreach (var mat in materialInstances)
        {
            mat.color = c;
        }
    }
}
