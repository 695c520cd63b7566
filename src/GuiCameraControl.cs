/*
 * Puts a camera-switch button in the HUD that starts off to the side at x -10.4 and moves to x
 * -0.4 when startgame arrives. A tap on the button or the space key asks the GameController's
 * camera controller to switch view.
 */
using UnityEngine;


public class GuiCameraControl : MonoBehaviour 
{
	private GameController GM;
	private Transform thisTransform;
	public GuiController GC;
	
	
	void Start () 
	{	
		GameObject GO=GameObject.FindWithTag("GameController");
		GM=(GameController)GO.GetComponent(typeof(GameController));
		
		GO=GameObject.FindWithTag("GuiController");
		GC=(GuiController)GO.GetComponent(typeof(GuiController));
		
		GC.CreateNew("camera");
		GC.Activate("camera",true);	
		GC.ImageActive("camera",true);	
		GC.TextActive("camera",false);	
		GC.SetImage("camera","camera");	
		GC.SetImageColour("camera",new Color(1,1,1,0.7f));

		GC.SetPosition("camera",new Vector3(-10.4f,-.4f,0));
		GC.SetImageAnchor("camera",TextAnchor.MiddleCenter);
		GC.SetScale("camera",0.75f,0.75f);		
		
		Messenger.AddListener("startgame",StartGame);		
		thisTransform = transform;		
	}
	
	void OnDisable()
	{
		Messenger.RemoveListener("startgame",StartGame);	
		Messenger<TouchInformation>.RemoveListener("TouchTap",TouchTap);
	}
	
	void StartGame()
	{
		GC.SetPosition("camera",new Vector3(-.4f,-.4f,0));
		// Taps are only listened for after the start.
		Messenger<TouchInformation>.AddListener("TouchTap",TouchTap);	
	}
	
	void TouchTap(TouchInformation TI)
	{
		// The tap position is cut to whole pixels before the hit test.
		if(GC.CheckForTap("camera",(int)TI.Position.x,(int)TI.Position.y))
		{
			GM.CamController.SwitchCamera();
		}
	}
	
	void Update () 
	{	
		if(Input.GetKeyDown("space"))
		{
			GM.CamController.SwitchCamera();
		}
	}
}
