/*
 * Runs the start-light countdown when startgame is broadcast. It shows the board, broadcasts
 * Ready, flashes the lights three times, counts 5 down to 0 on a grid of LED sprites with a beep
 * every half second, then broadcasts Go and hides itself. From startgame to Go takes 1 + 3 × 0.2 +
 * 5 × 0.5 = 4.1 s. GameController reacts to Go by sliding its HUD into place.
 */
using UnityEngine;
using System.Collections;

public class GuiStartControl : MonoBehaviour 
{
	public PackedSprite Board;
	public PackedSprite Green;
	public PackedSprite Red;
	
	public float MinY=-.4f;
	public float MaxY=.4f;
	
	public PackedSprite[] Leds;
	
	private GameController GM;
	private Transform thisTransform;
	private Interface GCinterface;
	
	void Start () 
	{	
		GameObject GO=GameObject.FindWithTag("GameController");
		GM=(GameController)GO.GetComponent(typeof(GameController));
		
		GO=GameObject.FindWithTag("Interface");
		GCinterface=(Interface)GO.GetComponent(typeof(Interface));
	
		thisTransform = transform;
		
		Messenger.AddListener("startgame",StartGame);	
	}
	
	void StartGame()
	{
		StartCoroutine(StartControl());
	}
	
	void OnDisable()
	{
		Messenger.RemoveListener("startgame",StartGame);		
	}
	
	void Update ()
	{
	}
	
	
	/// <summary>
	/// Each flash is 0.1 s green with all LEDs on, then 0.1 s red with all of them off.
	/// </summary>
	IEnumerator StartControl()
	{
		Board.Hide(false);
		Messenger.Broadcast("Ready");
		yield return new WaitForSeconds(1);
		for(int f=0;f<3;f++)
		{
			GreenOn();			
			TurnOnLights();
			yield return new WaitForSeconds(0.1f);
			RedOn();
			TurnOffLights();
			yield return new WaitForSeconds(0.1f);
		}
		
		LedFive();
		GCinterface.AudioControl.PlayBeep1();
		yield return new WaitForSeconds(0.5f);
		
		LedFour();
		GCinterface.AudioControl.PlayBeep1();
		yield return new WaitForSeconds(0.5f);

		LedThree();
		GCinterface.AudioControl.PlayBeep1();
		yield return new WaitForSeconds(0.5f);
		
		LedTwo();
		GCinterface.AudioControl.PlayBeep1();
		yield return new WaitForSeconds(0.5f);
		
		LedOne();
		GCinterface.AudioControl.PlayBeep1();
		yield return new WaitForSeconds(0.5f);
		
		LedZero();
		GreenOn();
		
		Messenger.Broadcast("Go");
		// The final beep passes 1.01 to PlayBeep1, unlike the earlier ones.
		GCinterface.AudioControl.PlayBeep1(1.01f);

		yield return new WaitForSeconds(0.5f);
		Board.Hide(true);
		TurnOffLights();
		Red.Hide(true);
		Green.Hide(true);
		
		// Deactivating the object ends the sequence, and its children go inactive with it.
		gameObject.SetActiveRecursively(false);
	}	
	
	
	void GreenOn()
	{
		Red.Hide(true);
		Green.Hide(false);	
	}
	 
	void RedOn()
	{
		Red.Hide(false);
		Green.Hide(true);
	}
	
	/// <summary>
	/// Each digit routine clears every LED and then shows a fixed set of indices between 0 and 14,
	/// so Leds must hold at least 15 sprites.
	/// </summary>
	void LedZero()
	{
		TurnOffLights();
		Leds[0].Hide(false);Leds[1].Hide(false);Leds[2].Hide(false);Leds[3].Hide(false);
		Leds[5].Hide(false);Leds[6].Hide(false);       Leds[8].Hide(false);Leds[9].Hide(false);
		Leds[11].Hide(false);Leds[12].Hide(false);Leds[13].Hide(false);Leds[14].Hide(false);
	}
	
	void LedOne()
	{
		TurnOffLights();
		Leds[1].Hide(false);
		Leds[3].Hide(false);Leds[4].Hide(false);
		Leds[7].Hide(false);
		Leds[10].Hide(false);
		Leds[12].Hide(false);Leds[13].Hide(false);Leds[14].Hide(false);				
	}
	
	void LedTwo()
	{
		TurnOffLights();
		Leds[0].Hide(false);Leds[1].Hide(false);
		Leds[5].Hide(false);Leds[6].Hide(false);Leds[7].Hide(false);
		Leds[9].Hide(false);
		Leds[12].Hide(false);Leds[13].Hide(false);Leds[14].Hide(false);		
	}
	
	void LedThree()
	{
		TurnOffLights();
		Leds[0].Hide(false);Leds[1].Hide(false);
		Leds[5].Hide(false);Leds[7].Hide(false);Leds[8].Hide(false);
		Leds[11].Hide(false);
		Leds[12].Hide(false);Leds[13].Hide(false);
	}
	
	void LedFour()
	{
		TurnOffLights();
		Leds[0].Hide(false);Leds[2].Hide(false);Leds[3].Hide(false);
		Leds[5].Hide(false);Leds[6].Hide(false);Leds[7].Hide(false);Leds[8].Hide(false);
		Leds[11].Hide(false);
		Leds[14].Hide(false);
	}
	
	void LedFive()
	{
		TurnOffLights();
		Leds[0].Hide(false);Leds[1].Hide(false);Leds[2].Hide(false);Leds[3].Hide(false);
		Leds[6].Hide(false);Leds[7].Hide(false);Leds[8].Hide(false);
		Leds[11].Hide(false);Leds[12].Hide(false);Leds[13].Hide(false);Leds[14].Hide(false);
	}
	
	void TurnOffLights()
	{
		foreach(PackedSprite Led in Leds)
		{
			Led.Hide(true);
		}
	}
	
	void TurnOnLights()
	{
		foreach(PackedSprite Led in Leds)
		{
			Led.Hide(false);
		}
	}
}
