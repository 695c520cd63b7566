/*
 * Builds tracks from comma-separated piece codes on the track screen's generator and checks how it
 * judges each: the message, the legal flag and the save string it keeps. It also checks name
 * parsing and the interface's track lookup by index. Negative indices give built-in and downloaded
 * tracks, positive ones user tracks. Each build clears the generator's pieces and its changed flag
 * first, so the asserts see only that build.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TrackTests
{
	// Grid, straight, left turn, half, left turn, straight, half, straight, ...: a loop ending where it starts.
	const string Loop = "4,0,1,1,3,1,1,0,3,0,1,1,3,1,1,0,";

	/// <summary>The track screen's own generator, once its first track is built.</summary>
	static TrackGenerator Generator()
	{
		Play.Start();
		Play.Do("open SelectTrack");
		TrackGenerator tg = Play.Find<TrackGenerator>("TrackGenerator");
		// Fails the test if the first track is not made within a limit of 10.
		Assert.True(Play.Until(() => tg.BuilderTrackMade, 10));
		return tg;
	}

	static TrackGenerator Build(TrackGenerator tg, string track)
	{
		tg.DeleteAll();
		Host.Frame();
		// Cleared so that a later check of InformationChanged reflects only this build.
		tg.InformationChanged = false;
		// A name is optional: "T=" is added only when no '=' is present, so "4,0," becomes
		// "T=4,0,".
		tg.InitSavedTrack(track.Contains('=') ? track : "T=" + track, true);
		return tg;
	}

	static string Repeat(string s, int n) { return string.Concat(Enumerable.Repeat(s, n)); }

	[Fact]
	public void GeneratorJudgesMismatchOverlapClosingCrossoversAndSize()
	{
		TrackGenerator tg = Generator();
		Build(tg, Loop);
		Assert.True(tg.TrackIsLegal && tg.InformationChanged && tg.Information == "OK!");

		Build(tg, "4,11,");
		Assert.Equal("Track Mismatch!", tg.Information);
		// On a mismatch the save string keeps only the pieces before the failing one, so "4,11,"
		// keeps "=4,".
		Assert.Equal("=4,", tg.SaveString);
		Build(tg, "4,13,11,11,14,");
		// A track that matches but is not closed gives an empty message and keeps all its pieces.
		Assert.Equal(("", "=4,13,11,11,14,"), (tg.Information, tg.SaveString));

		Build(tg, Loop + "0,");
		Assert.Equal("Track Overlaps!", tg.Information);
		// The extra straight that overlaps is dropped, leaving the plain loop.
		Assert.Equal("=" + Loop, tg.SaveString);

		// The last straight cut to 6.3 (half, quarter, eighth) ends 0.7 short of the start, inside the window;
		// without the eighth it ends 1.6 short, outside.
		const string Short = "4,0,1,1,3,1,1,0,3,0,1,1,3,1,1,3,5,";
		Assert.True(Build(tg, Short + "10,").TrackIsLegal);
		Build(tg, Short);
		Assert.False(tg.TrackIsLegal);
		Assert.Equal("", tg.Information);

		// A crossover (7.7) in the first straight with the last one cut to 6.3 closes with the lanes swapped.
		Build(tg, "4,6,1,1,3,1,1,0,3,0,1,1,3,1,1,3,5,10,");
		Assert.False(tg.TrackIsLegal);
		Assert.Equal("Cross Over pieces not matched!", tg.Information);
		Assert.True(Build(tg, "4,6,1,1,3,1,1,6,3,0,1,1,3,1,1,0,").TrackIsLegal);

		// Straights of 25 and then 26 stretch the loop past the allowed size.
		Build(tg, "4," + Repeat("0,", 25) + "1,1,3,1,1," + Repeat("0,", 26) + "3,1,1,3,1,1,0,");
		Assert.False(tg.TrackIsLegal);
		Assert.Equal("Track to big!", tg.Information);
	}

	[Fact]
	public void GeneratorKeepsPiecesAndNames()
	{
		TrackGenerator tg = Generator();
		// The unusable codes x, 99 and -1 are dropped, leaving 4, 0 and 1.
		Build(tg, "My_Track=4,x,0,99,1,-1,");
		Assert.Equal("=4,0,1,", tg.SaveString);
		// Underscores in the name become spaces.
		Assert.Equal("My Track", tg.GetName());
		// The designer after '@' is not part of the name.
		Assert.Equal("Racing 1", tg.GetNameFromString("Racing_1@Scalextric=4,0,"));
		Assert.Equal("Custom 1", tg.GetNameFromString("Custom_1=4,0,"));
	}

	[Fact]
	public void InterfaceGivesTrackStringsNamesAndDesigners()
	{
		Play.Start();
		Interface game = Play.Find<Interface>("Interface");
		// Index -1 is the built-in Racing_1 by Scalextric.
		Assert.StartsWith("Racing_1@Scalextric=4,", game.GetTrackBuildString(-1));
		Assert.Equal(("Racing 1", "Scalextric"), (game.GetNameFromString(game.GetTrackBuildString(-1)), game.GetTrackDesigner(-1)));
		Assert.Equal(("The Camel", "TrackFan"), (game.GetNameFromString(game.GetTrackBuildString(-7)), game.GetTrackDesigner(-7)));
		// Index -8 reads the stored DLTrack2 string.
		PlayerPrefs.SetString("DLTrack2", "Hill_Run@Ann=4,0,");
		Assert.Equal("Hill_Run@Ann=4,0,", game.GetTrackBuildString(-8));
		Assert.Equal(("Hill Run", "Ann"), (game.GetNameFromString(game.GetTrackBuildString(-8)), game.GetTrackDesigner(-8)));
		// An empty user slot 2 gives the name "Custom 2" and no designer.
		Assert.Equal(("Custom 2", ""), (game.GetNameFromString(game.GetTrackBuildString(2)), game.GetTrackDesigner(2)));
		PlayerPrefs.SetString("UserTrack2", "My_Loop=" + Loop);
		Assert.Equal("My_Loop=" + Loop, game.GetTrackBuildString(2));
		Assert.StartsWith("Receive_Track=", game.GetTrackBuildString(0));
		// Indices outside the known range, such as 11 and -21, give "X".
		Assert.Equal(("X", "X"), (game.GetTrackBuildString(11), game.GetTrackBuildString(-21)));
	}
}
