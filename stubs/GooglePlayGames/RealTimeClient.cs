// Plain stand-in for the Google Play Games plug-in (sign-in and real-time multiplayer service),
// written for this game. Quick games are relayed between copies of the game on this machine over
// loopback TCP: the first copy to ask serves the room on 127.0.0.1 and plays in it, later copies
// join it. Socket threads only read frames and post them to the engine's main thread.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using GooglePlayGames.BasicApi.Multiplayer;

namespace GooglePlayGames.BasicApi
{
	/// <summary>Real-time multiplayer client of one player; PlayGamesPlatform.Instance.RealTime is one.</summary>
	public class RealTimeClient
	{
		public const int DefaultPort = 26480;
		public const string PortVariable = "GPG_ROOM_PORT";
		const byte Hello = 1, Members = 2, Message = 3; // frame: kind, string, bool, int length, bytes

		sealed record Frame(byte Kind, string Text, bool Flag, byte[] Data);

		sealed class Peer
		{
			public TcpClient Tcp;
			public string Id;
		}

		sealed class Room
		{
			public RealTimeMultiplayerListener Listener;
			public uint MinOpponents;
			public TcpListener Server;                    // set when this copy serves the room
			public Peer Host;                             // set when this copy joined another's room
			public List<Peer> Clients = new List<Peer>(); // joined copies in join order (server only)
			public List<string> Members;                  // null until known
			public bool Connected;
			public bool Closed;                           // with Sockets, under lock (Sockets)
			public List<TcpClient> Sockets = new List<TcpClient>();
		}

		readonly Participant self = new Participant("player-" + Guid.NewGuid().ToString("N").Substring(0, 8));
		Room room; // all of it but Sockets is used on the main thread only

		public Participant GetSelf() => self;

		/// <summary>The room's players in join order (the serving copy first); just self outside a room.</summary>
		public List<Participant> GetConnectedParticipants()
		{
			List<string> ids = room?.Members ?? new List<string> { self.ParticipantId };
			return ids.ConvertAll(id => id == self.ParticipantId ? self : new Participant(id));
		}

		/// <summary>Leaves any current room, then serves a room on the port or joins the copy serving it.</summary>
		public void CreateQuickGame(uint minOpponents, uint maxOpponents, uint variant, RealTimeMultiplayerListener listener)
		{
			Leave();
			Room r = room = new Room { Listener = listener, MinOpponents = minOpponents };
			string text = Environment.GetEnvironmentVariable(PortVariable);
			int port = int.TryParse(text, out int p) && p > 0 && p < 65536 ? p : DefaultPort;
			Post(r, () => r.Listener?.OnRoomSetupProgress(20f));
			try
			{
				r.Server = new TcpListener(IPAddress.Loopback, port);
				r.Server.Start();
				r.Members = new List<string> { self.ParticipantId };
				StartThread(() => AcceptLoop(r));
				Post(r, () => SetMembers(r, r.Members));
				return;
			}
			catch (SocketException)
			{
				r.Server.Stop(); // the port is taken: another copy serves the room, so join it
				r.Server = null;
			}
			try
			{
				r.Host = new Peer { Tcp = new TcpClient { NoDelay = true } };
				Track(r, r.Host.Tcp);
				r.Host.Tcp.Connect(IPAddress.Loopback, port);
				Send(r.Host, Hello, self.ParticipantId, false, Array.Empty<byte>());
				StartThread(() => ReadLoop(r, r.Host));
			}
			catch (SocketException)
			{
				Post(r, () => Drop(r, r.Host));
			}
		}

		/// <summary>Sends to every other player in the room; nothing outside a room.</summary>
		public void SendMessageToAll(bool reliable, byte[] data)
		{
			Room r = room;
			List<Peer> peers = r == null ? new List<Peer>() : r.Host != null ? new List<Peer> { r.Host } : r.Clients;
			peers.ForEach(peer => Send(peer, Message, self.ParticipantId, reliable, data ?? Array.Empty<byte>()));
		}

		/// <summary>Closes the room's listener and sockets without telling the listener; back outside a room.</summary>
		public void Leave()
		{
			Room r = room;
			room = null;
			if (r == null)
				return;
			lock (r.Sockets)
			{
				r.Closed = true;
				r.Server?.Stop();
				r.Sockets.ForEach(tcp => tcp.Close());
			}
		}

		// Main thread: installs a new member list, sends it on (server) and tells the listener what changed.
		void SetMembers(Room r, List<string> ids)
		{
			List<string> old = r.Members ?? new List<string>();
			string[] joined = ids.FindAll(id => id != self.ParticipantId && !old.Contains(id)).ToArray();
			string[] left = old.FindAll(id => id != self.ParticipantId && !ids.Contains(id)).ToArray();
			r.Members = ids;
			r.Clients.ForEach(c => Send(c, Members, string.Join("\n", ids), false, Array.Empty<byte>()));
			bool nowConnected = !r.Connected && ids.Count >= r.MinOpponents + 1;
			r.Connected |= nowConnected;
			if (left.Length > 0)
				r.Listener?.OnPeersDisconnected(left);
			if (joined.Length > 0)
				r.Listener?.OnPeersConnected(joined);
			if (nowConnected)
				r.Listener?.OnRoomConnected(true);
		}

		// Main thread: one frame from a peer.
		void Handle(Room r, Peer peer, Frame f)
		{
			if (f.Kind == Hello && r.Server != null && peer.Id == null)
			{
				peer.Id = f.Text;
				r.Clients.Add(peer);
				SetMembers(r, new List<string>(r.Members) { peer.Id });
			}
			else if (f.Kind == Members && peer == r.Host)
			{
				SetMembers(r, new List<string>(f.Text.Split('\n')));
			}
			else if (f.Kind == Message && peer == r.Host)
			{
				r.Listener?.OnRealTimeMessageReceived(f.Flag, f.Text, f.Data);
			}
			else if (f.Kind == Message && r.Clients.Contains(peer))
			{
				// A joined copy's message: relay it to the other joined copies, then deliver it here.
				r.Clients.FindAll(c => c != peer).ForEach(c => Send(c, Message, peer.Id, f.Flag, f.Data));
				r.Listener?.OnRealTimeMessageReceived(f.Flag, peer.Id, f.Data);
			}
		}

		// Main thread: a peer's connection ended (or never opened).
		void Drop(Room r, Peer peer)
		{
			if (peer != r.Host)
			{
				if (r.Clients.Remove(peer))
					SetMembers(r, r.Members.FindAll(id => id != peer.Id));
				return;
			}
			// The serving copy is gone (or never answered): back outside a room.
			string[] others = (r.Members ?? new List<string>()).FindAll(id => id != self.ParticipantId).ToArray();
			Leave();
			if (!r.Connected)
			{
				r.Listener?.OnRoomConnected(false);
				return;
			}
			if (others.Length > 0)
				r.Listener?.OnPeersDisconnected(others);
			r.Listener?.OnLeftRoom();
		}

		void AcceptLoop(Room r)
		{
			try
			{
				while (true)
				{
					Peer peer = new Peer { Tcp = r.Server.AcceptTcpClient() };
					peer.Tcp.NoDelay = true;
					Track(r, peer.Tcp);
					StartThread(() => ReadLoop(r, peer));
				}
			}
			catch (Exception)
			{
				// The listener was stopped.
			}
		}

		void ReadLoop(Room r, Peer peer)
		{
			try
			{
				BinaryReader reader = new BinaryReader(peer.Tcp.GetStream());
				while (true)
				{
					Frame f = new Frame(reader.ReadByte(), reader.ReadString(), reader.ReadBoolean(), ReadData(reader));
					Post(r, () => Handle(r, peer, f));
				}
			}
			catch (Exception)
			{
				// Closed, or a broken frame.
			}
			peer.Tcp.Close();
			Post(r, () => Drop(r, peer));
		}

		static byte[] ReadData(BinaryReader reader)
		{
			int length = reader.ReadInt32();
			byte[] data = reader.ReadBytes(length);
			return data.Length == length ? data : throw new EndOfStreamException();
		}

		// Any thread: one whole frame per write, one writer at a time per stream.
		static void Send(Peer peer, byte kind, string text, bool flag, byte[] data)
		{
			MemoryStream ms = new MemoryStream();
			BinaryWriter w = new BinaryWriter(ms);
			w.Write(kind);
			w.Write(text);
			w.Write(flag);
			w.Write(data.Length);
			w.Write(data);
			lock (peer)
			{
				try
				{
					peer.Tcp.GetStream().Write(ms.GetBuffer(), 0, (int)ms.Length);
				}
				catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is InvalidOperationException)
				{
					// The reading side notices the closed connection.
				}
			}
		}

		// Runs the action on the main thread, unless this room has been left by then.
		void Post(Room r, Action action) => UnityEngine.Engine.Post(() =>
		{
			if (room == r)
				action();
		});

		static void Track(Room r, TcpClient tcp)
		{
			lock (r.Sockets)
			{
				r.Sockets.Add(tcp);
				if (r.Closed)
					tcp.Close();
			}
		}

		static void StartThread(ThreadStart body) => new Thread(body) { IsBackground = true, Name = "GPG room" }.Start();
	}
}
