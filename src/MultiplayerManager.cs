/*
 * Receives Play Games room callbacks for the match created in GooglePlaySignIn. Incoming bytes are
 * deserialized through a binder that limits which types may appear. The result is then dispatched
 * by its runtime type to one of several actions: loading a scene, spawning an opponent, recording
 * a check-in, starting the game, or sending position and input updates through
 * MultiplayerManagerHolder. A successful room connection hands control back to GooglePlaySignIn to
 * begin lobby polling.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MultiplayerManager :RealTimeMultiplayerListener
{
	bool showingWaitingRoom = false;

	/// <summary>
	/// Called for each type named in an incoming stream. It resolves the name and throws
	/// SerializationException when the type is not found or not allowed, which aborts Deserialize.
	/// </summary>
	sealed class MessageTypeBinder : System.Runtime.Serialization.SerializationBinder
	{
		public override System.Type BindToType(string assemblyName, string typeName)
		{
			System.Type type = System.Type.GetType(typeName + ", " + assemblyName);
			if (type == null || !IsAllowed(type))
			{
				throw new System.Runtime.Serialization.SerializationException("Unexpected message type: " + typeName);
			}
			return type;
		}

		/// <summary>
		/// Arrays and List&lt;T&gt; are checked recursively by element type. Otherwise only types
		/// from this game's own assembly, primitives, enums and string pass.
		/// </summary>
		static bool IsAllowed(System.Type type)
		{
			if (type.IsArray)
			{
				return IsAllowed(type.GetElementType());
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				return IsAllowed(type.GetGenericArguments()[0]);
			}
			return type.Assembly == typeof(MultiplayerManager).Assembly || type.IsPrimitive || type.IsEnum || type == typeof(string);
		}
	}

	public void OnLeftRoom()
	{
	}

	public void OnParticipantLeft(Participant participant)
	{
	}

	public void OnPeersConnected(string[] participantIds)
	{
	}

	public void OnPeersDisconnected(string[] participantIds)
	{
	}

	public void OnRealTimeMessageReceived(bool isReliable, string senderId, byte[] data)
	{
		BinaryFormatter bf = new BinaryFormatter();
		bf.Binder = new MessageTypeBinder();
		using (MemoryStream ms = new MemoryStream(data))
		{
			System.Object obj = bf.Deserialize(ms);
			SceneAction sceneAction = obj as SceneAction;
			CharacterData cd = obj as CharacterData;
			SceneCheckins sceneCheckin = obj as SceneCheckins;
			StartGameAction sga = obj as StartGameAction;
			PlayerUpdateAction pda = obj as PlayerUpdateAction;
			InputAction ia = obj as InputAction;



			// At most one branch matches. An object of any other allowed type is deserialized and
			// then ignored.
			if (sceneAction != null)
			{
				SceneManager.LoadScene(sceneAction.sceneToSwitchTo);
			}
			else if (cd != null)
			{
				GameObject go = UnitSpawner.Instance.SpawnUnit(cd);
				go.AddComponent<UnitControllerOpponent>().pd = cd.pd;
				MultiplayerManagerHolder.Instance.otherPlayers.Add(go);
			}
			else if (sceneCheckin != null)
			{
				MultiplayerManagerHolder.Instance.sceneCheckins.Add(sceneCheckin);
			}
			else if (sga != null)
			{
				MultiplayerManagerHolder.Instance.gameStarted = true;
				GameController.Instance.StartGame();
			}
			else if (pda != null)
			{
				// Opponents are matched by participantId, so an update reaches only the unit
				// spawned from that sender's CharacterData.
				foreach (GameObject go in MultiplayerManagerHolder.Instance.otherPlayers)
				{
					UnitControllerOpponent uco = go.GetComponent<UnitControllerOpponent>();
					if (uco.pd.participantId == pda.pd.participantId)
					{
						uco.CorrectPosition(pda);
					}
				}
			}
			else if (ia != null)
			{
				foreach (GameObject go in MultiplayerManagerHolder.Instance.otherPlayers)
				{
					UnitControllerOpponent uco = go.GetComponent<UnitControllerOpponent>();
					if (uco.pd.participantId == ia.pd.participantId)
					{
						uco.ReceiveInput(ia);
					}
				}
			}
		}
	}

	public void OnRoomConnected(bool success)
	{
		if(success)
		{
			GooglePlaySignIn.Instance.BeginRoomOperations();
			// Switching to ConnectedToRoom lets the waiting label append the participant count
			// that BeginRoomOperations' polling fills in.
			GooglePlaySignIn.Instance.ModifyWaitingText(Statuses.ConnectedToRoom);
		}


	}

	public void OnRoomSetupProgress(float percent)
	{
		if (!showingWaitingRoom)
		{
			showingWaitingRoom = true;
		}
	}
}
