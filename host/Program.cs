// The start: does the engine's part of loading the game's scenes and running their frames, fed by commands on standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using UnityEngine;

public static partial class Host
{
	/// <summary>
	/// Each Frame advances the game by this step, so "wait" turns seconds into frames by dividing
	/// by it: "wait 2" gives round(2 / 0.0333) = 60 frames.
	/// </summary>
	const float FrameTime = 1f / 30f;
	/// <summary>
	/// With GAME_FAST set to "1", Frame never sleeps, so game time runs as fast as the engine
	/// allows instead of keeping pace with the wall clock.
	/// </summary>
	static readonly bool fast = Environment.GetEnvironmentVariable("GAME_FAST") == "1";
	/// <summary>
	/// Finger id to its current touch. An entry lives from its first command until just after the
	/// frame that reports it Ended.
	/// </summary>
	static readonly Dictionary<int, Touch> fingers = new Dictionary<int, Touch>();
	static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
	/// <summary>
	/// Game time so far, compared with clock in Frame to pace the frames.
	/// </summary>
	static double gameSeconds;

	public static void Main()
	{
		Start();
		string line;
		// Reading stops at the end of input or when Command returns false for "quit".
		while ((line = System.Console.ReadLine()) != null && Command(line)) { }
	}

	/// <summary>Registers the three scenes and loads the first.</summary>
	public static void Start()
	{
		Engine.RegisterScene("scene_frontend", BuildFrontend);
		Engine.RegisterScene("scene_game", BuildGame);
		Engine.RegisterScene("scene_Editor", BuildEditor);
		Engine.LoadLevelNow("scene_frontend");
	}

	/// <summary>Runs one command; false on quit.</summary>
	public static bool Command(string line)
	{
		string[] w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		// Blank lines and lines starting with # are skipped. Arguments are indexed and parsed
		// unchecked, so a missing or malformed one throws.
		if (w.Length == 0 || w[0].StartsWith("#")) return true;
		switch (w[0])
		{
			case "tap":
				// A tap takes two frames on finger 0, Began then Ended at one point, and leaves
				// finger 0 lifted.
				Finger(0, TouchPhase.Began, At(w[1], w[2]));
				Finger(0, TouchPhase.Ended, At(w[1], w[2]));
				break;
			case "down": Finger(int.Parse(w[1]), TouchPhase.Began, At(w[2], w[3])); break;
			case "move": Finger(int.Parse(w[1]), TouchPhase.Moved, At(w[2], w[3])); break;
			case "up":
				Touch held;
				// Lifting a finger that isn't down does nothing; otherwise it ends at its last
				// held position.
				if (fingers.TryGetValue(int.Parse(w[1]), out held))
					Finger(held.fingerId, TouchPhase.Ended, held.position);
				break;
			case "key":
				Input.keysDown.Add(w[1]);
				Frame();
				// The key is reported for exactly one frame.
				Input.keysDown.Clear();
				break;
			case "wait":
				int frames = (int)Math.Round(float.Parse(w[1], CultureInfo.InvariantCulture) / FrameTime);
				for (int i = 0; i < frames; i++) Frame();
				break;
			case "screen":
				System.Console.WriteLine("--- screen " + Screen.width + "x" + Screen.height + " ---");
				foreach (string s in ScreenListing.Lines()) System.Console.WriteLine(s);
				break;
			case "open":
				GameObject fe = GameObject.FindWithTag("FEControl");
				// Only the front end has an object tagged FEControl; the argument must name an
				// FEControl.Screens member or Enum.Parse throws.
				if (fe == null) System.Console.Error.WriteLine("open: not in the front end");
				else fe.GetComponent<FEControl>().ChangeScreen((FEControl.Screens)Enum.Parse(typeof(FEControl.Screens), w[1]));
				break;
			case "quit": return false;
			default: System.Console.Error.WriteLine("unknown command: " + line); break;
		}
		return true;
	}

	/// <summary>One frame with finger f in the given phase; a lifted finger is gone after it.</summary>
	static void Finger(int f, TouchPhase phase, Vector2 p)
	{
		Touch old;
		// A finger's first frame has zero delta; held at (100, 50) and moved to (110, 40), the
		// delta is (10, -10).
		Vector2 delta = fingers.TryGetValue(f, out old) ? p - old.position : Vector2.zero;
		fingers[f] = new Touch { fingerId = f, position = p, deltaPosition = delta, phase = phase, tapCount = 1 };
		Frame();
		// Removed only after the frame, so the game sees the Ended phase once.
		if (phase == TouchPhase.Ended) fingers.Remove(f);
	}

	static Vector2 At(string x, string y)
	{
		return new Vector2(float.Parse(x, CultureInfo.InvariantCulture), float.Parse(y, CultureInfo.InvariantCulture));
	}

	/// <summary>One frame of 1/30 s; held fingers stay down, stationary.</summary>
	public static void Frame()
	{
		Input.touches = new List<Touch>(fingers.Values);
		Engine.Frame(FrameTime);
		// The keys are copied because the loop writes to fingers, which would break a live
		// enumeration.
		foreach (int f in new List<int>(fingers.Keys))
		{
			Touch t = fingers[f];
			t.phase = TouchPhase.Stationary;
			t.deltaPosition = Vector2.zero;
			fingers[f] = t;
		}
		gameSeconds += FrameTime;
		if (!fast)
		{
			// Sleeps while game time is ahead of the clock; when it falls more than 0.1 s behind,
			// it jumps to the clock instead of rushing frames to catch up.
			double ahead = gameSeconds - clock.Elapsed.TotalSeconds;
			if (ahead > 0) Thread.Sleep(TimeSpan.FromSeconds(ahead));
			else if (ahead < -0.1) gameSeconds = clock.Elapsed.TotalSeconds;
		}
	}
}
