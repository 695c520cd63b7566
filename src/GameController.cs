/*
 * Runs one race of two cars. It finds or creates the shared Interface, builds the track and sets
 * up the lap-time and position HUD. A single-player race then starts at once; a networked race
 * first runs a handshake in which the client keeps sending "playerready" until the server answers
 * "multistart", and both sides then call StartRace to create the cars and broadcast "startgame".
 * The "Go" and "Finished" messages slide HUD items in and out, and Update ranks the cars by
 * distance each frame. After the finish, WaitForFinished reports the result and sets LoadFrontEnd,
 * which the next Update turns into a scene load.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameController:MonoBehaviour
{
	/// <summary>
	/// Instantiated in Awake only when no object tagged Interface exists in the scene.
	/// </summary>
	public Interface InterfacePrefab;
	public ParticleEmitter Spark;
	public ParticleEmitter Snow;
	public GameObject[] Boxes;
	public Material slotmaterialbox;
	/// <summary>
	/// Overwritten in Start from the Interface's lap choice; keeps this value only when that choice
	/// is outside 0 to 4.
	/// </summary>
	public int NumLaps = 10;
	
	public GameObject Tinsel;

	public Camera MainCamera;
	public Camera GuiCamera;
	public CameraController CamController;
	/// <summary>
	/// Found by tag in Start; every HUD change goes through it by item name ("laptime", "laptimeb",
	/// "Position").
	/// </summary>
	private GuiController GC;
	public bool WaitingForPlay;
	public TrackGenerator TrackGen;
	
	#region FlagStuff	
	public Font LapFont;
	public Font LapFontX2;
	public Color LapTimeColor;
	
	public GameObject Flag;
	public Color FlagColor;
	#endregion
	#region Car Stuff	
	private Transform thisTransform;
	public GameObject[] Pins;
	public Car[] CarPrefabs;
	public LinkPosition[] ShadowProjectors;
	
	/// <summary>
	/// Indexed by car slot, 0 on the left spline and 1 on the right; Update and WaitForFinished
	/// read both slots, so it needs two entries.
	/// </summary>
	public Car[] Cars;
	/// <summary>
	/// Set by InitSingleCar; Update skips all its race work while this is still null.
	/// </summary>
	public Car MyCar;
	public Car OpponentCar;
	
	public Interface GCinterface;
	public Comms NetworkComms;
	
	public bool TestServer;

	public int MyPosition;
	
	public bool LoadFrontEnd;
	
	public bool Restart;
	#endregion
	#region MultiplayerStuff
	/// <summary>
	/// Reset to false in Awake, so the test paths in Start and InitCars run only if it is set again
	/// after Awake.
	/// </summary>
	public static bool MULTIPLAYERTEST;
	/// <summary>
	/// Grows by 0.2 per second in Update and is sent as fake remote data by MultiplayerTest.
	/// </summary>
	private float MULTIPLAYERTESTMyPin;
	private float MULTIPLAYERTESTYRotation;
	/// <summary>
	/// Extra wait before StartRace creates the cars: 0 on a client, 0.01 on the server as set by
	/// playerready.
	/// </summary>
	private float MultiStartDelay;

	/// <summary>
	/// Keeps MultiplayerStartRacePlayer sending until multistart clears it.
	/// </summary>
	private bool MultiWaitForStart = true;
	
	/// <summary>
	/// Records whether the networkdisconnect listener was added, so OnDisable removes only what
	/// Start registered.
	/// </summary>
	private bool networkdisconnectActive;
	
	public WinTextSlide WinSlide;
	public PackedSprite DisconnectMessage;
	/// <summary>
	/// Seconds left to show DisconnectMessage; counted down in Update.
	/// </summary>
	public float FlashDisconnect;
	#endregion
	
	public TextMesh LCD;
	
	public AudioSource CompleteLap;
	public AudioSource BestLap;
	public AudioSource Win;
	
	
	/// <summary>
	/// Pool of screen-space sprites shared by the brake lights of both cars.
	/// </summary>
	public Transform[] BrakeLight;
	
	void Awake()
	{
		// An Interface already in the scene is reused with its settings; only when none is found
		// is a new one made from the prefab.
		GameObject Go=GameObject.FindWithTag("Interface");		
		if(!Go)
		{		
			GCinterface=(Interface)Instantiate(InterfacePrefab);						
		}
		else
		{
			GCinterface=(Interface)Go.GetComponent(typeof(Interface));			
		}

		NetworkComms=GCinterface.CommsInterface;
		MULTIPLAYERTEST=false;
		
		// Called in Awake so it comes before BuildGameTrack in Start.
		TrackGen.InitInterface();
	}
	
	void Start () 
	{
		// The ad banner exists only on screens wider than 500 pixels, and OnDisable destroys it
		// under the same test; it is placed 150 density-scaled units left of centre and 50 above
		// the bottom edge.
		if(Screen.width>500)
		{
			float ScreenScale=MobclixAndroid.getScreenDensity();
			MobclixAndroid.createBanner(MobclixAndroidAd.AD_320x53,Screen.width/2f-150*ScreenScale,Screen.height-50*ScreenScale);
		}		
		
		DateTime dt=DateTime.Now;
		// Snow and tinsel are turned on only on the calendar day tested here.
		if(dt.Month==12 && dt.Day==25)
		{
			Snow.enabled=true;
			Tinsel.SetActiveRecursively(true);
		}
		
		
		Console.Out("Track Index "+GCinterface.SelectedTrackIndex);
		Console.Out("Receive Track "+GCinterface.ReceiveTrack);
		Console.Out("Send Track "+GCinterface.SendTrack);
		Console.Out("Received Track "+GCinterface.ReceivedTrack);
		Console.Out("My Car "+GCinterface.SelectedCarIndex+" , "+GCinterface.SelectedCarColour);
		Console.Out("Op Car "+GCinterface.OpponentCarIndex+" , "+GCinterface.OpponentCarColour);

		// Only StartRace sets this true in this class; LateUpdate reads it in multiplayer.
		GCinterface.GameOn=false;
		
		TrackGen.BuildGameTrack();
		
		MultiStartDelay=0;
		
		LoadFrontEnd=false;
		
		networkdisconnectActive=false;
		FlashDisconnect=0;
				
		// Maps lap choices 0, 1, 2, 3, 4 to 5, 10, 25, 50, 100 laps, so choice 2 gives 25; any
		// other value leaves NumLaps unchanged.
		switch(GCinterface.Laps)
		{
			case 0	
					:{NumLaps=5;}break;
			case 1	
					:{NumLaps=10;}break;
			case 2	
					:{NumLaps=25;}break;
			case 3	
					:{NumLaps=50;}break;
			case 4	
					:{NumLaps=100;}break;
		}
		
		// In the editor every race is cut to 5 laps.
		if(Application.isEditor)
		{
			NumLaps=5;
		}
			
		
		// Create Gui
		GameObject GO=GameObject.FindWithTag("GuiController");
		GC=(GuiController)GO.GetComponent(typeof(GuiController));
		
		// The coloured lap text starts at y 2; Go moves it to its race position and Finished moves
		// it away again.
		GC.CreateNew("laptime");
		GC.Activate("laptime",true);	
		GC.ImageActive("laptime",false);	
		GC.SetPosition("laptime",new Vector3(-0.48f,2,1));
		GC.TextActive("laptime",true);	
		GC.TextAlign("laptime",TextAlignment.Left,TextAnchor.UpperLeft);	
		GC.SetTextColour("laptime",LapTimeColor);
		
		// The iPhone resolution uses the smaller font, every other resolution the double-size one.
		if(GCinterface.ScreenResolution==Interface._ScreenResolution.iPhone)
		{
			GC.SetFont("laptime",LapFont);
		}
		else
		{
			GC.SetFont("laptime",LapFontX2);
		}
		
		GC.SetText("laptime","00:00:00");
		
		// A black copy of the same text on another z layer, placed slightly apart from laptime by
		// Go; it stays inactive on slow machines.
		GC.CreateNew("laptimeb");
		
		if(!GCinterface.SlowMachine)
		{
			GC.Activate("laptimeb",true);	
		}
		else
		{
			GC.Activate("laptimeb",false);	
		}

		GC.ImageActive("laptimeb",false);	
		GC.SetPosition("laptimeb",new Vector3(-0.48f,2,0));
		GC.TextActive("laptimeb",true);	
		GC.TextAlign("laptimeb",TextAlignment.Left,TextAnchor.UpperLeft);	
		GC.SetTextColour("laptimeb",Color.black);
		
		if(GCinterface.ScreenResolution==Interface._ScreenResolution.iPhone)
		{
			GC.SetFont("laptimeb",LapFont);
		}
		else
		{
			GC.SetFont("laptimeb",LapFontX2);
		}
		
		GC.SetText("laptimeb","00:00:00");

		
		// Shows a 1st or 2nd image, switched each frame by Update.
		GC.CreateNew("Position");
		GC.Activate("Position",true);	
		GC.ImageActive("Position",true);	
		GC.TextActive("Position",false);	
		GC.SetImage("Position","1st");	
		GC.SetPosition("Position",new Vector3(0,2,0));
		GC.SetImageAnchor("Position",TextAnchor.MiddleCenter);
		GC.SetImageColour("Position",Color.white);
		GC.SetScale("Position",0.65f,0.75f);
		
		thisTransform = transform;	
		WaitingForPlay=true;		
		MyPosition=0;
		GCinterface.OpponentFinished=false;
		
		// Go is broadcast when the start-light countdown ends.
		Messenger.AddListener("Go",Go);
		Messenger.AddListener("Finished",Finished);
		
		// Networked game: a spinner shows while the handshake runs, and no cars exist until
		// StartRace.
		if(GCinterface.CommsInterface.IAmServer || GCinterface.CommsInterface.IAmPlayer )
		{
			GCinterface.StartSpinner(	);
			
			Messenger.AddListener("networkdisconnect",networkdisconnect);
			networkdisconnectActive=true;
			
			Messenger.AddListener("multistart",multistart);
			Messenger.AddListener("multopponentfinished",multopponentfinished);
			
			// The server waits for the client's playerready; the client keeps sending it from a
			// coroutine.
			if(NetworkComms.IAmServer)
			{
				Messenger.AddListener("playerready",playerready);
			}
			else
			{
				StartCoroutine(MultiplayerStartRacePlayer());
			}
		}
		else
		{
			
			// Single player needs no handshake: cars are made now and startgame is broadcast at
			// once, which also starts the start lights.
			InitCars();	
			Messenger.Broadcast("startgame");	
		}		
				
		// Editor test path that behaves as if the client had reported ready.
		if(MULTIPLAYERTEST && Application.isEditor)
		{
			playerready();
			
		}
		
		LCD.renderer.material.color=Color.red;
	}
	
	void OnDisable()
	{
		Messenger.RemoveListener("Go",Go);
		Messenger.RemoveListener("Finished",Finished);
		if(networkdisconnectActive)
		{
			Messenger.RemoveListener("networkdisconnect",networkdisconnect);
		}
		
		if(Screen.width>500)
		{
			MobclixAndroid.destroyBanner();
		}
	}
	
	/// <summary>
	/// Sends playerready every 11 frames until multistart arrives: BroadcastCount starts at 50, so
	/// the first frame sends at once, then it is reset to 0 and counted up each frame, sending
	/// again once it passes 10.
	/// </summary>
	IEnumerator MultiplayerStartRacePlayer()
	{
		Debug.Log("Player ready Broadcasting!");
		
		MultiWaitForStart=true;
		int BroadcastCount=50;
		while(MultiWaitForStart)
		{
			if(BroadcastCount>10)
			{
				BroadcastCount=0;
				NetworkComms.SendMessage("playerready");
			}
			BroadcastCount++;
			// Yielding a plain value waits one frame.
			yield return true;
		}
		
		Debug.Log("Player ready Broadcasting DONE!!!");
	}

	/// <summary>
	/// Server side of the handshake. Removing the listener first means the client's repeated
	/// messages start the race only once; the server then tells the client to start and starts
	/// itself with a 0.01 s longer delay.
	/// </summary>
	void playerready()
	{
		Debug.Log("Player reports ready!");		
		Messenger.RemoveListener("playerready",playerready);	
		

		NetworkComms.SendMessage("multistart");	
		MultiStartDelay=0.01f;			
		multistart();
	}
	void multistart()
	{
		// Removed so a repeated multistart cannot start a second race; clearing MultiWaitForStart
		// also ends the client's sending loop.
		Messenger.RemoveListener("multistart",multistart);
		Debug.Log("Server says START!!!");		
		MultiWaitForStart=false;
		StartCoroutine(StartRace());
		
	}
	/// <summary>
	/// Records that the remote car finished; the listener fires only once.
	/// </summary>
	void multopponentfinished()
	{
		GCinterface.OpponentFinished=true;
		Messenger.RemoveListener("multopponentfinished",multopponentfinished);
	}
	
	/// <summary>
	/// Shows the disconnect message for 5 seconds, passes the remote car to its disconnect handling
	/// and takes the local car out of multiplayer mode.
	/// </summary>
	void networkdisconnect()
	{
		FlashDisconnect=5;
		OpponentCar.NetworkDisconnect();	
		MyCar.MultiplayerMode=false;
	}
	
	/// <summary>
	/// The client waits 0.5 s and the server 0.51 s before the cars are created, then 0.1 s more so
	/// the cars exist before startgame and GameOn.
	/// </summary>
	IEnumerator StartRace()
	{
		Debug.Log("Start Race");
		GCinterface.StopSpinner();

		yield return new WaitForSeconds(MultiStartDelay+0.5f);
		InitCars();			
		yield return new WaitForSeconds(0.1f);
		
		Messenger.Broadcast("startgame");	
		GCinterface.GameOn=true;
	}
	
	#region Flag Control	

	/// <summary>
	/// Slides the lap texts to per-resolution positions; a resolution not listed leaves them where
	/// they are, while Position always moves.
	/// </summary>
	void Go()
	{
		switch(GCinterface.ScreenResolution)
		{
			case Interface._ScreenResolution.iPhone	
				:
				GC.SetTarget("laptimeb",new Vector3(-0.465f,0.455f,0));
				GC.SetTarget("laptime",new Vector3(-0.47f,0.46f,1));
			break;
			
			case Interface._ScreenResolution.iPhone4
				:
				GC.SetTarget("laptimeb",new Vector3(-0.447f,0.447f,0));
				GC.SetTarget("laptime",new Vector3(-0.45f,0.45f,1));			
			break;
			
			case Interface._ScreenResolution.iPad
				:
				GC.SetTarget("laptimeb",new Vector3(-0.449f,0.449f,0));
				GC.SetTarget("laptime",new Vector3(-0.45f,0.45f,1));			
			break;
		}
		
		GC.SetTarget("Position",new Vector3(0,0.40f,0));
	}
	
	/// <summary>
	/// Shows the flag and fades it to FlagColor over 1 s, moves the HUD items up to about y 1.4,
	/// then waits for the result.
	/// </summary>
	void Finished()
	{
		Flag.active=true;
		iTween.ColorTo(Flag,FlagColor,1f);
		
		GC.SetTarget("laptimeb",new Vector3(-0.445f,1.445f,1));
		GC.SetTarget("laptime",new Vector3(-0.45f,1.45f,0));
		
		GC.SetTarget("Position",new Vector3(0,1.4f,0));
		
		StartCoroutine(WaitForFinished(4));
	}
	
	/// <summary>
	/// Polls every 0.1 s until both cars have finished or the polls run out: 50 polls is about 5 s,
	/// 250 in multiplayer about 25 s. The result is then read from MyCar.RacePosition, so on a
	/// timeout the current distance order decides.
	/// </summary>
	IEnumerator WaitForFinished(float waitTime)
	{	
		int PollsLeft=50;
		if(GCinterface.CommsInterface.Multiplayer)
		{
			PollsLeft=250;
		}
				
		while ((!Cars[0].Finished || !Cars[1].Finished) && PollsLeft>0)
		{
			yield return new WaitForSeconds(0.1f);
			PollsLeft--;
		}
		
		if(MyCar.RacePosition==0)
		{
			GCinterface.GameWon();
			
			// Extra achievement only for the 100-lap race.
			if(NumLaps==100)
			{
				GCinterface.AchievementInterface.GainAchievement("com.renlezo.longdistance",100,"Won Endurance Race!");				
			}
		}
		else
		{
			GCinterface.GameLost();
		}
		
		if(GCinterface.CommsInterface.Multiplayer)
		{
			if(MyCar.RacePosition==0)
			{
				WinSlide.Activate("You","Win!");
				GCinterface.AchievementInterface.GainAchievement("com.renlezo.wonmultiplayer",100,"Won Multiplayer Match!");	
			}
			else
			{
				WinSlide.Activate(GCinterface.CommsInterface.OpponentAlias,"Wins!");
			}
		}
		else
		{
			if(MyCar.RacePosition==0)
			{
				WinSlide.Activate("You","Win!");
			}
			else
			{
				WinSlide.Activate("You","Lose!");
			}
		}
		
		
		// After waitTime seconds the connection is closed and LoadFrontEnd is set; Update does the
		// scene load.
		yield return new WaitForSeconds(waitTime);
		
		Debug.Log("FrontEnd Load Flag Set!");
		GCinterface.CommsInterface.Disconnect();
		LoadFrontEnd=true;
	}

	#endregion
	
	/// <summary>
	/// In multiplayer the cars exist only once StartRace sets GameOn, so brake lights wait for it;
	/// in single player InitCars already ran in Start.
	/// </summary>
	void LateUpdate()
	{
		if(GCinterface.CommsInterface.Multiplayer)
		{
			if(GCinterface.GameOn)
			{
				UpdateBrakeLights();
			}			
		}
		else
		{
			UpdateBrakeLights();
		}
	}
	
	void Update () 
	{
		string Text="";
		
		MULTIPLAYERTESTMyPin=MULTIPLAYERTESTMyPin+Time.deltaTime*0.2f;

		
		// Keeps the message visible while time remains; once the countdown drops below zero it is
		// clamped to 0 and the message hidden.
		if(FlashDisconnect>0)
		{
			DisconnectMessage.Hide(false);
			FlashDisconnect=FlashDisconnect-Time.deltaTime;
			if(FlashDisconnect<0)
			{
				FlashDisconnect=0;
				DisconnectMessage.Hide(true);
			}
		}
				
		// Both flags are checked every frame and load their scene while set.
		if(LoadFrontEnd)
		{
			Application.LoadLevel("scene_frontend");

		}
		
		if(Restart)
		{
			Application.LoadLevel("scene_game");
		}
		
		if(MyCar)
		{
			float distA=Cars[0].GetDistanceTraveled();
			float distB=Cars[1].GetDistanceTraveled();
	
			Text=Text+Cars[0].TestChange+"\n";
			Text=Text+Cars[1].TestChange+"\n";
			
	
			// The car with the greater distance is first; on a tie car 1 is put first.
			if(distA>distB)
			{
				Cars[0].RacePosition=0;
				Cars[1].RacePosition=1;
			}
			else
			{
				Cars[0].RacePosition=1;
				Cars[1].RacePosition=0;
			}
			
			MyPosition=MyCar.RacePosition;	
						
			if(MyPosition==0)
			{
				GC.SetImage("Position","1st");	
			}
			else
			{
				GC.SetImage("Position","2nd");	
			}
		

			// Shows CurrentLap + 1 clamped to NumLaps, so with 10 laps and CurrentLap 10 the text
			// reads 10/10.
			int CurrLap=MyCar.CurrentLap+1;
			
			if(CurrLap>NumLaps)
			{
				CurrLap=NumLaps;
			}
				
			string Text2="Lap No "+CurrLap+"/"+NumLaps;
	
			// Times are in seconds. For 83.456: mins is 1, secs is 83.456 % 60 * 100 = 2345.6, and
			// the 00:00 pattern rounds it to 2346 shown as 23:46, giving 01:23:46 as minutes,
			// seconds, hundredths.
			int mins=(int)(MyCar.TotalLapTime/60);
			float secs=MyCar.TotalLapTime%60*100;
			Text2=Text2+String.Format("\n\nTotal {0:00}:{1:00:00}",mins,secs);
			LCD.text=String.Format("{0:00}:{1:00:00}",mins,secs);
			
			mins=(int)(MyCar.LapTime/60);
			secs=MyCar.LapTime%60*100;
			
			Text2=Text2+String.Format("\nLap {0:00}:{1:00:00}",mins,secs);
			// The Best line appears only while BestTime is below 100000.
			if(MyCar.BestTime<100000)
			{
				mins=(int)(MyCar.BestTime/60);
				secs=MyCar.BestTime%60*100;
				
				Text2=Text2+String.Format("\nBest {0:00}:{1:00:00}",mins,secs);
			}
			
			GC.SetText("laptime",Text2);
			GC.SetText("laptimeb",Text2);
			// Debug text built from both cars' TestChange values.
			guiText.text=Text;	
		}
	}
	
	/// <summary>
	/// The server takes slot 0 on the left spline and the client slot 1 on the right, so both
	/// machines put the same car in the same slot. The local car is the Player and CommSend car,
	/// the other one Remote.
	/// </summary>
	private void InitCars()
	{
		Debug.Log("Init Car as");
		int PlayerCar=GCinterface.SelectedCarIndex;
		int OppCar=GCinterface.OpponentCarIndex;
		
	
		if(GCinterface.CommsInterface.IAmServer)
		{
			Debug.Log("SERVER!!");
			// i am server so I am car 0		
			InitSingleCar(0,PlayerCar,true,false,true,							//Player,Remote, CommSend		
										false,				//ai				
										true,				//multiplayer,
										TrackGen.LeftSplineLength,GCinterface.SelectedCarColour);
								
			// set opp car				
			InitSingleCar(1,OppCar,false,true,false,							//Player,remote
										false,				//ai				
										true,				//multiplayer
										TrackGen.RightSplineLength,GCinterface.OpponentCarColour);						
		}
		else
		if(GCinterface.CommsInterface.IAmPlayer)
		{
			Debug.Log("PLAYER!!");
			// player so I am car 1	
			InitSingleCar(0,OppCar,false,true,false,							//Player,Remote and CommSend
										false,				//ai				
										true,				//multiplayer,
										TrackGen.LeftSplineLength,GCinterface.OpponentCarColour);
			
			InitSingleCar(1,PlayerCar,true,false,true,							//Player,Remote, CommSend
										false,				//ai				
										true,				//multiplayer,		
										TrackGen.RightSplineLength,GCinterface.SelectedCarColour);
		}	
		else
		{		
			// Single player: the AI opponent uses the player's car prefab with a random colour
			// from 0 to 3, written back to the Interface.
			GCinterface.OpponentCarIndex=PlayerCar;
			GCinterface.OpponentCarColour=UnityEngine.Random.Range(0,4);
			OppCar=PlayerCar;
			// single player so I am car 0
			InitSingleCar(0,PlayerCar,true,false,false,		//Player,remote
										false,				//ai		
										false,				//multiplayer	
										TrackGen.LeftSplineLength,GCinterface.SelectedCarColour);
			// opponent ai
			InitSingleCar(1,OppCar,false,false,false,		//Player,remote
										true,				//ai		
										false,				//multiplayer													
										TrackGen.RightSplineLength,GCinterface.OpponentCarColour);
		}
	
		
		if(MULTIPLAYERTEST)
		{
			StartCoroutine(MultiplayerTest());
		}		
				
		Debug.Log("Init Car Done");
			
	}
			
	/// <summary>
	/// Creates a car from CarPrefabs, parents it to this object, stores it as MyCar or OpponentCar
	/// and in Cars, links that slot's shadow projector, then initialises it with the slot's start
	/// pin. _CarNum must index Cars, Pins and ShadowProjectors.
	/// </summary>
	private void InitSingleCar(int _CarNum,int _PreFabNum,
										bool _PlayerCar,bool _RemoteCar,bool _CommSend,
										bool _ai,bool _multiplayer,
										float _tracklength,int _col)
	{
		Car NewCar=(Car)Instantiate(CarPrefabs[_PreFabNum],Vector3.zero,Quaternion.identity);

		NewCar.transform.parent=transform;			
		if(_PlayerCar)
		{
			MyCar=NewCar;
		}
		else
		{
			OpponentCar=NewCar;
		}	
		
		Cars[_CarNum]=NewCar;
		ShadowProjectors[_CarNum].link=NewCar.transform;
		NewCar.InitCar(			_CarNum,
													Pins[_CarNum].transform,
													_RemoteCar,
													_CommSend,
													_ai,																						
													_multiplayer,
													_tracklength,
													_PlayerCar,
													_col);
	}
	
	
	/// <summary>
	/// Editor test: every 0.02 s feeds a string of the fake pin value and the time into
	/// ReceiveGameUpdate, as if remote data had arrived.
	/// </summary>
	private IEnumerator MultiplayerTest()
	{					
		float speed=0.02f;
		
		Debug.Log(gameObject.name+"MultiplayerTest Send Server Start");
		
		bool SendRunning=true;
		yield return new WaitForSeconds(speed);

		while(SendRunning)
    	{			
			yield return new WaitForSeconds(speed);
			
			string SendString=MULTIPLAYERTESTMyPin+","+Time.time;
			NetworkComms.ReceiveGameUpdate(SendString);						
		}
		
		Debug.Log(gameObject.name+"MultiplayerTest Send Server Stop");
	}
	
	
	/// <summary>
	/// The volume is set from EffectsVolume after Play starts.
	/// </summary>
	public void BestLapSound()
	{
		BestLap.Play();
		BestLap.volume=GCinterface.EffectsVolume;
	}
	
	public void LapSound()
	{
		CompleteLap.Play();
		CompleteLap.volume=GCinterface.EffectsVolume;
	}
	
	public void WinSound()
	{
		Win.Play();
		Win.volume=GCinterface.EffectsVolume;
	}
	
	
	/// <summary>
	/// Every sprite is first parked at twice the screen size, off screen, and then reused for each
	/// visible light. BrakeNumber runs on across both cars, so the pool needs enough sprites for
	/// all lights in view.
	/// </summary>
	private void UpdateBrakeLights()
	{	
		foreach(Transform Brake in BrakeLight)
		{
			Brake.position=new Vector3(Screen.width*2,Screen.height*2,10);
		}
		
		int BrakeNumber=0;
		
		if(MyCar.BrakeOn)
		{			
			foreach(Transform Brake in MyCar.BrakeLights)
			{
				Vector3 BrakePos=MainCamera.WorldToScreenPoint(Brake.position);
				
				// Only lights in front of the camera between 0.2 and 20 units deep are drawn.
				if(BrakePos.z>0.2f && BrakePos.z<20)
				{								
				
					// Vector3.Angle is unsigned, 0 to 180, so when x is not positive the angle
					// becomes 360 minus it, giving a full-turn rotation toward the screen centre.
					Vector3 temp=new Vector3(Screen.width/2,Screen.height/2,0)-BrakePos;
					
					float BrakeLightDirection=0;
					
					if(temp.x>0)
					{
						BrakeLightDirection=Vector3.Angle(Vector3.up,temp);
					}
					else
					{
						BrakeLightDirection=360-Vector3.Angle(Vector3.up,temp);
					}
					
					Quaternion blightrot=Quaternion.Euler(0,0,BrakeLightDirection);
					
					// Scale falls with depth: z 2 gives 0.8, and z 15 gives -0.5, which clamps to
					// 0.05; the iPhone resolution then halves it.
					float RealScale=1-BrakePos.z/10;
					
					if(RealScale<0.05f)
					{
						RealScale=0.05f;
					}
					
					if(GCinterface.ScreenResolution==Interface._ScreenResolution.iPhone)
					{
						RealScale*=0.5f;
					}
					
					// Positions are relative to the screen centre, at depth 10.
					BrakeLight[BrakeNumber].position=new Vector3(BrakePos.x-Screen.width*0.5f,BrakePos.y-Screen.height*0.5f,10);
					BrakeLight[BrakeNumber].localScale=new Vector3(RealScale,RealScale,1);
					BrakeLight[BrakeNumber].localRotation=blightrot;
					BrakeNumber++;
				}
			}
		}
		// Same steps for the opponent, filling the next free sprites.
		if(OpponentCar.BrakeOn)
		{
			foreach(Transform Brake in OpponentCar.BrakeLights)
			{
				Vector3 BrakePos=MainCamera.WorldToScreenPoint(Brake.position);
				
				if(BrakePos.z>0.2f && BrakePos.z<20)
				{								
				
					Vector3 temp=new Vector3(Screen.width/2,Screen.height/2,0)-BrakePos;
					
					float BrakeLightDirection=0;
					
					if(temp.x>0)
					{
						BrakeLightDirection=Vector3.Angle(Vector3.up,temp);
					}
					else
					{
						BrakeLightDirection=360-Vector3.Angle(Vector3.up,temp);
					}
					
					Quaternion blightrot=Quaternion.Euler(0,0,BrakeLightDirection);
					
					float RealScale=1-BrakePos.z/10;
					
					if(RealScale<0.05f)
					{
						RealScale=0.05f;
					}
					
					if(GCinterface.ScreenResolution==Interface._ScreenResolution.iPhone)
					{
						RealScale*=0.5f;
					}
					
					BrakeLight[BrakeNumber].position=new Vector3(BrakePos.x-Screen.width*0.5f,BrakePos.y-Screen.height*0.5f,10);
					BrakeLight[BrakeNumber].localScale=new Vector3(RealScale,RealScale,1);
					BrakeLight[BrakeNumber].localRotation=blightrot;
					BrakeNumber++;
				}
			}
		}
	}
}
