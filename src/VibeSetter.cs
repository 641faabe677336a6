/*
 * Applies one Ambience's colours and values to render settings, the volumetric light and cameras,
 * the main light, shared materials and tagged post-process volumes. setVibe runs when
 * MissionController.SetVibe fires while this is enabled. With initSelf it also runs at Start, from
 * the current mission or else defaultAmbience. In trailerMode, the V key steps through missions.
 */
using UnityEngine.Rendering.PostProcessing;
using UnityEngine;

public class VibeSetter : MonoBehaviour
{
    public HxVolumetricLight volLight;
    HxVolumetricCamera[] cams;

    public Renderer waterMatMR;
    public Material indicatorsMat;

    public Material underwaterSkyboxMat;

    public Light mainLight;

    [SerializeField] private PostProcessVolume[] waterVolumes;

    [SerializeField] private Ambience defaultAmbience;

    [SerializeField] private Skybox skybox;

    [SerializeField] private bool initSelf;

    [SerializeField] private float colorFilterFactor = 1.0f;

    public delegate void Alerter(int i);
    public static event Alerter AlertVibeWasSet;

    Ambience ambience;

    private void OnEnable()
    {
        MissionController.SetVibe += setVibe;
    }

    private void OnDisable()
    {
        MissionController.SetVibe -= setVibe;
    }

    // Use this for initialization
    void Start ()
    {
        // Without initSelf the first look comes only from the SetVibe event; the skybox changes
        // only when a mission exists.
        if (initSelf)
        {
            Mission m = GameMaster.Instance.CurrentMission();
            if (m)
            {
                setVibe(m.ambience);
                if (skybox)
                {
                    skybox.material = m.skyAbove;
                }
            }
            else
            {
                if (defaultAmbience)
                {
                    setVibe(defaultAmbience);
                }
            }
        }
    }

    void setVibe(Ambience ambience)
    {
        this.ambience = ambience;
        // Searched on every call so cameras created since the last one are updated too.
        cams = FindObjectsOfType<HxVolumetricCamera>();

        // The ground colour goes to both volumetric light tints and the ambient ground at once.
        volLight.TintColor = volLight.Color = RenderSettings.ambientGroundColor = ambience.GroundColor;

        RenderSettings.ambientEquatorColor = RenderSettings.fogColor = ambience.HorizonColor;
        volLight.TintColor2 = ambience.SkyColor;
        RenderSettings.ambientSkyColor = ambience.SkyColor;
        RenderSettings.ambientIntensity = ambience.AmbientIntensity;

        if (underwaterSkyboxMat)
        {
            underwaterSkyboxMat.SetColor("_Tint", ambience.HorizonColor);
        }
        // A black LightColor means use the sky colour instead.
        mainLight.color = (ambience.LightColor.Equals(Color.black)) ? ambience.SkyColor : ambience.LightColor;
        mainLight.intensity = ambience.MainLightIntensity;

        indicatorsMat.SetColor("_FogColor", ambience.HorizonColor);
        if (waterMatMR && ambience.WaterRamp)
        {
            // sharedMaterial changes reach every renderer using that material.
            waterMatMR.sharedMaterial.SetTexture("_WavePalette", ambience.WaterRamp);
            waterMatMR.sharedMaterial.SetColor("_FadeColor", ambience.DepthColor);
            waterMatMR.sharedMaterial.SetFloat("_Emission", ambience.WaterEmission);
        }
        foreach (var item in cams)
        {
            item.AmbientEquator = ambience.HorizonColor;
            item.AmbientSky = ambience.SkyColor;
            item.AmbientGround = ambience.GroundColor;
            item.AmbientIntensity = ambience.AmbientIntensity;
        }

        // Volumes are found by the PostProcessing layer, then told apart by tag; a null result
        // ends setVibe here.
        GameObject[] waterPPV = Consts.FindGameObjectsWithLayer(LayerMask.NameToLayer("PostProcessing"));
        if (waterPPV == null)
        {
            return;
        }
        if (waterPPV.Length > 0)
        {
            for (int i = 0; i < waterPPV.Length; i++)
            {
                if (waterPPV[i].CompareTag("WaterPPV"))
                {
                    PostProcessVolume ppv = waterPPV[i].GetComponent<PostProcessVolume>();
                    if (ppv)
                    {
                        ColorGrading layer = null;
                        ppv.profile.TryGetSettings(out layer);
                        if (layer)
                        {
                            // Black means derive from the horizon: with colorFilterFactor 0.5
                            // every channel of HorizonColor, alpha included, is halved.
                            layer.colorFilter.value = (ambience.UnderwaterFilterColor == Color.black) ? ambience.HorizonColor*colorFilterFactor : ambience.UnderwaterFilterColor;
                        }
                    }
                }
                else if (waterPPV[i].CompareTag("AirPPV"))
                {
                    PostProcessVolume ppv = waterPPV[i].GetComponent<PostProcessVolume>();
                    if (ppv)
                    {
                        ColorGrading layer = null;
                        ppv.profile.TryGetSettings(out layer);
                        // A black AirFilterColor leaves the air volume's filter as it was.
                        if (layer && ambience.AirFilterColor != Color.black)
                        {
                            layer.colorFilter.value = ambience.AirFilterColor;
                        }
                    }
                }
                else if (waterPPV[i].CompareTag("DeepWaterPPV"))
                {
                    PostProcessVolume ppv = waterPPV[i].GetComponent<PostProcessVolume>();
                    if (ppv)
                    {
                        ColorGrading layer = null;
                        ppv.profile.TryGetSettings(out layer);
                        if (layer)
                        {
                            // Deep water always takes DepthColor.
                            layer.colorFilter.value = ambience.DepthColor;
                        }
                    }
                }
            }
        }
    }

    int missionSpoof;
	// Update is called once per frame
	void Update () {

        if (GameMaster.Instance.trailerMode && Input.GetKeyDown(KeyCode.V))
        {
            // Shows mission missionSpoof, then steps the index through 0..7 and wraps from 7 to 0;
            // if GetMission returns null the index stays, so the next press tries it again.
            Mission m = GameMaster.Instance.GetMission(missionSpoof);
            if (m)
            {
                // Listeners hear the index before the look is applied.
                AlertVibeWasSet?.Invoke(missionSpoof);
                setVibe(m.ambience);
                if (skybox)
                {
                    skybox.material = m.skyAbove;
                }
                missionSpoof = (missionSpoof + 1) % 8;
            }
        }
	}
}
