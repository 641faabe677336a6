using UnityEngine;

namespace Fleece
{
	/// <summary>
	/// A serialized pointer to a passage. Only the id is stored; the passage is looked up in
	/// Story.active on every read, so it follows a change of active story. An id of 0 means none.
	/// </summary>
	[System.Serializable]
	public class Jumper
	{
		public int id;

		public Passage passage
		{
			get
			{
				return Story.active != null ? Story.active.Find(id) : null;
			}
			set
			{
				id = value != null ? value.id : 0;
			}
		}

		/// <summary>
		/// Re-validates every live IJumperValidateable, e.g. after the active story changed.
		/// </summary>
		public static void UpdateAll()
		{
			foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>())
			{
				if (behaviour is IJumperValidateable)
					((IJumperValidateable)behaviour).ValidateJumper();
			}
		}
	}
}
