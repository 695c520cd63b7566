/*
 * Shows the Game Center menu. Start finds GuiController and Interface by tag, then builds an
 * Achievements bar, a Leaderboards bar and a Back bar. Each tap is tested against all three: it
 * opens the Game Center achievements view, opens the leaderboard for the week, or asks FEControl
 * to return to the main menu. Stop sends the three elements off by the same names and destroys
 * this object, and OnDisable drops the tap listener.
 */
using UnityEngine;

public class GameCenter : MonoBehaviour {
	
	
	
	public Font MenuFont;
	public Font MenuFontX2;
	private GuiController GC;
	
	private Interface GCinterface;
		
	// Use this for initialization
	void Start () {
	
		GameObject GCTemp = GameObject.FindWithTag("GuiController");
		GC = (GuiController)GCTemp.GetComponent(typeof(GuiController));
		
		GCTemp = GameObject.FindWithTag("Interface");
		GCinterface = (Interface)GCTemp.GetComponent(typeof(Interface));
		
		Font TempFont;
		TempFont = MenuFont;
		// The iPad and iPhone4 resolutions use the double-size font; others keep MenuFont.
		if ((GCinterface.ScreenResolution == Interface._ScreenResolution.iPad)||(GCinterface.ScreenResolution == Interface._ScreenResolution.iPhone4)) {
			TempFont = MenuFontX2;
		}
		
		string Name;
		float UseY = 0.1f;
		
		Name = "Achievements";
		GC.CreateNew(Name);
		GC.Activate(Name,true);
		GC.ImageActive(Name, true);
		GC.SetImage(Name, "BarRight");
		// Both bars start at y -2 and get their resting height as target: 0.1 for Achievements,
		// then 0.1 - 0.18 = -0.08 for Leaderboards.
		GC.SetPosition(Name, new Vector3(0, -2, 0));
		GC.SetTarget(Name, new Vector3(0, UseY, 0));
		GC.SetImageAnchor(Name, TextAnchor.MiddleCenter);				
		GC.TextActive(Name, true);
		GC.TextAlign( Name, TextAlignment.Center, TextAnchor.MiddleCenter);
		GC.SetTextColour(Name, new Color(0.95f, 0.81f, 0.18f, 1));
		GC.SetFont(Name, TempFont);
		GC.SetText(Name, "Achievements");
		GC.SetImageColour(Name, new Color(0.7f, 0.7f, 0.7f, 0.9f));
		GC.SetScale(Name, 0.75f, 0.75f);
		
		UseY-=0.18f;
				
		Name = "Leaderboards";
		GC.CreateNew(Name);
		GC.Activate(Name,true);
		GC.ImageActive(Name, true);
		GC.SetImage(Name, "BarRight");
		GC.SetPosition(Name, new Vector3(0, -2, 0));
		GC.SetTarget(Name, new Vector3(0, UseY, 0));
		GC.SetImageAnchor(Name, TextAnchor.MiddleCenter);				
		GC.TextActive(Name, true);
		GC.TextAlign( Name, TextAlignment.Center, TextAnchor.MiddleCenter);
		GC.SetTextColour(Name, new Color(0.95f, 0.81f, 0.18f, 1));
		GC.SetFont(Name, TempFont);
		GC.SetText(Name, "Leaderboards");
		GC.SetImageColour(Name, new Color(0.7f, 0.7f, 0.7f, 0.9f));
		GC.SetScale(Name, 0.75f, 0.75f);
		
		UseY -=0.18f;
		Name = "ggback";
		// This assignment replaces the value just computed, so Back sits at y -0.4 whatever the
		// bars above used.
		UseY=-0.4f;
		GC.CreateNew(Name);
		GC.Activate(Name, true);
		GC.ImageActive(Name, true);
		GC.SetImage(Name, "BarLeft");
		GC.SetPosition(Name, new Vector3(-2, UseY, 0));
		GC.SetTarget(Name, new Vector3( -0.45f, UseY, 0));
		GC.SetImageAnchor(Name, TextAnchor.MiddleCenter);			
		GC.TextActive(Name, true);
		GC.TextAlign( Name, TextAlignment.Center, TextAnchor.MiddleCenter);
		GC.SetTextColour(Name, new Color(0.95f, 0.81f, 0.18f, 1));
		GC.SetFont(Name, TempFont);
		GC.SetText(Name, "Back");
		GC.SetImageColour(Name, new Color(0.7f, 0.7f, 0.7f, 0.9f));
		GC.SetScale(Name, 0.5f, 0.5f);
		GC.SetTextOffset(Name, new Vector2(0.06f,0));
		GC.DoubleCollision(Name, true);
		
		Messenger<TouchInformation>.AddListener("TouchTap",new Callback<TouchInformation>(TouchTap));
		
	}
	
	void Stop () {
		// These names must match the ones passed to CreateNew in Start.
		GC.Exit("Achievements");
		GC.Exit("Leaderboards");
		GC.Exit("ggback");
		
		Destroy(gameObject);
	}
	
	void OnDisable() {
		Messenger<TouchInformation>.RemoveListener("TouchTap",new Callback<TouchInformation>(TouchTap));
	}
	
	private void TouchTap(TouchInformation TI) { 
		// The checks are separate ifs, so a tap inside overlapping areas triggers every matching
		// action.
		if (GC.CheckForTap("Achievements", (int)TI.Position.x, (int)TI.Position.y)) {
			GameCenterBinding.showAchievements();
		}
		
		if (GC.CheckForTap("Leaderboards", (int)TI.Position.x, (int)TI.Position.y)) {
			GameCenterBinding.showLeaderboardWithTimeScope(GameCenterLeaderboardTimeScope.Week);		
		}
		if (GC.CheckForTap("ggback", (int)TI.Position.x, (int)TI.Position.y)) {
			// SendMessageUpwards works because FEControl parents each screen under its own
			// transform.
			gameObject.SendMessageUpwards("ChangeScreen",FEControl.Screens.MainMenu);		
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
