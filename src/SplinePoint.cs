/*
 * Marks a spline control point in the editor with two crosses centred on its position: a 0.1-unit
 * magenta cross along X and Z, and a small pale yellow diagonal one.
 */
using UnityEngine;
                                                            
public class SplinePoint : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnDrawGizmos()
	{
		Gizmos.color = new Color(1,0.2f,1,1);
        // Subtracting opposite offsets draws each line from 0.05 on one side of the position to
        // 0.05 on the other.
        Gizmos.DrawLine(gameObject.transform.position - new Vector3(-0.05f,0,0), gameObject.transform.position -new Vector3(0.05f,0,0) );
        Gizmos.DrawLine(gameObject.transform.position - new Vector3(0,0,-0.05f), gameObject.transform.position - new Vector3(0,0,0.05f) );
		
		Gizmos.color = new Color(1,1,0.5f,1);
        Gizmos.DrawLine(gameObject.transform.position - new Vector3(-0.01f,0,-0.01f), gameObject.transform.position -new Vector3(0.01f,0,0.01f) );
        Gizmos.DrawLine(gameObject.transform.position - new Vector3(0.01f,0,-0.01f), gameObject.transform.position - new Vector3(-0.01f,0,0.01f) );
	
  }
	
}
