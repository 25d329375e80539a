// Plain stand-in for Unity's baked lighting data (lightmaps, light probes), written for this project: set by the start or a test.
namespace UnityEngine
{
    public class LightmapData
    {
        public Texture2D lightmapColor;
    }

    public static class LightmapSettings
    {
        public static LightmapData[] lightmaps = new LightmapData[0];
        public static LightProbes lightProbes = new LightProbes();
    }

    public class LightProbes : Object
    {
        SphericalHarmonicsL2[] probes = new SphericalHarmonicsL2[0];

        // A copy each way, so changes count only once assigned back.
        public SphericalHarmonicsL2[] bakedProbes
        {
            get => (SphericalHarmonicsL2[])probes.Clone();
            set => probes = (SphericalHarmonicsL2[])value.Clone();
        }

        public int count => probes.Length;
    }

    // Nine coefficients per colour channel; the array is copied on write so the struct keeps value semantics.
    public struct SphericalHarmonicsL2
    {
        float[] c;

        void Own() => c = c == null ? new float[27] : (float[])c.Clone();

        public float this[int rgb, int coefficient]
        {
            get => c == null ? 0f : c[rgb * 9 + coefficient];
            set
            {
                Own();
                c[rgb * 9 + coefficient] = value;
            }
        }

        public void Clear() => c = null;

        // Adds the colour into each channel's constant (first) coefficient.
        public void AddAmbientLight(Color color)
        {
            Own();
            c[0] += color.r;
            c[9] += color.g;
            c[18] += color.b;
        }
    }
}
