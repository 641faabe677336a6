using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The missions' set pieces (host/Scenes/SetPieces.cs) in the mission scenes the host builds, played through the loop
// from a saved game's Continue. Objectives are reached as a player gets there: targets die to player shots (layer 10),
// the ship touches the waypoint.
public class SetPieceTests : IDisposable
{
	int objective = -1;
	float loaded;
	readonly List<string> log = new List<string>();
	readonly List<(JusticeRayConfig stance, float at)> stances = new List<(JusticeRayConfig, float)>();
	readonly List<Vector3> blasts = new List<Vector3>();

	public SetPieceTests()
	{
		MissionController.ObjectiveUpdate += Assigned;
		JusticeRayFirer.Prepared += Prepared;
		E_DepthChargeProjectile.Exploded += Exploded;
	}

	public void Dispose()
	{
		MissionController.ObjectiveUpdate -= Assigned;
		JusticeRayFirer.Prepared -= Prepared;
		E_DepthChargeProjectile.Exploded -= Exploded;
	}

	void Assigned(int id, MissionObjective o) => objective = id;
	void Prepared(JusticeRayConfig c) => stances.Add((c, Time.time - loaded));
	void Exploded(Vector3 p, ExplosionSize e) => blasts.Add(p);

	// Boots with a save at mission m (and more saved keys) and goes on to it; returns once objective `until` is
	// assigned (-1: the scene is up).
	void Fly(int m, int until = -1, string save = "")
	{
		objective = -1;
		Start.Play("wait 0.1\n", 0, Start.Prefs("{\"currentMission\": " + m + save + "}"));
		EngineLoop.LogHandler = log.Add;
		GameMaster.Instance.ToCurrentMission();
		Start.Until(() => Application.loadedLevel == 3 + m, 10);
		loaded = Time.time;
		Start.Until(() => objective == until, 40);
	}

	static Destructible Unit(string name) => GameObject.Find(name).GetComponent<Destructible>();

	static void Kill(Destructible d) => d.Hit(d.HP + 1, 10);

	// The ship touches the waypoint, then is put back behind the start and under the nets (it never stops and would
	// leave the area).
	static void Reach(string waypoint)
	{
		Transform ship = GameMaster.Instance.players[0].transform;
		ship.position = GameObject.Find(waypoint).transform.position;
		Start.Wait(0.1f);
		ship.position = new Vector3(0, -1000, -3000);
	}

	// sunk: how many drill shafts are sunk before the blockade.
	void ToObjective2OfMission1(string save = "", int sunk = 0)
	{
		Fly(1, 0, save);
		foreach (E_DrillShafter shaft in Object.FindObjectsOfType<E_DrillShafter>().Take(sunk))
			Kill(shaft.target);
		Start.Wait(0.5f);
		Kill(Unit("BLOCKADE GUN A"));
		Kill(Unit("BLOCKADE GUN B"));
		Start.Until(() => objective == 1, 10);
		Start.Wait(2.5f);
		Reach("harbour mouth");
		Start.Until(() => objective == 2, 10);
		Start.Wait(0.5f);
	}

	[Fact]
	public void TheDrillShaftGroupMakesAtLeastFourOfItsShaftsAugers()
	{
		ToObjective2OfMission1();
		var shafts = Object.FindObjectsOfType<E_DrillShafter>();
		var augers = shafts.Where(s => s.target.name == "auger").ToList();
		Assert.Equal(6, shafts.Length);
		Assert.InRange(augers.Count, 4, 6);
		Assert.All(augers, s => Assert.True(s.target.CompareTag("ObjectiveTarget") && s.augerVis.activeSelf && !s.decoyVis.activeSelf));
		Assert.All(shafts.Except(augers), s => Assert.True(s.target.name == "decoy" && !s.target.CompareTag("ObjectiveTarget") && s.decoyVis.activeSelf));
		Assert.Empty(EngineLoop.Exceptions);
	}

	// Shafts sunk before objective 2 take no role: of six with five sunk, the one left is the only auger, and COVER THE
	// FLOTILLA still starts with its own 60 s clock.
	[Fact]
	public void ShaftsSunkBeforeObjective2TakeNoRole_AndTheObjectiveStillStartsWithItsClock()
	{
		ToObjective2OfMission1(sunk: 5);
		var shafts = Object.FindObjectsOfType<E_DrillShafter>();
		Assert.Equal(5, shafts.Count(s => s.target == null));
		Assert.Equal("auger", shafts.Single(s => s.target != null).target.name);
		var texts = Object.FindObjectsOfType<SuperTextMesh>();
		Assert.StartsWith("COVER THE FLOTILLA", texts.Single(t => t.name == "objective").text);
		Assert.StartsWith("00:59", texts.Single(t => t.name == "time").text);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TheSurfaceBomberDropsTelegraphedDepthChargesThatBlowUpUnderWaterAndHurt()
	{
		ToObjective2OfMission1();
		GameObject telegraph = Object.FindObjectOfType<E_DepthCharge>().sonarTelegraph;
		PlayerFlyer ship = GameMaster.Instance.players[0];
		Start.Until(() => telegraph.activeSelf, 20);
		Destructible aim = Object.FindObjectOfType<ESurfaceBomber>().locker.Target;   // the player or a wingman near
		Assert.InRange(Vector3.Distance(telegraph.transform.position, aim.transform.position), 0, 30);   // marks where it aims
		float dropped = Time.time;
		Start.Until(() => !telegraph.activeSelf, 10);
		Assert.Equal(5, Time.time - dropped, 1);
		Start.Until(() => blasts.Count == 1, 10);
		Assert.True(blasts[0].y < 0);
		Start.Until(() => blasts.Count == 2, 15);
		int hp = ship.Me.HP;
		ship.transform.position = blasts[1];   // into the blast
		Start.Wait(0.05f);
		Assert.True(ship.Me.HP < hp);
		Assert.Empty(EngineLoop.Exceptions);
	}

	// After three charges and a 2 s pause it pulls away 2000-3000 off on x and z, then comes back for three more.
	[Fact]
	public void TheSurfaceBomberPullsAwayAfterThreeChargesAndComesBackForMore()
	{
		ToObjective2OfMission1();
		var bomber = Object.FindObjectOfType<ESurfaceBomber>();
		GameObject telegraph = Object.FindObjectOfType<E_DepthCharge>().sonarTelegraph;
		int drops = 0;
		bool shown = false;
		float farthest = 0;
		Start.Until(() =>
		{
			if (telegraph.activeSelf && !shown)
				drops++;
			shown = telegraph.activeSelf;
			Vector3 off = bomber.transform.position - bomber.locker.Target.transform.position;
			if (drops == 3)
				farthest = Mathf.Max(farthest, new Vector2(off.x, off.z).magnitude);
			return drops == 4;
		}, 40);
		Assert.InRange(farthest, 2000, 4300);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void AnAceShotDownStaysDeadOnceTheMissionIsWon()
	{
		ToObjective2OfMission1();
		Destructible ace = Unit("ACE FIGHTER");
		Assert.Equal("Shrike", ace.nickname);
		Kill(ace);
		GameMaster.Instance.NextLevel();   // where a won mission ends
		Assert.False(GameMaster.Instance.Aces[0].Alive);
		Assert.Equal(0, PlayerPrefs.GetInt("ace0alive"));

		ToObjective2OfMission1(", \"ace0alive\": 0");
		Assert.NotNull(GameObject.Find("SURFACE BOMBER"));   // the wave is up, without its ace
		Assert.Null(GameObject.Find("ACE FIGHTER"));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TheBlockadeFallsWhenBothGunsDieOrWhenItsBridgeDies()
	{
		Fly(1, 0);
		Destructible bridge = Unit("BLOCKADE BRIDGE");
		Kill(Unit("BLOCKADE GUN A"));
		Start.Wait(1);
		Assert.DoesNotContain("composite destroyed()", log);
		Kill(Unit("BLOCKADE GUN B"));
		Start.Wait(3);
		Assert.Single(log, "composite destroyed()");
		Assert.True(bridge == null && GameObject.Find("blockade") == null);

		log.Clear();
		Fly(1, 0);
		Kill(Unit("BLOCKADE BRIDGE"));
		Start.Wait(3);
		Assert.Single(log, "composite destroyed()");
		Assert.Contains("Trying to explode", log);   // the bridge's own explosion sequence
		Assert.Null(GameObject.Find("BLOCKADE GUN A"));
		Assert.Null(GameObject.Find("BLOCKADE GUN B"));
		Start.Until(() => objective == 1, 10);   // the guns were objective 0's targets
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TheBlockadeStillFallsWhenItsBridgeIsAlreadyGone()
	{
		Fly(1, 0);
		Object.Destroy(GameObject.Find("BLOCKADE BRIDGE"));
		Start.Wait(0.1f);
		Kill(Unit("BLOCKADE GUN A"));
		Kill(Unit("BLOCKADE GUN B"));
		Start.Wait(3);
		Assert.Single(log, "composite destroyed()");
		Assert.Null(GameObject.Find("blockade"));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TheTrenchGateGoesDownThenUpThenItsWeakLinkSlidesOut()
	{
		Fly(2, 0);
		Transform gate = GameObject.Find("gate").transform, link = GameObject.Find("gate weak link").transform;
		Assert.Equal(-750, gate.localPosition.y, 1);
		Start.Wait(2.5f);
		Reach("net gap");
		Start.Until(() => objective == 1, 10);
		Start.Wait(11);
		Assert.Equal(556, gate.localPosition.y, 1);
		Assert.Equal(0, link.localPosition.z, 1);
		foreach (GameObject t in GameObject.FindGameObjectsWithTag("ObjectiveTarget"))
			Kill(t.GetComponent<Destructible>());
		Start.Until(() => objective == 2, 10);
		Start.Wait(11);
		Assert.Equal(-860, link.localPosition.z, 1);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TheFinalHourCutsceneCutsAtItsCuesAndThenEnds()
	{
		Fly(3);
		var cutscene = Object.FindObjectOfType<FinalHourCutscene>();
		var shots = new List<(int shot, float at)>();
		float ended = -1;
		cutscene.SetToShot += i => shots.Add((i, Time.time - loaded));
		cutscene.Ended += () => ended = Time.time - loaded;
		Transform vxx = GameObject.Find("VXX").transform;
		Start.Wait(34);
		Assert.Equal(new[] { 1, 2, 3, 4 }, shots.Select(s => s.shot));
		Assert.Equal(new[] { 5f, 12f, 19f, 26f }, shots.Select(s => (float)Math.Round(s.at)));
		Assert.InRange(ended, 33, 33.1f);
		Assert.False(cutscene.gameObject.activeSelf);
		float z = vxx.position.z;
		Start.Wait(1);
		Assert.Equal(-40, vxx.position.z - z, 0);   // the VXX comes on once the cutscene has ended
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TheJusticeRayTakesAStanceFiresAndReturnsToNeutral()
	{
		Fly(3);
		var ray = Object.FindObjectOfType<JusticeRayFirer>();
		Assert.Single(stances);
		JusticeRayConfig first = stances[0].stance;
		Assert.NotEqual(JusticeRayConfig.neutral, first);
		Assert.Equal(first == JusticeRayConfig.antiAir, ray.telegraphAA.activeSelf);
		Assert.Equal(first == JusticeRayConfig.antiDepth, ray.telegraphBelow.activeSelf);
		Start.Wait(12);   // 5.5 s to move, 5 s to raise the antennae, then a 3 s burn
		Assert.True(ray.lightOfJustice.enabled);
		Assert.True((first == JusticeRayConfig.antiAir ? ray.deathColAA : ray.deathColDepths).enabled);   // the stance's death volume
		Start.Wait(3);
		Assert.False(ray.lightOfJustice.enabled);
		Start.Until(() => stances.Count == 4, 50);   // then the order repeats
		Assert.Equal(new[] { first, JusticeRayConfig.neutral }, stances.Take(2).Select(s => s.stance));
		Assert.NotEqual(JusticeRayConfig.neutral, stances[2].stance);
		Assert.Equal(JusticeRayConfig.neutral, stances[3].stance);
		Assert.Equal(15.5f, stances[1].at, 0);
		Assert.InRange(stances[2].at - stances[1].at, 20f, 29.1f);   // neutral: 4.5 + 5.5 s of moves, a rest of 10 to 19 s, each wait ending on a frame
		Assert.Equal(15.5f, stances[3].at - stances[2].at, 0);
		Start.Wait(5);   // neutral takes the telegraphs down with its move, 4.5 s in
		Assert.False(ray.telegraphAA.activeSelf || ray.telegraphBelow.activeSelf);
		Assert.Empty(EngineLoop.Exceptions);
	}
}
