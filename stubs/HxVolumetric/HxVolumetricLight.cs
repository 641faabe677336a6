// Stand-in for HxVolumetric's volumetric light: holds its colours (no rendering).
using UnityEngine;

public class HxVolumetricLight : MonoBehaviour
{
    public Color Color = Color.white;
    public Color TintColor = Color.white;
    public Color TintColor2 = Color.white;
}
