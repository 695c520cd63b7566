using UnityEngine;
public class Intro : MonoBehaviour {	
	
	// Assets
	public Texture Zalrizo;
	public Texture iPadallelor;
	public Texture iPadbillabong;
	
	private WWW www = null;
	
	/************************************
	*** AWAKE - 1st method called when level loads
	*************************************/
	void Awake () 
	{
		// The inset is offset by half the screen size so the texture is centred on its position
		// and covers the whole screen. For example, 1024x768 gives (-512, -384, 1024, 768).
		guiTexture.pixelInset = new Rect(-(Screen.width/2), -(Screen.height/2), Screen.width, Screen.height);
		guiTexture.texture = iPadbillabong;
	}
	
	/************************************
	*** UPDATE - called each cycle.
	*************************************/
	void FixedUpdate () 
	{		
		
	}	
	
	/************************************
	*** START - Called before the first frame update
	*************************************/
	void Start () 
	{		
		
		// Init player prefs
		PlayerPrefs.SetInt("Mode", 0);
		PlayerPrefs.SetInt("Cheat", 0);
		
		// Head
		PlayerPrefs.SetInt("BigHead", 0);
		
		// Board
		PlayerPrefs.SetInt("BigBoard", 0);
		
		// Wait
		StartCoroutine("Wait");
		
	}

	/* *******************************
	 * ********** UPDATE  ************
	 ********************************** */	
	// Update is called once per frame
	void Update () {
		

	}			
	
	// Pause
	System.Collections.IEnumerator Wait()
	{
		
		// Send Server details
		SendServerDetails();
		
		// The request gets about 6.1 seconds in total: 3 on the first image, 3 on Zalrizo and 0.1
		// on iPadallelor.
		yield return new WaitForSeconds(3);
		
		guiTexture.texture = Zalrizo;
		
		yield return new WaitForSeconds(3);
		 
		guiTexture.texture = iPadallelor;
		
		yield return new WaitForSeconds(0.1f);
		
		CheckServerResults(2);
		
	}	
	
	void SendServerDetails()
	{
	  string s1 = "normal";
	  string message = "BSTLite";
	  string version = "1.0.1";
	  string platform = "Unknown";
	  string link = "Unknown";
	  int first_time = 0;
	
	  // The string values are URL-escaped. first_time is an int, so it goes in as plain digits.
	  string url =  "http://www.stats-host.example/APP/send.php?" + "reg1=" + WWW.EscapeURL(link) + "&reg2=" + WWW.EscapeURL(s1) + "&reg3=" + WWW.EscapeURL(message) + "&reg4=" + first_time + "&reg5=" + WWW.EscapeURL(version) + "&reg6=" + WWW.EscapeURL(platform);
	  Request(url);
	}

	// 3 levels of timeout
	void CheckServerResults( int timeout )
	{
		
	   // Check its not already null
	   if (www != null)
	   {        	        
	        for (int i = 0; (i < timeout && !www.isDone); i++)
	                StartCoroutine(SleepSecs(1));

	        // News is written only if the request has finished by this point. Otherwise any
	        // previously saved News stays as it was.
	        if (www.isDone)
	        {
	            string newsText = www.text;
	            // The returned text uses <br> line breaks. They are stored as newlines for
	            // display.
	            newsText = newsText.Replace("<br>", "\n");
	
	            PlayerPrefs.SetString("News", newsText);
	        
	        }
	   }
		
	}		
	
	void Request(string url)
	{
	    www = null;
	    // This replaces any earlier request. CheckServerResults reads only this one.
	    www = new WWW(url);
	}	
				
						
	
	// An actual waiting routine
	System.Collections.IEnumerator SleepSecs(float secs)
	{
		yield return new WaitForSeconds(secs);
	}				
	
}
