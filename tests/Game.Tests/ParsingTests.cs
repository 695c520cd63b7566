/*
 * Tests three helpers: TextScanner.Scan, which reads values by a printf-like format and keeps the
 * values read before the first mismatch; Console.GetCommandLine, which finds a value joined to a
 * flag; and CRSpline, over a closed loop of five points.
 */
using System;
using System.Globalization;
using UnityEngine;
using Xunit;

public class ParsingTests
{
	static object[] Scan(string format, string text) { return TextScanner.Scan(format, text).ToArray(); }

	[Fact]
	public void TextScannerReadsByFormatAndStopsAtTheFirstMismatch()
	{
		// A %s reads up to the next literal character in the format.
		Assert.Equal(new object[] { "opponentcar", "31" }, Scan("%s=%s", "opponentcar=31"));
		Assert.Equal(new object[] { "Oval", 4 }, Scan("%s=%i", "Oval=4,0,"));
		Assert.Equal(new object[] { "car", 1.5f, -20f }, Scan("%s,%f,%f", "car,1.5,-2e1"));
		// Scanning stops at the first mismatch and returns what it has read so far; if the first
		// item fails, the result is empty.
		Assert.Equal(new object[] { 1.5f }, Scan("%f,%f", "1.5;2"));
		Assert.Equal(new object[] { "car" }, Scan("%s,%f", "car,abc"));
		Assert.Equal(new object[] { "noequals" }, Scan("%s=%s", "noequals"));
		Assert.Empty(Scan("%i", "x1"));
		// Under a culture with a decimal comma and a dot group separator, "2.5" still reads as
		// 2.5, so parsing does not depend on the culture.
		CultureInfo culture = CultureInfo.CurrentCulture, comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
		comma.NumberFormat.NumberDecimalSeparator = ",";
		comma.NumberFormat.NumberGroupSeparator = ".";
		CultureInfo.CurrentCulture = comma;
		try { Assert.Equal(new object[] { 2.5f, 3f }, Scan("%f,%f", "2.5,3")); }
		finally { CultureInfo.CurrentCulture = culture; }
	}

	[Fact]
	public void CommandLineFindsAJoinedValueByPrefix()
	{
		// Values are joined to their flags, and the first match wins, so "-ip" gives 10.0.0.1.
		string[] line = { "test", "-ip10.0.0.1", "-port8080", "-ip10.0.0.2" };
		Assert.True(Console.GetCommandLine(line, "-ip", out string ip));
		Assert.Equal("10.0.0.1", ip);
		Assert.True(Console.GetCommandLine(line, "-port", out float port));
		Assert.Equal(8080f, port);
		// A missing flag returns false, with "" or 0 as the value.
		Assert.False(Console.GetCommandLine(line, "-name", out string name));
		Assert.Equal("", name);
		Assert.False(Console.GetCommandLine(line, "-speed", out float speed));
		Assert.Equal(0f, speed);
		// Here the value is a separate argument, so "-port" has empty text after it, and parsing
		// that as a float throws.
		Assert.Throws<FormatException>(() => Console.GetCommandLine(new[] { "-port", "80" }, "-port", out float _));
	}

	[Fact]
	public void SplineRunsOnceRoundTheClosedLoopThroughEveryPoint()
	{
		Vector3[] loop = { new Vector3(0, 0, 0), new Vector3(10, 0, 0), new Vector3(12, 0, 10), new Vector3(0, 1, 14), new Vector3(-5, 0, 5) };
		// The loop's last point goes before it and its first two points after it, so that the
		// spline runs from loop[0] through every point and back to loop[0].
		var spline = new CRSpline(loop[4], loop[0], loop[1], loop[2], loop[3], loop[4], loop[0], loop[1]);
		Action<Vector3, Vector3> near = (want, got) => Assert.True((want - got).magnitude < 1e-3f, want + " != " + got);
		near(loop[0], spline.Interp(0));
		near(loop[0], spline.Interp(1));
		// Five points put loop[i] at t = i/5.
		for (int i = 0; i < loop.Length; i++) near(loop[i], spline.Interp(i / 5f));
		// The values just before 1 and just after 0 lie close together, so the curve closes
		// without a jump.
		Assert.True((spline.Interp(0.999f) - spline.Interp(0.001f)).magnitude < 0.2f);
	}
}
