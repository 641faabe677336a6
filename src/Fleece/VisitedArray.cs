/*
 * Records which passage ids have been visited, as a list with no duplicates. Lookups by name go
 * through Story.active.Find, so folder paths work there too.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Fleece
{
	[CreateAssetMenu(fileName = "Visited Array", menuName = "Fleece/Visited Array", order = 1)]
	public class VisitedArray : ScriptableObject
	{
		public List<int> ids = new List<int>();

		Passage tempPassage;

		public void Reset()
		{
			ids.Clear();
		}

		public void MarkVisited(Passage passage)
		{
			// A null passage is only logged and is not added.
			if (passage != null)
			{
				if (!ids.Contains(passage.id))
				{
					ids.Add(passage.id);
				}
			}
			else
				Debug.Log("Trying to mark a null passage as visited.");
		}

		public bool HasVisited(Passage passage)
		{
			return ids.Contains(passage.id);
		}

		public bool HasVisited(int passageId)
		{
			return ids.Contains(passageId);
		}

		public bool HasVisited( string passageName )
		{
			// An unknown name is logged and counts as not visited.
			tempPassage = Story.active.Find(passageName);
			
			if( tempPassage != null )
				return ids.Contains(tempPassage.id);
			else
			{
				Debug.Log("Passage named '" + passageName + "' not found.");
				return false;
			}
		}
	}
}
