// Stand-in for the post-processing stack's PostProcessEffectSettings, base of each effect's settings.
using System;

namespace UnityEngine.Rendering.PostProcessing
{
    [Serializable]
    public abstract class PostProcessEffectSettings : ScriptableObject
    {
    }
}
