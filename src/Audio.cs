/*
 * Shows the audio options: two bars that display and change the music and effects volumes, plus a
 * Back bar that returns to the Options screen. Start finds GuiController and Interface by tag,
 * creates the bars, and fills their labels through SetMusic and SetEffects, which also store the
 * current values in PlayerPrefs. Each tap on a volume bar raises that volume in Interface by 0.1
 * and wraps back to zero past full. A single tap therefore changes the live setting, relabels the
 * bar and saves the value.
 */
using UnityEngine;

public class Audio : MonoBehaviour {
	
	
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
		// The iPad and iPhone4 resolutions get the double-size font; every other resolution keeps
		// MenuFont.
		if ((GCinterface.ScreenResolution == Interface._ScreenResolution.iPad)||(GCinterface.ScreenResolution == Interface._ScreenResolution.iPhone4)) {
			TempFont = MenuFontX2;
		}
		
		string Name;
		float UseY = 0.1f;
		
		Name = "Music";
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
		GC.SetImageColour(Name, new Color(0.7f, 0.7f, 0.7f, 0.9f));
		GC.SetScale(Name, 0.9f, 0.75f);		
		SetMusic("Music");
		
		// The Effects bar rests 0.15 below Music, at y -0.05.
		UseY -=0.15f;
		Name = "Effects";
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
		GC.SetImageColour(Name, new Color(0.7f, 0.7f, 0.7f, 0.9f));
		GC.SetScale(Name, 0.9f, 0.75f);	
		SetEffects("Effects");
		
		UseY-=0.15f;
		Name = "opback";
		// This assignment replaces the value just computed, so Back always rests at y -0.4.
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
		GC.Exit("Music");
		GC.Exit("Effects");
		GC.Exit("opback");
		
		Destroy(gameObject);
	}
	
	void OnDisable() {
		Messenger<TouchInformation>.RemoveListener("TouchTap",new Callback<TouchInformation>(TouchTap));
	}
	
	private void TouchTap(TouchInformation TI) { 
		if (GC.CheckForTap("opback", (int)TI.Position.x, (int)TI.Position.y)) {
			gameObject.SendMessageUpwards("ChangeScreen",FEControl.Screens.Options);		
		}
		
		if (GC.CheckForTap("Music", (int)TI.Position.x, (int)TI.Position.y)) {
			// Steps of 0.1 build up float error, so the wrap test uses 1.05 rather than 1. A value
			// near 1.0 still shows as 100%, and the next tap gives about 1.1, which wraps to 0.
			GCinterface.MusicVolume+=0.1f;
			if (GCinterface.MusicVolume > 1.05f) { GCinterface.MusicVolume = 0;}
			SetMusic("Music");
			// The label and PlayerPrefs are updated before Interface's audio controller is asked
			// to apply the new music volume.
			GCinterface.AudioControl.SetMusicVolume();
		}
		
		if (GC.CheckForTap("Effects", (int)TI.Position.x, (int)TI.Position.y)) {
			GCinterface.EffectsVolume+=0.1f;
			if (GCinterface.EffectsVolume > 1.05f) { GCinterface.EffectsVolume = 0;}
			GCinterface.AudioControl.PlayBeep5();
			SetEffects("Effects");
		}	
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	/// <summary>
	/// Maps Difficulty 0, 1 and 2 to a label on the "Diff" element. Any other value leaves the
	/// label as it was but is still saved under the Difficulty key.
	/// </summary>
	private void SetDiff() {
		switch (GCinterface.Difficulty) {
			case 0:
					GC.SetText("Diff", "Difficulty : Easy");
				break;
			case 1:
					GC.SetText("Diff", "Difficulty : Medium");
				break;
			case 2:
					GC.SetText("Diff", "Difficulty : Hard");
				break;
		}
		PlayerPrefs.SetInt("Difficulty",GCinterface.Difficulty);
	}
	
	private void SetMusic(string n) {
		// The {0:0} format rounds to a whole percentage, so a product such as 30.000002 shows as
		// 30%.
		float TempF = GCinterface.MusicVolume * 100;
		GC.SetText(n, string.Format("Music {0:0}% ",TempF));
		PlayerPrefs.SetFloat("Music",GCinterface.MusicVolume);
	}
	
	private void SetEffects(string n) {
		float TempF = GCinterface.EffectsVolume * 100;
		GC.SetText(n, string.Format("Effects {0:0}% ",TempF));
		PlayerPrefs.SetFloat("Effects",GCinterface.EffectsVolume);
	}
}
