/*
 * Waits for the mission objective whose ID matches the serialized objective number, then enables
 * every assigned Destructible and marks each as a target. It listens to the static ObjectiveUpdate
 * event only while this component is enabled.
 */
using UnityEngine;

public class SetExistingObjToObjectiveTarget : MonoBehaviour
{
	[SerializeField] private Destructible[] targets;

	[SerializeField] protected int objective = 1;

	public Destructible[] Targets => targets;

	private void OnEnable()
	{
		MissionController.ObjectiveUpdate += MissionController_ObjectiveUpdate;
	}

	private void OnDisable()
	{
		MissionController.ObjectiveUpdate -= MissionController_ObjectiveUpdate;
	}

	protected virtual void MissionController_ObjectiveUpdate(int objectiveID, MissionObjective obj)
	{
		// Updates for other objective IDs are ignored, and empty slots in targets are skipped
		// below.
		if (objectiveID == objective)
		{
			foreach (Destructible d in targets)
			{
				if (d != null)
				{
					d.enabled = true;
					d.gameObject.SetActive(true);
					d.SetTarget(true);
				}
			}
		}
	}
}
