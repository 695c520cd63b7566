/*
 * Runs the track selection screen, where the player swipes through a spinning preview of each
 * available track and taps Race/Edit or Back. Awake sizes TrackNumbers from the FEControl track
 * counts, and Start builds the GUI bars, fills TrackNumbers through SetupTracks, restores the
 * previously selected track and subscribes to the touch messages. Touch drags move WantX, and
 * Update turns WantX into a change of TrackIndex, rebuilds the preview through TrackGenerator when
 * the index changes, and drives the spinner and camera. The Race tap writes the chosen track into
 * Interface before changing screen.
 */
using UnityEngine;
using System;

//This script controls the screens and objects in the track selection screen
//Its the all in one file for all the track selection and drawing in the track selection screen
//This contains and handlers stuff for the track selection screen.
public class SelectTrack : MonoBehaviour 
{
	public Font MenuFont;
	public Font MenuFontX2;
	public Font TinyFont;
	public Font TinyFontX2;
	/// <summary>
	/// Found by tag in Awake, so every GC call in Start and later relies on that lookup having
	/// succeeded.
	/// </summary>
	GuiController GC;
	
	public GameObject TrackSlider;
	public int TrackIndex = 0;
	public int LastTrackIndex;
	public bool EditorMode;
	public bool MultiplayerMode;
	public int NumPieces;
	public TrackGenerator TrackGen;
	public Transform Spinner;
	public Transform SpinnerCam;
	public Camera MainCamera;
	public float WantX;
	public float CurrentX;
	Vector2 FirstTouch;
	FEControl FE;
	Interface GCinterface;
	public bool HasTouch;
	/// <summary>
	/// Track id for each carousel slot: 0 is the multiplayer custom slot, negative values are
	/// default tracks (-1, -2, ...) and positive values are user tracks (1, 2, ...).
	/// </summary>
	int[] TrackNumbers;
	
	Vector3 StartCamPos;
	Quaternion StartCamRot;
	
	Vector3 CenterOffset;
	Vector3 CenterOffsetWant;
	
	void Awake()
	{
		GameObject GO=GameObject.FindWithTag("GuiController");
		GC=(GuiController)GO.GetComponent(typeof(GuiController));		
		GameObject FEGO=GameObject.FindWithTag("FEControl");
		FE=(FEControl)FEGO.GetComponent(typeof(FEControl));		
		GameObject MC=GameObject.FindWithTag("MainCamera");
		MainCamera=(Camera)MC.GetComponent(typeof(Camera));

		// Saved so that Stop can put the camera back after Update has moved it every frame.
		StartCamPos=MainCamera.transform.position;
		StartCamRot=MainCamera.transform.rotation;
		
		CenterOffset=Vector3.zero;
		CenterOffsetWant=Vector3.zero;
		
		// EditorMode, MultiplayerMode and the FEControl counts must already hold their values
		// here, because they fix the array size for the whole life of the screen.
		InitTracks();
	}
	
	
	
	void Start () 
	{
		GameObject CI=GameObject.FindWithTag("Interface");
		GCinterface=(Interface)CI.GetComponent(typeof(Interface));
		
		Font F=TinyFont;
		Font BigFont;
		BigFont=MenuFont;
		// High resolution screens swap in the double-size fonts for both the small and the large
		// text.
		if(GCinterface.ScreenResolution==Interface._ScreenResolution.iPad ||
				  GCinterface.ScreenResolution==Interface._ScreenResolution.iPhone4)
		{
			BigFont=MenuFontX2;
			F=TinyFontX2;
		}
		
		float YPos=-0.33f;
		string G;
		
		float LeftSide=-0.49f;
		
			G=("Best");
			GC.CreateNew(G);
			GC.Activate(G,true);
			GC.ImageActive(G,false);
			GC.SetPosition(G,new Vector3(-2,YPos,0));
	   		GC.TextActive(G,true);
			GC.TextAlign(G,TextAlignment.Left,TextAnchor.MiddleLeft);
			GC.SetTextColour(G,new Color(0.95f,0.81f,0.18f,1));
			GC.SetFont(G,F);
			GC.SetText(G,"Best Laps :");
			GC.SetTextOffset(G,new Vector2(0,0.005f));
		
		YPos=0.1f;
		
		
		//***************************************
			G=("TrackName");
			GC.CreateNew(G);
			GC.Activate(G,true);
			GC.ImageActive(G,true);
			GC.SetImage(G,"BarLeft");
			GC.SetPosition(G,new Vector3(0,-2,0));
			GC.SetTarget(G,new Vector3(0,-0.4f,0));
			GC.SetImageAnchor(G,TextAnchor.MiddleCenter);
	   		GC.TextActive(G,true);
			GC.TextAlign(G,TextAlignment.Center,TextAnchor.MiddleCenter);
			GC.SetTextColour(G,Color.white);
			GC.SetFont(G,MenuFont);
			GC.SetText(G,"Default Track 1");
			GC.SetImageColour(G,new Color(0.1f,0.1f,0.1f,0.6f));
			GC.SetScale(G,0.75f,0.75f);
		YPos-=0.18f;
		
		
		
		
		//***************************************
			G=("opback");
			YPos=-0.4f;
			GC.CreateNew(G);
			GC.Activate(G,true);
			GC.ImageActive(G,true);
			GC.SetImage(G,"BarLeft");
			GC.SetPosition(G,new Vector3(-2,YPos,0));
			// In multiplayer mode the Back bar gets no target and keeps its starting position at x
			// -2.
			if (!MultiplayerMode)
			{GC.SetTarget(G,new Vector3(-0.45f,YPos,0));}
			GC.SetImageAnchor(G,TextAnchor.MiddleCenter);
	   		GC.TextActive(G,true);
			GC.TextAlign(G,TextAlignment.Center,TextAnchor.MiddleCenter);
			GC.SetTextColour(G,new Color(0.95f,0.81f,0.18f,1));
			GC.SetFont(G,BigFont);
			GC.SetText(G,"Back");
			GC.SetImageColour(G,new Color(0.7f,0.7f,0.7f,0.9f));
			GC.SetScale(G,0.5f,0.5f);
			GC.SetTextOffset(G,new Vector2(0.06f,0));
			GC.DoubleCollision(G,true);
		
		
		//***************************************
			G=("race");
			GC.CreateNew(G);
			GC.Activate(G,true);
			GC.ImageActive(G,true);
			GC.SetImage(G,"BarRight");
			GC.SetPosition(G,new Vector3(2,YPos,0));
			GC.SetTarget(G,new Vector3(0.45f,YPos,0));
			GC.SetImageAnchor(G,TextAnchor.MiddleCenter);
	   		GC.TextActive(G,true);
			GC.TextAlign(G,TextAlignment.Center,TextAnchor.MiddleCenter);
			GC.SetTextColour(G,new Color(0.95f,0.81f,0.18f,1));
			GC.SetFont(G,BigFont);
			if (EditorMode)
			{GC.SetText(G,"Edit");}
			else
			{GC.SetText(G,"Race");}
			GC.SetImageColour(G,new Color(0.7f,0.7f,0.7f,0.9f));
			GC.SetScale(G,0.5f,0.5f);
			GC.SetTextOffset(G,new Vector2(-0.06f,0));
			GC.DoubleCollision(G,true);
			
		YPos=0.28f;
		LeftSide=0.49f;
		
		
		//***************************************
			G=("By");
			GC.CreateNew(G);
			GC.Activate(G,true);
			GC.ImageActive(G,false);
			GC.SetPosition(G,new Vector3(2,YPos,0));
			GC.SetTarget(G,new Vector3(LeftSide,YPos,0));
	   		GC.TextActive(G,true);
			GC.TextAlign(G,TextAlignment.Left,TextAnchor.MiddleRight);
			GC.SetTextColour(G,new Color(0.95f,0.81f,0.18f,1));
			GC.SetFont(G,F);
			GC.SetText(G,"");
			GC.SetTextOffset(G,new Vector2(0,0.005f));
		
		
		
		// -1 never equals a valid index, so the first Update always loads the preview of the
		// selected track.
		LastTrackIndex=-1;
		
		
		TrackIndex=0;
		SetupTracks();
		
		int TN=0;
		// Restores the previous selection by matching the stored track id; if nothing matches,
		// TrackIndex stays 0.
		foreach (int T in TrackNumbers)
		{
			
			if (T==GCinterface.SelectedTrackIndex)
			{
				TrackIndex=TN;
				Debug.Log("Found!");
			}
			TN++;
		}
		
		HasTouch=false;
		
		
		Messenger<TouchInformation>.AddListener("TouchTap", new Callback<TouchInformation>(TouchTap));
		Messenger<TouchInformation>.AddListener("TouchHeld", new Callback<TouchInformation>(TouchHeld));
		Messenger<TouchInformation>.AddListener("TouchRelease", new Callback<TouchInformation>(TouchRelease));
	}
	
	void Stop()
	{
		GC.Exit("TrackName");
		GC.Exit("opback");
		GC.Exit("race");
		GC.Exit("Best");
		GC.Exit("By");
		
		Destroy(gameObject);
		
		// Puts back the camera pose captured in Awake.
		MainCamera.transform.position=StartCamPos;
		MainCamera.transform.rotation=StartCamRot;
	}
	
	void OnDisable() 
	{
		Messenger<TouchInformation>.RemoveListener("TouchTap", new Callback<TouchInformation>(TouchTap));
		Messenger<TouchInformation>.RemoveListener("TouchHeld", new Callback<TouchInformation>(TouchHeld));
		Messenger<TouchInformation>.RemoveListener("TouchRelease", new Callback<TouchInformation>(TouchRelease));
	}
	
	
	void TouchTap(TouchInformation TI)
	{
		HasTouch=true;
		
		
		// A single tap can hit both bars, and both branches then run in order.
		if (GC.CheckForTap("opback",(int)TI.Position.x,(int)TI.Position.y))
		{
			if (EditorMode)
			{
				gameObject.SendMessageUpwards("ChangeScreen",FEControl.Screens.MainMenu);
			}
			else
			{
				gameObject.SendMessageUpwards("ChangeScreen",FEControl.Screens.SelectCar);
			}
		}
		
		if (GC.CheckForTap("race",(int)TI.Position.x,(int)TI.Position.y))
		{
			GCinterface.ReceiveTrack=false;
			
			// Slot 0 (multiplayer custom) sets ReceiveTrack and negative ids set SendTrack;
			// SendTrack is only ever set to true here, never cleared.
			if (TrackNumbers[TrackIndex]==0)
			{
				GCinterface.ReceiveTrack=true;
			}
			
			if (TrackNumbers[TrackIndex]<=-1)
			{
				GCinterface.SendTrack=true;
			}
			
			GCinterface.SelectedTrackIndex=TrackNumbers[TrackIndex];
			
			// Outside multiplayer, the scene to load is stored under the "Load" key before
			// switching to the Loading screen.
			if (!MultiplayerMode)
			{
			if (EditorMode)
			{
				PlayerPrefs.SetString("Load", "scene_Editor");
			}
			else
			{
				PlayerPrefs.SetString("Load", "scene_game");
			}
			gameObject.SendMessageUpwards("ChangeScreen",FEControl.Screens.Loading);
			}
			else
			{
				gameObject.SendMessageUpwards("ChangeScreen",FEControl.Screens.Multiplayer);
			}
		}
		// Anchors the drag so that TouchHeld measures movement from here.
		FirstTouch=TI.Position;
	}
	
	void TouchHeld(TouchInformation TI)
	{
		// Held and release events are ignored until a tap has arrived, so FirstTouch is always set
		// before it is used.
		if (!HasTouch) return;
		Vector2 CurrentPos=TI.Position;
		Vector2 Dist=(CurrentPos-FirstTouch);
		// Dragging right lowers WantX, so a 20 pixel drag right subtracts 30; about 167 pixels of
		// total leftward drag pass 250 and step to the next track.
		WantX-=(int)(Dist.x*1.5f);
		FirstTouch=CurrentPos;
	}
	
	void TouchRelease(TouchInformation TI)
	{
		if (!HasTouch) return;
		WantX=0;
	}
	
	void Update() 
	{
		if (LastTrackIndex!=TrackIndex)
		{
			// Name and id are refreshed every frame until the build starts, because LastTrackIndex
			// is only updated once the builder accepts the job.
			GCinterface.SelectedTrackName=TrackGen.GetNameFromString(GCinterface.GetTrackBuildString(TrackNumbers[TrackIndex]));
			GCinterface.SelectedTrackIndex=(TrackNumbers[TrackIndex]);
			GC.SetText("TrackName",GCinterface.SelectedTrackName);
			
			// If the builder is busy it is stopped, and the next frame tries again, since
			// LastTrackIndex still differs.
			if (TrackGen.BuilderFree)
			{
			TrackGen.DeleteAll();
			TrackGen.StartCoPieceListInstantiateAll(GCinterface.GetTrackBuildString(TrackNumbers[TrackIndex]));
			LastTrackIndex=TrackIndex;
			
			string TD;
			TD=GCinterface.GetTrackDesigner(TrackNumbers[TrackIndex]);
			if (TD!=String.Empty)
			{TD="Track by "+TD;}
			GC.SetText("By",TD);
			}
			else
			{TrackGen.StopBuilder();}
		}
		
		
		float Amt=250;
		// Passing 250 steps the index and wraps WantX and CurrentX to the opposite edge, so the
		// new track slides in from the other side. For example, WantX 260 becomes -250 and
		// TrackIndex goes up by 1.
		if (WantX>Amt)
		{
			WantX=-Amt;
			CurrentX=-Amt;
			TrackIndex++;
		}
		if (WantX<-Amt)
		{
			WantX=Amt;
			CurrentX=Amt;
			TrackIndex--;
		}
		if (TrackIndex>=NumPieces)
		{
			TrackIndex=NumPieces-1;
		}
		if (TrackIndex<0)
		{
			TrackIndex=0;
		}
		// At the first or last slot, drag toward the missing neighbour is cancelled so the preview
		// cannot pull past the ends.
		if (TrackIndex==0 && WantX<0)
		{
			WantX=0;
		}
		if (TrackIndex==NumPieces-1 && WantX>0)
		{
			WantX=0;
		}
		
		CurrentX=Mathfx.Lerp(CurrentX,WantX,Time.deltaTime*10);
		
		
		CenterOffsetWant=TrackGen.GlobalBoundBox.center;
		CenterOffset=Vector3.Lerp(CenterOffset,CenterOffsetWant,Time.deltaTime);
		
		Spinner.Rotate(0,Time.deltaTime*25,0);
		// The preview is offset along the spinner's forward axis by CurrentX, and it eases toward
		// the track's bounding-box centre.
		Spinner.localPosition=CenterOffset+(Spinner.transform.forward*(CurrentX));
		
		MainCamera.transform.position=SpinnerCam.position;
		MainCamera.transform.LookAt(Spinner);
		
		
		int T=TrackNumbers[TrackIndex];
		int TrackAbs=Mathf.Abs(T);
		// The best-lap bar slides on only for default tracks (negative ids) that have leaderboard
		// data, and is parked at x -2 otherwise.
		if ( T<0 && GCinterface.AchievementInterface.HasLeaderboardData(TrackAbs) )
		{
			float YPos=-0.33f;
			float LeftSide=-0.49f;
			GC.SetTarget("Best",new Vector3(LeftSide,YPos,0));
			GC.SetText("Best",GCinterface.AchievementInterface.GetLapRecord2(TrackAbs));
		}
		else
		{
			GC.SetTarget("Best",new Vector3(-2,-0.33f,0));
		}
	}
	
	/// <summary>
	/// Editor mode counts only user tracks, other modes add the default tracks, and multiplayer
	/// adds one extra slot for the custom track.
	/// </summary>
	void InitTracks()
	{
		NumPieces=0;
		if (EditorMode)
		{NumPieces+=FE.NumUserTracks;}
		else
		{
			NumPieces+=FE.NumDefaultTracks+FE.NumUserTracks;
		}
		if (MultiplayerMode)
		{NumPieces++;}
		
		TrackNumbers=new int[NumPieces];
	}
	
	void SetupTracks()
	{
		int UserTrack=1;
		int DefaultTrack=1;
		// With 2 default tracks and 1 user track in multiplayer, NumPieces is 4 and the array
		// becomes [0,-1,-2,1]; outside editor and multiplayer it is [-1,-2,1]. The multiplayer
		// branch is checked first whatever EditorMode holds.
		for (int I=0;I<NumPieces;I++)
		{
			if (MultiplayerMode)
			{
				if (MultiplayerMode && I==0)
				{
					//User custom track!
					TrackNumbers[I]=(0);
				}
				else if (I<FE.NumDefaultTracks+1)
				{
					TrackNumbers[I]=(-DefaultTrack);
					DefaultTrack++;
				}
				else
				{
					TrackNumbers[I]=(UserTrack);
					UserTrack++;
				}
			}
			else if (!EditorMode)
			{
				if (I<FE.NumDefaultTracks)
				{
					TrackNumbers[I]=(-DefaultTrack);
					DefaultTrack++;
				}
				else
				{
					TrackNumbers[I]=(UserTrack);
					UserTrack++;
				}
			}
			else
			{
				TrackNumbers[I]=(UserTrack);
				UserTrack++;
			}
		}
	}
	
}
