/*
 * Rescales this object once in Start from a 480x320 layout to the current screen. Inspector flags
 * choose what changes: GUI texture inset, position, scale, aspect-kept scale, halving, or sprite
 * size. It reads ScreenResolution from the object tagged Interface; in iPad mode on an iPad, only
 * the position is scaled and offset. Each step multiplies the current values, so the enabled flags
 * stack.
 */
using UnityEngine;

public class ResolutionAdjust : MonoBehaviour {

public bool GuiTextureScale=false;

public bool iPadScaleYSquish=false;
public bool iPadMode=false;

public bool AdjustPosition=false;
public bool AdjustScale=false;
public bool AdjustScaleAspect=false;
public bool AdjustSpriteSize=false;
public bool PcHalfSize=false;

private Interface Ginterface;
public Vector3 iPadOffset=Vector3.zero;

public float ipadyratio=1.0f;
private Transform thisTransform;

	// Use this for initialization
	void Start () {
		GameObject go=GameObject.FindWithTag("Interface");
		Ginterface=(Interface)go.GetComponent(typeof(Interface));	
		
		
		thisTransform=gameObject.transform;

		
		float xratio=Screen.width/480.0f;
		float yratio=Screen.height/320.0f;
		
		// Smaller of the two ratios. For 1024x768, xratio is 2.133 and yratio is 2.4, so scaling
		// both axes by 2.133 keeps proportions while fitting the screen.
		float bestratio=xratio;

		if (yratio<xratio)
		{
		bestratio=yratio;
		}

		if (GuiTextureScale==true)
		{

		 GUITexture gt=(GUITexture)gameObject.GetComponent(typeof(GUITexture));
		 Rect r=gt.pixelInset;
		
		r.x *=xratio;
		r.y *=yratio;
		r.width *=xratio;
		r.height *=yratio;
		
		gt.pixelInset=r;

		}



	// When this branch runs, the scale, half-size and sprite flags have no effect.
	if (iPadMode==true && Ginterface.ScreenResolution==Interface._ScreenResolution.iPad)
	{
			if (AdjustPosition==true)
			{
			Vector3 newPosition=thisTransform.position;
			newPosition.x *=xratio;
			newPosition.y *=yratio;
			newPosition+=iPadOffset;
			thisTransform.position=newPosition;
			}
	}
	else
	{
		
		if (AdjustPosition==true)
		{
			Vector3 newPosition=thisTransform.position;
			newPosition.x *=xratio;
			newPosition.y *=yratio;
			thisTransform.position=newPosition;
		}
		
		
		if (AdjustScale==true)
		{
			Vector3 newScale=thisTransform.localScale;
			newScale.x *=xratio;
			newScale.y *=yratio;
			thisTransform.localScale=newScale;	
		}	


		if (AdjustScaleAspect==true)
		{
			Vector3 newScale=thisTransform.localScale;
			newScale.x *=bestratio;
			newScale.y *=bestratio;
			thisTransform.localScale=newScale;	
		}		

		if (PcHalfSize==true)
		{
			Vector3 newScale=thisTransform.localScale;
			newScale.x *=0.5f;
			newScale.y *=0.5f;
			thisTransform.localScale=newScale;	
			
		}

		if (AdjustSpriteSize==true)
		{

			// AdjustSpriteSize requires a PackedSprite component on the same object.
			PackedSprite ps=(PackedSprite)gameObject.GetComponent(typeof(PackedSprite));

			ps.width*=xratio;
			ps.height*=yratio;	

		}

	}


	// Applied after either branch, on top of any earlier scaling.
	if (iPadScaleYSquish==true)
	{
		if (Ginterface.ScreenResolution==Interface._ScreenResolution.iPad)
		{
		Vector3 newScale=thisTransform.localScale;
		newScale.y *=ipadyratio;	
		
		thisTransform.localScale=newScale;	
		}

	}


	
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
