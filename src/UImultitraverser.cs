/*
 * Runs several UITraverser instances over one shared set of controls, one per player slot. On
 * Start it adds count traversers as components on this GameObject and numbers them from 0. It also
 * turns off their self-updating and routes their events to virtual hooks for subclasses. Update
 * then calls each traverser's Traverse while this object is active.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UIMultitraverser : Traverser
{
    public delegate void AcceptDeclineHandler(UITraverser u, bool accepted, UIControlItem current);
    public delegate void TraverseHandler(UITraverser u, UIControlItem current);
    public delegate void AllSelectionsCompletionHandler(UIMultitraverser um, bool selected);
    public event AllSelectionsCompletionHandler AllSelected;

    [SerializeField] protected UIControlItem[] controls;
    [SerializeField] int count = 4;
    public GameObject selectorPrefab;
    protected List<UITraverser> traversers;

    protected virtual void notifyAllSelected(bool selected)
    {
        if (AllSelected != null)
            AllSelected(this, selected);
    }

    void traverse(UITraverser ui)
    {
        ui.Traverse();
    }

   void init()
    {
        traversers = new List<UITraverser>();
        // Each traverser's ID selects the Rewired player it reads, so a count of 4 gives IDs 0 to
        // 3. The same controls array reference is handed to every traverser.
        for(int i = 0; i < count; i++)
        {
            traversers.Add(gameObject.AddComponent<UITraverser>());
            traversers[i].ID = i;
            // Turning off UpdateSelf stops each traverser's own Update from calling Traverse, so
            // the loop in Update is the only driver and each traverser steps once per frame.
            traversers[i].UpdateSelf = false;
            traversers[i].Controls = controls;
            traversers[i].selectorPrefab = selectorPrefab;
            traversers[i].AcceptedOrDeclined += acceptDeclined;
            traversers[i].Traversed += traversed;
            // init runs last because it reads Controls and selectorPrefab, which must already be
            // set.
            traversers[i].init();
        }
           
    }

    protected virtual void acceptDeclined(UITraverser ui, bool accepted, UIControlItem item)
    {

    }

    protected virtual void traversed(UITraverser ui, UIControlItem current)
    {

    }

    protected virtual void Start()
    {
        init();
    }

    protected virtual void Update()
    {
        // Nothing is driven before Start has built the list or while this traverser is inactive.
        if (traversers == null || !active)
            return;
        if (traversers.Count == 0)
            return;
        foreach(UITraverser u in traversers)
            traverse(u);
    }
}
