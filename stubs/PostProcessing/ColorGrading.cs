// Stand-in for the post-processing stack's ColorGrading settings (the colour filter only).
using System;

namespace UnityEngine.Rendering.PostProcessing
{
    [Serializable]
    public class ColorGrading : PostProcessEffectSettings
    {
        public ColorParameter colorFilter = new ColorParameter { value = Color.white };
    }
}
