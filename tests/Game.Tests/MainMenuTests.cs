using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;
using Xunit;

// The main menu (scene 2), played from the start: its paths to other scenes, Continue on a first run, the cursor, the options.
public class MainMenuTests
{
	// Boot and branding reach the menu at about 17.7 s; then the cursor sits on Campaign.
	const string ToMenu = "wait 18.5\n";
	const string ToOptions = ToMenu + "key DownArrow\nwait 0.3\nkey DownArrow\nwait 0.5\nkey Return\nwait 1\n";

	static T Find<T>(string name) where T : Component
	{
		return GameObject.Find(name).GetComponent<T>();
	}

	[Fact]
	public void NewGameSkippingTrainingWalksOffToThePrologueCrawl()
	{
		// Decline at the top menu leaves it there; then Campaign, New game, Virtuoso, Skip training.
		string screen = Start.Play(ToMenu + "key Backspace\nwait 0.5\nkey Return\nwait 1\nkey Return\nwait 1\nkey Return\nwait 1\n"
			+ "key DownArrow\nwait 0.6\nkey Return\nwait 8\n", 0, Start.Prefs());
		Assert.Contains("log: main menu0False", screen);
		Assert.Contains("subtitle: Skip training and begin", screen);
		Assert.Contains("log: iToHangar", screen);
		Assert.Equal(BootScene.Crawl, Application.loadedLevel);
		Assert.Equal(Crawl.prologue, GameMaster.Instance.RequestCrawlType());
		Assert.Equal(1, GameMaster.Instance.CurrentMissionIndex);
		Assert.False(GameMaster.Novice[0]);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void ContinueIsGreyedAndRefusedOnAFirstRunAndResumesASave()
	{
		// First run: the cursor starts on New game; Up reaches Continue, whose Accept does nothing.
		string screen = Start.Play(ToMenu + "key Return\nwait 1\nkey UpArrow\nwait 0.5\nkey Return\nwait 8\n", 0, Start.Prefs());
		Assert.Contains("subtitle: Begin a new game (overwrites existing data)", screen);
		Assert.Contains("subtitle: Continue current playthrough", screen);
		Assert.Equal(2, Application.loadedLevel);
		Assert.False(Find<UIControlItem>("campaign_continue").AllowPress);
		Assert.Equal(new Color(0.3f, 0.3f, 0.3f, 1), Find<MeshRenderer>("campaign_continue").material.color);

		// A saved game: the cursor starts on Continue, which goes to the hangar.
		Start.Play(ToMenu + "key Return\nwait 1\nkey Return\nwait 8\n", 0, Start.Prefs("{ \"currentMission\": 2 }"));
		Assert.Equal(BootScene.Hangar, Application.loadedLevel);
		Assert.Equal(2, GameMaster.Instance.CurrentMissionIndex);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TheCursorMovesOnWhenEveryPlayerIsReadOrAnItemsLabelIsGone()
	{
		// The top menu reads every player: player 0's Down and Return still count while player 1 (no keys) is idle.
		Start.Play(ToMenu, 0, Start.Prefs());
		SceneKit.Set(Find<UITraverser>("main menu"), "allowOtherPlayerInput", true);
		Start.Press(KeyCode.DownArrow);
		Assert.Equal("Replay a mission", Find<SuperTextMesh>("subtitle").text);
		Start.Press(KeyCode.Return);
		Assert.True(Find<UITraverser>("level select").Active);

		// Exit's label and highlight destroyed: Down reaches Level select, lit, and no handler of theirs runs.
		Start.Play(ToMenu, 0, Start.Prefs());
		var exit = GameObject.Find("main_exit");
		Object.Destroy(exit.GetComponentInChildren<Text>().gameObject);
		Object.Destroy(exit.GetComponentInChildren<Image>().gameObject);
		Start.Wait(0.1f);
		Start.Press(KeyCode.DownArrow);
		Assert.Equal("Replay a mission", Find<SuperTextMesh>("subtitle").text);
		Assert.Equal(Color.yellow, GameObject.Find("main_levelSelect").GetComponentInChildren<Image>().color);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void OptionsAreAppliedSavedAndShownAgainAtTheNextStart()
	{
		string prefs = Start.Prefs();
		// Music 7 -> 3; post-processing off; anti-aliasing medium -> high; frame cap 60 -> 30.
		Start.Play(ToOptions + "key LeftArrow\nwait 0.3\nkey LeftArrow\nwait 0.3\nkey LeftArrow\nwait 0.3\nkey LeftArrow\nwait 0.3\n"
			+ "key DownArrow\nwait 0.3\nkey DownArrow\nwait 0.3\nkey LeftArrow\nwait 0.3\nkey DownArrow\nwait 0.3\nkey RightArrow\nwait 0.3\n"
			+ "key DownArrow\nwait 0.3\nkey DownArrow\nwait 0.3\nkey DownArrow\nwait 0.3\nkey RightArrow\nwait 0.3\nkey Backspace\nwait 1\n", 0, prefs);
		float volume;
		FMODUnity.RuntimeManager.GetBus("bus:/BGM").getVolume(out volume);
		Assert.Equal(0.3f, volume, 3);
		Assert.False(GameMaster.Instance.PPOn);
		Assert.False(Find<PostProcessLayer>("MenuCamera").enabled);
		Assert.Equal(3, PlayerPrefs.GetInt("aaLevel"));
		Assert.Equal(30, Application.targetFrameRate);

		string screen = Start.Play("wait 18\nquit\n", 0, prefs);
		Assert.Contains("music volume: 30%", screen);
		Assert.Contains("effects volume: 70%", screen);
		Assert.Contains("post-processing: off", screen);
		Assert.Contains("anti-aliasing: high", screen);
		Assert.Equal(8, QualitySettings.antiAliasing);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void ToggleRulesRepeatGuardClampAndWrapAround()
	{
		// Music: two presses 0.1 s apart make one step. Effects: held left stops at 0.
		// Post-processing: right from "on" (the last value) wraps round to "off", then to "on".
		string screen = Start.Play(ToOptions + "key LeftArrow\nwait 0.1\nkey LeftArrow\nwait 0.5\n"
			+ "key DownArrow\nwait 0.3\nhold LeftArrow 2.5\nwait 0.3\n"
			+ "key DownArrow\nwait 0.3\nkey RightArrow\nwait 0.3\nkey RightArrow\nwait 0.5\n", 0, Start.Prefs());
		Assert.Equal(6, Find<ToggleControl>("option_bgm").CurrentValue);
		Assert.DoesNotContain("music volume: 50%", screen);
		Assert.Equal(0, Find<ToggleControl>("option_sfx").CurrentValue);
		Assert.Contains("effects volume: 0%", screen);
		var pp = Find<ToggleControl>("option_postprocessing");
		Assert.Contains("post-processing: off", screen);
		Assert.Equal(1, pp.CurrentValue);
		Assert.True(GameMaster.Instance.PPOn);
		Assert.Empty(EngineLoop.Exceptions);
	}
}
