/*
 * Moves two pins around the left and right tracks by advancing 0–1 spline parameters that wrap,
 * and steers a rigidbody to follow the heading of the left track. Each frame it applies a yaw
 * impulse proportional to how much that heading changed. When the change passes 5 degrees it
 * breaks the hinge and throws the body, and after that only the pins keep moving.
 */
using UnityEngine;


public class Test : MonoBehaviour {

	public TrackGenerator TrackGen;
	
	public Transform LeftPin;
	public Transform RightPin;

	public float LeftCounterSpeed=0.001f;
	public float RightCounterSpeed=0.001f;
	
	
	public Rigidbody RB;
	
	public Vector3 eulerAngleVelocity=new Vector3(0, 100, 0);	

	public float LeftCounter,RightCounter;

	public GUIText info;
	public float LastAngle;
	public float pulse;

	bool broken=false;

	// Use this for initialization
	void Start () {
		
		LeftCounter=0;
		RightCounter=0;
		
		pulse=0;
	}
	
	void FixedUpdate () {
			
	}
	
	/// <summary>
	/// Gives the left track's heading in the XZ plane from samples at t and t+0.01. Because
	/// Vector3.Angle only spans 0–180, the sign of x picks the side: direction (1,0,0) gives 90 and
	/// (-1,0,0) gives 270.
	/// </summary>
	float AngleChange(CRSpline spline,float t)
	{
		Vector3 P0,P1;
		
		P0=TrackGen.LeftTrack.Interp(t);
		P0.y=0;
		
		t+=0.01f;
		if(t>1)t--;
			
		P1=TrackGen.LeftTrack.Interp(t);
		P1.y=0;
		
		

		Vector3 D= P1-P0;
		
		Debug.DrawLine(P0,P0+Vector3.forward*5,Color.yellow);
		Debug.DrawLine(P0,P0+D*5,Color.red);
		
		if(D.x>0)
			return(Vector3.Angle(Vector3.forward,D));
		else
			return(360-Vector3.Angle(Vector3.forward,D));
	}

	
	// Update is called once per frame
	void Update () {
	
		LeftCounter+=LeftCounterSpeed*Time.deltaTime;
		
		// Keeps the parameter in 0–1 so that a negative speed also loops.
		if(LeftCounter>1)LeftCounter--;
		if(LeftCounter<0)LeftCounter++;


		LeftPin.position=TrackGen.LeftTrack.Interp(LeftCounter);
		RightCounter+=RightCounterSpeed*Time.deltaTime;
		if(RightCounter>1)RightCounter--;
		RightPin.position=TrackGen.RightTrack.Interp(RightCounter);
		
		
		if(broken)return;
		
		float A=AngleChange(TrackGen.LeftTrack,LeftCounter);
		
		// DeltaAngle takes the shortest signed difference, so going from 359 to 1 gives 2 rather
		// than -358.
		float yaw=Mathf.DeltaAngle(LastAngle,A);
		info.text="Angle "+A+" LA"+LastAngle+"  yav "+yaw;
		LastAngle=A;
		
		// Ignores changes within ±1 degree, and above that applies 2 torque units per degree.
		if(yaw<-1 || yaw>1)
		{
		
			float P=2*yaw;
			
			RB.AddTorque(Vector3.up*P,ForceMode.Impulse);
		}
		
		// LastAngle starts at 0, so the first frame can show a large jump, and the LeftCounter
		// above 0.2 condition stops that jump breaking the hinge at the start.
		if(Mathf.Abs(yaw)>5 && LeftCounter>0.2f)
		{
			broken=true;
			RB.mass=2;
			RB.drag=1;
			// With both limits at zero, any load on the hinge breaks it.
			RB.gameObject.hingeJoint.breakForce=0;
			RB.gameObject.hingeJoint.breakTorque=0;
			
			
			
			RB.AddTorque(Vector3.forward*(yaw*10));
			
			RB.AddRelativeForce(Vector3.forward*30,ForceMode.VelocityChange);	
			RB.AddRelativeForce(Vector3.up*15,ForceMode.VelocityChange);
			
				
		}
	}
}
