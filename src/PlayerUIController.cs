/*
 * Drives one player's HUD. It listens to static game events for hits, kills, projectile locks,
 * objectives and pauses, keeps the objective score and countdown, and raises its own static events
 * for ranks, timeouts, low time, score stages and empty ammo. Each objective update resets the
 * clock, the score and the ammo flag. Each objective completion stores a rank, and the mission
 * rank later averages those ranks. player must be set, in the inspector or through SetPlayer,
 * before Start runs, because Start and Update read its id, shooters and visualizer; Update then
 * refreshes the gauges, some of them only every third or fourth frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Rewired;
using Rewired.Integration.UnityUI;
using System;

public class PlayerUIController : MonoBehaviour
{
  
    /// <summary>
    /// ObjectiveRanked carries each completed objective's rank, and MissionRanked carries the
    /// averaged rank when the mission ends.
    /// </summary>
    public delegate void Ranker(Ranking rank);
    public static event Ranker ObjectiveRanked;
    public static event Ranker MissionRanked;
    /// <summary>
    /// TimedOut carries the score at the moment player 0's clock reaches zero.
    /// </summary>
    public delegate void TimerDone(int score);
    public static event TimerDone TimedOut;
    public delegate void LowTime();
    public static event LowTime LowTimeWarning;
    public delegate void ScoreUpdater(ScoreCompletion s);
    public static event ScoreUpdater ScoreUpdate;
    public delegate void AmmoCounter(int id);
    public static event AmmoCounter OutOfAmmo;

    const string suffixPercent = "%";
    const string suffixMeters = "M";
    const string suffixKnots = "KN";
    const string suffixDegrees = "°";
    /// <summary>
    /// Shown in place of the clock for every player except player 0.
    /// </summary>
    const string emptyTime = "--/--/--";

    #region Inspector Attributes
    [SerializeField]
    private PlayerFlyer player;
    [SerializeField]
    private Transform lockArrow;
    [SerializeField]
    private SegmentedBar hullBreachBar;
    [SerializeField]
    private SegmentedBar healthBar;
    [SerializeField]
    private GameObject hullBreachRoot;
    [SerializeField]
    private GameObject wingmanSpawnpoint;
    [SerializeField]
    private GameObject wingmanUIPrefab;
    [SerializeField]
    private SuperTextMesh tTime;
    [SerializeField]
    private SuperTextMesh tScore;
    [SerializeField]
    private SuperTextMesh tTarget;
    [SerializeField]
    private SuperTextMesh tTargetNickname;
    [SerializeField]
    private SuperTextMesh tTargetDist;
    [SerializeField]
    private SuperTextMesh tScoreMin;
    [SerializeField]
    private SuperTextMesh tAttitude;
    [SerializeField]
    private SuperTextMesh tAltitude;
    [SerializeField]
    private SuperTextMesh tSpeed;
    [SerializeField]
    private SuperTextMesh tHP;
    [SerializeField]
    private SuperTextMesh tHitStatus;
    [SerializeField]
    private SuperTextMesh tHullBreachWarning;
    [SerializeField]
    private SuperTextMesh tWingmanName;
    [SerializeField]
    private MeshRenderer mrWarningLock;
    [SerializeField]
    private MeshRenderer mrHPWarning;
    [SerializeField]
    private MeshRenderer mrRankLabel;
    [SerializeField]
    private MeshRenderer mrRank;
    [SerializeField]
    private MeshRenderer mrBreachWarning;
    [SerializeField]
    private MeshRenderer warningCombatArea;
    [SerializeField]
    private ParticleSystem fxNewObjective;
    [SerializeField]
    private ParticleSystem fxZoomCam;
    [SerializeField]
    private Image tHitStatusBg;
    [SerializeField]
    private SuperTextMesh[] tWeaponNames;
    [SerializeField]
    private SuperTextMesh[] tWeaponAmmos;
    [SerializeField]
    private Reticule[] reticules;
    public AudioSource aSEnemy;
    [SerializeField]
    private Renderer sonarDisplay;
    [SerializeField]
    private RenderTexture p1RT;
    [SerializeField]
    private RenderTexture p2RT;
    [SerializeField]
    private SuperCameraAnchor anchorViewRel;
    #endregion

    #region Z Private Variables
    /// <summary>
    /// Seconds left on the objective clock; SetTime overwrites it, and Update counts it down but
    /// never below zero.
    /// </summary>
    [SerializeField]
    float gameTime = 300.0f;
    string ammoSuffix = string.Empty;
    string ammo = string.Empty;
    private Vector3 lastPos;
    private int score = 0;
    /// <summary>
    /// Holds the score as it stood just before ResetScore zeroes it.
    /// </summary>
    private int totalScore = 0;
    private MissionObjective currObjective;
    private List<WingmanUI> wingmanUIs;
    /// <summary>
    /// One rank per completed objective, in completion order; evaluateMissionRank averages them.
    /// </summary>
    private List<Ranking> objRankings;
    /// <summary>
    /// Set by SetTime and cleared when TimedOut fires, so each SetTime allows a single timeout.
    /// </summary>
    private bool clockRunning = false;
    private bool paused = false;
    #endregion

    #region Z Objective Update Vars
    [SerializeField]
    private SuperTextMesh tObjective;
    [SerializeField]
    private Transform objectiveRoot;
    [SerializeField]
    private MeshFilter mfRank;
    [SerializeField]
    private RankingDisplay[] rankingMeshes;
    [SerializeField]
    private FMODUnity.StudioEventEmitter fAudioObjUpdate;
    [SerializeField]
    private FMODUnity.StudioEventEmitter fAudioEnemyLock;
    [SerializeField]
    private FMODUnity.StudioEventEmitter fRanked;
    /// <summary>
    /// Resting local position of the objective panel, taken in Start; each objective update slides
    /// the panel in to it from 10 units to the left.
    /// </summary>
    private Vector3 objectivePos;
    private bool lowTimeLeft;
    private float timeObjectiveStarted;
    private float timeLastShownHit = 0f;
    private float objectiveTimeLimit = 0f;
    private bool missionComplete = false;
    /// <summary>
    /// Projectiles currently locked on the player; AutoMove_UpdateLock adds and removes entries,
    /// and Update prunes them and drives the lock warning from what remains.
    /// </summary>
    private List<AutoMove> activeProjectileLocks;
    /// <summary>
    /// Set by any CoverBlown event whatever its id, and not cleared anywhere here, so stealth-only
    /// rank criteria fail from then on.
    /// </summary>
    private bool coverBlown = false;
    #endregion
    [SerializeField]
    private SuperCameraAnchor[] anchors;
    private bool uiActive = false;
    private bool isLocked = false;

    #region Setup
    /// <summary>
    /// Besides storing the player, subscribes to weapon cycling so the gun labels follow it, and
    /// points the sonar material at p1RT for id 0 and p2RT for any other id.
    /// </summary>
    public void SetPlayer(PlayerFlyer p)
    {
        this.player = p;
        this.player.CycleShooters += Player_CycleShooters;
        refreshGunLabels();
        sonarDisplay.material.SetTexture("_MainTex", p.PlayerID == 0 ? p1RT : p2RT);        
    }

    /// <summary>
    /// Stacks wingman panels downward, 4 units apart, under the spawn point, using placement when
    /// it is given and id otherwise; id 2 with no placement sits at y = -8. Each panel's bar starts
    /// at 10.
    /// </summary>
    public void AddWingman(PilotFlyer p, int id = 0, int placement = -1)
    {
        if (wingmanUIs == null) wingmanUIs = new List<WingmanUI>();
        var wing = Instantiate(wingmanUIPrefab, wingmanSpawnpoint.transform.position, Quaternion.Euler(0,180,0));
        wing.transform.SetParent(wingmanSpawnpoint.transform);
        wing.transform.localPosition = new Vector3(-0.5f, -4 * (placement == -1 ? id : placement), 0);
        var wingSB = wing.GetComponentInChildren<SegmentedBar>();
        wingSB.SetValue(10);
        
        var wingUI = wing.GetComponent<WingmanUI>();
        wingUI.Set(p, id);
        wingmanUIs.Add(wingUI);
    }   
    #endregion

    #region Mission Update
    
    /// <summary>
    /// Restarts the countdown; Update's timeout check only fires while clockRunning is set.
    /// </summary>
    public void SetTime(float time)
    {
        this.gameTime = time;
        clockRunning = true;
    }

    /// <summary>
    /// Needs currObjective, since it reads the goal; MissionController_ObjectiveUpdate assigns it
    /// first. Passing -score through AddPoints zeroes the score and redraws the seven-digit label,
    /// and the goal label is shown only for score objectives.
    /// </summary>
    public void ResetScore()
    {
        totalScore = score;
        AddPoints(-score);
        tScoreMin.text = "GOAL: "+currObjective.TargetScore;
        tScoreMin.gameObject.SetActive(currObjective.Type == ObjectiveTypes.scorePoints);
    }

    /// <summary>
    /// Ignored until an objective exists. The score floors at zero: 100 with -250 gives 0. Against
    /// a goal of 1000, a score of 450 raises first, 800 raises second, and 1000 or more raises
    /// done; the matching stage is raised again on every later award, not only when it is first
    /// reached.
    /// </summary>
    public void AddPoints(int points)
    {
        if (currObjective == null) return;
        score = (int)Mathf.Clamp(score + points,0, Mathf.Infinity);
        tScore.text = score.ToString("D7");

        // The thresholds test the running score against the goal, so several small awards raise
        // each stage as the total passes it.
        if (currObjective.Type == ObjectiveTypes.scorePoints)
        {
            if ((float)score / (float)currObjective.TargetScore >= 1.0f)
            {
                ScoreUpdate(ScoreCompletion.done);
            }
            else if ((float)score / (float)currObjective.TargetScore >= 0.75f)
            {
                ScoreUpdate(ScoreCompletion.second);
            }
            else if ((float)score / (float)currObjective.TargetScore >= 0.4f)
            {
                ScoreUpdate(ScoreCompletion.first);
            }
        }        
    }

    /// <summary>
    /// Walks the criteria from the last one down to index 1 and takes the first whose points, time
    /// left and stealth demand are all met; criterion i gives rank i + 1. With four criteria,
    /// meeting index 2 but not index 3 yields (Ranking)3. With instaF set, or when no criterion
    /// matches, the rank stays F. The rank is then stored, announced and displayed.
    /// </summary>
    private void evaluateObjRank(bool instaF = false)
    {
        if (objRankings == null) objRankings = new List<Ranking>();
        
        Ranking rank = Ranking.F;
        Debug.Log("CoverBlown: " + coverBlown);
        if (!instaF)
        {
            for (int i = currObjective.RankCriteria.Length - 1; i > 0; i--)
            {
                if (currObjective.RankCriteria[i].targetPoints <= score &&
                            currObjective.RankCriteria[i].minTimeLeft <= gameTime &&
                            (!currObjective.RankCriteria[i].requireStealth || !coverBlown))
                {
                    rank = (Ranking)(i + 1);
                    break;
                }
            }
        }
        
        objRankings.Add(rank);
        if (ObjectiveRanked != null)
        {
            ObjectiveRanked(rank);
        }

        Debug.Log(string.Format("Objective Ranking: {0}", rank));
        StartCoroutine(showRank(rank));
    }

    /// <summary>
    /// Stays F when no objective was ranked; otherwise the stored ranks are summed as integers,
    /// divided by their count and rounded up.
    /// </summary>
    private void evaluateMissionRank()
    {
        Ranking rank = Ranking.F;

        if (objRankings != null)
        {
            float rankAvg = 0;
            // The average rounds up: ranks 3 and 4 give ceil(7 / 2) = 4.
            int n = 0;
            foreach (Ranking r in objRankings)
            {
                rankAvg += (int)r;
                n++;
            }
            rankAvg = Mathf.Ceil(rankAvg / n);
            rank = (Ranking)((int)rankAvg);
        }
        
        if (MissionRanked != null)
        {
            MissionRanked(rank);
        }
    }

    /// <summary>
    /// Engages or disengages the in-game clock.
    /// </summary>
    public void PauseTime(bool paused)
    {
        this.paused = paused;
    }

#endregion

    /// <summary>
    /// Does nothing during the first 5 seconds after Start. A kill reads SUNK, or ASSISTED when the
    /// wingman flag is set; any other call reads HIT or MISS. Update hides the label 1 second after
    /// timeLastShownHit.
    /// </summary>
    private void showHit(bool hit, bool killed, bool wingman = false)
    {

        if (Time.time - timeStarted < 5) { return; }
        timeLastShownHit = Time.time;
        string msg = killed ? (wingman ? "ASSISTED" : "SUNK") : (hit ? "HIT" : "MISS");
        tHitStatus.text = msg;
        tHitStatus.gameObject.SetActive(true);
        tHitStatus.Rebuild();
    }

    #region Event Listeners
    /// <summary>
    /// Losing the player's own object turns its sonar off; any other destroyed object adds its
    /// point value unless lastHitTag equals the player's GameObject layer.
    /// </summary>
    private void Destructible_OnDestroyed(Destructible d, int lastHitTag)
    {
        if (!player) return;

        if(d == player.Me)
        {
            player.sonar.gameObject.SetActive(false);
            // deactivate sonar
        } else if (lastHitTag != player.gameObject.layer)
        {
            AddPoints(d.PointValue);
        }
    }
    #endregion

    #region Coroutines
    /// <summary>
    /// Shows the label and plays the sound, then the split mesh after 0.1 s, then the whole mesh
    /// with a leftward punch 0.3 s later, and hides both after 4 more seconds. The waits use
    /// Time.time, so they stretch and shrink with the time scale.
    /// </summary>
    IEnumerator showRank(Ranking rank)
    {
        mrRankLabel.enabled = true;
        fRanked.Play();
        
        
        float time = Time.time;
        while (Time.time - time < 0.1f) { yield return null; }
        mrRank.enabled = true;
        // Indexes rankingMeshes in reverse order of rank value: rank value 6 uses entry 0, and
        // rank value 4 uses entry 2.
        var meshIndex = 6 - (int)rank;
        mfRank.mesh = rankingMeshes[meshIndex].Split;
        time = Time.time;
        while (Time.time - time < 0.3f) { yield return null; }
        mfRank.mesh = rankingMeshes[meshIndex].Whole;
        mrRank.transform.DOPunchPosition(Vector3.right * -1, 0.2f);
        time = Time.time;
        while (Time.time - time < 4.0f) { yield return null; }
        
        mrRank.enabled = false;
        mrRankLabel.enabled = false;

        yield return true;
    }

    /// <summary>
    /// StartCoroutine runs this up to its first yield before returning, so the time limit, the
    /// low-time flag and the ammo flag are already reset when the caller goes on to SetTime and
    /// ResetScore.
    /// </summary>
    IEnumerator IObjectiveUpdate(MissionObjective o)
    {
        fxNewObjective.Play();
        fAudioObjUpdate.Play();
        objectiveRoot.localPosition = objectivePos - Vector3.right * 10;
        objectiveRoot.DOLocalMove(objectivePos, 0.3f);
        tObjective.text = o.Instruction.ToUpper();
        tObjective.Read();
        timeObjectiveStarted = Time.time;
        objectiveTimeLimit = o.TimeLimit;
        lowTimeLeft = false;
        ranOutOfAmmo = false;
        yield return true;

    }

    IEnumerator IObjectiveComplete(bool succeeded)
    {
        tObjective.text = succeeded ? "COMPLETE" : "FAILED";
        tObjective.Read();
        yield return true;
    }

    IEnumerator IMissionComplete()
    {
        yield return true;
    }
    #endregion


    #region Event Listener Area
    /// <summary>
    /// The order matters: currObjective must be assigned before ResetScore reads its goal.
    /// </summary>
    private void MissionController_ObjectiveUpdate(int objectiveID, MissionObjective obj)
    {
        showUI(true);
        StartCoroutine(IObjectiveUpdate(obj));
        currObjective = obj;
        SetTime(obj.TimeLimit);
        ResetScore();
    }

    private void MissionController_ObjectiveComplete(bool succeeded)
    {
        evaluateObjRank();
        StartCoroutine(IObjectiveComplete(succeeded));
    }

    /// <summary>
    /// missionComplete silences the lock warning in Update from then on, and the HUD is hidden.
    /// </summary>
    private void MissionController_MissionComplete(bool succeeded)
    {
        player.sonar.gameObject.SetActive(false);
        evaluateMissionRank();
        missionComplete = true;
        showUI(false);
    }

    private void EnemyLocker_EnemyLockedOn(Destructible enemy, Destructible lockedOnTo)
    {
    }

    private void PlayerFlyer_CoverBlown(int id)
    {
        Debug.Log("Blown cover");
        coverBlown = true;
        
    }

    /// <summary>
    /// Reacts only when layer minus 10 equals this player's id, so layer 10 goes to id 0 and layer
    /// 11 to id 1.
    /// </summary>
    private void AutoMove_Hit(int layer, bool touched)
    {
        if (!player) return;
        if (layer - 10 == player.PlayerID)
        {
            showHit(touched, false);
        }

    }

    /// <summary>
    /// Both the player's own hits and layer 14 hits read HIT, because the wingman flag only changes
    /// the text for kills.
    /// </summary>
    private void Destructible_HitByPlayer(int layer)
    {
        if (!player) return;

        if (layer - 10 == player.PlayerID) { showHit(true, false); }
        else if (layer == 14) { showHit(true, false, true); }
    }

    /// <summary>
    /// A kill on this player's own layer reads SUNK, and a kill on layer 14 reads ASSISTED.
    /// </summary>
    private void Destructible_KilledByPlayer(int layer)
    {
        if (!player) return;

        if (layer - 10 == player.PlayerID) { showHit(true, true); }
        else if (layer == 14) { showHit(true, true, true); }
    }

    /// <summary>
    /// Unlocking removes only the first matching entry, so a projectile added twice needs two
    /// unlock calls; an unlock before any lock does nothing.
    /// </summary>
    private void AutoMove_UpdateLock(AutoMove a, bool locking)
    {
        if (locking)
        {
            if(activeProjectileLocks == null) activeProjectileLocks = new List<AutoMove>();
            activeProjectileLocks.Add(a);
        } else
        {
            if (activeProjectileLocks == null) return;
            int toRemove = -1;
            for (int i = 0; i < activeProjectileLocks.Count; i++)
            {
                if (activeProjectileLocks[i] == a) { toRemove = i; break; }
            }
            if(toRemove > -1)
            {
                activeProjectileLocks.RemoveAt(toRemove);
                activeProjectileLocks.TrimExcess();
            }
        }
    }

    /// <summary>
    /// Anchors named like this GameObject, plus anchor_topCenter and anchor_topRight, stay active
    /// at all times. The other anchors follow show, and their text meshes are rebuilt when shown.
    /// Every anchor is refreshed either way.
    /// </summary>
    private void showUI(bool show)
    {
        uiActive = show;
        foreach (var anc in anchors)
        {
            if (anc.gameObject.name.Equals(gameObject.name) || anc.name == "anchor_topCenter" || anc.name == "anchor_topRight")
            {
                anc.gameObject.SetActive(true);
            } else
            {
                anc.gameObject.SetActive(show);
                var stms = anc.GetComponentsInChildren<SuperTextMesh>();
                if(show) foreach (var e in stms) e.Rebuild();
            }
            
            anc.Refresh();

        }
    }

    /// <summary>
    /// Pausing hides the HUD and unpausing shows it, whether or not an objective is running.
    /// </summary>
    private void GameMaster_Paused(bool p)
    {
        showUI(!p);
    }
    #endregion

    #region SetupTeardown
    /// <summary>
    /// Each static subscription here has a matching removal in OnDisable; without it, static events
    /// would keep calling into this component after it is disabled.
    /// </summary>
    private void OnEnable()
    {
        GameMaster.Paused += GameMaster_Paused;
        Destructible.OnDestroyed += Destructible_OnDestroyed;
        Destructible.HitByPlayer += Destructible_HitByPlayer;
        Destructible.KilledByPlayer += Destructible_KilledByPlayer;
        AutoMove.Hit += AutoMove_Hit;
        AutoMove.UpdateLock += AutoMove_UpdateLock;
        MissionController.MissionComplete += MissionController_MissionComplete;
        MissionController.ObjectiveComplete += MissionController_ObjectiveComplete;
        MissionController.ObjectiveUpdate += MissionController_ObjectiveUpdate;
        EnemyLocker.EnemyLockedOn += EnemyLocker_EnemyLockedOn;
        PlayerFlyer.CoverBlown += PlayerFlyer_CoverBlown;
        PlayerFlyer.Hit += PlayerFlyer_Hit;
        JusticeRayFirer.Prepared += JusticeRayFirer_Prepared;

    }

    private void OnDisable()
    {
        GameMaster.Paused -= GameMaster_Paused;
        Destructible.OnDestroyed -= Destructible_OnDestroyed;
        Destructible.HitByPlayer -= Destructible_HitByPlayer;
        Destructible.KilledByPlayer -= Destructible_KilledByPlayer;
        AutoMove.Hit -= AutoMove_Hit;
        AutoMove.UpdateLock -= AutoMove_UpdateLock;
        PlayerFlyer.Hit -= PlayerFlyer_Hit;
        MissionController.MissionComplete -= MissionController_MissionComplete;
        MissionController.ObjectiveComplete -= MissionController_ObjectiveComplete;
        MissionController.ObjectiveUpdate -= MissionController_ObjectiveUpdate;
        EnemyLocker.EnemyLockedOn -= EnemyLocker_EnemyLockedOn;
        PlayerFlyer.CoverBlown -= PlayerFlyer_CoverBlown;
        JusticeRayFirer.Prepared -= JusticeRayFirer_Prepared;
        // Stops the lock alarm, because Update no longer runs to stop it once the component is
        // disabled.
        fAudioEnemyLock.Stop();
    }
    /// <summary>
    /// Ignores hits on other players. The status line uses currHP: above 50 reads optimal, above 25
    /// damaged, and anything else critical. The percentage, colour and warning use player.Me.HP:
    /// red below 25, yellow below 50, warning below 30. The bar gets currHP / 5 by integer
    /// division, so 100 gives 20 and 47 gives 9.
    /// </summary>
    private void PlayerFlyer_Hit(int id, int currHP)
    {
        if (id != player.PlayerID) { return; }
        string hpStatus = currHP > 50 ? "_status: optimal" : (currHP > 25 ? "_status: damaged" : "_status: critical");
        tHP.text = string.Format("{0}{1}\n{2}", player.Me.HP, suffixPercent, hpStatus);
        tHP.enabled = true;

        // The text is only replayed when it can be seen.
        if (tHP.gameObject.activeInHierarchy && tHP.enabled) { tHP.Read(); }
        tHP.color = (Color32)(player.Me.HP < 25 ? Color.red : (player.Me.HP < 50 ? Color.yellow : Color.white));
        mrHPWarning.enabled = (player.Me.HP < 30);
        healthBar.SetValue(currHP / 5);
    }

    /// <summary>
    /// A null target counts as no lock: the labels read NO TARGET and blank, and every reticule is
    /// unlocked.
    /// </summary>
    private void Visualizer_lockedOn(Destructible d)
    {
        isLocked = d != null;
        tTarget.Text = isLocked ? d.name.ToUpper() : "NO TARGET";
        tTargetNickname.Text = isLocked ? ("\"" + d.nickname + "\"") : "";
        foreach (var r in reticules) { r.Locked(isLocked); } 
    }

    private void Visualizer_enteredExitedRange(bool inRange)
    {
        foreach (var r in reticules) { r.EnteredRange(inRange); }
    }

    private void JusticeRayFirer_Prepared(JusticeRayConfig config)
    {
        
    }
    #endregion

    #region Unity Loop
    /// <summary>
    /// Starts the 5-second quiet period used by showHit, hides the HUD until the first objective
    /// arrives, and fills the health display as if the player were at 100 HP.
    /// </summary>
    private void Start()
    {
        timeStarted = Time.time;

        showUI(false);
#pragma warning disable CS0618 // Type or member is obsolete
        PlayerFlyer_Hit(player.PlayerID, 100);
#pragma warning restore CS0618 // Type or member is obsolete

        foreach (var r in reticules)
        {
            r.Locked(false);
            r.EnteredRange(false);
            r.SetColor(Color.white);
        }
        player.Visualizer.enteredExitedRange += Visualizer_enteredExitedRange;
        player.Visualizer.lockedOn += Visualizer_lockedOn;

        objectivePos = objectiveRoot.localPosition;
        refreshGunLabels();
        updateAmmoCounts();
    }

    private void Player_CycleShooters()
    {
        refreshGunLabels();
    }

    /// <summary>
    /// Writes at most two labels, primary first and then secondary; with a single shooter, only the
    /// primary label is written.
    /// </summary>
    private void refreshGunLabels()
    {
        int reticuleCounter = 0;
        for(int i = 0; i < player.Shooters.Length; i++)
        {
            if (reticuleCounter == 2) { return; }
            int weapon = (reticuleCounter == 0) ? player.PrimaryShooter : player.SecondaryShooter;
            tWeaponNames[reticuleCounter].text = Consts.GET_WPN_NAME(weapon);
            reticuleCounter++;
        }
    }

    /// <summary>
    /// Shows ammo for the primary and secondary weapons. Battery weapons show a percentage of
    /// maximum capacity with two decimals; other weapons show a count, which turns red only at
    /// zero. outOfAmmo stays true only if neither shown weapon has capacity or ammo left.
    /// </summary>
    private void updateAmmoCounts()
    {
        string compAmmo = string.Empty;       
        int counter = 0;
        bool outOfAmmo = true;
        for(int i = 0; i < player.Shooters.Length; i++)
        {
            if (counter == 2) { break; }
            bool lowAmmo = false;
            int weapon = (counter == 0) ? player.PrimaryShooter : player.SecondaryShooter;            
            if(player.Shooters[weapon].firingType == FiringType.Battery)
            {
                if (player.Shooters[weapon].Capacity > 0) outOfAmmo = false;
                ammo = ((player.Shooters[weapon].Capacity / player.Shooters[weapon].MaxCapacity) * 100).ToString("F2");
                ammoSuffix = "%";
            } else
            {
                if (player.Shooters[weapon].Ammo > 0) outOfAmmo = false;
                ammo = player.Shooters[weapon].Ammo.ToString();
                ammoSuffix = string.Empty;
                lowAmmo = player.Shooters[weapon].Ammo == 0;
            }
            compAmmo = ammo + ammoSuffix;
            // The text is compared first, so an unchanged count is not reassigned.
            if (!tWeaponAmmos[counter].text.Equals(compAmmo))
            {
                tWeaponAmmos[counter].text = compAmmo;
            }
            tWeaponAmmos[counter].color = (Color32)(lowAmmo ? Color.red : Color.white);
            counter++;
        }

        // Raised at most once per objective, because IObjectiveUpdate clears ranOutOfAmmo; it is
        // skipped when a score objective has already reached its goal.
        if(outOfAmmo && !ranOutOfAmmo)
        {
            if (currObjective != null && currObjective.Type == ObjectiveTypes.scorePoints && score >= currObjective.TargetScore) { return; }
            ranOutOfAmmo = true;
            OutOfAmmo?.Invoke(player.PlayerID);
        }
    }

    private bool ranOutOfAmmo = false;

    int frame = 0;
    private Quaternion q;

    private float timeStarted;

    private void Update()
    {
        if (GameMaster.Instance.trailerMode)
        {
            if (Input.GetKeyDown(KeyCode.Z)) gameObject.SetActive(false);
            if (Input.GetKeyDown(KeyCode.X)) showUI(!uiActive);
            if (Input.GetKeyDown(KeyCode.B)) GameMaster.Instance.SetBGMVolume(0);
        }
        if (!player) return;
        frame++;

        // The clock stands still while paused is set.
        if (!paused) gameTime = Mathf.Clamp(gameTime - Time.deltaTime, 0, Mathf.Infinity);
        // Fires once per objective when less than a third of its limit remains: with a 300 s
        // limit, that is below 100 s.
        if(gameTime < objectiveTimeLimit/3 && !lowTimeLeft)
        {
            lowTimeLeft = true;
            LowTimeWarning?.Invoke();
        }

        // Only player 0 checks the timeout and draws the clock, on every fourth frame. On the
        // other frames player 0 also reaches the else branch, but its id test keeps the clock from
        // being blanked.
        if (player.PlayerID == 0 && frame % 4 == 0)
        {
            #region Leaderboard Refresh
            if (!paused && clockRunning && gameTime <= 0.0f)
            {
                Debug.Log("PUIC: Timed out");
                clockRunning = false;
                TimedOut?.Invoke(score);
            }
            tTime.text = Consts.FormatToRaceTime(gameTime);
            #endregion
        } else
        {
            if(tTime.text != emptyTime && player.PlayerID != 0)
            {
                tTime.text = emptyTime;
            }
        }
        #region Combat Arrow at Top
        if (player.Visualizer.LockedD)
        {
            if (!lockArrow.gameObject.activeInHierarchy) { lockArrow.gameObject.SetActive(true); }
            // Aims the arrow along the target's position in the player's local space; a zero
            // vector would give LookAt no direction.
            Vector3 lookDir = player.Trans.InverseTransformPoint(player.Visualizer.LockedD.Trans.position);
            if(lookDir != Vector3.zero) { lockArrow.LookAt(lockArrow.position + lookDir); }
        } else
        {
            if (lockArrow.gameObject.activeInHierarchy) { lockArrow.gameObject.SetActive(false); }
        }
        #endregion
        // Ammo labels are refreshed only on frames where a fire input is pressed or held.
        if(player.Fire1 || player.Fire1Hold || player.Fire2 || player.Fire2Hold)
        {
            updateAmmoCounts();
        }
        #region Sonar Stuff
        // Eases the sonar scale toward 15 while SonarB is set and toward 7 otherwise, closing 3 ×
        // deltaTime of the gap each frame.
        sonarDisplay.transform.localScale = Vector3.Lerp(sonarDisplay.transform.localScale, player.SonarB ? (Vector3.one * 15.0f) : (Vector3.one * 7.0f), 3.0f * Time.deltaTime);
        #endregion
        #region Combat Area Warning
        // Warns whenever the player is more than 22500 units from the origin along x or along z.
        if (Mathf.Abs(player.transform.position.x) > 22500 || Mathf.Abs(player.transform.position.z) > 22500)
        {
            if (!warningCombatArea.gameObject.activeInHierarchy)
            {
                warningCombatArea.gameObject.SetActive(true);
            }
        }
        else
        {
            if (warningCombatArea.gameObject.activeInHierarchy)
            {
                warningCombatArea.gameObject.SetActive(false);
            }
        }

        #endregion
        #region Enemy Lock Warning
        if (activeProjectileLocks != null)
        {
            // Drops destroyed projectiles, for which Unity's == null comparison is true.
            activeProjectileLocks.RemoveAll(item => item == null);
            bool remove = false;
            for (int j = 0; j < activeProjectileLocks.Count; j++)
            {
                // A lock is dropped once the projectile faces more than 18 degrees away from the
                // player, or once the player is behind it.
                if (Vector3.Angle(activeProjectileLocks[j].transform.forward, player.Trans.position - activeProjectileLocks[j].transform.position) > 18) { activeProjectileLocks.RemoveAt(j); remove = true; }
                else if (activeProjectileLocks[j].transform.InverseTransformPoint(player.Trans.position).z < 0f) { activeProjectileLocks.RemoveAt(j); remove = true; }
            }
            if (remove) { activeProjectileLocks.TrimExcess(); }

            if (activeProjectileLocks.Count == 0 || missionComplete)
            {
                if (mrWarningLock.gameObject.activeInHierarchy) { mrWarningLock.gameObject.SetActive(false); }
                if (fAudioEnemyLock.IsPlaying()) fAudioEnemyLock.Stop();
            }
            else
            {
                if (!mrWarningLock.gameObject.activeInHierarchy) { mrWarningLock.gameObject.SetActive(true); }
                if (!fAudioEnemyLock.IsPlaying()) fAudioEnemyLock.Play();
            }
        }
        else
        {
            // With no lock ever recorded, the AudioSource is stopped here instead of the FMOD
            // emitter.
            if (aSEnemy.isPlaying) aSEnemy.Stop();
            if (mrWarningLock.gameObject.activeInHierarchy) { mrWarningLock.gameObject.SetActive(false); }
        }
        #endregion
        #region Hit Status Display Fade Out
        if (tHitStatus.gameObject.activeInHierarchy && Time.time - timeLastShownHit > 1.0f)
        {
            tHitStatus.gameObject.SetActive(false);
        }
        #endregion
        #region Target Lock Reticule Refresh
        if (!player.Visualizer.LockedD)
        {
            foreach (var r in reticules) { r.Locked(false); r.EnteredRange(false); }
        }
        if (!player.Visualizer.InLockRange) { foreach (var r in reticules) { r.EnteredRange(false); } }
        #endregion
        #region Target Reticule HUD Refresh
        anchorViewRel.horizontalPosition = Consts.Remap(-player.Look.x, -1, 1, -0.5f, 1.5f);
        anchorViewRel.verticalPosition = Consts.Remap(-player.Look.y, -1, 1, -0.5f, 1.5f);
        anchorViewRel.Refresh();
        #endregion
        #region Hull Integrity and Angle Warnings
        hullBreachBar.SetValue(player.CurrentHullIntegrity);
        // Blinks while the bar is at 3 or below: visible on frames 0 to 4 of every 10, hidden on
        // frames 5 to 9.
        mrBreachWarning.enabled = hullBreachBar.Value <= 3 && frame % 10 < 5;
        #endregion
        #region Misc data updates

        if (frame % 3 == 0) { tAltitude.text = (int)Mathf.Abs(player.transform.position.y) + suffixMeters; }
        // Speed is the distance moved since the previous frame divided by deltaTime, written every
        // third frame. Because lastPos updates every frame, the value reflects a single frame. A
        // zero deltaTime skips the update.
        if (frame % 3 == 0 && Time.deltaTime > 0) { tSpeed.text = (int)((player.transform.position - lastPos).magnitude / Time.deltaTime) + suffixKnots; }

        if (frame % 3 == 0) // Target Dist
        {
            if (player.Visualizer.LockedD)
            {
                var dist = (player.Visualizer.LockedD.Trans.position - player.Trans.position).magnitude;
                // Beyond 5000 the distance switches to kilometres: 7342 reads 7.34km, and 4200
                // reads 4200m.
                if (dist > 5000) { tTargetDist.text = (dist / 1000).ToString("F2") + "km"; }
                else { tTargetDist.text = ((int)dist) + "m"; }
            }
            else
            {
                tTargetDist.text = "";
            }
        }


        #endregion
        // Must stay after the speed reading, which needs the previous frame's position.
        lastPos = player.transform.position;

        if (player.ZoomCamDown) fxZoomCam.Play();
    }
    #endregion

}
