/*
 * Runs the multiplayer setup screen. Start picks a font for the screen resolution, then builds
 * five named elements through the GuiController: Car, Track and Laps bars stacked in the centre,
 * with Race and Back buttons on a bottom row. It then subscribes TouchTap to "TouchTap" messages,
 * and OnDisable unsubscribes it. Taps either ask a parent object to change screen or cycle the lap
 * setting held on the Interface. The lap choice is shared with SetLaps, which shows it and saves
 * it to PlayerPrefs.
 */
using System;
using UnityEngine;


public class Multiplayer : MonoBehaviour
{

	public Font MenuFont;
	public Font MenuFontX2;

	GuiController GC;
	Interface GCinterface;

	int t = 0;
	// Use this for initialization
	void Start () 
	{
		// Start depends on scene objects tagged "GuiController" and "Interface", because every
		// later call goes through GC or GCinterface.
		GameObject GO = GameObject.FindWithTag("GuiController");
		GC = (GuiController)GO.GetComponent(typeof(GuiController));
		
		GO = GameObject.FindWithTag("Interface");
		GCinterface = (Interface)GO.GetComponent(typeof(Interface));

		Font TempFont = MenuFont;
		// At iPad or iPhone4 resolution, the double-size font replaces the normal menu font for
		// all five elements.
		if (GCinterface.ScreenResolution == Interface._ScreenResolution.iPad || GCinterface.ScreenResolution == Interface._ScreenResolution.iPhone4)
		{
			TempFont = MenuFontX2;
		}
		
		string name;
		
		float step = 0.1f;

		// ReceiveTrack stays false while this screen is open. The Back tap sets it to true again
		// before leaving.
		GCinterface.ReceiveTrack = false;
		// The track name is rebuilt from the build string of the selected track index, so the
		// Track bar shows the current selection each time the screen starts.
		GCinterface.SelectedTrackName = GCinterface.GetNameFromString(GCinterface.GetTrackBuildString(GCinterface.SelectedTrackIndex));
	
		
 		name = "car";
		GC.CreateNew(name);
		GC.Activate(name,true);
		GC.ImageActive(name, true);
		GC.SetImage(name,"BarRight");
		// Each bar starts below the screen at y -2 and is given a target y, so it moves up into
		// its slot. The three bars share x 0 and differ only in target height.
		GC.SetPosition(name, new Vector3(0, -2,0));
		GC.SetTarget(name, new Vector3(0, step, 0));
		GC.SetImageAnchor(name,TextAnchor.MiddleCenter);
		
		GC.TextActive(name,true);
		GC.TextAlign(name,TextAlignment.Center,TextAnchor.MiddleCenter);
		GC.SetTextColour(name, new Color(0.95f,0.81f,0.18f,1));
		GC.SetFont(name, TempFont);
		
		GC.SetText(name, "Car: " + GCinterface.SelectedCarName);
		
		GC.SetImageColour(name, new Color(0.7f,0.7f,0.7f,0.9f));
		GC.SetScale(name, 1.3f, 0.75f);
		
		// Each bar sits 0.15 below the one before it, so the targets run 0.1 for Car, -0.05 for
		// Track and -0.2 for Laps.
		step -= 0.15f;
		
		name = "track";
		
		GC.CreateNew(name);
		GC.Activate(name,true);
		GC.ImageActive(name, true);
		GC.SetImage(name,"BarRight");
		GC.SetPosition(name, new Vector3(0, -2,0));
		GC.SetTarget(name, new Vector3(0, step, 0));
		GC.SetImageAnchor(name,TextAnchor.MiddleCenter);
		
		GC.TextActive(name,true);
		GC.TextAlign(name,TextAlignment.Center,TextAnchor.MiddleCenter);
		GC.SetTextColour(name, new Color(0.95f,0.81f,0.18f,1));
		GC.SetFont(name, TempFont);
		
		GC.SetText(name, "Track: " + GCinterface.SelectedTrackName);
		
		GC.SetImageColour(name, new Color(0.7f,0.7f,0.7f,0.9f));
		GC.SetScale(name, 1.3f, 0.75f);
		
		step -= 0.15f;
		
		name = "Laps";
		
		GC.CreateNew(name);
		GC.Activate(name,true);
		GC.ImageActive(name, true);
		GC.SetImage(name,"BarRight");
		GC.SetPosition(name, new Vector3(0, -2,0));
		GC.SetTarget(name, new Vector3(0, step, 0));
		GC.SetImageAnchor(name,TextAnchor.MiddleCenter);
		
		GC.TextActive(name,true);
		GC.TextAlign(name,TextAlignment.Center,TextAnchor.MiddleCenter);
		GC.SetTextColour(name, new Color(0.95f,0.81f,0.18f,1));
		GC.SetFont(name, TempFont);
		
		// SetLaps writes the first "Laps : N" text from the stored lap index, so it must run after
		// the "Laps" element has been created.
		SetLaps ();
		
		GC.SetImageColour(name, new Color(0.7f,0.7f,0.7f,0.9f));
		GC.SetScale(name, 1.3f, 0.75f);
		
		step -= 0.15f;
		
		name = "start";
		
		// The two buttons ignore the stacking value and share a fixed row at y -0.4.
		step = -0.4f;
		
		GC.CreateNew(name);
		GC.Activate(name,true);
		GC.ImageActive(name, true);
		GC.SetImage(name,"BarRight");
		// Race comes in from the right (x 2 to 0.45) while Back comes in from the left (x -2 to
		// -0.45). Their text offsets are mirrored: -0.06 here and 0.06 for Back.
		GC.SetPosition(name, new Vector3(2, step,0));
		GC.SetTarget(name, new Vector3(0.45f, step, 0));
		GC.SetImageAnchor(name,TextAnchor.MiddleCenter);
		
		GC.TextActive(name,true);
		GC.TextAlign(name,TextAlignment.Center,TextAnchor.MiddleCenter);
		GC.SetTextColour(name, new Color(0.95f,0.81f,0.18f,1));
		GC.SetFont(name, TempFont);
		
		GC.SetText(name, "Race");
		GC.SetImageColour(name, new Color(0.7f,0.7f,0.7f,0.9f));
		GC.SetScale(name, 0.5f, 0.5f);
		GC.SetTextOffset(name, new Vector2(-0.06f,0));
		GC.DoubleCollision(name, true);
		
		name = "multiback";
		
		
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
		
		
		Messenger<TouchInformation>.AddListener("TouchTap",  new Callback<TouchInformation>(TouchTap));	
	}
	
	/// <summary>
	/// Releases each of the five named elements through GC.Exit, then destroys this screen's
	/// object.
	/// </summary>
	void Stop ()
	{
		GC.Exit("car");
		GC.Exit("track");
		GC.Exit("start");
		GC.Exit("multiback");
		GC.Exit("Laps");
		
		Destroy(this.gameObject);
	}
	
	void OnDisable()
	{
		// A new delegate for the same instance method is passed here. Delegate equality compares
		// target and method, so it matches the one added in Start.
		Messenger<TouchInformation>.RemoveListener("TouchTap",  new Callback<TouchInformation>(TouchTap));	
	}
	
	/// <summary>
	/// Each element is tested on its own with no else, so a tap inside more than one hit area acts
	/// on each of them. Touch coordinates are truncated to int before the hit test.
	/// </summary>
	void TouchTap(TouchInformation TI)
	{
		

		if(GC.CheckForTap("car", (int)TI.Position.x,(int)TI.Position.y))
		{
			this.gameObject.SendMessageUpwards("ChangeScreen",FEControl.Screens.MultiplayerSelectCar);
		}
		
		if(GC.CheckForTap("track", (int)TI.Position.x,(int)TI.Position.y))
		{
			this.gameObject.SendMessageUpwards("ChangeScreen",FEControl.Screens.MultiplayerSelectTrack);
		}
		
		if(GC.CheckForTap("start", (int)TI.Position.x,(int)TI.Position.y))
		{
			this.gameObject.SendMessageUpwards("ChangeScreen",FEControl.Screens.JoinServer);
		}
		
		if(GC.CheckForTap("multiback", (int)TI.Position.x,(int)TI.Position.y))
		{
			// Restores ReceiveTrack to true before returning to the main menu, undoing the false
			// set in Start.
			GCinterface.ReceiveTrack = true;
			this.gameObject.SendMessageUpwards("ChangeScreen",FEControl.Screens.MainMenu);
		}
		
		if(GC.CheckForTap("Laps", (int)TI.Position.x,(int)TI.Position.y))
		{
			// The lap index cycles 0 to 4 and wraps: from 4 the increment gives 5, which is
			// greater than 4, so it resets to 0.
			GCinterface.Laps++;
			if (GCinterface.Laps>4)
			{
				GCinterface.Laps = 0;
			}
			GCinterface.AudioControl.PlayBeep5();
			SetLaps();
		}
	
	}

	void Update () 
	{

	}
	
	/// <summary>
	/// Maps the lap index to the count shown on the Laps bar: 0 gives 5, 1 gives 10, 2 gives 25, 3
	/// gives 50 and 4 gives 100. Any other index leaves the text unchanged. The index, not the lap
	/// count, is saved under the "Laps" key.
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
