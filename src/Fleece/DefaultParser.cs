using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Fleece
{
	/// <summary>
	/// The syntax of Settings' regexes, read left to right so each tag acts when it is reached:
	/// &lt;&lt;if $var == 5&gt;&gt; ... &lt;&lt;elseif #passage&gt;&gt; ... &lt;&lt;else&gt;&gt; ... &lt;&lt;endif&gt;&gt;,
	/// &lt;&lt;set $var += 2&gt;&gt;, &lt;&lt;$var&gt;&gt; or &lt;&lt;$var * 2&gt;&gt; inserts, &lt;&lt;name(a, b)&gt;&gt;
	/// commands and &lt;&lt;#12&gt;&gt; / &lt;&lt;#name&gt;&gt; passage inserts. $name is an int or string
	/// datum, #name or #id is 1 when that passage was visited; a leading ! inverts and - negates.
	/// Values are ints where they parse (true and false are 1 and 0), otherwise words.
	/// </summary>
	[CreateAssetMenu(fileName = "Default Parser", menuName = "Fleece/Default Parser", order = 1)]
	public class DefaultParser : Parser
	{
		[System.Serializable]
		public class IntData
		{
			public string name;
			public int data;
		}

		[System.Serializable]
		public class StringData
		{
			public string name;
			public string data;
		}

		// Variables, named without the $. A set on an unknown name adds it here.
		public List<IntData> intData = new List<IntData>();
		public List<StringData> stringData = new List<StringData>();

		public IntData GetIntData(string name)
		{
			return intData.Find(d => d.name == name);
		}

		public StringData GetStringData(string name)
		{
			return stringData.Find(d => d.name == name);
		}

		public override string Parse(string text, bool execute, Passage passage, bool insertPassages)
		{
			return Run(ref text, execute, passage, insertPassages, null);
		}

		public override void Parse(Drawstring drawstring, bool execute, Passage passage)
		{
			string rest = drawstring.leftover;
			drawstring.text = Run(ref rest, execute, passage, true, drawstring).Trim();
			drawstring.leftover = rest;
		}

		/// <summary>
		/// Parses text from the start. With a drawstring it stops after the first line that is not
		/// blank, raises commands through it, and leaves the unread rest in text; otherwise it
		/// reads everything.
		/// </summary>
		private string Run(ref string text, bool execute, Passage passage, bool insertPassages, Drawstring drawstring)
		{
			Settings settings = Story.settings;
			StringBuilder output = new StringBuilder();
			int pos = 0;
			Match m;

			while (pos < text.Length)
			{
				int tag = text.IndexOf("<<", pos);
				int line = drawstring != null ? text.IndexOf('\n', pos) : -1;

				if (line >= 0 && (tag < 0 || line < tag))
				{
					output.Append(text, pos, line - pos);
					pos = line + 1;
					if (output.ToString().Trim().Length > 0)
						break;
					output.Length = 0;  // Blank lines are skipped.
					continue;
				}
				if (tag < 0)
				{
					output.Append(text, pos, text.Length - pos);
					pos = text.Length;
					break;
				}

				output.Append(text, pos, tag - pos);
				pos = tag;

				if ((m = At(settings.ifRegex, text, pos)).Success)
				{
					// The whole block is replaced by its chosen branch, which is then read on.
					text = text.Substring(0, pos) + Branch(text, pos, m, settings);
					continue;
				}
				else if ((m = At(settings.elseifRegex, text, pos)).Success || (m = At(settings.elseRegex, text, pos)).Success || (m = At(settings.endifRegex, text, pos)).Success)
				{
					// Left over from a malformed block: dropped.
				}
				else if ((m = At(settings.setRegex, text, pos)).Success)
				{
					if (execute)
						Set(m.Groups[1].Value, m.Groups[2].Value, m.Groups[3].Value);
				}
				else if ((m = At(settings.commandRegex, text, pos)).Success)
				{
					if (execute && drawstring != null)
					{
						MatchCollection args = Regex.Matches(m.Groups[2].Value, settings.commandArgRegex);
						string[] argStrings = new string[args.Count];
						for (int i = 0; i < args.Count; i++)
							argStrings[i] = args[i].Value;

						commandInsertString = string.Empty;
						if (!drawstring.RunCommand(m.Groups[1].Value, argStrings, this, passage))
							Debug.Log("Unhandled command '" + m.Groups[1].Value + "'.");
						output.Append(commandInsertString);
					}
				}
				else if ((m = At(settings.insertRegex, text, pos)).Success)
				{
					output.Append(Evaluate(m.Groups[1].Value, m.Groups[2].Value, m.Groups[3].Value));
				}
				else if ((m = At(settings.passageNameRegex, text, pos)).Success)
				{
					// "<<#12>>" also matches passageIdRegex, and then 12 is an id.
					Match idMatch = At(settings.passageIdRegex, text, pos);
					Passage inserted = idMatch.Success && idMatch.Groups[1].Length > 0
						? Story.active.Find(int.Parse(idMatch.Groups[1].Value)) : Story.active.Find(m.Groups[1].Value);

					if (inserted == null)
						Debug.Log("Passage '" + m.Groups[1].Value + "' not found.");
					else if (insertPassages)
					{
						// Read in place, so its sets, commands and lines act as if written here.
						text = text.Substring(0, pos) + inserted.text + text.Substring(pos + m.Length);
						continue;
					}
				}
				else
				{
					output.Append("<<");
					pos += 2;
					continue;
				}

				pos += m.Length;
			}

			text = text.Substring(pos);
			return output.ToString();
		}

		// Matches pattern right at index, or fails.
		private Match At(string pattern, string text, int index)
		{
			return Regex.Match(text.Substring(index), @"\A(?:" + pattern + ")");
		}

		/// <summary>
		/// For the if block whose tag ifMatch matched at start: the chosen branch's text followed by
		/// the text after its endif. Nested blocks are skipped whole; a missing endif runs to the end.
		/// </summary>
		private string Branch(string text, int start, Match ifMatch, Settings settings)
		{
			bool chosen = Truthy(Evaluate(ifMatch.Groups[1].Value, ifMatch.Groups[2].Value, ifMatch.Groups[3].Value));
			string result = null;
			int branchStart = start + ifMatch.Length;
			int depth = 0;
			int i = branchStart;
			Match m;

			while ((i = text.IndexOf("<<", i)) >= 0)
			{
				if ((m = At(settings.ifRegex, text, i)).Success)
					depth++;
				else if ((m = At(settings.endifRegex, text, i)).Success)
				{
					if (depth-- == 0)
					{
						if (chosen && result == null)
							result = text.Substring(branchStart, i - branchStart);
						return (result ?? string.Empty) + text.Substring(i + m.Length);
					}
				}
				else if (depth == 0 && (m = At(settings.elseRegex, text, i)).Success)
				{
					if (chosen && result == null)
						result = text.Substring(branchStart, i - branchStart);
					chosen = true;
					branchStart = i + m.Length;
				}
				else if (depth == 0 && (m = At(settings.elseifRegex, text, i)).Success)
				{
					if (chosen && result == null)
						result = text.Substring(branchStart, i - branchStart);
					chosen = result == null && Truthy(Evaluate(m.Groups[2].Value, m.Groups[3].Value, m.Groups[4].Value));
					branchStart = i + m.Length;
				}

				i += m.Success ? m.Length : 2;
			}

			if (chosen && result == null)
				result = text.Substring(branchStart);
			return result ?? string.Empty;
		}

		// "$var", "$var + 1", "$var == $other"...: the value, or what op gives with the right side.
		private object Evaluate(string left, string op, string right)
		{
			object a = Value(left);
			if (op.Length == 0)
				return a;

			object b = Value(right);
			if (a is int && b is int)
			{
				int x = (int)a, y = (int)b;
				switch (op)
				{
					case "+": return x + y;
					case "-": return x - y;
					case "*": return x * y;
					case "/": return x / y;
					case ">": return x > y ? 1 : 0;
					case "<": return x < y ? 1 : 0;
					case ">=": return x >= y ? 1 : 0;
					case "<=": return x <= y ? 1 : 0;
				}
			}
			switch (op)
			{
				case "+": return a.ToString() + b;
				case "==":
				case "=":
				case "is": return a.ToString() == b.ToString() ? 1 : 0;
				case "!=": return a.ToString() != b.ToString() ? 1 : 0;
			}

			Debug.Log("Unknown operator '" + op + "'.");
			return a;
		}

		private object Value(string token)
		{
			if (token.Length == 0 || (token[0] != '$' && token[0] != '#'))
			{
				int number;
				if (int.TryParse(token, out number))
					return number;
				if (token == "true" || token == "false")
					return token == "true" ? 1 : 0;
				return token;
			}

			char sigil = token[0];
			string name = token.Substring(1);

			if (name.StartsWith("!"))
				return Truthy(Value(sigil + name.Substring(1))) ? 0 : 1;
			if (name.StartsWith("-"))
			{
				object value = Value(sigil + name.Substring(1));
				return value is int ? -(int)value : value;
			}

			if (sigil == '#')
			{
				int id;
				bool visited = int.TryParse(name, out id) ? Story.settings.visited.HasVisited(id) : Story.settings.visited.HasVisited(name);
				return visited ? 1 : 0;
			}

			IntData intDatum = GetIntData(name);
			if (intDatum != null)
				return intDatum.data;
			StringData stringDatum = GetStringData(name);
			if (stringDatum != null)
				return stringDatum.data;
			return 0;  // Unknown variables read as 0.
		}

		private bool Truthy(object value)
		{
			return value is int ? (int)value != 0 : value.ToString().Length > 0;
		}

		// "=" and "to" assign; "+=", "-=", "*=", "/=" combine; "++" steps up by one.
		private void Set(string variable, string op, string right)
		{
			object value = right.Length > 0 ? Value(right) : 1;
			if (op == "++")
				value = Evaluate(variable, op.Substring(1), "1");
			else if (op.Length == 2 && op[1] == '=')
				value = Evaluate(variable, op.Substring(0, 1), right);

			string name = variable.Substring(1);
			IntData intDatum = GetIntData(name);
			StringData stringDatum = GetStringData(name);
			int number;

			if (intDatum != null && int.TryParse(value.ToString(), out number))
				intDatum.data = number;
			else if (stringDatum != null)
				stringDatum.data = value.ToString();
			else if (intDatum == null && value is int)
				intData.Add(new IntData { name = name, data = (int)value });
			else if (intDatum == null)
				stringData.Add(new StringData { name = name, data = value.ToString() });
			else
				Debug.Log("Cannot set int '" + name + "' to '" + value + "'.");
		}
	}
}
