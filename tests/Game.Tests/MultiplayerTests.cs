using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using UnityEngine;
using Xunit;

/// <summary>A match through the Game Center stand-in, the test holding the peer's end of its loopback link.</summary>
public class MultiplayerTests : IDisposable
{
	readonly UdpClient peer = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
	readonly IPEndPoint game;
	readonly List<string> heard = new List<string>();

	public MultiplayerTests()
	{
		var probe = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
		game = (IPEndPoint)probe.Client.LocalEndPoint;
		probe.Close();
		// The stand-in reads these when matchmaking first opens its port; no other test starts matchmaking.
		Environment.SetEnvironmentVariable("GAME_PORT", game.Port.ToString());
		Environment.SetEnvironmentVariable("GAME_PEER", ((IPEndPoint)peer.Client.LocalEndPoint).Port.ToString());
	}

	public void Dispose() { peer.Close(); }

	/// <summary>Sends as the peer, then gives the stand-in's listening thread time to queue it for the next frame.</summary>
	void Say(string packet)
	{
		byte[] b = Encoding.UTF8.GetBytes(packet);
		peer.Send(b, b.Length, game);
		System.Threading.Thread.Sleep(20);
	}

	/// <summary>Takes what the game has sent so far (the peer's socket must not fill up during a race).</summary>
	bool Drain()
	{
		while (peer.Available > 0) { IPEndPoint from = null; heard.Add(Encoding.UTF8.GetString(peer.Receive(ref from))); }
		return true;
	}

	/// <summary>Runs frames until the game has sent a packet that starts with the given text.</summary>
	string Hear(string start, float seconds = 3)
	{
		string got = null;
		Play.Until(() => Drain() && (got = heard.FirstOrDefault(p => p.StartsWith(start))) != null, seconds);
		Assert.True(got != null, "not sent: " + start + "\nsent:\n" + string.Join("\n", heard.Where(p => !p.Contains("GameUpdate")).Distinct()));
		heard.Remove(got);
		return got;
	}

	[Fact]
	public void TwoCopiesExchangeIdsCarsAndTrackThenRaceAndPartAfterTheFinish()
	{
		Play.Start();
		Interface gi = Play.Find<Interface>("Interface");
		Comms comms = gi.CommsInterface;
		string me = GameCenterBinding.playerIdentifier();
		Play.Do("open Multiplayer\nwait 2");
		Play.Tap("\"Race\"");
		string find = Hear("find\t");

		// Back on the waiting screen ends the search.
		Play.Do("wait 1");
		Play.Tap("\"Back\"");
		Play.Do("wait 1");
		Drain();
		heard.Clear();
		Play.Do("wait 2");
		Drain();
		Assert.DoesNotContain(heard, p => p.StartsWith("find"));
		Assert.True(Play.Shows("\"Editor\""));

		Play.Do("open Multiplayer\nwait 2");
		Play.Tap("\"Race\"");
		Assert.Equal(find, Hear("find\t"));
		Say("found\t" + find.Split('\t')[1] + "\tA-peer");

		// The peer is ahead: its id comes while this copy still waits to send its own, and is answered at once;
		// then its car and track come before its OK. This copy only races once it is connected too.
		Say("msg\tComms\tReceiveID\tA-peer");
		Assert.Equal("msg\tComms\tReceiveOK\t" + me, Hear("msg\tComms\tReceiveOK"));
		Assert.Equal("msg\tComms\tReceiveID\t" + me, Hear("msg\tComms\tReceiveID"));
		Say("msg\tComms\tReceiveMessageFromOpponent\topponentcar=21");
		Say("msg\tComms\tReceiveTrack\t0" + gi.GetTrackBuildString(-2));
		Play.Do("wait 1");
		Assert.False(comms.Multiplayer || Play.Shows("\"Loading\"") || Play.Find<GameController>("GameController"));
		Say("msg\tComms\tReceiveOK\tPeer Alias");

		// Connected: the higher id serves; FEControl sends this player's car and track, and the race loads.
		Assert.Equal("msg\tComms\tReceiveMessageFromOpponent\topponentcar=" + gi.SelectedCarColour + gi.SelectedCarIndex, Hear("msg\tComms\tReceiveMessageFromOpponent"));
		Assert.Equal("msg\tComms\tReceiveTrack\t" + gi.Laps + gi.GetTrackBuildString(gi.SelectedTrackIndex), Hear("msg\tComms\tReceiveTrack"));
		Assert.True(comms.Multiplayer && comms.IAmServer && !comms.IAmPlayer);
		Assert.Equal(("A-peer", "Peer Alias"), (comms.OpponentPlayerID, comms.OpponentAlias));
		GameController race = null;
		Assert.True(Play.Until(() => (race = Play.Find<GameController>("GameController")) != null, 3));

		// The server waits for "playerready", then answers "multistart" and starts.
		Play.Do("wait 2");
		Assert.False(race.MyCar || gi.GameOn);
		Say("msg\tComms\tReceiveMessage\tplayerready");
		Hear("msg\tComms\tReceiveMessage\tmultistart");
		Assert.True(Play.Until(() => gi.GameOn, 2));
		Assert.True(race.MyCar == race.Cars[0] && race.OpponentCar.RemoteCar);
		Assert.Equal((2, 1), (gi.OpponentCarColour, gi.OpponentCarIndex));

		// Each copy's car sends its place; the peer's is shown as the remote car, ahead of this one.
		// The place and time go as two fields whatever this device's decimal comma.
		Play.Do("down 1 440 122");
		Assert.True(Play.Until(() => race.MyCar.TimeRunning, 10));
		Play.Do("wait 3");
		CultureInfo culture = CultureInfo.CurrentCulture, comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
		comma.NumberFormat.NumberDecimalSeparator = ",";
		CultureInfo.CurrentCulture = comma;
		try
		{
			Drain();
			heard.Clear();
			Assert.Equal(2, Hear("msg\tComms\tReceiveGameUpdate\t").Split('\t')[3].Split(',').Length);
		}
		finally { CultureInfo.CurrentCulture = culture; }
		Say("msg\tComms\tReceiveGameUpdate\t3.25," + Time.time);
		Play.Do("wait 0.1");
		Assert.Equal(2, race.OpponentCar.CurrentLap);
		Assert.Equal(1, race.MyCar.RacePosition);

		// The peer finishes first and says so; this copy then finishes, says so too, and shows the peer's win.
		Say("msg\tComms\tReceiveGameUpdate\t6.5," + Time.time);
		Say("msg\tComms\tReceiveMessage\tmultopponentfinished");
		Play.Do("wait 0.1");
		Assert.True(gi.OpponentFinished && race.OpponentCar.Finished);
		Assert.True(Play.Until(() => Drain() && race.MyCar.Finished, 70));
		Hear("msg\tComms\tReceiveMessage\tmultopponentfinished");
		Assert.True(Play.Until(() => Play.Shows("\"Wins!\""), 3));
		Assert.True(Play.Shows("\"Peer Alias\""));

		// Then it leaves the match and the front end is back; a single race starts at once.
		Assert.Equal("bye\t" + me, Hear("bye", 6));
		Assert.True(Play.Until(() => Play.Find<FEControl>("FEControl") != null, 1));
		Assert.False(comms.Multiplayer || comms.IAmServer || comms.IAmPlayer);
		Play.Do("up 1\nwait 2");
		Play.Tap("\"Race\"");
		Play.Do("wait 2");
		Play.Tap("\"Track\"");
		Play.Do("wait 2");
		Play.Tap("\"Race\"");
		Assert.True(Play.Until(() => (race = Play.Find<GameController>("GameController")) != null && race.MyCar, 3));
		Assert.True(race.OpponentCar.Ai);
	}
}
