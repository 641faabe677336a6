using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The pause menu (PauseController, kept from scene 0), played from the start: pause, resume, retry, to the hangar,
// to the menu, and the cases where pausing is refused.
public class PauseTests
{
	// Boot and branding reach the menu at about 17.7 s; Level select, then Harbour Breakout (scene 4) or Silent Trench
	// (scene 5). The mission's scene loads about 6 s later and the player flies about 5 s after that.
	const string ToLevelSelect = "wait 18.5\nkey DownArrow\nwait 0.6\nkey Return\nwait 1\n";
	const string ToMission1 = ToLevelSelect + "key Return\nwait 12\n";
	const string Pause = "key Escape\nwait 1\n";

	const string Save = "{ \"currentMission\": 1, \"bgmVol\": 0.4, \"sfxVol\": 0.6 }";

	static float Bus(string path)
	{
		float volume;
		FMODUnity.RuntimeManager.GetBus(path).getVolume(out volume);
		return volume;
	}

	static int Count(string screen, string line)
	{
		return Regex.Matches(screen, Regex.Escape(line)).Count;
	}

	[Fact]
	public void PauseAndResumeRestoreTimeAndBusVolumes()
	{
		// Paused: time all but stops, the buses are muted, the menu has turned in (the tweens run on real time).
		string screen = Start.Play(ToMission1 + Pause, 0, Start.Prefs(Save));
		var pause = Object.FindObjectOfType<PauseController>();
		Assert.Contains("Pause retry: RETRY", screen);
		Assert.Equal(0.00001f, Time.timeScale);
		Assert.Equal(0f, Bus("bus:/BGM"));
		Assert.Equal(0f, Bus("bus:/SFX"));
		Assert.True(pause.canvas.activeSelf);
		Assert.Equal(Vector3.zero, pause.rotRoot.localEulerAngles);
		Assert.Equal(Vector3.zero, pause.label.localEulerAngles);

		// Only the player who paused can resume.
		pause.SendMessage("playerHitPause", 1);
		EngineLoop.Step(Program.FrameTime);
		Assert.Equal(0.00001f, Time.timeScale);
		Assert.True(pause.canvas.activeSelf);

		// Continue (the first item) resumes: time and the saved volumes come back, the menu hides.
		Start.Play(ToMission1 + Pause + "key Return\nwait 0.5\n", 0, Start.Prefs(Save));
		pause = Object.FindObjectOfType<PauseController>();
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(0.4f, Bus("bus:/BGM"), 3);
		Assert.Equal(0.6f, Bus("bus:/SFX"), 3);
		Assert.False(pause.canvas.activeSelf);
		Assert.Equal(4, Application.loadedLevel);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void AReturnPressedAsThePauseOpensIsIgnoredAfterAnEarlierPauseToo()
	{
		// The first pause (and its resume) leaves game time a second behind real time; Return two frames
		// after the second Escape is within the menu's 0.1 s guard, so the game stays paused.
		Start.Play(ToMission1 + Pause + Pause + "key Escape\nkey Return\nwait 0.5\n", 0, Start.Prefs(Save));
		Assert.Equal(0.00001f, Time.timeScale);
		Assert.True(Object.FindObjectOfType<PauseController>().canvas.activeSelf);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void RetryReloadsTheMissionsScene()
	{
		string screen = Start.Play(ToMission1 + Pause + "key DownArrow\nwait 0.5\nkey Return\nwait 10\n", 0, Start.Prefs(Save));
		Assert.Contains("log: Retry...", screen);
		Assert.Equal(2, Count(screen, "scene: 4"));
		Assert.Equal(4, Application.loadedLevel);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(0.4f, Bus("bus:/BGM"), 3);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void HangarAndMainMenuLeaveThePauseAndTheHangarItemIsRefusedInTheHangar()
	{
		// Mission → Hangar; in the hangar Hangar does nothing, Main Menu goes to the menu, where Pause does nothing.
		string toHangar = ToMission1 + Pause + "key DownArrow\nwait 0.5\nkey DownArrow\nwait 0.5\nkey Return\nwait 10\n";
		string screen = Start.Play(toHangar + Pause + "key DownArrow\nwait 0.5\nkey DownArrow\nwait 0.5\nkey Return\nwait 1\n"
			+ "key DownArrow\nwait 0.5\nkey Return\nwait 8\n" + Pause, 0, Start.Prefs(Save));
		var pause = Object.FindObjectOfType<PauseController>();
		Assert.Contains("log: To Hangar: currentMission = ...1", screen);
		Assert.Equal(1, Count(screen, "scene: 3"));
		Assert.True(screen.IndexOf("scene: 2", screen.IndexOf("scene: 3")) > 0);
		Assert.Equal(2, Application.loadedLevel);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(0.4f, Bus("bus:/BGM"), 3);
		Assert.False(pause.canvas.activeSelf);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void PausingIsRefusedAfterTheMissionEndsAndBelowScene3()
	{
		// Silent Trench: flying straight through the sonar net blows cover and fails the mission.
		string screen = Start.Play(ToLevelSelect + "key DownArrow\nwait 0.5\nkey Return\nwait 20\n" + Pause, 0, Start.Prefs(Save));
		var pause = Object.FindObjectOfType<PauseController>();
		Assert.Contains("FailLabel: MISSION FAILED", screen);
		Assert.Equal(5, Application.loadedLevel);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(pause.canvas.activeSelf);

		// The main menu has no pause source of its own; a pause request there is refused too.
		Start.Play("wait 18.5\n", 0, Start.Prefs(Save));
		pause = Object.FindObjectOfType<PauseController>();
		pause.SendMessage("playerHitPause", 0);
		EngineLoop.Step(Program.FrameTime);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(pause.canvas.activeSelf);
		Assert.Empty(EngineLoop.Exceptions);
	}
}
