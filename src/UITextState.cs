using UnityEngine;

/// <summary>
/// The look of a menu label in one state, as TraverseTextSelChangeResponder applies it.
/// </summary>
[System.Serializable]
public struct UITextState
{
    public Color color;
    public Color shadowColor;
    public float shadowOffs;
    public Color outlineColor;
    public float outlineWidth;
}
