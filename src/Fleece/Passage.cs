/*
 * Holds one story node: its text, position, colour, folder and outgoing links, plus flags for
 * which fields differ from an imported copy. The node view calls UpdateRect to place the passage
 * and its links on screen, and the colour and text getters read shared values from Story.settings.
 * Copies of a passage are made for imports, which keep the id, and for duplicates, which take a
 * new id.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

namespace Fleece
{
	[System.Serializable]
	public class Passage
	{
		public bool imported;
		public bool overridePosition;
		public bool overrideName;
		public bool overrideText;
		public bool overrideNotes;
		public bool overrideLinks;
		public bool overrideColor;


		public bool hasOverrides
		{
			get
			{
				return (imported && (overridePosition || overrideName || overrideText || overrideLinks || overrideColor));
			}
		}
        
		public string name;
		[System.NonSerialized] public string fullName;
		public int id;
		public int folderId;

		public Vector2 position;
		[System.NonSerialized] public Rect rect;

		public int colorIndex;
		private Color tmpColor;

		public string title
		{
			get { return name; }
			set { name = value; }
		}

		/// <summary>
		/// Prepends ancestor folder names, looked up through the story, until it reaches a folder
		/// whose own folderId is -1 or lower; that folder's name is left out. If the passage's
		/// folderId matches no folder, fullName stays equal to name.
		/// </summary>
		public void SetFullName(Story story)
		{
			fullName = name;
			Folder folder = story.FindFolder(folderId);

			while (folder != null && folder.folderId > -1)
			{
				fullName = folder.name + "/" + fullName;
				folder = story.FindFolder(folder.folderId);
			}
		}

		public void UpdateRect(Vector2 size, float zoom, Vector2 pan)
		{
			// Converts the stored position to screen space. For example, position (100,40), zoom
			// 0.5, pan (10,20) and size (150,120) give a rect at (60,40) sized 75x60.
			rect.Set(position.x * zoom + pan.x, position.y * zoom + pan.y, size.x * zoom, size.y * zoom);

			// Update linking rectangles while we're here
			for (int i = 0; i < links.Count; i++)
				links[i].SetRects(zoom, Story.settings.passageSize, pan, position, i, links.Count);
		}

		public Color color
		{
			get
			{
				// The modulo wraps the index round the palette, so with 8 colours an index of 9
				// shows colour 1.
				tmpColor = Story.settings.passageColors[colorIndex % Story.settings.passageColors.Length];

				// An imported passage with none of these overrides is drawn faded; with the
				// default multiplier of 0.5, its alpha is halved.
				if (imported && !overridePosition && !overrideName && !overrideText && !overrideLinks && !overrideColor)
					tmpColor.a *= Story.settings.importedPassageOpacityMulti;

				return tmpColor;
			}
		}

		[FormerlySerializedAs("_text"), TextArea(3, 10)]
		public string text = "";

		public string parsedText
		{
			get
			{
				if (Story.settings.parser != null && text != null)
				{
					return Story.settings.parser.Parse(text, false, this, true);
				}
				else
					return "[NO DEFINED PARSER]";
			}
		}

        internal string editorRawText
        {
            // Show line breaks with a symbol.
            get
            {
                if (Story.settings.showLineBreaksInRawText)
                    return text.Replace("\n", "⏎\n");
                else
                    return text;
            }
            set
            {
                // Reverses the getter's marker insertion, so text that went through the getter
                // unchanged is stored as it was.
                if (Story.settings.showLineBreaksInRawText)
                    text = value.Replace("⏎\n", "\n");
                else
                    text = value;
            }
        }
        
        internal string editorParsedText
        {
            // Show line breaks with a symbol.
            get
            {
                if (Story.settings.showLineBreaksInParsedText)
                    return parsedText.Replace("\n", "⏎\n");
                else
                    return parsedText;
            }
        }

        public string notes = string.Empty;
		public List<Link> links = new List<Link>();

		public Passage(string title, Vector2 position, int id, Folder parentFolder)
		{
			this.title = title;
			this.position = position;
			this.id = id;
			this.folderId = parentFolder.id;
		}

		public Passage(Passage otherPassage)
		{
			// Marks the copy as imported and keeps the source id.
			imported = true;
			position = otherPassage.position;
			name = otherPassage.name;
			text = otherPassage.text;
			id = otherPassage.id;
			folderId = otherPassage.folderId;

			// The copy gets its own list, with one new Link built from each source link.
			for (int i = 0; i < otherPassage.links.Count; i++)
			{
				links.Add(new Link(otherPassage.links[i]));
			}
			colorIndex = otherPassage.colorIndex;
		}

		public Passage(Passage otherPassage, int newId)
		{
			// A duplicate is offset by 50 units on both axes so it does not sit exactly on top of
			// the source passage.
			position = otherPassage.position + Vector2.one * 50;
			name = otherPassage.name;
			text = otherPassage.text;
			id = newId;
			folderId = otherPassage.folderId;

			for (int i = 0; i < otherPassage.links.Count; i++)
			{
				links.Add(new Link(otherPassage.links[i]));
			}
			colorIndex = otherPassage.colorIndex;
		}

		public void CreateLink(string name, int id)
		{
			links.Add(new Link(name, id));
		}

		public void RemoveLink(int i)
		{
			links.RemoveAt(i);
		}
	}
}
