using System.Collections.Generic;
using System.Linq;
using FMODUnity;
using UnityEngine;
using static SceneKit;
using static EnemyKinds;

// Each mission's set pieces and enemy kinds, built after MissionScene's layout (whose objects they find by name):
// 1 Harbour Breakout: the blockade (a DestructibleComposite over the two blockade guns, its bridge the critical part,
//   an ExplosionSequence when the bridge goes), the harbour boom gone with objective 1, and objective 2's wave:
//   hover tanks over the shallows, a surface bomber, the ace Shrike, drill shafts (DrillShaftGroup picks at least
//   four augers), a reinforcement request (EnemyRequester).
// 2 Silent Trench: the trench gate (down, up, then its weak link slides out) and the president's yacht making for
//   the open sea (its escape fails the mission).
// 3 The Final Hour: FinalHourController with its opening cutscene and bolt pool, the VXX unit (E_VXXUnit over a
//   DestructibleComposite of the storm engine parts) with its Justice Ray and spray, and the rain that keeps near the player.
// Every mission: WaterCaustics, and the depth charge blast in the VFX pool.
public static class SetPieces
{
	static GameObject bolt, lightning;

	public static void Build(int m)
	{
		ArmDepthChargeBlast(Object.FindObjectOfType<VFXController>());
		SceneKit.Obj("WaterCaustics").Add<WaterCaustics>("mat", new Material { name = "Caustics" },
			"caustics", Enumerable.Range(0, 4).Select(i => SceneKit.Asset<Texture2D>("Data/Art/Textures/Caustic" + i)).ToArray());
		if (m == 1)
			Harbour();
		else if (m == 2)
			Trench();
		else if (m == 3)
			FinalHour();
	}

	static void Harbour()
	{
		// The blockade: both guns are its parts; its bridge, off to the left, takes them all down with it.
		Destructible[] guns = { Find<Destructible>("BLOCKADE GUN A"), Find<Destructible>("BLOCKADE GUN B") };
		GameObject blockade = SceneKit.Obj("blockade", null, new Vector3(-1500, -300, 7500));
		GameObject bridge = SceneKit.Obj("BLOCKADE BRIDGE", blockade.transform);
		bridge.layer = Enemies;
		Box(bridge, new Vector3(60, 40, 60), false);
		Destructible critical = bridge.Add<Destructible>("unitType", UnitType.enemy, "targetType", TargetType.structure, "hp", 8, "pointValue", 300,
			"ignore", Mask(Enemies, EnemyShots, Obstacles, Jammer, Water, NavMesh), "explosionPoints", new[] { Vector3.zero },
			"explosionSize", ExplosionSize.medium, "finalExplosionSize", ExplosionSize.big, "meshParts", new List<MeshPart>(), "meshPartsSlashed", new List<MeshPart>());
		blockade.Add<DestructibleComposite>("parts", guns.Where(g => g != null).ToList(), "criticalPart", critical,
			"explosionPoints", new[] { new Vector3(0, 30, 0), new Vector3(1500, 30, -1500), new Vector3(1500, 30, 1500) },
			"esCriticalPart", Blasts("bridge blasts", blockade.transform.position, ExplosionSize.big, 2, 2));

		SceneKit.Obj("harbour boom", null, new Vector3(0, 0, 15500)).Add<ForceDisableOnObjectiveChange>().objective = 1;

		// Objective 2's wave comes in when it is assigned (SetExistingObjToObjectiveTarget wakes them as targets).
		GameObject shallows = SceneKit.Obj("shallows", null, new Vector3(-1200, -100, 9000));
		shallows.layer = Ground;
		Box(shallows, new Vector3(1600, 100, 8000), false);
		var wave = new List<Destructible>
		{
			HoverTank("HOVER TANK 1", new Vector3(-900, 15, 12000)), HoverTank("HOVER TANK 2", new Vector3(-1500, 15, 9000)),
			HoverTank("HOVER TANK 3", new Vector3(-900, 15, 6000)),
			SurfaceBomber("SURFACE BOMBER", new Vector3(0, 3000, 9000)),
			Ace("ACE FIGHTER", GameMaster.Instance.Aces[0], new Vector3(-2000, -300, 14000)),
		};
		foreach (Destructible d in wave)
			d.gameObject.SetActive(false);
		SceneKit.Obj("wave of objective 2").Add<SetExistingObjToObjectiveTarget>("targets", wave.ToArray(), "objective", 2);

		// Drill shafts along the left side: the group makes at least four of them augers (targets) at objective 2.
		for (int i = 0; i < 6; i++)
		{
			GameObject shaft = SceneKit.Obj("drill shaft " + (i + 1), null, new Vector3(-2500, -600, 4000 + 2000 * i));
			GameObject drill = SceneKit.Obj("drill", shaft.transform);
			drill.layer = Enemies;
			Box(drill, new Vector3(30, 200, 30), false);
			shaft.Add<E_DrillShafter>("target", drill.Add<Destructible>("unitType", UnitType.enemy, "targetType", TargetType.structure,
				"hp", 4, "pointValue", 200, "ignore", Mask(Enemies, EnemyShots, Obstacles, Jammer, Water, NavMesh),
				"explosionPoints", new[] { Vector3.zero }, "explosionSize", ExplosionSize.small, "finalExplosionSize", ExplosionSize.medium,
				"meshParts", new List<MeshPart>(), "meshPartsSlashed", new List<MeshPart>()),
				"decoyVis", SceneKit.Obj("decoy", shaft.transform), "augerVis", SceneKit.Obj("auger", shaft.transform));
		}
		SceneKit.Obj("drill shafts").Add<DrillShaftGroup>("objective", 2);

		Transform inbound = SceneKit.Obj("reinforcements inbound", null, new Vector3(0, -300, 20000)).transform;
		SceneKit.Obj("EnemyRequester").Add<EnemyRequester>("requests", new List<EnemyRequest>
			{ new EnemyRequest(inbound, PooledType.boom_small, EnemyFormation.none, EnemyRequestCriteria.objectiveIndex, 0, 2) });
	}

	static void Trench()
	{
		// The gate stands past the weak link: down at objective 0, up over 10 s at 1, its weak link slides 860 out at 2.
		GameObject gate = SceneKit.Obj("trench gate", null, new Vector3(0, -1200, 21000));
		Transform root = SceneKit.Obj("gate", gate.transform).transform;
		Transform link = SceneKit.Obj("gate weak link", root).transform;
		gate.Add<DesparateTimesGateController>("gateRoot", root, "weakLink", link);

		// The yacht sails from the gate towards the open sea, 275 at most after two minutes; it is gone after about 7 min.
		GameObject yacht = SceneKit.Obj("presidential yacht", null, new Vector3(6000, 30, 22000));
		Box(yacht, new Vector3(40, 20, 80), false);
		yacht.Add<PresYacht>("am", yacht.Add<AutoMove>("lifeTime", 100000f, "maxVel", Vector3.zero, "explodeOnDeath", false));
		Box(SceneKit.Obj("open sea", null, new Vector3(6000, 30, 122000)), new Vector3(2000, 400, 200), true);
	}

	static void FinalHour()
	{
		if (bolt == null)
		{
			bolt = EngineLoop.Prefab(SceneKit.Obj("lightning bolt"));
			MeshRenderer mr = Rend(bolt);
			mr.enabled = false;
			bolt.Add<FinalHourLightning>("mf", bolt.Add<MeshFilter>(), "mr", mr, "audio", bolt.Add<AudioSource>(),
				"meshes", Enumerable.Range(0, 3).Select(i => SceneKit.Asset<Mesh>("Data/Art/Meshes/Bolt" + i)).ToArray());
			lightning = EngineLoop.Prefab(SceneKit.Obj("justice lightning"));
			lightning.Add<LineRenderer>();
		}
		var parts = Find<SetExistingObjToObjectiveTarget>("targets of objective 1");
		// The ship flies on through the 33 s cutscene before it takes input: it starts far enough south to stay inside.
		GameObject.Find("PlayerSpawner").transform.position = new Vector3(0, -300, -22000);

		// The VXX unit rises at sea level above the storm engine and comes on at 40 once the cutscene has ended.
		GameObject vxx = SceneKit.Obj("VXX", null, new Vector3(0, 0, 15000));
		vxx.transform.rotation = Quaternion.Euler(0, 180, 0);
		AutoMove am = vxx.Add<AutoMove>("initVel", new Vector3(0, 0, 40), "lifeTime", 0f, "space", Space.Self, "explodeOnDeath", false);
		am.enabled = false;
		GameObject hull = SceneKit.Obj("VXX hull", vxx.transform);
		var composite = hull.Add<DestructibleComposite>("parts", parts != null ? parts.Targets.ToList() : new List<Destructible>(),
			"destroyOnDestruct", false, "explosionPoints", new[] { new Vector3(0, 60, 0), new Vector3(150, 20, 0), new Vector3(-150, 20, 0) });
		SceneKit.Obj("spray", vxx.transform).Add<VXXSprayFX>("fx", SceneKit.Obj("spray fx", vxx.transform).Add<ParticleSystem>(), "activationHeight", 100f);
		GameObject death = SceneKit.Obj("VXX death volume", vxx.transform);
		death.layer = EnemyShots;
		death.tag = "JusticeRay";
		Box(death, new Vector3(20000, 20000, 20000), true);
		death.SetActive(false);
		JusticeRayFirer ray = JusticeRay(vxx.transform);

		GameObject controller = SceneKit.Obj("FinalHour");
		GameObject cloud = SceneKit.Obj("supercell", controller.transform);
		FinalHourCutscene cutscene = Cutscene(vxx.transform);
		AutoRotate blast = SceneKit.Obj("VXX explosion", vxx.transform).Add<AutoRotate>("rotAngle", new Vector3(0, 90, 0));
		blast.enabled = false;
		vxx.Add<E_VXXUnit>("jRay", ray, "me", composite, "explosionSequence", Blasts("VXX death blasts", vxx.transform.position, ExplosionSize.superstructureBoom, 3, 3),
			"deathCol", death.transform, "am", am, "cutscene", cutscene, "sealevel", 120f, "killMask", Mask(Enemies),
			"explosionAR", blast);
		controller.Add<FinalHourController>("boltPrefab", bolt, "cutscene", cutscene, "partsObjective", parts, "supercel", cloud.transform,
			"rSupercel", Rend(cloud), "vxxAnim", vxx.Add<Animation>());

		SceneKit.Obj("storm rain").Add<KeepWithinRangeOfPlayer>("speed", 3000f, "minY", 0f, "objectiveToAllow", 0);
	}

	// The Justice Ray on the VXX: a cannon of five parts that moves between three stances, its telegraphs, the death
	// volumes above and below (tagged JusticeRay, 5 damage), its light, halo and lightning, and its own hull (40 HP).
	static JusticeRayFirer JusticeRay(Transform vxx)
	{
		GameObject go = SceneKit.Obj("justice ray", vxx, new Vector3(0, 200, 0));
		Transform root = SceneKit.Obj("jr root", go.transform).transform;
		Transform[] stages = new[] { "jr", "jr1", "jr2", "jr firer" }.Select(n => SceneKit.Obj(n, root).transform).ToArray();
		GameObject body = SceneKit.Obj("JUSTICE RAY", go.transform);
		body.layer = Enemies;
		Box(body, new Vector3(80, 200, 80), false);
		Destructible d = body.Add<Destructible>("unitType", UnitType.enemy, "targetType", TargetType.structure, "hp", 40, "pointValue", 1000,
			"ignore", Mask(Enemies, EnemyShots, Obstacles, Jammer, Water, NavMesh), "explosionPoints", new[] { Vector3.zero },
			"explosionSize", ExplosionSize.big, "finalExplosionSize", ExplosionSize.superstructureBoom, "destroyOnDestruct", false,
			"meshParts", new List<MeshPart>(), "meshPartsSlashed", new List<MeshPart>());
		Transform halo = SceneKit.Obj("light of justice halo", go.transform, new Vector3(0, 300, 0)).transform;
		return go.Add<JusticeRayFirer>("jr", stages[0], "jr1", stages[1], "jr2", stages[2], "jrFirer", stages[3], "jrRoot", root,
			"jrNeutral", Stance(0, 0), "jrAntiAir", Stance(60, 150), "jrAntiDepth", Stance(60, -150),
			"antennae", new[] { -40, 40 }.Select(x => SceneKit.Obj("antenna", go.transform, new Vector3(x, 100, 0)).transform).ToArray(),
			"telegraphAA", SceneKit.Obj("telegraph anti-air", go.transform), "telegraphBelow", SceneKit.Obj("telegraph below", go.transform),
			"deathColAA", DeathVolume(go, "justice ray above", 5000), "deathColDepths", DeathVolume(go, "justice ray below", -5000),
			"lightOfJustice", go.Add<Light>(), "awooga", go.Add<AudioSource>(),
			"fAwooga", SceneKit.Obj("awooga", go.transform).Add<StudioEventEmitter>("Event", "event:/SFX/Awooga"),
			"fRayFired", SceneKit.Obj("ray fired", go.transform).Add<StudioEventEmitter>("Event", "event:/SFX/JusticeRay"),
			"prefabJusticeLightning", lightning, "lightOfJusticeHalo", halo, "justiceRay", d, "lightningNoise", 50f,
			"lightningMaterial", new Material { name = "Lightning" });
	}

	static JusticeRayPosition Stance(float step, float root)
	{
		return new JusticeRayPosition { jr = new Vector3(0, step, 0), jr1 = new Vector3(0, 2 * step, 0), jr2 = new Vector3(0, 3 * step, 0),
			jrFirer = new Vector3(0, 4 * step, 0), jrRoot = new Vector3(0, root, 0) };
	}

	static Collider DeathVolume(GameObject parent, string name, float y)
	{
		GameObject go = SceneKit.Obj(name, parent.transform, new Vector3(0, y, 0));
		go.layer = EnemyShots;
		go.tag = "JusticeRay";
		BoxCollider box = Box(go, new Vector3(3000, 10000, 3000), true);
		box.enabled = false;
		return box;
	}

	// The opening shots, each from an angle (towards the VXX or along the angle), cut at its cue; 33 s in all.
	static FinalHourCutscene Cutscene(Transform vxx)
	{
		GameObject go = SceneKit.Obj("cutscene");
		GameObject cam = SceneKit.Obj("cutscene camera", go.transform);
		cam.Add<Camera>();
		var shots = new[]
		{
			Shot(go, new Vector3(0, 400, 9000), vxx, 0, new Vector3(0, 0, 100)),
			Shot(go, new Vector3(1500, 200, 14000), vxx, 5, new Vector3(0, 20, 0)),
			Shot(go, new Vector3(0, 3000, 12000), null, 12, new Vector3(0, 0, 50)),
			Shot(go, new Vector3(-800, 50, 16000), vxx, 19, Vector3.zero),
			Shot(go, new Vector3(0, -200, 8000), vxx, 26, new Vector3(0, 0, 200)),
		};
		return go.Add<FinalHourCutscene>("cam", cam.transform, "shots", shots, "camCheckMask", Mask(Ground), "endTime", 33f);
	}

	static CutsceneShot Shot(GameObject cutscene, Vector3 pos, Transform focus, float cue, Vector3 motion)
	{
		Transform angle = SceneKit.Obj("shot " + cue, cutscene.transform, pos).transform;
		angle.rotation = Quaternion.Euler(30, 0, 0);
		return new CutsceneShot { angle = angle, focus = focus, cue = cue, localMotion = motion };
	}

	// An ExplosionSequence of `rings` rings of `per` points around pos.
	static ExplosionSequence Blasts(string name, Vector3 pos, ExplosionSize size, int rings, int per)
	{
		GameObject go = SceneKit.Obj(name, null, pos);
		var elements = Enumerable.Range(0, rings).Select(r => new ExplosionSequenceElement { size = size,
			points = Enumerable.Range(0, per).Select(i => SceneKit.Obj("blast " + r + "." + i, go.transform,
				Quaternion.Euler(0, 360f * i / per, 0) * new Vector3(0, 20 * r, 50 * (r + 1))).transform).ToArray() }).ToArray();
		return go.Add<ExplosionSequence>("explosionSize", size, "explosionPoints", elements);
	}

	static T Find<T>(string name) where T : Component
	{
		GameObject go = GameObject.Find(name);
		return go != null ? go.GetComponent<T>() : null;
	}
}
