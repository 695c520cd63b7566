/*
 * Animates the MiffyFade object's scale each frame from CurrentScale toward TargetScale, then
 * deactivates it and stops for good.
 */
using UnityEngine;

/*
	Uses a sprite to fade.
	
	
*/

public class SceneFader : MonoBehaviour
{
	
	
	public PackedSprite FullScreenSprite;
	
	private Color CurrentColor = new Color(0.0f,0.0f,0.0f,1.0f);
	private Color TargetColor  = new Color(0.0f,0.0f,0.0f,0.0f);
	public  float CurrentScale = 0.01f;
	public  float TargetScale = 10.0f;
	
	public GameObject MiffyFade;
	
	
	private float FadeTime;
	private bool  FadeRunning;
	
	
	
	GuiController GC;
	
	
	
	void Awake()
	{
		GameObject gcobject = GameObject.FindGameObjectWithTag("GuiController");
		GC = (GuiController)gcobject.GetComponent(typeof(GuiController));
		
		
		FadeTime = 0.0f;
		FadeRunning = true;
		
	}
	
	void Start()
	{
		

	}
	
	void Update()
	{
		if( !FadeRunning ) return ;	
		
		// FadeTime grows by a hundredth of the elapsed time, so the 0.05 cutoff arrives after
		// about five seconds; each step starts from the last scale.
		FadeTime+= Time.deltaTime*0.01f;
		FadeTime = Mathf.Clamp01(FadeTime);
		CurrentScale =  Mathfx.Sinerp(CurrentScale, TargetScale, FadeTime);
		
		MiffyFade.transform.localScale =  new Vector3(CurrentScale,CurrentScale,1);
		if( FadeTime>=0.05f )
		{
			FadeRunning = false;
			MiffyFade.SetActiveRecursively(false);
		}
	}
}
