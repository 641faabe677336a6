using System.Collections.Generic;

namespace Fleece
{
	/// <summary>
	/// Groups passages and other folders. Contents are found by folderId; call Rebuild before Find
	/// or FindFolder so they reflect the story.
	/// </summary>
	[System.Serializable]
	public class Folder
	{
		public string name;
		public int id;
		public int folderId;  // The parent folder's id, -1 for the root.

		[System.NonSerialized] private List<Passage> passages = new List<Passage>();
		[System.NonSerialized] private List<Folder> folders = new List<Folder>();

		public Folder(string name, int id, int folderId)
		{
			this.name = name;
			this.id = id;
			this.folderId = folderId;
		}

		public void Rebuild(Story story)
		{
			passages = story.passages.FindAll(p => p.folderId == id);
			folders = story.folders.FindAll(f => f.folderId == id);
		}

		// The first passage in this folder with that title, or null.
		public Passage Find(string name)
		{
			return passages.Find(p => p.title == name);
		}

		// The first direct child folder with that name, or null.
		public Folder FindFolder(string name)
		{
			return folders.Find(f => f.name == name);
		}
	}
}
