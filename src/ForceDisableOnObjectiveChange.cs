/*
 * Deactivates its GameObject when MissionController raises ObjectiveUpdate with the ID set in
 * objective.
 */
using UnityEngine;

public class ForceDisableOnObjectiveChange : MonoBehaviour
{
    public int objective = 1;

    private void OnEnable()
    {
        // Subscribes only while enabled, so an inactive object ignores objective changes.
        MissionController.ObjectiveUpdate += MissionController_ObjectiveUpdate;
    }

    private void OnDisable()
    {
        MissionController.ObjectiveUpdate -= MissionController_ObjectiveUpdate;

    }

    private void MissionController_ObjectiveUpdate(int objectiveID, MissionObjective obj)
    {
        if (objective == objectiveID)
        {
            gameObject.SetActive(false);
        }
    }
}
