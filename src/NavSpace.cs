/*
 * One cell of the navigation grid: six neighbor slots with named accessors, a position and a
 * Closed flag. NavSpacePathfinder expands only neighbors that are non-null and not closed, and
 * NavSpaceAgent will not adopt a closed cell it enters.
 */
using UnityEngine;

public class NavSpace :MonoBehaviour
{
    public NavSpace East
    {
        get
        {
            return Neighbors[0];

        }

        set
        {
            Neighbors[0] = value;
        }
    }

    public NavSpace North
    {
        get
        {
            return Neighbors[1];

        }

        set
        {
            Neighbors[1] = value;
        }
    }

    public NavSpace West
    {
        get
        {
            return Neighbors[2];

        }

        set
        {
            Neighbors[2] = value;
        }
    }

    public NavSpace South
    {
        get
        {
            return Neighbors[3];

        }

        set
        {
            Neighbors[3] = value;
        }
    }

    public NavSpace Below
    {
        get
        {
            return Neighbors[4];

        }

        set
        {
            Neighbors[4] = value;
        }
    }

    public NavSpace Above
    {
        get
        {
            return Neighbors[5];

        }

        set
        {
            Neighbors[5] = value;
        }
    }

    public Vector3 Position;
    /// <summary>
    /// Slot order is fixed: 0 East, 1 North, 2 West, 3 South, 4 Below, 5 Above. The properties need
    /// length six, and a null slot means no neighbor.
    /// </summary>
    public NavSpace[] Neighbors = new NavSpace[6];

    //if occupied, set to closed
    public bool Closed;

}
