/*
 * Keeps the AutoMove instances announced through their static Register and Deregister events while
 * this manager is enabled, and each frame calls Tic on every listed instance that is active and
 * enabled.
 */
using System.Collections.Generic;
using UnityEngine;

public class AutoMoveManager : MonoBehaviour
{
    List<AutoMove> items;

    // Update is called once per frame
    void Update()
    {
        if (items == null)
            return;
        for (int i = 0; i < items.Count; i++)
        {
            // Destroyed instances compare equal to null and are skipped, though they stay listed
            // until Deregister.
            if (items[i] == null)
                continue;
            if (items[i].isActiveAndEnabled)
            {
                items[i].Tic();
            }
        }
    }

    private void OnDisable()
    {
        AutoMove.Register -= AutoMove_Register;
        AutoMove.Deregister -= AutoMove_Deregister;
    }

    /// <summary>
    /// An AutoMove enabled while no manager listens is never listed, since it registers only once.
    /// </summary>
    private void OnEnable()
    {
        //Bind to callbacks;
        AutoMove.Register += AutoMove_Register;
        AutoMove.Deregister += AutoMove_Deregister;
    }

    private void AutoMove_Deregister(AutoMove a)
    {
        if (items == null)
        {
            items = new List<AutoMove>();
            return;
        }
        if (items.Contains(a))
            items.Remove(a);
    }

    private void AutoMove_Register(AutoMove a)
    {
        if (items == null)
        {
            items = new List<AutoMove>();
        }
        if (!items.Contains(a))
        {
            items.Add(a);
        }
    }
}
