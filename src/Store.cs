/*
 * Runs the store screen: it builds Name, Back and Info bars, asks the store interface for item
 * data, and maps taps on the icon objects to the StoreInfo screen. The horizontal scroll range and
 * page width are scaled by the interface's XRatio in Start. Update derives StoreIndex from
 * CurrentX, and TouchHeld and TouchRelease would move WantX within that range and snap it to a
 * page.
 */
using UnityEngine;



//This script controls the store screen which allows users to change and buy different items
//This is to beused in conjunction with prefabs such as StoreIcon which hold icons of the item
//This passes the data to the store info screen.
public class Store : MonoBehaviour 
{
	public Font MenuFont;
	public Font MenuFontX2;
	public Font SmallFont;
	public float CurrentX;
	public float WantX;
	public int StoreIndex;
	public bool EditorMode;
	GuiController GC;
	public int NumItems;
	public GameObject Slider;
	public GameObject[] Icons;
	float Min;
	float Max;
	/// <summary>
	/// Width of one store page in screen units before the XRatio scaling in Start.
	/// </summary>
	public float XModulo=300;
	Vector2 FirstTouch;
	Interface GCinterface;
	FEControl FE;
	Camera MainCamera;
	
	// Use this for initialization
	void Start () 
	{
		GameObject GO=GameObject.FindWithTag("GuiController");
		GC=(GuiController)GO.GetComponent(typeof(GuiController));
		GameObject CI=GameObject.FindWithTag("Interface");
		GCinterface=(Interface)CI.GetComponent(typeof(Interface));
		GameObject FEGO=GameObject.FindWithTag("FEControl");
		FE=(FEControl)FEGO.GetComponent(typeof(FEControl));
		
		GameObject MC=GameObject.FindWithTag("GuiCamera");
		MainCamera=(Camera)MC.GetComponent(typeof(Camera));
		
		Font F=MenuFont;
		Font NameFont=SmallFont;
		if(GCinterface.ScreenResolution==Interface._ScreenResolution.iPad ||
				  GCinterface.ScreenResolution==Interface._ScreenResolution.iPhone4)
		{
			F=MenuFontX2;
			NameFont=MenuFont;
		}
		
		// At XRatio 1, WantX is clamped to the range -300 to 0, which is two pages of 300 each.
		Max=0;
		Min=-300;
		
		XModulo*=GCinterface.XRatio;
		Max*=GCinterface.XRatio;
		Min*=GCinterface.XRatio;
		
		
		//***************************************
		GCinterface.StoreInterface.RequestData("com.renlezo.trackpack1");
		GCinterface.StoreInterface.RequestData("com.renlezo.worldcircuits1");
		
		string G;
		float YPos=0.1f;
		
		//***************************************
			G=("Name");
			GC.CreateNew(G);
			GC.Activate(G,true);
			GC.ImageActive(G,true);
			GC.SetImage(G,"BarLeft");
			GC.SetPosition(G,new Vector3(0,-2,0));
			GC.SetTarget(G,new Vector3(0,-2.4f,0));
			GC.SetImageAnchor(G,TextAnchor.MiddleCenter);
	   		GC.TextActive(G,true);
			GC.TextAlign(G,TextAlignment.Center,TextAnchor.MiddleCenter);
			GC.SetTextColour(G,Color.white);
			GC.SetFont(G,NameFont);
			GC.SetText(G,"...");
			GC.SetImageColour(G,new Color(0.1f,0.1f,0.1f,0.6f));
			GC.SetScale(G,0.75f,0.75f);
		
		
		//***************************************
			G=("stback");
			YPos=-0.4f;
			GC.CreateNew(G);
			GC.Activate(G,true);
			GC.ImageActive(G,true);
			GC.SetImage(G,"BarLeft");
			GC.SetPosition(G,new Vector3(-2,YPos,0));
			GC.SetTarget(G,new Vector3(-0.45f,YPos,0));
			GC.SetImageAnchor(G,TextAnchor.MiddleCenter);
	   		GC.TextActive(G,true);
			GC.TextAlign(G,TextAlignment.Center,TextAnchor.MiddleCenter);
			GC.SetTextColour(G,new Color(0.95f,0.81f,0.18f,1));
			GC.SetFont(G,F);
			GC.SetText(G,"Back");
			GC.SetImageColour(G,new Color(0.7f,0.7f,0.7f,0.9f));
			GC.SetScale(G,0.5f,0.5f);
			GC.SetTextOffset(G,new Vector2(0.06f,0));
			GC.DoubleCollision(G,true);
		
		
		//***************************************
			G=("info");
			GC.CreateNew(G);
			GC.Activate(G,true);
			GC.ImageActive(G,true);
			GC.SetImage(G,"BarRight");
			GC.SetPosition(G,new Vector3(2,YPos,0));
			GC.SetTarget(G,new Vector3(2.45f,YPos,0));
			GC.SetImageAnchor(G,TextAnchor.MiddleCenter);
	   		GC.TextActive(G,true);
			GC.TextAlign(G,TextAlignment.Center,TextAnchor.MiddleCenter);
			GC.SetTextColour(G,new Color(0.95f,0.81f,0.18f,1));
			GC.SetFont(G,F);
			GC.SetText(G,"Info");
			GC.SetImageColour(G,new Color(0.7f,0.7f,0.7f,0.9f));
			GC.SetScale(G,0.5f,0.5f);
			GC.SetTextOffset(G,new Vector2(-0.06f,0));
			GC.DoubleCollision(G,true);  
		
		
		
		Messenger<TouchInformation>.AddListener("TouchTap", new Callback<TouchInformation>(TouchTap));
	}
	
	void Stop()
	{
		GC.Exit("Name");
		GC.Exit("stback");
		GC.Exit("info");
		Destroy(gameObject);
	}
	
	void OnDisable() 
	{
		Messenger<TouchInformation>.RemoveListener("TouchTap", new Callback<TouchInformation>(TouchTap));
	}
	
	
	void TouchTap(TouchInformation TI)
	{
		if (GC.CheckForTap("stback",(int)TI.Position.x,(int)TI.Position.y))
		{
			gameObject.SendMessageUpwards("ChangeScreen",FEControl.Screens.MainMenu);
		}
		
		// ThisIndex follows the position in the Icons array, so that position is what StoreInfo
		// receives; if several icons are hit, the last one wins.
		int ThisIndex=0;
		foreach (GameObject G in Icons)
		{
			if (CheckHit(TI,MainCamera,G))
			{
				FE.StoreViewIndex=ThisIndex;
				gameObject.SendMessageUpwards("ChangeScreen",FEControl.Screens.StoreInfo);
			}
			ThisIndex++;
		}
		
		FirstTouch=TI.Position;
	}
	
	void TouchHeld(TouchInformation TI)
	{
		Vector2 CurrentPos=TI.Position;
		Vector2 Dist=(CurrentPos-FirstTouch);
		WantX+=Dist.x;
		WantX=Mathf.Clamp(WantX,Min,Max);
		FirstTouch=CurrentPos;
	}
	
	/// <summary>
	/// Snaps WantX to the start of the current page, for example StoreIndex 1 with XModulo 300
	/// gives -300.
	/// </summary>
	void TouchRelease(TouchInformation TI)
	{
		WantX=-(StoreIndex*XModulo);
	}
	
	void Update () 
	{		
		// Measures from half a page so the index changes at the page midpoint: CurrentX 0 gives
		// 150/300 = 0, and CurrentX -300 gives 450/300 = 1.
		float DistFromZero=Mathf.Abs(CurrentX-XModulo/2);
		StoreIndex=(int)(DistFromZero/XModulo);
	}
	
	bool CheckHit(TouchInformation TI,Camera cam,GameObject Sprite)
	{
		Bounds BB=Sprite.renderer.bounds;
		
		Vector3 bsmin = BB.min;
		Vector3 bsmax = BB.max;
		float x=TI.Position.x;
		float y=TI.Position.y;
		// Converts the touch through the GUI camera and tests it only against the x and y extents
		// of the sprite's renderer bounds, ignoring depth.
		Vector3 worldpos=cam.ScreenToWorldPoint(new Vector3( x,y,0));
		x=worldpos.x;
		y=worldpos.y;
		if ( x<bsmin.x ) return false; if ( x>bsmax.x ) return false;
		if ( y<bsmin.y ) return false; if ( y>bsmax.y ) return false;
		return true;
	}
}
