/*
 * Turns touches on an on-screen throttle into a value from 0 to 1 and shows it as a percentage and
 * a bar meter. After "Go" is broadcast, it also passes the value to the player's car each frame.
 * Touch events from Messenger claim the control for one finger. In dial mode (ControlMode 0),
 * holding the dial ramps the throttle up and letting go ramps it down. In the analog modes, the
 * thumb's place on a slider sets a target that the throttle eases toward; mode 1 measures from the
 * bottom and mode 2 from the top.
 */
using UnityEngine;

// This class handles the throttle Gui Control
public class GuiThrottleControl : MonoBehaviour
 
{
	
	// Stuff for touch manager
	public Camera GuiCamera;
	public GameObject Dial;
	public Transform  Needle;
	public float	  NeedleMin	= -248.0f;
	public float 	  NeedleMax	=   55.0f;
	public float	  Throttle	=	0.0f;
	public float	  ThrottleInc   = 0.25f;
	public float	  ThrottleDec   = 0.5f;
	
	public GameObject AnalogBackGround;
	public GameObject AnalogThumb;
	
	public float OffsetY		  =  0.0f;
	public float ThumbOffsetY;
	public float AnalogMinY	  =  0.0f;
	public float AnalogMaxY	  =  0.0f;
	public float AnalogThrottle =  0.0f;
	
	
	public Interface GCinterface;
	
	public PackedSprite[] SpeedBars;
	public GUIText SpeedText;
	public GUIText SpeedText2;
	
	public GameObject SpeedGO;

	GuiController GC;
	GameController GM;
	
	Transform thisTransform;
	
	bool  Held;
	bool  GameRunning;
	bool  ReadThrottle;	
	/// <summary>
	/// The touch number that owns the control, or -1 when none does; other fingers are ignored
	/// until it is released.
	/// </summary>
	int   FingerID;	
	
	// Use this for initialization
	void Start () 
	{
		GameObject GO = GameObject.FindWithTag ("GameController");
		GM = (GameController)GO.GetComponent(typeof(GameController));
		
		GO = GameObject.FindWithTag ("GuiController");
		GC = (GuiController)GO.GetComponent(typeof(GuiController));
		
		GO = GameObject.FindWithTag ("Interface");
		GCinterface = (Interface)GO.GetComponent(typeof(Interface));
		
		Vector3 ScreenScale = SpeedGO.transform.localScale;
		ScreenScale.x*=GCinterface.XRatio;
		ScreenScale.y*=GCinterface.YRatio;
		SpeedGO.transform.localScale = ScreenScale;
		
		Vector3 posg = SpeedGO.transform.localPosition;
		posg.x*=GCinterface.XRatio;
		posg.y*=GCinterface.YRatio;
		SpeedGO.transform.localPosition =  posg;
		
		SpeedText.transform.localPosition = new Vector3(0.865f,0.84f,0.0f);
		
		// These are starting values only; UpdateThumb recomputes AnalogMinY and AnalogMaxY from
		// the sprite bounds on every call.
		ThumbOffsetY = -30.0f;
		AnalogMinY	  =-136.0f;
		AnalogMaxY	  =  17.0f;
		SpeedText2.active = false;

		// If in analog mode, hide the first dial.
		if( Interface.ControlMode>=1 )
		{
			PackedSprite ps = Dial.GetComponent<PackedSprite>();
			ps.Hide(true);
		}
		else
		{
			// In dial mode, hide the analog stick.
			PackedSprite ps2 = AnalogBackGround.GetComponent<PackedSprite>();
			ps2.Hide(true);
			ps2 = AnalogThumb.GetComponent<PackedSprite>();
			ps2.Hide(true);	
		}
		
		Messenger<TouchInformation>.AddListener("TouchTap",new Callback<TouchInformation>(TouchTap));
		Messenger<TouchInformation>.AddListener("TouchHeld",new Callback<TouchInformation>(TouchHeld));
		Messenger<TouchInformation>.AddListener("TouchRelease",new Callback<TouchInformation>(TouchRelease));
		
		Messenger.AddListener("Go", new Callback(Go));
		
		thisTransform = transform;
		
		Held = false;
		FingerID = -1;
		
		for( int count=0;count< SpeedBars.Length; count++)
		{
			SpeedBars[count].SetColor(Color.white);
		}
	
	}
	
	void OnDisable()
	{
		Messenger<TouchInformation>.RemoveListener("TouchTap",new Callback<TouchInformation>(TouchTap));
		Messenger<TouchInformation>.RemoveListener("TouchHeld",new Callback<TouchInformation>(TouchHeld));
		Messenger<TouchInformation>.RemoveListener("TouchRelease",new Callback<TouchInformation>(TouchRelease));
		
		Messenger.RemoveListener("Go", new Callback(Go));	
	}
	
	void Go()
	{
		// Check Throttle is low
		if( Throttle>0.95f )
		{
			// Above 0.95, the throttle is cut to a fifth with heavy smoke, e.g. 1.0 becomes 0.2.
			// From above 0.75 up to 0.95 it is kept but smoke is emitted. Otherwise it drops to
			// 60%, e.g. 0.5 becomes 0.3.
			Throttle *= 0.2f;
			GM.MyCar.EmitSmoke( 500, 1.0f);
		}
		else if( Throttle> 0.75f )
		{
			GM.MyCar.EmitSmoke( 300,1.5f);
		}
		else
		{
			Throttle *= 0.6f;
		}
		GameRunning = true;
	}
	
	
	void TouchTap( TouchInformation TI)
	{
		if( Interface.ControlMode==0)
		{
			if( CheckHit(TI, GuiCamera, Dial ) )
			{
				Held = true;
				FingerID = TI.TouchNumber;
			}
		}
		else if( CheckThrottleHit(TI, GuiCamera, AnalogBackGround, AnalogThumb ) )
		{
			Held = true;
			FingerID = TI.TouchNumber;
			CheckAnalog(TI);	
		}		
	}
	
	void TouchHeld( TouchInformation TI)
	{
		if( Interface.ControlMode==0)
		{
			if( FingerID==TI.TouchNumber )
			{
				
				// The owning finger keeps ownership when it slides off the dial; Held is false
				// until the finger slides back on.
				if( CheckHit(TI, GuiCamera, Dial ) )
				{
					Held = true;	
				}
				else
				{
					Held = false;
				}
			}	
		}
		else
		{
			if( FingerID==TI.TouchNumber )
			{
				CheckAnalog(TI);
			}
		}
	}
	
	void TouchRelease( TouchInformation TI)
	{
		if( Interface.ControlMode==0)
		{
			if( FingerID==TI.TouchNumber )
			{
				Held = false;
				FingerID = -1;
			}
		}
		else
		{
			if( FingerID==TI.TouchNumber )
			{
				Held = false;
				FingerID = -1;
			}
		}
	}
	
	void CheckAnalog( TouchInformation TI)
	{
		if( CheckThrottleHit(TI, GuiCamera, AnalogBackGround, AnalogThumb ) )
		{
			UpdateThumb(OffsetY);	
		}
		else
		{
			// A touch outside the slider's area resets OffsetY, which sends the thumb to its
			// zero-throttle end.
			OffsetY = 0.0f;
			UpdateThumb(OffsetY);	
		}
		

	}
	
	void UpdateThumb( float Off)
	{
		Bounds Back = AnalogBackGround.renderer.bounds;
		Bounds Thumb = AnalogThumb.renderer.bounds;
		
		// The usable range leaves a margin of 2% of the background height plus half the thumb at
		// each end. Example: a background spanning y 0 to 100 and a thumb 20 high give min 12 and
		// max 88. In mode 1, an offset of 50 puts the thumb at 60, so the throttle is (60-12)/76 ≈
		// 0.63. An offset of 0 clamps to the zero end in both modes.
		AnalogMinY = Back.min.y+Back.size.y*0.02f+(Thumb.size.y*0.5f);
		AnalogMaxY = Back.max.y-Back.size.y*0.02f-(Thumb.size.y*0.5f);

		ThumbOffsetY = 0.0f;
		
		if( Interface.ControlMode==1 )
		{
			Vector3 np = AnalogThumb.transform.localPosition;
			float val = Off+Back.min.y+(Thumb.size.y*0.5f);
			val = Mathf.Clamp(val, AnalogMinY,AnalogMaxY);
			np.y = val;
			AnalogThrottle = (1.0f/(AnalogMaxY-AnalogMinY))*(val-AnalogMinY);
			
			AnalogThumb.transform.localPosition = np;
		}
		else
		{
			Vector3 np = AnalogThumb.transform.localPosition;
			float val = Back.max.y-(Thumb.size.y*0.5f)-Off;
			val = Mathf.Clamp(val, AnalogMinY,AnalogMaxY);
			np.y = val;
			AnalogThrottle = (1.0f/(AnalogMaxY-AnalogMinY))*(AnalogMaxY-val);
			
			AnalogThumb.transform.localPosition = np;
		}

	}
	
	void Update()
	{
		if( Interface.ControlMode==0)
		{
			if( Held )
			{
				// Holding adds ThrottleInc per second, so the default 0.25 takes four seconds from
				// 0 to 1.
				Throttle+= ThrottleInc*Time.deltaTime;
			}
			else
			{
				Throttle-= ThrottleDec*Time.deltaTime;
			}
		}
		else
		{
			if( Held )
			{
				// Eases toward the slider value by five times the frame time per frame instead of
				// jumping; once released, it decays like the dial and the thumb returns to zero.
				Throttle = Mathf.Lerp(Throttle, AnalogThrottle,Time.deltaTime*5.0f);
			}
			else
			{
				Throttle-= ThrottleDec*Time.deltaTime;
				UpdateThumb(0.0f);
			}
		}
		
		
		Throttle = Mathf.Clamp01(Throttle);
		SpeedText.text = string.Format("{0:0}%", Throttle*100.0f);
		SpeedText2.text = string.Format("{0:0}%", Throttle*100.0f);
		
		// Bar i shows while i < Throttle*20, e.g. a throttle of 0.42 gives 8.4, so bars 0 to 8 are
		// visible.
		float showbar = Throttle*20.0f;
		
		for( int count=0;count< SpeedBars.Length; count++)
		{
			if( count>=showbar)
			{	
				SpeedBars[count].Hide(true);
			}
			else
			{
				SpeedBars[count].Hide(false);	
			}
		}
		
		// Don't set throttle until ready.
		if( GameRunning)
		{
			GM.MyCar.ThrottleWant = Throttle;
		}
	}
	
	// Check if the given touch hit the given gameobject
	bool CheckHit(TouchInformation TI, Camera cam,GameObject Sprite)
	{
		Bounds SB = Sprite.renderer.bounds;
		
		Vector3 min = SB.min;
		Vector3 max = SB.max;
		
		float tx = TI.Position.x;
		float ty = TI.Position.y;
		
		// Converts the screen point using minus the camera's z as depth, which lands on the z = 0
		// plane for a camera looking along z, before comparing it with world-space bounds.
		Vector3 Worldpos = cam.ScreenToWorldPoint(new Vector3(tx,ty,-cam.transform.position.z));

		tx = Worldpos.x;
		ty = Worldpos.y;
		
		if( tx < min.x ) return false;
		if( tx > max.x ) return false;
		
		if( ty < min.y ) return false;
		if( ty > max.y ) return false;
		
		return true;
		
		
	}
	
	bool CheckThrottleHit(TouchInformation TI, Camera cam,GameObject Sprite,GameObject thumb)
	{
		Bounds B = Sprite.renderer.bounds;
		Bounds ThB = thumb.renderer.bounds;
		
		Vector3 min = B.min;
		Vector3 max = B.max;
		
		float tx = TI.Position.x;
		float ty = TI.Position.y;
		
		Vector3 Worldpos = cam.ScreenToWorldPoint(new Vector3(tx,ty,-cam.transform.position.z));

		tx = Worldpos.x;
		ty = Worldpos.y;
		
		// The hit area is widened by 30 units times XRatio above, below and to the left; the right
		// edge is not tested, so any touch to the right inside the vertical band counts.
		min.y -= 30.0f*GCinterface.XRatio;
		max.y += 30.0f*GCinterface.XRatio;
		
		min.x -= 30.0f*GCinterface.XRatio;
		
		if( tx < min.x ) return false;
		if( ty < min.y ) return false;
		if( ty > max.y ) return false;
		
		// Stores the touch's distance from the slider's zero end in OffsetY for UpdateThumb,
		// clamped to the background height.
		OffsetY = ty-(B.min.y+ThB.size.y*0.5f);
		
		if( Interface.ControlMode == 2 )
		{
			OffsetY = B.max.y-(ThB.size.y*0.5f)-ty;
		}
		
		OffsetY = Mathf.Clamp(OffsetY, 0.0f, B.size.y);
		Debug.Log(OffsetY);
		return true;
		
		
	}
	
}
