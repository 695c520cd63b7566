/*
 * Builds the main menu through the shared GuiController: a banner ad, a pair of lap-record labels,
 * five menu bars and a Game Center icon. Start finds GuiController, FEControl and Interface by
 * tag, picks fonts by resolution, creates each element by name, and registers for TouchTap last.
 * TouchTap sends ChangeScreen up the hierarchy for the first bar hit and returns. LapRecords and
 * GotoNextRecord step through the leaderboards using Interface.BestRecordNumberView. Stop removes
 * the banner and exits every named element before destroying the object.
 */
using UnityEngine;
using System.Collections;

public class MainMenu : MonoBehaviour {
	
	public Font MenuFont;
	public Font MenuFontX2;

	public Font TinyFont;
	public Font TinyFontX2;

	/// <summary>
	/// Colour of the "Best" label. "BestB" shows the same text in black and, in LapRecords, is
	/// offset 0.005 right and 0.005 down.
	/// </summary>
	public Color BestColor;
	
	private GuiController GC;
	private FEControl FE;
	
	private float MultiplayerY;
	private float MultiplayerX;
	
	private float UpgradesY;
	

	
	private bool GGIconDisplay;
		
	private Interface GCinterface;
	
	void Start()
	{
		// The banner's y is the screen height minus 50 scaled by density; for example, an
		// 800-pixel-high screen at density 1.5 puts it at 725.
		float displayScale = MobclixAndroid.getScreenDensity();
		MobclixAndroid.createBanner(MobclixAndroidAd.AD_BANNER,0,Screen.height-50*displayScale);
		
		GameObject GUICtr = GameObject.FindWithTag("GuiController");
		GC = (GuiController)GUICtr.GetComponent(typeof(GuiController));

		GUICtr = GameObject.FindWithTag("FEControl");
		FE = (FEControl)GUICtr.GetComponent(typeof(FEControl));
		 
		GUICtr = GameObject.FindGameObjectWithTag("Interface");
		GCinterface = (Interface)GUICtr.GetComponent(typeof(Interface));
		
		string trg;

		Font TFont = TinyFont;
		Font CFont = MenuFont;
		
		if(GCinterface.ScreenResolution == Interface._ScreenResolution.iPad 
		|| GCinterface.ScreenResolution == Interface._ScreenResolution.iPhone4)
		{
			CFont = MenuFontX2;
			TFont = TinyFontX2;
		}
		
		float yoffset = -0.45f;
		float xoffset = -0.49f;

		
		// Best and BestB start at y = -2 and get no target here; only LapRecords gives them a
		// target in view.
		trg = "Best";	
		GC.CreateNew(trg);
		GC.Activate(trg,true);
		GC.ImageActive(trg,false);
		GC.SetPosition(trg,new Vector3(xoffset,-2,0));
		GC.TextActive(trg,true);
		GC.TextAlign(trg,TextAlignment.Left,TextAnchor.LowerLeft);
		GC.SetTextColour(trg,BestColor);
		GC.SetFont(trg,TFont);
		GC.SetText(trg,"Best Laps :");
		GC.SetTextOffset(trg,new Vector2(0.0f,0.005f));
		
		trg = "BestB";	
		GC.CreateNew(trg);
		GC.Activate(trg,true);
		GC.ImageActive(trg,false);
		GC.SetPosition(trg,new Vector3(xoffset,-2,1));
		GC.TextActive(trg,true);
		GC.TextAlign(trg,TextAlignment.Left,TextAnchor.LowerLeft);
		GC.SetTextColour(trg,Color.black);
		GC.SetFont(trg,TFont);
		GC.SetText(trg,"Best Laps :");
		GC.SetTextOffset(trg,new Vector2(0.0f,0.005f));
		
		// Menu items
		yoffset = 0.13f;
		// Bars start at x = -2 and get xoffset as their target. Each step down lowers y by 0.12
		// (0.11 before Upgrades), moves x 0.02 left and shifts the text 0.02 right, giving a
		// slanted column: Race at (-0.24, 0.13), then Editor at (-0.26, 0.01).
		xoffset = -0.24f;
		float offsetXtext = 0.0f;
		
		
		
		trg ="Play";
		GC.CreateNew(trg);
		GC.Activate(trg,true);
		GC.ImageActive(trg,true);
		GC.SetImage(trg,"leftbar");
		GC.SetPosition(trg,new Vector3(-2,yoffset,0));
		GC.SetTarget(trg,new Vector3(xoffset,yoffset,0));
		GC.SetImageAnchor(trg,TextAnchor.MiddleCenter);
		GC.TextActive(trg,true);
		GC.TextAlign(trg,TextAlignment.Center,TextAnchor.MiddleCenter);
		GC.SetTextColour(trg,new Color(0.95f, 0.81f, 0.18f, 1.0f));
		GC.SetFont(trg,CFont);
		GC.SetText(trg,"Race");
		GC.SetImageColour(trg,new Color(0.7f, 0.7f, 0.7f, 0.9f));
		GC.SetScale(trg,0.5f, 0.5f);
		GC.SetTextOffset(trg,new Vector2(offsetXtext,0.005f));
		
		yoffset -= 0.12f; /// go down
		xoffset -=0.02f; // swing up
		offsetXtext +=0.02f;

		
		trg ="Editor";
		GC.CreateNew(trg);
		GC.Activate(trg,true);
		GC.ImageActive(trg,true);
		GC.SetImage(trg,"leftbar");
		GC.SetPosition(trg,new Vector3(-2,yoffset,0));
		GC.SetTarget(trg,new Vector3(xoffset,yoffset,0));
		GC.SetImageAnchor(trg,TextAnchor.MiddleCenter);
		GC.TextActive(trg,true);
		GC.TextAlign(trg,TextAlignment.Center,TextAnchor.MiddleCenter);
		GC.SetTextColour(trg,new Color(0.95f, 0.81f, 0.18f, 1.0f));
		GC.SetFont(trg,CFont);
		GC.SetText(trg,"Editor");
		GC.SetImageColour(trg,new Color(0.7f, 0.7f, 0.7f, 0.9f));
		GC.SetScale(trg,0.5f, 0.5f);
		GC.SetTextOffset(trg,new Vector2(offsetXtext,0.005f));
		
		yoffset -= 0.12f; /// go down
		xoffset -=0.02f; // swing up
		offsetXtext +=0.02f;
		
		trg ="Multi";
		GC.CreateNew(trg);
		GC.Activate(trg,true);
		GC.ImageActive(trg,true);
		GC.SetImage(trg,"leftbar");
		GC.SetPosition(trg,new Vector3(-2,yoffset,0));
		// Multi's target equals its start position, so it stays at x = -2 unless something else
		// moves it.
		GC.SetTarget(trg,new Vector3(-2,yoffset,0));
		GC.SetImageAnchor(trg,TextAnchor.MiddleCenter);
		GC.TextActive(trg,true);
		GC.TextAlign(trg,TextAlignment.Center,TextAnchor.MiddleCenter);
		GC.SetTextColour(trg,new Color(0.95f, 0.81f, 0.18f, 1.0f));
		GC.SetFont(trg,CFont);
		GC.SetText(trg,"Multiplayer");
		GC.SetImageColour(trg,new Color(0.7f, 0.7f, 0.7f, 0.9f));
		GC.SetScale(trg,0.5f, 0.5f);
		GC.SetTextOffset(trg,new Vector2(offsetXtext,0.005f));
		MultiplayerY = yoffset;
		MultiplayerX = xoffset;
		yoffset -= 0.11f; /// go down
		xoffset -=0.02f; // swing up
		offsetXtext +=0.02f;
		
		trg ="Upgrades";
		GC.CreateNew(trg);
		GC.Activate(trg,true);
		GC.ImageActive(trg,true);
		GC.SetImage(trg,"leftbar");
		GC.SetPosition(trg,new Vector3(-2,yoffset,0));
		GC.SetImageAnchor(trg,TextAnchor.MiddleCenter);
		GC.TextActive(trg,true);
		GC.TextAlign(trg,TextAlignment.Center,TextAnchor.MiddleCenter);
		GC.SetTextColour(trg,new Color(0.95f, 0.81f, 0.18f, 1.0f));
		GC.SetFont(trg,CFont);
		GC.SetText(trg,"Upgrades");
		GC.SetImageColour(trg,new Color(0.7f, 0.7f, 0.7f, 0.9f));
		GC.SetScale(trg,0.5f, 0.5f);
		GC.SetTextOffset(trg,new Vector2(offsetXtext,0.005f));
		UpgradesY = yoffset;
		// Stepping back up gives Options a target of (-0.28, -0.11), the row where Multi was
		// created.
		yoffset += 0.11f; // go up
		xoffset += 0.02f; // swing down
		
		trg ="Options";
		GC.CreateNew(trg);
		GC.Activate(trg,true);
		GC.ImageActive(trg,true);
		GC.SetImage(trg,"leftbar");
		GC.SetPosition(trg,new Vector3(-2,yoffset,0));
		GC.SetTarget(trg,new Vector3(xoffset,yoffset,0));
		GC.SetImageAnchor(trg,TextAnchor.MiddleCenter);
		GC.TextActive(trg,true);
		GC.TextAlign(trg,TextAlignment.Center,TextAnchor.MiddleCenter);
		GC.SetTextColour(trg,new Color(0.95f, 0.81f, 0.18f, 1.0f));
		GC.SetFont(trg,CFont);
		GC.SetText(trg,"Options");
		GC.SetImageColour(trg,new Color(0.7f, 0.7f, 0.7f, 0.9f));
		GC.SetScale(trg,0.5f, 0.5f);
		GC.SetTextOffset(trg,new Vector2(offsetXtext,0.005f));
		UpgradesY = yoffset;
		
		xoffset -=0.02f; // swing up
		offsetXtext +=0.02f;
		
		// Game Center
		
		trg ="GameCenter";
		GC.CreateNew(trg);
		GC.Activate(trg,true);
		GC.ImageActive(trg,true);
		GC.SetImage(trg,"gamecenter");
		// The icon gets no target here and keeps its start position at y = -2.
		GC.SetPosition(trg,new Vector3(0.4f,-2,0));
		GC.SetImageAnchor(trg,TextAnchor.MiddleCenter);
		GC.TextActive(trg,false);
		GC.SetImageColour(trg,Color.white);
		GC.SetScale(trg,1.00f, 1.0f);
		
		GGIconDisplay=false;

		Messenger<TouchInformation>.AddListener("TouchTap", TouchTap);

	}

	/// <summary>
	/// Loops forever: shows each leaderboard's record for 4 seconds, then moves it below the screen
	/// and steps to the next. Nothing starts this coroutine.
	/// </summary>
	IEnumerator LapRecords()
	{
		// The same anchor Start used for the Best labels.
		float yoffset = -0.45f;
		float xoffset = -0.49f;
		
		yield return new WaitForSeconds(1.0f);

		while(true)
		{
	
		// A leaderboard with no data skips the 4-second display, but the labels are still sent
		// down to y = -1.5 and the index still advances.
		if(GCinterface.AchievementInterface.HasLeaderboardData(GCinterface.BestRecordNumberView))
		{
		    string record = GCinterface.AchievementInterface.GetLapRecord(GCinterface.BestRecordNumberView);
		    
			GC.SetTarget("Best",new Vector3(xoffset,yoffset,1f));	
			GC.SetText("Best",record);
			GC.SetTarget("BestB",new Vector3(xoffset+0.005f,yoffset-0.005f,0));
			GC.SetText("BestB",record);
		
			yield return new WaitForSeconds(4.0f);
			}
		
			GC.SetTarget("Best",new Vector3(xoffset,-1.5f,1f));
			GC.SetTarget("BestB",new Vector3(xoffset,-1.5f,0));
			yield return new WaitForSeconds(0.1f);
			GotoNextRecord();
		}
		
		
	}
	
	/// <summary>
	/// Wraps to 1 rather than 0 once the index reaches GetLeaderboardCount; with 4 leaderboards the
	/// index runs 1, 2, 3, 1.
	/// </summary>
	void GotoNextRecord()
	{
				// go Next		
					GCinterface.BestRecordNumberView++;
					if(GCinterface.BestRecordNumberView >= GCinterface.AchievementInterface.GetLeaderboardCount())
					{
						GCinterface.BestRecordNumberView =1;
					}
		
		
	}
	void Stop()
	{	
		
		// Destroys the banner created in Start before exiting the elements; destroying the object
		// afterwards runs OnDisable, which removes the tap listener.
		MobclixAndroid.destroyBanner();
		StopCoroutine("LapRecords");
		GC.Exit("Play");
		GC.Exit("Editor");
		GC.Exit("Multi");
		GC.Exit("Upgrades");
		GC.Exit("Options");
		GC.Exit("GameCenter");
		GC.Exit("Best");
		GC.Exit("BestB");
		Destroy(gameObject);
	}

	void OnDisable()
	{
		Messenger<TouchInformation>.RemoveListener("TouchTap", TouchTap);
	}	
	
	/// <summary>
	/// Each match returns at once, so when hit areas overlap, the bar tested first in this order
	/// wins. A hit on "Logo" does nothing, and testing continues.
	/// </summary>
	void TouchTap(TouchInformation TI)
	{
		if(GC.CheckForTap("Play",(int)TI.Position.x,(int)TI.Position.y))
		{
			SendMessageUpwards("ChangeScreen",FEControl.Screens.SelectCar);	
			return;
		}
		
		if(GC.CheckForTap("Editor", (int)TI.Position.x,(int)TI.Position.y))
		{
			SendMessageUpwards("ChangeScreen",FEControl.Screens.EditorSelectTrack);	
			return;
		}
		
		if(GC.CheckForTap("Multi",(int)TI.Position.x,(int)TI.Position.y))
		{
			SendMessageUpwards("ChangeScreen",FEControl.Screens.Multiplayer);	
			return;
		}
		
		if(GC.CheckForTap("Logo",(int)TI.Position.x,(int)TI.Position.y))
		{
		}
		
		if(GC.CheckForTap("GameCenter",(int)TI.Position.x,(int)TI.Position.y))
		{
			SendMessageUpwards("ChangeScreen",FEControl.Screens.GameCenter);		
			return;
				
		}
		if(GC.CheckForTap("Options",(int)TI.Position.x,(int)TI.Position.y))
		{
			SendMessageUpwards("ChangeScreen",FEControl.Screens.Options);	
			return;
		}
		
		// The Upgrades bar leads to the Store screen.
		if(GC.CheckForTap("Upgrades",(int)TI.Position.x,(int)TI.Position.y))
		{
			SendMessageUpwards("ChangeScreen",FEControl.Screens.Store);		
			return;
		}	
	}

	
	// Update is called once per frame
	void Update () 
	{
	}
}
