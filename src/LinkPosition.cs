using UnityEngine;

public class LinkPosition : MonoBehaviour {
	
	public Transform link;
	private Transform thisTransform;
	
	// Use this for initialization
	void Start () {
	thisTransform=transform;
	}
	
	// Update is called once per frame
	void Update () {
	if (link)
	{
	// The object sits 3 units above the linked transform every frame, but only while a link is
	// set.
	thisTransform.position=link.position+new Vector3(0,3,0);
	}
	}
}
