/*
 * Watches a set of Destructible and DestructibleComposite targets and raises the static Cued
 * event, with the configured jumper and plot flag, once both target lists are empty. Targets come
 * from the serialized lists or, with loadChildrenOnStart, from child components, and the Set
 * methods subscribe to each target's destroyed event. Each destruction removes its target from the
 * list and re-checks both lists; once the event has fired, cued makes later handlers return early.
 */
using UnityEngine;
using System.Collections.Generic;
using Fleece;

public class CueDialogueOnDestroy : MonoBehaviour {
    public delegate void CueStarter(Jumper j, bool isPlot);
    public static event CueStarter Cued;

    [SerializeField] private Jumper jumperToTrigger;
    [SerializeField] private bool isPlot = false;

    [SerializeField] private List<Destructible> targets;
    [SerializeField] private List<DestructibleComposite> compositeTargets;

    [SerializeField] private bool loadChildrenOnStart;

    bool cued = false;


    public void SetCompositeTargets(List<DestructibleComposite> d)
    {
        compositeTargets = d;

        // A null list is replaced with an empty one, so the Count checks in evaluateCuing never
        // read null.
        if (compositeTargets == null)
        {
            compositeTargets = new List<DestructibleComposite>();
            return;
        }

        for (int i = 0; i < compositeTargets.Count; i++)
        {
            compositeTargets[i].onDestroyed += destroyedCompositeTarget;
        }
    }

    /// <summary>
    /// Copies the array into a new list; d itself must not be null, since its Length is read
    /// directly.
    /// </summary>
    public void SetCompositeTargets(DestructibleComposite[] d)
    {
        compositeTargets = new List<DestructibleComposite>();

        for (int i = 0; i < d.Length; i++)
        {
            compositeTargets.Add(d[i]);
            d[i].onDestroyed += destroyedCompositeTarget;
        }
    }

    public void SetTargets(List<Destructible> d)
    {
        targets = d;

        if (targets == null)
        {
            targets = new List<Destructible>();
            return;
        }

        for (int i = 0; i < targets.Count; i++)
        {
            targets[i].onDestroyed += destroyedTarget;
        }
    }

    public void SetTargets(Destructible[] d)
    {
        targets = new List<Destructible>();

        for (int i = 0; i < d.Length; i++)
        {
            targets.Add(d[i]);
            d[i].onDestroyed += destroyedTarget;
        }
    }

    private void destroyedTarget(Destructible d, int lastHitLayer)
    {
        if (cued)
            return;

        if (targets == null)
            return;

        if (targets.Count < 1)
            return;

        // A destroyed object that is not in the list is ignored, but cuing is still re-evaluated.
        if (targets.Contains(d))
        {
            targets.Remove(d);
            targets.TrimExcess();
        }

        evaluateCuing();
    }

    private void destroyedCompositeTarget(DestructibleComposite d)
    {
        if (cued)
            return;

        if (compositeTargets == null)
            return;

        if (compositeTargets.Count < 1)
            return;

        if (compositeTargets.Contains(d))
        {
            compositeTargets.Remove(d);
            compositeTargets.TrimExcess();
        }

        evaluateCuing();
    }

    void evaluateCuing()
    {
        // Both lists must be empty; for example, with two plain targets and no composites, the
        // event fires on the second destruction.
        if (targets.Count < 1 && compositeTargets.Count < 1)
        {
            if (Cued != null)
                Cued(jumperToTrigger, isPlot);

            cued = true;
        }
    }

	void Start () {
        if (targets == null)
        {
            targets = new List<Destructible>();
        }

        if (compositeTargets == null)
        {
            compositeTargets = new List<DestructibleComposite>();
        }
        

        // Children replace a serialized list only when at least one child of that type is found;
        // otherwise the serialized list stays but is never subscribed. GetComponentsInChildren
        // also includes this object.
        if (loadChildrenOnStart)
        {
            var des = GetComponentsInChildren<Destructible>();

            if (des != null)
            {
                if (des.Length > 0)
                    SetTargets(des);
            }

            var comps = GetComponentsInChildren<DestructibleComposite>();

            if (comps != null)
            {
                if (comps.Length > 0)
                    SetCompositeTargets(comps);
            }
        }
        else
        {
            // Passing the serialized lists back in keeps their contents and subscribes each entry.
            SetTargets(targets);
            SetCompositeTargets(compositeTargets);
        }
	}
}
