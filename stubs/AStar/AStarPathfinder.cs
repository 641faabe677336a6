// Stand-in for the AStar library's pathfinder: A* over cells whose neighbours a subclass hands in.
using System.Collections.Generic;
using UnityEngine;

namespace AStar
{
    public abstract class AStarPathfinder<T> where T : Component
    {
        private readonly List<T> neighbors = new List<T>();

        /// <summary>Calls AddNeighbor for each cell reachable from cell.</summary>
        protected abstract void FindNeighbors(T cell);

        protected void AddNeighbor(T cell)
        {
            neighbors.Add(cell);
        }

        /// <summary>
        /// The cheapest cells from start to end (both included), the cost of a step being the distance
        /// between the cells' transform positions; null when end cannot be reached.
        /// </summary>
        public List<T> FindPath(T start, T end)
        {
            var cost = new Dictionary<T, float> { [start] = 0f };
            var cameFrom = new Dictionary<T, T>();
            var done = new HashSet<T>();
            var open = new PriorityQueue<T, float>();
            open.Enqueue(start, Distance(start, end));

            while (open.TryDequeue(out T cell, out _))
            {
                if (!done.Add(cell)) continue;
                if (ReferenceEquals(cell, end))
                {
                    var path = new List<T> { cell };
                    while (cameFrom.TryGetValue(cell, out cell))
                    {
                        path.Add(cell);
                    }
                    path.Reverse();
                    return path;
                }

                neighbors.Clear();
                FindNeighbors(cell);
                foreach (T next in neighbors.ToArray())
                {
                    if (done.Contains(next)) continue;
                    float c = cost[cell] + Distance(cell, next);
                    if (cost.TryGetValue(next, out float old) && old <= c) continue;
                    cost[next] = c;
                    cameFrom[next] = cell;
                    open.Enqueue(next, c + Distance(next, end));
                }
            }
            return null;
        }

        private static float Distance(T a, T b) => Vector3.Distance(a.transform.position, b.transform.position);
    }
}
