// InputController.cs
// Provides phone input wrapper

using UnityEngine;

/// <summary>
/// Payload of the TouchTap, TouchHeld and TouchRelease broadcasts, in whole screen pixels.
/// </summary>
public class TouchInformation
{
	public Vector2 Position;
	public int TouchNumber;
	
	//indicates that the touch event has been dealt with by the HUD and does not need to be processed further.
	//Set by the recipient touch method.
	public bool used;
	
		
	public TouchInformation( int number, int x, int y )
	{
		Position.x = x;
		Position.y = y;
		TouchNumber = number;
		used = false;
	}
}

/// <summary>
/// Turns touches, or the mouse in the editor, into tap, held, release and pinch broadcasts.
/// </summary>
public class InputController : MonoBehaviour {
	
	// if true on pc will use iphone input to test things
	// only works when in editor
	public bool UseIphoneInput=false;
	
	bool TouchDown;
	/// <summary>
	/// One latch per finger id, so each finger sends exactly one tap and one release; ids of 10 or
	/// more would overrun this array.
	/// </summary>
	bool [] TapLatch = new bool[10];

	Vector3 LastTouchPosition;
	

	bool PinchLatch=false;
	float PinchFirstDistance=0;
	float PinchDistance=0;
	
	float PinchFirstAngle=0;
	float PinchAngle=0;
	
	Vector3 MousePinchFirst=Vector3.zero;
	
	// Use this for initialization
	void Awake () 
	{
		TouchDown=false;
		PinchLatch=false;
		
		// Overrides any inspector value, so the editor always starts on mouse input.
		UseIphoneInput=false;
	}
	
	// Use this for initialization
	void Start () 
	{

	}
	
	// Update is called once per frame
	void Update()
	{		
		if(Application.isEditor && UseIphoneInput==false)
		{
			CheckMouse();
		}
		else
		{
			CheckTouch();
		}
	}
	
	void CheckTouch()
	{
		int Touches=Input.touchCount;
		
		// if we have a tap
		if(Touches>0)
		{
			// if update needed due to us using mouse
			// dont want pinch to continue
			if(PinchLatch)
				PinchLast();


			for(int i=0;i<Touches;++i)
			{
				Touch t=Input.GetTouch(i);
				TouchPhase p=t.phase;
				int ID=t.fingerId;
				
				Vector3 v=Vector3.zero;
				v.x=t.position.x;
				v.y=t.position.y;
				
				if(t.phase==TouchPhase.Began && TapLatch[ID]==false)
				{
					TouchTap(t.fingerId,v);
					TapLatch[ID]=true;
				}
			
				if(t.phase==TouchPhase.Moved && TapLatch[ID]==true)
				{
					TouchHeld(t.fingerId,v);
				}
				
				if(t.phase==TouchPhase.Ended || t.phase==TouchPhase.Canceled)
				{
					if(TapLatch[ID]==true)
					{
						TouchRelease(t.fingerId,v);
						TapLatch[ID]=false;
					}
				}
			}
		}
		else
		{
			// as in edit mode can have first tap be BEGIN
			// clear the touch latches
			for(int i=0;i<TapLatch.Length;++i)
				TapLatch[i]=false;
			

			if(PinchLatch)
				PinchLast();
		}	
	}
	
	void CheckMouse()
	{
		Vector3 v=Input.mousePosition;
		
		v.x=Mathf.Clamp(v.x,0.0f,Screen.width);
		v.y=Mathf.Clamp(v.y,0.0f,Screen.height);
		v.z=0;
		
		if(Input.GetMouseButton(0))
		{
			// Shift plus drag fakes a two-finger pinch, with the second point fixed 300 pixels
			// left of the press.
			if(Input.GetKey(KeyCode.LeftShift))
			{
				// An ordinary touch in progress is released first so tap and pinch never overlap.
				if(TouchDown)
				{
					TouchDown=false;
					TouchRelease(0,v);
				}
				
				if(PinchLatch==false)
				{
					MousePinchFirst=v+new Vector3(-300,0,0);
					PinchLatch=true;
					PinchFirst(MousePinchFirst,0,v,1);
				}
				else
				{
					PinchUpdate(MousePinchFirst,0,v,1);
				}				
			}
			else
			{
				if(PinchLatch==true)
					PinchLast();
			
				if(TouchDown==false)
				{
					if(Input.GetMouseButtonDown(0))
					{
						TouchDown=true;
						TouchTap(0,v);
					}
				}
				else
				{
					if(Input.GetMouseButtonUp(0))
					{
						TouchDown=false;
						TouchRelease(0,v);
					}
					else
					{
						// Held is sent only when the pointer moved since last frame.
						if(LastTouchPosition!=v)
						{
							TouchHeld(0,v);
						}						
					}					
				}
			}
		}
		else
		{
			if(PinchLatch)
				PinchLast();
			
			if(TouchDown==true)
			{
				TouchDown=false;
				TouchRelease(0,v);
			}
		}
		
		LastTouchPosition=v;
	}
		
	
	
	void PinchFirst(Vector3 v0,int id0,Vector3 v1,int id1)
	{
		PinchFirstDistance=Vector3.Distance(v0,v1);
		PinchFirstAngle=GetAngle(v0,v1);
		
		// The start always reports distance 0; later updates send per-frame changes, not totals.
		Messenger<float>.Broadcast( "PinchFirstDistance", 0) ;
		Messenger<float>.Broadcast( "PinchFirstAngle", PinchFirstAngle) ;
	}
	
	void PinchUpdate(Vector3 v0,int id0,Vector3 v1,int id1)
	{
		float t=Vector3.Distance(v0,v1);
		// The baseline moves each frame, so PinchDistance is the change since the previous frame.
		PinchDistance=t-PinchFirstDistance;
		PinchFirstDistance=t;
		
		float a0=GetAngle(v0,v1);
		PinchAngle=CalculateDifferenceBetweenAngles(PinchFirstAngle,a0);
		PinchFirstAngle=a0;
		
		
		Messenger<float>.Broadcast( "PinchDistance", PinchDistance) ;
		Messenger<float>.Broadcast( "PinchAngle", PinchAngle) ;
	}
	
	void PinchLast()
	{
		PinchLatch=false;
		
		Messenger<float>.Broadcast( "PinchLastDistance", 0) ;
		Messenger<float>.Broadcast( "PinchLastAngle", 0) ;
	}
	
	
	float GetAngle(Vector3 P1, Vector3 P2) 
	{
		float result;
		Vector3 v1 = Vector3.left;
		
		Vector3 v2 = P2 - P1;
	   	 
		result = Vector3.Angle(v2, v1);
		
		// Angle from the left axis, turned into 0..360 by reflecting when P2 is not below P1.
		if(P1.y <= P2.y) // If the point is up, rotate it counter-clockwise
	  	{
   			result = 360f - result;
		}
		return result;
	}
	
	
	float CalculateDifferenceBetweenAngles(float a0,float a1)
	{
		// Wraps into -180..180, e.g. 350 to 10 gives 20, not -340.
		float theShortestRoute=a1-a0;
    	while(theShortestRoute < -180)
        	theShortestRoute+=360;
    	while(theShortestRoute > 180)
        	theShortestRoute-=360;
    	return theShortestRoute;
	}
	
	void TouchTap(int fingerId,Vector3 pos)
	{
		TouchInformation message = new TouchInformation(fingerId,(int)pos.x,(int)pos.y);
		Messenger<TouchInformation>.Broadcast("TouchTap",message);
	}
	
	void TouchRelease(int fingerId,Vector3 pos)
	{
		TouchInformation message = new TouchInformation(fingerId,(int)pos.x,(int)pos.y);
		Messenger<TouchInformation>.Broadcast("TouchRelease",message);	
	}
	
	void TouchHeld(int fingerId,Vector3 pos)
	{
		TouchInformation message = new TouchInformation(fingerId,(int)pos.x,(int)pos.y);
		Messenger<TouchInformation>.Broadcast("TouchHeld",message);	
	}
	
	
}
