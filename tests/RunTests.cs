/*
 * Exercises the endless-run mode through its public singletons, checking player steering limits,
 * the attack and its cooldown, how prisoners sleep, wake, chase and knock the player down,
 * knockdown length, shirt choice, the police column and right-side officers, bounty coins and coin
 * pickup. Most tests call StartRun, then Clear to empty the generated chunks, then place units by
 * hand with Spawn at fixed offsets from the player. They then advance time with Run or
 * Engine.Frame and assert on positions, flags and UI text. The 0.8 offset is inside attack and
 * contact reach, while 6 is outside it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using S = EnemyPrisonerController.ShirtType;

public class RunTests : Play
{
	static Transform Player { get { return UnitController.Instance.transform; } }

	static Transform Cam { get { return Camera.main.transform; } }

	// Removes the chunks' prisoners, right-side police and coins, and stops new chunks.
	static void Clear(GameObject keep = null)
	{
		// One short step first, then every object carrying a Coin or CameraViewChecker is
		// destroyed, including any that neither list tracks.
		Run(0.04f);
		foreach (GameObject g in Engine.Objects)
		{
			// The keep object is spared so a test can hold on to one generated prisoner or
			// officer.
			if (g != keep && (g.GetComponent<Coin>() || g.GetComponent<CameraViewChecker>()))
			{
				Object.Destroy(g);
			}
		}
		// Object.Destroy does not remove entries from these lists, so they are emptied here to
		// stop later code from reaching destroyed units.
		GameController.Instance.enemyPrisoners.Clear();
		GameController.Instance.policeOnRight.Clear();
		WorldManager.Instance.enabled = false;
		// Destroy takes effect at the end of a frame, so one frame is run before the test
		// continues.
		Engine.Frame();
	}

	static EnemyPrisonerController Spawn(S shirt, float dx, bool awake)
	{
		// The shirt's enum name is passed as the prefab name, which is why spawned prisoners are
		// named after their shirt.
		GameObject g = UnitSpawner.Instance.SpawnPrisoner(shirt.ToString(), "", "Black", "0");
		g.transform.position = Player.position + new Vector3(dx, 0, 0);
		EnemyPrisonerController e = g.AddComponent<EnemyPrisonerController>();
		e.shirtType = shirt;
		// A disabled controller stands for a sleeping prisoner, matching how chunk prisoners
		// arrive; awake ones attack the player on contact.
		e.enabled = awake;
		return e;
	}

	static void Hold(string button, float seconds)
	{
		Engine.PointerDown(Find(button));
		Run(seconds);
		Engine.PointerUp(Find(button));
	}

	/// <summary>
	/// Player x minus camera x; the steering test expects it to stop near ±8.83.
	/// </summary>
	static float Rel { get { return Player.position.x - Cam.position.x; } }

	[Fact]
	public void RunsRightAndSteersWithinBounds()
	{
		StartRun();
		Clear();
		// The left column is removed so that it cannot reach the player during the long holds.
		foreach (PoliceController c in GameController.Instance.policeColumnOnLeft)
		{
			Object.Destroy(c.gameObject);
		}
		float x = Player.position.x, c0 = Cam.position.x;
		Run(1);
		// Both player and camera advance 2 units in one second.
		Assert.Equal(x + 2, Player.position.x, 2);
		Assert.Equal(c0 + 2, Cam.position.x, 2);
		Hold("Up", 0.5f);
		Assert.Equal(3, Player.position.y, 2);
		Hold("Up", 1);
		// Holding Up for another full second only reaches about 4, so upward steering is capped
		// there.
		Assert.InRange(Player.position.y, 3.99f, 4.05f);
		PlayerPrefs.SetInt("speed", 2);
		Hold("Down", 0.5f);
		// With speed set to 2, half a second of Down moves from about 4 to about 2.5, which is 3
		// units per second.
		Assert.InRange(Player.position.y, 2.49f, 2.55f);
		Hold("Down", 2);
		Assert.InRange(Player.position.y, -0.07f, 0.01f);
		Hold("Right", 5);
		Assert.InRange(Rel, 8.79f, 8.87f);
		Hold("Left", 7);
		// Right and Left end symmetric, about 8.83 ahead of or behind the camera.
		Assert.InRange(Rel, -8.87f, -8.79f);
	}

	[Fact]
	public void AttackSwingsKnocksDownAllInReachAndCoolsDown()
	{
		StartRun();
		Clear();
		// All three are asleep so none of them attacks back; only the two at ±0.8 are in reach, on
		// both sides.
		EnemyPrisonerController front = Spawn(S.Gray, 0.8f, false), back = Spawn(S.Gray, -0.8f, false), far = Spawn(S.Gray, 6, false);
		Engine.Frame();
		AudioSource sound = Player.GetComponent<AudioSource>();
		AudioClip[] clips = Player.GetComponent<PrisonerSounds>().clips;
		Click("Attack");
		// A swing tilts the player -20 degrees about z.
		Assert.Equal(Quaternion.Euler(0, 0, -20).z, Player.rotation.z, 3);
		Assert.True(front.knockedDown && back.knockedDown && !far.knockedDown);
		Assert.Equal("2", Text("Takedowns"));
		// Clip 2 plays when the swing lands a hit.
		Assert.Same(clips[2], sound.clip);
		Assert.True(sound.isPlaying);
		Run(0.5f);
		// A click half a second after the first is ignored while cooling down: no tilt and no
		// sound.
		Click("Attack");
		Assert.Equal(0, Player.rotation.z);
		Assert.False(sound.isPlaying);
		Run(1);
		Click("Attack");
		Assert.NotEqual(0, Player.rotation.z);
		// After the cooldown the swing works, but it hits nothing new, so clip 1 plays and the
		// count stays at 2.
		Assert.Same(clips[1], sound.clip);
		Assert.True(sound.isPlaying);
		Assert.Equal("2", Text("Takedowns"));
	}

	[Fact]
	public void PrisonersComeAsleepWakeInViewRunAndKnockDown()
	{
		StartRun();
		List<EnemyPrisonerController> list = GameController.Instance.enemyPrisoners;
		Assert.Empty(list);
		// A chunk may add no prisoners, so regeneration is retried up to 10 times until one is
		// tracked.
		for (int i = 0; i < 10 && list.Count == 0; i++)
		{
			Find("Chunk 2").AddComponent<PlatformRegenerator>();
			Engine.Frame();
		}
		Assert.All(list, e => Assert.False(e.enabled));
		EnemyPrisonerController e = list[0];
		Clear(e.gameObject);
		// Out of view, on a row away from the player.
		e.transform.position = new Vector3(Cam.position.x + 11, 0, 0);
		Run(0.5f);
		Assert.False(e.enabled);
		// Still asleep at 0.5 s but awake by 2 s in view.
		Run(1.5f);
		Assert.True(e.enabled);
		float x = e.transform.position.x;
		Run(1);
		// An awake prisoner advances 1 unit per second.
		Assert.Equal(x + 1, e.transform.position.x, 2);
		e.transform.position = Player.position + new Vector3(0.8f, 0, 0);
		Engine.Frame();
		// Touching the player at 0.8 ahead knocks the player down.
		Assert.True(UnitController.Instance.knockedDown);
	}

	[Theory]
	[InlineData(S.Gray, 0, 0.5f)]
	[InlineData(S.Orange, 0, 0.65f)]
	[InlineData(S.Red, 4, 0.6f)]
	public void KnockdownLastsByShirtAndStamina(S shirt, int stamina, float seconds)
	{
		PlayerPrefs.SetInt("stamina", stamina);
		StartRun();
		Clear();
		Spawn(shirt, 0.8f, true);
		Engine.Frame();
		// Checked 0.04 s before the expected end and again 0.02 s after it.
		Run(seconds - 0.04f);
		Assert.True(UnitController.Instance.knockedDown);
		Run(0.06f);
		Assert.False(UnitController.Instance.knockedDown);
	}

	[Theory]
	[InlineData(0f, 0, S.Gray)]
	[InlineData(50f, 1, S.Orange)]
	[InlineData(99f, 2, S.Red)]
	[InlineData(900f, 0, S.Red)]
	public void NewPrisonerShirtsByDistanceAndLevel(float distance, int level, S shirt)
	{
		PlayerPrefs.SetInt("currentPrisonerLevel", level);
		StartRun();
		List<EnemyPrisonerController> seen = new List<EnemyPrisonerController>();
		// A chunk adds 0 to 2 prisoners, and only while fewer than 6 are tracked.
		for (int i = 0; i < 10; i++)
		{
			// Distance is reset before each regeneration, and the list is cleared so the count
			// stays under 6.
			GameController.Instance.distance = distance;
			GameController.Instance.enemyPrisoners.Clear();
			Find("Chunk 2").AddComponent<PlatformRegenerator>();
			Engine.Frame();
			seen.AddRange(GameController.Instance.enemyPrisoners);
		}
		Assert.NotEmpty(seen);
		Assert.All(seen, e => Assert.Equal(shirt, e.shirtType));
		Assert.All(seen, e => Assert.StartsWith(shirt.ToString(), e.name));
	}

	[Fact]
	public void PoliceChaseFallBackWarnLeaveAndEndTheRun()
	{
		StartRun();
		Run(0.04f);
		// Chunk 3's officer, kept off the player's row.
		PoliceController right = GameController.Instance.policeOnRight[1];
		Clear(right.gameObject);
		right.transform.position += new Vector3(0, 4 - right.transform.position.y, 0);
		List<PoliceController> column = GameController.Instance.policeColumnOnLeft;
		float x = column[0].transform.position.x, c0 = Cam.position.x;
		Run(1);
		// The column moves 2.2 units per second against the camera's 2, so it gains on the player.
		Assert.Equal(x + 2.2f, column[0].transform.position.x, 2);
		Assert.Equal(c0 + 2, Cam.position.x, 2);
		EnemyPrisonerController e = Spawn(S.Gray, 0, false);
		e.transform.position = column[0].transform.position + new Vector3(0.5f, 0, 0);
		Engine.Frame();
		// A prisoner 0.5 ahead of the lead officer is destroyed on contact, and the whole column
		// stops.
		Assert.True(e == null);
		Assert.All(column, c => Assert.Equal(PoliceController.Orientation.Stop, c.orientation));
		Run(1);
		Assert.All(column, c => Assert.Equal(PoliceController.Orientation.Right, c.orientation));
		// After one second the column moves on, its lead settling about 8.5 to 8.9 behind the
		// camera.
		Assert.InRange(column[0].transform.position.x - Cam.position.x, -8.9f, -8.5f);
		Run(1);
		Assert.False(right.enabled);
		// A second later the right officer is disabled and a Notice object appears; the loop waits
		// up to 400 frames for the officer to resume.
		Assert.NotNull(GameObject.Find("Notice(Clone)"));
		for (int i = 0; i < 400 && !right.enabled; i++)
		{
			Engine.Frame();
		}
		Assert.Null(GameObject.Find("Notice(Clone)"));
		Run(3);
		Assert.True(right);
		Run(4);
		// The officer still exists 3 s after resuming but is gone 4 s later, leaving policeOnRight
		// empty.
		Assert.False(right);
		Assert.Empty(GameController.Instance.policeOnRight);
		column[2].transform.position = Player.position - new Vector3(0.5f, 0, 0);
		Engine.Frame();
		// An officer 0.5 behind the player ends the run.
		Assert.False(GameController.Instance.gameInProgress);
		Find("EndGameDialog");
	}

	[Theory]
	[InlineData(0)]
	[InlineData(1)]
	[InlineData(2)]
	public void BountyOnlyForThePlayersKnockdowns(int knockedBy)
	{
		StartRun();
		Clear();
		EnemyPrisonerController e = Spawn(S.Gray, 0.8f, false);
		// 1: another prisoner's attack on the player knocks it down too; 2: the player's.
		if (knockedBy == 1)
		{
			// At 0.4 this awake prisoner is within reach of both the player and e.
			Spawn(S.Gray, 0.4f, true);
		}
		Engine.Frame();
		if (knockedBy == 2)
		{
			Click("Attack");
		}
		Assert.Equal(knockedBy > 0, e.knockedDown);
		e.transform.position = GameController.Instance.policeColumnOnLeft[0].transform.position + new Vector3(0.5f, 0, 0);
		Engine.Frame();
		Assert.True(e == null);
		// Only a knockdown by the player pays 5 coins when the officer takes the prisoner.
		Assert.Equal(knockedBy == 2 ? "5" : "0", Text("Coins"));
		Run(0.9f);
		// The Bounty popup is still up at 0.9 s and gone by 1.02 s.
		Assert.Equal(knockedBy == 2, GameObject.Find("Bounty(Clone)") != null);
		Run(0.12f);
		Assert.Null(GameObject.Find("Bounty(Clone)"));
	}

	[Fact]
	public void CoinsComeWithLuckArePickedUpAndLeftBehind()
	{
		PlayerPrefs.SetInt("luck", 18);
		StartRun();
		Engine.Frame();
		Engine.Frame();
		// With luck 18 the first two frames place 4 coins.
		Assert.Equal(4, Engine.Objects.Count(g => g.GetComponent<Coin>()));
		Clear();
		GameObject coin = UnitSpawner.Instance.SpawnCoin();
		coin.transform.position = Player.position + new Vector3(1, 0, 0);
		Run(0.3f);
		Assert.Equal("1", Text("Coins"));
		// A coin 1 unit ahead is collected within 0.3 s, keeps playing its sound, and is removed
		// within another 0.3 s.
		Assert.True(coin && coin.GetComponent<AudioSource>().isPlaying);
		Run(0.3f);
		Assert.False(coin);
		coin = UnitSpawner.Instance.SpawnCoin();
		coin.transform.position = new Vector3(Cam.position.x - 8.5f, 0, 0);
		Engine.Frame();
		Assert.True(coin);
		Run(1.1f);
		// A coin 8.5 behind the camera survives a frame but is removed within 1.1 s.
		Assert.False(coin);
	}
}
