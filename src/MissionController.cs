/*
 * Runs one mission's objective flow in a scene. Start resets the Mission asset, schedules
 * setSceneAmbience, starts assignMission and raises MissionInit. Handlers for player, UI timer,
 * destructible, tutorial and yacht events either call advance, call failMission or update the
 * target list. advance debounces and starts advanceMission, which steps the Mission's objective
 * index. It then either assigns the next objective or, after the last one, ends the mission and
 * calls GameMaster.NextLevel. Static events broadcast objective, completion, song, sky and vibe
 * changes to listeners.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

public class MissionController : MonoBehaviour
{
    [SerializeField]
    Mission mission;

    /// <summary>
    /// Scene objects tagged ObjectiveTarget, gathered on each objective assignment. It stays null
    /// until the first assignment, and until then Update and the destroy handler do nothing.
    /// </summary>
    List<GameObject> targets;

    /// <summary>
    /// Game time when advanceMission finished its post-completion wait; waypoint arrivals and
    /// cleared targets are ignored until 2 seconds after it.
    /// </summary>
    float timeLastUpdatedMission;

    bool missionOver;
    bool missionFailed;

    /// <summary>
    /// Game time of the last accepted advance call, used for its 2-second debounce.
    /// </summary>
    float timeLastAdvancedMission;

    Ranking missionRank;

    PostProcessVolume[] ppVolumes;

    GameMaster gm;

    public Mission CurrentMission { get { return mission; } }

    public delegate void ObjectiveAssigner(int objectiveID, MissionObjective obj);
    public static event ObjectiveAssigner ObjectiveUpdate;

    public delegate void ObjectiveCompleter(bool succeeded);
    public static event ObjectiveCompleter ObjectiveComplete;
    public static event ObjectiveCompleter MissionComplete;

    public delegate void SongRequester(MissionSong s);
    public static event SongRequester RequestSong;

    public delegate void SkySetter(Material submerged, Material above);
    public static event SkySetter SetSkies;

    public delegate void VibeSetter(Ambience ambience);
    public static event VibeSetter SetVibe;

    public delegate void MissionIniter();
    public static event MissionIniter MissionInit;

    bool firstAssignment = true;


    /// <summary>
    /// Announces the current objective through ObjectiveUpdate and collects its targets. It clears
    /// the advanced flag so Update can complete the new objective, and requests the objective's
    /// song when it switches song.
    /// </summary>
    IEnumerator assignMission()
    {
        if(firstAssignment)
        {
            firstAssignment = false;

            // Only on the first assignment, and only if the first objective does not switch song,
            // the announcement waits 33.5 seconds on the last level or 5 seconds otherwise.
            if(!mission.CurrentObjective.switchSong)
            {
                yield return new WaitForSeconds(GameMaster.Instance.LastLevel?33.5f: 5.0f);
            }
        }

        if (ObjectiveUpdate != null)
        {
            ObjectiveUpdate(mission.CurrentObjectiveID, mission.CurrentObjective);
        }


        targets = new List<GameObject>(GameObject.FindGameObjectsWithTag("ObjectiveTarget"));


        advanced = false;

        if (mission.CurrentObjective.switchSong)
        {
            Debug.Log("should switch song");
            if(RequestSong != null)
            {
                RequestSong(mission.CurrentObjective.songToSwitchTo);
            }
        }




        yield return new WaitForSeconds(5);


        yield return true;
    }

    IEnumerator advanceMission()
    {
        if (missionFailed || missionOver)
        {
            yield return true;
        }


        bool updateMission = false;

        // AdvanceObjective returns false after the last objective, so the else branch marks the
        // mission over and reports success; ObjectiveComplete(true) is raised in both branches.
        if (mission.AdvanceObjective(true))
        {
            if (ObjectiveComplete != null)
            {
                ObjectiveComplete(true);
            }

            updateMission = true;
        }
        else
        {
            if (ObjectiveComplete != null)
            {
                ObjectiveComplete(true);
            }


            missionOver = true;

            // Worked timing after the final objective: 2 s here, 3 s below, then 2 s and 7 s (16 s
            // on the last level) before NextLevel, so 14 s or 23 s in total.
            yield return new WaitForSeconds(2);
            
            if (MissionComplete != null)
            {
                MissionComplete(true);
            }
        }

        Debug.Log("updateMission? :" + updateMission );
        

        yield return new WaitForSeconds(3);


        timeLastUpdatedMission = Time.time;

        if (updateMission)
        {
            StartCoroutine(assignMission());

        }
        else
        {
            yield return new WaitForSeconds(2.0f);

            yield return new WaitForSeconds(GameMaster.Instance.LastLevel ? 16 : 7);

            gm.NextLevel();

        }




        yield return true;
    }


    /// <summary>
    /// Ignores repeat calls once the mission has ended. The first call sets both flags and raises
    /// MissionComplete(false), after which advance also does nothing.
    /// </summary>
    void failMission()
    {
        if(missionFailed || missionOver)
        {
            return;
        }

        missionOver = true;
        missionFailed = true;

        if (MissionComplete != null)
        {
            MissionComplete(false);
        }
    }

    /// <summary>
    /// Run through Invoke 0.1 s after Start; broadcasts the mission's skies, ambience and main song
    /// to listeners.
    /// </summary>
    void setSceneAmbience()
    {

        if (SetSkies != null )
        {
            SetSkies(mission.skySubmerged, mission.skyAbove);
        }

        if (SetVibe != null)
        {
            SetVibe(mission.ambience);
        }

        if (RequestSong != null && mission != null )
        {
            RequestSong(mission.song);
        }


    }

    /// <summary>
    /// Drops calls after the mission ends and calls within 2 seconds of the last accepted one, so
    /// two triggers in the same frame start advanceMission only once.
    /// </summary>
    void advance()
    {
        Debug.Log("advancing mission");

        if(missionOver)
        {
            return;
        }


        if( Time.time - timeLastAdvancedMission < 2.0f)
        {
            return;
        }


        timeLastAdvancedMission = Time.time;


        StartCoroutine(advanceMission());
    }

    private void PlayerUIController_TimedOut(int score)
    {
        Debug.Log("MC: Timed out");
        Debug.Log(mission.CurrentObjective.Type);
        // The timer expiring completes waitForClock objectives and fails every type not listed.
        // scorePoints objectives complete only when score reaches TargetScore: 999 against 1000
        // fails, 1000 passes.
        switch (mission.CurrentObjective.Type)
        {
            case ObjectiveTypes.waitForClock:
                advance();
                break;
            case ObjectiveTypes.scorePoints:
                if( score >= mission.CurrentObjective.TargetScore )
                {
                    advance();
                    
                }else
                {
                    failMission();
                    
                }

                break;
            default:

                //always fail
                failMission();
                break;
        }
    }

    private void Destructible_OnDestroyed(Destructible d, int lastHitLayer)
    {
        
        //if player is destroyed
        if (d.unitType == UnitType.player && !missionOver && !missionFailed)
        {
            failMission();
            return;
        }

        // Only destroyTargets and stealth_optional objectives track kills.
        if ( d.unitType == UnitType.enemy)
        {
            if(
                mission.CurrentObjective.Type == ObjectiveTypes.destroyTargets ||
                mission.CurrentObjective.Type == ObjectiveTypes.stealth_optional)
            {

                if( targets == null )
                {
                    return;
                }

                // Nulls are removed first, so CompareTag in the next pass is never called on a
                // destroyed object.
                targets.RemoveAll(delegate (GameObject item)
                {
                    return item == null;
                });

                targets.RemoveAll(delegate (GameObject item)
                {
                    return !item.CompareTag("ObjectiveTarget");
                });




                // The destroyed target's slot is set to null rather than removed; Update strips it
                // and advances once the list is empty.
                for (int i = 0; i < targets.Count; i++)
                {
                    if (d.gameObject == targets[i] && d.HP <= 0)
                    {
                        targets[i] = null;
                    }
                }
            }
        }
    }

    //objective might require stealth
    private void PlayerFlyer_CoverBlown(int id)
    {
        // An objective with OptionalStealth that is also stealth_optional invokes advance twice
        // after 1 second; the debounce in advance lets only the first through.
        if(mission.CurrentObjective.OptionalStealth)
        {
            Invoke("advance", 1.0f);
        }


        if (mission.CurrentObjective.Type == ObjectiveTypes.stealth_optional)
        {
            Invoke("advance", 1.0f);
            return;
        }

        // stealth_mandatory objectives fail, as do objectives of other types besides
        // stealth_optional that have RequireStealth set.
        if (mission.CurrentObjective.Type ==  ObjectiveTypes.stealth_mandatory)
        {
            failMission();
            return;
        }


        //required stealth
        if ( mission.CurrentObjective.RequireStealth)
        {
            failMission();
            return;
        }


    }




    private void PlayerUIController_MissionRanked(Ranking rank)
    {
        missionRank = rank;

        Debug.Log("Ranking: " + rank);
    }


    private void PlayerUIController_ObjectiveRanked(Ranking rank)
    {
    }

    private void PlayerFlyer_ArrivedAtWaypoint(int id)
    {

        // Ids start at 0, so the log shows player numbers from 1.
        Debug.Log("Player " + (id + 1) + " arrived at waypoint");

        if ( mission.CurrentObjective.Type == ObjectiveTypes.getToWaypoint )
        {
            // Arrivals within 2 seconds of the last objective update are ignored.
            if (Time.time - timeLastUpdatedMission > 2.0f)
            {
                advance();

            }
        }
    }

    private void PresYacht_Escaped()
    {
        failMission();
    }



    private void PlayerFlyer_TooFarFromEscortTarget(int id)
    {
        if(mission.CurrentObjective.MaintainMinDistToTarget)
        {
            failMission();
        }
    }

    private void PlayerFlyer_FiredWeapon(int id)
    {
        if(mission.CurrentObjective.RequireWeaponSilence )
        {
            failMission();
        }
    }

    /// <summary>
    /// Every handler subscribed here is removed in OnDisable, because the events are static and
    /// would otherwise keep this object referenced.
    /// </summary>
    private void OnEnable()
    {
        TutorialController.CompletedTutorial += TutorialController_CompletedTutorial;

        PlayerUIController.TimedOut += PlayerUIController_TimedOut;
        PlayerUIController.MissionRanked += PlayerUIController_MissionRanked;
        PlayerUIController.ObjectiveRanked += PlayerUIController_ObjectiveRanked;
        PlayerUIController.OutOfAmmo += PlayerUIController_OutOfAmmo;

        Destructible.OnDestroyed += Destructible_OnDestroyed;

        PlayerFlyer.CoverBlown += PlayerFlyer_CoverBlown;
        PlayerFlyer.ArrivedAtWaypoint += PlayerFlyer_ArrivedAtWaypoint;

        PresYacht.Escaped += PresYacht_Escaped;

        PlayerFlyer.TooFarFromEscortTarget += PlayerFlyer_TooFarFromEscortTarget;
        PlayerFlyer.FiredWeapon += PlayerFlyer_FiredWeapon;
    }

    private void PlayerUIController_OutOfAmmo(int id)
    {
        //only player 1 matters
        if(id != 0)
        {
            return;
        }

        // Running out of ammo fails destroyTargets and scorePoints objectives; other types
        // continue.
        if (mission.CurrentObjective.Type == ObjectiveTypes.destroyTargets)
        {
            failMission();
        }

        //score objective might require more ammo
        if (mission.CurrentObjective.Type == ObjectiveTypes.scorePoints)
        {
            failMission();
        }
    }

    private void TutorialController_CompletedTutorial()
    {
        advance();
    }

    private void OnDisable()
    {
        TutorialController.CompletedTutorial -= TutorialController_CompletedTutorial;

        PlayerUIController.TimedOut -= PlayerUIController_TimedOut;
        PlayerUIController.MissionRanked -= PlayerUIController_MissionRanked;
        PlayerUIController.ObjectiveRanked -= PlayerUIController_ObjectiveRanked;
        PlayerUIController.OutOfAmmo -= PlayerUIController_OutOfAmmo;

        Destructible.OnDestroyed -= Destructible_OnDestroyed;

        PlayerFlyer.CoverBlown -= PlayerFlyer_CoverBlown;
        PlayerFlyer.ArrivedAtWaypoint -= PlayerFlyer_ArrivedAtWaypoint;

        PresYacht.Escaped -= PresYacht_Escaped;

        PlayerFlyer.TooFarFromEscortTarget -= PlayerFlyer_TooFarFromEscortTarget;
        PlayerFlyer.FiredWeapon -= PlayerFlyer_FiredWeapon;

    }

    private void Start()
    {
        gm = FindObjectOfType<GameMaster>();

        ppVolumes = FindObjectsOfType<PostProcessVolume>();

        // Reset precedes assignMission because assignMission reads CurrentObjective at once.
        // assignMission runs up to its first wait before MissionInit is raised.
        mission.Reset();

        Invoke("setSceneAmbience", 0.1f);

        StartCoroutine(assignMission());

        if (MissionInit != null)
        {
            MissionInit();
        }
    }

    /// <summary>
    /// Set once Update has called advance for the current objective, so it is not retried each
    /// frame; assignMission clears it.
    /// </summary>
    bool advanced;

    private void Update()
    {
        if (targets == null)
        {
            return;
        }

        // Example: an objective completed at t = 10 s sets timeLastUpdatedMission to 13 s after
        // the 3-second wait, so the next objective can advance from cleared targets only after t =
        // 15 s.
        if (mission.CurrentObjective.Type == ObjectiveTypes.destroyTargets ||
           mission.CurrentObjective.Type == ObjectiveTypes.stealth_optional)
        {
            if (!advanced)
            {
                targets.RemoveAll(delegate (GameObject item)
                {
                    return item == null;
                });

                if (targets.Count == 0)
                {
                    // Game time, as timeLastUpdatedMission is stored from Time.time.
                    if (Time.time - timeLastUpdatedMission > 2.0f)
                    {
                        advance();
                        advanced = true;
                    }
                }
            }

        }
    }
}
