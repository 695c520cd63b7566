/*
 * Shows a single block of text taken from the NewsText asset, using the double-size font on
 * high-resolution screens. Any tap returns to the main menu, and Stop releases the text element.
 */
using System;
using UnityEngine;


public class News : MonoBehaviour
{

	public Font MenuFont;
	public Font MenuFontX2;
	
	public TextAsset NewsText;

	GuiController GC;
	Interface GCinterface;
	
	// Use this for initialization
	void Start () 
	{
		GameObject GO = GameObject.FindWithTag("GuiController");
		GC = (GuiController)GO.GetComponent(typeof(GuiController));
		
		GO = GameObject.FindWithTag("Interface");
		GCinterface = (Interface)GO.GetComponent(typeof(Interface));
	
		Font TempFont = MenuFont;
		if (GCinterface.ScreenResolution == Interface._ScreenResolution.iPad || GCinterface.ScreenResolution == Interface._ScreenResolution.iPhone4)
		{
			TempFont = MenuFontX2;
		}
		
		float step = 0.18f;
	
		string name = "Text";

		GC.CreateNew(name);
		GC.Activate(name,true);
		// The element is text only with no bar image. It starts at y -2 and targets the origin, so
		// it slides up to the centre.
		GC.ImageActive(name, false);
		GC.SetPosition(name, new Vector3(0,-2,0));
		GC.SetTarget(name, new Vector3(0,0,0));

		GC.TextActive(name,true);
		GC.TextAlign(name,TextAlignment.Center,TextAnchor.MiddleCenter);
		GC.SetTextColour(name, new Color(0.95f,0.81f,0.18f,1));
		GC.SetFont(name, TempFont);
		// The whole asset text goes into one element; it is not split or paged.
		GC.SetText(name, NewsText.text);
		
		Messenger<TouchInformation>.AddListener("TouchTap",  new Callback<TouchInformation>(TouchTap));	
	}
	
	void Stop ()
	{
		GC.Exit("Text");
		Destroy(this.gameObject);
	}
	
	void OnDisable()
	{
		Messenger<TouchInformation>.RemoveListener("TouchTap",  new Callback<TouchInformation>(TouchTap));	
	}
	
	void TouchTap(TouchInformation TI)
	{

		// No hit test is done, so a tap anywhere on screen leaves for the main menu.
		this.gameObject.SendMessageUpwards("ChangeScreen",FEControl.Screens.MainMenu);
	
	
	}

	void Update () 
	{
		
	}
}
