/*
 * Drives the front-end menus and the start of a multiplayer race. Awake finds or creates the
 * shared Interface; Start draws the logo, fades in the main-menu background and creates the first
 * screen from ScreenPrefabs. ChangeScreen tells the current screen to Stop, then instantiates the
 * prefab whose index equals the Screens value and parents it here, which is how screens reach
 * ChangeScreen through SendMessageUpwards. Messenger callbacks record the connection and the
 * opponent's car and track as flags, and Update acts on those flags.
 */
using UnityEngine;

public class FEControl : MonoBehaviour {

	public GUIText gText;
	
	/// <summary>
	/// These values index ScreenPrefabs directly, so the enum order must match the prefab array
	/// order.
	/// </summary>
	public enum Screens {
		MainMenu,
		Multiplayer,
		StartServer,
		JoinServer,
		GameCenter,
		Options,
		Achievements,
		Loading,
		Credits,
		SelectTrack,
		EditorSelectTrack,
		Store,
		SelectCar,
		MultiplayerSelectCar,
		MultiplayerSelectTrack,
		StoreInfo,
		Audio,
		GameOptions,
		News,
		Leaderboards
	}
	
	public GameObject Background_mainmenu;
	public GameObject Background;
	
	public Interface InterfacePrefab;
	public Font MenuFont;
	
	private GuiController GC;
	private Interface GCinterface;
	
	private bool JoinMultiplayer;
	
	public GameObject CurrentScreen;
	
	public GameObject[] ScreenPrefabs;
	
	public int NumDefaultTracks = 6;
	public int NumUserTracks = 2;
	
	public int StoreViewIndex;
	
	
	public Texture Track;
	
	void Awake() {
		GameObject InterfaceObject = GameObject.FindWithTag("Interface");		
		// A tagged Interface is reused when one exists; the prefab is instantiated only when none
		// is found.
		if (!InterfaceObject) {
			GCinterface = (Interface)Instantiate(InterfacePrefab);
		} else {
			GCinterface = (Interface)InterfaceObject.GetComponent(typeof(Interface));
		}
		GCinterface.CommsInterface.GameRunning = false;
		JoinMultiplayer = false;
	}
	
	private bool GotCar;
	private bool GotTrack;
	private bool SendData;
	
	void Start () {
		
		GotCar = false;
		GotTrack = false;
		SendData = false;
		
		GameObject GCTemp = GameObject.FindWithTag("GuiController");
		GC = (GuiController)GCTemp.GetComponent(typeof(GuiController));
		
		ScaleBackGrounds();
		
		iTween.ColorTo(Background_mainmenu, new Color(0.5f,0.5f,0.5f,1), 2);
		
		UpdatePurchases();
		
		GC.CreateNew("Logo");
		GC.Activate("Logo", true);
		GC.ImageActive("Logo", true);
		GC.SetImage("Logo", "logo");
		GC.SetPosition("Logo", new Vector3(2, 0.4f, 0));
		GC.SetTarget("Logo", new Vector3(0.2f, 0.4f, 0));
		GC.SetImageAnchor("Logo", TextAnchor.MiddleCenter);				
		GC.TextActive("Logo", false);
		GC.SetScale("Logo", 0.5f,0.5f);
		
		// Index 0 is MainMenu, so the first screen shown is the main menu.
		CurrentScreen = (GameObject)Instantiate(ScreenPrefabs[0], new Vector3(0,0,0), Quaternion.identity);
		CurrentScreen.transform.parent = transform;
		
		Messenger<string>.AddListener("opponentcar",new Callback<string>(opponentcar));
		Messenger<string>.AddListener("opponenttrack",new Callback<string>(opponenttrack));
		Messenger.AddListener("connected",new Callback(connected));
		
		if (GameCenterBinding.isGameCenterAvailable()) {
			Debug.Log("Trying to login to gamecenter");
			GameCenterBinding.authenticateLocalPlayer();
		}
		
	}
	
	public void Joinmultiplayer() {
	
		Debug.Log("Starting multiplayer xxx");
		
	}
	
	public void ChangeScreen(Screens _newScreen) {
	
		if (_newScreen == Screens.MainMenu) {
			iTween.ColorTo(Background_mainmenu, new Color(0.5f,0.5f,0.5f,1), 0.3f);
			iTween.ColorTo(Background, new Color(0,0,0,0), 0.3f);
		} else {
			iTween.ColorTo(Background_mainmenu, new Color(0,0,0,0), 0.3f);
			iTween.ColorTo(Background, new Color(0.2f,0.2f,0.2f,1), 0.3f);
		}
		
		
		
		GCinterface.AudioControl.PlayBeep1();
		// Stop on the old screen sends off its elements and destroys it before the next screen is
		// built.
		CurrentScreen.SendMessage("Stop");
		CurrentScreen = (GameObject)Instantiate(ScreenPrefabs[(int)_newScreen], new Vector3(0,0,0), Quaternion.identity);
		CurrentScreen.transform.parent = transform;
		
		UpdatePurchases();
		
	}
	
	void ScaleBackGrounds() {
		// The background insets are sized to the screen only once, at Start.
		Rect tempr = new Rect(0,0, Screen.width, Screen.height);
		Background_mainmenu.guiTexture.pixelInset = tempr;
		Background.guiTexture.pixelInset = tempr;
	}
	
	void OnDisable() {
		
		Messenger<string>.RemoveListener("opponentcar",new Callback<string>(opponentcar));
		Messenger<string>.RemoveListener("opponenttrack",new Callback<string>(opponenttrack));
		Messenger.RemoveListener("connected",new Callback(connected));
		
	}
	
	void Update () {
		gText.text = GCinterface.CommsInterface.OpponentPlayerID + " / " + GCinterface.CommsInterface.InfoText;
		
		// Once connected, sends this player's car (colour digit, then car digit) and track once.
		if (SendData) {
			SendData = false;
			GCinterface.CommsInterface.SendMessageToOpponent("opponentcar", "" + GCinterface.SelectedCarColour + GCinterface.SelectedCarIndex);
			GCinterface.CommsInterface.SendTrack(GCinterface.GetTrackBuildString(GCinterface.SelectedTrackIndex), GCinterface.Laps);
		}
		
		// The opponent's car and track can arrive before this side's "connected", so the race
		// waits for the match too.
		if (GotCar && GotTrack && GCinterface.CommsInterface.Multiplayer) {
			GotCar = false;
			GotTrack = false;
			// The scene to load is stored under the PlayerPrefs key Load before the Loading screen
			// is created.
			PlayerPrefs.SetString("Load", "scene_game");
			ChangeScreen(Screens.Loading);
		}
	}
	
	void FixedUpdate() {
	}
	
	void UpdatePurchases() {
		// These fixed counts replace the inspector defaults of 6 and 2 each time the menu starts
		// or changes screen.
		NumUserTracks=1;
		NumDefaultTracks = 19;
	}
	
	
	//messenger stuff
	private void connected() {
		Console.Out("Received Connected Messenger");
		// Only a flag is set here; Update does the sending.
		SendData=true;
	}
	
	private void opponentcar(string _car) {
		// Reads the two digits written in Update, colour first and then car, so "31" gives colour
		// 3 and car 1. A non-digit makes Convert throw, and both values then fall back to 1.
		string ColourDigit = _car[0]+"";
		string CarDigit = _car[1]+"";
				
		int CarIndex = 0;int CarColour = 0;
		try
		{
			CarIndex = System.Convert.ToInt32(CarDigit);
			CarColour = System.Convert.ToInt32(ColourDigit);
		} catch
		{
			Console.Out("Received OpponentCar Error:");
			CarIndex = 1; CarColour = 1;
		}
			
		Console.Out("Received OpponentCar Messenger: " + _car + " , " + CarIndex + " , " + CarColour);
		GCinterface.OpponentCarColour= CarColour;
		GCinterface.OpponentCarIndex=CarIndex;
		GotCar=true;
	}

	private void opponenttrack(string _track) {
		Console.Out("Received OpponentTrack Messenger:" + _track);
		GotTrack=true;
		
		GCinterface.ReceivedTrack = _track;
		// The first character is the lap count. The whole string is kept as ReceivedTrack, a
		// non-digit gives 0 laps, and GotTrack is set whatever the parse result.
		string LapDigit = _track[0]+"";
		try
		{
			GCinterface.ReceivedLaps = System.Convert.ToInt32(LapDigit);
		} catch
		{
			GCinterface.ReceivedLaps = 0;
		}
		Console.Out("Received OpponentTrack Messenger:" + GCinterface.ReceivedTrack + " , " + GCinterface.ReceivedLaps);
		
	}


}
