/*
 * Each test builds a story by hand. The constructor installs a fresh Settings, with its own
 * DefaultParser and VisitedArray, as Story.settings and makes this story Story.active. Add fills
 * the story's first folder with numbered passages. Tests then drive Drawstring through Begin,
 * Continue, GetChoices and MakeChoice, or call parser.Parse and Story.Find directly. Dispose
 * clears the static settings so no later test sees this parser's variables.
 */
using System;
using Fleece;
using UnityEngine;
using Xunit;

// The Fleece rules the dialogue, briefing and sample scenes rest on, through Drawstring and Story as
// the game calls them. Each test gets its own settings, parser, visited list and active story.
public class FleeceTests : IDisposable
{
	/// <summary>
	/// xUnit makes a new class instance for every test, so these objects are never shared between
	/// tests.
	/// </summary>
	readonly Story story = ScriptableObject.CreateInstance<Story>();
	readonly DefaultParser parser = ScriptableObject.CreateInstance<DefaultParser>();

	public FleeceTests()
	{
		Settings settings = ScriptableObject.CreateInstance<Settings>();
		settings.parser = parser;
		settings.visited = ScriptableObject.CreateInstance<VisitedArray>();
		Story.settings = settings;
		Story.active = story;
	}

	public void Dispose()
	{
		Story.settings = null;  // The next use loads the settings asset again.
	}

	/// <summary>
	/// Adds a passage titled "P" plus its id, at the zero position in folder 0. Each link's text is
	/// "to &lt;&lt;$target&gt;&gt;" followed by the linked id, so with $target at 0 a link to
	/// passage 2 reads "to 02".
	/// </summary>
	Passage Add(int id, string text, params int[] links)
	{
		Passage passage = new Passage("P" + id, Vector2.zero, id, story.folders[0]) { text = text };
		foreach (int link in links)
			passage.CreateLink("to <<$target>>" + link, link);
		story.passages.Add(passage);
		return passage;
	}

	[Fact]
	public void PassageIsReadLineByLineThenFollowsLinks()
	{
		// $target must exist for the link texts to parse. At 0 they become "to 02" and "to 03".
		parser.intData.Add(new DefaultParser.IntData { name = "target", data = 0 });
		// The blank line and the set-only line yield no text. The spaces around "Second line." are
		// trimmed away.
		Passage start = Add(1, "First line.\n\n<<set $x = 1>>\n  Second line.  ", 2, 3);
		Add(2, "Only line.", 3);
		Add(3, "End.");
		Drawstring drawstring = new Drawstring();

		Assert.Equal("First line.", drawstring.Begin(start));
		Assert.Empty(drawstring.GetChoices());  // Not at the passage's end yet.
		Assert.Equal("Second line.", drawstring.Continue());
		Assert.Equal(new[] { "to 02", "to 03" }, drawstring.GetChoices());
		// Choice 0 is the link to passage 2, whose one line is returned at once.
		Assert.Equal("Only line.", drawstring.MakeChoice(0));
		Assert.Equal("End.", drawstring.Continue());  // A single link is followed.
		Assert.Equal("", drawstring.Continue());  // No links: the tree has ended.
		Assert.Equal("", drawstring.text);
	}

	[Theory]
	[InlineData(2, "big|yes|odd")]
	[InlineData(1, "one|yes|")]
	[InlineData(0, "none|no|")]
	public void IfChoosesTheFirstTrueBranch(int n, string expected)
	{
		parser.intData.Add(new DefaultParser.IntData { name = "n", data = n });
		parser.stringData.Add(new DefaultParser.StringData { name = "word", data = n > 0 ? "yes" : "no" });
		// Traced with n = 0: the first if falls through to "none", $word is "no", and $!n is true,
		// so the last if chooses its empty branch. With n = 2 the output is "big", "yes", and then
		// the nested if adds "odd" because 2 >= 2.
		string text = "<<if $n > 1>>big<< elseif $n == 1 >>one<<else>>none<<endif>>|"
			+ "<<if $word is yes>>yes<<else>>no<<endif>>|"
			+ "<<if $!n>><<else>><<if $n >= 2>>odd<<endif>><<endif>>";

		Assert.Equal(expected, parser.Parse(text, false, null, true));
	}

	[Fact]
	public void SetsRunWhenReachedAndInsertsShowValues()
	{
		// Passage 9 is only ever inserted, once by title and once by id.
		Add(9, "a <<$name>>");
		Passage start = Add(1, "<<set $gold = 5>><<set $gold += 2>><<set $name = Ann>>Ann has <<$gold>>, doubled <<$gold * 2>>.\n"
			+ "<<set $gold++>>Now <<$gold>>, with <<#P9>> and <<#9>>.");
		Drawstring drawstring = new Drawstring();

		// The sets run in order as the line is reached: gold 5, then 7, then doubled to 14 for
		// display.
		Assert.Equal("Ann has 7, doubled 14.", drawstring.Begin(start));
		Assert.Equal(7, parser.GetIntData("gold").data);
		// gold++ raises 7 to 8. Both inserts render passage 9 with $name already set.
		Assert.Equal("Now 8, with a Ann and a Ann.", drawstring.Continue());
		Assert.Equal("Now 8", parser.Parse("<<set $gold = 0>>Now <<$gold>>", false, start, true));  // Sets only run when executing.
	}

	[Fact]
	public void CommandIsRaisedWithArgsAndReplacedByItsInsertString()
	{
		string received = null;
		Drawstring drawstring = new Drawstring();
		// The handler receives the command, its arguments already trimmed, the parser and the
		// passage. The insert string it sets replaces the command's text. setname gets an empty
		// string, so its line produces nothing and Begin returns the Buy line.
		drawstring.RunCommandEvent += (command, args, commandParser, passage) =>
		{
			received = command + ":" + string.Join("|", args) + ":" + passage.id;
			commandParser.commandInsertString = command == "amount" ? "three" : "";
			return true;
		};

		Assert.Equal("Buy three apples.", drawstring.Begin(Add(1, "<<setname(Ann)>>\nBuy <<amount( a, b )>> apples.")));
		Assert.Equal("amount:a|b:1", received);
		Assert.Equal("Buy  apples.", Add(2, "Buy <<amount(a)>> apples.").parsedText);  // parsedText raises nothing.
	}

	[Fact]
	public void BeginMarksVisitedAndIfReadsIt()
	{
		Passage first = Add(1, "Hi.", 2);
		// #1 tests passage 1 by id and #!P3 tests, by title, that P3 is unvisited. No P3 exists,
		// so it stays unseen.
		Passage second = Add(2, "<<if #1>>Back<<else>>New<<endif>> <<if #!P3>>unseen<<endif>>");
		Drawstring drawstring = new Drawstring();

		Assert.Equal("New unseen", second.parsedText);
		// Begin marks only the passage it starts at. Continue follows the single link into passage
		// 2 and marks that one too.
		drawstring.Begin(first);
		Assert.True(Story.settings.visited.HasVisited(first));
		Assert.False(Story.settings.visited.HasVisited(second));
		Assert.Equal("Back unseen", drawstring.Continue());
		Assert.True(Story.settings.visited.HasVisited(2));
	}

	[Fact]
	public void FindTakesAPathFromTheRootAnIdOrAFirstTitle()
	{
		Folder act = new Folder("Act1", 1, 0);
		story.folders.Add(act);
		// Scene gives Act1's number 1 as its third argument and is found under Act1 in the paths
		// below.
		story.folders.Add(new Folder("Scene", 2, 1));
		// This root passage and inAct share the title P1. inAct has id 5.
		Passage top = Add(1, "");
		Passage inAct = new Passage("P1", Vector2.zero, 5, act);
		Passage inScene = new Passage("Deep", Vector2.zero, 6, story.FindFolder(2));
		story.passages.Add(inAct);
		story.passages.Add(inScene);

		Assert.Same(inAct, story.Find("Act1/P1"));
		// The empty segments from the leading slash and the double slash are passed over.
		Assert.Same(inScene, story.Find("/Act1//Scene/Deep"));
		Assert.Null(story.Find("Scene/Deep"));  // Paths start at the root.
		Assert.Same(top, story.Find("P1"));  // Without '/', the first title wins.
		// The integer overload looks up by id, and an id no passage has gives null.
		Assert.Same(inScene, story.Find(6));
		Assert.Null(story.Find(7));
	}
}
