/*
 * Calls Comms's receive methods directly, without any network traffic, to check how they update
 * Interface fields and pass messages on through Messenger.
 */
using UnityEngine;
using Xunit;

public class NetworkTests
{
	[Fact]
	public void CommsKeepsGameUpdatesAndPassesMessagesOn()
	{
		Play.Start();
		Interface game = Play.Find<Interface>("Interface");
		Comms comms = game.CommsInterface;
		// Each update is "pin,time", and the last one is kept; the velocity comes from the last
		// two updates, (3-2)/(12-11) = 1.
		foreach (string update in new[] { "1,10", "2,11", "3,12" }) comms.ReceiveGameUpdate(update);
		Assert.Equal((3f, 12f, true), (game.OpponentPin, game.OpponentDataTime, game.OpponentDataReceived));
		Assert.Equal(1f, game.LastOpponentPinVel, 4);
		// Only a well-formed update resets this value: "4" and "x,13" leave it and the pin
		// unchanged, while "4,13" sets it to 0.
		game.TimeSinceLastUpdate = 5;
		comms.ReceiveGameUpdate("4");
		comms.ReceiveGameUpdate("x,13");
		Assert.Equal((3f, 5f), (game.OpponentPin, game.TimeSinceLastUpdate));
		comms.ReceiveGameUpdate("4,13");
		Assert.Equal((4f, 0f), (game.OpponentPin, game.TimeSinceLastUpdate));

		string got = null;
		Callback<string> take = v => got = v;
		Messenger<string>.AddListener("test.msg", take);
		try
		{
			// Text before the first '=' names the event and the rest, including any later '=',
			// becomes the string argument; text with no '=' broadcasts nothing.
			comms.ReceiveMessageFromOpponent("test.msg=a=b");
			Assert.Equal("a=b", got);
			comms.ReceiveMessageAll("test.msg=c");
			Assert.Equal("c", got);
			comms.ReceiveMessageFromOpponent("test.msg");
			Assert.Equal("c", got);
		}
		finally { Messenger<string>.RemoveListener("test.msg", take); }

		bool pinged = false;
		Callback ping = () => pinged = true;
		Messenger.AddListener("test.ping", ping);
		// The whole text is broadcast as an event with no arguments.
		comms.ReceiveMessage("test.ping");
		Messenger.RemoveListener("test.ping", ping);
		Assert.True(pinged);
	}

	[Fact]
	public void FrontEndReadsOpponentCarAndTrack()
	{
		Play.Start();
		Interface game = Play.Find<Interface>("Interface");
		// The two digits are read as colour then index.
		game.CommsInterface.ReceiveMessageFromOpponent("opponentcar=31");
		Assert.Equal((3, 1), (game.OpponentCarColour, game.OpponentCarIndex));
		game.CommsInterface.ReceiveMessageFromOpponent("opponentcar=x2");
		Assert.Equal((1, 1), (game.OpponentCarColour, game.OpponentCarIndex));
		// A leading digit gives the lap count, and the whole string is kept; without it, the lap
		// count is 0.
		game.CommsInterface.ReceiveTrack("2Racing_3@Scalextric=4,0,");
		Assert.Equal((2, "2Racing_3@Scalextric=4,0,"), (game.ReceivedLaps, game.ReceivedTrack));
		game.CommsInterface.ReceiveTrack("Oval=4,0,");
		Assert.Equal((0, "Oval=4,0,"), (game.ReceivedLaps, game.ReceivedTrack));
	}
}
