/*
 * Shows a single "Loading" bar, waits half a second, then loads the scene whose name was saved in
 * PlayerPrefs under the key Load. Start finds GuiController and Interface by tag, chooses the font
 * by resolution, builds the bar and starts the WaitAndLoad coroutine; the other methods are empty.
 */
using UnityEngine;
using System.Collections;

public class Loading:MonoBehaviour 
{	
	public Font MenuFont;
	public Font MenuFontX2;
	private GuiController GC;
	private Interface GCinterface;
	
	void Start () 
	{
			GameObject GUICtr = GameObject.FindWithTag("GuiController");
			GC = (GuiController)GUICtr.GetComponent(typeof(GuiController));

			 GUICtr = GameObject.FindGameObjectWithTag("Interface");
			GCinterface = (Interface)GUICtr.GetComponent(typeof(Interface));
			
		string Trg;

		Font CFont = MenuFont;
		
		if(GCinterface.ScreenResolution == Interface._ScreenResolution.iPad 
		|| GCinterface.ScreenResolution == Interface._ScreenResolution.iPhone4)
		{
			CFont = MenuFontX2;
		}
		
		Trg ="Loading";
		float yoffset =0.0f;
		
		GC.CreateNew(Trg);
		GC.Activate(Trg,true);
		GC.ImageActive(Trg,true);
		GC.SetImage(Trg,"BarRight");
		// Unlike the other screens' bars, this one starts at y = -1 and targets the screen centre
		// at y = 0.
		GC.SetPosition(Trg,new Vector3(0,-1,0));
		GC.SetTarget(Trg,new Vector3(0,yoffset,0));
		GC.SetImageAnchor(Trg,TextAnchor.MiddleCenter);
		GC.TextActive(Trg,true);
		GC.TextAlign(Trg,TextAlignment.Center,TextAnchor.MiddleCenter);
		GC.SetTextColour(Trg,new Color(0.95f, 0.81f, 0.18f, 1.0f));
		GC.SetFont(Trg,CFont);
		GC.SetText(Trg,"Loading");
		GC.SetImageColour(Trg,new Color(0.7f, 0.7f, 0.7f, 0.9f));
		GC.SetScale(Trg,0.75f, 0.75f);
		yoffset -=0.18f;  /// go down

		
		StartCoroutine(WaitAndLoad(0.5f));
			
	}
	
	IEnumerator WaitAndLoad(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
			
		// The key is read only after the wait, so a value saved during those 0.5 seconds is the
		// one that gets loaded.
		string Target = PlayerPrefs.GetString("Load",string.Empty);
		Application.LoadLevel(Target);
			
	}
	
	void Stop()
	{

	}

	void OnDisable()
	{
	}	
	
	void Update () 
	{
	
	}

}
