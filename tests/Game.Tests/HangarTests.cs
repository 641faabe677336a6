using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The hangar (scene 3), reached as a player does: boot, brand, main menu, Campaign, Continue with a saved mission.
public class HangarTests
{
	// To the menu, Campaign, Continue: the hangar loads at about 26.9 s; the script stands 0.3 s before it.
	const string ToHangar = "wait 18.5\nkey Return\nwait 1\nkey Return\nwait 7\n";
	// Reads a two-line review (Z), then the three briefing pages (Return): craft selection at about hangar + 32 s.
	const string ReviewAndBriefing = "wait 4.5\nkey Z\nwait 3\nkey Z\nwait 10\nkey Return\nwait 5\nkey Return\nwait 5\nkey Return\nwait 5\nkey Return\nwait 4\n";

	static HangarState State()
	{
		var flow = Object.FindObjectOfType<HangarFlowController>();
		return (HangarState)typeof(HangarFlowController).GetField("state", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(flow);
	}

	static bool Shown(string name)
	{
		var go = GameObject.Find(name);
		return go != null && go.activeInHierarchy;
	}

	[Fact]
	public void ContinueReadsReviewAndBriefing_PicksShipLoadoutWingman_AndLoadsTheMission()
	{
		string output = Start.Play(ToHangar + ReviewAndBriefing
			+ "key RightArrow\nwait 1\nkey Return\nwait 2\nkey RightArrow\nwait 1\nkey Return\nwait 3\nkey RightArrow\nwait 2\nkey Return\nwait 12\n",
			0, Start.Prefs("{ \"currentMission\": 2 }"));

		string[] expected =
		{
			"scene: 3", "line: The blockade is broken and the flotilla is out. Good flying.",
			"briefing page: Operation Silent Trench.", "briefing page: Knock out the listening posts",
			"craft name: Skate", "craft name: Manta", "stat armor: armor ########--", "weapon 2: MISSILES", "weapon 2: BEAM", "ammo 2: 6",
			"wingman name: Vera Lindqvist", "wingman bio: Former dock foreman.", "Loading current mission: 2", "scene: 5",
		};
		Start.InOrder(output, expected);
		GameMaster gm = GameMaster.Instance;
		Assert.Equal(new[] { 1, 1, 1 }, new[] { gm.CurrentShips[0], gm.CurrentLoadouts[0], gm.CurrentWingmanID });
		Assert.Equal(5, Application.loadedLevel);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void OpeningSpeechChoiceOneLeavesToTheMenu()
	{
		// Mission 1 saved: the review is mission 0's, the opening speech; N answers "Not today."
		string output = Start.Play(ToHangar + "wait 4.5\nkey Z\nwait 3\nkey Z\nwait 3\nkey N\nwait 3\nkey Z\nwait 8\n", 0, Start.Prefs("{ \"currentMission\": 1 }"));

		Assert.Contains("line: I will not order anyone to fly this. Are you with us?", output);
		Assert.Contains("line: Then go. The door is behind you.", output);
		// Briefing is refused to a player who left: the flow steps back to the opening mark instead.
		Assert.Contains("log: new state: 0", output);
		Assert.DoesNotContain("briefing page:", output);
		Assert.Equal(2, Application.loadedLevel);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void LockedShipAndFallenWingmanAreRefused_DeclinesStepBack()
	{
		Start.Play(ToHangar + ReviewAndBriefing, 0, Start.Prefs("{ \"currentMission\": 2, \"wingman1alive\": 0 }"));
		Assert.Equal(HangarState.craftSelection, State());

		// Ship 2 (Wraith) is locked: Accept does nothing.
		Start.Press(KeyCode.RightArrow);
		Start.Press(KeyCode.RightArrow);
		Start.Press(KeyCode.Return);
		Assert.False(Shown("loadout selection"));
		Assert.Equal(HangarState.craftSelection, State());

		// Manta, then Decline on the loadout: back to ship selection, loadout 0.
		Start.Press(KeyCode.LeftArrow);
		Start.Press(KeyCode.Return);
		Assert.True(Shown("loadout selection"));
		Start.Press(KeyCode.RightArrow);
		Start.Press(KeyCode.Backspace);
		Assert.False(Shown("loadout selection"));
		Assert.Equal(0, GameMaster.Instance.CurrentLoadouts[0]);
		Assert.True(Object.FindObjectOfType<ShipSelectionRailController>().Active);

		// Accept ship and loadout: wingmen. Decline there: back to craft selection, where the loadout opens again.
		Start.Press(KeyCode.Return);
		Start.Press(KeyCode.Return);
		Assert.Equal(HangarState.wingmanSelection, State());
		Start.Press(KeyCode.Backspace);
		Assert.Equal(HangarState.craftSelection, State());
		Assert.False(Shown("loadout selection"));
		Start.Press(KeyCode.Return);
		Assert.True(Shown("loadout selection"));
		Start.Press(KeyCode.Return);
		Assert.Equal(HangarState.wingmanSelection, State());

		// Wingman 1 has fallen: the cursor reaches him, but Accept does nothing.
		Start.Press(KeyCode.RightArrow);
		Start.Press(KeyCode.Return);
		Assert.Equal(HangarState.wingmanSelection, State());
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void LastLevel_DoorSoundsTheEmergency_WingmenAcceptByThemselves()
	{
		Start.Play(ToHangar + ReviewAndBriefing, 0, Start.Prefs("{ \"currentMission\": 3, \"wingman2alive\": 0 }"));
		// The door to the main room turned the hangar to the emergency ambience.
		Assert.Equal(SceneKit.Asset<HangarAmbience>("Data/HangarAmbience/Emergency").fogColor, RenderSettings.fogColor);
		// The dead wingman is hidden, on the line and on deck.
		Assert.False(Shown("wingman 2"));
		Assert.False(Shown("deck crew 2"));
		Assert.True(Shown("wingman 1"));

		Start.Press(KeyCode.Return);
		Start.Press(KeyCode.Return);
		// Wingman selection is skipped: the living wingmen step out one by one, the player runs once they all have.
		Assert.Equal(HangarState.runway, State());
		Start.Wait(3f);
		foreach (int i in new[] { 0, 1, 3, 4, 5 })
			Assert.True(GameObject.Find("wingman " + i).transform.position.z > 27f, "wingman " + i + " did not leave");

		// The runway's goal trigger: the mission loads, and the stored state stays at runway (fin is never kept).
		Start.Wait(5f);
		Assert.True(GameObject.Find("player").GetComponent<HangarRunner>().Ready);
		Assert.Equal(HangarState.runway, State());
		Start.Wait(7f);
		Assert.Equal(6, Application.loadedLevel);
		Assert.Empty(EngineLoop.Exceptions);
	}
}
