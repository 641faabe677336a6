/*
 * Specializes the A* pathfinder for NavSpace cells by offering each neighbor that is non-null and
 * not Closed when a cell is expanded.
 */
using AStar;
using System.Linq;
using UnityEngine;

public class NavSpacePathfinder :AStarPathfinder<NavSpace>
{

    protected override void FindNeighbors(NavSpace cell)
    {
        foreach (NavSpace neighbor in cell.Neighbors.Where(neighbor => neighbor != null && !neighbor.Closed))
        {
            AddNeighbor(neighbor);
        }
    }
}
