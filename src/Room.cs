using UnityEngine;

/// <summary>
/// When the interface marks a slow machine, this disables the listed extra objects at scene start.
/// </summary>
public class Room : MonoBehaviour {
	
private Interface GCinterface;
	public GameObject[] SlowRemoveObjects;
	
	// Use this for initialization
	void Start () {
		GameObject go=GameObject.FindWithTag("Interface");
		GCinterface=(Interface)go.GetComponent(typeof(Interface));
		
		foreach (GameObject extra in SlowRemoveObjects)
		{
			if (GCinterface.SlowMachine)
			{
			// low spec machine, we dont want those extras !
			extra.SetActiveRecursively(false);
			}
			
		}
		
	}
		
	// Update is called once per frame
	void Update () {
	
	}
}
