/*
 * Moves this object toward the average position of all spawned players at speed units per second,
 * once an objective update with an id of at least objectiveToAllow arrives. It also keeps the
 * object's height between minY and 400.
 */
using System.Collections.Generic;
using UnityEngine;

public class KeepWithinRangeOfPlayer : MonoBehaviour
{
	private List<PlayerFlyer> players;

	[SerializeField]
	private float range = 1000f;

	[SerializeField]
	private float minY = -2000f;

	[SerializeField]
	private float speed = 10f;

	[SerializeField]
	private int objectiveToAllow;

	private bool allowed;

	private void Update()
	{
		if (!allowed)
		{
			return;
		}
		if (players == null)
		{
			players = new List<PlayerFlyer>();
		}
		if (players.Count == 0)
		{
			return;
		}
		Vector3 center = Vector3.zero;
		float count = 0f;
		bool hasNullEntries = false;
		for (int i = 0; i < players.Count; i++)
		{
			// Players whose Trans is gone are set to null so later frames skip them, and they are
			// left out of the average.
			if (players[i] == null)
			{
				hasNullEntries = true;
			}
			else if (players[i].Trans == null)
			{
				players[i] = null;
				hasNullEntries = true;
			}
			else
			{
				center += players[i].Trans.position;
				count += 1f;
			}
		}
		if (count > 0f)
		{
			center /= count;
			transform.position = Vector3.MoveTowards(transform.position, center, speed * Time.deltaTime);
		}
		if (hasNullEntries)
		{
			players.TrimExcess();
		}
		// The height clamp only runs when movement is allowed and at least one player has been
		// spawned.
		transform.position = new Vector3(transform.position.x, Mathf.Clamp(transform.position.y, minY, 400f), transform.position.z);
	}

	private void OnDisable()
	{
		PlayerSpawner.Spawned -= PlayerSpawner_Spawned;
		MissionController.ObjectiveUpdate -= MissionController_ObjectiveUpdate;
	}

	private void MissionController_ObjectiveUpdate(int objectiveID, MissionObjective obj)
	{
		// Rechecked on every update: with objectiveToAllow set to 2, objective 3 allows movement,
		// but a later update with 1 would turn it off again.
		allowed = objectiveID >= objectiveToAllow;
	}

	private void OnEnable()
	{
		PlayerSpawner.Spawned += PlayerSpawner_Spawned;
		MissionController.ObjectiveUpdate += MissionController_ObjectiveUpdate;
	}

	private void PlayerSpawner_Spawned(PlayerFlyer p)
	{
		if (players == null)
		{
			players = new List<PlayerFlyer>();
		}
		players.Add(p);
	}
}
