/*
 * Menu and real-time room tests. This copy of the game plays against a Peer, a second
 * RealTimeClient in the same process that joins the same quick game. Messages go both ways as
 * BinaryFormatter bytes. The peer records every object it receives, so tests can count messages by
 * type. Tests wait by pumping engine frames with short sleeps until a condition holds or eight
 * seconds of wall time pass.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuAndRoomTests : Play, IDisposable
{
	/// <summary>
	/// Each test instance takes the next port through GPG_ROOM_PORT, so one test's room does not
	/// meet another's.
	/// </summary>
	static int port = 26590;
	readonly Peer peer = new Peer();

	/// <summary>
	/// CreateQuickGame asks for 1 to 7 opponents, which is why a full room reads as 8 players.
	/// </summary>
	sealed class Peer : RealTimeMultiplayerListener
	{
		public readonly RealTimeClient client = new RealTimeClient();
		public readonly List<object> got = new List<object>();
		public ParticipantData Pd { get { return new ParticipantData(client.GetSelf().ParticipantId); } }
		public void Join() { client.CreateQuickGame(1, 7, 0, this); }
		public void Send(object o) { client.SendMessageToAll(true, Bytes(o)); }
		public void OnRoomSetupProgress(float percent) { }
		public void OnRoomConnected(bool success) { }
		public void OnLeftRoom() { }
		public void OnParticipantLeft(Participant participant) { }
		public void OnPeersConnected(string[] participantIds) { }
		public void OnPeersDisconnected(string[] participantIds) { }
		/// <summary>
		/// Every message is deserialised as it arrives and kept, whatever its type.
		/// </summary>
		public void OnRealTimeMessageReceived(bool isReliable, string senderId, byte[] data) { got.Add(new BinaryFormatter().Deserialize(new MemoryStream(data))); }
	}

	public MenuAndRoomTests() { Environment.SetEnvironmentVariable("GPG_ROOM_PORT", (port++).ToString()); }

	/// <summary>
	/// Leaves the peer's room before the base class tears down the engine.
	/// </summary>
	public new void Dispose()
	{
		peer.client.Leave();
		base.Dispose();
	}

	static byte[] Bytes(object o)
	{
		MemoryStream ms = new MemoryStream();
		new BinaryFormatter().Serialize(ms, o);
		return ms.ToArray();
	}

	static int Scene { get { return SceneManager.GetActiveScene().buildIndex; } }

	static string Self { get { return PlayGamesPlatform.Instance.RealTime.GetSelf().ParticipantId; } }

	static List<GameObject> Others { get { return MultiplayerManagerHolder.Instance.otherPlayers; } }

	List<T> Got<T>() { return peer.got.OfType<T>().ToList(); }

	/// <summary>
	/// Returns the last check of the condition, so a timeout gives false to the assert instead of
	/// throwing. The sleep gives the clients' network work time between frames.
	/// </summary>
	static bool Until(Func<bool> done)
	{
		DateTime end = DateTime.Now.AddSeconds(8);
		while (!done() && DateTime.Now < end)
		{
			Engine.Frame();
			Thread.Sleep(5);
		}
		return done();
	}

	static void Pump(int frames)
	{
		for (int i = 0; i < frames; i++)
		{
			Engine.Frame();
			Thread.Sleep(5);
		}
	}

	static void Menu()
	{
		Load(0);
		Engine.Frame();
	}

	// This copy serves the room, the peer joins, and after 4 s both are in scene 1.
	void Room()
	{
		Menu();
		Click("QuickGame");
		peer.Join();
		Assert.True(Until(() => Scene == 1));
	}

	CharacterData PeerCharacter() { return new CharacterData(peer.Pd, "Red", string.Empty, "Black", "0"); }

	/// <summary>
	/// The host starts the game only after it has both the peer's character and its check-in.
	/// </summary>
	void InGame()
	{
		Room();
		peer.Send(PeerCharacter());
		peer.Send(new SceneCheckins());
		Assert.True(Until(() => GameController.Instance.gameInProgress));
	}

	[Fact]
	public void TitleSlidesThroughItsPointsThenLoadsTheGame()
	{
		// Records the title's x once per frame until scene 1 loads. The slide takes 94 to 98
		// frames and never moves left; samples at frames 26 and 76 and the last frame pin its
		// path.
		Load(0);
		List<float> xs = new List<float>();
		while (Scene == 0 && xs.Count < 200)
		{
			xs.Add(Find("Title").transform.position.x);
			Engine.Frame();
		}
		Assert.Equal(1, Scene);
		Assert.InRange(xs.Count, 94, 98);
		Assert.InRange(xs[26], -2.5f, -1.9f);
		Assert.InRange(xs[76], 1.8f, 2.1f);
		Assert.InRange(xs.Last(), 11.4f, 12f);
		Assert.True(xs.Zip(xs.Skip(1)).All(p => p.First <= p.Second));
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void SignInLogsAndHidesTheButtonOnlyOnSuccess(bool refuses)
	{
		Load(0);
		// With refuses set, sign-in fails, Authenticated is not logged and the button stays.
		Social.localUser.refuses = refuses;
		Click("SignIn");
		Assert.Contains("Trying to sign in", log.ToString());
		Assert.Equal(!refuses, log.ToString().Contains("Authenticated"));
		Assert.Equal(refuses, GameObject.Find("SignIn") != null);
	}

	[Fact]
	public void QuickGameWaitsThenTheFirstTakesEveryoneToTheGame()
	{
		Menu();
		Click("QuickGame");
		Assert.Null(GameObject.Find("MainMenu"));
		Assert.Equal("Connecting to a room", Text("WaitingText"));
		peer.Join();
		Assert.True(Until(() => Text("WaitingText").StartsWith("Waiting for players")));
		// The dot count cycles while this copy waits as host. About 4 s after the peer connects,
		// it sends a single SceneAction for scene 1 and loads that scene itself.
		float connected = Time.time;
		HashSet<string> texts = new HashSet<string>();
		while (Scene == 0 && Time.time - connected < 5)
		{
			texts.Add(Text("WaitingText"));
			Pump(1);
		}
		Assert.InRange(Time.time - connected, 3.9f, 4.3f);
		Assert.Superset(new HashSet<string> { "Waiting for players (2/8).", "Waiting for players (2/8)..", "Waiting for players (2/8)..." }, texts);
		Assert.True(Until(() => Got<SceneAction>().Count == 1));
		Assert.Equal(1, Got<SceneAction>()[0].sceneToSwitchTo);
	}

	[Fact]
	public void AJoinedCopyFollowsTheHostAndStartsNothingItself()
	{
		// The peer joined first, so this copy is the one that follows. It neither switches scenes
		// for 6 s nor sends anything, and check-ins alone do not start its game; only
		// StartGameAction does.
		Menu();
		peer.Join();
		Click("QuickGame");
		Assert.True(Until(() => Text("WaitingText").Contains("(2/8)")));
		Run(6);
		Assert.Equal(0, Scene);
		Assert.Empty(peer.got);
		peer.Send(new SceneAction(1));
		Assert.True(Until(() => Scene == 1));
		peer.Send(new SceneCheckins());
		Pump(20);
		Assert.False(GameController.Instance.gameInProgress);
		peer.Send(new StartGameAction());
		Assert.True(Until(() => GameController.Instance.gameInProgress));
	}

	[Fact]
	public void TheHostStartsTheGameOnceEveryPeerHasCheckedIn()
	{
		// The host sends its own character and check-in. The peer's CharacterData spawns one
		// opponent, separate from the local unit, and the game starts and is broadcast only after
		// the peer's check-in.
		Room();
		Assert.True(Until(() => Got<SceneCheckins>().Count == 1 && Got<CharacterData>().Count == 1));
		Assert.Equal(Self, Got<CharacterData>()[0].pd.participantId);
		Assert.True(UnitController.Instance != null);
		peer.Send(PeerCharacter());
		Assert.True(Until(() => Others.Count == 1));
		Assert.Equal(peer.Pd.participantId, Others[0].GetComponent<UnitControllerOpponent>().pd.participantId);
		Assert.NotSame(UnitController.Instance.gameObject, Others[0]);
		Pump(20);
		Assert.False(GameController.Instance.gameInProgress);
		peer.Send(new SceneCheckins());
		Assert.True(Until(() => Got<StartGameAction>().Count == 1));
		Assert.True(GameController.Instance.gameInProgress);
	}

	[Fact]
	public void PositionsAndPressesReachTheOtherPlayers()
	{
		InGame();
		peer.got.Clear();
		Pump(100);
		List<PlayerUpdateAction> updates = Got<PlayerUpdateAction>();
		// 100 frames of about 5 ms or more bring 3 or 4 position updates. A press and a release of
		// Up are sent as Up and NUp.
		Assert.InRange(updates.Count, 3, 4);
		Assert.All(updates, u => Assert.Equal(Self, u.pd.participantId));
		Engine.PointerDown(Find("Up"));
		Assert.True(Until(() => Got<InputAction>().Any(a => a.action == InputAction.Action.Up && a.pd.participantId == Self)));
		Engine.PointerUp(Find("Up"));
		Assert.True(Until(() => Got<InputAction>().Any(a => a.action == InputAction.Action.NUp && a.pd.participantId == Self)));
		Transform opponent = Others[0].transform;
		// Incoming updates place the opponent, and an incoming Up lifts it above 1.5.
		peer.Send(new PlayerUpdateAction(peer.Pd, 30, 1, 0));
		Assert.True(Until(() => Math.Abs(opponent.position.x - 30) < 0.1f && opponent.position.y == 1));
		peer.Send(new InputAction(peer.Pd, InputAction.Action.Up));
		Assert.True(Until(() => opponent.position.y > 1.5f));
	}

	[Fact]
	public void MessagesOfForeignTypesAreRefused()
	{
		Room();
		// A dictionary is not one of the message types the game accepts: it is logged as a
		// SerializationException, no opponent appears, and a valid message after it still works.
		peer.Send(new Dictionary<string, string> { { "pd", Self } });
		Assert.True(Until(() => log.ToString().Contains("ERROR: SerializationException")));
		Assert.Contains("Unexpected message type", log.ToString());
		Assert.Empty(Others);
		peer.Send(PeerCharacter());
		Assert.True(Until(() => Others.Count == 1));
	}

	[Fact]
	public void ResetGoesBackToTheMenuAndTheTimeKeeperStaysSingle()
	{
		// Counts about one second of play before GameOver.
		StartRun();
		PersistentTimeKeeper keeper = PersistentTimeKeeper.Instance;
		Run(1);
		float inRun = keeper.totalTimeInGame;
		Assert.InRange(inRun, 0.95f, 1.1f);
		GameController.Instance.GameOver();
		Run(1);
		Click("Reset");
		Assert.Equal(0, Scene);
		Run(1);
		// Back in the menu, a second keeper is refused with "Already here", leaving the first one.
		// Its total did not grow outside the run and grows again once play resumes.
		Assert.Single(Engine.Objects, o => o.GetComponent<PersistentTimeKeeper>() != null);
		Assert.Same(keeper, PersistentTimeKeeper.Instance);
		Assert.Contains("Already here", log.ToString());
		Assert.Equal(inRun, keeper.totalTimeInGame);
		Click("Play");
		Run(1);
		Assert.InRange(keeper.totalTimeInGame - inRun, 0.95f, 1.1f);
	}
}
