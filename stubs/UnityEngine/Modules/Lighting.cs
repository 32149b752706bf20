// Stand-in for Unity's Light, Terrain, lightmap and quality settings: plain values.
namespace UnityEngine
{
    public enum ColorSpace { Gamma = 0, Linear = 1 }
    public enum QualityLevel { Good = 3 }

    public class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
        public float range { get; set; } = 10f;
    }

    public class Terrain : Behaviour
    {
        public float basemapDistance { get; set; } = 1000f;
        public float heightmapPixelError { get; set; } = 5f;
    }

    public class LightProbes : Object { }

    public class LightmapData
    {
        public Texture2D lightmapFar { get; set; }
    }

    public static class LightmapSettings
    {
        public static LightmapData[] lightmaps { get; set; } = new LightmapData[0];
        public static LightProbes lightProbes { get; set; }
    }

    public static class QualitySettings
    {
        public static float lodBias { get; set; } = 1f;
        /// <summary>
        /// activeColorSpace can be set here, whereas Unity's is read-only and follows the project's
        /// color space.
        /// </summary>
        public static ColorSpace activeColorSpace { get; set; } = ColorSpace.Gamma;
        public static QualityLevel currentLevel { get; set; } = QualityLevel.Good;
    }
}
