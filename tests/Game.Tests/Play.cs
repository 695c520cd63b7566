using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Drives the game as the host does: its scene builders on the engine stand-in, host commands, frames without pacing.</summary>
public static class Play
{
	/// <summary>The loopback port that the game's web requests go to (the engine's WWW reads http_proxy once, at its
	/// first request); nothing listens there but the web server stand-in that a test starts.</summary>
	public static readonly int WebPort;

	static Play()
	{
		Environment.SetEnvironmentVariable("GAME_FAST", "1");
		var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
		probe.Start();
		WebPort = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + WebPort);
	}

	/// <summary>A fresh game: nothing left of the last one, its own prefs file, the front end loaded and settled.</summary>
	public static string Start(string prefs = null)
	{
		foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(GameObject)))
			UnityEngine.Object.DestroyImmediate(o);
		string path = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N") + ".txt");
		if (prefs != null) File.WriteAllText(path, prefs);
		PlayerPrefs.path = path;
		PlayerPrefs.Reload();
		Time.timeScale = 1;
		Host.Start();
		Do("wait 3");
		return path;
	}

	/// <summary>Runs host commands, one a line.</summary>
	public static void Do(string commands)
	{
		foreach (string line in commands.Split('\n')) Host.Command(line);
	}

	public static List<string> Screen() { return ScreenListing.Lines(); }

	/// <summary>Whether a text containing s is on screen.</summary>
	public static bool Shows(string s) { return Screen().Any(l => l.StartsWith("text ") && l.Contains(s)); }

	/// <summary>Taps the on-screen text that contains s.</summary>
	public static void Tap(string s)
	{
		string line = Screen().FirstOrDefault(l => l.StartsWith("text ") && l.Contains(s));
		Assert.True(line != null, "no text " + s + " on screen:\n" + string.Join("\n", Screen()));
		string[] at = line.Substring(line.LastIndexOf(" at ") + 4).Split(',');
		Do("tap " + at[0] + " " + at[1]);
	}

	public static T Find<T>(string tag) where T : Component
	{
		GameObject go = GameObject.FindWithTag(tag);
		return go == null ? null : go.GetComponent<T>();
	}

	/// <summary>Runs frames until the condition holds, at most the given seconds.</summary>
	public static bool Until(Func<bool> condition, float seconds)
	{
		for (int i = 0; i < seconds * 30; i++)
		{
			if (condition()) return true;
			Host.Frame();
		}
		return condition();
	}
}
