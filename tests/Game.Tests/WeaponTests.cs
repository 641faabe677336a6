using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Damage by tag, the Pooler, the Shooter and its shots, the beam and the death volley, built as objects and run through the engine loop.
public class WeaponTests
{
	const float Frame = Program.FrameTime;

	public WeaponTests()
	{
		EngineLoop.Reset();
	}

	static int Count(string name) => EngineLoop.AllObjects.Count(g => g.name == name + "(Clone)");

	// The missions' shots are untagged (1 damage); a JusticeRay shot deals 5.
	[Fact]
	public void TriggerDamageComesFromTheProjectilesTag()
	{
		var target = new GameObject("target");
		target.AddComponent<BoxCollider>();
		var d = target.AddComponent<Destructible>();
		d.SetHP(200);
		var shot = new GameObject("shot") { tag = "JusticeRay", layer = 12 };
		shot.AddComponent<BoxCollider>().isTrigger = true;
		Start.Wait(2 * Frame);
		Assert.Equal(200 - 5, d.HP);
		Assert.Empty(EngineLoop.Exceptions);
	}

	static Pooler MakePool(int minCount)
	{
		var prefab = EngineLoop.Prefab(new GameObject("boom"));
		var pooler = new GameObject("pools").AddComponent<Pooler>();
		pooler.AddType(new PoolClass(PooledType.boom_small, prefab, minCount), true);
		return pooler;
	}

	[Fact]
	public void PoolerKeepsMinCountAndHandsOutAnInactiveCopyAgain()
	{
		Pooler pools = MakePool(2);
		Start.Wait(Frame);
		Assert.Equal(2, Count("boom"));
		GameObject a = pools.Request(PooledType.boom_small);
		Assert.False(a.activeSelf);
		a.SetActive(true);
		GameObject b = pools.Request(PooledType.boom_small);
		Assert.NotSame(a, b);
		a.SetActive(false);
		Assert.Same(a, pools.Request(PooledType.boom_small));
		Assert.Equal(2, Count("boom"));
		Assert.Null(pools.Request(PooledType.boom_large));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void PoolerGrowsWhenEveryCopyIsInUse()
	{
		Pooler pools = MakePool(2);
		pools.Request(PooledType.boom_small).SetActive(true);
		pools.Request(PooledType.boom_small).SetActive(true);
		GameObject c = pools.Request(PooledType.boom_small);
		Assert.False(c.activeSelf);
		Assert.Equal(3, Count("boom"));
	}

	static Shooter MakeShooter(int ammo, float barrelWait, int points = 1)
	{
		var bullet = EngineLoop.Prefab(new GameObject("bullet"));
		var s = new GameObject("gun").AddComponent<Shooter>();
		s.Bullet = bullet;
		s.shootPoints = Enumerable.Range(0, points).Select(i =>
		{
			var p = new GameObject("barrel" + i).transform;
			p.position = new Vector3(i, 0, 0);
			return p;
		}).ToArray();
		s.Ammo = ammo;
		s.BarrelWait = barrelWait;
		s.layer = 10;
		return s;
	}

	[Fact]
	public void AShotSpawnsABulletAtEachPointOnTheShootersLayerAimedAtTheTarget()
	{
		Shooter s = MakeShooter(5, 1f, points: 2);
		s.target = new GameObject("enemy").transform;
		s.target.position = new Vector3(0, 0, -10);
		Start.Wait(Frame);
		s.Shoot();
		GameObject[] shots = EngineLoop.AllObjects.Where(g => g.name == "bullet(Clone)").ToArray();
		Assert.Equal(2, shots.Length);
		Assert.All(shots, b => Assert.Equal(10, b.layer));
		Assert.All(shots, b => Assert.True(Vector3.Angle(b.transform.forward, s.target.position - b.transform.position) < 0.1f));
		Assert.Equal(4, s.Ammo);
		Assert.Empty(EngineLoop.Exceptions);
	}

	// A beam deals its damage at each frame it hits, while Fire1 (Z) is held.
	[Fact]
	public void ABeamHitDealsTheBeamsDamage()
	{
		var target = new GameObject("target") { layer = 8 };
		target.AddComponent<BoxCollider>();
		target.transform.position = new Vector3(0, 0, 50);
		var d = target.AddComponent<Destructible>();
		d.SetHP(100);
		var beam = new GameObject("beam").AddComponent<ParticleShooter>();
		beam.shootPoints = new[] { beam.transform };
		beam.weaponParticles = new ParticleSystem[0];
		beam.useRayInstead = true;
		beam.checkBox = new Vector3(1, 1, 100);
		beam.hitMask = 1 << 8;
		beam.damage = 3;
		beam.Ammo = 10;
		beam.layer = 10;
		EngineLoop.SetKey(KeyCode.Z, true);
		Start.Wait(Frame);
		beam.Shoot();
		EngineLoop.SetKey(KeyCode.Z, false);
		Start.Wait(Frame);
		Assert.Equal(100 - 3, d.HP);
		Assert.Empty(EngineLoop.Exceptions);
	}

	// A pooled mover's ShootOnDisable fires its shooters once at each death, however often the mover comes back.
	[Fact]
	public void AMoverFiresItsDeathVolleyOncePerDeath()
	{
		new GameObject("movers").AddComponent<AutoMoveManager>();
		Shooter s = MakeShooter(5, 1f);
		var mover = new GameObject("mover");
		mover.SetActive(false);   // set up before it wakes, as a scene's object is
		AutoMove am = mover.Add<AutoMove>("lifeTime", 0.1f, "explodeOnDeath", false);
		mover.Add<ShootOnDisable>("auto", am, "shooters", new[] { s });
		mover.SetActive(true);
		Start.Wait(0.2f);
		Assert.Equal(1, Count("bullet"));
		Assert.False(mover.activeSelf);
		mover.SetActive(true);
		Start.Wait(0.2f);
		Assert.Equal(2, Count("bullet"));
		Assert.Empty(EngineLoop.Exceptions);
	}

	// A shot's prefab (AutoMove), after a fresh boot: its GameMaster, and its AutoMoveManager that ticks every shot.
	static GameObject Shot(params object[] fields)
	{
		Start.Play("wait 0.1\n");
		var shot = EngineLoop.Prefab(new GameObject("shot"));
		shot.AddComponent<BoxCollider>().isTrigger = true;
		shot.Add<AutoMove>(fields);
		return shot;
	}

	// Without a maxVel (its "no ramp" default) a shot keeps its initial speed.
	[Fact]
	public void AShotWithoutASpeedRampFliesAtItsInitialSpeed()
	{
		GameObject shot = Shot("initVel", new Vector3(0, 0, 100));
		Shooter s = MakeShooter(5, 1f);
		s.Bullet = shot;
		Start.Wait(Frame);
		s.Shoot();
		Start.Wait(0.5f);
		Assert.InRange(EngineLoop.AllObjects.Single(g => g.name == "shot(Clone)").transform.position.z, 45f, 55f);
	}

	// An enemy missile (layer 12) that finds a target ahead announces its lock, and releases it when it dies,
	// also when the target has left its cone by then.
	[Fact]
	public void AnEnemyMissilesLockIsReleasedAtItsEnd_AfterItLostItsTarget()
	{
		GameObject missile = Shot("initVel", new Vector3(0, 0, 100), "maxVel", new Vector3(0, 0, 100), "lifeTime", 1f);
		var prey = new GameObject("prey") { layer = 17 };
		prey.AddComponent<BoxCollider>();
		prey.transform.position = new Vector3(0, 0, 800);
		missile.layer = 12;
		SceneKit.Set(missile.GetComponent<AutoMove>(), "targeter", missile.Add<SetTargetToNearby>("radius", 1000f, "checkMask", (LayerMask)(1 << 17)));
		var heard = new List<bool>();
		AutoMove.LockUpdate listen = (a, locking) => heard.Add(locking);
		AutoMove.UpdateLock += listen;
		try
		{
			Object.Instantiate(missile);
			Start.Wait(Frame);
			prey.transform.position = new Vector3(3000, 0, 800);
			Start.Wait(1.2f);
			Assert.Equal(new[] { true, false }, heard);
			Assert.Empty(EngineLoop.Exceptions);
		}
		finally
		{
			AutoMove.UpdateLock -= listen;
		}
	}
}
