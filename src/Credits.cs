/*
 * Shows the scrolling credits. Start loads the credits text from Resources and puts it into two
 * text elements, a white one and a black copy, then adds a Back bar that returns to the Options
 * screen. A vertical drag moves CurrentY within Min..Max, and Update writes CurrentY to both text
 * elements every frame, so the text follows the finger with no easing. Stop removes the two text
 * elements, sends the Back bar off and destroys this object.
 */
using UnityEngine;

public class Credits : MonoBehaviour {
	

	public Font MenuFont;
	public Font MenuFontX2;
	private GuiController GC;
	private FEControl FE;
	private TextAsset CreditsText;
	
	private Interface GCinterface;
	
	public float CurrentY;
	
	private Vector2 FirstTouch;
	public float Min;
	public float Max;
	
	// Use this for initialization
	void Start () {
		
		GameObject GCTemp = GameObject.FindWithTag("GuiController");
		GC = (GuiController)GCTemp.GetComponent(typeof(GuiController));
		
		GCTemp = GameObject.FindWithTag("FEControl");
		FE = (FEControl)GCTemp.GetComponent(typeof(FEControl));
		
		GCTemp = GameObject.FindWithTag("Interface");
		GCinterface = (Interface)GCTemp.GetComponent(typeof(Interface));
		
		string Name;
		float UseY = 0.1f;
		
		CurrentY = -0.5f;
		
		
		CreditsText = (TextAsset)Resources.Load("Text/EN/credits");
		
		Font TempFont;
		TempFont = MenuFont;
		Font TempFont2;
		TempFont2 = MenuFont;
		
		Max = 2.5f;
		Min = 0.3f;
		// Only iPad switches the credits text to the large font, and it assigns the same limits as
		// above. The Back label keeps MenuFont through TempFont2 on every resolution.
		if (GCinterface.ScreenResolution == Interface._ScreenResolution.iPad)
		{
			TempFont = MenuFontX2;
			Max = 2.5f;
			Min = 0.3f;
		}
		
		CurrentY = Min;
		
		Name = "CreditsList";
		GC.CreateNew(Name);
		GC.Activate(Name,true);
		GC.ImageActive(Name, false);
		GC.SetPosition(Name, new Vector3(0.1f, -2, 0));
		GC.TextActive(Name, true);
		GC.TextAlign( Name, TextAlignment.Left, TextAnchor.UpperCenter);
		GC.SetTextColour(Name, Color.white);
		GC.SetFont(Name, TempFont);
		GC.SetText(Name, CreditsText.text);
		
		Name = "CreditsListB";
		GC.CreateNew(Name);
		GC.Activate(Name,true);
		GC.ImageActive(Name, false);
		GC.SetPosition(Name, new Vector3(0.1f, -2, 0.1f));
		GC.TextActive(Name, true);
		GC.TextAlign( Name, TextAlignment.Left, TextAnchor.UpperCenter);
		GC.SetTextColour(Name, Color.black);
		GC.SetFont(Name, TempFont);
		GC.SetText(Name, CreditsText.text);
		
		
		
		UseY -=0.18f;
		Name = "crback";
		// This assignment replaces the value just computed, so Back rests at y -0.4. Its target x
		// of -0.54 and its text offset of 0.11 differ from the Back bars on the other menu
		// screens.
		UseY=-0.4f;
		GC.CreateNew(Name);
		GC.Activate(Name, true);
		GC.ImageActive(Name, true);
		GC.SetImage(Name, "BarLeft");
		GC.SetPosition(Name, new Vector3(-2, UseY, 0));
		GC.SetTarget(Name, new Vector3( -0.54f, UseY, 0));
		GC.SetImageAnchor(Name, TextAnchor.MiddleCenter);				
		GC.TextActive(Name, true);
		GC.TextAlign( Name, TextAlignment.Center, TextAnchor.MiddleCenter);
		GC.SetTextColour(Name, new Color(0.95f, 0.81f, 0.18f, 1));
		GC.SetFont(Name, TempFont2);
		GC.SetText(Name, "Back");
		GC.SetImageColour(Name, new Color(0.7f, 0.7f, 0.7f, 0.9f));
		GC.SetScale(Name, 0.5f, 0.5f);
		GC.SetTextOffset(Name, new Vector2(0.11f,0));
		GC.DoubleCollision(Name, true);
		
		Messenger<TouchInformation>.AddListener("TouchTap",new Callback<TouchInformation>(TouchTap));
		Messenger<TouchInformation>.AddListener("TouchHeld",new Callback<TouchInformation>(TouchHeld));
	}
	
	void Stop () {
		GC.Remove("CreditsList");
		GC.Remove("CreditsListB");
		GC.Exit("crback");
		Destroy(gameObject);
	}
	
	void OnDisable() {
		Messenger<TouchInformation>.RemoveListener("TouchTap",new Callback<TouchInformation>(TouchTap));
		Messenger<TouchInformation>.RemoveListener("TouchHeld",new Callback<TouchInformation>(TouchHeld));
	}
	
	private void TouchTap(TouchInformation TI) { 
		if (GC.CheckForTap("crback", (int)TI.Position.x, (int)TI.Position.y)) {
			gameObject.SendMessageUpwards("ChangeScreen",FEControl.Screens.Options);		
		}
		FirstTouch = TI.Position;
	}
	
	private void TouchHeld(TouchInformation TI) {
		Vector2 VectorPos = TI.Position-FirstTouch;
		// A 96 px drag on a 960 px tall screen moves the text by 0.1. FirstTouch is re-based, so
		// each held event adds only the new movement.
		CurrentY += VectorPos.y * ( 1/(float)Screen.height) * 1;
		CurrentY = Mathf.Clamp(CurrentY, Min, Max);
		FirstTouch = TI.Position;
	}
	
	// Update is called once per frame
	void Update () {
		GC.SetPosition("CreditsList", new Vector3(0, CurrentY, 1));
		// The black copy sits 0.005 right and 0.005 down, at a different z, giving the white text
		// a dark shadow.
		GC.SetPosition("CreditsListB", new Vector3(0.005f, CurrentY-0.005f, 0));
	}
}
