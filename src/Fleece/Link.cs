using UnityEngine;

namespace Fleece
{
	/// <summary>
	/// A named exit from a passage: a Jumper to the target passage plus the choice text.
	/// </summary>
	[System.Serializable]
	public class Link : Jumper
	{
		public string name;  // The choice text. It may hold parser syntax, e.g. <<$myString>>.

		[System.NonSerialized] public Rect rect;  // Where the node view draws this link.

		public Link(string name, int id)
		{
			this.name = name;
			this.id = id;
		}

		public Link(Link otherLink)
		{
			name = otherLink.name;
			id = otherLink.id;
		}

		/// <summary>
		/// Stacks the links along the bottom of their passage's box, one settings.linkSize.y high
		/// each, last link lowest, scaled by zoom and offset by pan like the passage itself.
		/// </summary>
		public void SetRects(float zoom, Vector2 passageSize, Vector2 pan, Vector2 position, int index, int count)
		{
			float height = Story.settings.linkSize.y;
			rect.Set(position.x * zoom + pan.x, (position.y + passageSize.y - (count - index) * height) * zoom + pan.y, passageSize.x * zoom, height * zoom);
		}
	}
}
