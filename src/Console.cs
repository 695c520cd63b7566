using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Lower-case methods here work as typed commands only if this object lies under one of
/// TopLevelObjects, because SendMyMessage dispatches by method name.
/// </summary>
public class Console : MonoBehaviour
{
	public GuiController GC;
	public GameObject[] TopLevelObjects;
	
	public Font consoleFont;
	
	private static string ConsoleOutput;
	private static string CurrentLine;
	private int count;
	private bool ConsoleActive;
	bool LineEntered;
	private Interface GCinterface;
	
	public const bool ConsoleOn = false;
	
	/// <summary>
	/// Colour of the console background
	/// </summary>
	public Color BackColor = Color.black;
	
	/// <summary>
	/// First strings  to display in the console.
	/// </summary>
	string DefaultString = "iConsole V1.2\nBy C Pelnoren\n\n" +
			"Be careful this console allows you to access low level functions!\n" +
			"type commnds for help.\n";
	
	/// <summary>
	/// Last message sent.
	/// </summary>
	string LastMessage = string.Empty;
	
	//-----------------------------------------------------------------
	void Awake ()
	{
		
	}
	
	//-----------------------------------------------------------------
	void Start ()
	{
		GameObject CI = GameObject.FindWithTag ("Interface");
		// Start needs an object tagged "Interface" carrying an Interface component, or one of
		// these lines throws.
		GCinterface = (Interface)CI.GetComponent (typeof(Interface));
		ConsoleActive = false;
		
	}
	
	//-----------------------------------------------------------------
	void OnDisable ()
	{
		
	}

	//-----------------------------------------------------------------
	void TouchTap (TouchInformation TI)
	{
		
		if (ConsoleActive)
		{
		// The else below pairs with if (ConsoleActive), not with this editor check, so in the
		// editor a tap on an open console does nothing.
		if (!(Application.isEditor))
		{
			// CheckForTap is false unless an active GUI element named "consoleicon" exists, so the
			// console cannot open without one.
			if (GC.CheckForTap ("consoleicon", (int)TI.Position.x, (int)TI.Position.y))
			{
				PopKeyboard ();
			}
		}
		}
		else
		if (GC.CheckForTap ("consoleicon", (int)TI.Position.x, (int)TI.Position.y))
		{
			TurnOnConsole ();
		}
	
		
	}
	
	//-----------------------------------------------------------------
	void Update ()
	{

	}
	
	//-----------------------------------------------------------------
	void ReadKeyboard ()
	{
		
	}
	
	/// <summary>
	/// For Testing out stuff.
	/// </summary>
	void Test (string[] CommandLine)
	{
		string ip;
		if (GetCommandLine (CommandLine, "-ip", out ip))
		{
			Out ("Found ip " + ip);
		}
		float port;
		if (GetCommandLine (CommandLine, "-port", out port))
		{
			Out ("Found Port " + port);
		}
		
	}
	
	/// <summary>
	/// Send a message to all of my Gameobects. 
	/// </summary>
	void mes (string[] CommandLine)
	{
		Out ("Sending Message:" + CommandLine [1]);
		// With no argument this throws IndexOutOfRangeException. The zero-argument broadcast
		// throws if the event was registered with arguments.
		Messenger.Broadcast (CommandLine [1]);
	}
	
	/// <summary>
	/// Sends a message to the intefacing object top level objects.
	/// </summary>
	void SendMyMessage (string message)
	{
		
		LastMessage = message;
		// After lower-casing, only methods with all lower-case names can be matched by the first
		// word.
		message = message.ToLower ();
		// Longest runs go first so one pass of each collapses most space runs, e.g. seven spaces
		// become four, then two, then one.
		message = message.Replace ("    ", " ");
		message = message.Replace ("   ", " ");
		message = message.Replace ("  ", " ");
		// A leading space makes words[0] empty, which matches no method.
		string[] words = message.Split (' ');
		
		for (int p = 0; p < TopLevelObjects.Length; p++)
		{
			// Calls the method named by the first word on each object and all its children. It
			// passes the whole word array, command word included, and objects without that method
			// are ignored.
			TopLevelObjects [p].BroadcastMessage (words [0], words, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	/// <summary>
	/// List of Commmands availabale.
	/// </summary>
	void help ()
	{
		commands ();
	}
	
	/// <summary>
	/// Shut down the app.
	/// </summary>
	void quit ()
	{
		exit ();
	}
	
	/// <summary>
	/// All of the commands available to me for info.
	/// </summary>
	void commands ()
	{
		Out (string.Empty);
		Out ("Commands List.");
		Out ("exit - exit console");
		Out ("about - console information");
		Out ("cls - clear screen");
		
		Out ("ni - network info");
		Out ("nss - network start server");
		Out ("nc ip[ipaddress]- network connect to server");
	}
	
	/// <summary>
	/// Close Console)
	/// </summary>
	void exit ()
	{
		Out ("Ok.");
		TurnOffConsole ();
	}
	
	/// <summary>
	/// Cler the console output.
	/// </summary>
	void cls ()
	{
		ConsoleOutput = string.Empty;
	}
	
	/// <summary>
	/// More info.
	/// </summary>
	void about ()
	{
		Out (DefaultString);
		GCinterface.StartSpinner ();
	}
	
	/// <summary>
	/// Per Frame Console Info.
	/// </summary>
	void info ()
	{
		Out ("Game Object Information:");
		// FindObjectsOfTypeAll also counts loaded assets and hidden objects, not only those in the
		// scene, and the "All" line includes every category listed after it.
		Out ("All " + Resources.FindObjectsOfTypeAll (typeof(UnityEngine.Object)).Length);
		Out ("Textures " + Resources.FindObjectsOfTypeAll (typeof(Texture)).Length);
		Out ("AudioClips " + Resources.FindObjectsOfTypeAll (typeof(AudioClip)).Length);
		Out ("Meshes " + Resources.FindObjectsOfTypeAll (typeof(Mesh)).Length);
		Out ("Materials " + Resources.FindObjectsOfTypeAll (typeof(Material)).Length);
		Out ("GameObjects " + Resources.FindObjectsOfTypeAll (typeof(GameObject)).Length);
		Out ("Components " + Resources.FindObjectsOfTypeAll (typeof(Component)).Length);
		Out (string.Empty);
		Out ("GFX RAM : " + SystemInfo.graphicsMemorySize);
		Out ("GFX DEVICE : " + SystemInfo.graphicsDeviceName);
		Out (string.Empty);
	}
	
	/// <summary>
	/// Turn on the console).
	/// </summary>
	void TurnOnConsole ()
	{
		Debug.Log ("Console On");
		ConsoleActive = true;
		// CreateNew must come first. Every later call finds the element by name and silently does
		// nothing if it is not registered.
		GC.CreateNew ("console");
		GC.Activate ("console", true);
		GC.TextActive ("console", true);
		GC.TextAlign ("console", TextAlignment.Left, TextAnchor.LowerLeft);
		GC.SetImage ("console", "white");
		GC.SetTextColour ("console", Color.green);
		GC.SetImagePixelWH ("console", Screen.width * 2, Screen.height * 2);
		GC.SetImageColour ("console", BackColor);
		GC.SetPosition ("console", new Vector3 (-0.51f, -0.51f, 0));
		GC.SetImageAnchor ("console", TextAnchor.LowerLeft);
		GC.SetFont ("console", consoleFont);
		GC.SetTextOffset ("console", new Vector2 (0.02f, 0.02f));
		GC.ImageActive ("console", true);
		
		Debug.Log ("Console On1");
		Debug.Log ("Console On2");
	}
	
	/// <summary>
	/// Turn off console.
	/// </summary>
	void TurnOffConsole ()
	{
		Debug.Log ("Console Off");
		ConsoleActive = false;
		// Frees the pool slot and resets its object, so TurnOnConsole rebuilds every setting on
		// the next open.
		GC.Remove ("console");
	}
	
	/// <summary>
	/// Pop keyboard for input.
	/// </summary>
	public void PopKeyboard ()
	{
		
	}
	
	//-----------------------------------------------------------------
	/// <summary>
	/// My version of Debug.Log()
	/// </summary>
	static public void Out (string s)
	{
		// Output goes only to the Unity log, with a ">" prefix.
		Debug.Log (">" + s);
	}
	
	//-----------------------------------------------------------------
	
	/// <summary>
	/// Converts a string into a commnd line, this is handy to get 
	///cross platform
	/// </summary>
	static public bool GetCommandLine (string[] CommandLine, string _control, out string _outstring)
	{
		foreach (string S in CommandLine)
		{
			// This is a prefix match and the first hit wins. "-ip" also matches "-ipx", and the
			// value must be joined to the flag, e.g. "-port80" gives "80".
			if (S.StartsWith (_control))
			{
				_outstring = S.Remove (0, _control.Length);
				return true;
			}
			else
			continue;
		}
		_outstring = string.Empty;
		return false;
	}

	/// <summary>
	/// Converts a string into a command line for floats.
	/// </summary>
	static public bool GetCommandLine (string[] CommandLine, string _control, out float _outfloat)
	{
		foreach (string S in CommandLine)
		{
			if (S.StartsWith (_control))
			{
				string substring = S.Remove (0, _control.Length);
				// float.Parse uses the current culture and throws FormatException when nothing
				// follows the flag. That is what happens to "-port 80", which splitting on spaces
				// leaves as "-port" alone.
				_outfloat = float.Parse (substring);
				return true;
			}
			else
			continue;
		}
		_outfloat = 0;
		return false;
	}
	
	/// <summary>
	/// Test Comms.
	/// </summary>
	private void commstest ()
	{
		GameObject I = GameObject.FindWithTag ("Interface");
		Interface BI = (Interface)I.GetComponent (typeof(Interface));
		
		BI.CommsInterface.SendTest ();
	}
		
}
