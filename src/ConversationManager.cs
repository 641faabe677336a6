/*
 * Turns game events into dialogue requests by listening to static events from the mission
 * controller, destructibles, wingman UI, player flyer, ray firer and player UI, and re-raising
 * them as WingmanStinger or ArrivedAtPlot events. Handlers are attached in OnEnable and removed in
 * OnDisable. Most remarks are gated by shared state: receivedFirstUpdate and timeObjectiveUpdated
 * are set when an objective arrives, and each handler checks the current mission's Chatter data
 * before speaking. Update polls the mission's timed conversations every frame and records each
 * conversation id in saids once it comes due. WeaponData only declares four private fields.
 */
using Fleece;
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using CustomizationMenu;

//---------------------------------------------
// Class with data for tweaking controls
//---------------------------------------------
public class WeaponData{
	private int damage;
	private bool aimAssist;
	private bool allowHold;
	private float splashDamageDist;
}
//------------------------------------------------------------
//This class checks with the global situation to determine 
//the appropriate dialogue/conversation to send to the 
//mission controller to display in-game.
//------------------------------------------------------------
public class ConversationManager : MonoBehaviour {
    GameMaster gm;
	public MissionController mc;
    float timeObjectiveUpdated;
    float timeObjectiveCompleted;
    /// <summary>
    /// Set when cover is first blown and cleared when a stealth objective arrives, so the
    /// cover-blown line plays at most once per stealth objective.
    /// </summary>
    bool spiked;

    /// <summary>
    /// One flag per ScoreCompletion value 0 to 2. Nothing shown resets them, so each score line
    /// plays at most once per component lifetime.
    /// </summary>
    bool[] scoreUpdates = new bool[3];

	bool receivedFirstUpdate = false;
    float timeLastCongrats;
    bool warnedPlayerAboutHealth;
    bool warnedPlayerOfWingmanLowHealth;
    bool playerDied;
    public delegate void WingmanChatterer(WingmanStingerType s, Pilot pilot);
    public static event WingmanChatterer WingmanStinger;
    public delegate void PlotSayer(Jumper j, bool isPlot, int wingman = -1, bool important = false);
    public static event PlotSayer ArrivedAtPlot;

    /// <summary>
    /// Stays -1 until the first objective update. Update compares it with each conversation's
    /// ObjectiveToCountFrom.
    /// </summary>
    int currentObjectiveID = -1;
    List<int> saids;

    void Start() {
		//Get a reference to the game master and the mission loader
		gm = FindObjectOfType<GameMaster>();
		// Replaces any MissionController assigned in the inspector.
		mc = FindObjectOfType<MissionController>();
        saids = new List<int>();
    }

    void OnEnable() {
        // The events are static, so OnDisable must remove every handler added here, or the static
        // events keep calling this component after it is disabled.
        MissionController.ObjectiveUpdate += MissionController_ObjectiveUpdate;
        MissionController.ObjectiveComplete += MissionController_ObjectiveComplete;
        MissionController.MissionComplete += MissionController_MissionComplete;
        Destructible.HitByPlayer += Destructible_HitByPlayer;
        Destructible.KilledByPlayer += Destructible_KilledByPlayer;
        WingmanUI.Killed += WingmanUI_Killed;
        WingmanUI.StatusUpdate += WingmanUI_StatusUpdate;
        PlayerFlyer.Hit += PlayerFlyer_Hit;
        PlayerFlyer.CoverBlown += PlayerFlyer_CoverBlown;
        JusticeRayFirer.Prepared += JusticeRayFirer_Prepared;
        PilotFlyer.PilotKilled += PilotFlyer_PilotKilled;
        PlayerUIController.LowTimeWarning += PlayerUIController_LowTimeWarning;
        PlayerUIController.ScoreUpdate += PlayerUIController_ScoreUpdate;
    }

    private void PlayerUIController_ScoreUpdate(ScoreCompletion s)
    {
        if (!receivedFirstUpdate) { return; }
        // Score remarks are dropped within 7 seconds of the latest objective update. For example,
        // with an update at t=20, an event at t=25 is ignored and the flag stays unset, so a later
        // event can still play.
        if (Time.time - timeObjectiveUpdated < 7.0f) { return; }

        int i = (int)s;
        if (mc.CurrentMission.Chatter == null) { return; }
        if (mc.CurrentMission.Chatter.objectiveChatter == null) { return; }
        // This range check covers only the scoreUpdates array. The chatter array is indexed with
        // the same i.
        if (i < 0 || i >= scoreUpdates.Length) { return; }
        if (scoreUpdates[i]) { return; }
        
        // The flag is set before the id check, so an entry with id 0 still uses up its slot.
        scoreUpdates[i] = true;
        if (mc.CurrentMission.Chatter.objectiveChatter.chatter[i].id > 0)
            ArrivedAtPlot?.Invoke(mc.CurrentMission.Chatter.objectiveChatter.chatter[i], true);
    }

    private void PilotFlyer_PilotKilled(Pilot killed)
    {
        // A negative ID means there is no current wingman. Returning here keeps Squadron from
        // being indexed with -1.
        if (GameMaster.Instance.CurrentWingmanID < 0) { return; }
        WingmanStinger?.Invoke(WingmanStingerType.killedAce, GameMaster.Instance.Squadron[GameMaster.Instance.CurrentWingmanID]);
    }

    private void PlayerFlyer_CoverBlown(int id)
    {
        if (spiked) { return; }
        // The flag is set before the chatter checks, so a mission without chatter still counts as
        // spiked.
        spiked = true;
        if (mc.CurrentMission.Chatter == null) { return; }
        if (mc.CurrentMission.Chatter.convo == null) { return; }
        if (mc.CurrentMission.Chatter.objectiveChatter == null) { return; }
        // Entry 0 is sent without the id check that the other handlers perform.
        ArrivedAtPlot?.Invoke(mc.CurrentMission.Chatter.objectiveChatter.chatter[0], true);
    }

    private void PlayerUIController_LowTimeWarning()
    {
        if (mc.CurrentMission.Chatter == null) { return; }
        if (mc.CurrentMission.Chatter.convo == null) { return; }
        // No once-flag is kept, so this line plays on every low-time warning that has a positive
        // id.
        if (mc.CurrentMission.Chatter.lowTime.id > 0)
            ArrivedAtPlot?.Invoke(mc.CurrentMission.Chatter.lowTime, false);
    }

    private void JusticeRayFirer_Prepared(JusticeRayConfig config)
    {
        if (!receivedFirstUpdate) { return; }
        if (Time.time - timeObjectiveUpdated < 7.0f) { return; }

        if (mc.CurrentMission.Chatter == null) { return; }
        if (mc.CurrentMission.Chatter.convo == null) { return; }
        if (mc.CurrentMission.Chatter.objectiveChatter == null) { return; }

        // antiAir maps to entry 0 and antiDepth to entry 1. Any other config leaves the index at
        // -1, and nothing is said.
        int index = -1;
        if (config == JusticeRayConfig.antiAir) { index = 0; }
        else if (config == JusticeRayConfig.antiDepth) { index = 1; }

        if (index > -1)
        {
            if (mc.CurrentMission.Chatter.objectiveChatter.chatter[index].id > 0)
                ArrivedAtPlot?.Invoke(mc.CurrentMission.Chatter.objectiveChatter.chatter[index], true);
        }
    }

    //Player killed something
    void Destructible_KilledByPlayer(int layer) {
        // A kill remark needs a current wingman who is alive.
        if (gm.CurrentWingmanID < 0 || !gm.Squadron[gm.CurrentWingmanID].Alive) { return; }

        if (!allowedToTry(gm.CurrentWingmanID)) { return; }

        // Kills on layer 14 always produce an assist line once allowedToTry passes.
        if (layer == 14) {
            WingmanStinger?.Invoke(WingmanStingerType.assist, gm.CurrentWingman);
        } else {
            // Other kills get a congratulation 15% of the time, at most once every 10 seconds. A
            // congratulation at t=100 blocks another at t=105 even if the roll passes.
            // timeLastCongrats starts at 0, so none can play before t=10.
            if (UnityEngine.Random.value < 0.15f && UnityEngine.Time.time - timeLastCongrats > 10.0f) {
                timeLastCongrats = Time.time;
                WingmanStinger?.Invoke(WingmanStingerType.playerKill, gm.CurrentWingman);
            }
        }
    }

    void Destructible_HitByPlayer(int layer) {
        
    }

    //This method records when an objective was completed
    void MissionController_ObjectiveComplete(bool succeeded) {
        timeObjectiveCompleted = Time.time;
    }

    void MissionController_MissionComplete(bool succeeded) {
        if (mc.CurrentMission.Chatter == null) { return; }
        if (mc.CurrentMission.Chatter.convo == null) { return; }
        // The success line is sent as plot and important. The failure line is sent as non-plot
        // with default importance. Both are skipped when the id is 0.
        if (succeeded) {
            if (mc.CurrentMission.Chatter.endOfMissionSuccess != null && 
                mc.CurrentMission.Chatter.endOfMissionSuccess.id != 0) { 
                ArrivedAtPlot?.Invoke(mc.CurrentMission.Chatter.endOfMissionSuccess, true, -1, true);
            }
        } else {
            if (mc.CurrentMission.Chatter.endOfMissionFailure != null && 
                mc.CurrentMission.Chatter.endOfMissionFailure.id != 0) { 
                ArrivedAtPlot?.Invoke(mc.CurrentMission.Chatter.endOfMissionFailure, false);
            }
        }
    }

    //------------------------------------------
    //This method receives an updated objective
    //------------------------------------------
    void MissionController_ObjectiveUpdate(int objectiveID, MissionObjective obj) {
        //Another objective has been set to load
        receivedFirstUpdate = true;     //Set this flag to allow wingman commentary
        // This time starts the 7-second and 5-second quiet windows and the TimeTilActivate
        // countdowns in Update.
        timeObjectiveUpdated = Time.time;   //Update the time objectives were updated in game
        // Any stealth objective re-arms the cover-blown remark.
        if (obj.RequireStealth ||  //Reset stealth
            obj.Type == ObjectiveTypes.stealth_mandatory || 
            obj.Type == ObjectiveTypes.stealth_optional)
                spiked = false;

        currentObjectiveID = objectiveID;
    }

    //------------------------------------------
    //This method receives player health updates (only when player is hit)
    //------------------------------------------
    void PlayerFlyer_Hit(int id, int currHP) {
        if (!receivedFirstUpdate) { return; }
        // No player health remarks without a current wingman or while it is dead, since that
        // wingman is the one speaking.
        if (gm.CurrentWingmanID < 0 || gm.WingmanDeadInAnyWay(gm.CurrentWingmanID)) { return; }
        
        // Death is checked first, so a hit that drops HP from above 30 straight to 0 gives only
        // the killed line. Neither flag is reset here, so each remark happens once. With HP at 20
        // and then 0, the player gets the low-health warning and later the killed line.
        if (currHP <= 0 && !playerDied) {
            playerDied = true;
            WingmanStinger?.Invoke(WingmanStingerType.playerKilled, GameMaster.Instance.CurrentWingman);
        } else if (currHP < 30 && !warnedPlayerAboutHealth) {
            warnedPlayerAboutHealth = true;
            //Say something in low health status
            WingmanStinger?.Invoke(
                WingmanStingerType.playerLowHealth,
                GameMaster.Instance.CurrentWingman
            );
        }
    }

    //-----------------------------------------------
    //This method receives wingman HP status updates (danger (Low) action is on)
    //-----------------------------------------------
    void WingmanUI_StatusUpdate(PilotFlyer p, bool inDanger) {
        // Each inDanger report that passes allowedToTry and finds the wingman above 0 HP triggers
        // a remark, with no once-flag.
        if (!allowedToTry(p.GetPilot.ID)) { return; }
        if (p.Me.HP <= 0) { return; }
        if (inDanger) {
            //Say something in low health status
            WingmanStinger?.Invoke(WingmanStingerType.lowHealth, p.GetPilot);
        }
    }

    //-----------------------------------------------
    //This method receives wingman life status updates
    //-----------------------------------------------
    void WingmanUI_Killed(Pilot p, bool dead) {
        // Wingman death lines skip allowedToTry and the objective timers. A dead value of false is
        // ignored.
        if (dead) {
            WingmanStinger?.Invoke(WingmanStingerType.killed, p);
        }
    }

    /// <summary>
    /// Returns true only if the wingman is not dead in any way, an objective has arrived, and at
    /// least 5 seconds have passed since it. With an update at t=30, a check at t=33 fails and a
    /// check at t=36 passes.
    /// </summary>
    bool allowedToTry(int wingman) {
        bool value = true;

        //If dead, definitely disallow
        if (gm.WingmanDeadInAnyWay(wingman)) { value = false; }

        //If nothing has fired yet, disallow
        if (!receivedFirstUpdate) { value = false; }

        //If its too soon since the last objective (less than 5 secs), disallow
        if (Time.time - timeObjectiveUpdated < 5.0f) { value = false; }

        //These are the only conditions to allow wingman arrival statements
        return value;
    }


    void OnDisable() {
        MissionController.ObjectiveUpdate -= MissionController_ObjectiveUpdate;
        MissionController.ObjectiveComplete -= MissionController_ObjectiveComplete;
        MissionController.MissionComplete -= MissionController_MissionComplete;
        Destructible.HitByPlayer -= Destructible_HitByPlayer;
        Destructible.KilledByPlayer -= Destructible_KilledByPlayer;
        WingmanUI.Killed -= WingmanUI_Killed;
        WingmanUI.StatusUpdate -= WingmanUI_StatusUpdate;
        PlayerFlyer.Hit -= PlayerFlyer_Hit;
        PlayerFlyer.CoverBlown -= PlayerFlyer_CoverBlown;
        JusticeRayFirer.Prepared -= JusticeRayFirer_Prepared;
        PlayerUIController.LowTimeWarning -= PlayerUIController_LowTimeWarning;
        PlayerUIController.ScoreUpdate -= PlayerUIController_ScoreUpdate;
        PilotFlyer.PilotKilled -= PilotFlyer_PilotKilled;
    }

	void Update() {
        // Before the first objective, the timestamp follows the current time, so the elapsed time
        // in the loop below stays at zero.
        if (!receivedFirstUpdate) {
            timeObjectiveUpdated = Time.time;
        }
        
        // While the data is missing, these logs repeat every frame.
        if (mc.CurrentMission.Chatter == null) { Debug.Log("Chatter null"); return; }
        if (mc.CurrentMission.Chatter.convo == null) { Debug.Log("Convo null"); return; }
        if (saids == null) { saids = new List<int>(); }

        foreach (Conversation c in mc.CurrentMission.Chatter.convo) {
            if (!saids.Contains(c.Convo.id)) {
                // The countdown runs from the latest objective update. With TimeTilActivate at 12
                // and an update at t=40, the conversation becomes eligible after t=52, but only
                // while the current objective matches ObjectiveToCountFrom.
                if (Time.time - timeObjectiveUpdated > c.TimeTilActivate) {
                    if (currentObjectiveID == c.ObjectiveToCountFrom) {
                        //Whether wingman is critical or not doesn't matter in this case
                        if (c.Wingman < 0 || (c.Wingman > -1 && allowedToTry(c.Wingman))) {
                            ArrivedAtPlot?.Invoke(c.Convo, c.isPlot, c.Wingman);
                        }

                        // The id is recorded even when the wingman check failed, so a skipped
                        // conversation is never retried. Conversations that share an id play only
                        // once.
                        saids.Add(c.Convo.id);
                    }
                }
            }
        }
	}
}
