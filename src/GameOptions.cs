/*
 * Builds an options screen of four setting bars and a Back button through the shared
 * GuiController, then cycles a setting each time its bar is tapped. Start finds the GuiController
 * and Interface components by tag and picks fonts by screen resolution. It then creates each bar
 * by name and calls the matching Set method to fill in its label. TouchTap is registered at the
 * end of Start and removed in OnDisable. It tests the tap against each bar name, advances the
 * value held on Interface, and calls the same Set method, which both relabels the bar and writes
 * the value to PlayerPrefs. Stop exits every bar by name and destroys the object.
 */
using UnityEngine;

public class GameOptions:MonoBehaviour 
{	
	/// <summary>
	/// Default label font; on iPad and iPhone4 resolutions MenuFontX2 takes its place.
	/// </summary>
	public Font MenuFont;
	public Font MenuFontX2;
	
	public Font WWWFont;
	
	private GuiController GC;	
	private Interface GCinterface;
	
	void Start () 
	{
			// The tag lookups run before any bar is built; if no object carries a tag, FindWithTag
			// returns null and the GetComponent call throws, ending Start there.
			GameObject GUICtr = GameObject.FindWithTag("GuiController");
			GC = (GuiController)GUICtr.GetComponent(typeof(GuiController));

			 GUICtr = GameObject.FindGameObjectWithTag("Interface");
			GCinterface = (Interface)GUICtr.GetComponent(typeof(Interface));
		
		Font CFont = MenuFont;
		Font WFont = WWWFont;

		// Only these two high-resolution modes switch to the double-size font; every other
		// resolution keeps MenuFont.
		if(GCinterface.ScreenResolution == Interface._ScreenResolution.iPad 
		|| GCinterface.ScreenResolution == Interface._ScreenResolution.iPhone4)
		{
			CFont = MenuFontX2;
			WFont = MenuFont;
		}
		
		// yoffset is the target height of the next bar. Each bar starts at y = -2 and is given a
		// target at yoffset, so starting at 0.21 and stepping down by 0.15 puts the targets at
		// 0.21, 0.06, -0.09 and -0.24.
		float yoffset =0.21f; 
		
		string Trg;	
		
		Trg = "Diff";
		GC.CreateNew(Trg);
		GC.Activate(Trg,true);
		GC.ImageActive(Trg,true);
		GC.SetImage(Trg,"BarRight");
		GC.SetPosition(Trg,new Vector3(0,-2,0));
		GC.SetTarget(Trg,new Vector3(0,yoffset,0));
		GC.SetImageAnchor(Trg,TextAnchor.MiddleCenter);
		GC.TextActive(Trg,true);
		GC.TextAlign(Trg,TextAlignment.Center,TextAnchor.MiddleCenter);
		GC.SetTextColour(Trg,new Color(0.95f, 0.81f, 0.18f, 1.0f));
		GC.SetFont(Trg,CFont);
		GC.SetImageColour(Trg,new Color(0.7f, 0.7f, 0.7f, 0.9f));
		GC.SetScale(Trg,0.9f, 0.75f);
		// SetDiff has to come after CreateNew for "Diff" because it sets text on that named bar;
		// it also saves the current value to PlayerPrefs.
		SetDiff();
		
		yoffset -= 0.15f; 
		
		Trg = "Laps";
		GC.CreateNew(Trg);
		GC.Activate(Trg,true);
		GC.ImageActive(Trg,true);
		GC.SetImage(Trg,"BarRight");
		GC.SetPosition(Trg,new Vector3(0,-2,0));
		GC.SetTarget(Trg,new Vector3(0,yoffset,0));
		GC.SetImageAnchor(Trg,TextAnchor.MiddleCenter);
		GC.TextActive(Trg,true);
		GC.TextAlign(Trg,TextAlignment.Center,TextAnchor.MiddleCenter);
		GC.SetTextColour(Trg,new Color(0.95f, 0.81f, 0.18f, 1.0f));
		GC.SetFont(Trg,CFont);
		GC.SetImageColour(Trg,new Color(0.7f, 0.7f, 0.7f, 0.9f));
		GC.SetScale(Trg,0.9f, 0.75f);
		SetLaps();
		yoffset -= 0.15f; 
		
		Trg = "Control";
		GC.CreateNew(Trg);
		GC.Activate(Trg,true);
		GC.ImageActive(Trg,true);
		GC.SetImage(Trg,"BarRight");
		GC.SetPosition(Trg,new Vector3(0,-2,0));
		GC.SetTarget(Trg,new Vector3(0,yoffset,0));
		GC.SetImageAnchor(Trg,TextAnchor.MiddleCenter);
		GC.TextActive(Trg,true);
		GC.TextAlign(Trg,TextAlignment.Center,TextAnchor.MiddleCenter);
		GC.SetTextColour(Trg,new Color(0.95f, 0.81f, 0.18f, 1.0f));
		GC.SetFont(Trg,CFont);
		GC.SetImageColour(Trg,new Color(0.7f, 0.7f, 0.7f, 0.9f));
		GC.SetScale(Trg,0.9f, 0.75f);
		SetControlType();
		yoffset -= 0.15f; 
		
		Trg = "machine";
		GC.CreateNew(Trg);
		GC.Activate(Trg,true);
		GC.ImageActive(Trg,true);
		GC.SetImage(Trg,"BarRight");
		GC.SetPosition(Trg,new Vector3(0,-2,0));
		GC.SetTarget(Trg,new Vector3(0,yoffset,0));
		GC.SetImageAnchor(Trg,TextAnchor.MiddleCenter);
		GC.TextActive(Trg,true);
		GC.TextAlign(Trg,TextAlignment.Center,TextAnchor.MiddleCenter);
		GC.SetTextColour(Trg,new Color(0.95f, 0.81f, 0.18f, 1.0f));
		GC.SetFont(Trg,CFont);
		GC.SetImageColour(Trg,new Color(0.7f, 0.7f, 0.7f, 0.9f));
		GC.SetScale(Trg,0.9f, 0.75f);
		SetMachineType();
		yoffset -= 0.15f; 
		
		Trg = "goback";
		// Back does not use the running offset: it sits at a fixed y of -0.4 and enters sideways,
		// from x = -2 toward x = -0.45, instead of from below.
		yoffset = -0.4f;
		GC.CreateNew(Trg);
		GC.Activate(Trg,true);
		GC.ImageActive(Trg,true);
		GC.SetImage(Trg,"BarLeft");
		GC.SetPosition(Trg,new Vector3(-2,yoffset,0));
		GC.SetTarget(Trg,new Vector3(-0.45f,yoffset,0));
		GC.SetImageAnchor(Trg,TextAnchor.MiddleCenter);
		GC.TextActive(Trg,true);
		GC.TextAlign(Trg,TextAlignment.Center,TextAnchor.MiddleCenter);
		GC.SetTextColour(Trg,new Color(0.95f, 0.81f, 0.18f, 1.0f));
		GC.SetFont(Trg,CFont);
		GC.SetText(Trg,"Back");
		GC.SetImageColour(Trg,new Color(0.7f, 0.7f, 0.7f, 0.9f));
		GC.SetScale(Trg,0.5f,0.5f );
		GC.SetTextOffset(Trg,new Vector2(0.06f,0.0f ));
		GC.DoubleCollision(Trg,true);
	
		// Registered last, so a tap can only arrive once every bar named in TouchTap exists.
		Messenger<TouchInformation>.AddListener("TouchTap", TouchTap);
	
	}
	
	/// <summary>
	/// The names passed to Exit must match those created in Start. Destroying the object then runs
	/// OnDisable, which removes the tap listener.
	/// </summary>
	void Stop()
	{
		GC.Exit("Control");		
		GC.Exit("goback");
		GC.Exit("Diff");
		GC.Exit("Laps");
		GC.Exit("machine");
		Destroy(gameObject);
	}

	void OnDisable()
	{
		Messenger<TouchInformation>.RemoveListener("TouchTap", TouchTap);
	}	
	
	/// <summary>
	/// Each bar is tested separately against the tap position truncated to integers, with no early
	/// return, so one tap acts on every bar whose hit area contains it.
	/// </summary>
	void TouchTap(TouchInformation TI)
	{
		if( GC.CheckForTap("machine",(int)TI.Position.x,(int)TI.Position.y))
		{
			// Flips the flag, and SetMachineType then relabels the bar and saves the new value.
			if(GCinterface.SlowMachine)
			{
				GCinterface.SlowMachine = false;
			}
			else
			{
				GCinterface.SlowMachine = true;
			}
			
			SetMachineType();
		}
		
		if( GC.CheckForTap("goback",(int)TI.Position.x,(int)TI.Position.y))
		{
				// Back sends ChangeScreen up the hierarchy with the Options screen value.
				SendMessageUpwards("ChangeScreen",FEControl.Screens.Options);	

		}
		if( GC.CheckForTap("Diff",(int)TI.Position.x,(int)TI.Position.y))
		{
			// Difficulty cycles 0, 1, 2, 0: when it reaches 3 it is reset to 0 before SetDiff
			// reads it.
			GCinterface.Difficulty++;
			if(GCinterface.Difficulty > 2)
			{
				GCinterface.Difficulty = 0;
			}
			
			SetDiff();
			GCinterface.AudioControl.PlayBeep5();
	
		}
		if( GC.CheckForTap("Laps",(int)TI.Position.x,(int)TI.Position.y))
		{
			// Laps holds an index, not a lap count. It cycles 0 to 4 and wraps to 0 after 4, and
			// SetLaps maps it to 5, 10, 25, 50 or 100 laps.
			GCinterface.Laps++;
			if(GCinterface.Laps > 4)
			{
				GCinterface.Laps = 0;
			}
			
			SetLaps();
			GCinterface.AudioControl.PlayBeep5();
	
		}
		
		if( GC.CheckForTap("Control",(int)TI.Position.x,(int)TI.Position.y))
		{
			// ControlMode is a static member of Interface, whereas Difficulty and Laps live on the
			// instance found in Start.
			Interface.ControlMode++;
			if(Interface.ControlMode >2 )
			{
				Interface.ControlMode = 0;
			}
			
			SetControlType();
			
			GCinterface.AudioControl.PlayBeep5();
	
		}
	}

	
	// Update is called once per frame
	void Update () 
	{
	}
	
	/// <summary>
	/// Maps Difficulty 0, 1 and 2 to Easy, Medium and Hard. Any other value leaves the text
	/// unchanged but is still saved under the key Difficulty.
	/// </summary>
	void SetDiff()
	{
					switch(GCinterface.Difficulty)
					{
					case 0 : 
						GC.SetText("Diff","Difficulty : Easy");
						break;
						
					case 1:
						GC.SetText("Diff","Difficulty : Medium");
						break;
						
					case 2 : 						
						GC.SetText("Diff","Difficulty : Hard");
						break;
					}
			
				PlayerPrefs.SetInt("Difficulty",GCinterface.Difficulty);
			
			
		
	}
	
	/// <summary>
	/// Maps the index to the count shown: for example Laps = 2 shows "Laps : 25", but PlayerPrefs
	/// stores the index 2, not 25.
	/// </summary>
	void SetLaps()
	{
					switch(GCinterface.Laps)
					{
					case 0 : 
						GC.SetText("Laps","Laps : 5");
						break;
						
					case 1:
						GC.SetText("Laps","Laps : 10");
						break;
						
					case 2 : 						
						GC.SetText("Laps","Laps : 25");
						break;
						
					case 3 : 
						GC.SetText("Laps","Laps : 50");
						break;
						
					case 4:
						GC.SetText("Laps","Laps : 100");
						break;
				
					}
			
				PlayerPrefs.SetInt("Laps",GCinterface.Laps);
			
			
			
	}
	
		/// <summary>
		/// Saves to GMControl only inside a matched case, so a mode outside 0 to 2 is neither
		/// relabelled nor saved.
		/// </summary>
		void SetControlType()
		{
					switch(Interface.ControlMode)
					{
					case 0 : 
						GC.SetText("Control","Control: Tap");
						PlayerPrefs.SetInt("GMControl",0);
						break;
						
					case 1:
						GC.SetText("Control","Control: Slide");
						PlayerPrefs.SetInt("GMControl",1);
						break;
						
					case 2 : 						
						GC.SetText("Control","Control: Pull Slide");
						PlayerPrefs.SetInt("GMControl",2);
						break;
						
					}
		
		}
		
		/// <summary>
		/// The saved value is the inverse of the flag: SlowMachine true saves 0 (Low), and false
		/// saves 1 (High).
		/// </summary>
		void SetMachineType()
		{
         	if( GCinterface.SlowMachine )
			{
				GC.SetText("machine","Quality: Low");
			   PlayerPrefs.SetInt("Quality",0);
			}
			else
			{
				GC.SetText("machine","Quality: High");
				PlayerPrefs.SetInt("Quality",1);
			}
		}
}
