// Plain stand-in for the Google Play Games plug-in (sign-in and real-time multiplayer service),
// written for this game. Quick games are relayed between copies of the game on this machine over
// loopback TCP; the room itself lives in RealTimeClient.cs.
using System;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames
{
	/// <summary>Entry point of the plug-in: one platform per process, holding the local player's client.</summary>
	public class PlayGamesPlatform
	{
		static readonly Lazy<PlayGamesPlatform> instance = new Lazy<PlayGamesPlatform>(() => new PlayGamesPlatform());

		/// <summary>Created on first use.</summary>
		public static PlayGamesPlatform Instance => instance.Value;

		/// <summary>The real-time multiplayer client of this copy of the game, created once.</summary>
		public RealTimeClient RealTime { get; } = new RealTimeClient();
	}
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
	/// <summary>Room events, all delivered on the engine's main thread.</summary>
	public interface RealTimeMultiplayerListener
	{
		void OnRoomSetupProgress(float percent);
		void OnRoomConnected(bool success);
		void OnLeftRoom();
		void OnParticipantLeft(Participant participant);
		void OnPeersConnected(string[] participantIds);
		void OnPeersDisconnected(string[] participantIds);
		void OnRealTimeMessageReceived(bool isReliable, string senderId, byte[] data);
	}

	/// <summary>A player in a room. Two participants are equal when their ids are equal.</summary>
	public class Participant
	{
		public Participant(string participantId) => ParticipantId = participantId;

		public string ParticipantId { get; }

		public override bool Equals(object obj) => obj is Participant other && other.ParticipantId == ParticipantId;

		public override int GetHashCode() => ParticipantId?.GetHashCode() ?? 0;

		public override string ToString() => ParticipantId;

		public static bool operator ==(Participant a, Participant b) => a is null ? b is null : a.Equals(b);

		public static bool operator !=(Participant a, Participant b) => !(a == b);
	}
}
