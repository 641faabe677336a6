/*
 * Moves a unit along NavSpace paths. The agent tracks its current cell, either through
 * RefreshSpace's sphere query or by entering NavMesh-layer triggers, and asks LevelSpace for a
 * path from that cell to its goal. As it enters each path cell in turn it steps pathPointIndex
 * forward, raising ArrivedAt and, at the goal, ArrivedAtCurrentGoal. The current cell must be
 * known before RecalculatePath, or the path comes back null.
 */
using System.Collections.Generic;
using UnityEngine;

public class NavSpaceAgent : MonoBehaviour
{
    [SerializeField]
    LevelSpace ls;

    public List<NavSpace> Path;

    [SerializeField]
    NavSpace goal;

    NavSpace space;



    public bool forceRefreshSpaceOnStart;

    /// <summary>
    /// Index of the next path cell to reach; it can equal Path.Count once the last cell is passed.
    /// </summary>
    int pathPointIndex;

    NavSpace proxy;

    /// <summary>
    /// Null for a missing path or a path of one cell. Otherwise the index is clamped, so with four
    /// cells and the index at 4 the last cell is returned.
    /// </summary>
    public NavSpace CurrentTarget { get {
            if( Path == null)
            {
                return null;
            }

            if( Path.Count <= 1 )
            {
                return null;
            }

            return Path[Mathf.Clamp(pathPointIndex, 0, Path.Count - 1)];
        } }

    public NavSpace Goal { get { return goal;  } set { goal = value; } }
    public NavSpace Space { get { return space; } }

    public delegate void Arriver(NavSpace n);

    public event Arriver ArrivedAt;

    public event Arriver ArrivedAtCurrentGoal;

    public void SetGoal(NavSpace n)
    {
        goal = n;
        RecalculatePath();
    }
    public void RecalculatePath()
    {

        if(!ls)
        {
            Debug.LogError(gameObject.name + ": LevelSpace is null");
            return;
        }

        Debug.Log(gameObject.name + " recalculating");

        Debug.Log(gameObject.name + " " + goal.name);


        // Index 0 is skipped, so the first target is the second path entry.
        Path = ls.RecalculatePath(space, goal);
        pathPointIndex = 1;
    }


    public void RefreshSpace()
    {
        // Bitmask for layer 29 only, within 5 units; the first collider returned decides the cell,
        // and no hit clears it.
        Collider[] overlaps = Physics.OverlapSphere(transform.position, 5.0f, 1 << 29);

        if(overlaps == null)
        {
            space = null;
            return;
        }

        if(overlaps.Length == 0)
        {
            space = null;
            return;
        }

        space = overlaps[0].GetComponent<NavSpace>();
    }
    
    private void Start()
    {
        ls = FindObjectOfType<LevelSpace>();

        if (forceRefreshSpaceOnStart)
        {
            RefreshSpace();

        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if( other.gameObject.layer == LayerMask.NameToLayer("NavMesh"))
        {
            // A closed cell leaves the previously adopted cell in place, while a NavMesh collider
            // without a NavSpace clears it.
            proxy = other.GetComponent<NavSpace>();

            if (proxy)
            {
                if (!proxy.Closed)
                {
                    space = proxy;
                }

            }
            else
            {
                space = null;

            }

            if (Path != null && Goal != null)
            {
                if (Path.Count == 0)
                {
                    return;
                }

                if (pathPointIndex < 0)
                {
                    return;
                }

                if (pathPointIndex >= Path.Count)
                {
                    return;
                }

                pathPointIndex = Mathf.Clamp(pathPointIndex, 0, Path.Count);

                // Only entering the cell at the current index counts as progress; entering other
                // path cells does not move the index.
                if (other.transform == Path[pathPointIndex].transform)
                {


                    if (ArrivedAt != null)
                    {
                        ArrivedAt(space);
                    }


                    if (space == Goal && ArrivedAtCurrentGoal != null)
                    {

                        ArrivedAtCurrentGoal(space);

                    }


                    if (Path != null) {
                        // The index may reach Path.Count, after which the range check above
                        // ignores further triggers.
                        pathPointIndex = Mathf.Clamp(pathPointIndex + 1, 0, Path.Count );
                    }
                }
            }
        }
    }

    private void OnDrawGizmos()
    {
        if( space == null )
        {
            return;
        }

        if ( Path == null )
        {
            return;
        }

        if ( Path.Count < 1)
        {
            return;
        }


        Gizmos.color = Color.red;
        if ( pathPointIndex > -1 && pathPointIndex < Path.Count)
        {
            Gizmos.DrawSphere(Path[pathPointIndex].transform.position, 100.0f);

        }
    }
}
