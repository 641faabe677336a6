/*
 * Builds one mission scene entirely from code at load time. The parameterless Build turns the
 * loaded scene's index into a mission number, fetches that Mission from GameMaster and hands both
 * to the overload. The overload creates the controllers, the effects pool, the sea, the navigation
 * grid, the lighting and the intro titles, then this mission's units, set pieces and radio.
 * Prefabs for projectiles, effects, the ships and the HUD are made once and kept in static fields,
 * so later scene loads reuse them. Layout places units by mission number, and only for missions 1
 * to 3.
 */
using System.Collections.Generic;
using System.Linq;
using Kino;
using UnityEngine;
using static SceneKit;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;

// Scenes 3 + m, mission m: the MissionController with GameMaster's mission m, the PlayerSpawner with the player ship,
// wingman and HUD prefabs, NPCManager, VFX pools, the navigation grid, the sea (water trigger on layer 28 above a
// seabed on layer 9), the ambience, the intro titles and the mission's layout (turrets, waypoint, sonar nets),
// then the mission's set pieces (SetPieces) and radio (RadioScene).
// The player starts at (0, -300, 0) heading +z; the ship never stops, so everything lies ahead along +z.
public static class MissionScene
{
	/// <summary>
	/// Static, so they outlive the scene: MakePrefabs fills them on the first build and every later
	/// build reuses them. The shooters of the player, wingman and turrets read round, shell and
	/// missile, so those must be set before any of these are built.
	/// </summary>
	static GameObject playerPrefab, wingmanPrefab, uiPrefab, round, shell, missile, sparks;
	/// <summary>
	/// One PoolClass per effect type, each wrapping a prefab that carries a ParticleSystem and an
	/// AudioSource; handed to VFXController.
	/// </summary>
	static PoolClass[] pools;

	public static void Build()
	{
		// m counts scenes past BootScene.Hangar, so the scene right after the hangar is mission 1.
		// The same number picks the layout, set pieces and radio.
		int m = Application.loadedLevel - BootScene.Hangar;
		Build(GameMaster.Instance.GetMission(m), m);
	}

	// Builds mission m's scene with that Mission (also usable for another scene holding a mission).
	public static void Build(Mission mission, int m)
	{
		// Only playerPrefab is checked. MakePrefabs sets it after the sparks, projectiles and
		// pools, so a non-null value means those are ready too.
		if (playerPrefab == null)
			MakePrefabs();

		// The MissionController receives the Mission object itself; the number m is used only by
		// the layout, set-piece and radio builders below.
		SceneKit.Obj("MissionController").Add<MissionController>("mission", mission);
		// First, so the HUD exists (and hears Destructible.Spawned) before the enemies start.
		SceneKit.Obj("PlayerSpawner", null, new Vector3(0, -300, 0)).Add<PlayerSpawner>(
			"playerPrefab", playerPrefab, "wingmanPrefab", wingmanPrefab, "uiPrefab", uiPrefab, "spawnPoints", new Transform[0]);
		SceneKit.Obj("NPCManager").Add<NPCManager>();

		GameObject vfx = SceneKit.Obj("VFX");
		// Pooler and VFXController share one object; VFXController gets the pooled effect prefabs,
		// the sparks prefab and the event paths for explosions and splashes.
		vfx.Add<Pooler>();
		vfx.Add<VFXController>("pooledTypes", pools, "sparks", sparks, "aExplosion", "event:/SFX/Explosion", "aSplash", "event:/SFX/Splash");

		// The sea and the navigation grid are identical for every mission.
		Sea();
		NavGrid();

		GameObject vibe = SceneKit.Obj("Vibe");
		// An empty waterVolumes array is passed, so VibeSetter gets no post-processing volumes
		// from this builder.
		vibe.Add<VibeSetter>("volLight", vibe.Add<HxVolumetricLight>(), "mainLight", SceneKit.Obj("Sun", vibe.transform).Add<Light>(),
			"indicatorsMat", new Material { name = "Indicators" }, "waterVolumes", new PostProcessVolume[0]);

		GameObject intro = SceneKit.Obj("LevelIntro");
		GameObject introRoot = SceneKit.Obj("intro", intro.transform);
		// The four intro texts sit under one child root, which LevelIntroUI also receives as root.
		intro.Add<LevelIntroUI>("root", introRoot, "heading", Stm(introRoot.transform, "intro heading"),
			"missionName", Stm(introRoot.transform, "intro mission"), "desc", Stm(introRoot.transform, "intro description"),
			"location", Stm(introRoot.transform, "intro location"));

		// Mission-specific content comes last, in this order: layout, then set pieces, then radio,
		// all keyed by m.
		Layout(m);
		SetPieces.Build(m);
		RadioScene.Build(m);
	}

	// What each mission holds along the player's way (+z), matching its objectives in src/Data/Missions.
	static void Layout(int m)
	{
		// Only 1, 2 and 3 have layouts. Any other m gets no turrets or triggers from here, only
		// the fixed parts and whatever SetPieces and RadioScene add.
		switch (m)
		{
			case 1:
				// Destroy the blockade guns; reach the harbour mouth; score on the harbour guns on the way back
				// (they stand 1450 to the right, where a right-hand U-turn after the waypoint leads).
				Turret("BLOCKADE GUN A", new Vector3(0, -300, 6000), true);
				// Both blockade guns are tagged as targets from the start and sit on the player's
				// line x = 0, y = -300, at 6000 and 9000 ahead.
				Turret("BLOCKADE GUN B", new Vector3(0, -300, 9000), true);
				// A 1000 x 1000 x 400 box centred at z = 16000 spans z 15800 to 16200 across the
				// player's line.
				Trigger("harbour mouth", new Vector3(0, -300, 16000), new Vector3(1000, 1000, 400), "GoalWaypoint");
				// Non-target guns at x = 1450: i = 0..3 gives z = 13000, 10500, 8000 and 5500,
				// lined up back toward the start.
				for (int i = 0; i < 4; i++)
					Turret("HARBOUR GUN " + (i + 1), new Vector3(1450, -300, 13000 - 2500 * i), false);
				break;
			case 2:
				// Pass under the sonar net (its top at y = -100, its bottom at -700) to the waypoint; then the
				// listening posts and the gate's weak link become targets.
				GameObject net = Trigger("sonar net", new Vector3(0, -400, 6000), new Vector3(4000, 600, 200), "StealthDetect");
				// The player starts at y = -300, inside the net's span, so reaching this waypoint
				// at y = -1200 means diving below -700. The net is 4000 wide, covering x -2000 to
				// 2000.
				Trigger("net gap", new Vector3(0, -1200, 9500), new Vector3(1000, 1000, 400), "GoalWaypoint");
				// The net's transform is paired with objective index 1, the same index under which
				// the listening posts below become targets.
				SceneKit.Obj("net off").Add<DeactivateSpecificWithObjective>("targets", new[] { net.transform }, "objective", 1);
				// Both posts and the weak link sit at the waypoint's depth, y = -1200, further
				// ahead at z 13000, 16000 and 20000; the weak link waits for objective 2.
				TargetsFrom(1, ListeningPost("LISTENING POST A", new Vector3(0, -1200, 13000)), ListeningPost("LISTENING POST B", new Vector3(0, -1200, 16000)));
				TargetsFrom(2, Turret("WEAK LINK", new Vector3(0, -1200, 20000), false));
				break;
			case 3:
				// Survive the clock; then the storm engine's parts become targets.
				TargetsFrom(1, Enumerable.Range(0, 3).Select(i => Turret("STORM ENGINE PART " + (i + 1), new Vector3(0, -300, 12000 + 3000 * i), false)).ToArray());
				break;
		}
	}

	// ---- the scene's fixed parts ----

	static void Sea()
	{
		// Centred at y = -2500 with height 5000, the water trigger spans y -5000 to 0. The surface
		// is therefore y = 0, and the player's start at y = -300 lies 300 under it. Both boxes are
		// 52000 wide, covering x and z from -26000 to 26000.
		GameObject water = SceneKit.Obj("Water", null, new Vector3(0, -2500, 0));
		water.layer = Water;
		Box(water, new Vector3(52000, 5000, 52000), true);
		SceneKit.Obj("WaterSurface").Add<WaterSurface>("mat", new Material { name = "WaterSurface" },
			"caustics", Enumerable.Range(0, 4).Select(i => SceneKit.Asset<Texture2D>("Data/Art/Textures/Caustic" + i)).ToArray());
		GameObject seabed = SceneKit.Obj("Seabed", null, new Vector3(0, -3500, 0));
		seabed.layer = Ground;
		// The solid seabed spans y -4000 to -3000, inside the water's span; the deepest layout
		// objects, at y = -1200, stay well above it.
		Box(seabed, new Vector3(52000, 1000, 52000), false);
	}

	// Cells 3000 apart (x -3000..3000, z -3000..21000, two depths), linked to their neighbours.
	static void NavGrid()
	{
		GameObject root = SceneKit.Obj("LevelSpace");
		int[] xs = { -3000, 0, 3000 }, ys = { -2000, -500 };
		// Range(-1, 9) yields i = -1..7, so there are nine z rows from -3000 to 21000 and 3 x 2 x
		// 9 = 54 cells.
		int[] zs = Enumerable.Range(-1, 9).Select(i => i * 3000).ToArray();
		var cells = new NavSpace[xs.Length, ys.Length, zs.Length];
		var list = new List<NavSpace>();
		for (int x = 0; x < xs.Length; x++)
			for (int y = 0; y < ys.Length; y++)
				for (int z = 0; z < zs.Length; z++)
				{
					var pos = new Vector3(xs[x], ys[y], zs[z]);
					GameObject go = SceneKit.Obj("cell " + x + "," + y + "," + z, root.transform, pos);
					go.layer = NavMesh;
					// Each trigger is 10 short of the cell spacing (3000 across, 1500 between the
					// two depths), so neighbouring boxes leave a thin gap instead of overlapping.
					// The player's start (0, -300, 0) falls in the cell at indices 1, 1, 1, which
					// spans y -1245 to 245.
					Box(go, new Vector3(2990, 1490, 2990), true);
					// The list follows x, then y, then z order; the 3D array serves only to find
					// neighbours in the second pass.
					list.Add(cells[x, y, z] = go.Add<NavSpace>("Position", pos));
				}
		// A second pass runs after every cell exists, so a link can point to a cell later in the
		// loop order; cells on an edge get null. North is +z, East is +x, and Above is the
		// shallower depth (index 1, y = -500).
		for (int x = 0; x < xs.Length; x++)
			for (int y = 0; y < ys.Length; y++)
				for (int z = 0; z < zs.Length; z++)
				{
					NavSpace c = cells[x, y, z];
					c.East = x + 1 < xs.Length ? cells[x + 1, y, z] : null;
					c.North = z + 1 < zs.Length ? cells[x, y, z + 1] : null;
					c.West = x > 0 ? cells[x - 1, y, z] : null;
					c.South = z > 0 ? cells[x, y, z - 1] : null;
					c.Below = y > 0 ? cells[x, y - 1, z] : null;
					c.Above = y + 1 < ys.Length ? cells[x, y + 1, z] : null;
				}
		root.Add<LevelSpace>("root", root.transform, "spaceList", list);
	}

	// A gun emplacement (ETurret): locks whoever of layers 17-19 enters its 1500 radius and fires a shell
	// every 0.5 s; 12 HP, 100 points. Tagged ObjectiveTarget when it is a target from the start.
	public static Destructible Turret(string name, Vector3 pos, bool target)
	{
		GameObject go = SceneKit.Obj(name, null, pos);
		// On the Enemies layer; its ignore mask lists Enemies and EnemyShots, so other turrets and
		// their shells pass through it.
		go.layer = Enemies;
		if (target)
			go.tag = "ObjectiveTarget";
		// A 40-unit solid cube; its explosions are placed at its centre and 20 up.
		Box(go, new Vector3(40, 40, 40), false);
		Destructible d = go.Add<Destructible>("unitType", UnitType.enemy, "targetType", TargetType.structure, "hp", 12, "pointValue", 100,
			"ignore", Mask(Enemies, EnemyShots, Obstacles, Jammer, Water, NavMesh), "explosionPoints", new[] { Vector3.zero, new Vector3(0, 20, 0) },
			"explosionSize", ExplosionSize.medium, "finalExplosionSize", ExplosionSize.big, "meshParts", new List<MeshPart>(),
			"meshPartsSlashed", new List<MeshPart>());
		EnemyLocker locker = go.Add<EnemyLocker>("me", d);
		go.Add<NavSpaceAgent>();
		GameObject gun = SceneKit.Obj("gun", go.transform, new Vector3(0, 25, 0));
		// Points(gun, 1, 8) makes a single muzzle at (0, 0, 8) on a gun that sits 25 above the
		// base.
		Shooter shooter = gun.Add<Shooter>("Bullet", shell, "shootPoints", Points(gun, 1, 8), "Ammo", 100000, "BarrelWait", 0.5f);
		GameObject zone = SceneKit.Obj("lock zone", go.transform);
		zone.layer = AIControl;
		zone.Add<Rigidbody>().isKinematic = true;   // a body of its own: its contacts are not the turret's
		// The zone is on AIControl, which both the round and shell masks list, so shots fly
		// through it rather than stopping on it.
		zone.Add<SphereCollider>().radius = 1500;
		zone.GetComponent<SphereCollider>().isTrigger = true;
		// weaponLayer is EnemyShots, the same layer that the turret's own ignore mask lists.
		go.Add<ETurret>("me", d, "shooters", new[] { shooter }, "locker", locker, "tLocker", zone.Add<TriggerLocker>(), "weaponLayer", EnemyShots);
		// The Destructible is returned so layouts can pass it to TargetsFrom.
		return d;
	}

	// A gun emplacement that hears whoever comes within 1000: a StealthDetect zone on an AI control layer, which hulls ignore.
	static Destructible ListeningPost(string name, Vector3 pos)
	{
		// Built as a non-target turret, so it is tagged only if a later objective makes it one; it
		// still shoots like any turret.
		Destructible post = Turret(name, pos, false);
		GameObject ears = SceneKit.Obj("listening zone", post.transform);
		ears.tag = "StealthDetect";
		ears.layer = AIControl;
		ears.Add<Rigidbody>().isKinematic = true;   // a body of its own, as the turret's lock zone: rounds in it do not hit the post
		// A ship comes under the gun's lock zone at 1500 but enters this listening zone only at
		// 1000.
		ears.Add<SphereCollider>().radius = 1000;
		ears.GetComponent<SphereCollider>().isTrigger = true;
		return post;
	}

	// Tags the given units as objective targets when objective `objective` is assigned.
	public static void TargetsFrom(int objective, params Destructible[] targets)
	{
		// Each call makes its own holder object named after the objective, so two calls for the
		// same objective produce two separate holders.
		SceneKit.Obj("targets of objective " + objective).Add<SetExistingObjToObjectiveTarget>("targets", targets, "objective", objective);
	}

	public static GameObject Trigger(string name, Vector3 pos, Vector3 size, string tag)
	{
		GameObject go = SceneKit.Obj(name, null, pos);
		// The tag decides the trigger's role, as GoalWaypoint and StealthDetect do in the layouts
		// above.
		go.tag = tag;
		// IgnoreRaycast is listed in the ignore mask of every projectile and ship hull built here.
		go.layer = IgnoreRaycast;
		Box(go, size, true);
		// Returned so a layout can hand it to other components, as mission 2 does with the net.
		return go;
	}

	// ---- prefabs ----

	static void MakePrefabs()
	{
		sparks = EngineLoop.Prefab(SceneKit.Obj("sparks"));
		sparks.Add<ParticleSystem>();
		// The round is used by the player and the wingman. It ignores both player layers, the
		// wingman, every shot layer and the AI zones, with 3000 for both start and top speed and a
		// life of 2.
		round = Projectile("round", 3000, 3000, 2, Mask(IgnoreRaycast, PlayerShots, PlayerTwoShots, EnemyShots, WingmanShots, PlayerOne, PlayerTwo, Wingman, AIControl, AIAvoid, Water, NavMesh));
		// The turret shell ignores enemies, obstacles, jammers, all shots and the AI zones, but
		// not the player or wingman layers.
		shell = Projectile("shell", 1800, 1800, 2.5f, Mask(IgnoreRaycast, Enemies, EnemyShots, Obstacles, Jammer, PlayerShots, PlayerTwoShots, WingmanShots, AIControl, AIAvoid, Water, NavMesh));
		// Missiles fly on the player's shot layer, find a target ahead of them and speed up.
		missile = Projectile("missile", 600, 2500, 4, Mask(IgnoreRaycast, PlayerShots, PlayerTwoShots, EnemyShots, WingmanShots, PlayerOne, PlayerTwo, Wingman, AIControl, AIAvoid, Water, NavMesh));
		// Projectile leaves the object on its default layer; the missile alone is moved to
		// PlayerShots afterwards.
		missile.layer = PlayerShots;
		missile.Add<Rigidbody>();
		missile.Add<ParticleSystem>();
		// Overrides, for the missile only, the explodeOnDeath false that Projectile set.
		SceneKit.Set(missile.GetComponent<AutoMove>(), "explodeOnDeath", true);
		SceneKit.Set(missile.GetComponent<AutoMove>(), "deathExplosionSize", ExplosionSize.medium);
		// The SetTargetToNearby checks a 2500 radius against the Enemies layer only and is handed
		// to AutoMove as its targeter.
		SceneKit.Set(missile.GetComponent<AutoMove>(), "targeter", missile.Add<SetTargetToNearby>("radius", 2500f, "checkMask", Mask(Enemies)));

		var types = new[] { PooledType.boom_small, PooledType.boom_mid, PooledType.boom_large, PooledType.boom_goshDang,
			PooledType.eProj_depthChargeExplosion, PooledType.supestructureBoom, PooledType.splash_small, PooledType.splash_medium, PooledType.splash_large };
		pools = types.Select(t =>
		{
			GameObject fx = EngineLoop.Prefab(SceneKit.Obj(t.ToString()));
			ParticleSystem ps = fx.Add<ParticleSystem>();
			fx.Add<PooledObj>("particles", new[] { ps }, "audio", fx.Add<AudioSource>());
			// Each type gets its own prefab, named after the enum value, and is wrapped together
			// with its type and the count 3.
			return new PoolClass(t, fx, 3);
		}).ToArray();

		// Ships come after the projectiles because their shooters take round and missile as
		// Bullet; built any earlier, they would hold null.
		playerPrefab = EngineLoop.Prefab(PlayerShip());
		wingmanPrefab = EngineLoop.Prefab(WingmanShip());
		uiPrefab = EngineLoop.Prefab(PlayerUI());
	}

	static GameObject Projectile(string name, float speed, float maxSpeed, float life, int ignore)
	{
		// The object becomes a prefab before any component is added, so every component below
		// lands on the prefab.
		GameObject go = EngineLoop.Prefab(SceneKit.Obj(name));
		go.Add<SphereCollider>().radius = 2;
		go.GetComponent<SphereCollider>().isTrigger = true;
		// Velocity is along local +z, so a shot flies wherever its muzzle points; initVel and
		// maxVel differ only for the missile.
		go.Add<AutoMove>("space", Space.Self, "initVel", new Vector3(0, 0, speed), "maxVel", new Vector3(0, 0, maxSpeed), "lifeTime", life,
			"deleteOnTriggerEnter", true, "explodeOnDeath", false, "checkForMissedCollisions", true, "ignore", (LayerMask)ignore, "minDist", 20f);
		return go;
	}

	// The parts PlayerFlyer and PilotFlyer share: body, flight, hull, locker, navigation agent, display.
	static GameObject Hull(string name, UnitType unit, int ignore, out Destructible d, out SixDOFFlyer flyer, out DisplayRoot display)
	{
		GameObject go = SceneKit.Obj(name);
		// 16 wide, 8 tall and 30 long; solid.
		Box(go, new Vector3(16, 8, 30), false);
		d = go.Add<Destructible>("unitType", unit, "targetType", TargetType.submerged, "hp", 100, "ignore", (LayerMask)ignore,
			"explosionPoints", new[] { Vector3.zero }, "explosionSize", ExplosionSize.medium, "finalExplosionSize", ExplosionSize.big,
			"destroyOnDestruct", unit != UnitType.player, "meshParts", new List<MeshPart>(), "meshPartsSlashed", new List<MeshPart>());
		// The ship's locker reaches 2000, further than a turret's 1500 lock zone.
		go.Add<EnemyLocker>("me", d, "maxLockDistance", 2000f);
		go.Add<NavSpaceAgent>();
		GameObject roll = SceneKit.Obj("roll offset", go.transform, new Vector3(0, 0, 5));
		GameObject body = SceneKit.Obj("display", go.transform);
		flyer = go.Add<SixDOFFlyer>("rollOffsetPoint", roll.transform, "gravSpeed", 5f, "active", true);
		// Three ShipDisplay models sit under one display child, all with empty effect arrays;
		// DisplayRoot receives them as shipOptions.
		var options = Enumerable.Range(0, 3).Select(i => SceneKit.Obj("ship model " + i, body.transform).Add<ShipDisplay>(
			"pBoostHit", new ParticleSystem[0], "submergedThrusters", new ParticleSystem[0], "airThrusters", new ParticleSystem[0],
			"thrusters", new MeshRenderer[0], "bubbleThrusters", new MeshRenderer[0], "mrBoostHit", new MeshRenderer[0])).ToArray();
		display = body.Add<DisplayRoot>("flyer", flyer, "shipOptions", options,
			"fEngine", Emitter(body.transform, "engine", "event:/SFX/engine"), "fBoost", Emitter(body.transform, "boost", "event:/SFX/boost"));
		return go;
	}

	// The player's ship: PlayerFlyer on a hull, its four weapons (ids 0 cannon, 1 missiles, 2 laser, 3 beam),
	// chase camera, sonar camera, effects and sounds.
	static GameObject PlayerShip()
	{
		// The player's hull ignores its own and friendly shots, both player layers, the wingman,
		// water, nav cells and IgnoreRaycast triggers. Unlike the wingman's hull, it does not
		// ignore AIControl or AIAvoid.
		GameObject go = Hull("PlayerShip", UnitType.player, Mask(IgnoreRaycast, PlayerShots, PlayerTwoShots, WingmanShots, PlayerOne, PlayerTwo, Wingman, Water, NavMesh),
			out Destructible d, out SixDOFFlyer flyer, out DisplayRoot display);
		Transform guns = SceneKit.Obj("weapons", go.transform).transform;
		GameObject cannon = SceneKit.Obj("cannon", guns);
		GameObject launcher = SceneKit.Obj("missiles", guns);
		GameObject laser = SceneKit.Obj("laser", guns);
		GameObject beam = SceneKit.Obj("beam", guns, new Vector3(0, 0, 16));
		GameObject beamZone = SceneKit.Obj("beam trigger", beam.transform);
		beamZone.Add<Rigidbody>().isKinematic = true;
		// The box is 1000 long and centred 500 ahead, so it spans 0 to 1000 in front of the beam
		// point, which itself sits 16 ahead of the ship; this matches the BeamFirer distance of
		// 1000.
		BoxCollider beamBox = Box(beamZone, new Vector3(20, 20, 1000), true, new Vector3(0, 0, 500));
		// Starts disabled; BeamFirer receives it as laserTrigger.
		beamBox.enabled = false;
		var shooters = new Shooter[]
		{
			cannon.Add<Shooter>("Bullet", round, "shootPoints", Points(cannon, 2, 16), "BarrelWait", 0.15f),
			launcher.Add<MissileLauncher>("Bullet", missile, "shootPoints", Points(launcher, 1, 0), "BarrelWait", 0.5f),
			laser.Add<ParticleShooter>("shootPoints", Points(laser, 1, 16), "weaponParticles", new ParticleSystem[0],
				"hitMask", Mask(Enemies), "checkBox", new Vector3(20, 20, 3000), "coolDown", 0.5f),
			beam.Add<BeamFirer>("shootPoints", new Transform[0], "firingType", FiringType.Battery, "MaxCapacity", 6f, "CapacityDrain", 2f,
				"beginningParticles", new ParticleSystem[0], "duringParticles", new ParticleSystem[0], "endingParticles", new ParticleSystem[0],
				"laserTrigger", beamBox, "lineRenderer", beam.Add<LineRenderer>(), "distance", 1000f),
		};
		// The beam trigger goes on PlayerShots, which the player and wingman hulls both ignore.
		beamZone.layer = PlayerShots;

		GameObject camRoot = SceneKit.Obj("camera root", go.transform);
		GameObject camGo = SceneKit.Obj("chase camera", camRoot.transform);
		Camera cam = camGo.Add<Camera>();
		PlayerCam pCam = camGo.Add<PlayerCam>("rotRoot", camRoot.transform, "cam", cam, "follow", false, "followDist", 60f, "followHeight", 12f,
			"ppl", camGo.Add<PostProcessLayer>(), "skybox", camGo.Add<Skybox>());
		GameObject sonarGo = SceneKit.Obj("sonar camera", go.transform);
		SonarCam sonar = sonarGo.Add<SonarCam>("cam", sonarGo.Add<Camera>(), "aGlitch", sonarGo.Add<AnalogGlitch>());
		// PlayerFlyer takes the hull's EnemyLocker by GetComponent, because Hull does not hand the
		// locker back.
		PlayerFlyer p = go.Add<PlayerFlyer>("me", d, "shooters", shooters, "locker", go.GetComponent<EnemyLocker>(), "flyer", flyer,
			"pCam", pCam, "cam", cam, "camTrans", camGo.transform, "thirdPersonDisplay", display.transform, "displayRoot", display,
			"sonar", sonar, "breachFX", SceneKit.Obj("breach fx", go.transform).Add<ParticleSystem>(),
			"fxScrape", SceneKit.Obj("scrape fx", go.transform).Add<ParticleSystem>(),
			"aSWater", SceneKit.Obj("water sound", go.transform).Add<AudioSource>(), "aSScrape", SceneKit.Obj("scrape sound", go.transform).Add<AudioSource>(),
			"fAudioAirLoop", Emitter(go.transform, "air loop", "event:/SFX/air loop"), "fScrapeLoop", Emitter(go.transform, "scrape loop", "event:/SFX/scrape loop"),
			"fHullHit", Emitter(go.transform, "hull hit", "event:/SFX/hull hit"), "fAudioWaterLoop", Emitter(go.transform, "water loop", "event:/SFX/water loop"),
			"fDepthCrackle", Emitter(go.transform, "depth crackle", "event:/SFX/depth crackle"), "fDepthWarning", Emitter(go.transform, "depth warning", "event:/SFX/depth warning"));
		// PlayerCam and SonarCam were made before PlayerFlyer, so their player field can only be
		// set once it exists.
		SceneKit.Set(pCam, "player", p);
		SceneKit.Set(sonar, "player", p);
		return go;
	}

	// The wingman: PilotFlyer on a hull with one cannon (shooters[0]).
	static GameObject WingmanShip()
	{
		// The same mask as the player's, plus AIControl and AIAvoid.
		GameObject go = Hull("Wingman", UnitType.allies, Mask(IgnoreRaycast, PlayerShots, PlayerTwoShots, WingmanShots, PlayerOne, PlayerTwo, Wingman, AIControl, AIAvoid, Water, NavMesh),
			out Destructible d, out SixDOFFlyer flyer, out DisplayRoot display);
		GameObject cannon = SceneKit.Obj("cannon", go.transform);
		// Fires every 0.25 against the player cannon's 0.15, with 100000 ammo. The cannon hangs
		// straight from the hull, not under a weapons child.
		Shooter gun = cannon.Add<Shooter>("Bullet", round, "shootPoints", Points(cannon, 2, 16), "Ammo", 100000, "BarrelWait", 0.25f);
		// weaponLayer is WingmanShots, which the round mask and both hull masks ignore.
		go.Add<PilotFlyer>("me", d, "shooters", new[] { gun }, "locker", go.GetComponent<EnemyLocker>(), "flyer", flyer, "display", display,
			"weaponLayer", WingmanShots);
		return go;
	}

	// The HUD: PlayerUICam (UI camera), PlayerUIController with its texts under screen anchors, the lock-on
	// IndicatorVisualizer with its marker prefab, reticules, bars and the wingman panel prefab.
	static GameObject PlayerUI()
	{
		GameObject go = SceneKit.Obj("PlayerUI");
		Camera uiCam = go.Add<Camera>();
		// Anchor positions are fractions of the UI camera's view: 0.5, 0.95 is top centre and 0.9,
		// 0.1 is bottom right; every anchor is 10 from the camera.
		Transform top = Anchor(go, "anchor_topCenter", uiCam, 0.5f, 0.95f), topRight = Anchor(go, "anchor_topRight", uiCam, 0.9f, 0.95f);
		Transform left = Anchor(go, "anchor_bottomLeft", uiCam, 0.1f, 0.1f), right = Anchor(go, "anchor_bottomRight", uiCam, 0.9f, 0.1f);
		// center and view share one point; view is also passed on its own as anchorViewRel.
		Transform center = Anchor(go, "anchor_center", uiCam, 0.5f, 0.5f), view = Anchor(go, "anchor_view", uiCam, 0.5f, 0.5f);

		GameObject indicators = SceneKit.Obj("indicators", go.transform);
		Transform markers = SceneKit.Obj("markers", indicators.transform).transform;
		IndicatorVisualizer indic = indicators.Add<IndicatorVisualizer>("imgPrefab", EngineLoop.Prefab(Marker()), "canvas", markers,
			"uiCam", uiCam, "lineToTarget", indicators.Add<LineRenderer>(), "fAudio", Emitter(indicators.transform, "lock tone", "event:/SFX/lock tone"),
			"eLockHit", "event:/UI/LockHit", "eLockLoop", "event:/UI/LockLoop", "eLockLoopWithinRange", "event:/UI/LockLoopInRange");

		Transform objectiveRoot = SceneKit.Obj("objective", topRight).transform;
		// The rank display sits 2 below the objective root on the top-right anchor.
		GameObject rank = SceneKit.Obj("rank", topRight, new Vector3(0, -2, 0));
		// Rank meshes from S (index 0) to F: PlayerUIController shows mesh 6 - rank.
		RankingDisplay[] ranks = "SABCDEF".Select(letter =>
		{
			var r = new RankingDisplay();
			// Each letter loads two meshes, Rank{letter}Split and Rank{letter}, giving seven
			// entries in S-to-F order.
			SceneKit.Set(r, "split", SceneKit.Asset<Mesh>("Data/Art/Meshes/Rank" + letter + "Split"));
			SceneKit.Set(r, "whole", SceneKit.Asset<Mesh>("Data/Art/Meshes/Rank" + letter));
			return r;
		}).ToArray();
		// Wingman panels spawn under the bottom-left anchor, 8 up.
		GameObject wingmen = SceneKit.Obj("wingmen", left, new Vector3(0, 8, 0));
		var reticules = new[] { MakeReticule(center, "reticule inner"), MakeReticule(center, "reticule outer") };

		go.Add<PlayerUIController>(
			"lockArrow", SceneKit.Obj("lock arrow", top).transform,
			"hullBreachBar", Bar(left, "hull bar"), "healthBar", Bar(left, "health bar"), "hullBreachRoot", left.gameObject,
			"wingmanSpawnpoint", wingmen, "wingmanUIPrefab", EngineLoop.Prefab(WingmanPanel()),
			"tTime", Stm(top, "time"), "tScore", Stm(top, "score"), "tScoreMin", Stm(top, "score goal"),
			"tTarget", Stm(center, "target"), "tTargetNickname", Stm(center, "target nickname"), "tTargetDist", Stm(center, "target distance"),
			"tAttitude", Stm(left, "attitude"), "tAltitude", Stm(left, "altitude"), "tSpeed", Stm(left, "speed"), "tHP", Stm(left, "hp"),
			"tHitStatus", Stm(center, "hit status"), "tHullBreachWarning", Stm(left, "hull warning"), "tWingmanName", Stm(left, "wingman name"),
			"mrWarningLock", Rend(SceneKit.Obj("enemy lock warning", center)), "mrHPWarning", Rend(SceneKit.Obj("hp warning", left)),
			"mrRankLabel", Rend(SceneKit.Obj("rank label", topRight)), "mrRank", Rend(rank),
			"mrBreachWarning", Rend(SceneKit.Obj("breach warning", left)), "warningCombatArea", Rend(SceneKit.Obj("combat area warning", center)),
			"fxNewObjective", objectiveRoot.gameObject.Add<ParticleSystem>(), "fxZoomCam", SceneKit.Obj("zoom fx", center).Add<ParticleSystem>(),
			"tHitStatusBg", SceneKit.Obj("hit status bg", center).Add<Image>(),
			"tWeaponNames", new[] { Stm(right, "weapon 1"), Stm(right, "weapon 2") },
			"tWeaponAmmos", new[] { Stm(right, "ammo 1"), Stm(right, "ammo 2") },
			"reticules", reticules, "aSEnemy", go.Add<AudioSource>(), "sonarDisplay", Rend(SceneKit.Obj("sonar display", left)),
			"anchorViewRel", view.GetComponent<SuperCameraAnchor>(),
			"tObjective", Stm(objectiveRoot, "objective"), "objectiveRoot", objectiveRoot, "mfRank", rank.Add<MeshFilter>(),
			"rankingMeshes", ranks, "fAudioObjUpdate", Emitter(go.transform, "objective sound", "event:/SFX/objective sound"),
			"fAudioEnemyLock", Emitter(go.transform, "enemy lock sound", "event:/SFX/enemy lock sound"), "fRanked", Emitter(go.transform, "ranked sound", "event:/SFX/ranked sound"),
			"anchors", new[] { top, topRight, left, right, center, view }.Select(t => t.GetComponent<SuperCameraAnchor>()).ToArray());
		// Added after PlayerUIController, so GetComponent finds that controller.
		go.Add<PlayerUICam>("indic", indic, "ui", go.GetComponent<PlayerUIController>(), "cam", uiCam,
			"ppl", go.Add<PostProcessLayer>(), "ag", go.Add<AnalogGlitch>());
		return go;
	}

	// A lock-on marker: name, nickname and distance texts on an anchor that follows its unit on screen.
	static GameObject Marker()
	{
		GameObject go = SceneKit.Obj("marker");
		MeshRenderer mr = Rend(go);
		// Name-value pairs for HUDEnemyMarker; the same MeshRenderer is given under both mr and
		// renderer.
		var fields = new List<object> { "tName", Stm(go.transform, "marker name"), "tNickname", Stm(go.transform, "marker nickname"),
			"tDistance", Stm(go.transform, "marker distance"), "image", go.Add<Image>(), "mr", mr, "renderer", mr, "mf", go.Add<MeshFilter>(),
			"ar", go.Add<AutoRotate>(), "trans", go.Add<SuperCameraAnchor>() };
		// Each of the six marker states adds a field named after the state, holding the mesh
		// Marker_{state}.
		foreach (string mesh in new[] { "locked", "unlocked", "lockedInRange", "targetLocked", "targetUnlocked", "targetInRange" })
			fields.AddRange(new object[] { mesh, SceneKit.Asset<Mesh>("Data/Art/Meshes/Marker_" + mesh) });
		go.Add<HUDEnemyMarker>(fields.ToArray());
		return go;
	}

	// The wingman's panel: name, health bar and a radio line of its own.
	static GameObject WingmanPanel()
	{
		GameObject go = SceneKit.Obj("wingman panel");
		// The radio line comes from RadioScene.WingmanRadio, parented to the panel.
		go.Add<WingmanUI>("dialogue", RadioScene.WingmanRadio(go.transform), "portrait", SceneKit.Obj("portrait", go.transform).Add<SpriteRenderer>(),
			"anchor", go.Add<SuperCameraAnchor>(), "nameText", Stm(go.transform, "wingman"), "mr", Rend(go, 2),
			"health", Bar(go.transform, "wingman health"));
		return go;
	}

	// ---- small parts ----

	static Transform Anchor(GameObject ui, string name, Camera cam, float h, float v)
	{
		GameObject go = SceneKit.Obj(name, ui.transform);
		go.Add<SuperCameraAnchor>("cam", cam, "horizontalPosition", h, "verticalPosition", v, "distance", 10f);
		return go.transform;
	}

	static Reticule MakeReticule(Transform parent, string name)
	{
		GameObject go = SceneKit.Obj(name, parent);
		// lockSpeed turns 360 on z and unlockSpeed 90, four times slower.
		return new Reticule { mr = Rend(go), ar = go.Add<AutoRotate>(), lockSpeed = new Vector3(0, 0, 360), unlockSpeed = new Vector3(0, 0, 90) };
	}

	static Transform[] Points(GameObject parent, int n, float forward)
	{
		// Muzzles are spread 8 apart and centred on x = 0: n = 1 gives 0, n = 2 gives -4 and 4, n
		// = 3 gives -8, 0 and 8, all at the given forward offset.
		return Enumerable.Range(0, n).Select(i => SceneKit.Obj("muzzle " + i, parent.transform, new Vector3((i - (n - 1) * 0.5f) * 8, 0, forward)).transform).ToArray();
	}
}
