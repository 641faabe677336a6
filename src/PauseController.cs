/*
 * Pauses the game when a player or the hangar raises a pause request and shows a pause menu driven
 * by the dummy traverser, whose ID is set to the pausing player. Only that player can resume.
 * Calling attemptUnpause with -1 resets the menu visuals whichever player paused; scene loads and
 * Start use it to hide the menu. Menu choices resume first, then ask GameMaster to retry, go to
 * the hangar or return to the main menu.
 */
using System;
using DG.Tweening;
using UnityEngine;

[Serializable]
public class PauseCredit
{
	public string artist;
	public string songName;
	public string[] social;
}

public class PauseController : MonoBehaviour
{
	public delegate void PauseHandler();
	public static event PauseHandler Unpaused,Paused;
	public Canvas masterCanvas;
	public GameObject canvas;
	public UITraverser dummy;
	public ButtonControl retryButton;
	private int playerWhoPaused;
	private bool paused;
	public UIControlItem resume,retry,exit;
	private MissionController mc;
	private bool missionOver;
	private Vector2 npsStart;

	public SpriteAnimator anim;
	public MeshFilter frame;
	public Mesh normalFrame,bbFrame;

	public Transform rotRoot,rotFrame,label,fill,fillRoot,innerRoot;
	
	/// <summary>
	/// The visual reset also runs for -1, so callers can hide the menu without resuming; transforms
	/// snap back to their folded angles so the next pause animates from the same pose.
	/// </summary>
	private void attemptUnpause(int playerId){
		if(playerId == playerWhoPaused){
			paused = false;
			gm.Pause(false);
			if(Unpaused != null)
				Unpaused();
		}
		if(playerId == playerWhoPaused || playerId == -1){
			rotFrame.localEulerAngles = new Vector3(0,0,170);
			fillRoot.localEulerAngles = label.localEulerAngles = rotRoot.localEulerAngles = new Vector3(90,0,0);
			innerRoot.localEulerAngles = new Vector3(0,0,180);
			dummy.SetActive(false);
			canvas.SetActive(false);
		}
	}

	public float speed = 2;
	public float minX = -500;

	/// <summary>
	/// Scene index from OnLevelWasLoaded; pausing is refused below 3.
	/// </summary>
	private int level = 3;

	private void pause(int id){
		if(level < 3)return;
		gm.Pause(true);
		playerWhoPaused = id;
		paused = true;
		dummy.ID = id;
		if(Paused != null)
			Paused();
		dummy.SetActive(true);
		canvas.SetActive(true);
		label.DOLocalRotate(Vector3.zero,0.8f);
		rotRoot.DOLocalRotate(Vector3.zero,0.5f);
		fillRoot.DOLocalRotate(Vector3.zero,0.5f);
		innerRoot.DOLocalRotate(Vector3.zero,0.5f);
	}

	void playerHitPause(int id)
	{
		if(paused){
			if(id == playerWhoPaused)
				attemptUnpause(id);
		}else{
			// After a mission completes, new pauses are refused, but an open pause can still be
			// resumed.
			if(missionOver)
				return;
			pause(id);
		}
	}

	void traversed(UITraverser u, UIControlItem current){
		fill.localEulerAngles = new Vector3(0,180,0); 
		fill.DOLocalRotate(new Vector3(0,0,0),0.3f);
		// Each item turns the frame 45 degrees per Data step, e.g. Data 2 rotates it to -90.
		rotFrame.DOLocalRotate(new Vector3(0,0,-45 * current.Data),0.05f).SetEase(Ease.OutBack);
	}

	/// <summary>
	/// Every choice resumes before acting, so GameMaster's retry and scene changes start unpaused.
	/// </summary>
	void acceptDecline(UITraverser u, bool accepted, UIControlItem current){
		if(accepted){
			switch (current.Data)
			{
				case 0:	// Continue
					attemptUnpause(u.ID);
					break;
				case 1:	// Retry
					attemptUnpause(u.ID);
					gm.Retry();
					break;
				case 2:	// Hangar
					attemptUnpause(playerWhoPaused);
					gm.ToHangar();
					break;
				case 3:	// Main Menu
					attemptUnpause(playerWhoPaused);
					gm.ToMenu();
					break;
			}
		}
	}

	/// <summary>
	/// Scene 3 disables the third menu item and uses the alternate frame mesh; every load clears
	/// missionOver and hides any open pause visuals.
	/// </summary>
	private void OnLevelWasLoaded(int level) {
		this.level = level;
		missionOver = false;
		// Level 3 is the hangar; GameMaster sets InHangar after this message.
		if(level == 3){
			dummy.Controls[2].AllowPress = false;
			frame.mesh = bbFrame;
		}else{
			dummy.Controls[2].AllowPress = true;
			frame.mesh = normalFrame;
		}
		attemptUnpause(-1);
		mc = FindObjectOfType<MissionController>();
	}

	private void MissionController_MissionComplete(bool succeeded)
	{
		missionOver = true;
	}

	private void OnEnable() {
		PlayerFlyer.Paused += playerHitPause;
		HangarController.AttemptPause += playerHitPause;
		MissionController.MissionComplete += MissionController_MissionComplete;
	}

	private void OnDisable()
	{
		HangarController.AttemptPause -= playerHitPause;
		PlayerFlyer.Paused -= playerHitPause;
		MissionController.MissionComplete -= MissionController_MissionComplete;
	}
	GameMaster gm;

	void Start(){
		gm = FindObjectOfType<GameMaster>();
		// All pause menu input arrives through this single traverser.
		dummy.Traversed += traversed;
		dummy.AcceptedOrDeclined += acceptDecline;
		dummy.SetActive(false);
		canvas.SetActive(false);
		attemptUnpause(-1);
	}
}
