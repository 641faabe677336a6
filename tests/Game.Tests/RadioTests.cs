using System;
using System.Linq;
using System.Reflection;
using Fleece;
using UnityEngine;
using Xunit;

public class RadioTests
{
	// Main menu → Level select → Harbour Breakout (ends at ~20 s): scene 4 loads at ~26 s, the HUD shows at ~31 s,
	// objective 0 is set at ~32.5 s.
	const string ToHarbour = "wait 18.5\nkey DownArrow\nwait 0.5\nkey Return\nwait 1\nkey Return\n";

	// Mission 1's first conversation, 2 s after objective 0: AWACS, then Anders asks; Y takes the first answer.
	[Fact]
	public void ConversationRunsFromItsObjectiveToItsLastLine()
	{
		string screen = Start.Play(ToHarbour + "wait 19.5\nkey Y\nwait 5\n");

		Start.InOrder(screen, "objective: DESTROY THE BLOCKADE SHIPS", "radio speaker: A.W.A.C.S Zenith",
			"radio line: All wings, blockade ahead. Weapons free.", "radio speaker: Admiral Anders",
			"radio line: Aries, two guns hold the channel. Can you take them before the flotilla moves?",
			"radio button Y: [Y] assent", "radio line: Good. The flotilla waits for your signal.");
		Assert.DoesNotContain("I'll draw their fire", screen);
		Assert.False(Radio("radio").Displaying);
	}

	// A wingman may remark only after the first objective update, 5 s after the latest one, and while alive.
	[Fact]
	public void AllowedToTryWaitsForTheObjectiveAndAWingmanAlive()
	{
		Start.Play(ToHarbour + "wait 7\n");
		var cm = UnityEngine.Object.FindObjectOfType<ConversationManager>();
		Func<bool> allowed = () => (bool)typeof(ConversationManager).GetMethod("allowedToTry", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(cm, new object[] { 0 });

		Assert.False(allowed());
		Start.Wait(6.5f);
		Assert.Equal(0, (int)typeof(ConversationManager).GetField("currentObjectiveID", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(cm));
		Assert.False(allowed());
		Start.Wait(5);
		Assert.True(allowed());
		UnityEngine.Object.FindObjectOfType<PilotFlyer>().Me.Hit(1000);
		Start.Wait(0.1f);
		Assert.False(allowed());
	}

	// Plot lines reach the HUD radio, a wingman's lines only that wingman's radio; a dead wingman's radio only says its
	// own last words (as "......", no name); a failed mission starts no line.
	[Fact]
	public void RadiosHearOnlyTheirOwnChatter()
	{
		Start.Play(ToHarbour + "wait 11.5\n");   // the HUD is up, objective 0 not yet set
		DialogueController hud = Radio("radio"), virgo = Radio("wingman radio");
		Assert.Equal(0, virgo.wingmanToListenFor);
		Pilot[] squadron = GameMaster.Instance.Squadron;

		Raise(typeof(ConversationManager), "ArrivedAtPlot", new Jumper { id = 40101 }, false, 1, false);
		Raise(typeof(ConversationManager), "WingmanStinger", WingmanStingerType.assist, squadron[1]);
		Assert.False(hud.Displaying || virgo.Displaying);

		Raise(typeof(ConversationManager), "ArrivedAtPlot", new Jumper { id = 40100 }, true, -1, false);
		Assert.True(hud.Displaying);
		Assert.False(virgo.Displaying);
		Raise(typeof(ConversationManager), "ArrivedAtPlot", new Jumper { id = 40101 }, false, 0, false);
		Assert.True(virgo.Displaying);
		Assert.Equal("Virgo", virgo.speaker.text);
		Assert.Equal("All wings, blockade ahead. Weapons free.", hud.line.text);
		Start.Wait(4.5f);
		Assert.False(virgo.Displaying);

		UnityEngine.Object.FindObjectOfType<PilotFlyer>().Me.Hit(1000);
		Assert.True(virgo.Displaying);
		Assert.Equal("......", virgo.line.text);
		Assert.Equal("", virgo.speaker.text);
		Start.Wait(4.5f);
		Raise(typeof(ConversationManager), "WingmanStinger", WingmanStingerType.assist, squadron[0]);
		Raise(typeof(ConversationManager), "ArrivedAtPlot", new Jumper { id = 40112 }, false, -1, false);   // low time, to any wingman
		Assert.False(virgo.Displaying);

		Raise(typeof(MissionController), "MissionComplete", false);
		string said = hud.line.text;
		Raise(typeof(ConversationManager), "ArrivedAtPlot", new Jumper { id = 40102 }, true, -1, true);
		Assert.Equal(said, hud.line.text);
	}

	// An unanswered choice takes its second answer after 4 s, and the choice lines and indicator go.
	[Fact]
	public void UnansweredChoiceTakesTheDefault()
	{
		string screen = Start.Play(ToHarbour + "wait 25\n");

		Start.InOrder(screen, "radio line: Aries, two guns hold the channel.", "radio speaker: Virgo", "radio line: I'll draw their fire, Aries. Go!");
		Assert.DoesNotContain("The flotilla waits", screen);
		DialogueController hud = Radio("radio");
		Assert.DoesNotContain(hud.choiceLines, c => c.gameObject.activeSelf);
		Assert.False(hud.readyToMakeChoiceIndic.activeSelf);
	}

	// A radio without the serialized jumper and the choice indicator (both optional) starts and shows the lines it is given.
	[Fact]
	public void RadioWithoutItsOptionalPartsStartsAndShowsALine()
	{
		Start.Play(ToHarbour + "wait 11.5\n");
		DialogueController hud = Radio("radio");
		hud.jumper = null;
		hud.readyToMakeChoiceIndic = null;
		DialogueController copy = UnityEngine.Object.Instantiate(hud.gameObject).GetComponent<DialogueController>();
		Start.Wait(0.1f);

		Raise(typeof(ConversationManager), "ArrivedAtPlot", new Jumper { id = 40100 }, true, -1, false);
		Assert.True(hud.Displaying && copy.Displaying);
		Assert.Empty(EngineLoop.Exceptions);
	}

	// Without objective chatter a blown cover and a Justice Ray stance say nothing; without a wingman (id -1) a kill, a
	// hit to low health and a downed ace start no stinger.
	[Fact]
	public void NoObjectiveChatterOrNoWingmanSaysNothing()
	{
		Start.Play(ToHarbour + "wait 21\n");   // objective 0 came 8.5 s ago
		UnityEngine.Object.FindObjectOfType<MissionController>().CurrentMission.Chatter.objectiveChatter = null;
		Raise(typeof(PlayerFlyer), "CoverBlown", 0);
		Raise(typeof(JusticeRayFirer), "Prepared", JusticeRayConfig.antiAir);

		GameMaster.Instance.SetCurrentWingman(-1);
		GameObject.Find("BLOCKADE GUN A").GetComponent<Destructible>().Hit(1000, 10);
		GameMaster.Instance.players[0].GetComponent<Destructible>().Hit(80);
		Raise(typeof(PilotFlyer), "PilotKilled", GameMaster.Instance.Aces[0]);
		Assert.False(Radio("wingman radio").Displaying);
		Assert.Empty(EngineLoop.Exceptions);
	}

	static DialogueController Radio(string name)
	{
		return UnityEngine.Object.FindObjectsOfType<DialogueController>().Single(d => d.name == name);
	}

	// Raises a static event of the game as its class would.
	static void Raise(Type type, string name, params object[] args)
	{
		var handlers = (Delegate)type.GetField(name, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
		handlers?.DynamicInvoke(args);
	}
}
