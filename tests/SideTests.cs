/*
 * Tests the side scenes and utilities. They cover the particle browser in scene 2 driven by keys,
 * clicks and touches, and pinch zoom on the run camera. They also cover leg sprite timing,
 * click-to-move and square data on the scene 3 grid, map growth during a run, flattening of a 2D
 * CombineInstance array, and the spawner's initial units and items. Each class runs independently
 * against the shared Play harness.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EffectsBrowserTests : Play
{
	static GameObject Effect()
	{
		// Exactly one particle object must exist, so each reshow has to replace the old effect
		// rather than add another.
		return Assert.Single(Engine.Objects, o => o.GetComponent<ParticleSystem>() != null);
	}

	static void Key(KeyCode key, string category, string particle)
	{
		// The browser is driven on key release, then a frame lets the labels update.
		Engine.KeyUp(key);
		Engine.Frame();
		Assert.Equal(category, Text("Text Category_Name"));
		Assert.Equal(particle, Text("Text Particle_Name"));
	}

	static void Touch(params TouchPhase[] phases)
	{
		foreach (TouchPhase phase in phases)
		{
			// Only the phase is set, so each touch is a tap at the default position.
			Engine.Touches(new Touch { phase = phase });
			Engine.Frame();
		}
	}

	[Fact]
	public void BrowsesAndReshows()
	{
		Load(2);
		Engine.Frame();
		Assert.Equal("FIRE", Text("Text Category_Name"));
		Assert.Equal("(1/3) Fire Effect 1", Text("Text Particle_Name"));
		Assert.Equal("Fire Effect 1(Clone)", Effect().name);
		Key(KeyCode.DownArrow, "WATER", "(1/3) Water Effect 1");
		Key(KeyCode.RightArrow, "WATER", "(2/3) Water Effect 2");
		Key(KeyCode.LeftArrow, "WATER", "(1/3) Water Effect 1");
		Key(KeyCode.UpArrow, "FIRE", "(1/3) Fire Effect 1");
		GameObject shown = Effect();
		Key(KeyCode.Space, "FIRE", "(1/3) Fire Effect 1");
		// Space reshows the same effect as a new instance, and the labels stay unchanged.
		Assert.NotSame(shown, shown = Effect());
		Engine.MouseClick(new Vector2(10, 10));
		Run(0.04f);
		Assert.NotSame(shown, shown = Effect());
		Touch(TouchPhase.Began, TouchPhase.Stationary, TouchPhase.Ended);
		Assert.NotSame(shown, shown = Effect());
		// A touch that moved does not reshow the effect, unlike the earlier stationary tap.
		Touch(TouchPhase.Began, TouchPhase.Moved, TouchPhase.Ended);
		Assert.Same(shown, Effect());
		Assert.Equal("Fire Effect 1(Clone)", shown.name);
	}

	[Fact]
	public void CategoriesAndEffectsWrapAround()
	{
		Load(2);
		Engine.Frame();
		// Up from the first category wraps to the last, and Left from the first effect wraps to
		// the third.
		Key(KeyCode.UpArrow, "DARKNESS", "(1/3) Darkness Effect 1");
		Key(KeyCode.DownArrow, "FIRE", "(1/3) Fire Effect 1");
		Key(KeyCode.LeftArrow, "FIRE", "(3/3) Fire Effect 3");
		Key(KeyCode.RightArrow, "FIRE", "(1/3) Fire Effect 1");
		Assert.Equal("Fire Effect 1(Clone)", Effect().name);
	}
}

public class PinchZoomTests : Play
{
	static void Pinch(float closer)
	{
		// Each finger moves half the distance toward the other, so a positive value brings them
		// closer by that many pixels.
		float half = closer / 2;
		Engine.Touches(
			new Touch { fingerId = 0, position = new Vector2(800 + half, 540), deltaPosition = new Vector2(half, 0), phase = TouchPhase.Moved },
			new Touch { fingerId = 1, position = new Vector2(1120 - half, 540), deltaPosition = new Vector2(-half, 0), phase = TouchPhase.Moved });
		Engine.Frame();
	}

	[Fact]
	public void PinchChangesOrthographicSize()
	{
		StartRun();
		Camera camera = Camera.main;
		Assert.Equal(5f, camera.orthographicSize);
		Pinch(20);
		// Size changes by 0.5 per pixel: 5 + 20 × 0.5 = 15, then 15 − 10 × 0.5 = 10. A −200 pinch
		// would give −90, but the size is clamped at 0.1.
		Assert.Equal(15f, camera.orthographicSize, 3);
		Pinch(-10);
		Assert.Equal(10f, camera.orthographicSize, 3);
		Pinch(-200);
		Assert.Equal(0.1f, camera.orthographicSize, 5);
	}
}

public class LegAnimationTests : Play
{
	[Fact]
	public void LegsAlternateEveryTenthSecond()
	{
		StartRun();
		LegSpriteController legs = UnitController.Instance.GetComponentInChildren<LegSpriteController>();
		var toggles = new System.Collections.Generic.List<float>();
		bool open = legs.openLeg.enabled;
		for (int i = 0; i < 50; i++)
		{
			Engine.Frame();
			// In every frame exactly one of the two leg sprites is shown.
			Assert.NotEqual(legs.openLeg.enabled, legs.closedLeg.enabled);
			if (legs.openLeg.enabled != open)
			{
				open = !open;
				toggles.Add(Time.time);
			}
		}
		Assert.InRange(toggles.Count, 9, 10);
		// The gap between consecutive toggles is 0.1 s.
		Assert.All(toggles.Zip(toggles.Skip(1), (a, b) => b - a), d => Assert.Equal(0.1f, d, 3));
	}
}

public class GridUnitTests : Play
{
	[Fact]
	public void ClickMovesUnitToFarSquare()
	{
		Load(3);
		Transform unit = Find("Unit").transform;
		SquareInfo target = WorldManager.Instance.masterSquareArray[15, 15];
		Engine.MouseClick(new Vector2(10, 10));
		Run(1);
		// After one second the unit is 2 units out along the x = y diagonal.
		Assert.Equal(2f, unit.position.magnitude, 1);
		Assert.Equal(unit.position.x, unit.position.y, 3);
		Run(10);
		float left = Vector3.Distance(unit.position, new Vector3(15, 15, 0));
		// The unit stops 0.9 to 1 unit short of (15, 15), yet counts as being on that square, and
		// does not move afterwards.
		Assert.InRange(left, 0.9f, 1f);
		Assert.Same(target, unit.GetComponent<UnitMovementController>().currentSquare);
		Run(1);
		Assert.Equal(left, Vector3.Distance(unit.position, new Vector3(15, 15, 0)));
	}
}

public class MapTests : Play
{
	[Fact]
	public void GridSquaresAndMeshes()
	{
		Load(3);
		WorldManager world = WorldManager.Instance;
		SquareInfo[,] squares = world.masterSquareArray;
		Assert.Equal(new[] { 16, 16 }, new[] { squares.GetLength(0), squares.GetLength(1) });
		for (int c = 0; c < 16; c++)
		{
			for (int r = 0; r < 16; r++)
			{
				SquareInfo s = squares[c, r];
				// Square (c, r) sits at world (c, r, 0.2); each square is a quad of 4 vertices and
				// 2 triangles with upward normals.
				Assert.Equal(new Vector3(c, r, 0.2f), s.worldPosition);
				Assert.Equal(4, s.localMesh.vertices.Length);
				Assert.Equal(6, s.localMesh.triangles.Length);
				Assert.All(s.localMesh.normals, n => Assert.Equal(new Vector3(0, 1, 0), n));
				// The first 8 columns use uv2, and the rest use the shared mesh's UVs.
				Assert.Equal(c < 8 ? world.uv2 : world.flatSquareSharedMesh.uv, s.localMesh.uv);
			}
		}
		HexChunk chunk = squares[8, 0].parentChunk;
		for (int i = 0; i < 100; i++)
		{
			// A hundred samples check that a chunk's random square always belongs to that chunk.
			Assert.Same(chunk, chunk.GetRandomSquare().parentChunk);
		}
	}

	[Fact]
	public void GameMapGrowsAheadOfCamera()
	{
		StartRun();
		Assert.Equal(new[] { 16, 5 }, new[] { WorldManager.Instance.masterSquareArray.GetLength(0), WorldManager.Instance.masterSquareArray.GetLength(1) });
		int before = Engine.Objects.Count(o => o.GetComponent<HexChunk>() != null);
		Run(8);
		HexChunk[] chunks = Engine.Objects.Select(o => o.GetComponent<HexChunk>()).Where(h => h != null).ToArray();
		Assert.True(chunks.Length > before);
		// Chunks are found in xSector order 0, 1, 2, and so on, with no gaps.
		Assert.Equal(Enumerable.Range(0, chunks.Length), chunks.Select(h => h.xSector));
		// Counting each chunk as 8 units wide, the map reaches at least 16.8 past the camera.
		Assert.True(chunks.Length * 8 >= Camera.main.transform.position.x + 16.8f);
	}

	[Fact]
	public void ToSingleArrayIsRowMajor()
	{
		var grid = new CombineInstance[2, 3];
		var meshes = Enumerable.Range(0, 6).Select(i => new Mesh()).ToArray();
		for (int i = 0; i < 6; i++)
		{
			// Filled row by row, so for example i = 4 lands at [1, 1]; a row-major flatten returns
			// meshes 0 to 5 in order.
			grid[i / 3, i % 3].mesh = meshes[i];
		}
		CivGridUtility.ToSingleArray(grid, out CombineInstance[] flat);
		Assert.Equal(meshes, flat.Select(c => c.mesh));
	}
}

public class SpawnTests : Play
{
	[Theory]
	[InlineData(0, "Gray(Clone)")]
	[InlineData(1, "Orange(Clone)")]
	[InlineData(2, "Red(Clone)")]
	public void InitialStudentsFollowPrisonerLevel(int level, string prefab)
	{
		StartRun();
		// The level is set after StartRun, so only this spawn call reads it.
		PlayerPrefs.SetInt("currentPrisonerLevel", level);
		var old = Engine.Objects.ToList();
		int enemies = GameController.Instance.enemyPrisoners.Count;
		UnitSpawner.Instance.SpawnInitialStudents();
		GameObject[] made = Engine.Objects.Except(old).Where(o => o.GetComponent<UnitRenderController>() != null).ToArray();
		Assert.Equal(5, made.Length);
		// All five units use the level's prefab, the first is the player, and the other four keep
		// a Gray shirtType whatever the prefab.
		Assert.All(made, p => Assert.Equal(prefab, p.name));
		Assert.Same(made[0], UnitController.Instance.gameObject);
		EnemyPrisonerController[] epcs = made.Skip(1).Select(p => p.GetComponent<EnemyPrisonerController>()).ToArray();
		Assert.All(epcs, e => Assert.Equal(EnemyPrisonerController.ShirtType.Gray, e.shirtType));
		// The four are appended to enemyPrisoners in spawn order.
		Assert.Equal(epcs, GameController.Instance.enemyPrisoners.Skip(enemies));
	}

	[Fact]
	public void SpawnItemLoadsItsPrefab()
	{
		StartRun();
		Assert.Equal("Cash(Clone)", UnitSpawner.Instance.SpawnItem(EnemyPrisonerController.ItemType.Cash).name);
		Assert.Contains("Called", log.ToString());
	}
}
