using System.Collections.Generic;
using UnityEngine;

public static class TransformDeepChildExtension
{
	/// <summary>
	/// Breadth-first search by name, so the shallowest match wins; the parent itself can match.
	/// </summary>
	public static Transform FindDeepChild(this Transform aParent, string aName)
	{
		Queue<Transform> queue = new Queue<Transform>();
		queue.Enqueue(aParent);
		while (queue.Count > 0)
		{
			Transform transform = queue.Dequeue();
			if (transform.name == aName)
			{
				return transform;
			}
			foreach (Transform item in transform)
			{
				queue.Enqueue(item);
			}
		}
		// Returns null when no transform in the hierarchy has that name.
		return null;
	}
}
