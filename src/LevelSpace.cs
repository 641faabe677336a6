/*
 * Holds the level's navigation grid settings and NavSpace list, and answers path requests between
 * two NavSpace cells through a NavSpacePathfinder. In the editor it marks the serialized start and
 * end cells with green and red cubes.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelSpace : MonoBehaviour
{
    public Transform root;

    public int gridWidth = 20000;

    public int step = 1000;
    public int vertStep = 1500;

    public int depth = 5000;
    public int maxHeight = 1000;

    public List<NavSpace> spaceList;

    NavSpacePathfinder pathfinder;

    public GameObject spacePrefab;

    [SerializeField]
    NavSpace start;
    [SerializeField]
    NavSpace end;

    [SerializeField]
    LineRenderer debugLine;

    List<NavSpace> path;

    public List<NavSpace> RecalculatePath(NavSpace start, NavSpace end)
    {
        // The pathfinder is created on the first request and reused for every later one.
        if(pathfinder == null)
        {
            pathfinder = new NavSpacePathfinder();
        }


        // A missing endpoint yields null instead of a path, which NavSpaceAgent stores as a null
        // Path.
        if(start == null || end == null)
        {
            return null;
        }


        return pathfinder.FindPath(start, end);
    }


    private void OnDrawGizmos()
    {
        if (start)
        {
            Gizmos.color = Color.green;
            Gizmos.DrawCube(start.transform.position, Vector3.one * 150);
        }

        if (end)
        {
            Gizmos.color = Color.red;
            Gizmos.DrawCube(end.transform.position, Vector3.one * 150);
        }
    }
}
