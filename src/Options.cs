/*
 * Builds the options menu through the GuiController: Audio, Game Options and Help bars stacked in
 * the centre, plus Back and web-link buttons on a bottom row. Each element is created by name and
 * then located again by the same name in TouchTap, Stop and the setters. Taps send "ChangeScreen"
 * to a parent object or open a link. SetDiff and SetLaps show a stored index as text and save it
 * to PlayerPrefs.
 */
using System;
using UnityEngine;

public class Options : MonoBehaviour
{

	public Font MenuFont;
	public Font MenuFontX2;
	public Font WWWFont;

	GuiController GC;
	Interface GCinterface;
	
	// Use this for initialization
	void Start () 
	{
		GameObject GO = GameObject.FindWithTag("GuiController");
		GC = (GuiController)GO.GetComponent(typeof(GuiController));
		
		GO = GameObject.FindWithTag("Interface");
		GCinterface = (Interface)GO.GetComponent(typeof(Interface));
	
		Font TempFont = MenuFont;
		Font WWWTempFont = WWWFont;
		// At iPad or iPhone4 resolution, the menu text switches to the double-size font and the
		// link text uses the normal menu font instead of WWWFont.
		if (GCinterface.ScreenResolution == Interface._ScreenResolution.iPad || GCinterface.ScreenResolution == Interface._ScreenResolution.iPhone4)
		{
			TempFont = MenuFontX2;
			WWWTempFont = MenuFont;
		}
	
		string name;
		float step = 0.18f;
		
		name = "Audio";
		
		GC.CreateNew(name);
		GC.Activate(name,true);
		GC.ImageActive(name, true);
		GC.SetImage(name,"BarRight");
		GC.SetPosition(name, new Vector3(0,-2,0));
		GC.SetTarget(name, new Vector3(0,step,0));
		GC.SetImageAnchor(name,TextAnchor.MiddleCenter);
		
		GC.TextActive(name,true);
		GC.TextAlign(name,TextAlignment.Center,TextAnchor.MiddleCenter);
		GC.SetTextColour(name, new Color(0.95f,0.81f,0.18f,1));
		GC.SetFont(name, TempFont);
		
		GC.SetText(name, "Audio");
		
		GC.SetImageColour(name, new Color(0.7f,0.7f,0.7f,0.9f));
		GC.SetScale(name, 0.9f, 0.75f);
		
		// Bars step down by 0.17, so the targets are 0.18 for Audio, 0.01 for Game and -0.16 for
		// Help.
		step -= 0.17f;
		
		name = "Game";
		
		GC.CreateNew(name);
		GC.Activate(name,true);
		GC.ImageActive(name, true);
		GC.SetImage(name,"BarRight");
		GC.SetPosition(name, new Vector3(0,-2,0));
		GC.SetTarget(name, new Vector3(0,step,0));
		GC.SetImageAnchor(name,TextAnchor.MiddleCenter);
		
		GC.TextActive(name,true);
		GC.TextAlign(name,TextAlignment.Center,TextAnchor.MiddleCenter);
		GC.SetTextColour(name, new Color(0.95f,0.81f,0.18f,1));
		GC.SetFont(name, TempFont);
		
		GC.SetImageColour(name, new Color(0.7f,0.7f,0.7f,0.9f));
		GC.SetScale(name, 0.9f, 0.75f);
		
		GC.SetText(name, "Game Options");
		
		step -= 0.17f;
		
		name = "Help";
		
		GC.CreateNew(name);
		GC.Activate(name,true);
		GC.ImageActive(name, true);
		GC.SetImage(name,"BarRight");
		GC.SetPosition(name, new Vector3(0,-2,0));
		GC.SetTarget(name, new Vector3(0,step,0));
		GC.SetImageAnchor(name,TextAnchor.MiddleCenter);
		
		GC.TextActive(name,true);
		GC.TextAlign(name,TextAlignment.Center,TextAnchor.MiddleCenter);
		GC.SetTextColour(name, new Color(0.95f,0.81f,0.18f,1));
		GC.SetFont(name, TempFont);
		
		GC.SetText(name, "Help");
		GC.SetImageColour(name, new Color(0.7f,0.7f,0.7f,0.9f));
		GC.SetScale(name, 0.9f, 0.75f);
		
		name = "opback";
		
		// Back uses a fixed bottom row at y -0.4 and slides in from the left, from x -2 to -0.45.
		step = -0.4f;
		
		GC.CreateNew(name);
		GC.Activate(name,true);
		GC.ImageActive(name, true);
		GC.SetImage(name,"BarLeft");
		GC.SetPosition(name, new Vector3(-2, step,0));
		GC.SetTarget(name, new Vector3(-0.45f, step, 0));
		GC.SetImageAnchor(name,TextAnchor.MiddleCenter);
		
		GC.TextActive(name,true);
		GC.TextAlign(name,TextAlignment.Center,TextAnchor.MiddleCenter);
		GC.SetTextColour(name, new Color(0.95f,0.81f,0.18f,1));
		GC.SetFont(name, TempFont);
		
		GC.SetText(name, "Back");
		GC.SetImageColour(name, new Color(0.7f,0.7f,0.7f,0.9f));
		GC.SetScale(name, 0.5f, 0.5f);
		GC.SetTextOffset(name, new Vector2(0.06f,0));
		GC.DoubleCollision(name, true);
		
		name = "web";
		
		step = -0.4f;
		
		GC.CreateNew(name);
		GC.Activate(name,true);
		GC.ImageActive(name, true);
		GC.SetImage(name,"BarLeft");
		GC.SetPosition(name, new Vector3(2, step,0));
		// The link bar comes in from the right and stops at x 0.3. It is scaled to 0.4 in height
		// against 0.5 for Back, and has no text offset.
		GC.SetTarget(name, new Vector3(0.3f, step, 0));
		GC.SetImageAnchor(name,TextAnchor.MiddleCenter);
		
		GC.TextActive(name,true);
		GC.TextAlign(name,TextAlignment.Center,TextAnchor.MiddleCenter);
		GC.SetTextColour(name, new Color(0.95f,0.81f,0.18f,1));
		GC.SetFont(name, WWWTempFont);
		
		GC.SetText(name, "www.racing-sets.example");
		GC.SetImageColour(name, new Color(0.7f,0.7f,0.7f,0.9f));
		GC.SetScale(name, 0.5f, 0.4f);
		GC.SetTextOffset(name, new Vector2(0,0));

		
		Messenger<TouchInformation>.AddListener("TouchTap",  new Callback<TouchInformation>(TouchTap));	
	}
	
	/// <summary>
	/// Releases each of the five created elements and then destroys this screen's object.
	/// </summary>
	void Stop ()
	{
		GC.Exit("Audio");
		GC.Exit("opback");
		GC.Exit("Game");
		GC.Exit("Help");
		GC.Exit("web");
		Destroy(this.gameObject);
	}
	
	void OnDisable()
	{
		Messenger<TouchInformation>.RemoveListener("TouchTap",  new Callback<TouchInformation>(TouchTap));	
	}
	
	/// <summary>
	/// Each element is checked on its own, so overlapping hit areas can each act. Coordinates are
	/// truncated to int before the hit test.
	/// </summary>
	void TouchTap(TouchInformation TI)
	{

		if(GC.CheckForTap("Help", (int)TI.Position.x,(int)TI.Position.y))
		{
			// The Help bar leads to the Credits screen rather than to a separate help screen.
			this.gameObject.SendMessageUpwards("ChangeScreen",FEControl.Screens.Credits);
		}
		
		if(GC.CheckForTap("web", (int)TI.Position.x,(int)TI.Position.y))
		{
			// Opens the link through Application.OpenURL instead of changing screen, so this
			// screen stays active.
			Application.OpenURL("http://www.racing-sets.example");
		}
		
		if(GC.CheckForTap("Audio", (int)TI.Position.x,(int)TI.Position.y))
		{
			
			this.gameObject.SendMessageUpwards("ChangeScreen",FEControl.Screens.Audio);

		}
		
		if(GC.CheckForTap("Game", (int)TI.Position.x,(int)TI.Position.y))
		{
			
			this.gameObject.SendMessageUpwards("ChangeScreen",FEControl.Screens.GameOptions);

		}
		
		if(GC.CheckForTap("Credits", (int)TI.Position.x,(int)TI.Position.y))
		{
			
			this.gameObject.SendMessageUpwards("ChangeScreen",FEControl.Screens.Credits);

		}

		if(GC.CheckForTap("opback", (int)TI.Position.x,(int)TI.Position.y))
		{

			this.gameObject.SendMessageUpwards("ChangeScreen",FEControl.Screens.MainMenu);
			
		}
	}

	void Update () 
	{

	}
	
	/// <summary>
	/// Maps difficulty 0, 1 and 2 to Easy, Medium and Hard on the "Diff" element. Other values
	/// leave the text unchanged. The index is stored under the "Difficulty" key.
	/// </summary>
	void SetDiff()
	{
		switch(GCinterface.Difficulty)
		{

			case 0: GC.SetText("Diff","Difficulty : Easy"); break;
			case 1: GC.SetText("Diff","Difficulty : Medium"); break;
			case 2: GC.SetText("Diff","Difficulty : Hard"); break;

		}
		
		PlayerPrefs.SetInt("Difficulty", GCinterface.Difficulty);
	}
	
	/// <summary>
	/// Shows the same lap-count mapping used by the multiplayer screen (0 gives 5 through 4 gives
	/// 100) on "Laps" and saves the index under the "Laps" key.
	/// </summary>
	void SetLaps()
	{
		switch(GCinterface.Laps)
		{

			case 0: GC.SetText("Laps","Laps : 5"); break;
			case 1: GC.SetText("Laps","Laps : 10"); break;
			case 2: GC.SetText("Laps","Laps : 25"); break;
			case 3: GC.SetText("Laps","Laps : 50"); break;
			case 4: GC.SetText("Laps","Laps : 100"); break;
		
		}
		
		PlayerPrefs.SetInt("Laps", GCinterface.Laps);
	}
}
