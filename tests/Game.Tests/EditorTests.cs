/*
 * Runs the track editor end to end against a track server started as a separate dotnet process,
 * which stores tracks in a fresh temp folder. Once the server answers, the test starts the game
 * and opens the first custom track in the editor. Through taps and on-screen text it checks that
 * an overlapping straight is refused and that an open loop cannot be saved. It then checks that
 * the closed loop is written both to PlayerPrefs and to the server's folder, and that reopening
 * the track list loads the saved track.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using UnityEngine;
using Xunit;

public class EditorTests
{
	const string Custom1 = "4,0,1,1,3,1,1,0,3,0,1,1,3,1,1,0,";

	[Fact]
	public void EditorAddsUndoesJudgesAndSavesAUserTrackThatTheTrackScreenThenShows()
	{
		string folder = Path.Combine(Path.GetTempPath(), "tracks-" + Guid.NewGuid().ToString("N"));
		// The server gets the game's web port and the temp folder as its arguments, so the saved
		// track file can be read back from that folder later.
		var server = Process.Start(new ProcessStartInfo("dotnet") { ArgumentList = { Path.Combine(AppContext.BaseDirectory, "TrackServer.dll"), Play.WebPort.ToString(), folder }, RedirectStandardOutput = true });
		try
		{
			using (var http = new HttpClient())
			{
				bool up = false;
				// Polls up to 100 times with 100 ms pauses, about ten seconds in all, because the
				// process needs time before it accepts requests.
				for (int i = 0; i < 100 && !up; i++)
					try { http.GetStringAsync("http://www.slotgame.example/racing/track.html").Wait(); up = true; }
					catch (AggregateException) { System.Threading.Thread.Sleep(100); }
				Assert.True(up, "the web server stand-in did not start");
			}
			Play.Start();
			Interface game = Play.Find<Interface>("Interface");
			Play.Tap("\"Editor\"");
			Play.Do("wait 2");
			Assert.True(Play.Shows("\"Custom 1\"") && Play.Shows("\"Edit\""));
			Play.Tap("\"Edit\"");
			TrackEditor editor = null;
			Assert.True(Play.Until(() => (editor = GameObject.FindObjectOfType(typeof(TrackEditor)) as TrackEditor) != null, 5));
			Play.Do("wait 3");
			TrackGenerator tg = editor.TrackGen;
			Assert.Equal((1, "=" + Custom1), (game.SelectedTrackIndex, tg.SaveString));
			Assert.True(Play.Shows("\"OK!\"") && Play.Shows("\"Stright\""));

			// A straight more on the closed loop runs into its start: the generator says so and takes it back.
			Play.Tap("\"Add\"");
			Play.Do("wait 1");
			Assert.True(Play.Shows("\"Track Overlaps!\""));
			Assert.Equal("=" + Custom1, tg.SaveString);

			// Without its last straight the loop is open, and Save refuses it.
			Play.Tap("\"Undo\"");
			string open = Custom1.Substring(0, Custom1.Length - 2);
			Assert.Equal(("=" + open, false), (tg.SaveString, tg.TrackIsLegal));
			Play.Tap("\"Save\"");
			Assert.True(Play.Shows("\"Track not closed!\""));
			Assert.False(PlayerPrefs.HasKey("UserTrack1"));

			// Two halves close it again.
			foreach (string next in new[] { "Left45", "Right45", "HalfStright" })
			{
				// Each tap at this point moves the piece choice on by one, and the assertion
				// checks that the pieces come in this order.
				Play.Do("tap 240 96");
				Assert.True(Play.Shows("\"" + next + "\""), next);
			}
			Play.Tap("\"Add\"");
			Play.Do("wait 1");
			Assert.False(tg.TrackIsLegal);
			Play.Tap("\"Add\"");
			Play.Do("wait 1");
			string saved = open + "3,3,";
			Assert.True(tg.TrackIsLegal && Play.Shows("\"OK!\""));
			Play.Tap("\"Save\"");
			Assert.True(Play.Shows("\"Track Saved!\""));
			// Clearing the cache makes the next reads come from the prefs file, so the check
			// covers what Save wrote to disk and not only the values held in memory.
			PlayerPrefs.Reload();
			Assert.Equal(("Custom_1=" + saved, 1), (PlayerPrefs.GetString("UserTrack1"), PlayerPrefs.GetInt("TracksMade")));
			string stored = Path.Combine(folder, "track-000001.txt");
			// The server writes the file in the background, so this polls for up to five seconds
			// instead of checking once.
			Assert.True(Play.Until(() => { System.Threading.Thread.Sleep(10); return File.Exists(stored); }, 5));
			Assert.Equal("Custom_1@" + GameCenterBinding.playerAlias() + "=" + saved + "\n", File.ReadAllText(stored));

			Play.Tap("\"Back\"");
			Play.Do("wait 2");
			Play.Tap("\"Editor\"");
			Play.Do("wait 2");
			TrackGenerator shown = Play.Find<TrackGenerator>("TrackGenerator");
			Assert.True(Play.Until(() => shown.BuilderTrackMade, 10));
			Assert.Equal("=" + saved, shown.SaveString);
			Assert.True(Play.Shows("\"Custom 1\""));
		}
		finally
		{
			// Runs even when an assertion fails, so the server process never outlives the test and
			// its folder is removed.
			server.Kill();
			server.WaitForExit();
			Directory.Delete(folder, true);
		}
	}
}
