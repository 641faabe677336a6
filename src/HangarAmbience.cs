/*
 * Asset holding hangar ambience values: light and fog colours, water ramp and emission, and a
 * screens atlas with its change speed.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "HangarAmbience", menuName = "GameData/HangarAmbience", order = 2)]
public class HangarAmbience : ScriptableObject
{
	public Color lightColor;

	public Color fogColor;

	public Texture2D waterRamp;

	public Texture2D screensAtlas;

	public float waterEmission;

	public float screenChangeSpeed = 3f;
}
