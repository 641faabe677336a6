/*
 * Each EnemyRequest describes one spawn, and EnemyRequester broadcasts it through static events
 * for a spawner to act on. Requests with criteria none fire the next time UpdateMe is polled.
 * Requests with criteria objectiveIndex fire when MissionController reports an objective with a
 * matching number. After a request fires, its slot is set to null, so it never fires again.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class EnemyRequest
{
    public Transform trans;
    public PooledType enemy;
    public EnemyFormation formation; // if we're just spawning one unit, the unit requesting won't have any leeway for formations
    public EnemyRequestCriteria criteria;
    public float timeToSpawn;
    public int objectiveToSpawn;

    public EnemyRequest(Transform t, PooledType p, EnemyFormation e, EnemyRequestCriteria c, float time, int objective)
    {
        trans = t;
        enemy = p;
        formation = e;
        criteria = c;
        timeToSpawn = time;
        objectiveToSpawn = objective;
    }
}

public class EnemyRequester : MonoBehaviour
{
    private float timeMissionStarted;

    #region Events
    public delegate void Registrar(EnemyRequester e);
    public static event Registrar Register;
    public delegate void Request(PooledType p, Vector3 pos, Quaternion rot);
    public static event Request RequestedEnemy;
    public delegate void FormationRequest(EnemyFormation e, Vector3 pos, Quaternion rot);
    public static event FormationRequest RequestedFormation;
    #endregion
    public List<EnemyRequest> requests;
    private bool trim; // if we're "trimming" the list


    /// <summary>
    /// Sends request i through one of the two static events, then clears its slot. The guards make
    /// an out-of-range index return quietly. A null slot would fail on the formation read, so both
    /// callers check for null first.
    /// </summary>
    private void executeRequest(int i)
    {
        if (requests == null) return;
        if (requests.Count == 0) return;
        if (requests.Count <= i) return;

        if (requests[i].formation == EnemyFormation.none)
        {
            RequestedEnemy?.Invoke(requests[i].enemy, requests[i].trans.position, requests[i].trans.rotation);
        }
        else
        {
            RequestedFormation?.Invoke(requests[i].formation, requests[i].trans.position, requests[i].trans.rotation);
        }

        // Setting the slot to null instead of removing it keeps later indices stable while a
        // caller's loop is still running.
        requests[i] = null; // set it to null after utilizeing the cash
    }

    /// <summary>
    /// This will turn certain requests
    /// </summary>
    /// <param name="objectiveID"></param>
    /// <param name="obj"></param>
    private void MissionController_ObjectiveUpdate(int objectiveID, MissionObjective obj)
    {
        // Objective 0 is treated as the mission start, and its time is stored.
        if (objectiveID == 0)
        {
            timeMissionStarted = Time.time;
        }

        // Every matching request fires in the same call. For example, two requests with
        // objectiveToSpawn 2 both fire on the update for objective 2, and a repeat of that update
        // finds both slots null.
        for (int i = 0; i < requests.Count; i++)
        {
            if (requests[i] != null && requests[i].criteria == EnemyRequestCriteria.objectiveIndex)
            {
                if (requests[i].objectiveToSpawn == objectiveID)
                {
                    executeRequest(i);
                }
            }
        }
    }

    /// <summary>
    /// Paired with OnDisable, so a disabled requester stops reacting to objective updates.
    /// </summary>
    private void OnEnable()
    {
        MissionController.ObjectiveUpdate += MissionController_ObjectiveUpdate;
    }

    private void OnDisable()
    {
        MissionController.ObjectiveUpdate -= MissionController_ObjectiveUpdate;
    }

    public void Start()
    {
        if (Register != null) Register(this);
    }

    private bool allNull = true;
    /// <summary>
    /// Polled from outside. A request with criteria none fires on the first poll after it appears
    /// in the list.
    /// </summary>
    public void UpdateMe()
    {
        if (requests == null) return;

        allNull = true;

        for (int i = 0; i < requests.Count; i++)
        {
            if (requests[i] != null)
            {
                if (requests[i].criteria == EnemyRequestCriteria.none)
                {
                    executeRequest(i);
                }
            }
        }
    }
}
