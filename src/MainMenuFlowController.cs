/*
 * Drives a main menu whose submenus sit side by side on a rail. Each state picks a rail offset and
 * the traverser at the state's integer index in ui. setState tweens the rail there and blocks
 * input until arrivedAtNextMenu re-enables it, unfolds that menu's controls, moves the subtitle
 * onto its selector and plays the header animation. Accept and decline events from every traverser
 * go through U_AcceptedOrDeclined, which changes state or hands off to GameMaster, while
 * U_Traversed rewrites the subtitle for the highlighted item. Start wires these events and enters
 * the main state.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class MainMenuFlowController : MonoBehaviour
{
    /// <summary>
    /// Indexed by the integer value of MainMenuState, so ui[(int)state] must be the traverser for
    /// that state.
    /// </summary>
    [SerializeField]
    private UITraverser[] ui;
    /// <summary>
    /// Handled separately in Start, where its first control is greyed out and disabled on a first
    /// run.
    /// </summary>
    [SerializeField]
    private UITraverser uiCampaign;

    [SerializeField] private SuperTextMesh menuHeader;
    [SerializeField] private SuperTextMesh subtitle;
    [SerializeField] private SuperTextMesh continueText;
    [SerializeField] private HangarRunner playerBody;
    [SerializeField] private RunnerMark mark;
    [SerializeField] private MeshRenderer mrContinueButton;

    [SerializeField, FMODUnity.EventRef] private string audioTraverse;
    [SerializeField, FMODUnity.EventRef] private string audioAccept;
    [SerializeField, FMODUnity.EventRef] private string audioDecline;

    private MainMenuState state = MainMenuState.main;
    /// <summary>
    /// Cleared by every setState and set again only when the rail tween completes;
    /// U_AcceptedOrDeclined ignores all events while it is false.
    /// </summary>
    private bool allowInput;

	public MeshRenderer mrHeader;
	public MeshFilter mfHeader;
	/// <summary>
	/// Read at state value plus one, so the main state (index 0 in ui) uses headers[1].
	/// </summary>
	public MMHeader[] headers;

	/// <summary>
	/// Set when a new game is chosen in the campaign menu and carried into askForTutorial, where it
	/// makes GameMaster discard the save before play starts.
	/// </summary>
	private bool deleteTheSave;
    private GameMaster gm;

	public Transform selectionRail;
	private float target = 0;
	public float tweenTime = 0.2f;
	public Ease ease = Ease.OutBack;
	/// <summary>
	/// When true, accepting a control scheme opens the tutorial directly instead of asking whether
	/// to play it.
	/// </summary>
	private bool requestedTutorial = true;

	/// <summary>
	/// Each state maps to a rail offset in steps of 12, and a shared -1.5 shift follows, so
	/// levelSelect ends at -37.5 and options at 10.5.
	/// </summary>
	void setState(MainMenuState newState){
		state = newState;
		switch (newState)
		{
			case MainMenuState.main:
			requestedTutorial = false;
				target = 0;
				break;
			case MainMenuState.campaign:
				target = -12;
				break;
			case MainMenuState.controlScheme:
				target = -24;
				break;
			case MainMenuState.levelSelect:
				target = -36;
				break;
			case MainMenuState.options:
				target = 12;
				break;
			case MainMenuState.askForTutorial:
				target = -48;
				break;
		}

		target -= 1.5f;

		// Only the traverser whose index equals the new state stays active.
		for (int i = 0; i < ui.Length; i++)
		{
			if((int)newState == i){
				Debug.Log(string.Format("Activate: {0}",i));
				ui[i].SetActive(true);
			}else{
				ui[i].SetActive(false);
			}
		}
		allowInput = false;
		// Input stays blocked for the 0.2 second delay plus tweenTime; arrivedAtNextMenu runs as
		// the completion callback.
		selectionRail.DOLocalMove(Vector3.right * target, tweenTime).SetEase(ease).SetDelay(0.2f).onComplete += arrivedAtNextMenu;
	}

	void arrivedAtNextMenu(){
		Debug.Log("Arrived at menu");
		allowInput = true;
		// Undoes the 90 degree fold applied in Start and when an item is accepted.
		foreach (var c in ui[(int)state].Controls)
		{
			c.transform.DOLocalRotate(new Vector3(0,0,0),0.1f);
		}
		// Parenting to the selector keeps the subtitle beside the highlighted item as it moves;
		// options uses a wider offset of -3 instead of -1.6.
		subtitle.transform.parent = ui[(int)state].Selector.transform;
		subtitle.transform.localPosition = new Vector3(state == MainMenuState.options ? -3 : -1.6f,-0.05f,0);
		subtitle.Rebuild();

		StartCoroutine(changeHeader());
	}

	/// <summary>
	/// Swaps the header mesh through the frames of headers[state + 1]; a 0.05 second wait follows
	/// the first frame, and each later frame starts a horizontal punch tween instead.
	/// </summary>
	IEnumerator changeHeader(){
		for (int i = 0; i < headers[(int)state + 1].frames.Length; i++)
		{
			mfHeader.mesh = headers[(int)state + 1].frames[i];
			if(i < 1){
				yield return new WaitForSeconds(0.05f);
			}else
			mfHeader.transform.DOPunchPosition(Vector3.right * -0.75f, 0.1f, 0, 0.3f);
		}
		yield return true;
	}

	private void OnDisable() {
		ToggleControl.OnToggleSet -= ToggleControl_OnToggleSet;
	}

	/// <summary>
	/// Paired with OnDisable so the static ToggleControl event holds this handler only while the
	/// component is enabled.
	/// </summary>
	private void OnEnable() {
		ToggleControl.OnToggleSet += ToggleControl_OnToggleSet;		
	}

	/// <summary>
	/// Dispatches on the toggle's GameObject name, so the scene object names must match these
	/// cases. GameMaster is looked up here because the event can fire before Start has found it.
	/// </summary>
	private void ToggleControl_OnToggleSet(ToggleControl tc, string val)
    {
		if(gm == null)
			gm = FindObjectOfType<GameMaster>();
		Debug.Log("Setting option...");
		switch (tc.gameObject.name)
		{
			case "option_bgm":
				gm.SetBGMVolume(tc.CurrentValue);
				break;
			case "option_sfx":
				gm.SetSFXVolume(tc.CurrentValue);
				break;
			case "option_postprocessing":
				Debug.Log("tcData: " + tc.Data);
				gm.TogglePP(tc.CurrentValue == 1);
				break;
			case "option_AA":
				gm.SetAA(tc.CurrentValue);
				break;
			case "option_res":
					gm.SetResolution(tc.CurrentValue);
				break;
			case "option_screenMode":
				gm.SetScreenMode(tc.CurrentValue == 1);
				break;
			case "option_framecap":
				// Shifted by one, so toggle value 0 is passed as 1.
				gm.SetFramerateLimit(tc.CurrentValue + 1);
				break;
			default:
				break;
		}
    }

	/// <summary>
	/// Starts the player's path toward mark and gives it 1.25 seconds before GameMaster starts a
	/// new game.
	/// </summary>
	IEnumerator iToHangar(){
		Debug.Log("iToHangar");
		playerBody.SetTarget(mark);
		playerBody.BeginPathFollow();
		yield return new WaitForSeconds(1.25f);
		gm.NewGame();
		yield return true;
	}

	void toHangar(){
		StartCoroutine(iToHangar());
	}

    /// <summary>
    /// The handled menu is chosen by the sending traverser's MenuID, not by the current state, and
    /// the item's Data selects the action.
    /// </summary>
    void U_AcceptedOrDeclined(UITraverser u, bool accepted, UIControlItem current)
    {
        if (!allowInput)
            return;
        Debug.Log(string.Format("{0}{1}{2}", u.name, u.ID, accepted));
        if (accepted)
        {
            // All controls of the active menu except the chosen one fold to 90 degrees; nothing
            // folds when current is null or the sender is not the active menu.
            foreach (var c in u.Controls)
            {
                if (c != current && current != null && u == ui[(int)state])
                {
                    c.transform.DOLocalRotate(new Vector3(90, 0, 0), 0.1f);
                }
            }
        }
        switch ((MainMenuState)u.MenuID)
        {
            case MainMenuState.main:
                if (accepted)
                {
                    switch (current.Data)
                    {
                        // The tutorial entry goes through control scheme selection with
                        // requestedTutorial set, so picking a scheme then opens the tutorial.
                        case -1:
							requestedTutorial = true;
                            setState(MainMenuState.controlScheme);
                            break;
						case 0:
						requestedTutorial = false;
                            setState(MainMenuState.campaign);
                            break;
                        case 1:
						requestedTutorial = false;
                            setState(MainMenuState.levelSelect);
                            break;
                        case 2:
						requestedTutorial = false;
                            setState(MainMenuState.options);
                            break;
                        case 3:
                            gm.ToCredits();
                            break;
                        case 4:
                            gm.Exit();
                            break;
                    }
                }
                break;
			case MainMenuState.campaign:
				if(accepted){
					switch (current.Data)
					{
						// A new game only marks the save for deletion; the save is discarded once
						// the tutorial question is answered. Continue keeps the save.
						case 0:
							deleteTheSave = true;
							setState(MainMenuState.controlScheme);
							break;
						case 1:
							deleteTheSave = false;
							toHangar();
							break;
					}
				}else{
					deleteTheSave = false;
					setState(MainMenuState.main);
				}
				break;
            case MainMenuState.controlScheme:
                if (accepted)
                {
					// Item Data 0 selects the novice scheme.
					gm.SetControlSchemeToNovice(current.Data == 0);
					if(requestedTutorial){
						gm.ToTutorial();
					}else
                    	setState(MainMenuState.askForTutorial);
                }else{
                    setState(MainMenuState.main);
				}
                break;
            case MainMenuState.levelSelect:
                if (accepted){
                    if (current.AllowPress){
                       // Item Data is offset by 4 to get the level index, so Data 0 loads level 4;
                       // items with AllowPress false do nothing.
                       gm.ToLevel(current.Data + 4);
					}
				}
                else
				   setState(MainMenuState.main);
                break;
            case MainMenuState.options:
                if (!accepted)
                    setState(MainMenuState.main);
                else
                {
                    // Other option items only change values, through ToggleControl.OnToggleSet.
                    if (current.name == "options_exit")
                        setState(MainMenuState.main);
                }
                break;
			case MainMenuState.askForTutorial:
				if(accepted){
					// With a new game chosen, the save is discarded before either answer acts:
					// Data 0 starts the tutorial, Data 1 goes to the hangar.
					if(deleteTheSave){
						gm.DumpSave();
					}					
					if(current.Data == 0){
						requestedTutorial = true;
                        gm.ToTutorial();
					}
					if (current.Data == 1){
						if(deleteTheSave){
							gm.DumpSave();
						}
							toHangar();
					}
				}else{
					deleteTheSave = false;
                    setState(MainMenuState.main);
				}
				break;
			default:
				break;
        }
    }

    /// <summary>
    /// Keys on item Data in most menus and on GameObject name in options; levelSelect has no case,
    /// so its subtitle keeps the previous text.
    /// </summary>
    void U_Traversed(UITraverser u, UIControlItem current)
    {
		var thisMenu = (MainMenuState)u.MenuID;
		switch (thisMenu)
		{
			case MainMenuState.main:
				switch (current.Data)
				{
					case -1:
						subtitle.text = "Learn the controls with interactive training";
						break;
					case 0:
						subtitle.text = "Experience the story";
						break;
					case 1:
						subtitle.text = "Replay a mission";
						break;
					case 2:
						subtitle.text = "Game configuration";
						break;
					case 3:
						subtitle.text = "View game credits";
						break;
					case 4:
						subtitle.text = "Exit the game";
						break;
				}
				break;
			case MainMenuState.campaign:
				switch (current.Data)
				{
					case 0:
						subtitle.text = "Begin a new game (overwrites existing data)";
						break;
					case 1:
						subtitle.text = "Continue current playthrough";
						break;
				}
				break;
			case MainMenuState.controlScheme:
				switch (current.Data)
				{
					case 0:
						subtitle.text = "More accessible controls, intended for newer players";
						break;
					case 1:
						subtitle.text = "Recommended controls, for the full experience";
						break;
				}
				break;
			case MainMenuState.options:
				switch (current.gameObject.name)
				{
					case "option_bgm":
						subtitle.text = "Background music volume";
						break;
					case "option_sfx":
						subtitle.text = "Game sound effects volume";
						break;
					case "option_postprocessing":
						subtitle.text = "Enabled recommended, disable for performance";
						break;
					case "option_AA":
						subtitle.text = "High recommended, off for better performance";
						break;
					case "option_res":
						subtitle.text = "High recommended, Lower for better performance";
						break;
					case "option_screenMode":
						subtitle.text = "Full recommended, windowed for performance";
						break;
					case "option_framecap":
						subtitle.text = "Higher recommended, lower if experiencing stuttering";
						break;
				}
				break;
			case MainMenuState.askForTutorial:
				switch (current.Data)
				{
					case 0:
						subtitle.text = "Initiate training";
						break;
					case 1:
						subtitle.text = "Skip training and begin";
						break;
				}
				break;
		}
		// The text is still assigned while hidden; only the rebuild is skipped.
		if(subtitle.gameObject.activeInHierarchy)
			subtitle.Rebuild(true);

	}

    private void Start()
    {
        gm = FindObjectOfType<GameMaster>();
        foreach (var u in ui)
        {
            u.AcceptedOrDeclined += U_AcceptedOrDeclined;
            u.Traversed += U_Traversed;
            foreach (var c in u.Controls)
            {
                // Every control starts folded 90 degrees about X until its menu is reached.
                c.transform.localEulerAngles = Vector3.right * 90;
            }
        }
        // On a first run the campaign's first control is disabled and greyed to 0.3, and the
        // traverser starts on index 1 instead of 0.
        if (gm.FirstTime)
        {
            uiCampaign.Controls[0].AllowPress = false;
            uiCampaign.Controls[0].GetComponent<MeshRenderer>().material.color = new Color(0.3f, 0.3f, 0.3f, 1);
            uiCampaign.Controls[0].GetComponentInChildren<SuperTextMesh>().color = new Color(0.3f, 0.3f, 0.3f, 1);
            uiCampaign.InitCurrentTo = 1;
        }else{
            uiCampaign.InitCurrentTo = 0;
        }
        setState(MainMenuState.main);
        gm.PlayMainTheme();
    }

    private void Update()
    {
        // With trailerMode on, X hides the whole menu object.
        if (GameMaster.Instance.trailerMode && Input.GetKeyDown(KeyCode.X))
        {
            gameObject.SetActive(false);
        }
    }
}
