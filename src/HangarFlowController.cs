/*
 * Runs the hangar sequence as a forward-and-back walk through the ordinal values of HangarState,
 * driven by advanceState. Dialogue, briefing, traverser and runner events each call advanceState
 * when the current state allows it, and Update advances whenever the runner reports Ready. Each
 * step moves the runner to the matching RunnerMark, shows or hides the craft and wingman panels
 * and traversers, and raises the static SetState event. Start must hook up every handler and pick
 * the opening dialogue passage before delayedStart makes the first step 0.3 seconds later.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;

public class HangarFlowController : MonoBehaviour {
    public static event StateChanger SetState;
    public delegate void StateChanger(HangarState hs);
    public float playerRunSpeed = 8.95f;
    /// <summary>
    /// Passage ID looked up in the briefing story when no mission has been played yet
    /// (CurrentMissionIndex is 0).
    /// </summary>
    int initialSpeechBriefingID = 28050;
    private GameMaster gm;
    private BriefingComputer briefingComputer;
    private DialogueController dc;
    public JumperTrigger afterActionJT;

    [SerializeField]
    private GameObject[] wingmanRoots;
    [SerializeField]
    private GameObject craftInfoRoot;
    [SerializeField]
    private GameObject wingmanInfoRoot;
    [SerializeField]
    private Transform exit;
    [SerializeField]
    private Animation playerAnim;
    [SerializeField]
    private Animation wingmanAnim;
    [SerializeField]
    private HangarRunner runner;


    [SerializeField]
    private RunnerMark[] playerPositions;
    [SerializeField]
    private Transform spotlightRoot, compRoot;
    [SerializeField]
    private UITraverser shipTraverser, wingmenTraverser, loadoutTraverser;
    [SerializeField]
    private SuperTextMesh
        craftName,
        craftType,
        craftDesc,
        craftNick,
        wingmanCallsign,
        wingmanName,
        wingmanAge,
        wingManKIA,
        wingmanBio,
        wingmanAceStatus;

    [SerializeField]
    private FMODUnity.StudioEventEmitter siren;

    public SegmentedBar statArmor,
        statManeuver,
        statHull,
        statStealth,
        statSpeed,
        statXP;

    private HangarState state;
    private SuperTextMesh[] stms;
    private bool arrived, allowed = true, optedOut, isAChump;

    #region War-room props
    [SerializeField]
    private MeshRenderer mrAceStatus;
    [SerializeField]
    private MeshFilter mfWingmanCallsign, mfWingmanIcon;

    [SerializeField]
    private Transform wingmanSelFill;  //spins to and fro
    [SerializeField]
    private Transform wingmanIcon; //flips

    /// <summary>
    /// Delay in seconds before the runner starts its runway run. In the last level, each
    /// auto-accepted wingman adds 0.4 to it, so the run waits for the staggered accepts.
    /// </summary>
    float playerRunWait = 0.9f;
    /// <summary>
    /// Cleared on reaching fin so that Update stops calling advanceState.
    /// </summary>
    bool can = true;

    private Transform wingmanTarget;
    #endregion

    /// <summary>
    /// Steps one state forward or back. Stepping never lands on state 0: a result of 0 becomes 1.
    /// For example, the first call from delayedStart with state 0 gives -1, which clamps to 0 and
    /// then becomes 1. The one way back to 0 is landing on briefing after DialogueController.Left
    /// has set optedOut.
    /// </summary>
    private void advanceState(bool forward) {
        int newState = Mathf.Clamp((int)state + (forward ? 1 : -1), 0, (int)HangarState.fin);
        if (newState == 0) newState = 1;
        if (newState == (int)HangarState.briefing) {
            if (optedOut) {
                newState = 0;
            }
        }
        // Every state below runway has its own RunnerMark, so playerPositions is indexed by the
        // state value. Runway sets its own target later, after a delay.
        if(newState < (int)HangarState.runway) {
            Debug.Log("new state: " + newState);
            runner.SetTarget(playerPositions[newState]);
            runner.BeginPathFollow();
        }

        bool skipping = false;
        switch (newState) {
            case (int)HangarState.initialCutscene:
            case (int)HangarState.postActionReview:
            case (int)HangarState.briefing:
            craftInfoRoot.SetActive(false);
            wingmanInfoRoot.SetActive(false);

            break;
            case (int)HangarState.craftSelection:
            shipTraverser.SetActive(true);
            craftInfoRoot.SetActive(true);
            stms = craftInfoRoot.GetComponentsInChildren<SuperTextMesh>();
            foreach (SuperTextMesh stm in stms) {
                stm.Read();
            }
            wingmanInfoRoot.SetActive(false);
            wingmenTraverser.SetActive(false);
            loadoutTraverser.SetActive(false);
            loadoutTraverser.gameObject.SetActive(false);
            break;
            case (int)HangarState.wingmanSelection:
            craftInfoRoot.SetActive(false);
            wingmanInfoRoot.SetActive(true);
            stms = wingmanInfoRoot.GetComponentsInChildren<SuperTextMesh>();
            foreach (SuperTextMesh stm in stms) {
                stm.Read();
            }
            shipTraverser.SetActive(false);
            if (!gm.LastLevel)
                wingmenTraverser.SetActive(true);
            else {
                // In the last level, the wingman choice is skipped. Every wingman control is
                // accepted in reverse order, 0.4 seconds apart. With three controls, the accepts
                // fire at 0, 0.4 and 0.8 seconds, and playerRunWait grows from 0.9 to 2.1.
                int acceptOrder = 0;
                for (int controlIndex = wingmenTraverser.Controls.Length - 1; controlIndex > -1; controlIndex--) {
                    wingmenTraverser.Controls[controlIndex].GetComponent<WingmanTraverseResponder>().Invoke("Accept", acceptOrder * 0.4f);
                    playerRunWait += 0.4f;
                    acceptOrder++;
                }
                skipping = true;
            }
            break;
            case (int)HangarState.runway:

            Debug.Log("???");
            shipTraverser.SetActive(false);
            wingmenTraverser.SetActive(false);
            craftInfoRoot.SetActive(false);
            wingmanInfoRoot.SetActive(false);
            // The runner is reset and given the run speed, and path following is delayed by
            // playerRunWait so that any staggered wingman accepts can finish first.
            runner.Reset();
            runner.SetTarget(playerPositions[newState]);
            runner.speed = playerRunSpeed;
            runner.Invoke("BeginPathFollow", playerRunWait);
            break;
            case (int)HangarState.fin:
            can = false;
            allowed = false;
            siren.Stop();
            gm.ToCurrentMission();
            break;
        }
        // The stored state is capped at runway, so reaching fin leaves state at runway. Update
        // cannot move further because fin has cleared can.
        state = (HangarState)Mathf.Clamp(newState, 0, (int)HangarState.runway);
        // When skipping, the recursive call raises SetState for the state it lands on, so the
        // intermediate state is never announced.
        if (skipping) {
            advanceState(true);
            return;
        }
        SetState?.Invoke(state);
    }
    /// <summary>
    /// Fills the craft panel for the ship at this index in gm.Ships. The texts are activated first,
    /// but they are rebuilt only if they are active in the hierarchy, because an inactive parent
    /// would still hide them.
    /// </summary>
    private void setStatText(int ship) {
        if (!gm) return;
        craftName.gameObject.SetActive(true);
        craftDesc.gameObject.SetActive(true);
        craftType.gameObject.SetActive(true);
        craftNick.gameObject.SetActive(true);
        craftName.text = gm.Ships[ship].ModelName;
        craftDesc.text = gm.Ships[ship].ModelDesc;
        craftType.text = gm.Ships[ship].ModelType;
        craftNick.text = gm.Ships[ship].ModelNick;
        if (craftName.gameObject.activeInHierarchy) craftName.Rebuild();
        if (craftDesc.gameObject.activeInHierarchy) craftDesc.Rebuild();
        if (craftType.gameObject.activeInHierarchy) craftType.Rebuild();
        if (craftNick.gameObject.activeInHierarchy) craftNick.Rebuild();
        statArmor.SetValue(gm.Ships[ship].StatArmor);
        statHull.SetValue(gm.Ships[ship].StatIntegrity);
        statManeuver.SetValue(gm.Ships[ship].StatManeuver);
        statSpeed.SetValue(gm.Ships[ship].StatSpeed);
        statStealth.SetValue(gm.Ships[ship].StatStealth);
    }
    /// <summary>
    /// Shows wingman id from gm.Squadron. Dead wingmen get a " [KIA]" suffix on their age and show
    /// DeadBio instead of Bio.
    /// </summary>
    private void setWingmanStatText(int id) {
        if (!gm) return;
        mfWingmanCallsign.mesh = gm.Squadron[id].NameMesh;
        mfWingmanIcon.mesh = gm.Squadron[id].Icon;
        wingmanName.text = gm.Squadron[id].Name;
        wingmanAge.text = "AGE: " + gm.Squadron[id].Age + (gm.Squadron[id].Alive ? string.Empty : " [KIA]");
        wingmanBio.text = gm.Squadron[id].Alive ? gm.Squadron[id].Bio : gm.Squadron[id].DeadBio;
        // Setting the icon to 90 degrees on Y and tweening it back to 0 over 0.2 seconds makes it
        // flip in.
        wingmanIcon.localRotation = Quaternion.Euler(new Vector3(0, 90, 0));
        wingmanIcon.DOLocalRotate(new Vector3(0, 0, 0), 0.2f).SetEase(Ease.OutBack);
        // The selection dial turns 45 degrees per wingman index, so id 2 turns it to 90 degrees.
        wingmanSelFill.DOLocalRotate(new Vector3(0, 0, 45 * id), 0.1f);
        if (statXP) statXP.SetValue(gm.Squadron[id].XP / 10);
    }

    private void ShipTraverser_Traversed(UITraverser u, UIControlItem current) {
        setStatText(current.Data);
    }

    /// <summary>
    /// The ship is stored on both accept and decline. Accepting opens the loadout traverser,
    /// enabling its GameObject before the component; declining closes them in the reverse order.
    /// </summary>
    private void ShipTraverser_AcceptedOrDeclined(UITraverser u, bool accepted, UIControlItem current) {
        gm.SetShip(current.Data, 0);
        if (accepted) {
            if (!loadoutTraverser.Active) {
                loadoutTraverser.gameObject.SetActive(true);
                loadoutTraverser.SetActive(true);
            }
        } else {
            if (loadoutTraverser.Active) {
                loadoutTraverser.SetActive(false);
                loadoutTraverser.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Only acts during craft selection. Accepting stores the toggle's loadout index and leaves for
    /// the next state. Declining resets the loadout to 0 and hands control back to the ship
    /// traverser.
    /// </summary>
    private void LoadoutTraverser_AcceptedOrDeclined(UITraverser u, bool accepted, UIControlItem current) {
        if (state == HangarState.craftSelection) {
            if (accepted) {
                gm.SetLoadout(((ToggleControl)current).CurrentValue, u.ID);
                advanceState(true);//will leave
            } else {
                gm.SetLoadout(0, u.ID);
                shipTraverser.gameObject.SetActive(true);
                shipTraverser.SetActive(true);
            }
        }
    }

    /// <summary>
    /// The highlighted wingman is stored either way, and accept or decline decides whether the flow
    /// moves forward or back.
    /// </summary>
    private void WingmenTraverser_AcceptedOrDeclined(UITraverser u, bool accepted, UIControlItem current) {
        gm.SetCurrentWingman(current.Data);
        advanceState(accepted);
    }

    private void WingmenTraverser_Traversed(UITraverser u, UIControlItem current) {
        Debug.Log("Traversed wingmen");
        wingmanTarget = current.transform;

        setWingmanStatText(current.Data);
    }

    private void BriefingComputer_BriefingCompleted() {
        if (state == HangarState.briefing) {
            advanceState(true);
        }

    }
    /// <summary>
    /// Marks that the player left the dialogue, so the next step that lands on briefing goes to
    /// state 0 instead.
    /// </summary>
    private void DialogueController_Left() {
        optedOut = true;
    }

    /// <summary>
    /// These events are static, so the handlers are removed in OnDisable to keep them from firing
    /// on a disabled or destroyed controller.
    /// </summary>
    private void OnEnable() {
        BriefingComputer.BriefingCompleted += BriefingComputer_BriefingCompleted;
        DialogueController.Left += DialogueController_Left;
    }
    private void OnDisable() {
        BriefingComputer.BriefingCompleted -= BriefingComputer_BriefingCompleted;
        DialogueController.Left -= DialogueController_Left;

    }
    private void Start() {
        gm = FindObjectOfType<GameMaster>();
        dc = FindObjectOfType<DialogueController>();
        briefingComputer = FindObjectOfType<BriefingComputer>();
        // wingmanRoots, wingmenTraverser.Controls and gm.Squadron share indices: a dead squadron
        // member hides its root and cannot be pressed.
        for (int i = 0; i < gm.Squadron.Length; i++) {
            if (!gm.Squadron[i].Alive) {
                wingmanRoots[i].SetActive(false);
                wingmenTraverser.Controls[i].AllowPress = false;
            }
        }
        for (int i = 0; i < gm.Ships.Length; i++) {
            if (gm.Ships[i].Locked) {
                shipTraverser.Controls[i].AllowPress = false;
            }
        }
        shipTraverser.SetActive(false);
        wingmenTraverser.SetActive(false);
        loadoutTraverser.SetActive(false);
        shipTraverser.Traversed += ShipTraverser_Traversed;
        shipTraverser.AcceptedOrDeclined += ShipTraverser_AcceptedOrDeclined;
        loadoutTraverser.AcceptedOrDeclined += LoadoutTraverser_AcceptedOrDeclined;
        wingmenTraverser.Traversed += WingmenTraverser_Traversed;
        wingmenTraverser.AcceptedOrDeclined += WingmenTraverser_AcceptedOrDeclined;
        runner.Arrived += Runner_Arrived;


        dc.FinishedReadingPassage += Dc_FinishedReadingPassage;
        dc.FinishedReadingTree += Dc_FinishedReadingTree;
        dc.MadeChoice += Dc_MadeChoice;

        // After the first mission, the post-action passage and briefing song come from the
        // previous mission. Before that, the initial speech passage and song 0 are used.
        if (gm.CurrentMissionIndex > 0) {
            Mission lastMission = gm.GetMission(gm.CurrentMissionIndex - 1);
            if (lastMission) {
                afterActionJT.jumper.passage = briefingComputer.story.Find(lastMission.PostActionBriefingID);
                gm.RequestBriefingSong(lastMission.BriefingSongChoice);
                Debug.Log("Comp: song " + lastMission.BriefingSongChoice);
            } else {
                Debug.Log("Comp: else1");
            }
        } else {
            Debug.Log("Comp: else2");
            afterActionJT.jumper.passage = briefingComputer.story.Find(initialSpeechBriefingID);
            gm.RequestBriefingSong(0);
        }

        // Delayed so that the other objects are set up before the first advanceState(false) moves
        // the flow to state 1.
        Invoke("delayedStart", 0.3f);
    }

    /// <summary>
    /// A finished dialogue tree advances out of the opening cutscene or the post-action review. If
    /// the player chose option 1 in the opening cutscene, it returns to the menu instead.
    /// </summary>
    private void Dc_FinishedReadingTree() {
        switch (state) {
            case HangarState.initialCutscene:
            if (isAChump) {
                allowed = true;
                gm.ToMenu();
            } else
                advanceState(true);
            break;
            case HangarState.postActionReview:
            advanceState(true);
            break;
            default:
            break;
        }
    }
    /// <summary>
    /// Choice 1 during the opening cutscene sends the player to the menu at once and marks isAChump
    /// for the tree-finished handler.
    /// </summary>
    private void Dc_MadeChoice(int choice) {
        if (state == HangarState.initialCutscene && choice == 1) {
            isAChump = true;
            gm.ToMenu();
        }
    }
    private void Dc_FinishedReadingPassage() {
    }

    private void delayedStart() {
        advanceState(false);
    }

    /// <summary>
    /// On arrival, the runner turns to face the rotation of the current state's mark over 0.6
    /// seconds. Arriving in briefing starts the briefing computer.
    /// </summary>
    private void Runner_Arrived() {
        Debug.Log("Arrived");
        playerAnim.Stop();
        arrived = true;
        runner.transform.DORotate(playerPositions[(int)state].rotation, 0.6f);
        if (state == HangarState.briefing) {
            Debug.Log("For Briefing");
            briefingComputer.BeginBriefing();
        }
    }

    private void Update() {
        if (runner.Ready && can) {
            advanceState(true);
        }
        if (state == HangarState.wingmanSelection) {
            if (wingmanTarget) {
                // The spotlight springs toward a point 1.25 units above the highlighted wingman,
                // at a rate of twice the frame time.
                spotlightRoot.forward =
                    Consts.Spring(spotlightRoot.forward,
                        (wingmanTarget.position + Vector3.up * 1.25f - spotlightRoot.position),
                    Time.deltaTime * 2);
            }
        }
    }
}
