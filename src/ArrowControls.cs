/*
 * Keeps four public direction flags in step with where a touch is over four arrow elements laid
 * out around JoyCenter. Awake finds the GuiController by tag and clears the flags. Start builds
 * the arrows and subscribes to tap, hold and release messages. Each message runs CheckArrows,
 * which sets every flag from GC.CheckForTap and changes an arrow's target colour only when its
 * flag flips. A release moves the touch point to 10000,10000 before checking, so the flags drop.
 */
using UnityEngine;

public class ArrowControls : MonoBehaviour
{
GuiController GC;
private Vector3 LastTouch;
private bool HaveTouch;

public bool LeftTapped;
public bool RightTapped;
public bool UpTapped;
public bool DownTapped;


/// <summary>
/// The arrows are placed relative to this point: left and right at x ±0.15, up and down at y ±0.2.
/// For example, a JoyCenter of (0.1, 0.2) puts arrowleft at (-0.05, 0.2) and arrowup at (0.1, 0.4).
/// </summary>
public Vector2 JoyCenter;


void Awake ()
{
  // The scene needs an object tagged GuiController; without one, temp is null and the next line
  // throws.
  GameObject temp = GameObject.FindWithTag("GuiController");
  GC = (GuiController)temp.GetComponent(typeof(GuiController));

  LeftTapped = false;
  RightTapped = false;
  UpTapped = false;
  DownTapped = false;

}

// Use this for initialization
void Start () 
{
  GC.CreateNew("arrowleft");
  GC.Activate("arrowleft",true);
  GC.ImageActive("arrowleft",true);
  GC.TextActive("arrowleft",false);
  GC.SetImage("arrowleft","arrow");
  GC.SetScale("arrowleft",1.5f,1.5f);
  // An alpha of 0.2 is the idle look; CheckArrows sets the target colour to alpha 0.8 while an
  // arrow is touched and back to 0.2 when it is not.
  GC.SetImageColour("arrowleft", new Color(1,1,1,0.2f));
  GC.SetPosition("arrowleft", new Vector3(JoyCenter.x+-0.15f,JoyCenter.y,0));
 
  GC.CreateNew("arrowright");
  GC.Activate("arrowright",true);
  GC.ImageActive("arrowright",true);
  GC.TextActive("arrowright",false);
  GC.SetImage("arrowright","arrow");
  // The negative x scale mirrors the same "arrow" image so it points the other way, while up and
  // down use rotations of -90 and 90 instead.
  GC.SetScale("arrowright",-1.5f,1.5f);
  GC.SetImageColour("arrowright", new Color(1,1,1,0.2f));
  GC.SetPosition("arrowright", new Vector3(JoyCenter.x+0.15f,JoyCenter.y,0));

 
  GC.CreateNew("arrowup");
  GC.Activate("arrowup",true);
  GC.ImageActive("arrowup",true);
  GC.TextActive("arrowup",false);
  
  GC.SetImage("arrowup","arrow");
  GC.SetScale("arrowup",1.5f,1.5f);
  GC.SetRotation("arrowup",-90);
  GC.SetImageColour("arrowup", new Color(1,1,1,0.2f));
  GC.SetPosition("arrowup", new Vector3(JoyCenter.x,JoyCenter.y+0.2f,0));

  GC.CreateNew("arrowdown");
  GC.Activate("arrowdown",true);
  GC.ImageActive("arrowdown",true);
  GC.TextActive("arrowdown",false);
  
  GC.SetImage("arrowdown","arrow");
  GC.SetScale("arrowdown",1.5f,1.5f);
  GC.SetRotation("arrowdown",90);
  GC.SetImageColour("arrowdown", new Color(1,1,1,0.2f));
  GC.SetPosition("arrowdown", new Vector3(JoyCenter.x,JoyCenter.y+-0.2f,0));
  
  
  
  Messenger<TouchInformation>.AddListener("TouchTap", 
        new Callback<TouchInformation>(TouchTap));
  // TouchHeld and TouchRelease are also listened for so the flags follow a finger that slides or
  // lifts. OnDestroy removes these listeners.
  Messenger<TouchInformation>.AddListener("TouchHeld", 
        new Callback<TouchInformation>(TouchHeld));
  Messenger<TouchInformation>.AddListener("TouchRelease", 
        new Callback<TouchInformation>(TouchRelease));

}

void OnDestroy ()
{
  // A new delegate for the same method on this same instance compares equal in C# to the one added
  // in Start.
  Messenger<TouchInformation>.RemoveListener("TouchTap", 
        new Callback<TouchInformation>(TouchTap));
  Messenger<TouchInformation>.RemoveListener("TouchHeld", 
        new Callback<TouchInformation>(TouchHeld));
  Messenger<TouchInformation>.RemoveListener("TouchRelease", 
        new Callback<TouchInformation>(TouchRelease));
}

// Update is called once per frame
void Update () 
{
}

/// <summary>
/// Each arrow is tested on its own. A colour call is made only when a flag changes, so repeated
/// hold messages over the same arrow send no new colour calls.
/// </summary>
void CheckArrows(TouchInformation TI)
{
  // The touch position is truncated to ints before the test.
  if (GC.CheckForTap("arrowleft", (int)TI.Position.x, (int)TI.Position.y) == true)
  { 
    if(LeftTapped == false) GC.SetImageTargetColour("arrowleft",new Color(1,1,1,0.8f));
    LeftTapped = true;
  }
  else
  {
    if(LeftTapped == true) GC.SetImageTargetColour("arrowleft",new Color(1,1,1,0.2f));
    LeftTapped = false;
  }

  if (GC.CheckForTap("arrowright", (int)TI.Position.x, (int)TI.Position.y) == true)
  { 
    if(RightTapped == false) GC.SetImageTargetColour("arrowright",new Color(1,1,1,0.8f));    
    RightTapped = true;
  }
  else
  {
    if(RightTapped == true) GC.SetImageTargetColour("arrowright",new Color(1,1,1,0.2f));
    RightTapped = false;
  }

  if (GC.CheckForTap("arrowup", (int)TI.Position.x, (int)TI.Position.y) == true)
  { 
    if(UpTapped == false) GC.SetImageTargetColour("arrowup",new Color(1,1,1,0.8f));    
    UpTapped = true;
  }
  else
  {
    if(UpTapped == true) GC.SetImageTargetColour("arrowup",new Color(1,1,1,0.2f));
    UpTapped = false;
  }

  if (GC.CheckForTap("arrowdown", (int)TI.Position.x, (int)TI.Position.y) == true)
  { 
    if(DownTapped == false) GC.SetImageTargetColour("arrowdown",new Color(1,1,1,0.8f));    
    DownTapped = true;
  }
  else
  {
    if(DownTapped == true) GC.SetImageTargetColour("arrowdown",new Color(1,1,1,0.2f));
    DownTapped = false;
  }
    
}

// Touch Input
void TouchTap (TouchInformation TI)
{     
  // The screen x is stored in x and the screen y in z, with y fixed at 0.
  LastTouch = new Vector3(TI.Position.x,0,TI.Position.y );
  HaveTouch = true;
  CheckArrows(TI);
}

// a touch is held
void TouchHeld (TouchInformation TI)
{     
  CheckArrows(TI);

  // This only updates while HaveTouch is set, which is after a tap and before a release.
  if(HaveTouch) {LastTouch = new Vector3(TI.Position.x,0,TI.Position.y );}
  
}

// the touch is released
void TouchRelease (TouchInformation TI)
{
  HaveTouch = false;
  // Moving the point to 10000,10000 makes the checks below run far from the arrows, so every set
  // flag clears and its arrow fades back.
  TI.Position.x = 10000;
  TI.Position.y = 10000;

  CheckArrows(TI);
}


}
