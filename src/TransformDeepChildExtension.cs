/*
 * Breadth-first search of a transform's hierarchy, including the parent itself, for the first
 * transform with an exactly matching name. Shallower matches win, and null means none was found.
 */
using System.Collections.Generic;
using UnityEngine;

public static class TransformDeepChildExtension
{
	public static Transform FindDeepChild(this Transform aParent, string aName)
	{
		Queue<Transform> queue = new Queue<Transform>();
		queue.Enqueue(aParent);
		while (queue.Count > 0)
		{
			Transform current = queue.Dequeue();
			if (current.name == aName)
			{
				return current;
			}
			// Enumerating a Transform yields its direct children.
			foreach (Transform item in current)
			{
				queue.Enqueue(item);
			}
		}
		return null;
	}
}
