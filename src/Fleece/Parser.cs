using UnityEngine;

namespace Fleece
{
	/// <summary>
	/// Turns raw passage text into what is shown. Settings.parser holds the one in use.
	/// </summary>
	public abstract class Parser : ScriptableObject
	{
		/// <summary>
		/// A RunCommandEvent handler may set this; the parser puts it where the command was.
		/// Cleared before each command.
		/// </summary>
		[System.NonSerialized] public string commandInsertString = string.Empty;

		/// <summary>
		/// Parses a whole text. Sets run only when execute is set; commands are never raised here
		/// and leave nothing. insertPassages expands &lt;&lt;#passage&gt;&gt; inserts, otherwise
		/// they are dropped.
		/// </summary>
		public abstract string Parse(string text, bool execute, Passage passage, bool insertPassages);

		/// <summary>
		/// Reads the next piece of drawstring.leftover into drawstring.text (empty once nothing is
		/// left) and keeps the rest in leftover.
		/// </summary>
		public abstract void Parse(Drawstring drawstring, bool execute, Passage passage);
	}
}
