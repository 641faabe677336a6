/*
 * Each test boots the game through Start.Play with a text script of waits and key commands, then
 * checks both the screen text and the engine's static state afterwards: the loaded level,
 * GameMaster.Instance and EngineLoop.Exceptions. Tests that build a prefs file with Start.Prefs
 * delete it at the end.
 */
using System.IO;
using UnityEngine;
using Xunit;

// The start: boot (scene 0) loads the save and settings, the brand sequence (scene 1), then the main menu (scene 2).
public class BootTests
{
	[Fact]
	public void TheGameStartsShowsItsBrandAndReachesTheMenu()
	{
		string screen = Start.Play("wait 11\nquit\n");
		Assert.Contains("scene: 1", screen);
		Assert.Contains("fmod card: Made with FMOD Studio", screen);
		Assert.DoesNotContain("scene: 2", screen);   // the brand sequence runs its full 11.6 s before the fade

		// Twenty seconds is past the point, at about 17.7 s, where branding reaches the menu. With
		// no save, the campaign stays on its first run at mission 0.
		screen = Start.Play("wait 20\nquit\n");
		Assert.Contains("scene: 2", screen);
		Assert.Equal(2, Application.loadedLevel);
		Assert.True(GameMaster.Instance.FirstTime);
		Assert.Equal(0, GameMaster.Instance.CurrentMissionIndex);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TheBootSceneLoadedAgainLeavesTheFirstGameMasterAndStartsNoBrand()
	{
		// Loading scene 0 again after the menu must not make a second GameMaster. The same
		// instance survives, exactly one exists, and one second later the level is still 0,
		// because no new brand sequence has moved it on.
		Start.Play("wait 20\nquit\n");
		GameMaster gm = GameMaster.Instance;
		Application.LoadLevel(0);
		Start.Wait(1f);
		Assert.Same(gm, GameMaster.Instance);
		Assert.Single(Object.FindObjectsOfType<GameMaster>());
		Assert.Equal(0, Application.loadedLevel);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TheVideoBrandingGoesOnToTheMenuAfterItsWait()
	{
		Program.Run(Scenes.Named["branding-video"], null, new StringReader("wait 8\nquit\n"), TextWriter.Null);
		Assert.Equal(2, Application.loadedLevel);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void ASavedGameAndItsSettingsComeBackFromPlayerPrefs()
	{
		// Each key maps to an assertion below. currentMission 2 means a save past mission 0, so
		// the review is queued and the pilot flags load. bgmVol 0.3 comes back as BGMVol 3.
		// aaLevel 3 becomes 8x anti-aliasing. sfxVol 0.5 sets the SFX bus volume.
		string prefs = Start.Prefs("{ \"currentMission\": 2, \"controlScheme1\": 1, \"wingman1alive\": 0, \"wingman3xp\": 45, \"ace0alive\": 0,"
			+ " \"bgmVol\": 0.3, \"sfxVol\": 0.5, \"fullScreen\": 0, \"postProcessing\": 0, \"aaLevel\": 3 }");
		string screen = Start.Play("wait 1\nquit\n", 0, prefs);

		GameMaster gm = GameMaster.Instance;
		Assert.Contains("log: CurrentMissionIndex: 2", screen);
		Assert.False(gm.FirstTime);
		Assert.True(gm.PostActionReviewQueued);
		Assert.True(GameMaster.Novice[0]);
		Assert.False(gm.Squadron[1].Alive);
		Assert.Equal(45, gm.Squadron[3].XP);
		Assert.False(gm.Aces[0].Alive);
		Assert.Equal(3, gm.BGMVol);
		Assert.False(gm.FullScreen);
		Assert.False(gm.PPOn);
		Assert.Equal(8, QualitySettings.antiAliasing);
		float volume;
		FMODUnity.RuntimeManager.GetBus("bus:/SFX").getVolume(out volume);
		Assert.Equal(0.5f, volume, 3);
		File.Delete(prefs);
	}

	[Theory]
	[InlineData(null)]
	[InlineData("{ \"currentMission\": 0, \"wingman1alive\": 0, \"bgmVol\": 0.2 }")]
	public void NoSaveOrMissionZeroStartsAFreshCampaign(string json)
	{
		string prefs = Start.Prefs(json);
		Start.Play("wait 1\nquit\n", 0, prefs);

		GameMaster gm = GameMaster.Instance;
		Assert.True(gm.FirstTime);
		Assert.Equal(0, gm.CurrentMissionIndex);
		Assert.True(gm.Squadron[1].Alive);   // pilots are loaded only with a save past mission 0
		Assert.Equal(json == null ? 7 : 2, gm.BGMVol);   // settings are loaded either way
		File.Delete(prefs);
	}
}
