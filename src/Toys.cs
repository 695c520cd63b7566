/*
 * When the "trackbuilt" message arrives, places each DropToys object at a random ground spot clear
 * of the track's bounding boxes. Each placed toy's box is added to the list so that later toys
 * avoid it. On machines the Interface reports as slow, the toys are deactivated instead.
 */
using UnityEngine;
using System.Collections.Generic;


public class Toys : MonoBehaviour {
	
	public GameObject[] DropToys;
	
	public TrackGenerator TrackGen;
	List<Bounds> BoundBoxs;
	
	Interface GCinterface;
	
	// Use this for initialization
	void Start () {
	
		GameObject go;
		go = GameObject.FindWithTag("Interface");
		GCinterface=go.GetComponent(typeof(Interface)) as Interface;
		
		Messenger.AddListener("trackbuilt",trackbuilt);
	
				
	}

	void OnDisable()
	{
		Messenger.RemoveListener("trackbuilt",trackbuilt);
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	
	void trackbuilt()
	{
		Debug.Log("Track Built Drop Toys");

		BoundBoxs=new List<Bounds>();
		
		TrackGen.GetTrackBoxs(ref BoundBoxs);
		
		// Doubles only the first box, about its own centre, so GetTrackBoxs must return at least
		// one box.
		Bounds B=BoundBoxs[0];
		B.size*=2;
		BoundBoxs[0]=B;
		
		Debug.Log("Num Boxs"+BoundBoxs.Count);
		
		foreach	(GameObject go in DropToys)
		{
			if(GCinterface.SlowMachine)
			{
				go.SetActiveRecursively(false);
			}
			else
			{
				DropToy(go);
			}
		}
	}
	
	void OnDrawGizmos()
	{
		// Swallows the error when the list is still null before the first track build.
		try
		{
			foreach(Bounds B in BoundBoxs)
			{
				Gizmos.DrawWireCube(B.center,B.size);
			}
		}
		catch
		{
		}
		
	}
    
	void DropToy(GameObject go)
	{
		Renderer r=go.GetComponentInChildren<Renderer>();
		Bounds B=r.bounds;
		
		bool fits=false;
		int loop=10;
		// Makes up to 11 attempts, as loop counts down from 10 to -1. The integer Range calls give
		// x from -50 to 49 and z from -80 to 79.
		do
		{
			float RangeX=Random.Range(-50,50);
			float RangeZ=Random.Range(-80,80);
		
			//put it on the ground
			B.center=new Vector3(RangeX,0,RangeZ);
			// Tests the box centred at ground level, then raises it by half its height so it rests
			// on the ground.
			fits=CheckOverlap(B);
		
			//Better drop it
			B.center=new Vector3(RangeX,B.size.y/2,RangeZ);
			loop--;
		}
		while(!fits && loop>=0);
		
		if(!fits)
		{
			go.active=false;
			return;
		}
		
		BoundBoxs.Add(B);
		go.transform.position=B.center;
	}
	
	/// <summary>
	/// Returns true only when the box intersects none of the stored boxes.
	/// </summary>
	bool CheckOverlap(Bounds box)
	{
		foreach(Bounds B in BoundBoxs)
		{
			if(B.Intersects(box))
			{
				return(false);
			}
		}	
		
		return(true);
	}
}
