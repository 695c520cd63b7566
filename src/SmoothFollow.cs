/*
 * Moves this object in x and y to trail a target with SmoothDamp, but only when UpdateFollowCam is
 * called; z is never changed.
 */
using UnityEngine;

// This class is used to follow the car on the track screen.

public class SmoothFollow : MonoBehaviour 
{

	public Transform target;
	public float smoothTime = 0.3f;

	private Transform thisTransform;
	private Vector2 velocity;
	
	void Awake()
	{
		thisTransform = transform;	
	}
	
	float GetWrapDistance( float a, float b, float mod )
	{
		// Gives the shorter gap between two positions on a loop of length mod, e.g. 350 and 10 on
		// a loop of 360 give 340, which folds to 20.
		var dist = Mathf.Abs( a - b ) % mod;
		if( dist > ( mod / 2 ) )
			dist = mod - dist;
		
		return dist;
	}
	
	void LateUpdate ()
	{
		

	}
	
	public void UpdateFollowCam()
	{
		Vector3 position = thisTransform.position;
		Vector3 TargetPosition = target.position;
		
		TargetPosition.y -= 100;
		// On screens 480, 768 or 1024 pixels high, the height is replaced by a fixed value instead
		// of the target minus 100.
		if( Screen.height==(240*2))
		{
			TargetPosition.y = 80;
		}
		if( Screen.height==(384*2))
		{
			TargetPosition.y = 60;
		}
		if( Screen.height==(512*2))
		{
			TargetPosition.y = 80;
		}
		
		position.x = Mathf.SmoothDamp( thisTransform.position.x, TargetPosition.x, ref velocity.x, smoothTime );
		position.y = Mathf.SmoothDamp( thisTransform.position.y, TargetPosition.y, ref velocity.y, smoothTime );
		
		thisTransform.position = position;
	}
	
	public void Init()
	{
	
		Vector3 position = thisTransform.position;
		Vector3 TargetPosition = target.position;
		
		TargetPosition.y -= 100;
		
		// Snaps to the target minus 100 in y, then runs one damped step so that the
		// screen-specific heights apply.
		position.x = TargetPosition.x;
		position.y = TargetPosition.y;
		thisTransform.position = position;
		UpdateFollowCam();
	}
}
