/*
 * Runs the in-game side of the match in scene 1. It takes over the room listener, spawns the local
 * unit, and announces itself to peers with a CharacterData and a SceneCheckins. Messages from
 * other devices fill otherPlayers and sceneCheckins through MultiplayerManager. The host starts
 * the game once every other participant has checked in.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;
using UnityEngine;

public class MultiplayerManagerHolder : MonoBehaviour
{
	MultiplayerManager multiplayerManager;
	public static MultiplayerManagerHolder Instance;
	public ParticipantData pd;
	public List<GameObject> otherPlayers;
	public List<SceneCheckins> sceneCheckins;
	public bool gameStarted = false;

	void Awake()
	{
		Instance = this;
	}

	void Start()
	{
		multiplayerManager = GooglePlaySignIn.Instance.multiplayerManager;

		// The lobby object was kept across the scene load only to hand over the listener, so its
		// reference is copied first.
		UnityEngine.Object.Destroy(GooglePlaySignIn.Instance.gameObject);

		Participant p = PlayGamesPlatform.Instance.RealTime.GetSelf();
		pd = new ParticipantData(p.ParticipantId);

		CharacterData cd = CreateMyCharacterData();

		GameObject go = UnitSpawner.Instance.SpawnUnit(cd);
		go.AddComponent<UnitController>();

		// Peers spawn an opponent unit from this. The check-in sent next tells the host that this
		// device has loaded the scene.
		SendAllClients(cd);

		SceneCheckins sc = new SceneCheckins();
		SendAllClients(sc);

	}
	CharacterData CreateMyCharacterData()
	{
		string shirtColor = UnitSpawner.Instance.shirtColors[UnityEngine.Random.Range(0, UnitSpawner.Instance.shirtColors.Length)];
		int hairColorIndex = UnityEngine.Random.Range(0, UnitSpawner.Instance.hairColors.Length);

		string gender = string.Empty;
		string styleNumber = "0";

		CharacterData cd = new CharacterData(pd, shirtColor, gender, UnitSpawner.Instance.hairColors[hairColorIndex], styleNumber);
		return cd;
	}
	public void SendAllClients(object obj)
	{
		BinaryFormatter bf = new BinaryFormatter();
		using (MemoryStream ms = new MemoryStream())
		{
			bf.Serialize(ms, obj);
			PlayGamesPlatform.Instance.RealTime.SendMessageToAll(true, ms.ToArray());
		}
	}
	public void SendAllClientsUnreliable(object obj)
	{
		BinaryFormatter bf = new BinaryFormatter();
		using (MemoryStream ms = new MemoryStream())
		{
			bf.Serialize(ms, obj);
			// Passing false requests unreliable delivery.
			PlayGamesPlatform.Instance.RealTime.SendMessageToAll(false, ms.ToArray());
		}
	}

	void Update()
	{
		// Check-ins cover everyone but the host, so four participants need three. Setting
		// gameStarted prevents a second broadcast.
		if (!gameStarted && PlayGamesPlatform.Instance.RealTime.GetConnectedParticipants()[0] == PlayGamesPlatform.Instance.RealTime.GetSelf()
			&& sceneCheckins.Count >= PlayGamesPlatform.Instance.RealTime.GetConnectedParticipants().Count - 1)
		{
			gameStarted = true;

			StartGameAction sga = new StartGameAction();
			SendAllClients(sga);

			GameController.Instance.StartGame();
		}
	}
}
