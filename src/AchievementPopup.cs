/*
 * Waits a second, then slides the GUI text from StartPosition to EndPosition over OnTime.
 * PauseTime after that slide starts, it slides back over OffTime and the object is destroyed when
 * that ends. "AchievementPopupOn" and "AchievementPopupOff" broadcasts mark the start and the end.
 */
using UnityEngine;
using System.Collections;

public class AchievementPopup : MonoBehaviour {
	
	public Vector3 StartPosition = new Vector3(1.0f,0.01f,0.0f);
	public Vector3 EndPosition = new Vector3(0.51f,0.01f,0.0f);
	
	public float OnTime = 1.0f;
	public float PauseTime = 1.5f;
	public float OffTime = 1.0f;
	
	void Start()
	{
		DontDestroyOnLoad(this);
		
		Messenger .Broadcast ("AchievementPopupOn");
		
		transform.position = StartPosition;
		
		StartCoroutine(WaitAndReturn(PauseTime,OffTime));	
	}
	
	public void SetMessage( string m)
	{
		guiText.text = m;	
	}
	
	IEnumerator WaitAndReturn( float _pause,float _fadeoff)
	{
		yield return new WaitForSeconds(1.0f);
    	iTween.MoveTo(gameObject, EndPosition, OnTime);
		yield return new WaitForSeconds(_pause);
    	iTween.MoveTo(gameObject, StartPosition,_fadeoff);
		yield return new WaitForSeconds(_fadeoff);
		
		Messenger .Broadcast ("AchievementPopupOff");
		
		Destroy(gameObject);
	}
	 
	void Update()
	{
	
	}
	
}
