using UnityEngine;

public class TestClone : MonoBehaviour {

    public GameObject Pre;

    public TrackPiece TPPre;

    void Start()
    {
        // Each Instantiate call adds a separate clone to the scene at Start.
        TrackPiece TrackP = (TrackPiece)Instantiate(TPPre);
        // Reassigning only drops the first reference; the first clone stays alive.
        TrackP = (TrackPiece)Instantiate(TPPre);
    }
	
	// Update is called once per frame
	void Update () 
    {
	
	}
}
