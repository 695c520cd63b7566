/*
 * Shows one store item, chosen by FE.StoreViewIndex. Name, description and cost panels rise from y
 * -2 to stacked targets, while Back and Buy bars come in from the sides. Back sends
 * ChangeScreen(Store) upward. In the editor, Buy calls TestBuy. On a device, it calls Buy, starts
 * the spinner and sets Purchasing, which blocks taps until Update sees BuyActive go false. Update
 * then stops the spinner and leaves the screen if DidBuy. Stop removes the five elements and
 * destroys the object.
 */
using UnityEngine;

public class StoreInfo : MonoBehaviour
{
public Font MenuFont, MenuFontX2, SmallFont;
public float XModulo = 300;
public float CurrentX, WantX;
public int StoreIndex;

public bool EditorMode;
public int NumItems;
public GameObject Slider;
GuiController GC;

float Min, Max;

Vector2 FirstTouch;
bool Purchasing;

Interface GCinterface;

FEControl FE;

void Start ()
{
  GameObject temp = GameObject.FindWithTag("GuiController");
  GC = (GuiController)temp.GetComponent(typeof(GuiController));
  temp = GameObject.FindWithTag("Interface");
  GCinterface = (Interface)temp.GetComponent(typeof(Interface));
  temp = GameObject.FindWithTag("FEControl");
  FE = (FEControl)temp.GetComponent(typeof(FEControl));
  
  // At iPad or iPhone4 resolution everything steps up one font size: the buttons use MenuFontX2
  // and the panels use MenuFont.
  Font mf = MenuFont;
  Font sf= SmallFont;
  if(GCinterface.ScreenResolution == Interface._ScreenResolution.iPad
   ||GCinterface.ScreenResolution == Interface._ScreenResolution.iPhone4)
  {
    mf = MenuFontX2;
    sf = MenuFont;
  }
  
  Purchasing = false;
  
  StoreIndex = FE.StoreViewIndex;
  
  string ti;
  float h=0.25f;
  float xa = 0f;
  
  ti = "Name";
  GC.CreateNew(ti);
  GC.Activate(ti,true);
  GC.ImageActive(ti,true);
  GC.SetImage(ti, "white");

  GC.SetPosition(ti, new Vector3(xa,-2,0));
  GC.SetTarget(ti, new Vector3(xa,h,0));
  GC.SetImageAnchor(ti, TextAnchor.MiddleCenter);
  GC.TextActive(ti,true);
  GC.TextAlign(ti, TextAlignment.Center, TextAnchor.MiddleCenter );
  GC.SetTextColour(ti, Color.white);
  GC.SetFont(ti,sf);
  GC.SetText(ti,GCinterface.StoreInterface.RequestNameWithIndex(StoreIndex));
  GC.SetImageColour(ti, new Color(0.1f,0.1f,0.1f,0.6f));
  GC.SetScale(ti,18,2);
  h-=0.14f;  
  h-=0.14f;  
  
  ti = "Desc";
  GC.CreateNew(ti);
  GC.Activate(ti,true);
  GC.ImageActive(ti,true);
  GC.SetImage(ti, "white");

  GC.SetPosition(ti, new Vector3(xa,-2,0));
  GC.SetTarget(ti, new Vector3(xa,h,0));
  GC.SetImageAnchor(ti, TextAnchor.MiddleCenter);
  GC.TextActive(ti,true);
  GC.TextAlign(ti, TextAlignment.Center, TextAnchor.MiddleCenter );
  GC.SetTextColour(ti, Color.white);
  GC.SetFont(ti,sf);
  GC.SetText(ti,GCinterface.StoreInterface.RequestDescWithIndex(StoreIndex));
  GC.SetImageColour(ti, new Color(0.1f,0.1f,0.1f,0.6f));
  // Desc gets 18x8, four times the height of Name's 18x2 panel, and Cost gets a narrower 9x2.
  GC.SetScale(ti,18,8);
  h-=0.14f;  
  h-=0.14f;  
  
  ti = "Cost";
  GC.CreateNew(ti);
  GC.Activate(ti,true);
  GC.ImageActive(ti,true);
  GC.SetImage(ti, "white");

  GC.SetPosition(ti, new Vector3(xa,-2,0));
  GC.SetTarget(ti, new Vector3(xa,h,0));
  GC.SetImageAnchor(ti, TextAnchor.MiddleCenter);
  GC.TextActive(ti,true);
  GC.TextAlign(ti, TextAlignment.Center, TextAnchor.MiddleCenter );
  GC.SetTextColour(ti, Color.white);
  GC.SetFont(ti,sf);
  GC.SetText(ti,GCinterface.StoreInterface.RequestCostWithIndex(StoreIndex));
  GC.SetImageColour(ti, new Color(0.1f,0.1f,0.1f,0.6f));
  GC.SetScale(ti,9,2);
  h-=0.14f;  
  
  ti = "stback";
  h=-0.4f;
  GC.CreateNew(ti);
  GC.Activate(ti,true);
  GC.ImageActive(ti,true);
  GC.SetImage(ti, "BarLeft");

  GC.SetPosition(ti, new Vector3(-2,h,0));
  GC.SetTarget(ti, new Vector3(-0.45f,h  ,0));
  GC.SetImageAnchor(ti, TextAnchor.MiddleCenter);
  GC.TextActive(ti,true);
  GC.TextAlign(ti, TextAlignment.Center, TextAnchor.MiddleCenter );
  GC.SetTextColour(ti, new Color(0.95f,0.81f,0.18f,1));
  GC.SetFont(ti,mf);
  GC.SetText(ti,"Back");
  GC.SetImageColour(ti, new Color(0.7f,0.7f,0.7f,0.9f));
  GC.SetScale(ti,0.5f,0.5f);
  GC.SetTextOffset(ti, new Vector2(0.06f,0f));
  GC.DoubleCollision(ti, true);

  ti = "buy";
  GC.CreateNew(ti);
  GC.Activate(ti,true);
  GC.ImageActive(ti,true);
  GC.SetImage(ti, "BarRight");

  GC.SetPosition(ti, new Vector3(2,h,0));
  // The Buy bar gets a target only when GetPurchasedByIndex returns 0; otherwise it stays at x 2,
  // where it was placed.
  if(GCinterface.StoreInterface.GetPurchasedByIndex(StoreIndex)==0)
  {
    GC.SetTarget(ti, new Vector3(0.45f,h,0));
  }
  
  GC.SetImageAnchor(ti, TextAnchor.MiddleCenter);
  GC.TextActive(ti,true);
  GC.TextAlign(ti, TextAlignment.Center, TextAnchor.MiddleCenter );
  GC.SetTextColour(ti, new Color(0.95f,0.81f,0.18f,1));
  GC.SetFont(ti,mf);
  GC.SetText(ti,"Buy");
  GC.DoubleCollision(ti, true);
  GC.SetImageColour(ti, new Color(0.7f,0.7f,0.7f,0.9f));
  GC.SetScale(ti,0.5f,0.5f);
  GC.SetTextOffset(ti, new Vector2(-0.06f,0f));

  
  

  // This is subscribed here and removed in OnDisable.
  Messenger<TouchInformation>.AddListener("TouchTap", 
        new Callback<TouchInformation>(TouchTap));
  
  Max = 0;
  Min = -600;
}

/// <summary>
/// The element names here must match the five created in Start.
/// </summary>
void Stop ()
{
  GC.Exit("Name");
  GC.Exit("Desc");
  GC.Exit("Cost");
  GC.Exit("stback");
  GC.Exit("buy");
  Destroy(this.gameObject);
}


void OnDisable ()
{
  Messenger<TouchInformation>.RemoveListener("TouchTap", 
      new Callback<TouchInformation>(TouchTap));

}

// Touch Input
void TouchTap (TouchInformation TI)
{
  // While a device purchase is pending, all taps, Back included, are ignored.
  if(Purchasing) return;


  if (GC.CheckForTap("stback",(int)TI.Position.x,(int)TI.Position.y) == true)
  {
    gameObject.SendMessageUpwards("ChangeScreen",FEControl.Screens.Store);
  }
  if (GC.CheckForTap("buy",(int)TI.Position.x,(int)TI.Position.y) == true)
  {
    GCinterface.AudioControl.PlayBeep5();
    // The editor path sets neither Purchasing nor the spinner, so Update never waits on it.
    if(Application.isEditor)
    {
      GCinterface.StoreInterface.TestBuy(StoreIndex);
    }
    else
    {
      GCinterface.StoreInterface.Buy(StoreIndex);
      GCinterface.StartSpinner();
      Purchasing = true;
    }
  }
}

// Update is called once per frame
void Update ()
{
  // The texts are rewritten every frame, so they show whatever the store interface returns later,
  // not just the values read in Start.
  GC.SetText("Name",GCinterface.StoreInterface.RequestNameWithIndex(StoreIndex));
  GC.SetText("Desc",GCinterface.StoreInterface.RequestDescWithIndex(StoreIndex));
  GC.SetText("Cost",GCinterface.StoreInterface.RequestCostWithIndex(StoreIndex));

  if(Purchasing)
  {
    // This polls once per frame. If DidBuy is false, the screen stays open with taps enabled
    // again.
    if(GCinterface.StoreInterface.BuyActive() == false)
    {
      Purchasing = false;
      GCinterface.StopSpinner();
      if(GCinterface.StoreInterface.DidBuy())
      {
        gameObject.SendMessageUpwards("ChangeScreen",FEControl.Screens.Store);
      }
    }
  }
}
}
