// Stand-in for the post-processing stack's ColorParameter: an overridable colour value.
using System;

namespace UnityEngine.Rendering.PostProcessing
{
    [Serializable]
    public class ColorParameter
    {
        public Color value;
    }
}
