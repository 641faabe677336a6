using System.Linq;
using UnityEngine;
using Xunit;

// Damage by tag, the Pooler and the Shooter, built as objects and run through the engine loop.
public class WeaponTests
{
	const float Frame = 1f / 60f;

	public WeaponTests()
	{
		EngineLoop.Reset();
	}

	static void Run(float seconds, System.Action eachFrame = null)
	{
		for (float t = 0; t < seconds; t += Frame)
		{
			eachFrame?.Invoke();
			EngineLoop.Step(Frame);
		}
		Assert.Empty(EngineLoop.Exceptions);
	}

	static int Count(string name) => EngineLoop.AllObjects.Count(g => g.name == name + "(Clone)");

	[Theory]
	[InlineData("Untagged", 1)]
	[InlineData("JusticeRay", 5)]
	[InlineData("lasersword", 100)]
	[InlineData("GoalWaypoint", 0)]
	public void TriggerDamageComesFromTheProjectilesTag(string tag, int damage)
	{
		var target = new GameObject("target");
		target.AddComponent<BoxCollider>();
		var d = target.AddComponent<Destructible>();
		d.SetHP(200);
		var shot = new GameObject("shot") { tag = tag, layer = 12 };
		shot.AddComponent<BoxCollider>().isTrigger = true;
		Run(2 * Frame);
		Assert.Equal(200 - damage, d.HP);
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
		Run(Frame);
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
		Run(Frame);
		s.Shoot();
		GameObject[] shots = EngineLoop.AllObjects.Where(g => g.name == "bullet(Clone)").ToArray();
		Assert.Equal(2, shots.Length);
		Assert.All(shots, b => Assert.Equal(10, b.layer));
		Assert.All(shots, b => Assert.True(Vector3.Angle(b.transform.forward, s.target.position - b.transform.position) < 0.1f));
		Assert.Equal(4, s.Ammo);
	}

	[Fact]
	public void HeldFireShootsOncePerBarrelWaitUntilAmmoRunsOut()
	{
		Shooter s = MakeShooter(3, 0.5f);
		Run(0.4f, s.Shoot);
		Assert.Equal(1, Count("bullet"));
		Run(2f, s.Shoot);
		Assert.Equal(3, Count("bullet"));
		Assert.Equal(0, s.Ammo);
	}
}
