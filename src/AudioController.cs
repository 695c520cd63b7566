using UnityEngine;

// This class handles all of the sound generated beeps and music.
public class AudioController : MonoBehaviour 
{
	// Set the pitch and volume of the beep sounds.
	
	public AudioSource Beep1;
	public AudioSource Beep2;
	public AudioSource Beep3;
	public AudioSource Beep4;
	public AudioSource Beep5;
	public AudioSource Music;
		
	void OnApplicationPause( bool closed )
	{
		#if (UNITY_IPHONE && !UNITY_EDITOR) || UNITY_ANDROID
		if( !closed )
		{
		   Music.Play();	
		}
		#endif
	}
	
	void OnApplicationFocus()
	{
		#if (UNITY_IPHONE && !UNITY_EDITOR) || UNITY_ANDROID
		   Music.Play();	
		#endif
	}
	
	public void PlayBeep1()
	{
		Beep1.pitch = 1.0f;
		Beep1.volume= 1.0f * GCinterface.EffectsVolume;
		Beep1.Play();
	}
	
	public void PlayBeep1( float _pitch )
	{
		Beep1.pitch = _pitch;
		Beep1.volume= 1.0f * GCinterface.EffectsVolume;
		Beep1.Play();
	}
	
	public void PlayBeep2()
	{
		Beep2.pitch = 1.0f;
		Beep2.volume= 1.0f * GCinterface.EffectsVolume;
		Beep2.Play();
	}
	
	public void PlayBeep2( float _pitch )
	{
		Beep2.pitch = _pitch;
		Beep2.volume= 1.0f * GCinterface.EffectsVolume;
		Beep2.Play();
	}
	public void PlayBeep3()
	{
		Beep3.pitch = 1.0f;
		Beep3.volume= 1.0f * GCinterface.EffectsVolume;
		Beep3.Play();
	}
	
	public void PlayBeep3( float _pitch )
	{
		Beep3.pitch = _pitch;
		Beep3.volume= 1.0f * GCinterface.EffectsVolume;
		Beep3.Play();
	}
	
	public void PlayBeep4()
	{
		Beep4.pitch = 1.0f;
		Beep4.volume= 1.0f * GCinterface.EffectsVolume;
		Beep4.Play();
	}
	
	public void PlayBeep4( float _pitch )
	{
		Beep4.pitch = _pitch;
		Beep4.volume= 1.0f * GCinterface.EffectsVolume;
		Beep4.Play();
	}
	public void PlayBeep5()
	{
		Beep5.pitch = 1.0f;
		Beep5.volume= 1.0f * GCinterface.EffectsVolume;
		Beep5.Play();
	}
	
	public void PlayBeep5( float _pitch )
	{
		Beep5.pitch = _pitch;
		Beep5.volume= 1.0f * GCinterface.EffectsVolume;
		Beep5.Play();
	}	
	
	Interface GCinterface;
	void Awake()
	{
		DontDestroyOnLoad(this);	
	}
	void Start()
	{
		GameObject InterfaceObject = GameObject.FindWithTag ("Interface");
		GCinterface = (Interface)InterfaceObject.GetComponent(typeof(Interface));
		
		Messenger .AddListener ("pause",new Callback(pause));
		Messenger .AddListener ("unpause",new Callback(unpause));
		
		SetMusicVolume();
	}
	
	void pause()
	{
		Music.Pause();
	}

	
	void unpause()
	{
		Music.Play();
	}
	
	public void SetMusicVolume()
	{
		Music.volume = GCinterface.MusicVolume;	
	}
	
	void Update()
	{
		
	}
}
