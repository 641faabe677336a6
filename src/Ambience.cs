/*
 * Keeps a mission's ambience in one asset: private serialized fields set in the inspector, each
 * exposed through a get-only property, so code that reads an Ambience cannot reassign its values.
 */
using UnityEngine;

/// <summary>
/// A mission's light, fog, water and colour-grading colours, applied by VibeSetter. Black
/// LightColor, UnderwaterFilterColor or AirFilterColor mean "unset".
/// </summary>
[CreateAssetMenu(fileName = "Ambience", menuName = "GameData/Ambience", order = 2)]
public class Ambience : ScriptableObject
{
    /// <summary>
    /// All seven colours start black, so the three named in the summary start out unset.
    /// </summary>
    [SerializeField]
    Color groundColor, horizonColor, skyColor, lightColor, depthColor, underwaterFilterColor, airFilterColor;

    /// <summary>
    /// A new asset starts with both intensities at 1 and waterEmission at 0.
    /// </summary>
    [SerializeField]
    float ambientIntensity = 1f, mainLightIntensity = 1f, waterEmission;

    [SerializeField]
    Texture2D waterRamp;

    public Color GroundColor { get { return groundColor; } }
    public Color HorizonColor { get { return horizonColor; } }
    public Color SkyColor { get { return skyColor; } }
    public Color LightColor { get { return lightColor; } }
    public Color DepthColor { get { return depthColor; } }
    public Color UnderwaterFilterColor { get { return underwaterFilterColor; } }
    public Color AirFilterColor { get { return airFilterColor; } }
    public float AmbientIntensity { get { return ambientIntensity; } }
    public float MainLightIntensity { get { return mainLightIntensity; } }
    public float WaterEmission { get { return waterEmission; } }
    public Texture2D WaterRamp { get { return waterRamp; } }
}
