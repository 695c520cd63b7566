/*
 * Shows two GUI bars once a server has been started: a title and a line that includes this
 * device's network IP address. Start builds both bars and subscribes to taps, Stop exits the bars
 * and destroys the object, and OnDisable unsubscribes.
 */
using UnityEngine;
using System;
//This is used once a server has been started to notify the player of how to connect to them
public class StartServer : MonoBehaviour
{
	public Font MenuFont;
	GuiController GC;
	FEControl FE;
	void Start () 
	{
		GameObject GO=GameObject.FindWithTag("GuiController");
		GC=(GuiController)GO.GetComponent(typeof(GuiController));	
		
		GameObject FEGO=GameObject.FindWithTag("FEControl");
		FE=(FEControl)FEGO.GetComponent(typeof(FEControl));


		float YPos=0.2f;
		string G;
		
		//***************************************
			G=("m1");
			GC.CreateNew(G);
			GC.Activate(G,true);
			GC.ImageActive(G,true);
			GC.SetImage(G,"BarLeft");
			GC.SetPosition(G,new Vector3(0,-2,0));
			GC.SetTarget(G,new Vector3(0,YPos,0));
			GC.SetImageAnchor(G,TextAnchor.MiddleCenter);
	   		GC.TextActive(G,true);
			GC.TextAlign(G,TextAlignment.Center,TextAnchor.MiddleCenter);
			GC.SetTextColour(G,Color.white);
			GC.SetFont(G,MenuFont);
			GC.SetText(G,"Start Server");
			GC.SetImageColour(G,new Color(1f,1f,1f,1f));
		YPos-=0.22f;
		
		//***************************************
			G=("wait");
			GC.CreateNew(G);
			GC.Activate(G,true);
			GC.ImageActive(G,true);
			GC.SetImage(G,"BarLeft");
			GC.SetPosition(G,new Vector3(0,-2,0));
			GC.SetTarget(G,new Vector3(0,YPos,0));
			GC.SetImageAnchor(G,TextAnchor.MiddleCenter);
	   		GC.TextActive(G,true);
			GC.TextAlign(G,TextAlignment.Center,TextAnchor.MiddleCenter);
			GC.SetTextColour(G,Color.white);
			GC.SetFont(G,MenuFont);
			// The address comes from Network.player.ipAddress at the moment Start runs and is not
			// refreshed later.
			GC.SetText(G,"enter nc -ip"+Network.player.ipAddress);
			GC.SetImageColour(G,new Color(1f,1f,1f,0.6f));
			// Stretched to twice the width, presumably so the longer address text fits the bar.
			GC.SetScale(G,2,1);
		YPos-=0.18f;
		
		Messenger<TouchInformation>.AddListener("TouchTap", new Callback<TouchInformation>(TouchTap));
	}
	
	/// <summary>
	/// Removes exactly the two bars created in Start, then the screen's own object.
	/// </summary>
	void Stop ()
	{
		GC.Exit("m1");
		GC.Exit("wait");
		Destroy(gameObject);
	}
	
	void OnDisable() 
	{
		Messenger<TouchInformation>.RemoveListener("TouchTap", new Callback<TouchInformation>(TouchTap));
	}
	
	void TouchTap(TouchInformation TI)
	{
	}
	
	void Update ()
	{
	}
	
}
