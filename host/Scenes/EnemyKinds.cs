using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static SceneKit;

// The enemy kinds that SetPieces places besides MissionScene's turrets: the hover tank, the surface bomber with its
// depth charges, the enemy ace (a PilotFlyer flying for the other side), and the blast of a depth charge (the pooled
// eProj_depthChargeExplosion: a sphere on the enemy shot layer that hurts whoever is within 1000 for half a second).
public static class EnemyKinds
{
	static GameObject round, charge, blast;

	// A hover tank on the surface: unarmed, 6 HP, 150 points, sand paintjob. Killed, it tips over and sinks until it
	// touches ground (layer 9); its trigger box is what meets the ground.
	public static Destructible HoverTank(string name, Vector3 pos)
	{
		GameObject go = SceneKit.Obj(name, null, pos);
		Destructible d = Unit(go, new Vector3(30, 10, 40), true, TargetType.surface, 6, 150, 1000, false);
		go.Add<EHoverTank>("me", d, "locker", go.GetComponent<EnemyLocker>(), "shooters", new Shooter[0], "weaponLayer", EnemyShots,
			"paintjobToApply", (Paintjob)1, "paintjobElligbleRenderers", new List<Renderer> { Rend(go) });
		return d;
	}

	// A surface bomber: flies at height 1000 over the player it locks (within 20000), drops three depth charges 5 s
	// apart (each telegraphed on sonar where it aims), pulls away 2000-3000 and comes back. 10 HP, 300 points.
	public static Destructible SurfaceBomber(string name, Vector3 pos)
	{
		MakePrefabs();
		GameObject go = SceneKit.Obj(name, null, pos);
		Destructible d = Unit(go, new Vector3(30, 10, 40), false, TargetType.air, 10, 300, 10000, true);
		GameObject bay = SceneKit.Obj("bomb bay", go.transform, new Vector3(0, -10, 0));
		Shooter drop = bay.Add<Shooter>("Bullet", charge, "Ammo", 100000, "BarrelWait", 0.2f);
		drop.shootPoints = new[] { bay.transform };
		GameObject rack = SceneKit.Obj("depth charge rack", go.transform);
		GameObject telegraph = SceneKit.Obj("depth charge telegraph", rack.transform);
		Rend(telegraph);
		go.Add<ESurfaceBomber>("me", d, "locker", go.GetComponent<EnemyLocker>(), "shooters", new[] { drop }, "weaponLayer", EnemyShots,
			"am", go.Add<AutoMove>("lifeTime", 0f, "explodeOnDeath", false),
			"depthCharge", rack.Add<E_DepthCharge>("sonarTelegraph", telegraph, "shooter", drop));
		return d;
	}

	// The ace's craft: a PilotFlyer with the pilot's ship, HP (0.4 per XP), callsign as nickname and 500 points; a
	// cannon on the enemy shot layer; crimson paintjob. A dead pilot's craft switches itself off when it wakes.
	public static Destructible Ace(string name, Pilot pilot, Vector3 pos)
	{
		MakePrefabs();
		GameObject go = SceneKit.Obj(name, null, pos);
		Destructible d = Unit(go, new Vector3(16, 8, 30), false, TargetType.submerged, 1, 500, 2000, true);
		GameObject roll = SceneKit.Obj("roll offset", go.transform, new Vector3(0, 0, 5));
		SixDOFFlyer flyer = go.Add<SixDOFFlyer>("rollOffsetPoint", roll.transform, "gravSpeed", 5f, "active", true);
		GameObject cannon = SceneKit.Obj("cannon", go.transform, new Vector3(0, 0, 16));
		Shooter gun = cannon.Add<Shooter>("Bullet", round, "Ammo", 100000, "BarrelWait", 0.25f);
		gun.shootPoints = new[] { cannon.transform };
		go.Add<PilotFlyer>("me", d, "shooters", new[] { gun }, "locker", go.GetComponent<EnemyLocker>(), "flyer", flyer,
			"pilotToSet", pilot, "weaponLayer", EnemyShots,
			"paintjobToApply", (Paintjob)0, "paintjobElligbleRenderers", new List<Renderer> { Rend(go) });
		return d;
	}

	// Puts the depth charge blast in place of the VFX pool's plain eProj_depthChargeExplosion effect.
	public static void ArmDepthChargeBlast(VFXController vfx)
	{
		MakePrefabs();
		vfx.pooledTypes = vfx.pooledTypes.Select(p => p.Type == PooledType.eProj_depthChargeExplosion ? new PoolClass(p.Type, blast, 3) : p).ToArray();
	}

	static void MakePrefabs()
	{
		if (round != null)
			return;
		round = EngineLoop.Prefab(SceneKit.Obj("enemy round"));
		Sphere(round, 2);
		round.Add<AutoMove>("initVel", new Vector3(0, 0, 1800), "maxVel", new Vector3(0, 0, 1800), "lifeTime", 2.5f, "deleteOnTriggerEnter", true,
			"explodeOnDeath", false, "checkForMissedCollisions", true, "minDist", 20f,
			"ignore", Mask(IgnoreRaycast, Enemies, EnemyShots, Obstacles, Jammer, PlayerShots, PlayerTwoShots, WingmanShots, AIControl, AIAvoid, Water, NavMesh));

		// Falls along its forward at 500; in the water it slows towards 100 and explodes 0.5-2 s later.
		charge = EngineLoop.Prefab(SceneKit.Obj("depth charge"));
		Sphere(charge, 3);
		AutoMove am = charge.Add<AutoMove>("initVel", new Vector3(0, 0, 500), "maxVel", new Vector3(0, 0, 500), "lifeTime", 10f,
			"space", Space.Self, "explodeOnDeath", false);
		charge.Add<E_DepthChargeProjectile>("am", am, "splashSize", SplashSize.medium);

		// The blast's still AutoMove switches it off after half a second, back into the pool.
		blast = EngineLoop.Prefab(SceneKit.Obj(PooledType.eProj_depthChargeExplosion.ToString()));
		blast.layer = EnemyShots;
		Sphere(blast, 1000);
		blast.Add<PooledObj>("particles", new[] { blast.Add<ParticleSystem>() }, "audio", blast.Add<AudioSource>());
		blast.Add<AutoMove>("initVel", Vector3.zero, "maxVel", Vector3.zero, "lifeTime", 0.5f, "explodeOnDeath", false);
	}

	// An enemy's body: box, Destructible (layer 8), EnemyLocker and NavSpaceAgent, as EnemyBase requires.
	static Destructible Unit(GameObject go, Vector3 size, bool trigger, TargetType type, int hp, int points, float lockDistance, bool destroy)
	{
		go.layer = Enemies;
		Box(go, size, trigger);
		Destructible d = go.Add<Destructible>("unitType", UnitType.enemy, "targetType", type, "hp", hp, "pointValue", points,
			"ignore", Mask(Enemies, Ground, EnemyShots, Obstacles, Jammer, Water, NavMesh), "explosionPoints", new[] { Vector3.zero },
			"explosionSize", ExplosionSize.medium, "finalExplosionSize", ExplosionSize.big, "destroyOnDestruct", destroy,
			"meshParts", new List<MeshPart>(), "meshPartsSlashed", new List<MeshPart>());
		go.Add<EnemyLocker>("me", d, "maxLockDistance", lockDistance);
		go.Add<NavSpaceAgent>();
		return d;
	}

	static void Sphere(GameObject go, float radius)
	{
		var s = go.Add<SphereCollider>();
		s.radius = radius;
		s.isTrigger = true;
	}
}
