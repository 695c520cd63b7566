/*
 * Drives the front-end menus the way a player would, using the Play helpers: each test starts a
 * fresh game, finds texts and sprites in the screen listing, taps or drags at their listed
 * positions, waits for the screen to settle, and then checks what is shown, Interface and
 * StoreController fields, and saved PlayerPrefs. Drag and At are shared by several tests: Drag
 * sends a one-finger touch gesture, and At reads the coordinates from a listing line. The last
 * test runs a separate TrackServer process on Play.WebPort and checks that the tracks it serves
 * end up in prefs and on the track screen.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using UnityEngine;
using Xunit;

public class FrontEndTests
{
	/// <summary>
	/// Finger 0 goes down at the start point, jumps to the end point in a single move, is held for
	/// one wait and then lifted, and a second wait lets the screen settle, so callers can check the
	/// result straight after the call.
	/// </summary>
	static void Drag(int x0, int y0, int x1, int y1) { Play.Do($"down 0 {x0} {y0}\nmove 0 {x1} {y1}\nwait 1\nup 0\nwait 2"); }

	/// <summary>
	/// Takes the text after the last " at ", up to the next space, and parses its comma-separated
	/// numbers; for example "sprite whiteblob at 100,50 ..." gives {100, 50}.
	/// </summary>
	static float[] At(string line) { return line.Substring(line.LastIndexOf(" at ") + 4).Split(' ')[0].Split(',').Select(float.Parse).ToArray(); }

	[Fact]
	public void MainMenuShowsItsBarsAndEachScreensBackReturns()
	{
		Play.Start();
		Assert.True(Play.Shows("\"Race\"") && Play.Shows("\"Editor\"") && Play.Shows("\"Options\""));
		Assert.Contains(Play.Screen(), l => l.StartsWith("sprite logo"));
		// Each pair is a main-menu bar and a text that only its screen shows; after Back, "Editor"
		// must be visible again and that text must be gone.
		foreach (var (bar, shows) in new[] { ("\"Options\"", "Game Options"), ("\"Race\"", "\"Track\""), ("\"Editor\"", "\"Edit\"") })
		{
			Play.Tap(bar);
			Play.Do("wait 2");
			Assert.True(Play.Shows(shows), shows);
			Play.Tap("\"Back\"");
			Play.Do("wait 2");
			Assert.True(Play.Shows("\"Editor\"") && !Play.Shows(shows), bar);
		}
	}

	[Fact]
	public void CarScreenDragChangesCarAndSwatchChangesColour()
	{
		Play.Start();
		Interface game = Play.Find<Interface>("Interface");
		Play.Tap("\"Race\"");
		Play.Do("wait 2");
		Assert.True(Play.Shows("\"Race Car\""));
		// A drag of 64 pixels to the right from the screen centre changes the car from "Race Car"
		// to "Rally Car", with index 0.
		Drag(240, 160, 304, 160);
		Assert.Equal(0, game.SelectedCarIndex);
		Assert.True(Play.Shows("\"Rally Car\""));
		// The third whiteblob sprite in listing order is taken as a swatch, and a tap 8 pixels
		// inside its corner must select colour 2.
		float[] third = At(Play.Screen().Where(l => l.StartsWith("sprite whiteblob")).ElementAt(2));
		Play.Do($"tap {third[0] + 8} {third[1] + 8}");
		Assert.Equal(2, game.SelectedCarColour);
		Play.Tap("\"Track\"");
		Play.Do("wait 2");
		// Moving on to the track screen must keep the chosen car and colour.
		Assert.True(Play.Shows("\"Race\"") && game.SelectedCarIndex == 0 && game.SelectedCarColour == 2);
	}

	[Fact]
	public void TrackScreenDragMovesBetweenTracksWithNameAndDesigner()
	{
		Play.Start();
		Interface game = Play.Find<Interface>("Interface");
		// Setting the index before the screens open makes the track screen start on that track; -6
		// is expected to show "Racing 6".
		game.SelectedTrackIndex = -6;
		Play.Tap("\"Race\"");
		Play.Do("wait 2");
		Play.Tap("\"Track\"");
		Play.Do("wait 2");
		Assert.True(Play.Shows("\"Racing 6\"") && Play.Shows("\"Track by Scalextric\""));
		// A 200-pixel drag to the left moves from -6 to -7, and the same drag to the right goes
		// back, so going forward lowers the index.
		Drag(240, 160, 40, 160);
		Assert.True(Play.Shows("\"The Camel\"") && Play.Shows("\"Track by TrackFan\""));
		Assert.Equal(-7, game.SelectedTrackIndex);
		Drag(240, 160, 440, 160);
		Assert.True(Play.Shows("\"Racing 6\"") && Play.Shows("\"Track by Scalextric\""));
		Assert.Equal(-6, game.SelectedTrackIndex);
	}

	[Fact]
	public void AudioAndGameOptionsCycleAndAreSaved()
	{
		// The prefs path is kept so that a second game can start from a copy of what this one
		// saved.
		string prefs = Play.Start();
		Play.Tap("\"Options\"");
		Play.Do("wait 2");
		Play.Tap("\"Audio\"");
		Play.Do("wait 2");
		// Each pair is a row's text before and after one tap; Music is expected to go from 100% to
		// 0% and then to 10%.
		foreach (var (from, to) in new[] { ("Music 100% ", "Music 0% "), ("Music 0% ", "Music 10% "), ("Effects 100% ", "Effects 0% ") })
		{
			Play.Tap("\"" + from + "\"");
			Assert.True(Play.Shows("\"" + to + "\""), to);
		}
		Play.Tap("\"Back\"");
		Play.Do("wait 2");
		Play.Tap("\"Game Options\"");
		Play.Do("wait 2");
		// The rows come in pairs: the text to tap, then the text it should show afterwards.
		string[] rows = { "Difficulty : Easy", "Difficulty : Medium", "Laps : 5", "Laps : 10", "Control: Slide", "Control: Pull Slide", "Quality: High", "Quality: Low" };
		for (int i = 0; i < rows.Length; i += 2)
		{
			Play.Tap("\"" + rows[i] + "\"");
			Assert.True(Play.Shows("\"" + rows[i + 1] + "\""), rows[i + 1]);
		}
		PlayerPrefs.Reload();
		Assert.Equal(0.1f, PlayerPrefs.GetFloat("Music"), 3);
		Assert.Equal(0f, PlayerPrefs.GetFloat("Effects"));
		// A default of -1 tells a missing key apart from a saved 0; each value is the result of
		// one tap on its row.
		Assert.Equal(new[] { 1, 1, 2, 0 }, new[] { "Difficulty", "Laps", "GMControl", "Quality" }.Select(k => PlayerPrefs.GetInt(k, -1)));
		// A new game started from the saved file must open Game Options already showing the
		// changed rows.
		Play.Start(File.ReadAllText(prefs));
		Play.Do("open GameOptions\nwait 2");
		for (int i = 1; i < rows.Length; i += 2) Assert.True(Play.Shows("\"" + rows[i] + "\""), rows[i]);
	}

	[Fact]
	public void CreditsShowTheTextAndADragScrollsIt()
	{
		Play.Start();
		Play.Tap("\"Options\"");
		Play.Do("wait 2");
		Play.Tap("\"Help\"");
		Play.Do("wait 2");
		// The y value is read again on each call, so the second call sees the position after the
		// drag.
		Func<float> y = () => At(Play.Screen().First(l => l.Contains("Thanks for playing!")))[1];
		float before = y();
		// A downward drag of 40 pixels must move the credits text by exactly 40 pixels.
		Drag(240, 100, 240, 140);
		Assert.Equal(before + 40, y(), 0);
		Play.Tap("\"Back\"");
		Play.Do("wait 2");
		Assert.True(Play.Shows("Game Options") && !Play.Shows("Thanks for playing!"));
	}

	[Fact]
	public void StoreBuyEndsUnpaidAndTheScreenStays()
	{
		Play.Start();
		// The store component sits on the object tagged "Interface", not on an object of its own.
		StoreController store = Play.Find<StoreController>("Interface");
		Play.Do("open Store\nwait 2");
		float[] icon = At(Play.Screen().First(l => l.StartsWith("sprite TrackPack")));
		Play.Do($"tap {icon[0] + 20} {icon[1] + 20}\nwait 2");
		Assert.True(Play.Shows("\"Track Pack 1\"") && Play.Shows("\"Buy\""));
		float[] buy = At(Play.Screen().First(l => l.StartsWith("text \"Buy\"")));
		// While the finger is held on Buy, a whiteblob highlight is shown; lifting the finger
		// removes it.
		Play.Do($"down 0 {buy[0]} {buy[1]}");
		Assert.Contains(Play.Screen(), l => l.StartsWith("sprite whiteblob"));
		Play.Do("up 0\nwait 1");
		Assert.DoesNotContain(Play.Screen(), l => l.StartsWith("sprite whiteblob"));
		Assert.True(Play.Shows("\"Track Pack 1\"") && Play.Shows("\"Buy\""));
		// The purchase does not complete: the store reports 0 for the pack and no key for it is
		// saved.
		Assert.Equal(0, store.GetPurchasedByIndex(0));
		PlayerPrefs.Reload();
		Assert.False(PlayerPrefs.HasKey("com.renlezo.trackpack1"));
		Play.Tap("\"Back\"");
		Play.Do("wait 2");
		Assert.False(Play.Shows("\"Track Pack 1\""));
		Play.Tap("\"Back\"");
		Play.Do("wait 2");
		Assert.True(Play.Shows("\"Editor\""));
	}

	[Fact]
	public void GameCenterScreenShowsAchievementsAndWeeklyLeaderboards()
	{
		Play.Start();
		Play.Do("open GameCenter\nwait 2");
		// This screen reports its buttons on standard error, so the error stream is captured here
		// and restored in finally, so that later output is not lost.
		var log = new StringWriter();
		TextWriter stderr = System.Console.Error;
		System.Console.SetError(log);
		try
		{
			Play.Tap("\"Achievements\"");
			Play.Tap("\"Leaderboards\"");
		}
		finally { System.Console.SetError(stderr); }
		Assert.Contains("Game Center achievements:", log.ToString());
		Assert.Contains("Game Center leaderboard: Week", log.ToString());
		Play.Tap("\"Back\"");
		Play.Do("wait 2");
		Assert.True(Play.Shows("\"Editor\"") && !Play.Shows("Leaderboards"));
	}

	[Fact]
	public void ThreeSubmittedTracksAreDownloadedAsTracks7To9()
	{
		// Each run gets a unique folder for the server's files, and the folder is deleted in
		// finally.
		string folder = Path.Combine(Path.GetTempPath(), "tracks-" + Guid.NewGuid().ToString("N"));
		// The server is given the port that Play routes the game's web requests to, plus the
		// folder it writes into.
		var server = Process.Start(new ProcessStartInfo("dotnet") { ArgumentList = { Path.Combine(AppContext.BaseDirectory, "TrackServer.dll"), Play.WebPort.ToString(), folder }, RedirectStandardOutput = true });
		try
		{
			using var http = new HttpClient();
			const string site = "http://www.slotgame.example/racing/";
			bool up = false;
			// Polls up to 100 times, 100 ms apart (about 10 seconds), until the server answers; a
			// failed request reaches Wait as an AggregateException.
			for (int i = 0; i < 100 && !up; i++)
				try { http.GetStringAsync(site + "track.html").Wait(); up = true; }
				catch (AggregateException) { System.Threading.Thread.Sleep(100); }
			Assert.True(up, "the web server stand-in did not start");
			foreach (var (who, name) in new[] { ("Ann", "Hill_Run"), ("Bob", "Low_Loop"), ("Cy", "Figure_Eight") })
				http.GetStringAsync($"{site}sendtrack.php?reg1={who}&reg2={name}&reg3=4,0,1,1,3,1,1,0,3,0,1,1,3,1,1,0,").Wait();
			Play.Start();
			// The game downloads tracks when it starts, and the third one saved marks the end; the
			// 10 ms sleep on each check gives the server time to respond between frames.
			Assert.True(Play.Until(() => { System.Threading.Thread.Sleep(10); return PlayerPrefs.HasKey("DLTrack3"); }, 10));
			// DLTrack1 holds the most recent submission, stored as name@designer=layout, so the
			// downloads come newest first.
			Assert.Equal("Figure_Eight@Cy=4,0,1,1,3,1,1,0,3,0,1,1,3,1,1,0,", PlayerPrefs.GetString("DLTrack1"));
			// Starting the game also sends a first-game report, which the server writes to
			// reports.txt.
			Assert.Contains("reg2=FirstGame", File.ReadAllText(Path.Combine(folder, "reports.txt")));
			// Index -7 is expected to show the newest download, and each leftward drag steps to an
			// older one; underscores in names are shown as spaces.
			Play.Find<Interface>("Interface").SelectedTrackIndex = -7;
			Play.Do("open SelectTrack\nwait 2");
			Assert.True(Play.Shows("\"Figure Eight\"") && Play.Shows("\"Track by Cy\""));
			Drag(240, 160, 40, 160);
			Assert.True(Play.Shows("\"Low Loop\"") && Play.Shows("\"Track by Bob\""));
			Drag(240, 160, 40, 160);
			Assert.True(Play.Shows("\"Hill Run\"") && Play.Shows("\"Track by Ann\""));
		}
		finally
		{
			// Waiting for the process to exit before deleting means the server is no longer
			// writing into the folder.
			server.Kill();
			server.WaitForExit();
			Directory.Delete(folder, true);
		}
	}
}
