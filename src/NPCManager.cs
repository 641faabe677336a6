/*
 * Collects AI units, destructibles, player units and HUD visualizers from static registration and
 * spawn events while enabled. Update chooses a lock target for each non-player unit that does not
 * lock on its own, then calls that unit's UpdateMe. LateUpdate then calls UpdateMe on each
 * registered IndicatorVisualizer, so the HUD works from this frame's unit state. Enemies pick no
 * targets until the first objective update arrives, and a completed mission disables every unit's
 * Me component unless it is the last level.
 */
using System.Collections.Generic;
using UnityEngine;

public class NPCManager : MonoBehaviour
{
    List<EnemyBase> units;
    List<Destructible> destructibles;
    /// <summary>
    /// players only grows: destroyed players stay in it, so readers check entries with Unity's null
    /// test.
    /// </summary>
    List<Destructible> players;
    List<IndicatorVisualizer> indic;
    bool gotFirstObjective = false;
    void EnemyBase_Register(EnemyBase e)
    {
        if (units == null)
        {
            units = new List<EnemyBase>();
        }
        units.Add(e);
    }
    void onDestructibleSpawned(Destructible d, int lastHit)
    {
        if (destructibles == null) { destructibles = new List<Destructible>(); }
        destructibles.Add(d);
        if(d.unitType == UnitType.player)
        {
            if (players == null) { players = new List<Destructible>(); }
            players.Add(d);
        }
    }
    void onDestructibleDestroyed(Destructible d, int lastHit)
    {
        if (destructibles != null)
        {
            destructibles.Remove(d);
        }
    }
    void IndicatorVisualizer_Register(IndicatorVisualizer i)
    {
        if (indic == null)
        {
            indic = new List<IndicatorVisualizer>();
        }
        indic.Add(i);
    }
    /// <summary>
    /// Runs on success and failure alike; destroyed units and units without Me are skipped.
    /// </summary>
    private void MissionController_MissionComplete(bool succeeded)
    {
        if (GameMaster.Instance.LastLevel)
        {
            return;
        }
        if (units == null) return;
        for (int i = 0; i < units.Count; i++)
        {
            if (units[i])
            {
                if (units[i].Me)
                {
                    units[i].Me.enabled = false;
                }
            }
        }
    }

    private void OnEnable()
    {
        Destructible.Spawned += onDestructibleSpawned;
        Destructible.OnDestroyed += onDestructibleDestroyed;
        EnemyBase.Register += EnemyBase_Register;
        IndicatorVisualizer.Register += IndicatorVisualizer_Register;
        MissionController.MissionComplete += MissionController_MissionComplete;
        MissionController.ObjectiveUpdate += MissionController_ObjectiveUpdate;
    }

    /// <summary>
    /// The arguments are ignored; only the first call matters, and it lets enemies start picking
    /// targets in Update.
    /// </summary>
    private void MissionController_ObjectiveUpdate(int objectiveID, MissionObjective obj)
    {
        if (!gotFirstObjective)
        {
            gotFirstObjective = true;
        }
    }

    private void OnDisable()
    {
        Destructible.Spawned -= onDestructibleSpawned;
        Destructible.OnDestroyed -= onDestructibleDestroyed;
        EnemyBase.Register -= EnemyBase_Register;
        IndicatorVisualizer.Register -= IndicatorVisualizer_Register;
        MissionController.MissionComplete -= MissionController_MissionComplete;
        MissionController.ObjectiveUpdate -= MissionController_ObjectiveUpdate;
    }
    void Update()
    {
        // Nothing runs, not even unit UpdateMe calls, until at least one unit and one destructible
        // exist.
        if (units == null) return;
        if (units.Count == 0)
        {
            return;
        }
        if (destructibles == null) return;
        if (destructibles.Count == 0) return;
        bool needsTrim = false;
        for (int i = 0; i < units.Count; i++)
        {
            // A destroyed unit is skipped here and removed from the list after the loop.
            if (units[i] == null)
            {
                needsTrim = true;
                continue;
            }
            // Player-type units are skipped entirely, including their UpdateMe call.
            if (units[i].Me.unitType == UnitType.player)
            {
                continue;
            }
            // While players is still null this repeats every frame; once it is set, the unit
            // shares this same list and sees later additions.
            if (units[i].Players == null)
            {
                units[i].Players = players;
            }
            // Units with SelfLock get no target from here but still have UpdateMe called.
            if (!units[i].SelfLock)
            {
                if (!units[i].locker.Locked)
                {
                    // The scan runs in destructibles order and ends at the first break; if no
                    // break happens, the target is whatever the last handled candidate left.
                    for (int x = 0; x < destructibles.Count; x++)
                    {
                    if (destructibles[x] == null) continue;
                        if (destructibles[x] == units[i].Me) continue;
                        // Enemy rule: an ally within MaxLockDistance, or a player within twice
                        // that distance, is locked and the scan ends; anything else clears the
                        // target and the scan goes on. Example: with MaxLockDistance 1000, a
                        // player 1500 away is locked but an ally 1500 away is not.
                        if (units[i].Me.unitType == UnitType.enemy)
                        {
                            if (!gotFirstObjective) continue;
                            if (destructibles[x].unitType == UnitType.allies)
                            {
                                    if ((destructibles[x].Trans.position - units[i].Trans.position).magnitude < units[i].locker.MaxLockDistance)
                                    {
                                        units[i].locker.SetTarget(destructibles[x]);
                                        break;
                                    }
                            }
                            if (destructibles[x].unitType == UnitType.player)
                            { 
                                    if ((destructibles[x].Trans.position - units[i].Trans.position).magnitude < units[i].locker.MaxLockDistance * 2)
                                    {
                                        units[i].locker.SetTarget(destructibles[x]);
                                        break;
                                    }
                                
                            }
                            units[i].locker.SetTarget(null);
                        }
                        // Ally rule. A player farther than MaxIndependentRange ends the scan: the
                        // target is cleared and, unless Goal is already the player's Space, the
                        // path is recalculated toward it when there is no Goal or the Goal lies
                        // more than 1500 from the player.
                        if (units[i].Me.unitType == UnitType.allies)
                        {
                            if (destructibles[x].unitType == UnitType.player)
                            {
                                if (Mathf.Abs((units[i].Me.Trans.position - destructibles[x].Trans.position).magnitude) > units[i].MaxIndependentRange)
                                {
                                    units[i].locker.SetTarget(null);
                                    if (units[i].Goal != destructibles[x].Space)
                                    {
                                        if (units[i].Goal)
                                        {
                                            if ((units[i].Goal.transform.position - destructibles[x].Trans.position).magnitude > 1500)
                                            {
                                                units[i].RecalculatePath(destructibles[x].Space);
                                                units[i].locker.SetTarget(null);
                                            }
                                        } else
                                        {
                                            units[i].RecalculatePath(destructibles[x].Space);
                                            units[i].locker.SetTarget(null);
                                        }
                                      
                                    }
                                    break;
                                }
                              
                            }
                            // An enemy within MaxLockDistance is locked at once if its targetType
                            // equals TargetPref[0], or with a 10% chance per check if it equals
                            // TargetPref[1]. TargetPref needs at least one element.
                            if (destructibles[x].unitType == UnitType.enemy)
                            {
                                if ((destructibles[x].Trans.position - units[i].Trans.position).magnitude < units[i].locker.MaxLockDistance)
                                {
                                    
                                    if (destructibles[x].targetType == units[i].TargetPref[0])
                                    {
                                        units[i].locker.SetTarget(destructibles[x]);
                                        break;
                                    }
                                    if (units[i].TargetPref.Length > 1)
                                    {
                                        if (destructibles[x].targetType == units[i].TargetPref[1])
                                        {
                                            if (Random.value < 0.1f)
                                            {
                                                units[i].locker.SetTarget(destructibles[x]);
                                                break;
                                            }
                                        }
                                    }
                                    // An in-range enemy that matches neither preference skips the
                                    // clearing line below, so it leaves the current target as it
                                    // was.
                                    continue;
                                }
                                
                            }
                            // Every other candidate that reaches this line clears the target
                            // before the scan continues.
                            units[i].locker.SetTarget(null);
                        }
                    }
                }
                else
                {
                    // While the locker holds a lock, enemies keep it, and allies check only the
                    // first live player. If that player is beyond MaxIndependentRange, the lock is
                    // dropped and the path is recalculated toward them, here with a 3000 Goal
                    // threshold.
                    if (units[i].Me.unitType == UnitType.allies)
                    {
                        for (int c = 0; c < players.Count; c++)
                        {
                            if (players[c])
                            {
                                if (Mathf.Abs((units[i].Me.Trans.position - players[c].Trans.position).magnitude) > units[i].MaxIndependentRange)
                                {
                                    units[i].locker.SetTarget(null);
                                    if (units[i].Goal != players[c].Space)
                                    {
                                        if (units[i].Goal)
                                        {
                                            if ((units[i].Goal.transform.position - players[c].Trans.position).magnitude > 3000)
                                            {
                                                units[i].locker.SetTarget(null);
                                                units[i].RecalculatePath(players[c].Space);
                                            }
                                        }
                                        else
                                        {
                                            units[i].locker.SetTarget(null);
                                            units[i].RecalculatePath(players[c].Space);
                                        }
                                    }
                                    break;
                                }
                                break;
                            }
                        }
                    }
                }
            }
            units[i].UpdateMe();
        }
        // TrimExcess then releases the list's spare capacity.
        if (needsTrim)
        {
            units.RemoveAll(u => u == null);
            units.TrimExcess();
        }
    }
    void LateUpdate()
    {
        if (indic == null) return;
        if (indic.Count == 0)
        {
            return;
        }
        for (int i = 0; i < indic.Count; i++)
        {
            indic[i].UpdateMe();
        }
    }
}
