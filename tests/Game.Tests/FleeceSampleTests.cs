/*
 * Each sample scene is fetched from Scenes.Named, given 0.2 s to start, and then driven by keys.
 * Start.Lines collects, in order, every text a named object showed, so the arrays below are the
 * full sequences. The final checks read DefaultParser variables or the objects and fields left in
 * the scene.
 */
using System.Linq;
using Fleece;
using UnityEngine;
using Xunit;

// The Fleece samples, each started from its named scene in the host and played with keys over its own story.
public class FleeceSampleTests
{
	[Fact]
	public void TextLogGrowsClearsAndBeginsAgainAfterItsEnd()
	{
		string output = Start.Play("wait 0.2\n" + string.Concat(Enumerable.Repeat("key Space\n", 7)), Scenes.Named["fleece-textlog"]);

		// Each entry is appended to the text already shown until one starts a clean page. After
		// "End of log", the next press begins the log again with its "opened again" line instead
		// of the first-time one.
		Assert.Equal(new[] {
			"/  / > Log opened for the first time, day 1.",
			"/  / > Log opened for the first time, day 1. /  / > Entry 1: the engine hums.",
			"/  / > Log opened for the first time, day 1. /  / > Entry 1: the engine hums. /  / > Entry 2: a warning light blinks.",
			"/  / > Entry 3, on a clean page.",
			"/  / > Entry 3, on a clean page. /  / > The log holds 3 entries. End of log.",
			"/  / > Log opened again, day 1." }, Start.Lines(output, "log"));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void ShopSpellsTheAmountThenSellsAndWelcomesBack()
	{
		// The number keys pick an item and Return buys. Up and Down change the amount, and
		// Backspace declines the Potion.
		string output = Start.Play("wait 0.2\nkey Space\nkey Alpha3\nkey DownArrow\nkey UpArrow\nkey UpArrow\nkey Return\nkey Space\nkey Space\nkey Space\nkey Alpha1\nkey Backspace\n",
			Scenes.Named["fleece-shop"]);

		// Each Up adds one Lantern at 5 gold each, so the quotes run 5, 10 and 15 before the sale
		// of three.
		Assert.Equal(new[] {
			"Welcome to my shop, traveller.", "Take a look at my wares.",
			"Ah, a Lantern. That is 5 gold.",  // One fewer is disabled at one.
			"So, two Lanterns? That is 10 gold.", "So, three Lanterns? That is 15 gold.",
			"Here you go: three Lanterns. Pleasure doing business!", "You have bought 3 things from me so far.",
			"Welcome back! Need anything else?", "Take a look at my wares.",
			"Ah, a Potion. That is 5 gold.", "No? Maybe something else catches your eye." }, Start.Lines(output, "shopkeep"));
		Assert.NotNull(GameObject.Find("items"));  // Cancel goes back to browsing.
		Assert.Null(GameObject.Find("purchase"));
		// The shop's "sold" variable holds the three Lanterns bought, matching the "bought 3
		// things" line.
		Assert.Equal(3, ((DefaultParser)Story.settings.parser).GetIntData("sold").data);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void VisualNovelBranchesOnChoicesChangesBackgroundsAndTalks()
	{
		// The 1.5 s waits let the background changes finish. T talks to the character on screen,
		// and Down moves the choice cursor to the second option.
		string output = Start.Play("wait 0.2\nkey Space\nkey Space\nkey Space\nwait 1.5\nkey Space\nwait 1.5\nkey T\nkey Space\nkey DownArrow\nkey Space\nwait 1.5\nkey Space\nkey Space\n",
			Scenes.Named["fleece-vn"]);

		Assert.Equal(new[] {
			"The tide is out and the sand is warm.", "Oh, hello! I am Ann.", "Where are you headed?",
			"It is dark in here. You light torch number 1.", "You walk back to the beach, where Ann waits.",
			"You smell of smoke.",  // Talking to Ann, then back at the crossroads.
			"Back from the cave? The village is east.",
			"The village is busy, and your torch still burns.", "Rest here, traveller. Your journey ends for today." }, Start.Lines(output, "text"));
		// The second offer of choices differs from the first because the torch lit in the cave
		// changes the village choice's text.
		Assert.Equal(new[] { "The cave", "The village", "The cave", "The village, torch in hand" }, Start.Lines(output, "choice(Clone)"));
		Assert.Equal(new[] { "beach", "cave", "beach", "village" }, Start.Lines(output, "background"));
		Assert.Equal(new[] { "???", "Ann", "???", "Ann", "???", "Elder", "???" }, Start.Lines(output, "name"));  // "???" last: the story has ended.
		// After the ending, no NPCs remain active and the music is left on the market clip.
		Assert.Empty(FleeceVisualNovelExample.Instance.activeNPCs);
		Assert.Equal("market", FleeceVisualNovelExample.Instance.bgm.clip.name);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void JumperSignsShowTheirPassagesAndSettersRestartTheDialogue()
	{
		// Alpha2 answers the fork with South. N and S restart the dialogue at the hill road and
		// the river road. The coin found in between carries over, so the river line mentions 3
		// coins.
		string output = Start.Play("wait 0.2\nkey Space\nkey Alpha2\nkey Space\nkey N\nkey Space\nkey Space\nkey S\n", Scenes.Named["fleece-jumpers"]);

		Assert.Equal(new[] { "North: the hills, 3 miles" }, Start.Lines(output, "north sign"));
		Assert.Equal(new[] { "South: the river (new)" }, Start.Lines(output, "south sign"));
		Assert.Equal(new[] {
			"A signpost stands where the road forks.", "You carry 2 coins. Which way? / 1. North / 2. South",
			"The road follows the river quietly.",
			"The road climbs into the hills; the river road is behind you.", "You find a coin. Now you have 3.",
			"The road follows the river and your 3 coins jingle." }, Start.Lines(output, "dialogue"));
		// The coin count started at 2 and the one coin found raises it to 3.
		Assert.Equal(3, ((DefaultParser)Story.settings.parser).GetIntData("coins").data);
		Assert.Empty(EngineLoop.Exceptions);
	}
}
