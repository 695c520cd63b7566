/*
 * Persists across scene loads as a shared hub for settings, stats, track strings and web requests.
 * Awake loads settings and the win, loss and track counts from PlayerPrefs, and sizes screen
 * ratios against a 480x320 base. On first launch it sends one report, then starts a coroutine that
 * downloads three track strings into PlayerPrefs. Track strings take the form
 * Name@Designer=values; GetTrackBuildString maps a signed track number to one, and
 * GetTrackDesigner and GetNameFromString split them apart. Other scripts reach it by finding the
 * object tagged Interface, and each counter change is written straight back to PlayerPrefs.
 */
using UnityEngine;
using System.Collections;

				
public class Interface : MonoBehaviour {
	
	public const bool SlotRacerMode = false;

public GameCenterInterface AchievementInterface;	
	public Comms CommsInterface;
public StoreController 	StoreInterface;
public AudioController AudioControl;
public GameObject Spinner;
private GameObject SpinInstance;
	
	public int OpponentCarIndex;
	public int OpponentCarColour;	
	public int SelectedCarIndex;
	public int SelectedCarColour;

	public int SelectedTrackIndex;

	/// <summary>
	/// Static, so every scene reads the same control mode; Awake reloads it from the GMControl key,
	/// defaulting to 1.
	/// </summary>
	public static int ControlMode=1;	

	public string SelectedCarName;
	public string SelectedTrackName;

	public int Difficulty;
	
	public int Laps;

	public float MusicVolume=1.0f;
	public float EffectsVolume=1.0f;
	
	public bool GameOn;
	
	public bool OpponentDataReceived;
	public float OpponentPin;
	public float OpponentDataTime;
	
	public float LastOpponentPinVel;
	public float LastOpponentPin;
	public float LastOpponentDataTime;
	public float TimeSinceLastUpdate;
	public bool OpponentFinished;
	
	public bool ReceiveTrack;
	public bool SendTrack;
	public string ReceivedTrack;
	
	public int ReceivedLaps;
	
	public Material TrackMaterial;

public int GamesWon=0;
public int GamesLost=0;
public int TracksMade=0;

public enum _ScreenResolution
{
	iPhone=0,
	iPhone4=1,
	iPad=2
}

public _ScreenResolution ScreenResolution=_ScreenResolution.iPhone;

public float XRatio;
public float YRatio;

public bool SlowMachine=false;

public bool FirstGame=false;

public int BestRecordNumberView=0;

public bool RunOnce=false;



	// Use this for initialization
	void Awake () 
	{
		GameOn=false;
		ControlMode=PlayerPrefs.GetInt("GMControl",1);
		
		Laps=PlayerPrefs.GetInt("Laps",0);
		Difficulty=PlayerPrefs.GetInt("Difficulty",0);
		
		EffectsVolume=PlayerPrefs.GetFloat("Effects",1.0f);
		MusicVolume=PlayerPrefs.GetFloat("Music",1.0f);
		
		
		// Requires TrackMaterial to be assigned with a texture; the negative bias makes the track
		// texture use sharper mip levels.
		TrackMaterial.mainTexture.mipMapBias=-3.0f;

		GamesWon=PlayerPrefs.GetInt("GamesWon",0);
		GamesLost=PlayerPrefs.GetInt("GamesLost",0);
		TracksMade=PlayerPrefs.GetInt("TracksMade",0);

		// Ratios against a 480x320 layout; for example, a 960x640 screen gives 2.0 and 2.0.
		XRatio=Screen.width/480.0f;
		YRatio=Screen.height/320.0f;

		FirstGame=false;
		// A missing FirstGame key means first launch. The key is set to 1 before SendData, so
		// later launches skip this report.
		if (PlayerPrefs.GetInt("FirstGame",0)==0)
		{
			FirstGame=true;
			PlayerPrefs.SetInt("FirstGame",1);
			SendData();
		}

		SendTrack=false;
		ReceiveTrack=true;
		SelectedCarIndex=1;
		// Negative numbers select built-in tracks in GetTrackBuildString, so -1 is the first of
		// them.
		SelectedTrackIndex=-1;
		SelectedCarName="Race Car";
		SelectedTrackName="Scalextric 1";
		
		OpponentDataReceived=false;
		
		
		TimeSinceLastUpdate=0;
		
		// Keeps this object across scene loads, so scripts that find it by the Interface tag keep
		// seeing the same counters and settings.
		DontDestroyOnLoad(this);

		SlowMachine=false;
		// A Quality value of 0 marks a slow device; Room reads SlowMachine to deactivate its
		// optional objects.
		if (PlayerPrefs.GetInt("Quality",1)==0)
		{
			SlowMachine=true;
		}


		// The flag is set before the full-screen ad request, so the request runs only when RunOnce
		// starts out false.
		if (RunOnce==false)
		{
			RunOnce=true;
			MobclixAndroid.requestAndDisplayFullScreenAd();		
		}

		CheckForTracks();

	}
	
	// Update is called once per frame
	void Update () {
		
	}


	/// <summary>
	/// Coroutine that waits one second and signs the player in to Game Center if it is available.
	/// After another second it shows the review prompt with the given title, message and store
	/// link.
	/// </summary>
	IEnumerator RateIt()
	{
		yield return new WaitForSeconds (1.0f);

		// Check to see if the user has Game Center
		if(GameCenterBinding.isGameCenterAvailable())
		{
			GameCenterBinding.authenticateLocalPlayer();
		}
 
		yield return new WaitForSeconds (1.0f);

		Debug.Log ("Rate IT Now");

		string url="http://itunes.apple.com/app/idYOUR_APP_ID?mt=8";
		EtceteraBinding.askForReview( 5, 48, "Rate This App", "Would mind mind rating this app?", url );


	}




	
public void GameWon()
{
	GamesWon++;

	// Equality checks grant each win achievement only on the exact win that reaches 5, 10 or 50,
	// so none is sent again on later wins.
	if (GamesWon==5)
	{
		AchievementInterface.GainAchievement("com.renlezo.wonfive",100,"Won Five Races!");
	}
	if (GamesWon==10)
	{
		AchievementInterface.GainAchievement("com.renlezo.wonten",100,"Won Ten Races!");
	}
	if (GamesWon==50)
	{
		AchievementInterface.GainAchievement("com.renlezo.wonfifty",100,"Won Fifty Races!!");
	}

	PlayerPrefs.SetInt("GamesWon",GamesWon);
}

public void GameLost()
{
	GamesLost++;
	PlayerPrefs.SetInt("GamesLost",GamesLost);
}

public void TrackMade()
{
// The achievement call runs on every track made, before the counter is increased and saved.
AchievementInterface.GainAchievement("com.renlezo.customtrack",100,"First Track Made");

	TracksMade++;
	PlayerPrefs.SetInt("TracksMade",TracksMade);
}

	
/// <summary>
/// Maps a signed track number to a Name@Designer=values string. -1 to -20 are built-in tracks: -7
/// to -9 come from downloaded PlayerPrefs keys with built-in defaults, and -20 is empty. 1 to 10
/// are user slots saved under UserTrackN, 0 is the receive track, and any other number returns "X".
/// </summary>
public string GetTrackBuildString(int TrackNum)
{
	int tnum=Mathf.Abs(TrackNum);
	if (TrackNum<0)
	{
		if (tnum==1)
		{
		return "Racing_1@Scalextric=4,0,0,2,2,0,3,3,3,1,1,5,1,1,5,2,2,1,1,1,1,2,2,0,3,1,1,0,0,0,3,3,3,3,1,1,5,7,8,8,8,8,3,5,";
		}
		if (tnum==2)
		{
		return "Racing_2@Scalextric=4,0,0,0,2,2,2,2,1,1,2,2,3,1,1,3,2,2,0,0,2,2,2,2,0,3,5,1,1,3,1,1,3,9,9,9,9,9,2,9,5,";
		}
		if (tnum==3)
		{
		return "Racing_3@Scalextric=4,0,0,0,0,1,1,2,2,2,2,2,2,1,1,3,2,2,0,0,0,0,0,3,2,2,3,2,2,0,";
		}
		if (tnum==4)
		{
		return "Racing_4@Scalextric=4,0,1,2,2,2,1,1,1,1,1,1,2,2,2,2,2,0,0,0,2,2,2,0,0,0,0,0,0,3,1,2,2,2,5,5,5,5,5,2,2,2,1,3,";
		}
		if (tnum==5)
		{
		return "Racing_5@Scalextric=4,0,0,0,2,2,2,2,0,3,1,1,8,8,1,2,2,2,2,2,2,1,1,1,7,2,2,2,5,5,5,5,5,7,7,7,2,2,5,";
		}
		if (tnum==6)
		{
		return "Racing_6@Scalextric=4,0,0,0,0,0,2,2,2,2,3,1,1,2,2,2,2,8,1,1,1,9,9,9,9,9,9,1,8,0,2,2,2,2,0";
		}
		// Reads the string stored by CheckTracks; until a download succeeds, the default given in
		// the call is returned.
		if (tnum==7)
		{
			return PlayerPrefs.GetString("DLTrack1","The_Camel@TrackFan=4,0,1,2,2,2,1,1,1,1,2,2,2,2,1,1,1,1,2,2,9,8,9,8,9,8,9,8,9,8,9,8,0,13,11,11,14,2,2,1,1,0,0,0,2,2,0,1,1,1,1,0,2,2,0,0,0,2,2,0,1,1,1,1,0,2,2,1,1,0,1,1,3,5,");
		}
		if (tnum==8)
		{
			return PlayerPrefs.GetString("DLTrack2","Hands_Bratch@PitCrew=4,0,1,1,3,1,1,0,3,0,1,1,2,2,2,2,1,1,0,9,9,8,8,8,8,9,9,13,12,12,14,0,0,6,0,3,13,11,11,14,0,0,0,2,1,2,1,2,1,0,0,0,13,11,14,13,11,12,14,0,1,1,3,6,8,8,9,8,8,9,9,9,0,0,2,2,0,1,1,3,1,1,0,2,2,0,0,");
		}
		if (tnum==9)
		{
			return PlayerPrefs.GetString("DLTrack3","Silverstone@SlotBuilder=4,0,0,2,2,0,0,0,1,8,9,9,2,2,8,8,8,8,9,9,0,0,0,2,2,0,0,0,1,1,2,2,2,2,0,0,0,3,9,2,1,1,1,2,1,2,3,2,2,9,9,5,5,5,5,8,8,8,8,8,5,7,8,8,8,8,8,0,0,8,8,8,7,7,2,2,2,2,9,3,9,5,7,9,0,3,5");
		}	
		if (tnum==10)
		{
		return "Monte_Carlo@Renlezo=4,3,3,3,3,1,2,9,2,1,8,3,3,1,1,2,2,2,1,1,3,3,3,1,2,2,2,2,2,3,3,3,3,3,3,3,3,3,0,0,2,2,1,2,0,0,1,1,8,3,3,2,9,3,3,9,9,9,9,1,1,1,1,2,2,2,7,2,2,9,1,2,7,8,9,9,5,0,5,";
		}
		if (tnum==11)
		{
		return "Barcelona@Renlezo=4,3,3,3,3,3,3,9,2,1,2,2,9,0,0,2,2,2,2,0,1,1,8,8,0,8,1,0,3,2,9,0,2,5,8,0,1,1,1,1,1,2,2,2,2,2,0,3,2,2,0,0,3,2,9,0,0,0,";
		}
		if (tnum==12)
		{
		return "Istanbul@Renlezo=4,3,3,3,3,8,1,8,3,9,0,2,9,5,1,1,1,0,3,2,2,2,2,0,9,1,1,9,1,1,0,3,8,8,8,8,0,0,0,0,3,1,1,1,2,9,0,0,2,0,0,0,2,1,1,1,1,2,1,8,9,9,8,8,0,";
		}
		if (tnum==13)
		{
		return "Hockenheimi@Renlezo=4,3,3,5,2,9,3,3,3,3,3,5,9,2,2,2,1,8,3,7,8,8,8,0,0,0,0,2,2,2,2,0,0,9,9,8,8,8,8,8,8,8,0,9,9,9,9,3,3,3,2,2,2,0,3,1,1,1,1,1,2,2,2,2,8,8,2,9,3,5,";
		}
		if (tnum==14)
		{
		return "Melbourne@Renlezo=4,3,3,9,8,3,9,7,3,2,2,9,1,3,8,2,3,3,2,9,9,1,8,2,2,9,2,3,8,8,8,8,8,0,0,0,1,2,3,3,9,3,2,2,7,2,8,2,3,1,1,2,2,9,9,8,8,0,3,3,";
		}
		if (tnum==15)
		{
		return "Montreal@Renlezo=4,3,9,8,8,8,2,2,2,2,0,9,8,3,9,9,3,3,1,2,3,3,9,9,3,3,3,9,8,8,8,0,2,2,2,2,0,0,0,2,1,9,8,5,5,";
		}
		if (tnum==16)
		{
		return "Valencia@Renlezo=4,7,3,3,3,2,9,1,8,8,8,3,2,9,9,9,3,3,3,1,9,0,3,3,3,3,2,2,2,2,3,3,1,1,2,2,9,3,3,3,3,1,1,8,0,0,3,2,0,0,2,2,2,1,1,1,3,3,1,1,2,2,3,3,1,1,2,2,3,0,2,2,0,3,2,2,1,1,2,9,0,2,1,1,2,9,0,0,9,9,8,8,0,";
		}
		if (tnum==17)
		{
		return "Sakhir@Renlezo=4,0,0,0,0,3,3,2,2,2,9,3,3,1,8,0,9,9,0,0,0,3,3,2,2,1,0,0,0,3,2,2,2,2,0,3,3,1,1,1,0,2,2,2,0,3,1,1,1,1,0,0,0,0,3,1,1,1,8,3,2,2,9,3,3,3,3,2,2,2,0,0,0,5,5,2,2,0,0,0,0,0,3,";
		}
		if (tnum==18)
		{
		return "Abu_dhabi@Renlezo=4,3,3,3,3,3,3,0,0,2,2,2,2,0,3,1,8,2,0,5,1,8,0,3,9,2,3,3,2,2,9,0,0,1,1,1,1,0,0,2,2,2,2,3,5,3,1,1,0,8,3,8,8,0,3,0,2,2,1,2,2,2,0,0,5,9,3,3,0,8,8,2,5,5,5,7,2,0,0,0,0,0,5,";
		}
		if (tnum==19)
		{
		return "Silverstone@Renlezo=4,3,3,3,2,2,0,0,3,3,1,2,2,3,5,1,2,2,2,1,8,3,3,3,3,3,3,3,0,2,2,2,2,1,8,0,3,3,1,1,1,2,2,2,3,2,2,0,3,3,2,9,3,3,1,1,0,2,2,1,1,1,1,0,3,1,1,2,2,5,2,2,9,5,";
		}
		if (tnum==20)
		{
		return "";
		}
	}
	else
	{
		// user tracks	
		if (tnum==1)
		{
			return PlayerPrefs.GetString("UserTrack1","Custom_1=4,0,1,1,3,1,1,0,3,0,1,1,3,1,1,0,");
		}
		if (tnum==2)
		{
			return PlayerPrefs.GetString("UserTrack2","Custom_2=4,0,1,1,3,1,1,0,3,0,1,1,3,1,1,0,");
		}
		if (tnum==3)
		{
			return PlayerPrefs.GetString("UserTrack3","Custom_3=4,0,1,1,3,1,1,0,3,0,1,1,3,1,1,0,");
		}
		if (tnum==4)
		{
			return PlayerPrefs.GetString("UserTrack4","Custom_4=4,0,1,1,3,1,1,0,3,0,1,1,3,1,1,0,");
		}
		if (tnum==5)
		{
			return PlayerPrefs.GetString("UserTrack5","Custom_5=4,0,1,1,3,1,1,0,3,0,1,1,3,1,1,0,");
		}
		if (tnum==6)
		{
			return PlayerPrefs.GetString("UserTrack6","Custom_6=4,0,1,1,3,1,1,0,3,0,1,1,3,1,1,0,");
		}
		if (tnum==7)
		{
			return PlayerPrefs.GetString("UserTrack7","Custom_7=4,0,1,1,3,1,1,0,3,0,1,1,3,1,1,0,");
		}
		if (tnum==8)
		{
			return PlayerPrefs.GetString("UserTrack8","Custom_8=4,0,1,1,3,1,1,0,3,0,1,1,3,1,1,0,");
		}
		if (tnum==9)
		{
			return PlayerPrefs.GetString("UserTrack9","Custom_9=4,0,1,1,3,1,1,0,3,0,1,1,3,1,1,0,");
		}
		if (tnum==10)
		{
			return PlayerPrefs.GetString("UserTrack10","Custom_10=4,0,1,1,3,1,1,0,3,0,1,1,3,1,1,0,");
		}

	}
		
	if (TrackNum==0)
	{
	return "Receive_Track=4,1,2,2,1,1,1,1,1,1,2,2,1,3,9,0,8,3,8,3,8,3,8,3,8,3,8,3,8,3,8,3,8,1,1,1,8,5,9,9,9,9,9,9,9,9,9,5,8,8,5,";
	}
	
	return "X";
}

/// <summary>
/// Takes the text before '=' and returns what follows '@'. For example, "Custom_1=..." splits into
/// one part and yields "", as do "X" and the empty track -20.
/// </summary>
public string GetTrackDesigner(int TrackNum)
{
	string trackstring;
	trackstring=GetTrackBuildString(TrackNum);
	string[] SplitString=trackstring.Split('=');
			
	string[] namestring=SplitString[0].Split('@');

	if (namestring.Length<2)
	{
	return "";
	}
				
	return namestring[1];
}

/// <summary>
/// Keeps the text before '=' and then before '@', and turns underscores into spaces; for example,
/// "Racing_1@..." becomes "Racing 1".
/// </summary>
public string GetNameFromString(string s)
{
string[] SplitString=s.Split('=');
		
string[] namestring=SplitString[0].Split('@');
string tname=namestring[0];

tname=tname.Replace("_"," ");

return tname;

}



/// <summary>
/// Only the latest instance is kept in SpinInstance, and that is the one StopSpinner destroys.
/// </summary>
public void StartSpinner()
{
	SpinInstance=(GameObject)Instantiate(Spinner);
}

public void StopSpinner()
{
	// Unity's object bool check skips the call when no spinner was started or it has already been
	// destroyed.
	if (SpinInstance)
	{
	Destroy(SpinInstance);
	}
}


	/// <summary>
	/// Builds a report query whose reg1 to reg6 parameters take the local values reg3, reg0, reg1,
	/// reg4, reg5 and reg2, in that order, so parameter names and variable names do not line up.
	/// </summary>
	void SendData()
	{

		string reg0="FirstGame";
		string reg1="Scalextric";
		
		string reg2="Unknown";

		string reg3="Unknown";
		int reg4=0;
		string reg5="1.2";

			if (Application.isEditor)
		{
			reg3="Unity Editor";
		}
			
		reg5="1.0";
		// The device label ends up as the platform plus screen size, for example Android:800x480,
		// whatever the editor check set above.
		reg3="Android:"+Screen.width+"x"+Screen.height;

		
		string url="http://www.slotgame.example/racing/send.php?reg1="
			+WWW.EscapeURL(reg3)+"&reg2="+WWW.EscapeURL(reg0)+"&reg3="+WWW.EscapeURL(reg1)
				+"&reg4="+reg4+"&reg5="+WWW.EscapeURL(reg5)+"&reg6="+WWW.EscapeURL(reg2);
		
		Request(url);
		
		
	}

	/// <summary>
	/// Uses the same query layout as SendData, with "Buy " plus the item name as reg2 and an
	/// editor-or-Unknown device label as reg1.
	/// </summary>
	public void SendPurchaseData(string s)
	{
	
		string reg0="Buy "+s;
		string reg1="Scalextric";
		
		string reg2="Unknown";

		string reg5="1.2";
		string reg3="Unknown";

			if (Application.isEditor)
		{
			reg3="Unity Editor";
		}
			int reg4=0;

		
		string url="http://www.slotgame.example/racing/send.php?reg1="
			+WWW.EscapeURL(reg3)+"&reg2="+WWW.EscapeURL(reg0)+"&reg3="+WWW.EscapeURL(reg1)
				+"&reg4="+reg4+"&reg5="+WWW.EscapeURL(reg5)+"&reg6="+WWW.EscapeURL(reg2);
		
		Request(url);
		
	}


/// <summary>
/// Sends the player name, track name and track data, each URL-escaped, through the same Request
/// call.
/// </summary>
public void SubmitTrack(string name,string trackname,string trackdata)
{
	string url="http://www.slotgame.example/racing/sendtrack.php?reg1="
	+WWW.EscapeURL(name)+"&reg2="+WWW.EscapeURL(trackname)+"&reg3="+WWW.EscapeURL(trackdata);
	
	Request(url);
}

private WWW www;
void Request(string url) {
www=new WWW(url);
}

void CheckForTracks()
{
	Debug.Log("Check For Tracks");
	StartCoroutine(CheckTracks());

}

IEnumerator CheckTracks() {
		WWW request = new WWW("http://www.slotgame.example/racing/track.html");		
		// Yielding the WWW suspends the coroutine until the download ends.
		yield return request;

		Debug.Log ("Check For Tracks Done!");
				
	if (request.isDone){
			Debug.Log ("Done");
	}
				
	if (request.error!=null){
		Debug.Log (request.error);
		}
		else
		{
		string data=request.text;
			
		string[] TempData = data.Split('\n');
				
		if (TempData.Length>4 && string.Compare(TempData[0],"OK")==0 && string.Compare(TempData[4],"OK")==0)
		{
			PlayerPrefs.SetString("DLTrack1",TempData[1]);
			PlayerPrefs.SetString("DLTrack2",TempData[2]);
			PlayerPrefs.SetString("DLTrack3",TempData[3]);
		}
				
		}
}
	
	
}
