/*
 * Drives the hangar's visuals and sounds. State changes from HangarFlowController rotate the
 * computer rig in or out and sound the sortie siren for the wingman run. Ambience presets recolor
 * lights, update the screen and water materials and set fog. Opening the door to the main room on
 * the last level switches to the emergency preset, which also requests a briefing song. It also
 * forwards player 0's Pause button as AttemptPause and enables or disables every PostProcessLayer
 * when GameMaster asks.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using DG.Tweening;
using Rewired;
using UnityEngine.UI;

public class HangarController : MonoBehaviour
{
    Player player;
    [SerializeField] private Transform compRoot;
    [SerializeField] private FMODUnity.StudioEventEmitter fComputerSummon, fSortieSiren;

    private PostProcessLayer[] ppl;

    //Hangar Visuals
    [SerializeField] private Material screens;
    [SerializeField] private Material water;
    [SerializeField] private HangarAmbience[] ambience;
    [SerializeField] private Light[] lightsToAlter;

    /// <summary>
    /// These hold HangarState values as ints. Their order decides which way the computer turns
    /// away.
    /// </summary>
    private int newState;
    private int lastState;
    private HangarAmbienceType ambienceType;
    private float lightsAng;

    public static event PauseAttempt AttemptPause;
    /// <summary>
    /// An index outside the ambience array falls back to preset 0, and a null preset returns
    /// without changing any visuals. ambienceType is stored before that check, so it changes even
    /// when the preset is null.
    /// </summary>
    private void setAmbience(HangarAmbienceType h)
    {
        ambienceType = h;
        int index = (int)h;
        Debug.Log("s: " + index);
        if (index >= ambience.Length || index < 0)
        {
            index = 0;
        }

        if (ambience[index] == null)
        {
            return;
        }
        foreach(var light in lightsToAlter)
        {
            light.color = ambience[index].lightColor;
        }
        screens.SetTexture("_MainTex", ambience[index].screensAtlas);
        screens.SetFloat("_Speed", ambience[index].screenChangeSpeed);
        water.SetFloat("Emission", ambience[index].waterEmission);
        water.SetTexture("_WavePalette", ambience[index].waterRamp);
        RenderSettings.fogColor = ambience[index].fogColor;
        if(h == HangarAmbienceType.emergency)
        {
            GameMaster.Instance.RequestBriefingSong(2);
        }
    }
    
    public void Emergency()
    {
        setAmbience(HangarAmbienceType.emergency);
    }
    /// <summary>
    /// Turning on rotates the rig to -90 degrees after a 5 s delay. Turning off rotates it to -180
    /// when the new state's value is higher than the last, otherwise back to 0, after a 1.4 s
    /// delay. The summon sound starts at once, again when the tween starts playing, and stops when
    /// the tween completes.
    /// </summary>
    public void SummonComputer(bool on)
    {
        Tween t = null;
        if (on)
            t = compRoot.DOLocalRotate(new Vector3(0, -90), 2f).SetEase(Ease.OutBack).SetDelay(5f);
        else
            t = compRoot.DOLocalRotate(new Vector3(0, newState > lastState ? -180f : 0), 1f).SetEase(Ease.OutBack).SetDelay(1.4f);
        t.onComplete += delegate
        {
            fComputerSummon.Stop();
        };
        t.onPlay += delegate
        {
            fComputerSummon.Play();
        };
        fComputerSummon.Play();
    }
    // Start is called before the first frame update
    void Start()
    {
        setAmbience(HangarAmbienceType.normal);
        ppl = FindObjectsOfType<PostProcessLayer>();
    }

    // Update is called once per frame
    void Update()
    {
        if(player == null)
        {
            player = ReInput.players.GetPlayer(0);
        }
        if(player.GetButtonDown("Pause"))
        {
            AttemptPause?.Invoke(0);
        }
        // GetKey is true on every frame while E is held, so Emergency reapplies the preset each
        // frame.
        if(Input.GetKey(KeyCode.E))
        {
            Emergency();
        }
    }

    private void AutoDoor_Opened(string n)
    {
        Debug.Log("Door is opening");
        if (n == "autoDoor_toMainRoom" && GameMaster.Instance.LastLevel)
        {
            Debug.Log("HC: Door - Emergency sequence");
            Emergency();
        }
    }
    private void OnDisable()
    {
        HangarFlowController.SetState -= setState;
        GameMaster.SetPP -= GameMaster_SetPP;
        AutoDoor.Opened -= AutoDoor_Opened;
    }

    private void OnEnable()
    {
        HangarFlowController.SetState += setState;
        GameMaster.SetPP += GameMaster_SetPP;
        AutoDoor.Opened += AutoDoor_Opened;    
    }

    /// <summary>
    /// The computer rotates in only for the briefing state, and out for every other state. During
    /// emergency ambience, the lights step their pulse only when a state change arrives, advancing
    /// by that frame's delta time. The formula keeps intensity between 0.25 and 0.75.
    /// </summary>
    private void setState(HangarState hs)
    {
        lastState = newState;
        newState = (int)hs;
        SummonComputer(newState == (int)HangarState.briefing);
        if(hs == HangarState.wingmanRun)
        {
            fSortieSiren.Play();
        }
        if(ambienceType == HangarAmbienceType.emergency)
        {
            lightsAng += Time.deltaTime;
            foreach (var light in lightsToAlter)
            {
                light.intensity = Mathf.Sin(lightsAng) * 0.25f + 0.5f;
            }
        }
    }

    /// <summary>
    /// Searches for layers again on each call, so cameras created since Start are included. If none
    /// are found, it returns without changes.
    /// </summary>
    private void GameMaster_SetPP(bool b)
    {
        ppl = FindObjectsOfType<PostProcessLayer>();
        if (ppl.Length == 0)
            return;
        for (int i = 0; i < ppl.Length; i++)
        {
            ppl[i].enabled = b;
        }
    }

    public delegate void PauseAttempt(int p);
}
