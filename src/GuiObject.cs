/*
 * A reusable on-screen element that pairs a text label with a sprite image and eases its position,
 * colour, scale and rotation toward target values every frame. The plain Set methods change a
 * value at once. The SetTarget methods store a goal and zero a 0-to-1 progress timer, which Update
 * then advances. Position is kept as a fraction of the screen size and turned into pixels each
 * frame. Exit eases back to the first position set after a reset, then reports to the
 * GuiController and hides itself. CheckTap and CheckCover hit-test the image rectangle in pixels.
 */
using UnityEngine;

public class GuiObject : MonoBehaviour 
{
	// generic gui object
	public GUIText Text;
	public PackedSprite Image;
	bool UsingImage=false;
	bool UsingText=false;
	
	// for object activation
	bool ObjectActive=false;
	
	// object name
	public string Name="";
	
	// object defaults
	bool reset=true;
	
	// position of object on screen -> divide position by screen resolution to get absolute (0->1) values
	Vector3 Pos;
	Vector3 ExitPos;
	Vector3 TargetPos;
	float PosTime=0.0f;
	bool exiting=false;
		
	// image colour variables
	Color ImageColour;
	Color ImageTargetColour;
	float ImageColourTime=1.0f;
	// text colour variables
	Color TextColour;
	Color TextTargetColour;
	float TextColourTime=1.0f;
	// offset
	Vector2 TextOffsetPosition;	
	
	Vector3 ImageTargetScale;
	Vector3 ImageScale;	
	float ImageScaleTime=1.0f;
	
	float ImageTargetRotation;
	float ImageRotation;
	float ImageRotationTime=1.0f;
	
	// how to position the image
	TextAnchor ImageAnchor;
	Vector3 ImageOffset;
	
	
	// use the real time instead of game time
	// ie during a pause
	bool UseRealTime=false;
	float realDeltaTime=0;
	float lastRealTime=0;
	
	Camera RenderCam;
	bool SetCamera=true;


	float width;
	float height;
	
	// width and height of the materials
	float MaterialWidth;
	float MaterialHeight;
	
	
	// for cross platform support
	GuiController GC;
	float XRatio;
	float YRatio;
	
	// size support
	bool DoubleCol=false;
	
	
	
	
	// Use this for initialization
	void Awake () 
	{
		GameObject t=GameObject.FindWithTag("GuiController");
		GC=(GuiController)t.GetComponent(typeof(GuiController));
		
		SetCamera=true;
		
		// Texture size in pixels, used by SetImage to turn a frame's UV rectangle into pixels;
		// Awake needs an object tagged GuiController and an Image with a textured material.
		MaterialWidth=Image.gameObject.renderer.material.mainTexture.width;
		MaterialHeight=Image.gameObject.renderer.material.mainTexture.height;

		// Ratios against a 480x320 baseline; a 960-pixel-wide screen gives XRatio 2. They are
		// applied only in SetScale, not in SetTargetScale.
		XRatio=Screen.width/480.0f;
		YRatio=Screen.height/320.0f;
	}
	
	
	// Use this for initialization
	void Start () 
	{		
	}
	
	public void Init(Camera c)
	{
		RenderCam=c;
		
		UsingImage=false;
		UsingText=false;
	}
	
	// support for double storage sizes
	public void DoubleCollision(bool _double)
	{
		DoubleCol=_double;		
	}
	
	
	public void Reset()
	{
		reset=true;
		Name="";
		
		SetCamera=true;
		
		// Parks the object far off screen. Because reset is true, the next SetPos records the exit
		// position.
		TargetPos=Pos=new Vector3(10000,10000,10000);	
		ObjectActive=false;
		exiting=false;
		UpdateActive();
		
		ImageScale=ImageTargetScale=new Vector3(1.0f,1.0f,1.0f);
		ImageRotation=ImageTargetRotation=0.0f;
		TextTargetColour=TextColour=Color.white;
		TextColourTime=1.0f;
		TextOffsetPosition=new Vector2(0,0);
		ImageTargetColour=ImageColour=Color.white;
		ImageColourTime=1.0f;
		ImageAnchor=TextAnchor.MiddleCenter;
		ImageOffset=Vector3.zero;
		UseRealTime=false;
		
		DoubleCol=false;
	}
	
	
	void Update () 
	{		
		// The camera is handed to the sprite on the first Update after Awake or Reset, so the
		// camera that Init stored is the one used.
		if(SetCamera)
		{
			SetCamera=false;
			Image.SetCamera(RenderCam);
		}
		
		// Real delta is refreshed every frame even when UseRealTime is off, so it is current when
		// switched on; the first frame measures from startup because lastRealTime begins at 0.
		realDeltaTime=Time.realtimeSinceStartup-lastRealTime;
		lastRealTime=Time.realtimeSinceStartup;
		
		UpdatePositions();
		UpdateColour();
		UpdateScale();
		UpdateRotation();
	}
	
	
	void UpdatePositions()
	{
		if(ObjectActive==false)
			return;
		
		if(exiting)
		{
			// The exit finishes once PosTime reaches 0.8, which takes 1.6 seconds at 0.5 per
			// second. The dead message goes out once, since ObjectActive false makes later calls
			// return early.
			if(PosTime>=0.8f)
			{
				GC.MessageFromObjectDead(Name);
				ObjectActive=false;
				UpdateActive();
			}
		}
		
		
		
		
		float t=Time.deltaTime;
		if(UseRealTime)
		{
			t=realDeltaTime;
		}
		
		// Progress grows 0.5 per second. Lerping from the current Pos with a growing factor makes
		// the ease speed up, and at 1 (after 2 seconds) Pos lands on TargetPos.
		PosTime=Mathf.Clamp01(PosTime+t*0.5f);
		Pos=Vector3.Lerp(Pos,TargetPos,PosTime);
		
		Vector3 p=Pos;
		// Fraction to pixels: x 0.25 on a 480-wide screen gives 120.
		p.x*=Screen.width;
		p.y*=Screen.height;
		p.z=Pos.z;
		
		if(UsingText)
		{
			Vector3 offset=new Vector3(TextOffsetPosition.x*Screen.width,TextOffsetPosition.y*Screen.height,0.0f);
			Text.pixelOffset=p+offset;
			// The text transform is pinned to viewport centre and moved by pixelOffset, so Pos is
			// measured in pixels from the screen centre, as CheckTap assumes.
			Text.transform.localPosition=new Vector3(0.5f,0.5f,Pos.z);
		}
			
		if(UsingImage)
		{
			Image.transform.localPosition=p+ImageOffset;
		}
	}
	
	void UpdateColour()
	{
		if(ObjectActive==false)
			return;
		
		float timeDelta=Time.deltaTime;
		if(UseRealTime)
		{
			timeDelta=realDeltaTime;
		}
		
		// Colours ease at 0.2 per second, reaching the target in 5 seconds; scale and rotation use
		// 0.1, taking 10 seconds, and they still update while the object is inactive.
		TextColourTime=Mathf.Clamp01(TextColourTime+timeDelta*0.2f);
		TextColour=Color.Lerp(TextColour,TextTargetColour,TextColourTime);
		if(UsingText)
			Text.material.color=TextColour;
		
		ImageColourTime=Mathf.Clamp01(ImageColourTime+timeDelta*0.2f);
		ImageColour=Color.Lerp(ImageColour,ImageTargetColour,ImageColourTime);
		if(UsingImage)
			Image.SetColor(ImageColour);
	}
	
	void UpdateScale()
	{
		float timeDelta=Time.deltaTime;
		if(UseRealTime)
		{
			timeDelta=realDeltaTime;
		}
		
		ImageScaleTime=Mathf.Clamp01(ImageScaleTime+timeDelta*0.1f);
		ImageScale=Vector3.Lerp(ImageScale,ImageTargetScale,ImageScaleTime);
		if(UsingImage)
			Image.transform.localScale = ImageScale;
	}
	
	void UpdateRotation()
	{
		float timeDelta=Time.deltaTime;
		if(UseRealTime)
		{
			timeDelta=realDeltaTime;
		}
		
		ImageRotationTime=Mathf.Clamp01(ImageRotationTime+timeDelta*0.1f);
		// LerpAngle takes the shorter way round, so 350 to 10 degrees turns 20 degrees, not 340.
		ImageRotation=Mathf.LerpAngle(ImageRotation,ImageTargetRotation,ImageRotationTime);
		
		if(UsingImage)
			Image.transform.localRotation = Quaternion.Euler(0,0,ImageRotation);
	}
	
	
	/// <summary>
	/// A part is shown only when both its Using flag and ObjectActive are true; an unused part is
	/// always hidden.
	/// </summary>
	void UpdateActive()
	{
		if(UsingText)
			Text.enabled=ObjectActive;
		else
			Text.enabled=false;
		
		if(UsingImage)
			Image.Hide(!ObjectActive);
		else
			Image.Hide(true);		
	}
	
	
	public void ConsoleWrite()
	{
		Console.Out("GUI Object :"+Name);
	}
	
	
	public void SetName(string _name)
	{
		// Renaming calls Reset first, so every visual setting returns to its default.
		Reset();
		Name=_name;
	}	
	
	public void SetActive(bool _active)
	{
		exiting=false;
		ObjectActive=_active;
		UpdateActive();	
	}
	
	public void SetPos(Vector3 _pos)
	{
		TargetPos=Pos=_pos;
		// Only the first SetPos after a reset becomes the exit position; later calls move the
		// object without changing where Exit returns.
		if(reset)
		{
			ExitPos=_pos;
			reset=false;
		}
		UpdatePositions();
	}
	
	public Vector3 GetPos()
	{
		return Pos;
	}
	
	public void SetTargetPos(Vector3 _pos)
	{
		// An unchanged target is ignored so that repeated calls do not keep restarting the ease.
		if(_pos==TargetPos)
			return;
		TargetPos=_pos;
		PosTime=0.0f;
	}
	
	public void Exit()
	{
		exiting=true;
		TargetPos=ExitPos;
		PosTime=0.0f;
	}
	
		
	public void SetTextTargetColour(Color _col)
	{
		TextTargetColour=_col;
		TextColourTime=0.0f;
	}
	
	public void SetImageTargetColour(Color _col)
	{
		ImageTargetColour=_col;
		ImageColourTime=0.0f;
	}

	public void SetTextColour(Color _col)
	{
		TextTargetColour=TextColour=_col;
		TextColourTime=1.0f;
	}
	
	public void SetImageColour(Color _col)
	{
		ImageTargetColour=ImageColour=_col;
		ImageColourTime=1.0f;
	}
	
	
	
	public void SetImage(string _image)
	{		
		UVAnimation uva=Image.GetAnim(_image);	
		SPRITE_FRAME sf=uva.GetFrame(0);
		
		// Frame 0's UV size times the texture size gives pixels; a UV width of 0.25 on a 512
		// texture gives 128. SetImageAnchor and the hit tests read these values.
		width=sf.uvs.width*MaterialWidth;
		height=sf.uvs.height*MaterialHeight;				
		
		Image.pixelPerfect=false;
		Image.autoResize=false;
		Image.PlayAnim(_image);
		Image.SetSize(width,height);
	}
	
	
	
	
	public void SetScale(float _scaleX,float _scaleY)
	{
		// Immediate scale is multiplied by the resolution ratio; target scale is not.
		_scaleX*=XRatio;
		_scaleY*=YRatio;
		
		ImageScale=ImageTargetScale=new Vector3(_scaleX,_scaleY,1.0f);			
		ImageScaleTime=1.0f;
	}
	
	public void SetTargetScale(float _scaleX,float _scaleY)
	{
		ImageTargetScale=new Vector3(_scaleX,_scaleY,1.0f);			
		ImageScaleTime=0.0f;
	}	
	
	public void SetRotation(float _rot)
	{
		ImageRotation=_rot;
		ImageTargetRotation=_rot;
		ImageRotationTime=1.0f;
	}
	
	public void SetTargetRotation(float _rot)
	{
		ImageTargetRotation=_rot;
		ImageRotationTime=0.0f;
	}
	
	
	
	public void SetText(string _text)
	{
		Text.text=_text;
	}
	
	
	
	public void TextActive(bool _active)
	{
		UsingText=_active;
		UpdateActive();
	}
	
	public void ImageActive(bool _active)
	{
		UsingImage=_active;
		UpdateActive();
	}
	
	
	
	
	
	public void SetImagePixelWH(float _w,float _h)
	{
		Image.SetSize(_w,_h);
		width=_w;
		height=_h;
	}
	
	
	public void SetImageAnchor(TextAnchor _anchor)
	{
		ImageAnchor=_anchor;
		
		// Shifts the image centre by half its size so the chosen edge or corner sits at Pos. For a
		// 100x40 image, LowerLeft gives (50,-20).
		Vector2 size=new Vector2(width,height);
		
		switch(ImageAnchor)
		{
		case TextAnchor.LowerLeft:
			ImageOffset=new Vector3(size.x/2,-size.y/2,0.0f);
			break;
			
		case TextAnchor.LowerCenter:
			ImageOffset=new Vector3(0,-size.y/2,0.0f);
			break;
				
		case TextAnchor.LowerRight:
			ImageOffset=new Vector3(-size.x/2,-size.y/2,0.0f);
			break;
			
		case TextAnchor.MiddleLeft:
			ImageOffset=new Vector3(size.x/2,0,0.0f);
			break;
			
		case TextAnchor.MiddleCenter:
			ImageOffset=new Vector3(0,0,0.0f);
			break;
			
		case TextAnchor.MiddleRight:
			ImageOffset=new Vector3(-size.x/2,0,0.0f);
			break;
			
		case TextAnchor.UpperLeft:
			ImageOffset=new Vector3(size.x/2,size.y/2,0.0f);
			break;

		case TextAnchor.UpperCenter:
			ImageOffset=new Vector3(0,size.y/2,0.0f);
			break;
			
		case TextAnchor.UpperRight:
			ImageOffset=new Vector3(-size.x/2,size.y/2,0.0f);
			break;
		}
		
		// offset image to allow for position
		ImageOffset.x*=ImageTargetScale.x;
		ImageOffset.y*=ImageTargetScale.y;	
	}
		
	public void TextAlign(TextAlignment _align,TextAnchor _anchor)
	{
		Text.anchor=_anchor;
		Text.alignment=_align;
	}
	
	public void SetFont(Font _font)
	{
		Text.font=_font;
		Text.material=_font.material;
	}
	
	public void SetUseRealTime(bool _UseRealTime)
	{
		UseRealTime=_UseRealTime;
	}
	
	public void SetTextOffset(Vector2 _TextOffsetPosition)
	{
		TextOffsetPosition=_TextOffsetPosition;
	}
	
	/// <summary>
	/// Treats _pos as the centre of a _w by _h box and tests it for overlap with the unscaled image
	/// rectangle; it returns false when no image is in use.
	/// </summary>
	public bool CheckCover(Vector2 _pos,float _w,float _h)
	{
		if(UsingImage==false)
			return false;	
			
		Vector3 v=Pos;
		v.x*=Screen.width;
		v.y*=Screen.height;
		
		_pos.x-=_w/2;
		_pos.y-=_h/2;
		
		v+=ImageOffset;
		Vector2 size=new Vector2(width,height);
		v.x-=size.x/2;
		v.y-=size.y/2;
	
		if(_pos.x>=v.x+size.x) return false;
		if(_pos.x+_w<v.x) return false;
		if(_pos.y+_h<v.y) return false;
		if(_pos.y>=v.y+size.y) return false;
		return true;		
	}
	
	
	public bool CheckTap(int x,int y)
	{
		if(UsingImage==false)
			return false;

		// primary check is y value //
		bool FlickMode=false;
		// A y of 0xFFFFFF skips the vertical bounds, so only the horizontal position decides the
		// hit.
		if(y==0xFFFFFF)
			FlickMode=true;
					
		// Converts the screen-pixel tap into centre-origin coordinates to match Pos.
		x-=Screen.width/2;
		y-=Screen.height/2;
		
		Vector3 v=Pos;
		v.x*=Screen.width;
		v.y*=Screen.height;
		
		v+=ImageOffset;
		
		Vector2 size=new Vector2(width,height);
		size.x*=ImageScale.x;
		size.y*=ImageScale.y;
		
		// if double its the same,but just half the height//
		if(DoubleCol)
			size.y*=2;
		
		v.x-=size.x/2;
		v.y-=size.y/2;
	
		if(x<v.x) return false;
		if(x>=v.x+size.x) return false;
		if(y<v.y && FlickMode==false) return false;
		if(y>=v.y+size.y && FlickMode==false) return false;
		return true;
	}
}
