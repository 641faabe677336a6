/*
 * When the objective tied to this group updates, each drill shafter found at Start that still has
 * a target becomes a real target or a decoy with even odds. Decoys are then promoted at random
 * until at least four targets exist or no decoys remain.
 */
using System.Collections.Generic;
using UnityEngine;

public class DrillShaftGroup : SetExistingObjToObjectiveTarget
{
    public E_DrillShafter[] potentialTargets;
    private int targets;
    private bool t;

    private void Start()
    {
        potentialTargets = FindObjectsOfType<E_DrillShafter>();
    }

    protected override void MissionController_ObjectiveUpdate(int objectiveID, MissionObjective obj)
    {
        if (objective != objectiveID)
        {
            return;
        }
        List<E_DrillShafter> shafts = new List<E_DrillShafter>();

        for (int i = 0; i < potentialTargets.Length; i++)
        {
            // A shaft whose drill is already sunk takes no role.
            if (potentialTargets[i].target == null)
            {
                continue;
            }
            t = Random.value < 0.5f;
            potentialTargets[i].SetAsTarget(t);
            if (!t)
            {
                shafts.Add(potentialTargets[i]);
            }
            else
            {
                targets++;
            }
        }

        // For example, 7 shafts with 2 random targets lead to 2 of the 5 decoys being promoted. If
        // more than 4 were picked at random, none are demoted.
        while (targets < 4 && shafts.Count > 0)
        {
            int i = Random.Range(0, shafts.Count);
            shafts[i].SetAsTarget(true);
            shafts.RemoveAt(i);
            shafts.TrimExcess();
            targets++;
        }

    }
}
