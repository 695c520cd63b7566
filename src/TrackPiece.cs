/*
 * Describes one track-piece prefab for TrackGenerator: LinkOut is where the next piece attaches,
 * the lane marker transforms feed the splines, and the spacing and flag fields are checked while
 * chaining. Its getters return world-space positions of these transforms.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TrackPiece : MonoBehaviour {

	public Transform LinkOut;
	public Transform[] LeftSpline;
	public Transform[] RightSpline;
	public GameObject Model;

	public string Name;
	public int TrackIndexNunber = 0;



	public enum TrackSpacing{
		Normal,
		Hairpin,
	}
	public TrackSpacing SpacingIn = TrackSpacing.Normal;
	public TrackSpacing SpacingOut = TrackSpacing.Normal;

	public bool SwitchPiece = false;
	public bool BoundHalfSize = false;
	public bool IllegalEnd = false;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// The tween runs for t + 0.1 seconds, but the object is destroyed after t.
	/// </summary>
	public void FlyToCenterAndDestroy(Vector3 target,float t){
		iTween.MoveTo(gameObject,target,t+0.1f);
		StartCoroutine( WaitAndKill(t) );
	}

	public void Kill(){
		Destroy(gameObject);
	}

	private IEnumerator WaitAndKill(float waitTime)	{
		yield return new WaitForSeconds(waitTime);
		
		Destroy (gameObject);
	}

	public void CurrentPieceFlash(){
	}

	public Vector3 GetLinkOutPosition(){
		return LinkOut.position;
	}

	/// <summary>
	/// TrackGenerator uses this marker as the start of the overlap probe segment.
	/// </summary>
	public Vector3 GetRightSplineOne(){
		return RightSpline[0].position;
	}

	public Quaternion GetLinkOutRotation(){
		return LinkOut.rotation;
	}

	public void AddSplinePoints(List<Vector3> TrackPoints,bool LeftTrack){
		if(LeftTrack){
			foreach(Transform t in LeftSpline)
				TrackPoints.Add(t.position);
		}else{
			foreach(Transform t in RightSpline)
				TrackPoints.Add(t.position);
		}
	}
}
