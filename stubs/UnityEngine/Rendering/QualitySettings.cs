// Stand-in for Unity's QualitySettings and Graphics: settings kept as state, blits do nothing.
namespace UnityEngine
{
    public enum ShadowProjection { CloseFit, StableFit }

    public static class QualitySettings
    {
        public static int antiAliasing;
        public static float shadowDistance = 150f;
        public static ShadowProjection shadowProjection = ShadowProjection.StableFit;
        public static int vSyncCount = 1;
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }
}
