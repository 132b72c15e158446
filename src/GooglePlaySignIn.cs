/*
 * Drives the pre-game lobby. It signs the user in, starts a quick real-time match with
 * MultiplayerManager as the room listener, and animates a waiting label. Once the room connects,
 * BeginRoomOperations decides whether this device hosts, then starts coroutines that refresh the
 * participant list and, on the host, count time in the queue. Update on the host waits until
 * enough players and time have gathered, broadcasts a scene switch, and loads scene 1 itself.
 * Setting doneWaiting ends every loop.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GooglePlaySignIn : MonoBehaviour
{
	/// <summary>
	/// Set in Awake so MultiplayerManager callbacks, which hold no reference to this object, can
	/// reach it.
	/// </summary>
	public static GooglePlaySignIn Instance;
	public uint minOpponents;
	public uint maxOpponents;
	public GameObject signInButton;
	public GameObject mainMenu;
	public GameObject waitingForPlayers;
	public Text waitingText;
	/// <summary>
	/// Set once when the host starts the match; it stops Update from firing again and ends each
	/// polling coroutine.
	/// </summary>
	bool doneWaiting = false;
	public MultiplayerManager multiplayerManager;
	public Dictionary<Statuses, string> displayMsgs;
	public string activeMsg;
	public string[] periods;
	int periodIndex = 0;
	bool currentlyHost;
	List<Participant> participants;
	public int secondsSpendInQueue = 0;

	void Awake()
	{
		Instance = this;
	}
	void Start()
	{
		multiplayerManager = new MultiplayerManager();
		displayMsgs = new Dictionary<Statuses, string>();
		displayMsgs[Statuses.TryingToConnectToRoom] = "Connecting to a room";
		displayMsgs[Statuses.ConnectedToRoom] = "Waiting for players ";
		// Kept across the load of scene 1, where MultiplayerManagerHolder takes the listener.
		UnityEngine.Object.DontDestroyOnLoad(gameObject);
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


	void Update()
	{
		// Count includes the local player, so with minOpponents 1 at least two participants are
		// needed. The queue counter rises by 2 per two-second tick, so reaching 4 takes at least
		// two ticks.
		if (!doneWaiting && currentlyHost && participants.Count > minOpponents && secondsSpendInQueue >= 4)
		{
			doneWaiting = true;
			SceneAction sceneAction = new SceneAction(1);
			SendAllClients(sceneAction);

			SceneManager.LoadScene(1);
		}
	}
	public void SignIn()
	{
		Social.localUser.Authenticate((success) =>
		{
			UnityEngine.Debug.Log("Trying to sign in");
			if (success == true)
			{
				UnityEngine.Debug.Log("Authenticated");
				signInButton.SetActive(false);
			}
		});
	}
	public void CreateQuickGame()
	{
		ModifyWaitingText(Statuses.TryingToConnectToRoom);
		ShowWaitingText();

		PlayGamesPlatform.Instance.RealTime.CreateQuickGame(minOpponents, maxOpponents, 0, multiplayerManager);
	}
	public void BeginRoomOperations()
	{
		// The device whose participant is first in the connected list acts as host, and only the
		// host runs the uptime counter.
		if (PlayGamesPlatform.Instance.RealTime.GetConnectedParticipants()[0] == PlayGamesPlatform.Instance.RealTime.GetSelf())
		{
			currentlyHost = true;
			StartCoroutine(UpdateRoomUptime());
		}
		StartCoroutine(UpdateParticipants());
	}
	IEnumerator UpdateRoomUptime()
	{
		while (!doneWaiting)
		{
			yield return new WaitForSeconds(2);

			secondsSpendInQueue += 2;

		}
	}
	IEnumerator UpdateParticipants()
	{
		while (!doneWaiting)
		{
			// Host status is rechecked on each poll, so a non-host takes over if it reaches the
			// front of the list.
			if (!currentlyHost && PlayGamesPlatform.Instance.RealTime.GetConnectedParticipants()[0] == PlayGamesPlatform.Instance.RealTime.GetSelf())
			{
				currentlyHost = true;
				StartCoroutine(UpdateRoomUptime());
			}
			participants = PlayGamesPlatform.Instance.RealTime.GetConnectedParticipants();

			yield return new WaitForSeconds(2);
		}
	}
	public void ShowWaitingText()
	{
		waitingForPlayers.SetActive(true);
		StartCoroutine(ModifyWaitingTextPeriods());
	}
	public void ModifyWaitingText(Statuses status)
	{
		waitingText.text = displayMsgs[status];
		activeMsg = displayMsgs[status];
	}
	IEnumerator ModifyWaitingTextPeriods()
	{
		while (!doneWaiting)
		{
			yield return new WaitForSeconds(0.5f);

			string additionalMsg = string.Empty;
			// The "(n/8)" count appears only after OnRoomConnected switches the message to the
			// connected status.
			if (participants != null && activeMsg == displayMsgs[Statuses.ConnectedToRoom])
			{
				additionalMsg = "(" + participants.Count.ToString() + "/8)";
			}

			waitingText.text = activeMsg + additionalMsg + periods[periodIndex];

			// Cycles the suffix; with three entries the index goes 0, 1, 2, 0.
			if (periodIndex != periods.Length - 1)
			{
				periodIndex++;
			}
			else
			{
				periodIndex = 0;
			}
		}
	}
}
