/*
 * Builds small worlds by hand and steps the engine loop frame by frame to check how the game's
 * scripts react: a hull crossing a trigger water volume, a turret placed above ground, and paths
 * across a grid of navigation cells. Each test creates its objects, then asserts on their state,
 * on raised events and on EngineLoop.Exceptions.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The engine's physics and the pathfinder as the game's own scripts use them.
public class WorldTests
{
	/// <summary>
	/// xUnit builds a new instance for each test, so every test starts from a reset loop.
	/// </summary>
	public WorldTests()
	{
		EngineLoop.Reset();
	}

	[Fact]
	public void EnteringTheWaterVolumeRaisesBreachedAndTheSplash()
	{
		var water = new GameObject("water") { layer = 28 };
		water.AddComponent<BoxCollider>().isTrigger = true;
		// The box is 10 high and centred at the origin, so its top is at y 5, the
		// WaterSurfacePoint checked below.
		water.transform.localScale = new Vector3(100, 10, 100);
		var hull = new GameObject("hull");
		hull.transform.position = new Vector3(0, 50, 0);
		hull.AddComponent<BoxCollider>();
		var sub = hull.AddComponent<Submersible>();
		var breaches = new List<bool>();
		var splashes = new List<bool>();
		sub.Breached += toSurface => breaches.Add(toSurface);
		Submersible.ObjBreacher splash = (pos, size, toSurface) => splashes.Add(toSurface);
		Submersible.BreachedSurface += splash;
		// The splash event is static, so it is unsubscribed in finally to keep it from outliving
		// the test.
		try
		{
			EngineLoop.Step(Program.FrameTime);
			hull.transform.position = Vector3.zero;
			EngineLoop.Step(Program.FrameTime);
			Assert.True(sub.Submersed);
			Assert.Equal(5, sub.WaterSurfacePoint, 3);
			hull.transform.position = new Vector3(0, 50, 0);
			EngineLoop.Step(Program.FrameTime);
		}
		finally
		{
			Submersible.BreachedSurface -= splash;
		}
		// The instance event is expected one more time than the splash, which is expected only on
		// entering (false) and leaving (true).
		Assert.Equal(new[] { false, false, true }, breaches);
		Assert.Equal(new[] { false, true }, splashes);
		Assert.Empty(EngineLoop.Exceptions);
	}

	// A gun emplacement wakes on the ground (layer 9) within 1000 of it, above or below.
	[Fact]
	public void ATurretIsSnappedToTheGroundUnderIt()
	{
		var ground = new GameObject("ground") { layer = 9 };
		ground.AddComponent<BoxCollider>();
		ground.transform.localScale = new Vector3(1000, 100, 1000);
		Destructible gun = MissionScene.Turret("gun", new Vector3(0, 300, 0), false);
		// The ground is 100 high and centred at 0, so its top is at 50 and the turret placed at
		// 300 drops 250.
		Assert.Equal(50, gun.transform.position.y, 3);
	}

	[Fact]
	public void PathGoesAroundAClosedCell()
	{
		// A 3 x 3 grid of cells 1000 apart; the middle one is closed.
		var cells = new NavSpace[3, 3];
		for (int x = 0; x < 3; x++)
			for (int z = 0; z < 3; z++)
			{
				cells[x, z] = new GameObject("cell " + x + z).AddComponent<NavSpace>();
				cells[x, z].transform.position = cells[x, z].Position = new Vector3(x * 1000, 0, z * 1000);
			}
		for (int x = 0; x < 3; x++)
			for (int z = 0; z < 3; z++)
			{
				if (x < 2) cells[x, z].East = cells[x + 1, z];
				if (x > 0) cells[x, z].West = cells[x - 1, z];
				if (z < 2) cells[x, z].North = cells[x, z + 1];
				if (z > 0) cells[x, z].South = cells[x, z - 1];
			}
		var level = new GameObject("level").AddComponent<LevelSpace>();

		// Open grid: (0,1), (1,1), (2,1).
		Assert.Equal(3, level.RecalculatePath(cells[0, 1], cells[2, 1]).Count);
		cells[1, 1].Closed = true;
		List<NavSpace> path = level.RecalculatePath(cells[0, 1], cells[2, 1]);
		// A detour such as (0,1), (0,0), (1,0), (2,0), (2,1).
		Assert.Equal(5, path.Count);
		Assert.DoesNotContain(cells[1, 1], path);
		Assert.Equal(cells[2, 1], path[path.Count - 1]);
		cells[1, 0].Closed = cells[1, 2].Closed = true;
		// With every cell of column 1 closed, no route remains.
		Assert.Null(level.RecalculatePath(cells[0, 1], cells[2, 1]));
	}
}
