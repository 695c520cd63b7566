/*
 * Runs the achievements screen. Start finds the shared GuiController, FEControl and Interface by
 * tag, builds a centred status banner and a Back bar, and subscribes to touch messages. A tap on
 * FEControl's "Logo" element opens the Game Center achievements view, and a tap on Back asks
 * FEControl to switch to the GameCenter screen. Drags move a horizontal target, WantX, and Update
 * eases CurrentX toward it while the icon row is active. The load callbacks update the banner, and
 * Stop sends the widgets off and destroys this object.
 */
using UnityEngine;
using System.Collections.Generic;

public class Achievements : MonoBehaviour {

	public Font MenuFont;
	public Font MenuFontX2;
	private GuiController GC;
	private FEControl FE;
	
	public AchievementsDisplay AchievementsDisplayPrefab;
	private GameObject ParentObject;
	public AchievementsDisplay[] AList;
	
	private float Min;
	private float Max;
	public float CurrentX;
	public float WantX;
	private bool IconsActive;
	
	private Vector2 FirstTouch;
	
	private Interface GCinterface;
	
	void Start () { 
		
		GameObject GCTemp = GameObject.FindWithTag("GuiController");
		GC = (GuiController)GCTemp.GetComponent(typeof(GuiController));
		
		GCTemp = GameObject.FindWithTag("FEControl");
		FE = (FEControl)GCTemp.GetComponent(typeof(FEControl));
		
		GCTemp = GameObject.FindWithTag("Interface");
		GCinterface = (Interface)GCTemp.GetComponent(typeof(Interface));
			
		string Name;
			
		Font TempFont;
		TempFont = MenuFont;
		if ((GCinterface.ScreenResolution == Interface._ScreenResolution.iPad)||(GCinterface.ScreenResolution == Interface._ScreenResolution.iPhone4)) {
			TempFont = MenuFontX2;
		}
			
		float UseY=0.2f;	
			
		// The banner's resting height is 0.2 - 0.18 = 0.02, just above centre, and it starts
		// off-screen at y -2.
		UseY -=0.18f;
		Name = "ALoading";
		GC.CreateNew(Name);
		GC.Activate(Name,true);
		GC.ImageActive(Name, true);
		GC.SetImage(Name, "BarLeft");
		GC.SetPosition(Name, new Vector3(0, -2, 0));
		GC.SetTarget(Name, new Vector3(0, UseY, 0));
		GC.SetImageAnchor(Name, TextAnchor.MiddleCenter);				
		GC.TextActive(Name, true);
		GC.TextAlign( Name, TextAlignment.Center, TextAnchor.MiddleCenter);
		GC.SetTextColour(Name, Color.white);
		GC.SetFont(Name, TempFont);
		GC.SetText(Name, "Contacting Game Center");
		GC.SetImageColour(Name, new Color(1,1,1,0.6f));
		GC.SetScale(Name, 1, 0.75f);
		
		
		UseY-=0.18f;
		Name = "acback";
		// This assignment replaces the value just computed, so the Back bar always sits at y -0.4;
		// it starts at x -2 and has x -0.45 as its target.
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
		
		IconsActive = false;
		
		// Inside the editor the screen does not wait for a load callback: it runs InitAchievements
		// at once and sends the banner back to y -2.
		if (Application.isEditor) {
			
			InitAchievements();	
			
			GC.SetTarget("ALoading", new Vector3(0, -2, 0));
				
		}
		
		Messenger<TouchInformation>.AddListener("TouchTap",new Callback<TouchInformation>(TouchTap));
		Messenger<TouchInformation>.AddListener("TouchHeld",new Callback<TouchInformation>(TouchHeld));
		Messenger<TouchInformation>.AddListener("TouchRelease",new Callback<TouchInformation>(TouchRelease));
		
	}
	
	void Stop () {
		GC.Exit("acback");
		GC.Exit("ALoading");
		if (ParentObject) {
			iTween.MoveTo(ParentObject, new Vector3(0, -1, 0), 1);
		}
		Destroy(gameObject);
	}
	
	void OnDisable() {
		
		Debug.Log("OnDisable Achieve");
		
		// Each call builds a new delegate for the same method on this instance; delegates with the
		// same target and method compare equal, so this matches the one added in Start.
		Messenger<TouchInformation>.RemoveListener("TouchTap",new Callback<TouchInformation>(TouchTap));
		Messenger<TouchInformation>.RemoveListener("TouchHeld",new Callback<TouchInformation>(TouchHeld));
		Messenger<TouchInformation>.RemoveListener("TouchRelease",new Callback<TouchInformation>(TouchRelease));
	}
	
	
	private void TouchTap(TouchInformation TI) { 
		if (GC.CheckForTap("Logo", (int)TI.Position.x, (int)TI.Position.y)) {
			Debug.Log("Achievements");
			GameCenterBinding.showAchievements();
		}
		
		if (GC.CheckForTap("acback", (int)TI.Position.x, (int)TI.Position.y)) {
			// SendMessageUpwards reaches FEControl.ChangeScreen because FEControl parents each
			// screen object under its own transform.
			gameObject.SendMessageUpwards("ChangeScreen",FEControl.Screens.GameCenter);		
		}
		FirstTouch = TI.Position;
	}
	
	private void TouchHeld(TouchInformation TI) {
		// The delta is measured from the last seen position, and FirstTouch is re-based
		// afterwards, so each event adds only new movement. A 64 px drag on a 640 px wide screen
		// adds 0.1 to WantX, and the clamp then keeps it within Min..Max.
		Vector2 VectorPos = TI.Position-FirstTouch;
		WantX += (VectorPos.x * (1/(float)Screen.width));
		WantX = Mathf.Clamp(WantX, Min, Max);
		FirstTouch = TI.Position;
	}
	
	private void TouchRelease(TouchInformation TI) {
			
	}
	
	// Update is called once per frame
	void Update () {	
		if (IconsActive) {
			// Each frame closes deltaTime*5 of the gap, about 0.083 at 60 fps.
			CurrentX = Mathf.Lerp(CurrentX, WantX,Time.deltaTime*5);
			// The row follows CurrentX only while it sits at y 0; once Stop tweens it toward y -1,
			// this no longer overrides that move.
			if (ParentObject.transform.position.y == 0) {
				ParentObject.transform.position = new Vector3(CurrentX,0,0);
			}
		}
	}
	
	private void InitAchievements() {
	}
		
	void achievementsLoaded( List<GameCenterAchievement> achievements )
	{
		
		Debug.Log("achievementsLoaded");
		Console.Out("achievementsLoaded");
		
		foreach(GameCenterAchievement achievement in achievements) {
			Console.Out("Update " + achievement.ToString());
		}
		
		InitAchievements();
		// On success the banner drops off-screen. On failure, below, it stays up showing Failed..
		GC.SetTarget("ALoading", new Vector3(0, -2, 0));
		GC.SetText("ALoading", "OK..");
		
	}
	
	void loadAchievementsFailed( string error )
	{
		Debug.Log("loadAchievementsFailed" + error);
		Console.Out("loadAchievementsFailed: " + error);
		GC.SetText("ALoading", "Failed..");
	}
	
 }
