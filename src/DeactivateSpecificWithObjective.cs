/*
 * Deactivates every listed target GameObject when the MissionController reports an update for the
 * configured objective ID, and listens only while this component is enabled.
 */
using UnityEngine;

public class DeactivateSpecificWithObjective : MonoBehaviour
{
    [SerializeField] private Transform[] targets;
    [SerializeField] private int objective;

    private void OnDisable()
    {
        MissionController.ObjectiveUpdate -= MissionController_ObjectiveUpdate;
    }

    private void OnEnable()
    {
        MissionController.ObjectiveUpdate += MissionController_ObjectiveUpdate;
    }

    private void MissionController_ObjectiveUpdate(int objectiveID, MissionObjective obj)
    {
        if (objectiveID == objective)
        {
            // An empty or unassigned array does nothing.
            if(targets != null && targets.Length > 0)
            {
                foreach (Transform t in targets)
                {
                    t.gameObject.SetActive(false);
                }
            }
        }
    }
}
