// Stand-in for HxVolumetric's volumetric camera: holds its ambient settings (no rendering).
using UnityEngine;

public class HxVolumetricCamera : MonoBehaviour
{
    public Color AmbientSky;
    public Color AmbientEquator;
    public Color AmbientGround;
    public float AmbientIntensity = 1f;
}
