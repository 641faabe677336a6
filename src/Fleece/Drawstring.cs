namespace Fleece
{
	/// <summary>
	/// Reads a passage one piece at a time. A piece is the next line of the passage's text that is
	/// not blank once parsed; the parser runs sets and commands as it reaches them. When the text
	/// is used up a single link is followed, several links wait for MakeChoice, and no links ends
	/// the tree. An empty text means there is nothing more to show.
	/// </summary>
	public class Drawstring
	{
		public delegate bool CommandRunner(string command, string[] args, Parser parser, Passage passage);

		/// <summary>
		/// Raised for each &lt;&lt;name(args)&gt;&gt; reached. A handler returns true when it knows the
		/// command, and may set parser.commandInsertString to put text in its place.
		/// </summary>
		public event CommandRunner RunCommandEvent;

		protected Passage _passage;
		public Passage passage
		{
			get { return _passage; }
		}

		protected int _timesContinued;  // Continues since the last Begin.

		internal string leftover = string.Empty;  // The part of the passage's text not read yet.

		private string _text = string.Empty;
		public string text  // The current piece.
		{
			get { return _text; }
			internal set { _text = value; }
		}

		/// <summary>
		/// Marks the passage visited and returns its first piece.
		/// </summary>
		public string Begin(Passage passage)
		{
			Story.settings.visited.MarkVisited(passage);

			_passage = passage;
			_timesContinued = 0;
			leftover = passage != null ? passage.text : string.Empty;

			return Continue(true);
		}

		public string Continue()
		{
			return Continue(true);
		}

		internal virtual string Continue(bool execute)
		{
			_timesContinued++;
			Story.settings.parser.Parse(this, execute, _passage);

			// Out of text: a lone link is followed; with several, MakeChoice picks one.
			if (text.Length == 0 && _passage != null && _passage.links.Count == 1)
				return Begin(_passage.links[0].passage);

			return text;
		}

		/// <summary>
		/// The parsed link names, once the current piece is the passage's last; empty before that.
		/// </summary>
		public string[] GetChoices()
		{
			Parser parser = Story.settings.parser;

			if (_passage == null || parser.Parse(leftover, false, _passage, true).Trim().Length > 0)
				return new string[0];

			string[] choices = new string[_passage.links.Count];
			for (int i = 0; i < choices.Length; i++)
				choices[i] = parser.Parse(_passage.links[i].name, false, _passage, true);

			return choices;
		}

		/// <summary>
		/// Begins the passage of link number choice.
		/// </summary>
		public string MakeChoice(int choice)
		{
			return Begin(_passage.links[choice].passage);
		}

		// Raises RunCommandEvent; false when nobody handled the command.
		internal bool RunCommand(string command, string[] args, Parser parser, Passage passage)
		{
			return RunCommandEvent != null && RunCommandEvent(command, args, parser, passage);
		}
	}
}
