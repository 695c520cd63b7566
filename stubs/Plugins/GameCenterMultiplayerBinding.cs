// Stand-in for the Game Center multiplayer plugin: matchmaking and messages with one peer copy of the game over loopback UDP (GAME_PORT, GAME_PEER).
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;

/// <summary>
/// Packets are tab-separated text: "find group id" while searching, "found group id" in answer,
/// "msg object method param", and "bye id" on leaving a match. What arrives is handled on the
/// game's thread at the start of a frame.
/// </summary>
public static class GameCenterMultiplayerBinding
{
	const float FindInterval = 0.5f;

	static bool opened;
	static UdpClient socket;
	static IPEndPoint peer;
	static readonly ConcurrentQueue<string> inbox = new ConcurrentQueue<string>();

	static bool searching;
	static uint group;
	static float lastFind;
	static string peerId;   // set while in a match

	public static void showMatchmakerWithFilters(int minPlayers, int maxPlayers, uint playerGroup, uint playerAttributes)
	{
		Debug.Log("Game Center: looking for a match in group " + playerGroup);
		if (!Open()) return;
		disconnectFromMatch();
		searching = true;
		group = playerGroup;
		lastFind = float.NegativeInfinity;
	}

	public static string[] getAllConnectedPlayerIds()
	{
		return peerId == null ? new string[0] : new[] { peerId };
	}

	public static void sendMessageToAllPeers(string gameObject, string method, string param, bool reliable)
	{
		if (peerId != null) Send("msg\t" + gameObject + "\t" + method + "\t" + param);
	}

	/// <summary>Ends the search, or leaves the match and tells the peer.</summary>
	public static void disconnectFromMatch()
	{
		searching = false;
		if (peerId == null) return;
		Debug.Log("Game Center: leaving the match with " + peerId);
		Send("bye\t" + GameCenterBinding.playerIdentifier());
		peerId = null;
	}

	static bool Open()
	{
		if (opened) return socket != null;
		opened = true;
		int port, peerPort;
		if (!int.TryParse(Environment.GetEnvironmentVariable("GAME_PORT"), out port)
			|| !int.TryParse(Environment.GetEnvironmentVariable("GAME_PEER"), out peerPort))
		{
			Debug.Log("Game Center: GAME_PORT and GAME_PEER are not both set, so no match will be found");
			return false;
		}
		try
		{
			socket = new UdpClient(new IPEndPoint(IPAddress.Loopback, port));
		}
		catch (SocketException e)
		{
			Debug.Log("Game Center: cannot use port " + port + ": " + e.Message);
			return false;
		}
		peer = new IPEndPoint(IPAddress.Loopback, peerPort);
		new Thread(Receive) { IsBackground = true, Name = "Game Center peer" }.Start();
		Engine.OnFrame += OnFrame;
		return true;
	}

	static void Receive()
	{
		while (true)
		{
			try
			{
				IPEndPoint from = null;
				byte[] data = socket.Receive(ref from);
				if (from.Port == peer.Port) inbox.Enqueue(Encoding.UTF8.GetString(data));
			}
			catch (SocketException)
			{
				// A send to a peer that is not up yet can be reported here; keep listening.
			}
		}
	}

	static void Send(string text)
	{
		byte[] data = Encoding.UTF8.GetBytes(text);
		try
		{
			socket.Send(data, data.Length, peer);
		}
		catch (SocketException e)
		{
			Debug.Log("Game Center: send failed: " + e.Message);
		}
	}

	static void OnFrame()
	{
		string packet;
		while (inbox.TryDequeue(out packet)) Handle(packet.Split('\t', 4));

		if (searching && Time.realtimeSinceStartup - lastFind >= FindInterval)
		{
			lastFind = Time.realtimeSinceStartup;
			Send("find\t" + group + "\t" + GameCenterBinding.playerIdentifier());
		}
	}

	static void Handle(string[] p)
	{
		switch (p[0])
		{
		case "find":
		case "found":
			bool sameGroup = p[1] == group.ToString();
			if (searching && sameGroup)
			{
				searching = false;
				peerId = p[2];
				Debug.Log("Game Center: matched with " + peerId);
				if (p[0] == "find") Send("found\t" + group + "\t" + GameCenterBinding.playerIdentifier());
				Deliver("Comms", "matchmakerFoundMatch", 2);
			}
			else if (p[0] == "find" && sameGroup && p[2] == peerId)
			{
				// Matched already, but the peer has not heard: answer again.
				Send("found\t" + group + "\t" + GameCenterBinding.playerIdentifier());
			}
			break;
		case "msg":
			if (peerId != null) Deliver(p[1], p[2], p[3]);
			break;
		case "bye":
			if (p[1] != peerId) break;
			peerId = null;
			Deliver("Comms", "playerDisconnected", p[1]);
			break;
		}
	}

	static void Deliver(string objectName, string method, object param)
	{
		GameObject target = GameObject.Find(objectName);
		if (target)
			target.SendMessage(method, param);
		else
			Debug.Log("Game Center: no object named " + objectName + " for " + method);
	}
}
