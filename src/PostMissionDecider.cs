/*
 * Shows a mission-failure panel and sends the player's choice out through the static
 * PostLevelDecision event. The hit, timeout and out-of-ammo handlers record a reason string, and
 * the panel displays it once MissionComplete reports a failure; a success only marks the mission
 * completed. The activate coroutine reveals the panel in stages, turning the label, status,
 * pointer and each traverser control from 90 degrees on X to zero. AcceptedOrDeclined passes the
 * chosen control's Data on as a PostLevelDecisionType, and all state is reset when a level loads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Rewired;

public class PostMissionDecider : MonoBehaviour {
	public GameObject failureRoot;
	public Transform failLabel;
	public Transform failStatus;
	public Transform failPointer;
	public UITraverser traverser;
	public SuperTextMesh failureReason;

	/// <summary>
	/// reason is the text shown on the panel, and set marks that a failure event has written it;
	/// together with completed, set stops later timeouts or hits from replacing the reason.
	/// </summary>
	private string reason = string.Empty;
	private bool set = false;
	private bool completed = false;
	private List<SuperTextMesh> texts;
	public delegate void PostLevelDecisionHandler(PostLevelDecisionType pa);
	public static event PostLevelDecisionHandler PostLevelDecision;

	/// <summary>
	/// In the tutorial scene a failure raises retry at once and shows no panel.
	/// </summary>
	IEnumerator activate(bool failed){
		if (Application.loadedLevel == GameMaster.Instance.TutorialSceneIndex && failed) {
			PostLevelDecision (PostLevelDecisionType.retry);
			yield break;
		}
		failureRoot.SetActive (true);
		traverser.SetActive (true);
		// The label turns in over 0.3 s, the reason and status follow at 1 s, and the pointer and
		// controls follow at 3 s.
		failPointer.localEulerAngles = failLabel.localEulerAngles = failStatus.localEulerAngles = new Vector3 (90, 0, 0);
		failLabel.DOLocalRotate (Vector3.zero, 0.3f);
		yield return new WaitForSeconds (1f);
		failureReason.gameObject.SetActive (true);
		failureReason.Text = reason;
		failStatus.DOLocalRotate (Vector3.zero, 0.5f);
		yield return new WaitForSeconds (2f);
		failPointer.DOLocalRotate (Vector3.zero, 0.5f);
		for (int i = 0; i < traverser.Controls.Length; i++) {
			// The turns are staggered by index: control 0 starts at once and control 2 after 0.2
			// s, and each turns for 0.4 s.
			traverser.Controls [i].transform.DOLocalRotate (Vector3.zero, 0.4f).SetDelay (i * 0.1f);
		}
		foreach (SuperTextMesh stm in texts) {
			stm.Rebuild ();
			stm.Read ();
		}
		yield return true;
	}

	void accepted(UITraverser u, bool accepted, UIControlItem current){
		Debug.Log (string.Format ("Accepted: {0}", (PostLevelDecisionType)current.Data));
		if (PostLevelDecision != null) {
			PostLevelDecision ((PostLevelDecisionType)current.Data);
		}
		traverser.SetActive (false);
	}

	void MissionController_MissionComplete (bool succeeded){
		completed = true;
		if (!succeeded) {
			for (int i = 0; i < traverser.Controls.Length; i++) {
				traverser.Controls [i].transform.localEulerAngles = new Vector3 (90, 0, 0);
			}
			StartCoroutine(activate (true));
		}
	}

	void OnLevelWasLoaded(int level){
		completed = false;
		set = false;
		reason = string.Empty;
		failureReason.gameObject.SetActive (false);
		failureRoot.SetActive (false);
		traverser.SetActive (false);
	}

	void OnDisable(){
		MissionController.MissionComplete -= MissionController_MissionComplete;
		PlayerUIController.OutOfAmmo -= PlayerUIController_OutOfAmmo;
		PlayerFlyer.Hit -= PlayerFlyer_Hit;
		PlayerUIController.TimedOut -= PlayerUIController_TimedOut;
		traverser.AcceptedOrDeclined -= accepted;
		for (int i = 0; i < traverser.Controls.Length; i++) {
			traverser.Controls [i].transform.localEulerAngles = new Vector3 (90, 0, 0);
		}
	}

	void OnEnable ()
	{
		MissionController.MissionComplete += MissionController_MissionComplete;
		PlayerFlyer.Hit += PlayerFlyer_Hit;
		PlayerUIController.TimedOut += PlayerUIController_TimedOut;
		PlayerUIController.OutOfAmmo += PlayerUIController_OutOfAmmo;
		traverser.AcceptedOrDeclined += accepted;
	}

	void PlayerUIController_OutOfAmmo (int id){
		set = true;
		reason = "Cause of failure: out of ammo. Prepare better next time.";
	}

	void PlayerUIController_TimedOut (int score){
		// Once the mission has ended and a reason is recorded, later timeouts are ignored; before
		// that, the latest failure event wins.
		if (completed && set)
			return;
		set = true;
		reason = "Cause of failure: out of time";
	}

	void PlayerFlyer_Hit (int id, int currHP){
		if (completed && set)
			return;
		set = true;
		// Any hit marks set, but only a hit that leaves HP at zero or below writes a reason.
		if (currHP <= 0) {
			reason = "Cause of failure: death.";
		}
	}

	void Start ()
	{
		failureRoot.SetActive (false);
		texts = new List<SuperTextMesh> ();
		foreach (var c in traverser.Controls)
			texts.Add (c.GetComponentInChildren<SuperTextMesh> ());
		traverser.SetActive (false);
	}
}
