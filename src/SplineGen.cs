/*
 * Draws an editor gizmo for a closed curve through the children of SplineRoot, respaced to roughly
 * even gaps. GetPoints collects the children sorted by name and pads both ends for CRSpline.
 * OnDrawGizmos samples that spline and measures it, then calls CalcPoints repeatedly to find the
 * step length whose stepped points close the loop with a gap equal to the step. The chosen points
 * are padded the same way and drawn through a second CRSpline.
 */
using UnityEngine;
using System.Collections.Generic;

public class SplineGen : MonoBehaviour {
	
	public GameObject SplineRoot;
	
	// Use this for initialization
	void Start () {
	
	}
	
	void OnDrawGizmos()
	{
		float len=0;
		Vector3[] SamplePoints=GetPoints(ref len);
		
		if (SamplePoints==null)
		{
			return;
		}
			
		if (SamplePoints.Length<2)
		{
			return;
		}
		
		
		
		CRSpline crs=new CRSpline(SamplePoints);
		
		
		// The cast applies before the division: a len of 41.7 gives 41/2 = 20 samples, spread over
		// t from 0 to just under 1.
		int NumSamples=(int)len/2;
		
		Vector3[] slinepoints=new Vector3[NumSamples];
		
		float tinc=0;
		
		for (int ii=0;ii<NumSamples;ii++)
		{
			Vector3 newpoint= crs.Interp(tinc);
			slinepoints[ii]=newpoint;
			
			tinc+=1.0f/NumSamples;
		}
		
		float etotal=0;
		
		for (int ii=0;ii<NumSamples;ii++)
		{
			// The modulo adds the segment from the last sample back to the first, so etotal is the
			// loop length.
			etotal+=Vector3.Distance(slinepoints[ii],slinepoints[(ii+1) % NumSamples]);
		}		
		
		int TotalPoints=(int)etotal;
		int NumPoints=TotalPoints;
		
		NumPoints*=2;
		
		float Step=TotalPoints;
		
		Step/=2;
		
		
		
		// Starts near half a unit: an etotal of 100.6 gives TotalPoints 100, NumPoints 200 and a
		// Step of 50/100.6, about 0.497.
		Step /=etotal;
		
		
		etotal=Step;
		
		
		List<Vector3> NewPoints=new List<Vector3>(); 
		
		float BestStep=Step;
		float BestStepError=10000.0f;
		
		
		// Nudges Step up when the first-to-last gap is larger and down otherwise, remembering the
		// step with the smallest gap error across 100 passes.
		for (int pass=0;pass<100;pass++)
		{
			float gap=CalcPoints(NewPoints,slinepoints,Step,NumPoints,false);
			NewPoints.Clear();
			
			float stepdif=Step-gap;
			
			if (Mathf.Abs(stepdif)<Mathf.Abs(BestStepError))
			{
				BestStepError=stepdif;
				BestStep=Step;
			}
			
			if (gap>Step)
			{
				Step+=0.0001f;
			}
			else
			{
				Step-=0.00009f;
			}	
		}
		
	
		float finalGap=CalcPoints(NewPoints,slinepoints,BestStep,NumPoints,true);
		
		Debug.Log(finalGap-BestStep);
		
		// Same padding as GetPoints: the last point first, then all points, then the first two.
		Vector3[] splinepoints=new Vector3[NewPoints.Count+3];
		
		int count=0;
		
		splinepoints[count++]=NewPoints[NewPoints.Count-1];
		
		foreach (Vector3 point in NewPoints)
		{
			splinepoints[count++]=point;
		}
		
		splinepoints[count++]=NewPoints[0];
		splinepoints[count++]=NewPoints[1];
		
		crs=new CRSpline(splinepoints);
		
		crs.GizmoDraw(0);
	}
	
	/// <summary>
	/// Walks the closed sample loop, placing a point every Dist along it and returning the distance
	/// between the first and last placed points. remaining is measured from the current segment's
	/// start, so several points can land on one long segment.
	/// </summary>
	float CalcPoints(List<Vector3> newPoints,Vector3[] SamplePoints,float Dist,int NumPoints,bool draw)
	{
		Vector3 lastpoint=SamplePoints[0];
		
		
		if (draw)
		{
			Gizmos.color = new Color(0.0f,0.5f,1.0f,0.9f);
			
			Gizmos.DrawCube(lastpoint, new Vector3(0.1f,0.1f,0.1f));
			
		}
		
		newPoints.Add(lastpoint);
		
		float remaining=Dist;
		int arrayindex=1;
		for (int ii=1;ii<NumPoints+1;ii++)
		{
			bool readytostep=false;
			int limit=0;
			
			while (readytostep==false)
			{
				int lastindex=arrayindex-1;
				if (lastindex<0)
				{
					lastindex=SamplePoints.Length-1;
				}
				
				Vector3 delta=SamplePoints[arrayindex]-SamplePoints[lastindex];
				
				float mag=delta.magnitude;
				
				if (mag>remaining)
				{
					float scaledelta=remaining/mag;
					
					Vector3 newpoint=SamplePoints[lastindex]+delta*scaledelta;
					
					if (draw)
					{
					Gizmos.DrawCube(newpoint, new Vector3(0.1f,0.1f,0.1f));
					}
					
					
					newPoints.Add (newpoint);
					
					
					lastpoint=newpoint;
					
					readytostep=true;
					remaining+=Dist;
				}
				else
				{
					remaining-=mag;
					arrayindex++;
					if (arrayindex>SamplePoints.Length-1)
					{
						arrayindex=0;
					}	
				}
				
				
				limit++;
				// Caps the inner walk at eleven steps; when the cap is hit, this point is not
				// placed.
				if (limit>10)
				{
					readytostep=true;
				}
			}	
		}
		
		
		float check=Vector3.Distance(newPoints[0],newPoints[newPoints.Count-1]);
		
		return check;
		
	}
	
	
	void Update () {
		
	}
	
	/// <summary>
	/// Expects at least two children, since it reads transpoints[1]. len becomes the closed
	/// control-polygon length, starting with the hop from the last point to the first.
	/// </summary>
	Vector3[] GetPoints(ref float len)
	{
		if (SplineRoot!=null)
		{
			List<Component> points= new List<Component>(SplineRoot.GetComponentsInChildren(typeof(Transform))) ;
			List<Transform> transpoints=points.ConvertAll<Transform>(delegate(Component c) {return (Transform) c;});
			
			// GetComponentsInChildren includes the root's own transform, which is not a control
			// point.
			transpoints.Remove(SplineRoot.transform);
			
			transpoints.Sort(delegate(Transform a,Transform b) {return a.name.CompareTo(b.name);});
			
			Vector3[] SamplePoints=new Vector3[transpoints.Count+3];
			
			int counter=0;
			
			
			SamplePoints[counter++]=transpoints[transpoints.Count-1].position;
			
			len=0;
			
			foreach (Transform t in transpoints)
			{
				
				SamplePoints[counter++]=t.position;
				len+= Vector3.Distance(SamplePoints[counter-2],SamplePoints[counter-1]);
			}			
	
			SamplePoints[counter++]=transpoints[0].position;
			SamplePoints[counter++]=transpoints[1].position;
			
			return SamplePoints;
		}
		
		return null;
	}
	
}
