/*
 * Options panel built on UITraverser. Awake fills the resolution toggle with the screen's
 * supported resolutions and parks each panel 1000 units to the left, Start sets the toggles from
 * GameMaster, and SetActive switches the slide targets that Update eases toward. On exit it raises
 * OptionsSet with the toggle values converted to settings.
 */
using UnityEngine;
using DG.Tweening;

public class OptionsMenuController : UITraverser
{
	public delegate void OptionSetter(float bgmVol, float sfxVol, int resChoice, int aaLevel, bool postProcessing, bool fullScreen);
	public static event OptionSetter OptionsSet;
	public ToggleControl bgmVol, sfxVol, resCon, aaLvl, postProc, fullScreen;
    public RectTransform[] transforms;
    /// <summary>
    /// Same order as the resolution toggle's options, so toggle value i names supportedRes[i].
    /// </summary>
    Resolution[] supportedRes;

    private Vector2[] targets, startPoss, offPoss;

    private void exited(UITraverser u){
		// Toggle steps of 0 to 10 become volumes of 0 to 1, AA steps are multiplied by 4, and
		// postProc and fullScreen value 0 mean enabled.
		if(OptionsSet != null)	OptionsSet(bgmVol.CurrentValue * 0.1f,sfxVol.CurrentValue * 0.1f,resCon.CurrentValue,aaLvl.CurrentValue * 4,postProc.CurrentValue == 0,fullScreen.CurrentValue == 0);
	}

    void initToggles(){
		bgmVol.SetValue(GameMaster.Instance.BGMVol);
		sfxVol.SetValue(GameMaster.Instance.SFXVol);
		bool found = false;
		// Selects the entry matching the current screen size; with no match it falls back to the
		// middle entry, e.g. 9 resolutions give index 4.
		for (int i = 0; i < supportedRes.Length; i++)
		{
			if(supportedRes[i].width == Screen.width && supportedRes[i].height == Screen.height)
			{
				found = true;
				resCon.SetValue(i);
				break;
			}
		}
		if(!found)
			resCon.SetValue((int)(supportedRes.Length * 0.5f));
		aaLvl.SetValue(GameMaster.Instance.AALevel);
		fullScreen.SetValue(GameMaster.Instance.FullScreen ? 0 : 1);
		postProc.SetValue(GameMaster.Instance.PostProcessingEnabled ? 0 : 1);
	}

    protected override void OnEnable()
    {
        base.OnEnable();
        Exited += exited;
    }

    public override void SetActive(bool b)
    {
        base.SetActive(b);
        // Only retargets the panels; Update moves them.
        targets = b ? startPoss : offPoss;
    }

    private void Awake() {
		bgmVol.ValueChanged += BgmVol_ValueChanged;
		sfxVol.ValueChanged += SfxVol_ValueChanged;
		resCon.ValueChanged += ResCon_ValueChanged;
		aaLvl.ValueChanged += AaLvl_ValueChanged;
		postProc.ValueChanged += PostProc_ValueChanged;
		fullScreen.ValueChanged += FullScreen_ValueChanged;
		supportedRes = Screen.resolutions;
		string[] allOpts = new string[supportedRes.Length];
		for (int i = 0; i < supportedRes.Length; i++)
		{
			allOpts[i] = supportedRes[i].width + " x " + supportedRes[i].height;
		}
		resCon.SetValueOptions(allOpts);
        targets = new Vector2[transforms.Length];
        startPoss = new Vector2[transforms.Length];
        offPoss = new Vector2[transforms.Length];
        for (int i = 0; i < transforms.Length; i++)
        {
            startPoss[i] = transforms[i].anchoredPosition;
            // Panels start parked off screen, so the first activation slides them in.
            targets[i] = offPoss[i] = transforms[i].anchoredPosition = startPoss[i] + Vector2.right * -1000;
        }
	}

	private void Start() {
		initToggles();
	}

	protected override void Update(){
        base.Update();
        for (int i = 0; i < transforms.Length; i++)
        {
            // Later panels ease more slowly: panel i uses 20/(i+1) per second of deltaTime, so the
            // third panel moves at a third of the first one's rate.
            transforms[i].anchoredPosition = Vector2.Lerp(transforms[i].anchoredPosition, targets[i], Time.deltaTime * 20 * (1f/((i+1))));
        }
    }

    private void FullScreen_ValueChanged(int val)
	{
	}

	private void PostProc_ValueChanged(int val)
	{
	}

	private void AaLvl_ValueChanged(int val)
	{
	}

	private void ResCon_ValueChanged(int val)
	{
	}

	private void SfxVol_ValueChanged(int val)
	{
	}

	private void BgmVol_ValueChanged(int val)
	{
	}
}
