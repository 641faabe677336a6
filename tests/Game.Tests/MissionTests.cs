using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using FMOD.Studio;
using FMODUnity;
using UnityEngine;
using Xunit;

// Missions flown from the boot: a save at mission m, then GameMaster.ToCurrentMission (what the hangar's sortie
// calls); scene 3 + m loads at about 6 s of script time and the first objective (and the controls) come 5 s later.
public class MissionTests : IDisposable
{
	// Ten presses of Fire1 a little over the cannon's 0.15 s barrel wait apart.
	static readonly string Volley = string.Concat(Enumerable.Repeat("key Z\nwait 0.2\n", 10));

	readonly string prefs = Path.GetTempFileName();
	StringWriter output;
	TextScreen screen;

	// Boots with the save, calls the sortie, then plays the script.
	string Sortie(int mission, string script, Action<GameMaster> setup = null)
	{
		File.WriteAllText(prefs, "{ \"currentMission\": " + mission + " }");
		output = new StringWriter();
		EngineLoop.Reset();
		EngineLoop.PrefsFile = prefs;
		screen = new TextScreen(output, true);
		Scenes.Install(screen);
		EngineLoop.LoadScene(0);
		EngineLoop.Step(Program.FrameTime);
		setup?.Invoke(GameMaster.Instance);
		GameMaster.Instance.ToCurrentMission();
		return Play(script);
	}

	// Goes on with the same game.
	string Play(string script)
	{
		new KeyScript(screen).Run(new StringReader(script));
		return output.ToString();
	}

	public void Dispose()
	{
		EngineLoop.Reset();
		File.Delete(prefs);
	}

	static Mission Mission => UnityEngine.Object.FindObjectOfType<MissionController>().CurrentMission;

	[Fact]
	public void FiringAtABlockadeGunSinksItForPoints_AndAnEmptyLauncherFiresNothing()
	{
		string output = Sortie(1, "wait 11.2\n" + Volley + "wait 1\n" + string.Concat(Enumerable.Repeat("key X\nwait 0.6\n", 25)));

		foreach (string hud in new[] { "objective: DESTROY THE BLOCKADE SHIPS", "weapon 1: CANNON", "ammo 1: 900", "weapon 2: MISSILES", "ammo 2: 24", "hp: 100% / _status: optimal" })
			Assert.Contains(hud, output);
		Start.InOrder(output, "scene: 4", "intro mission: Harbour Breakout", "target: BLOCKADE GUN A", "hit status: HIT", "score: 0000100", "target: BLOCKADE GUN B", "ammo 2: 1", "ammo 2: 0");
		Assert.Contains("hit status: SUNK", output);
		Assert.Matches(@"target distance: \d+m", output);
		Assert.Matches(@"speed: \d+KN", output);
		Assert.Matches(@"altitude: \d+M", output);
		Assert.Matches(@"time: 04:\d\d\.\d\d", output);
		Assert.Null(GameObject.Find("BLOCKADE GUN A"));
		// Ten shots (two rounds each); the kill and the hits asked the pool for explosions.
		Assert.Contains("ammo 1: 890", output);
		Assert.Contains(EngineLoop.AllObjects, g => g.name == "boom_mid(Clone)" && g.activeSelf);
		// The 25th press of Fire2 found the launcher empty: 24 missiles, no more.
		Assert.Equal(24, EngineLoop.AllObjects.Count(g => g.name == "missile(Clone)"));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void WinningHarbourBreakout_RanksIt_SavesMission2_LevelsTheWingman_AndOpensTheHangar()
	{
		// Sink both guns; fly on to the harbour mouth; U-turn right onto the harbour guns; circle until the clock ends.
		// The harbour guns' 100 points each bring the score's chatter at 40% of the goal.
		string output = Sortie(1, "wait 11.2\n" + Volley + Volley + Volley + "wait 14\nhold D 2.8\n"
			+ string.Concat(Enumerable.Repeat(Volley, 7)) + "hold D 50\nwait 30\n");

		Start.InOrder(output, "objective: DESTROY THE BLOCKADE SHIPS", "Objective Ranking:", "objective: COMPLETE",
			"objective: REACH THE HARBOUR MOUTH", "arrived at waypoint", "objective: COMPLETE", "score goal: GOAL: 300",
			"objective: COVER THE FLOTILLA: SCORE POINTS", "radio line: Their line is buckling.",
			"wingman radio speaker: A.W.A.C.S Zenith", "wingman radio line: We're running out of time!",
			"Timed out", "objective: COMPLETE", "Ranking:", "Next Level...", "scene: 3");
		// The mission's rank is the ceiling of the objectives' average rank, and the wingman earns (rank + 5) * 2 XP from it.
		int[] ranks = Regex.Matches(output, @"Objective Ranking: (\w)").Select(m => (int)Enum.Parse<Ranking>(m.Groups[1].Value)).ToArray();
		Ranking rank = Enum.Parse<Ranking>(Regex.Match(output, @"log: Ranking: (\w)").Groups[1].Value);
		Assert.Equal(3, ranks.Length);
		Assert.Equal((int)Math.Ceiling(ranks.Sum() / 3.0), (int)rank);
		GameMaster gm = GameMaster.Instance;
		Assert.Equal(2, gm.CurrentMissionIndex);
		Assert.Equal(((int)rank + 5) * 2, gm.Squadron[0].XP);
		Assert.Equal(2, PlayerPrefs.GetInt("currentMission"));
		Assert.Contains("\"currentMission\": 2", File.ReadAllText(prefs));
		Assert.True(gm.PostActionReviewQueued);
		Assert.Equal(3, Application.loadedLevel);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void MissilesLeaveAlongTheShipsHeading_AndTheMantaTakesShellDamage()
	{
		// The Manta at z 8500 heading south: gun A stands 2500 ahead, gun B 500 behind (and fires on it).
		Sortie(1, "wait 11.2\n", gm => gm.SetShip(1));
		Destructible me = GameMaster.Instance.players[0].GetComponent<Destructible>();
		me.transform.SetPositionAndRotation(new Vector3(0, -300, 8500), Quaternion.Euler(0, 180, 0));
		string output = Play("key X\nwait 3\n");

		Assert.Contains("Target acquired: BLOCKADE GUN A", output);
		Assert.DoesNotContain("Target acquired: BLOCKADE GUN B", output);
		Assert.InRange(me.HP, 1, 99);
	}

	[Fact]
	public void TheEngineToneEasesToTheThrottlesPitchUnderwater()
	{
		// Mission 1 starts underwater; 5 s in, the pitch has come close to (throttle * 0.75 + 0.25) * 50.
		Sortie(1, "wait 11.2\n");
		PlayerFlyer ship = GameMaster.Instance.players[0];
		StudioEventEmitter engine = ship.GetComponentsInChildren<StudioEventEmitter>().First(e => e.name == "engine");
		object state = typeof(EventInstance).GetField("state", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(engine.EventInstance);
		float target = (ship.GetComponent<SixDOFFlyer>().Throttle * 0.75f + 0.25f) * 50;

		Assert.True(engine.IsPlaying());
		Assert.InRange((float)state.GetType().GetField("Pitch").GetValue(state), target * 0.9f, target);
	}

	// Each way of losing shows its reason on the failure panel (none for a blown cover), and the decision picked
	// there (Retry, Next, Hangar, Main menu from the top; Down moves) is carried out by GameMaster. The wingman
	// falls first: a failed mission left by any of them does not keep him marked for death. Before the death
	// case, the panel is switched off and on again.
	[Theory]
	[InlineData("death", 1, "hold R 0.5\nwait 9\n", "Cause of failure: death.", "", 4)]
	[InlineData("cover", 2, "wait 6\n", null, "key DownArrow\nwait 0.5\nkey DownArrow\nwait 0.5\nkey DownArrow\nwait 0.5\n", 2)]
	[InlineData("ammo", 1, "hold D 1.4\nhold Z 1.5\nwait 1.5\nhold Z 1.5\nwait 1.5\nhold Z 1.5\nwait 1.5\nhold Z 1.5\nwait 1\n", "Cause of failure: out of ammo. Prepare better next time.", "key DownArrow\nwait 0.5\nkey DownArrow\nwait 0.5\n", 3)]
	public void LosingShowsTheReasonAndTheDecisionIsCarriedOut(string cause, int mission, string script, string reason, string pick, int scene)
	{
		// Out of ammo: the Wraith (laser 60, missiles 16) empties both weapons, facing away from the targets.
		Action<GameMaster> wraith = gm => gm.SetShip(2);
		Action<GameMaster> offAndOn = gm => { GameObject panel = GameObject.Find("PostMission"); panel.SetActive(false); panel.SetActive(true); };
		if (cause == "ammo")
			script += string.Concat(Enumerable.Repeat("key X\nwait 0.6\n", 16));
		Sortie(mission, "wait 11.2\n", cause == "ammo" ? wraith : cause == "death" ? offAndOn : null);
		UnityEngine.Object.FindObjectsOfType<PilotFlyer>().Single(p => p.GetPilot == GameMaster.Instance.CurrentWingman).GetComponent<Destructible>().Hit(1000);
		string output = Play(script + "wait 2\n");

		Assert.Contains("FailLabel: MISSION FAILED", output);
		Assert.Equal(mission, GameMaster.Instance.CurrentMissionIndex);
		if (reason != null)
			Assert.Contains("FailureReason: " + reason, output);
		else
			Assert.DoesNotContain("FailureReason:", output);
		Assert.DoesNotContain("objective: COMPLETE", output);

		output = Play(pick + "key Return\nwait 8\n");
		string after = output.Substring(output.LastIndexOf("FailLabel: MISSION FAILED"));
		Assert.Contains("scene: " + scene, after);
		Assert.Equal(scene, Application.loadedLevel);
		Assert.Equal(mission, GameMaster.Instance.CurrentMissionIndex);
		Assert.False(GameMaster.Instance.WingmanDeadInAnyWay(GameMaster.Instance.CurrentWingmanID));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void ReachingTheWaypointWithinTwoSecondsOfItsObjectiveIsIgnored()
	{
		bool assigned = false;
		MissionController.ObjectiveAssigner heard = (id, o) => assigned |= id == 1;
		MissionController.ObjectiveUpdate += heard;
		try
		{
			Sortie(1, "wait 11.2\n" + Volley + Volley);
			for (int i = 0; i < 400 && !assigned; i++)
				Play("wait 0.02\n");
			Assert.True(assigned);
			Transform ship = GameMaster.Instance.players[0].transform;
			Vector3 goal = GameObject.Find("harbour mouth").transform.position;

			// Objective 1 came just now: touching the waypoint does not count.
			ship.position = goal - ship.forward * 10;
			Play("wait 0.5\n");
			Assert.Equal(1, Mission.CurrentObjectiveID);

			// Out, and in again once two seconds have passed.
			ship.position = goal - ship.forward * 3000;
			Play("wait 2\n");
			ship.position = goal - ship.forward * 10;
			string output = Play("wait 1\n");
			Assert.Equal(2, Regex.Matches(output, "arrived at waypoint").Count);
			Assert.Equal(2, Mission.CurrentObjectiveID);
		}
		finally
		{
			MissionController.ObjectiveUpdate -= heard;
		}
	}

	[Fact]
	public void RoundsFlyingThroughAListeningPostsZoneLeaveThePostWhole()
	{
		// Mission 2: the ship 800 to the side of listening post A and 3000 short of it fires a volley past it,
		// through its 1000 listening zone.
		Sortie(2, "wait 11.2\n");
		Destructible post = GameObject.Find("LISTENING POST A").GetComponent<Destructible>();
		GameMaster.Instance.players[0].transform.SetPositionAndRotation(post.transform.position + new Vector3(800, 0, -3000), Quaternion.identity);
		string output = Play(Volley);

		Assert.Contains("ammo 1: 890", output);
		Assert.Equal(12, post.HP);
	}

	[Fact]
	public void BlowingCoverInAnOptionalStealthObjectiveAdvancesItOnce()
	{
		// Mission 2: under the net to its gap (objective 0, stealth required), then on into listening post A's
		// zone (objective 1, stealth_optional with optional stealth): a blown cover schedules two advances; the
		// 2 s guard drops one.
		Sortie(2, "wait 15\n");
		Transform ship = GameMaster.Instance.players[0].transform;
		ship.position = GameObject.Find("net gap").transform.position - Vector3.forward * 600;
		string output = Play("wait 14\n");

		Assert.Equal(2, Mission.CurrentObjectiveID);
		Start.InOrder(output, "touched waypoint", "objective: COMPLETE", "log: Blown cover", "radio line: Cover blown!");
		string after = output.Substring(output.IndexOf("log: Blown cover"));
		Assert.Equal(2, Regex.Matches(after, "advancing mission").Count);
		Assert.Single(Regex.Matches(after, "Objective Ranking"));
		Assert.DoesNotContain("FailLabel", output);
	}

	[Fact]
	public void SinkingTheOnlyLockedUnitTakesDownTheLineToIt_AndLeavesLockRange()
	{
		// The ship 2000 east of blockade gun B, heading west at it: C locks it, nothing else lies in the cone.
		Sortie(1, "wait 11.2\n");
		GameMaster.Instance.players[0].transform.SetPositionAndRotation(new Vector3(2000, -300, 9000), Quaternion.Euler(0, -90, 0));
		IndicatorVisualizer lockOn = GameMaster.Instance.players[0].Visualizer;
		Play("key C\nwait 0.1\n");
		Assert.True(lockOn.lineToTarget.enabled);
		var heard = new List<bool>();
		lockOn.enteredExitedRange += heard.Add;
		string output = Play(Volley);

		Start.InOrder(output, "target: BLOCKADE GUN B", "hit status: SUNK");
		Assert.Equal(new[] { false }, heard);
		Assert.False(lockOn.lineToTarget.enabled);
	}

	// A gun's EnemyLocker, given a target as NPCManager gives a unit's, tells each time the target comes ahead within
	// its 1000 range: again after the target left that range, and at once for a new target.
	[Fact]
	public void AnEnemyLockerTellsItsActiveLockAgain_AfterTheTargetLeftRange_AndForANewTarget()
	{
		Sortie(1, "wait 11.2\n");
		Destructible gun = GameObject.Find("BLOCKADE GUN A").GetComponent<Destructible>(), ship = GameMaster.Instance.players[0].Me;
		Destructible wingman = UnityEngine.Object.FindObjectsOfType<PilotFlyer>().Single(p => p.Me.unitType == UnitType.allies).Me;
		EnemyLocker locker = gun.GetComponent<EnemyLocker>();
		var heard = new List<Destructible>();
		EnemyLocker.EnemyLock listen = (unit, to) => { if (unit == gun) heard.Add(to); };
		EnemyLocker.EnemyLockedOn += listen;
		try
		{
			Vector3 ahead = gun.transform.position + Vector3.forward * 500;
			ship.transform.position = ahead;
			locker.SetTarget(ship);
			Play("wait 0.1\n");
			ship.transform.position = ahead + Vector3.forward * 1000;
			Play("wait 0.1\n");
			ship.transform.position = ahead;
			Play("wait 0.1\n");
			wingman.transform.position = ahead + Vector3.right * 100;
			locker.SetTarget(wingman);
			Play("wait 0.1\n");

			Assert.Equal(new[] { ship, null, ship, wingman }, heard);
			Assert.Same(wingman, locker.ActiveTarget);
		}
		finally
		{
			EnemyLocker.EnemyLockedOn -= listen;
		}
	}
}
