/*
 * Turns a track string of piece indices into a chain of instantiated piece prefabs, each placed at
 * the previous piece's link-out transform, checks that chain, and resamples the left and right
 * lane markers into evenly spaced CRSpline paths. InitPieceList parses the string into the
 * PlacedTrack list, and PieceListInstantiateAll or the coroutine CoPieceListInstantiateAll walks
 * that list through InstantiatePiece, which carries position, rotation, spacing and lane-switch
 * state from one piece to the next. BuildGameTrack runs parse and build, then ResetCenter, then
 * BuildSplines in that order, so the splines read marker positions after the generator has been
 * moved. PlacedTrack must be filled by InitPieceList before most other methods run.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class TrackGenerator : MonoBehaviour {

	/// <summary>
	/// The integer value of each entry indexes PreFabPieces and UsedPieces and is the number
	/// written into SaveString, so this order must match the prefab array.
	/// </summary>
	public enum Pieces{
		Stright,
		Left45,
		Right45,
		HalfStright,
		Grid,
		Quarter,
		Cross,
		Short,
		Left22,
		Right22,
		Eighth,
		LeftHairPin,
		RightHairPin,
		HairEnter,
		HairExit,
	};
	/// <summary>
	/// Per-entry record in PlacedTrack. Because it is a struct, callers copy an entry, change the
	/// copy and assign it back to the list.
	/// </summary>
	struct _PlacedTrack{
		public TrackPiece _TrackPieceInstance;
		public bool _TrackPieceInstanceDone;
		public Pieces _Piece;
		public Vector3 _InPos;
		public Quaternion _InRot;
		public Vector3 _OutPos;
		public Quaternion _OutRot;
		public Bounds _BoundBox;
		/// <summary>
		/// Together with _RayLine2, this marks the segment from the piece's first right-lane marker
		/// to its link-out, which SanityCheckTrack probes.
		/// </summary>
		public Vector3 _RayLine1;
		public Vector3 _RayLine2;
		/// <summary>
		/// Lane-swap state on entry to this piece. GetSplinePoints reads the opposite lane's
		/// markers for this piece when it is set.
		/// </summary>
		public bool _LaneSwitch;
		
		public _PlacedTrack(Pieces p){
			_TrackPieceInstance = null;
			_TrackPieceInstanceDone = false;
			_Piece = p;
			_InPos = Vector3.zero;
			_InRot = Quaternion.identity;
			_OutPos = Vector3.zero;
			_OutRot = Quaternion.identity;
			_BoundBox = new Bounds(Vector3.zero,Vector3.zero);
			_LaneSwitch = false;
			_RayLine1 =  Vector3.zero;
			_RayLine2 =  Vector3.zero;
		}
	}

	public Interface InterfacePrefab;

	public TrackPiece[] PreFabPieces;

	/// <summary>
	/// Link-out pose of the last built piece, where the next piece attaches. CreateFloatingTrack
	/// uses NextRotation.
	/// </summary>
	public Vector3 NextPosition = Vector3.zero;

	public Quaternion NextRotation = Quaternion.identity;

	/// <summary>
	/// Only PieceListInstantiateAll sets this to true, and only when the end of the chain closes on
	/// the start.
	/// </summary>
	public bool TrackIsLegal = false;

	/// <summary>
	/// Holds "=" followed by each piece index and a comma, so pieces 0, 5, 0 give "=0,5,0,". The
	/// track name is not included.
	/// </summary>
	public string SaveString = "";

	/// <summary>
	/// When true, the overlap check is skipped and the gizmos also draw both lane splines.
	/// </summary>
	public bool InitOnAwake = false;

	public bool EditorMode = false;

	public bool TrackSelectMode = false;


	/// <summary>
	/// Built by BuildSplines from resampled, padded points.
	/// </summary>
	public CRSpline LeftTrack;
	public CRSpline RightTrack;
	public float EndLoopDist = 0;

	public string Information = "";

	public Vector3 GlobalOffset = Vector3.zero;

	public Bounds GlobalBoundBox = new Bounds();

	/// <summary>
	/// Set to false while CoPieceListInstantiateAll is running.
	/// </summary>
	public bool BuilderFree = false;

	public bool BuilderTrackMade = false;

	/// <summary>
	/// Code in this class only ever sets this to true, each time Information gets a status message.
	/// </summary>
	public bool InformationChanged = false;

	private List<_PlacedTrack> PlacedTrack;

	private Interface GCinterface;

	/// <summary>
	/// Count per prefab index. It is cleared at each full rebuild and raised in InstantiatePiece.
	/// </summary>
	int[] UsedPieces;

	/// <summary>
	/// Becomes true on the first PieceListReset. DeleteAll and the gizmo drawing check it.
	/// </summary>
	private bool PlacedTrackInit = false;

	private bool QuitBuilder = false;

	public float LeftSplineLength = 0;
	public float RightSplineLength = 0;
	/// <summary>
	/// After BuildSplines, this holds the reciprocal of the average marker-path length of the two
	/// lanes.
	/// </summary>
	public double TotalLength;

	private int[] StandardPieceCount = new int[]{
		60,  //Pieces.Stright,			0:6
		60, //Pieces.Left45,				1:6
		0,  //Pieces.Right45,			2:6
		60,  //Pieces.HalfStright,		3:6
		-1,  //Pieces.Grid,				4:6
		60,  //Pieces.Quarter,			5:6
		6,  //Pieces.Cross,				6:6
		0,  //Pieces.Short,				7:6
		60,  //Pieces.Left22,				8:6
		0,  //Pieces.Right22,			9:6
		-1,  //Pieces.Eighth,				10:6
		10,  //Pieces.LeftHairPin,		11:6
		0,  //Pieces.RightHairPin,		12:6
		5,  //Pieces.HairEnter,		13:6
		5  //Pieces.HairExit,			14:6
	};

	private int[] Pack1PieceCount = new int[]{
		20,  //Pieces.Stright,			0:6
		22, //Pieces.Left45,			1:6
		0,  //Pieces.Right45,			2:6
		10,  //Pieces.HalfStright,		3:6
		-1,  //Pieces.Grid,				4:6
		12,  //Pieces.Quarter,			5:6
		4,  //Pieces.Cross,				6:6
		0,  //Pieces.Short,				7:6
		16,  //Pieces.Left22,				8:6
		0,  //Pieces.Right22,			9:6
		-1,  //Pieces.Eighth,				10:6
		8,  //Pieces.LeftHairPin,		11:6
		0,  //Pieces.RightHairPin,		12:6
		6,  //Pieces.HairEnter,			13:6
		0  //Pieces.HairExit,			14:6
	};

	private int[] Pack2PieceCount = new int[]{
		40,  //Pieces.Stright,			0:6
		32, //Pieces.Left45,			1:6
		0,  //Pieces.Right45,			2:6
		20,  //Pieces.HalfStright,		3:6
		-1,  //Pieces.Grid,				4:6
		12,  //Pieces.Quarter,			5:6
		6,  //Pieces.Cross,				6:6
		0,  //Pieces.Short,				7:6
		22,  //Pieces.Left22,				8:6
		0,  //Pieces.Right22,			9:6
		-1,  //Pieces.Eighth,				10:6
		10,  //Pieces.LeftHairPin,		11:6
		0,  //Pieces.RightHairPin,		12:6
		6,  //Pieces.HairEnter,		13:6
		0  //Pieces.HairExit,			14:6
	};


	public int NumTest = 200;

	
	// Use this for initialization
	void Awake ()
	{
		// PreFabPieces must already be assigned, because UsedPieces is sized from it. If no object
		// carries the "Interface" tag, GCinterface stays null.
		BuilderTrackMade = false;
		BuilderFree = true;
		PlacedTrackInit = false;

		TrackIsLegal = false;

		List<Vector3> LeftTrackList = new List<Vector3>();
		List<Vector3> RightTrackList = new List<Vector3>();

		GameObject go = GameObject.FindWithTag("Interface");
		if(go)
			GCinterface = (Interface)go.GetComponent(typeof( Interface ));

		UsedPieces = new int[PreFabPieces.Length];

		GlobalOffset = Vector3.zero;
		Debug.Log("Awake Done!");
	}
	
	// Use this for initialization
	void Start () 
	{
	}

	public void SetOffset(Vector3 v){
		GlobalOffset = v;
	}

	public void InitInterface()
	{
		GameObject go = GameObject.FindWithTag("Interface");
		GCinterface = (Interface)go.GetComponent(typeof( Interface ));
	}

	/// <summary>
	/// In a networked session, a received track string and lap count replace the locally selected
	/// track. A player always takes them; a server takes them only when ReceiveTrack is set.
	/// </summary>
	public void BuildGameTrack(){
		string TrackBuildString;
		TrackBuildString = GCinterface.GetTrackBuildString(GCinterface.SelectedTrackIndex);
		if(GCinterface.CommsInterface.IAmServer || GCinterface.CommsInterface.IAmPlayer){
			if(GCinterface.ReceiveTrack || GCinterface.CommsInterface.IAmPlayer){
				Debug.Log("Using Received Track");
				TrackBuildString = GCinterface.ReceivedTrack;
				GCinterface.Laps = GCinterface.ReceivedLaps;
			}
		}
		InitSavedTrack(TrackBuildString,true);
		ResetCenter();
		BuildSplines();

		Messenger.Broadcast("trackbuilt");
	}

	/// <summary>
	/// Appends to the caller's list without clearing it.
	/// </summary>
	public void GetTrackBoxs(ref List<Bounds> BoundBoxs){
		for(int i = 0; i < PlacedTrack.Count; i++){
			BoundBoxs.Add(PlacedTrack[i]._BoundBox);
		}
	}
	
	/// <summary>
	/// Builds and validates only; no recentering and no splines.
	/// </summary>
	public void BuildEditorTrack(){
		string TrackBuildString;
		TrackBuildString = GCinterface.GetTrackBuildString(GCinterface.SelectedTrackIndex);
		InitSavedTrack(TrackBuildString,true);
	}

	public int GetPieceCount(int index){
		
		int PieceCount = 99;

		return PieceCount;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Recomputes the full resampling on every draw. The two padding points at each end are drawn
	/// larger, in red at the front and green at the back.
	/// </summary>
	void OnDrawGizmosSelected() {
		Gizmos.color = new Color(1,0.5F,1,1);
		Gizmos.DrawWireCube(GlobalBoundBox.center, GlobalBoundBox.size);

		if(InitOnAwake){
			if(LeftTrack!=null && Application.isPlaying){
				Gizmos.color = Color.green;
				LeftTrack.GizmoDraw(0);
			}
			if(RightTrack!=null && Application.isPlaying){
				Gizmos.color = Color.yellow;
				RightTrack.GizmoDraw(0);
			}
		}

		if(PlacedTrackInit && Application.isPlaying){
				float splineLen = 0;
				Vector3[] SamplePoints = GetSplinePoints(false,ref splineLen);
				Vector3[] FinalPoints = BuildFinalPoints(SamplePoints,(int)splineLen);
				int ii = 0;
				foreach(Vector3 P in FinalPoints){	
						if(ii == 0){
							Gizmos.color = new Color(1,0,0,0.5F);
							Gizmos.DrawSphere(P, 0.5f);
						}else if(ii == 1){
							Gizmos.color = new Color(1,0,0,0.5F);
							Gizmos.DrawSphere(P, 0.4f);
						}else if(ii == (FinalPoints.Length-2)){
							Gizmos.color = new Color(0,1,0,0.5F);
							Gizmos.DrawSphere(P, 0.2f);
						}else if(ii == (FinalPoints.Length-1)){
							Gizmos.color = new Color(0,1,0,0.5F);
							Gizmos.DrawSphere(P, 0.3f);
						}else{
							Gizmos.color = new Color(1,1,1,0.5F);
							Gizmos.DrawWireSphere(P,0.1f);
					}		
					ii++;
				}
				
		}	
	}

	/// <summary>
	/// Counts are indexed by prefab and come from the most recent full rebuild.
	/// </summary>
	public int GetNumberUsed(int index){
		return UsedPieces[index];
	}

	/// <summary>
	/// Instantiates the prefab once per list entry, parented to this generator. Later rebuilds
	/// reuse the stored instance, so pieces already placed stay where they are and only their
	/// link-out is read again. A spacing mismatch sets BuildError but the walk continues.
	/// CurrentPosition and CurrentRotation then advance to the piece's link-out.
	/// </summary>
	void InstantiatePiece(int _PlacedTrackIndex,ref Vector3 CurrentPosition, ref Quaternion CurrentRotation
						,ref TrackPiece.TrackSpacing CurrentSpacing, ref bool LanesSwitched, ref bool BuildError){

		bool JustPiece = true;
		_PlacedTrack CurrentPiece = PlacedTrack[_PlacedTrackIndex];

		// Incremented on every call, including when an existing instance is reused.
		UsedPieces[(int)PlacedTrack[_PlacedTrackIndex]._Piece]++;

		TrackPiece PreFabInstance;
		if(CurrentPiece._TrackPieceInstanceDone == false){
			PreFabInstance = (TrackPiece)Instantiate(PreFabPieces[(int)PlacedTrack[_PlacedTrackIndex]._Piece]);
			PreFabInstance.transform.parent = transform;
			PreFabInstance.transform.position = CurrentPosition;
			PreFabInstance.transform.rotation = CurrentRotation;
		
			CurrentPiece._RayLine1 = (PreFabInstance.GetRightSplineOne());
			CurrentPiece._RayLine2 = (PreFabInstance.GetLinkOutPosition());
		
			CurrentPiece._TrackPieceInstance = PreFabInstance;
			CurrentPiece._TrackPieceInstanceDone = true;
			if(JustPiece)
				CurrentPiece._BoundBox = PreFabInstance.Model.renderer.bounds;
			else
				CurrentPiece._BoundBox = PreFabInstance.Model.renderer.bounds;
		}else{
			PreFabInstance = CurrentPiece._TrackPieceInstance;
		}

		// CurrentSpacing starts at Normal. For example, a piece whose SpacingIn is Hairpin that
		// follows a Normal out-spacing sets the error.
		if(CurrentSpacing != PreFabInstance.SpacingIn)
			BuildError = true;

		CurrentSpacing = PreFabInstance.SpacingOut;


		// Records the state before this piece. A SwitchPiece then toggles it for the pieces after
		// it.
		CurrentPiece._LaneSwitch = LanesSwitched;

		if(PreFabInstance.SwitchPiece){
			if(LanesSwitched)
				LanesSwitched = false;
			else
				LanesSwitched = true;
		}

		CurrentPiece._InPos = CurrentPosition;
		CurrentPiece._InRot = CurrentRotation;

		CurrentPosition = PreFabInstance.GetLinkOutPosition();
		CurrentRotation = PreFabInstance.GetLinkOutRotation();

		CurrentPiece._OutPos = CurrentPosition;
		CurrentPiece._OutRot = CurrentRotation;

		// Writes the changed struct copy back into the list.
		PlacedTrack[_PlacedTrackIndex] = CurrentPiece;
	}

	/// <summary>
	/// Parses the string first, then builds the pieces one per frame.
	/// </summary>
	public void StartCoPieceListInstantiateAll(string s){
		InitPieceList(s);
		StartCoroutine( CoPieceListInstantiateAll());
	}

	/// <summary>
	/// The coroutine checks this flag after each piece.
	/// </summary>
	public void StopBuilder(){
		QuitBuilder = true;
	}

	/// <summary>
	/// Builds the same chain as PieceListInstantiateAll but yields after each piece, so
	/// GlobalBoundBox grows as pieces appear. It runs no mismatch, overlap, closure or legality
	/// checks, and calls ExpandLastPiece unless it was stopped.
	/// </summary>
	private IEnumerator CoPieceListInstantiateAll(){
		QuitBuilder = false;
		BuilderFree = false;

		SaveString = "=";
		
		Vector3 CurrentPosition = Vector3.zero;
		Quaternion CurrentRotation = Quaternion.identity;
		TrackPiece.TrackSpacing CurrentSpacing = TrackPiece.TrackSpacing.Normal;
		bool LanesSwitched = false;
		bool BuildError = false;
		
		Information = String.Empty;
		TrackIsLegal = false;
		
		for(int i = 0; i < UsedPieces.Length; i++)
			UsedPieces[i] = 0; //Clear Pieces
			
		for(int i = 0; i < PlacedTrack.Count; i++){
			
			InstantiatePiece(i,ref CurrentPosition, ref CurrentRotation,ref CurrentSpacing, ref LanesSwitched, ref BuildError );
			SaveString = SaveString + ((int)PlacedTrack[i]._Piece) + ",";

			//Calc Bound Box

			GlobalBoundBox = new Bounds(new Vector3(-1,-1,-1),new Vector3(1,1,1));
			// The box is seeded as a unit cube centred at (-1,-1,-1) and then grown over every
			// entry. Entries not yet instantiated still have zero-size bounds at the origin, so
			// the origin is always enclosed.
			for(int k = 0; k < PlacedTrack.Count; k++){
				_PlacedTrack CurrentPiece = PlacedTrack[k];
				GlobalBoundBox.Encapsulate(CurrentPiece._BoundBox.min);
				GlobalBoundBox.Encapsulate(CurrentPiece._BoundBox.max);
			}

			if(QuitBuilder)
				break;
			yield return true;
		}

		
		// The first piece starts at the origin, so the final link-out's x and z are the gap left
		// between the end and the start.
		float zOffset = CurrentPosition.z;
		float xOffset = CurrentPosition.x;
		
		if(!QuitBuilder){
			ExpandLastPiece(zOffset,xOffset);
		}
		
		NextPosition = CurrentPosition;
		NextRotation = CurrentRotation;

		BuilderFree = true;
		BuilderTrackMade = true;
	}

	/// <summary>
	/// Full rebuild and validation with early exits. On a mismatch or an overlap it calls
	/// DeleteLastPiece, which removes the last entry, runs this method again and restores the
	/// failure message.
	/// </summary>
	void PieceListInstantiateAll(){

		SaveString = "=";

		Vector3 CurrentPosition = Vector3.zero;
		Quaternion CurrentRotation = Quaternion.identity;
		TrackPiece.TrackSpacing CurrentSpacing = TrackPiece.TrackSpacing.Normal;
		bool LanesSwitched = false;
		bool BuildError = false;

		Information = String.Empty;
		TrackIsLegal = false;

		for(int i = 0; i < UsedPieces.Length; i++)
			UsedPieces[i] = 0; //Clear Pieces



		for(int i = 0; i < PlacedTrack.Count; i++){

			InstantiatePiece(i,ref CurrentPosition, ref CurrentRotation, ref CurrentSpacing, ref LanesSwitched, ref BuildError);
			SaveString = SaveString + ((int)PlacedTrack[i]._Piece) + ",";
		}
		
		if(BuildError){
			InformationChanged = true;
			Information = "Track Mismatch!";
			DeleteLastPiece();
			return;
		}

		// Only the newest piece is probed (see SanityCheckTrack).
		if(!InitOnAwake && !SanityCheckTrack()){
			InformationChanged = true;
			Information = "Track Overlaps!";
			DeleteLastPiece();
			return;
		}

		float zOffset = CurrentPosition.z;
		float xOffset = CurrentPosition.x;

		// The track counts as closing only when the end lands with z in [-1, 3) and |x| < 1 of the
		// start. An end at (0.4, 0, 2.5) passes and the last mesh is stretched by those offsets.
		// An end at (0, 0, 5) leaves TrackIsLegal false with no message.
		if(zOffset >= -1 && zOffset < 3 && Mathf.Abs(xOffset) < 1)
		{
			Debug.Log("ZOffset " + zOffset + " / XOffset " + xOffset);
			// A false result, from an IllegalEnd piece or from no vertex being moved, removes the
			// last piece.
			if(ExpandLastPiece(zOffset,xOffset)){
				InformationChanged = true;
				Information = "OK!";
				TrackIsLegal = true;
			}else{
				DeleteLastPiece();
				return;
			}
		}

		// An odd number of switch pieces leaves the lanes swapped where the end meets the start.
		if(TrackIsLegal && LanesSwitched){
			InformationChanged = true;
			Information = "Cross Over pieces not matched!";
			TrackIsLegal = false;
			return;
		}

		// On the early-return paths above, NextPosition and NextRotation keep their previous
		// values.
		NextPosition = CurrentPosition;
		NextRotation = CurrentRotation;

		//Calc Bound Box
		GlobalBoundBox = new Bounds(new Vector3(-1,-1,-1),new Vector3(1,1,1));
		for(int i = 0; i < PlacedTrack.Count; i++){
			_PlacedTrack CurrentPiece = PlacedTrack[i];
			GlobalBoundBox.Encapsulate(CurrentPiece._BoundBox.min);
			GlobalBoundBox.Encapsulate(CurrentPiece._BoundBox.max);
		}

		// The limits are 120 in x and 180 in z. The pieces are kept and only the track's legality
		// is withdrawn.
		if(GlobalBoundBox.size.x > 120 || GlobalBoundBox.size.z > 180){
			InformationChanged = true;
			Information = "Track to big!";
			TrackIsLegal = false;
		}


	

	}


	/// <summary>
	/// Probes four points along the last piece's ray segment, at 25, 50, 75 and 95 percent. It
	/// returns true without probing when the list has at most two entries or the last entry has no
	/// instance.
	/// </summary>
	bool SanityCheckTrack()
	{
		bool Result = true;
		int LastIndex = PlacedTrack.Count-1;
		if(LastIndex <= 1)
			return Result;

		if(PlacedTrack[LastIndex]._TrackPieceInstanceDone == false)
			return true;

		Vector3 Ray1 = PlacedTrack[LastIndex]._RayLine1;
		// Turned into a direction so that Ray1 + Ray2 * t moves along the segment.
		Vector3 Ray2 = PlacedTrack[LastIndex]._RayLine2 - Ray1;

		Debug.Log ( PlacedTrack[LastIndex]._TrackPieceInstance.gameObject.name );


		if(CheckForTrackPieces(Ray1+(Ray2*0.25f),-Vector3.up))
			Result = false;
		if(CheckForTrackPieces(Ray1+(Ray2*0.5f),-Vector3.up))
			Result = false;
		if(CheckForTrackPieces(Ray1+(Ray2*0.75f),-Vector3.up))
			Result = false;
		if(CheckForTrackPieces(Ray1+(Ray2*0.95f),-Vector3.up))
			Result = false;

		return Result;
	}

	/// <summary>
	/// Casts 10 units straight down from 5 units above the point. One hit is accepted; two or more
	/// count as an overlap.
	/// </summary>
	bool CheckForTrackPieces(Vector3 Pos, Vector3 Direction){

		Pos.y += 5;

		Debug.DrawRay(Pos, Direction*10, Color.yellow);

		RaycastHit[] hits;
		hits = Physics.RaycastAll(Pos,Direction,10);

		if(hits.Length >= 2)
			return true;
		else
			return false;
	}

	/// <summary>
	/// PlacedTrack ends up as a new empty list and PlacedTrackInit is true. Instances from the old
	/// entries are not destroyed here.
	/// </summary>
	void PieceListReset(){
		if(PlacedTrack != null && PlacedTrack.Count > 0){
			for(int i = 0; i < PlacedTrack.Count; i++){
				_PlacedTrack pt = PlacedTrack[i];
				PlacedTrack.Remove(pt);
			}
		}
		PlacedTrack = new List<_PlacedTrack>();
		PlacedTrackInit = true;
	}
	
	void PieceListAdd( Pieces _Piece ){

		_PlacedTrack _NewPlacedTrack = new _PlacedTrack(_Piece);

		PlacedTrack.Add(_NewPlacedTrack);
	}

	/// <summary>
	/// Creates a preview piece far from the track, turned to NextRotation and not added to
	/// PlacedTrack. Its model collider is destroyed, so the overlap raycasts cannot hit it.
	/// </summary>
	public TrackPiece CreateFloatingTrack(int PieceIndex){

		TrackPiece tp = (TrackPiece)Instantiate(PreFabPieces[PieceIndex],new Vector3(10000,10000,10000),NextRotation);

		tp.transform.parent = transform;

		Destroy(tp.Model.collider);

		Information = tp.Name;

		return tp;

	}

	public Vector3 GetTargetNextPosition(){
		return NextPosition;
	}

	public Quaternion GetTargetNextRotation(){
		return NextRotation;
	}

	/// <summary>
	/// The entry is added at once, and the whole list is rebuilt after WaitTime seconds.
	/// </summary>
	public void AddPieceAndInstantiate(int PieceIndex,float WaitTime){

		StartCoroutine(WaitAndInstantiate(PieceIndex,WaitTime));
	}
	
	private IEnumerator WaitAndInstantiate(int PieceIndex,float waitTime) {
		PieceListAdd((Pieces)PieceIndex);

		yield return new WaitForSeconds(waitTime);
		PieceListInstantiateAll();
	}

	/// <summary>
	/// Destroys every instantiated piece but leaves the entries in PlacedTrack.
	/// </summary>
	public void DeleteAll(){
		if(!PlacedTrackInit)
			return;
		Debug.Log ("Delete Track");
		for(int i = 0; i < PlacedTrack.Count; i++){
			if(PlacedTrack[i]._TrackPieceInstanceDone){
				PlacedTrack[i]._TrackPieceInstance.Kill();
			}
		}

		BuilderTrackMade = false;
		BuilderFree = true;

	}

	/// <summary>
	/// Does the same as the overload below but lets the rebuild overwrite Information. Neither
	/// overload removes the final remaining entry.
	/// </summary>
	public void DeleteLastPiece(Vector3 Basket){
		Debug.Log ("Deleteing basket Count:" + PlacedTrack.Count);
		if(PlacedTrack.Count <= 1)
			return;
		
		int i = PlacedTrack.Count-1;
		PlacedTrack[i]._TrackPieceInstance.Kill();

		PlacedTrack.Remove(PlacedTrack[i]);
		PieceListInstantiateAll();

	}

	public void DeleteLastPiece(){
		
		Debug.Log ("Deleteing Count:" + PlacedTrack.Count);
		
		if(PlacedTrack.Count <= 1)
			return;
		
		int i = PlacedTrack.Count-1;
		PlacedTrack[i]._TrackPieceInstance.Kill();
		
		PlacedTrack.Remove(PlacedTrack[i]);
		// Saved and restored so the rebuild's message does not replace the reason this piece was
		// removed.
		string Info =Information;
		PieceListInstantiateAll();

		Information = Info;
	}

	String TrackName = "";

	/// <summary>
	/// Takes the first field from TextScanner, keeps the part before any '@', and turns underscores
	/// into spaces.
	/// </summary>
	public string GetNameFromString(string s){
		ArrayList al = TextScanner.Scan("%s=%i",s);
		string n = al[0].ToString().Split('@')[0];
		n = n.Replace("_", " ");
		return n;
	}

	/// <summary>
	/// The string must contain '='. For "Oval=0,5,0," this adds three pieces. Entries that fail to
	/// parse, such as the empty one after the trailing comma, and indices outside PreFabPieces are
	/// skipped.
	/// </summary>
	void InitPieceList(string s){
		string[] parts = s.Split(new char[] {'='});
		string[] NumberString = parts[1].Split(new char[] {','});
		
		SetTrackName(parts[0]);
		PieceListReset();

		foreach (string n in NumberString){
			int IntNumber = -1;
			try{
			IntNumber = System.Convert.ToInt32(n);
			}
			catch{
				IntNumber = -1;
			}
			if(IntNumber >= 0 && IntNumber < PreFabPieces.Length)
				PieceListAdd((Pieces)IntNumber);
		}

	}

	/// <summary>
	/// With FullInit false, the string is only parsed and nothing is instantiated.
	/// </summary>
	public void InitSavedTrack(string s, bool FullInit){
		Debug.Log("Init Track with string:" + s);
		InitPieceList(s);

		if(FullInit)
			PieceListInstantiateAll();
	}

	/// <summary>
	/// Moves the generator so the box centre sits over the origin in x and z. For example, a centre
	/// of (10, 2, -4) gives a localPosition of (-10, 0, 4), and the stored boxes are shifted by the
	/// same amount.
	/// </summary>
	public void ResetCenter(){
		Vector3 CenterOffset = GlobalBoundBox.center;
		CenterOffset.y = 0;
		CenterOffset.x *= -1;
		CenterOffset.z *= -1;
		
		gameObject.transform.localPosition = CenterOffset;
		GlobalBoundBox.center += CenterOffset;
		for(int i = 0; i < PlacedTrack.Count; i++){
			if(PlacedTrack[i]._TrackPieceInstanceDone){
				_PlacedTrack PT = PlacedTrack[i];
				PT._BoundBox.center += CenterOffset;
				PlacedTrack[i] = PT;
			}
		}
	}

	/// <summary>
	/// Computes the same offset as ResetCenter without applying it.
	/// </summary>
	public Vector3 GetCenterOffset(){
		Vector3 CenterOffset = GlobalBoundBox.center;
		CenterOffset.y = 0;
		CenterOffset.x *= -1;
		CenterOffset.z *= -1;
		
		return CenterOffset;
	}

	/// <summary>
	/// The SplineLength values drop the three padding points. The lane lengths come from the marker
	/// paths, not the resampled points; for example, lanes of 100 and 110 give 1/105 ≈ 0.0095.
	/// </summary>
	public void BuildSplines(){

		TotalLength = 0;
		float splineLen = 0;
		Vector3[] SamplePoints = GetSplinePoints(true,ref splineLen);
		Vector3[] FinalPoints = BuildFinalPoints(SamplePoints,(int)splineLen);
		LeftTrack = new CRSpline(FinalPoints);
		LeftSplineLength = FinalPoints.Length-3;
		TotalLength += splineLen;

		SamplePoints = GetSplinePoints(false,ref splineLen);
		FinalPoints = BuildFinalPoints(SamplePoints,(int)splineLen);
		RightTrack = new CRSpline(FinalPoints);
		RightSplineLength = FinalPoints.Length-3;
		TotalLength += splineLen;

		Debug.Log ("Length " + TotalLength);
		TotalLength *= 0.5;
		TotalLength = 1 / TotalLength;
		Debug.Log ("Length " + TotalLength);

	}
	
	/// <summary>
	/// Gathers the marker transforms of instantiated pieces in list order, swapping lanes where
	/// _LaneSwitch is set. The loop is padded with the last marker in front and the first two at
	/// the end, so the closed CRSpline has control points on both sides of every segment. At least
	/// two markers are needed.
	/// </summary>
	public Vector3[] GetSplinePoints(bool Left, ref float len){
		List<Transform> TargetSpline = new List<Transform>();

		for(int i = 0; i < PlacedTrack.Count; i++){
			_PlacedTrack pt = PlacedTrack[i];
			if(pt._TrackPieceInstanceDone){
				TrackPiece tp = pt._TrackPieceInstance;
				bool ChosenSpline = Left;
				if(pt._LaneSwitch){ // If Track should be switched
					if(ChosenSpline)
						ChosenSpline = false;
					else
						ChosenSpline = true;
				}

				if(ChosenSpline){
					foreach(Transform t in tp.LeftSpline)
						TargetSpline.Add(t);
				}else{
					foreach(Transform t in tp.RightSpline)
						TargetSpline.Add(t);
				}

			}
		}

		Vector3[] SamplePoints = new Vector3[TargetSpline.Count+3];
		int ii = 0;

		len = 0;

		SamplePoints[ii++] = TargetSpline[TargetSpline.Count-1].position;

		foreach(Transform t in TargetSpline){
			SamplePoints[ii++] = t.position;
			len += Vector3.Distance(SamplePoints[ii-1],SamplePoints[ii]);
		}
		SamplePoints[ii++] = TargetSpline[0].position;
		SamplePoints[ii++] = TargetSpline[1].position;
		return SamplePoints;
	}
	
	/// <summary>
	/// Walks the sample polyline as a closed loop from SamplePoints[0], placing a point every Dist
	/// until NumPoints more points exist. It returns the distance from the first point to the last,
	/// or 10000000 when the last point's z is greater than the first's. Each point may advance
	/// through at most 11 segments before the walk moves on.
	/// </summary>
	float CalcPoints(List<Vector3> newPoints,Vector3[] SamplePoints,float Dist,int NumPoints, bool draw){
		Vector3 DistPoint = SamplePoints[0];
		newPoints.Add(DistPoint);
		double currentDist = Dist;
			
		int pointEnd = 1;

		for(int i = 1; i < NumPoints+1; i++){ //Calc Points
			bool nextPoint = false;
			int exitCounter = 0; //Sometime an error occurs in the calc and it gets stuck.
			while(nextPoint == false){

				int startPoint = pointEnd-1;
				if(startPoint < 0)
					startPoint = SamplePoints.Length-1;	
				
				Vector3 distV = SamplePoints[pointEnd] - SamplePoints[startPoint];
				double magGotten = distV.magnitude;
				if(magGotten > currentDist){
						double d = currentDist / magGotten;
						distV.x = (float)(distV.x * d);
						distV.y = (float)(distV.y * d);
						distV.z = (float)(distV.z * d);
						Vector3 D = SamplePoints[startPoint] + distV;
						
						newPoints.Add(D);
						DistPoint = D;
						nextPoint = true;
						currentDist += Dist;
					}else{
						currentDist -= magGotten;
						pointEnd++;
						if(pointEnd > SamplePoints.Length-1)
							pointEnd = 0;
					}
					exitCounter++;
					if(exitCounter > 10){
						nextPoint = true;
					}
					
				}
			}
			
			float LenNE = Vector3.Distance(newPoints[0],newPoints[newPoints.Count-1]);
			
			//Overlap pieces may have the first point less the second
			if(newPoints[0].z < newPoints[newPoints.Count-1].z){
				LenNE = 10000000;
			}
			
		return LenNE;
	}

	/// <summary>
	/// Samples the CRSpline at len/4 even parameter steps; len 400 gives 100 samples. It measures
	/// the closed polygon and aims for 2 × floor(length) points: a length of 100.6 gives 200 points
	/// at about 0.503 spacing, placed as the first point plus 199 more. Over 500 passes the spacing
	/// is raised by 0.0001 when the closing gap is too large and lowered otherwise. The spacing
	/// whose gap best matches one step is kept, and the points are padded like GetSplinePoints.
	/// </summary>
	public Vector3[] BuildFinalPoints(Vector3[] Points, float len){

		CRSpline s = new CRSpline(Points);

		int cnt = (int)len/4;

		Vector3[] finalSample = new Vector3[cnt];

		double magCount = 0;
		double D = 0;
		double step = 1.0 / cnt;
	
		for(int i = 0;i < cnt; i++){
			Vector3 p = s.Interp((float)D);
			finalSample[i] = p;
			D += step;
		}

		
		for(int i = 0;i < cnt; i++){ //Get Track Length
			magCount += Vector3.Distance(finalSample[i],finalSample[(i+1)%cnt]);
		}

		double magG = magCount;
		double intmag = (int)magCount;

		int numPoints = ((int)intmag*2);

		magCount = magCount / numPoints;
		numPoints--;

		List<Vector3> newPoints  = new List<Vector3>();
		float realDist = (float)magCount;
		float GapNear = 10000;

		for(int i = 0; i < 500; i++){
			
			float gap = CalcPoints(newPoints,finalSample,(float)magCount,numPoints,false);
			
			newPoints.Clear();
			
			// Ideally the closing gap equals one spacing, so the last point sits one step before
			// the first.
			float near = (float)magCount - gap;
			if(Mathf.Abs(near) < Mathf.Abs(GapNear)){
				GapNear = near;
				realDist = (float)magCount;
			}
			
			if(gap > magCount){
				magCount += 0.0001f;
			}else{
				magCount -= 0.00009f;
			}
		}

		float gapFinal = CalcPoints(newPoints,finalSample,realDist,numPoints,true);

		Debug.Log ("GAP :" + (gapFinal-realDist));
		Debug.Log ("GAP :" + realDist);

		Vector3[] newSample = new Vector3[newPoints.Count+3];
		int ii = 0;
		
		newSample[ii++] = newPoints[newPoints.Count-1];

		len = 0;

		foreach(Vector3 v in newPoints){
			newSample[ii++] = v;
		}
		newSample[ii++] = newPoints[0];
		newSample[ii++] = newPoints[1];

		return newSample;
	}

	/// <summary>
	/// Returns the name stored by InitPieceList, with underscores already turned into spaces.
	/// </summary>
	public string GetName(){
		return TrackName;
	}

	void SetTrackName(string n){
		n = n.Replace("_", " ");
		TrackName = n;
	}

	/// <summary>
	/// Closes the loop by moving every vertex of the last piece's mesh with local z at or below
	/// zero by -z and -x. Only the mesh of the MeshFilter is changed. It returns false for
	/// IllegalEnd pieces or when no vertex was moved.
	/// </summary>
	bool ExpandLastPiece(float z, float x){
		bool result = false;
		int LastIndex = PlacedTrack.Count-1;
		_PlacedTrack pt = PlacedTrack[LastIndex];

		if(pt._TrackPieceInstance.IllegalEnd)
			return false;

		GameObject model = pt._TrackPieceInstance.Model;
		Transform LinkOut = pt._TrackPieceInstance.LinkOut;
		Vector3 LinkOutPos = LinkOut.localPosition;

		Mesh wallMesh = model.GetComponent<MeshFilter>().mesh;

		Vector3[] verts = wallMesh.vertices;

		Vector3[] normals = wallMesh.normals;
		for (int i = 0; i < verts.Length; i++){
			Vector3 pos = verts[i];
			float DistFromLinkOut = Mathf.Abs(pos.z-LinkOutPos.z);

			if(pos.z <= -0){
				verts[i].z -= z;
				verts[i].x -= x;
				result = true;
			}
			
		}
		wallMesh.vertices = verts;
		wallMesh.RecalculateBounds();

		return result;
	}
	
}
