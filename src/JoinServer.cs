/*
 * Shows a waiting screen while it requests a two-player match, with a Back button that
 * disconnects. Start finds the GuiController, FEControl and Interface components by tag and builds
 * a status bar "m1" and a Back bar "joinback". It then packs the selected track index and lap
 * setting into a value and a mask and passes them to the comms interface's match request. Update
 * rewrites the status text every frame from the comms interface's HiText, TouchTap handles Back,
 * and Stop exits both bars.
 */
using UnityEngine;

public class JoinServer:MonoBehaviour 
{	
	public Font MenuFont;
	public Font MenuFontX2;
	
	
	
	private GuiController GC;
	private FEControl FE;
	
	private Interface GCinterface;
	
	void Start () 
	{
			GameObject GUICtr = GameObject.FindWithTag("GuiController");
			GC = (GuiController)GUICtr.GetComponent(typeof(GuiController));

			 GUICtr = GameObject.FindWithTag("FEControl");
			FE = (FEControl)GUICtr.GetComponent(typeof(FEControl));

			 GUICtr = GameObject.FindGameObjectWithTag("Interface");
			GCinterface = (Interface)GUICtr.GetComponent(typeof(Interface));
		
		Font CFont = MenuFont;
		
		if(GCinterface.ScreenResolution == Interface._ScreenResolution.iPad 
		|| GCinterface.ScreenResolution == Interface._ScreenResolution.iPhone4)
		{
			CFont = MenuFontX2;
		}
		
		float yoffset =0.2f;
		
		string MID;
		
		MID = "m1";
		GC.CreateNew(MID);
		GC.Activate(MID,true);
		GC.ImageActive(MID,true);
		GC.SetImage(MID,"BarRight");
		GC.SetPosition(MID,new Vector3(0,-2,0));
		GC.SetTarget(MID,new Vector3(0,yoffset,0));
		GC.SetImageAnchor(MID,TextAnchor.MiddleCenter);
		GC.TextActive(MID,true);
		GC.TextAlign(MID,TextAlignment.Center,TextAnchor.MiddleCenter);
		GC.SetTextColour(MID,new Color(0.95f, 0.81f, 0.18f, 1.0f));
		GC.SetFont(MID,CFont);
		GC.SetText(MID,"Waiting.....");
		GC.SetImageColour(MID,new Color(0.7f, 0.7f, 0.7f, 0.9f));
		yoffset-=0.22f;

		
		MID = "joinback";
		yoffset = -0.4f;
		GC.CreateNew(MID);
		GC.Activate(MID,true);
		GC.ImageActive(MID,true);
		GC.SetImage(MID,"BarLeft");
		GC.SetPosition(MID,new Vector3(-2,yoffset,0));
		GC.SetTarget(MID,new Vector3(-0.45f,yoffset,0));
		GC.SetImageAnchor(MID,TextAnchor.MiddleCenter);
		GC.TextActive(MID,true);
		GC.TextAlign(MID,TextAlignment.Center,TextAnchor.MiddleCenter);
		GC.SetTextColour(MID,new Color(0.95f, 0.81f, 0.18f, 1.0f));
		GC.SetFont(MID,CFont);
		GC.SetText(MID,"Back");
		GC.SetImageColour(MID,new Color(0.7f, 0.7f, 0.7f, 0.9f));
		GC.SetScale(MID,0.5f,0.5f );
		GC.SetTextOffset(MID,new Vector2(0.06f,0.0f ));
		GC.DoubleCollision(MID,true);
	
		
		// Both start at 0, and the three branches below cover every integer index, so exactly one
		// of them overwrites both values.
		uint GameValues = 0;
		uint GameValuesMask = 0;
			
		if(GCinterface.SelectedTrackIndex <=-1)
		{
				// For a negative index the value is its absolute value plus Laps plus 4096; for
				// example, index -3 with Laps 1 gives 4100. The mask selects every bit.
				GameValues = (uint)(Mathf.Abs( GCinterface.SelectedTrackIndex) +(GCinterface.Laps +4096));
				GameValuesMask = 0xFFFFFFFF;
		}
		if(GCinterface.SelectedTrackIndex == 0)
		{
				// Index 0 and positive indexes produce the same value, 0x0F000000 + Laps + 4096,
				// and differ only in which half of the bits the mask selects.
				GameValues = (uint)(0x0F000000+(GCinterface.Laps +4096));
				GameValuesMask = 0x0000FFFF;
		}
		if(GCinterface.SelectedTrackIndex >=1)
		{
				GameValues = (uint)(0x0F000000+(GCinterface.Laps +4096));
				GameValuesMask = 0xFFFF0000;
		}
	
		// GameRunning is cleared before the match request, and the tap listener is added only
		// after that request.
		GCinterface.CommsInterface.GameRunning = false;					
		GCinterface.CommsInterface.StartGameCenterMatch(2,2,GameValues,GameValuesMask);			
		
		Messenger<TouchInformation>.AddListener("TouchTap", TouchTap);
	
	}
	
	void Stop()
	{
		GC.Exit("m1");
		GC.Exit("joinback");
		Destroy(gameObject);
	}

	void OnDisable()
	{
		Messenger<TouchInformation>.RemoveListener("TouchTap", TouchTap);
	}	
	
	/// <summary>
	/// Only Back is handled: it disconnects, sets ReceiveTrack on Interface, and then sends
	/// ChangeScreen for MainMenu up the hierarchy.
	/// </summary>
	void TouchTap(TouchInformation TI)
	{
		if( GC.CheckForTap("joinback",(int)TI.Position.x,(int)TI.Position.y))
		{
				// DISCONNECT
			
				GCinterface.CommsInterface.Disconnect();
				GCinterface.ReceiveTrack = true;
			
				SendMessageUpwards("ChangeScreen",FEControl.Screens.MainMenu);	

		}
		
	
	}

	
	// Update is called once per frame
	void Update () 
	{
		// The label is rebuilt every frame rather than on change, so it shows the latest HiText
		// from the comms interface.
		GC.SetText("m1","Waiting..... "+GCinterface.CommsInterface.HiText);
	}

}
