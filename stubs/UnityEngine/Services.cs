// Stand-in for the engine's services: Time, Screen, Input, PlayerPrefs, Debug, Resources, WWW, Application, Gizmos and the small enums.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum TextAlignment { Left, Center, Right }
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum KeyCode { None, Space, LeftShift, Escape, Return }

	public static class Time
	{
		static float _deltaTime;
		internal static bool inFixedStep;
		public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : _deltaTime; } }
		public static float time { get; private set; }
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1;
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }
		internal static void Advance(float dt)
		{
			frameCount++;
			realtimeSinceStartup += dt;
			_deltaTime = dt * timeScale;
			time += _deltaTime;
		}
	}

	public static class Screen
	{
		public static int width = 480, height = 320;
		static Screen()
		{
			string s = Environment.GetEnvironmentVariable("GAME_SCREEN");
			string[] wh = s == null ? null : s.Split('x');
			int w, h;
			if (wh != null && wh.Length == 2 && int.TryParse(wh[0], out w) && int.TryParse(wh[1], out h)) { width = w; height = h; }
		}
	}

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public TouchPhase phase;
		public int tapCount;
	}

	/// <summary>Touches and keys of the current frame, set by the host before each frame.</summary>
	public static class Input
	{
		public static List<Touch> touches = new List<Touch>();
		public static HashSet<string> keysDown = new HashSet<string>();
		public static int touchCount { get { return touches.Count; } }
		public static Touch GetTouch(int i) { return touches[i]; }
		/// <summary>
		/// Mouse input is fixed in this stub: the position is always zero and every button query
		/// gives false. Unity reports the real pointer and, on touch devices, simulates the mouse
		/// from touches.
		/// </summary>
		public static Vector3 mousePosition { get { return Vector3.zero; } }
		public static bool GetMouseButton(int b) { return false; }
		public static bool GetMouseButtonDown(int b) { return false; }
		public static bool GetMouseButtonUp(int b) { return false; }
		public static bool GetKey(KeyCode key) { return keysDown.Contains(key.ToString().ToLowerInvariant()); }
		public static bool GetKeyDown(string name) { return keysDown.Contains(name); }
		public static bool GetKey(string name) { return keysDown.Contains(name); }
	}

	/// <summary>Kept in a file: GAME_PREFS, or prefs.txt in the working folder. One key a line: type, key, value.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		public static string path = Environment.GetEnvironmentVariable("GAME_PREFS") ?? "prefs.txt";

		static Dictionary<string, string> Values()
		{
			if (values != null) return values;
			values = new Dictionary<string, string>();
			if (File.Exists(path))
				foreach (string line in File.ReadAllLines(path))
				{
					int tab = line.IndexOf('\t');
					if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1).Replace("\\n", "\n");
				}
			return values;
		}
		static void Set(string key, string value)
		{
			Values()[key] = value;
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> kv in values) lines.Add(kv.Key + "\t" + kv.Value.Replace("\n", "\\n"));
			// Each Set rewrites the whole file at once, while Unity keeps changes in memory until
			// PlayerPrefs.Save is called or the application quits.
			File.WriteAllLines(path, lines);
		}
		/// <summary>Forgets what was read, so the next read comes from the file at path.</summary>
		public static void Reload() { values = null; }
		public static bool HasKey(string key) { return Values().ContainsKey(key); }
		public static void DeleteAll() { values = new Dictionary<string, string>(); File.Delete(path); }
		public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, value.ToString("R", CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, value); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue)
		{
			string s; int v;
			return Values().TryGetValue(key, out s) && int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : defaultValue;
		}
		public static float GetFloat(string key) { return GetFloat(key, 0); }
		public static float GetFloat(string key, float defaultValue)
		{
			string s; float v;
			return Values().TryGetValue(key, out s) && float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : defaultValue;
		}
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue)
		{
			string s;
			return Values().TryGetValue(key, out s) ? s : defaultValue;
		}
	}

	public static class Debug
	{
		public static void Log(object message) { System.Console.Error.WriteLine(message); }
		public static void LogWarning(object message) { System.Console.Error.WriteLine("Warning: " + message); }
		public static void LogError(object message) { System.Console.Error.WriteLine("Error: " + message); }
		public static void Break() { Log("Debug.Break"); }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}

	/// <summary>Editor drawing: nothing is drawn on a device.</summary>
	public static class Gizmos
	{
		public static Color color;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
	}

	public class TextAsset : Object
	{
		public string text;
	}

	public static class Resources
	{
		/// <summary>src/Resources, copied beside the build.</summary>
		public static string folder = Path.Combine(AppContext.BaseDirectory, "Resources");

		/// <summary>A text file gives a TextAsset; an image a Texture2D; a missing file null.</summary>
		public static Object Load(string path)
		{
			string dir = Path.GetDirectoryName(Path.Combine(folder, path));
			if (!Directory.Exists(dir)) return null;
			foreach (string f in Directory.GetFiles(dir, Path.GetFileName(path) + ".*"))
			{
				string ext = Path.GetExtension(f).ToLowerInvariant();
				if (ext == ".txt" || ext == ".bytes" || ext == ".xml")
					return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(f) };
				// Any other extension gives an empty 1 by 1 Texture2D without reading the file,
				// while Unity loads the actual image.
				return new Texture2D(1, 1) { name = Path.GetFileName(path) };
			}
			return null;
		}
		/// <summary>
		/// This gives only scene objects that are live and active themselves, whereas Unity's
		/// FindObjectsOfTypeAll also returns inactive objects and loaded assets.
		/// </summary>
		public static Object[] FindObjectsOfTypeAll(Type type) { return Object.FindObjectsOfType(type); }
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// <summary>An HTTP GET in the background, through the web server that the standard http_proxy variable names;
	/// without it the request fails at once and is logged, so nothing leaves this machine.</summary>
	public class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		volatile bool done;
		string _text = "", _error;
		public string url;

		public WWW(string url)
		{
			this.url = url;
			if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("http_proxy")))
			{
				_error = "no web server set (http_proxy)";
				Debug.Log("WWW " + url + " failed: " + _error);
				done = true;
				return;
			}
			client.GetStringAsync(url).ContinueWith(t =>
			{
				if (t.IsFaulted || t.IsCanceled)
				{
					_error = t.Exception != null ? t.Exception.GetBaseException().Message : "cancelled";
					Debug.Log("WWW " + url + " failed: " + _error);
				}
				else _text = t.Result;
				done = true;
			});
		}
		public bool isDone { get { return done; } }
		public string text { get { return _text; } }
		public string error { get { return _error; } }
		public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? ""); }
	}

	public static class Application
	{
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static void LoadLevel(string name) { Engine.RequestLevel(name); }
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
	}

	public static class SystemInfo
	{
		public static int graphicsMemorySize { get { return 0; } }
		public static string graphicsDeviceName { get { return "none"; } }
	}

	public struct NetworkPlayer
	{
		public string ipAddress { get { return "127.0.0.1"; } }
	}

	public static class Network
	{
		public static NetworkPlayer player { get { return new NetworkPlayer(); } }
	}
}
