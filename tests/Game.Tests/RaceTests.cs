/*
 * Drives whole races. Race goes through the menu screens onto Racing 1 and waits for the
 * GameController and the player's car; Go waits for the start lights; LapText and Along read the
 * lap text and a car's place on its lane. The tests often set car fields directly and step single
 * frames to force laps, finishes and crashes, then check the win and loss counts saved to prefs,
 * pausing through Time.timeScale, camera modes, the AI's fail points and race positions.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RaceTests
{
	/// <summary>From the main menu through the car and track screens into a race on Racing 1, once the cars are made.</summary>
	static GameController Race(string prefs = null)
	{
		// The prefs text is lines of tab-separated key and value, for example "GamesWon\t4\n".
		Play.Start(prefs);
		Play.Tap("\"Race\"");
		Play.Do("wait 2");
		Play.Tap("\"Track\"");
		Play.Do("wait 2");
		Play.Tap("\"Race\"");
		GameController game = null;
		// Waiting for the car as well as the controller means the race is fully set up before the
		// test uses it.
		Assert.True(Play.Until(() => (game = Play.Find<GameController>("GameController")) != null && game.MyCar, 20));
		return game;
	}

	/// <summary>Runs frames until the start lights have given "Go".</summary>
	static void Go(GameController game) { Assert.True(Play.Until(() => game.MyCar.TimeRunning, 10)); }

	/// <summary>The lap text as on screen (laid out in the listing with its line breaks escaped).</summary>
	static string LapText()
	{
		string line = Play.Screen().First(l => l.StartsWith("text \"Lap No "));
		// Skips the leading `text "` (6 characters), cuts at the last `" at `, and turns escaped
		// line breaks back into real ones.
		return line.Substring(6, line.LastIndexOf("\" at ") - 6).Replace("\\n", "\n");
	}

	/// <summary>Where a car is on its lane, 0 to 1 from the start line.</summary>
	static float Along(Car car) { return car.GetDistanceTraveled() - car.CurrentLap - 1; }

	[Fact]
	public void AWonRaceIsCountedGivesTheFifthWinPopupAndReturnsToTheMenu()
	{
		// Starting from 4 wins makes this win the fifth.
		GameController game = Race("GamesWon\t4\n");
		Car me = game.MyCar, ai = game.OpponentCar;
		Assert.Equal(5, game.NumLaps);
		Go(game);
		// A finger on the slider at about half throttle: at 45% the AI, which speeds up when behind, finishes too close.
		Play.Do("down 1 440 130");
		Assert.True(Play.Until(() => me.CurrentLap == 1, 15));
		Play.Do("wait 0.1");
		string text = LapText();
		Assert.StartsWith("Lap No 2/5\n\nTotal 00:", text);
		// BestTime times 100 formatted as "00:00" gives seconds and hundredths; for example, 8.37
		// becomes "08:37".
		Assert.Contains($"\nBest 00:{me.BestTime * 100:00:00}", text);
		Assert.InRange(me.BestTime, 5, 15);
		Assert.True(ai.Ai && ai.AutoDrive && ai.ThrottleWant > 0);
		Assert.InRange(ai.GetDistanceTraveled(), 1.5f, 3);

		Assert.True(Play.Until(() => me.Finished, 60));
		Assert.Equal(5, me.CurrentLap);
		// At the finish the flag is active but transparent; alphas are collected on each frame
		// until the slide text shows, to prove that it faded in.
		Assert.True(game.Flag.active);
		Assert.Equal(0, game.Flag.guiTexture.color.a);
		WinTextSlide slide = game.WinSlide;
		var alphas = new System.Collections.Generic.List<float>();
		Assert.True(Play.Until(() => { alphas.Add(game.Flag.guiTexture.color.a); return slide.Top.gameObject.active; }, 6));
		Assert.Contains(alphas, a => a > 0 && a < 0.5f);
		Assert.Equal(("You", "Win!"), (slide.Top.text, slide.Bot.text));
		// The result text starts off-screen, at 1.2 and -0.2, and slides in to 0.6 and 0.4 while
		// the flag reaches alpha 0.5.
		Assert.Equal((1.2f, -0.2f), (slide.Top.transform.position.y, slide.Bot.transform.position.y));
		PlayerPrefs.Reload();
		// The win is counted and saved at once.
		Assert.Equal((5, 0), (PlayerPrefs.GetInt("GamesWon"), PlayerPrefs.GetInt("GamesLost")));
		Play.Do("wait 1");
		Assert.InRange(slide.Top.transform.position.y, 0.8f, 1f);
		Assert.InRange(slide.Bot.transform.position.y, 0f, 0.2f);
		Assert.True(Play.Shows("\"Won Five Races!\""));
		Play.Do("wait 1.1");
		Assert.Equal(0.6f, slide.Top.transform.position.y, 4);
		Assert.Equal(0.4f, slide.Bot.transform.position.y, 4);
		Assert.Equal(0.5f, game.Flag.guiTexture.color.a);
		Assert.Contains(Play.Screen(), l => l.StartsWith("texture Flag") && l.EndsWith("alpha 0.50"));

		// Afterwards the menu returns, the GameController is gone, and the Interface keeps the new
		// count.
		Assert.True(Play.Until(() => Play.Shows("\"Editor\""), 5));
		Assert.Null(Play.Find<GameController>("GameController"));
		Assert.Equal(5, Play.Find<Interface>("Interface").GamesWon);
	}

	[Fact]
	public void PauseStopsTheRaceResumeGoesOnRestartStartsAgainAndQuitKeepsTheInterface()
	{
		// Recording the count first lets the end of the test check that the engine raised no
		// exceptions during it.
		int exceptions = Engine.ExceptionCount;
		GameController game = Race();
		Interface kept = Play.Find<Interface>("Interface");
		kept.GamesLost = 7;
		Go(game);
		Play.Do("wait 1");
		Car ai = game.OpponentCar;

		// A tap at (24,160) pauses the race: timeScale 0 freezes the AI's distance and the
		// player's lap time.
		Play.Do("tap 24 160\nwait 1");
		Assert.Equal(0, Time.timeScale);
		Assert.True(Play.Shows("\"Paused\"") && Play.Shows("\"Resume\"") && Play.Shows("\"Restart\"") && Play.Shows("\"Quit\""));
		float at = ai.GetDistanceTraveled(), lap = game.MyCar.LapTime;
		Play.Do("wait 1");
		Assert.Equal((at, lap), (ai.GetDistanceTraveled(), game.MyCar.LapTime));
		Play.Tap("\"Resume\"");
		Play.Do("wait 1");
		Assert.Equal(1, Time.timeScale);
		Assert.True(ai.GetDistanceTraveled() > at && game.MyCar.LapTime > lap);
		Assert.False(Play.Shows("\"Resume\""));

		Play.Do("tap 24 160\nwait 1");
		Play.Tap("\"Restart\"");
		Play.Do("wait 1");
		Assert.True(Play.Shows("\"Restart?\""));
		Play.Tap("\"Yes\"");
		GameController again = null;
		// Restart replaces the GameController, so the test waits for a different one that has its
		// car; the old one then tests false.
		Assert.True(Play.Until(() => (again = Play.Find<GameController>("GameController")) != game && again.MyCar, 5));
		Assert.False(game);
		// A restart resets the time scale, puts the AI back at distance 1 and zeroes the lap time.
		Assert.Equal((1, 1f, 0f), (Time.timeScale, again.OpponentCar.GetDistanceTraveled(), again.MyCar.LapTime));
		Go(again);

		Play.Do("tap 24 160\nwait 1");
		Play.Tap("\"Quit\"");
		Play.Do("wait 1");
		Assert.True(Play.Shows("\"Quit Game?\""));
		Play.Tap("\"Yes\"");
		Assert.True(Play.Until(() => Play.Shows("\"Editor\""), 5));
		Play.Do("wait 2");
		Assert.Equal(1, Time.timeScale);
		// Quitting keeps the same single Interface with its fields unchanged.
		Assert.Same(kept, Play.Find<Interface>("Interface"));
		Assert.Single(Object.FindObjectsOfType(typeof(Interface)));
		Assert.Equal(7, kept.GamesLost);
		Play.Tap("\"Race\"");
		Play.Do("wait 2");
		Assert.True(Play.Shows("\"Track\""));
		Play.Tap("\"Back\"");
		Play.Do("wait 2");
		Assert.True(Play.Shows("\"Editor\""));
		// The race's camera button went with the race: Back, in the same corner, leaves the saved camera alone.
		PlayerPrefs.Reload();
		Assert.False(PlayerPrefs.HasKey("UserCamera"));
		Assert.Equal(exceptions, Engine.ExceptionCount);
	}

	[Fact]
	public void CameraButtonAndSpaceKeySwitchTheCameraAndSaveIt()
	{
		// A saved UserCamera of 4 starts the race in Above mode; the button at (48,32) moves to
		// SmoothFollow2, saved as 0, and space then moves to Incar, saved as 1.
		GameController game = Race("UserCamera\t4\n");
		CameraController cam = game.CamController;
		Assert.Equal(CameraController.CameraModes.Above, cam.Mode);
		Play.Do("tap 48 32");
		Assert.Equal(CameraController.CameraModes.SmoothFollow2, cam.Mode);
		PlayerPrefs.Reload();
		Assert.Equal(0, PlayerPrefs.GetInt("UserCamera", -1));
		Play.Do("key space");
		Assert.Equal(CameraController.CameraModes.Incar, cam.Mode);
		Play.Do("wait 0.1");
		// The in-car camera sits at the car's head.
		Assert.Equal(game.MyCar.head.position, cam.transform.position);
		PlayerPrefs.Reload();
		Assert.Equal(1, PlayerPrefs.GetInt("UserCamera", -1));
	}

	[Fact]
	public void CarTimesOnlyAfterTheStartCountsLapsKeepsTheBestAndFinishesOnTheLastLap()
	{
		GameController game = Race();
		Car me = game.MyCar, ai = game.OpponentCar;
		Play.Do("wait 1");
		// Before the lights give Go, neither timer runs.
		Assert.Equal((0f, 0f), (me.LapTime, me.TotalLapTime));
		Go(game);
		Play.Do("wait 1");
		Assert.InRange(me.LapTime, 0.9f, 2);
		Assert.Equal(me.LapTime, me.TotalLapTime);

		// Forces a lap: stops both sounds, sets the lap time, flags the lap as complete and runs
		// one frame, after which the car has counted the lap, reset LapTime and updated BestTime.
		System.Func<float, float> lap = time =>
		{
			game.BestLap.Stop();
			game.CompleteLap.Stop();
			me.LapTime = time;
			me.LapComplete = true;
			Host.Frame();
			Assert.Equal(0f, me.LapTime);
			return me.BestTime;
		};
		float total = me.TotalLapTime;
		// 9 becomes the first best lap, 12 does not beat it so the complete-lap sound plays, and 8
		// is a new best; a forced time is not added to the total.
		Assert.Equal(9, lap(9), 1);
		Assert.Equal((1, true, false), (me.CurrentLap, game.BestLap.isPlaying, game.CompleteLap.isPlaying));
		Assert.InRange(me.TotalLapTime, total, total + 0.1f);
		Assert.Equal(9, lap(12), 1);
		Assert.Equal((2, false, true), (me.CurrentLap, game.BestLap.isPlaying, game.CompleteLap.isPlaying));
		Assert.Equal(8, lap(8), 1);
		Assert.True(game.BestLap.isPlaying);

		// The AI finishes first: it stops, but only the player's finish shows the flag.
		ai.CurrentLap = game.NumLaps - 1;
		// Completing the AI's last lap finishes it, stops its timer and cuts its throttle.
		ai.LapComplete = true;
		Play.Do("wait 1");
		Assert.True(ai.Finished && !ai.TimeRunning && ai.ThrottleWant == 0);
		Assert.False(game.Flag.active);
		// From NumLaps-2, the first forced lap does not finish the race and the second one does.
		me.CurrentLap = game.NumLaps - 2;
		lap(10);
		Assert.False(me.Finished);
		// The finger on the throttle shows that a finished car ignores it, since ThrottleWant
		// stays 0.
		Play.Do("down 1 440 122");
		lap(10);
		Assert.True(me.Finished && !me.TimeRunning && game.Flag.active);
		Assert.Equal(CameraController.CameraModes.Orbit2, game.CamController.Mode);
		Assert.False(game.Win.isPlaying);
		total = me.TotalLapTime;
		Play.Do("wait 0.5");
		Assert.Equal((total, 0f), (me.TotalLapTime, me.ThrottleWant));

		// Both have finished, so the result comes at once: second place is a loss.
		Assert.True(Play.Until(() => game.WinSlide.Top.gameObject.active, 1));
		Assert.Equal(("You", "Lose!"), (game.WinSlide.Top.text, game.WinSlide.Bot.text));
		PlayerPrefs.Reload();
		// The loss is saved as GamesLost 1.
		Assert.Equal((0, 1), (PlayerPrefs.GetInt("GamesWon"), PlayerPrefs.GetInt("GamesLost")));
	}

	[Fact]
	public void AiRemembersWhereItCrashedAndLiftsJustBeforeThosePoints()
	{
		int exceptions = Engine.ExceptionCount;
		GameController game = Race("Difficulty\t1\n");
		Car me = game.MyCar, ai = game.OpponentCar;
		Go(game);
		// A threshold of -1 puts both cars off the track for half a second; the AI records one
		// fail point just past the crash and is set back before it, while the player has no list.
		Assert.True(Play.Until(() => Along(ai) > 0.2f, 10));
		ai.FailPoints.Clear();
		me.OffTrackThreshold = ai.OffTrackThreshold = -1;
		float crash = Along(ai);
		Play.Do("wait 0.5");
		me.OffTrackThreshold = ai.OffTrackThreshold = 1000;
		Assert.Single(ai.FailPoints);
		Assert.InRange(ai.FailPoints[0], crash, crash + 0.02f);
		Assert.True(Along(ai) < crash);
		Assert.Null(me.FailPoints);
		Assert.Equal(exceptions, Engine.ExceptionCount);

		// The window runs from 0.2 to 0.05 track widths (165 / LaneLength) round a fail point.
		float width = 165f / ai.LaneLength;
		System.Func<float, bool> liftsFor = point =>
		{
			ai.FailPoints.Clear();
			ai.FailPoints.Add(point);
			Host.Frame();
			return ai.Slowdown;
		};
		Assert.True(Play.Until(() => Along(ai) > 0.3f && Along(ai) < 0.6f, 20));
		// A point 0.1 widths ahead causes a lift; 0.3 widths ahead, or any point behind, does not.
		Assert.True(liftsFor(Along(ai) + 0.1f * width));
		Assert.False(liftsFor(Along(ai) + 0.3f * width));
		Assert.False(liftsFor(Along(ai) - 0.1f * width));
		// Just after the start line: the window reaches back over the line, and mid-lap is outside it.
		Assert.False(liftsFor(0.01f));
		// Near the end of the lap, a point at 0.01 just past the line falls within the window.
		Assert.True(Play.Until(() => Along(ai) > 1 - 0.1f * width, 20));
		Assert.True(liftsFor(0.01f));
	}

	[Fact]
	public void PositionFollowsDistanceAndTheLapTextShowsLapTotalLapAndBestTimes()
	{
		GameController game = Race();
		Car me = game.MyCar, ai = game.OpponentCar;
		Play.Do("wait 0.5");
		// Both on the grid: a tie puts car 1 (the AI) first.
		Assert.Equal((1, 0, 1), (me.RacePosition, ai.RacePosition, game.MyPosition));
		Go(game);
		Play.Do("wait 1");
		Assert.Contains(Play.Screen(), l => l.StartsWith("sprite 2nd"));
		// Positions count from 0, so one more lap puts the player first.
		me.CurrentLap = 1;
		Play.Do("wait 0.1");
		Assert.Equal((0, 1, 0), (me.RacePosition, ai.RacePosition, game.MyPosition));
		Assert.Contains(Play.Screen(), l => l.StartsWith("sprite 1st"));
		Assert.DoesNotContain(Play.Screen(), l => l.StartsWith("sprite 2nd"));

		// With the timer stopped, the set times show the format: 83.45 s gives "01:23:45" and 5.5
		// s gives "00:05:50".
		me.TimeRunning = false;
		me.CurrentLap = 0;
		me.TotalLapTime = 83.45f;
		me.LapTime = 5.5f;
		Host.Frame();
		Assert.Equal("Lap No 1/5\n\nTotal 01:23:45\nLap 00:05:50", LapText());
		Assert.Equal("01:23:45", game.LCD.text);
		// A lap past the last one still shows 5/5, and once BestTime is set, the Best line
		// appears.
		me.CurrentLap = 7;
		me.BestTime = 4.25f;
		Host.Frame();
		Assert.Equal("Lap No 5/5\n\nTotal 01:23:45\nLap 00:05:50\nBest 00:04:25", LapText());
	}
}
