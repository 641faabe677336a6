using System.IO;
using UnityEngine;
using Xunit;

public class CrawlTests
{
	// Branding ends in the menu at ~17.7 s; the cursor starts on Campaign.
	const string ToMenu = "wait 19\n";

	[Fact]
	public void NewGamePlaysPrologueThenAcceptGoesToHangar()
	{
		// Campaign, New game, Novice, Skip training; in the crawl (~30 s) Accept held speeds the read and proceeds.
		string screen = Start.Play(ToMenu + "key Return\nwait 1\nkey Return\nwait 1\nkey Return\nwait 1\nkey DownArrow\nwait 0.5\nkey Return\n"
			+ "wait 9\nhold Return 4\nwait 8\nquit\n");

		Start.InOrder(screen, "scene: 7", "prologue: Year 2089", "proceed indicator: Press Accept", "scene: 3");
		Assert.Equal(3, Application.loadedLevel);
		Assert.Equal(1, GameMaster.Instance.CurrentMissionIndex);
		Assert.Equal(1, PlayerPrefs.GetInt("currentMission"));
		Assert.DoesNotContain("epilogue:", screen);
		Assert.DoesNotContain("credits:", screen);
	}

	[Fact]
	public void WinningLastMissionPlaysEpilogueCreditsDisclaimerThenMenuAtMissionZero()
	{
		string prefs = Start.Prefs("{ \"currentMission\": 3 }");
		Start.Play(ToMenu + "quit\n", 0, prefs);
		Assert.True(GameMaster.Instance.LastLevel);

		// What the mission end calls once the last mission is won.
		GameMaster.Instance.NextLevel();
		var output = new StringWriter();
		var screen = new TextScreen(output, false);
		Scenes.Install(screen);
		new KeyScript(screen).Run(new StringReader("wait 80\nquit\n"));
		File.Delete(prefs);

		Start.InOrder(output.ToString(), "scene: 7", "epilogue: The enemy fleet is broken", "credits: CREDITS",
			"credits: Thank you for playing", "disclaimer: This is a work of fiction", "scene: 2");
		Assert.Equal(2, Application.loadedLevel);
		Assert.Equal(0, GameMaster.Instance.CurrentMissionIndex);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void CreditsFromMenuRollFromTheLogStartThenMenu()
	{
		string screen = Start.Play(ToMenu + "key DownArrow\nwait 0.5\nkey DownArrow\nwait 0.5\nkey DownArrow\nwait 0.5\nkey Return\nwait 50\nquit\n");

		// The log is reset to y -4.9, inside the view, so its first line shows as the scene loads.
		Start.InOrder(screen, "scene: 7\n", "credits: CREDITS", "credits: Thank you for playing", "disclaimer:", "scene: 2");
		int load = screen.IndexOf("scene: 7\n");
		Assert.Equal(screen.Substring(load - 9, 7), screen.Substring(screen.IndexOf("credits: CREDITS") - 9, 7));
		Assert.DoesNotContain("prologue:", screen);
		Assert.DoesNotContain("epilogue:", screen);
		Assert.Equal(2, Application.loadedLevel);
	}
}
