using UnityEngine;

/// <summary>
/// Has no behaviour yet; it exists so it can be attached to objects.
/// </summary>
public class NetworkSync : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
