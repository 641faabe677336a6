/*
 * Stores a story's passages and folders, and reaches the shared Settings asset, which is loaded
 * lazily from Resources. Passages can be found by id, by plain title or by a slash-separated
 * folder path. A path lookup walks the folders from the first one, rebuilding each folder as it
 * goes. The constructor always adds one folder, so folders[0] exists for these lookups.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace Fleece
{
	[CreateAssetMenu(fileName = "New Story", menuName = "Fleece/Story", order = 1)]
	public class Story : ScriptableObject
	{

		[HideInInspector] public Story _baseStory; // Ignore this variable, here to circumvent inspector update bug.

		public Story baseStory // A Story asset assigned here will allow this story to import folders and passages from another story.
		{
			get { return _baseStory; }
			set
			{
				// Rejects a story that is its own base, and a pair of stories that would be each
				// other's base. Longer cycles are not checked.
				if (value == this)
				{
					Debug.Log("Please don't set a Story's Base Story story to be itself.");
					return;
				}
				else if (value != null && value.baseStory == this)
				{
					Debug.Log("This will make your computer catch fire.");
					return;
				}

				_baseStory = value;
			}
		}

		[System.NonSerialized] private static Settings _settings;
		public static Settings settings
		{
			get
			{
				// If the asset is missing, null is returned and the load is tried again on the
				// next access.
				if (_settings == null)
					_settings = Resources.Load("Fleece/FleeceSettings") as Settings;
				return _settings;
			}
			set
			{
				_settings = value;
			}
		}
		public static Story active
		{
			get { return settings.activeStory; }
			set { settings.activeStory = value; }
		}

		public TextAsset json;
		public TextAsset csv;

		public List<Passage> passages;
		public List<Folder> folders;
		[System.NonSerialized] public List<string> alphaPassages;
		[System.NonSerialized] public List<string> alphaFullPassages;
		[System.NonSerialized] public List<int> alphaFullPassageIds;

		[System.NonSerialized] public List<int> alphaFolderIds;
		[System.NonSerialized] public List<string> alphaFolders;

		private string[] pathParts;

		private int _maxLinks;
		public int maxLinks
		{
			// Scans every passage on each read and returns the largest link count, or 0 for an
			// empty story.
			get
			{
				_maxLinks = 0;

				for (int i = 0; i < passages.Count; i++)
					_maxLinks = Mathf.Max(_maxLinks, passages[i].links.Count);

				return _maxLinks;
			}
		}

		public Passage Find(string name)
		{
			pathParts = name.Split('/');

			// For "Act1/Intro", the parts are ["Act1","Intro"]. Act1 is looked up in folders[0],
			// then Intro is found in Act1. Empty parts, such as those from a leading slash, are
			// skipped. A folder that is not found ends the loop with null.
			if (pathParts.Length > 1)
			{
				Folder folder = folders[0];

				for (int i = 0; i < pathParts.Length; i++)
				{
					folder.Rebuild(this);

					if (i == pathParts.Length - 1)
						return folder.Find(pathParts[i]);

					if (pathParts[i].Length > 0)
					{
						folder = folder.FindFolder(pathParts[i]);
						if (folder == null)
							break;
					}
				}
			}
			else for (int i = 0; i < passages.Count; i++)
			{
				// A name with no slash matches the first passage with that exact title, in any
				// folder.
				if (passages[i].title == name)
				{
					return passages[i];
				}
			}

			return null;
		}

		public Passage Find(int id)
		{
			for (int i = 0; i < passages.Count; i++)
			{
				if (passages[i].id == id)
					return passages[i];
			}

			return null;
		}

		public Folder FindFolder(int id)
		{
			for (int i = 0; i < folders.Count; i++)
			{
				if (folders[i].id == id)
					return folders[i];
			}
			return null;
		}

		public Story()
		{
			passages = new System.Collections.Generic.List<Passage>();
			folders = new System.Collections.Generic.List<Folder> { new Folder(" ", 0, -1) };
			alphaPassages = new System.Collections.Generic.List<string>();
			alphaFullPassages = new System.Collections.Generic.List<string>();
			alphaFullPassageIds = new System.Collections.Generic.List<int>();
			alphaFolderIds = new System.Collections.Generic.List<int>();
			alphaFolders = new System.Collections.Generic.List<string>();
		}

	}
}
