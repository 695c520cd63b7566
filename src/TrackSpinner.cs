/*
 * Shows a spinning, scaled preview of a saved track. InitTrack sets the track number and offset
 * and calls InitSavedTrack with false. GenerateTrack runs once, guarded by Built: it calls
 * InitSavedTrack with true, recentres, then scales by the bound box. Display toggles the object
 * only on change.
 */
using UnityEngine;

public class TrackSpinner : MonoBehaviour
{
  public int TrackNum;
  public bool Visable;
  float StandardScale = 20;
  GuiController GC;  
  public  TrackGenerator TG;
  Interface GCinterface;

  bool Built;

// Use this for initialization
  void Awake ()
  {
    // Visable starts from the object's current active state, so Display skips calls that would
    // change nothing.
    Visable = gameObject.active;  
    GameObject temp = GameObject.FindWithTag("GuiController");
    GC = (GuiController)temp.GetComponent(typeof(GuiController));

    temp = GameObject.FindWithTag("Interface");
    GCinterface = (Interface)temp.GetComponent(typeof(Interface));

    TG = gameObject.GetComponentInChildren<TrackGenerator>();

    Built = false;
  }
	
	void Stop () 
  {

  }

  public void Display(bool disp)
  {
    if(Visable != disp)
    {
      gameObject.SetActiveRecursively(disp);
      Visable = disp;
    }
  }

  public void InitTrack(Vector3 Offset, int _TrackNum)
  {
    TrackNum = _TrackNum;
    TG.SetOffset(Offset);
    TG.InitSavedTrack(GCinterface.GetTrackBuildString(TrackNum),false);
    transform.localPosition = Offset;

  }

  public void GenerateTrack()
  {
    if(!Built)
    {
      Built=true;
      TG.InitSavedTrack(GCinterface.GetTrackBuildString(TrackNum),true);
      TG.ResetCenter();
      transform.localScale = GetScale();
    }
  }

  public Vector3 GetScale()
  {
    Bounds bb = TG.GlobalBoundBox;

    float x = Mathf.Abs(bb.max.x);
    float z = Mathf.Abs(bb.max.z);
    float max = z;
    // For example, max x 40 and max z 25 give sc = 20 / 40 = 0.5 on x and z, with y left at 1.
    if(x > z) max = x;

    float sc = StandardScale / max;
    return new Vector3(sc,1,sc);
  }

  void OnDisable ()
  {

  }

	// Update is called once per frame
	void Update () 
  {
    transform.Rotate( 0,Time.deltaTime*25,0 );
  }
}
