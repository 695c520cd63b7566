/*
 * Runs one car in a slot-car style race: a progress value from 0 to 1 along a lane spline moves a
 * Pin transform, and the car body hangs off that Pin on a hinge joint. FixedUpdate advances the
 * progress, from throttle for local cars or from opponent network data for remote cars.
 * UpdateDynamics then turns the change in track heading into slip torque, skid sound, smoke and,
 * past a threshold, a pending crash. Update eases throttle toward its target, which comes from
 * DoAI when auto-driving, and also drives engine audio and lap timing, and carries out any pending
 * crash. InitCar must run before racing because it caches components and picks the lane spline
 * that the physics path relies on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Car : MonoBehaviour
{
    public GameObject CarModel;
	public ParticleEmitter TireSmoke;
    public Transform[] Wheels;
    public float WheelRotate = 0; //for Kill Car

    /// <summary>
    /// Set by EmitSmoke. Update counts EmitSmokeTime down to zero and emits about EmitSmokeCount
    /// particles per second while it is positive.
    /// </summary>
    private float EmitSmokeTime;
    private float EmitSmokeCount;

    public Transform[] BrakeLights;
    public bool BrakeOn = false;  //for Kill Car
    public bool Slowdown = false; //AI Car
    public float TestChange = 0;

    public bool KillCar = false;  //Leave Track
    public string Name;

    public float Throttle = 0;
    public float ThrottleWant = 0;

    public float CarYOffset = 0.4f;
    public float TopSpeed = 250f;
    public Transform Pin;
    public TrackGenerator TrackGen;
    public AudioSource SoundEngine;
    public AudioSource SoundSkid;
    public AudioSource SoundBang;
    public float MinPitch = 0.2f;
    public float MaxPitch = 1.6f;

    //Car Behaviour
    public int CarNum;
    public bool AutoDrive;
    public Transform target;
    public Transform head;
    public Transform headtarget;
    public Transform above;
    public Transform chase;

    //Multiplayer
    public bool RemoteCar = false;
    public bool Ai = false;
    public bool MultiplayerMode = false;

    public bool LapComplete;
    private Transform thisTransform;
    private Rigidbody thisRigidbody;
    private HingeJoint thisHingeJoint;
    /// <summary>
    /// Fraction of the current lap as a spline parameter, kept in 0..1 by the wrap in FixedUpdate;
    /// whole laps are counted separately in CurrentLap.
    /// </summary>
    private float SplineCounter;
    private bool OffTrack;
    /// <summary>
    /// Track heading, in degrees, from the previous physics step; the difference to the new heading
    /// becomes CurrentSlip.
    /// </summary>
    private float LastAngle = 0;
    private bool SideSlip = false;
    
    public float SideSlipFactor = 1.4f;
    public float SlideFactor = 1.0f;

    //Leave Track Detection
    private float LeaveTrackThreshold = 0;
    public float MaxLeaveTrackThreshold = 0;
    public float OffTrackThreshold = 6.5f;
    /// <summary>
    /// Signed heading change in degrees between two consecutive physics steps; its size decides
    /// sideslip, skid volume and crashes.
    /// </summary>
    private float CurrentSlip = 0;
    public float LapTime = 0;
    public float TotalLapTime = 0;
    public float BestTime = 0;

    public bool TimeRunning;
    public int CurrentLap = 0;

    public bool PlayerCar = false;
    private CRSpline TrackSpline;
    public int RacePosition = 0; //0 = race Leader
    private Quaternion ResetRotation;


    public float LaneLength = 0;
 
    private GuiController GC;
    private GameController GameControl;
    private float CurrentAiSpeed;
    public bool SendRunning = false;


    //Testing
    public Vector3 TestPoint1;
    public Vector3 TestPoint2;

    bool GameActive;
    bool StartCrash = false;
    float CrashChange;
    float SkidVolume;
    float SkidVolumeWant;

    public bool Finished = false;
    public float Volume;

    bool Paused = false;

    /// <summary>
    /// Spline positions where this computer car crashed. The list is created only for AI cars, in
    /// InitCar or NetworkDisconnect, because UpdateDynamics adds to it only when Ai is set.
    /// </summary>
    public List<float> FailPoints;
    /// <summary>
    /// True from the start of a reset until the car is released, so collisions cannot trigger a
    /// second crash during repositioning.
    /// </summary>
    private bool Resetting = false;

	public string[] Colours;
	public Color[] Swatch;
	public Material CarMaterial;
	
	private Interface GCinterface;

    /// <summary>
    /// Caches scene controllers by tag; the GameController and TrackGenerator lookups are skipped
    /// when no tagged object exists. Volume scales every sound volume this car sets.
    /// </summary>
    void Awake()
    {
        GameObject GCobject = GameObject.FindWithTag("GuiController");
        GC = (GuiController)GCobject.GetComponent(typeof(GuiController));

        GCobject = GameObject.FindWithTag("GameController");
        if (GCobject)
            GameControl = (GameController)GCobject.GetComponent(typeof(GameController));

        GCobject = GameObject.FindWithTag("TrackGenerator");
        if (GCobject)
            TrackGen = (TrackGenerator)GCobject.GetComponent(typeof(TrackGenerator));

        Volume = PlayerPrefs.GetFloat("Effects", 1f);
    }

    void Start()
    {
		GameObject GCobject = GameObject.FindWithTag("Interface");
        GCinterface = (Interface)GCobject.GetComponent(typeof(Interface));
        Paused = false;
        Messenger.AddListener("pause", pause);
        Messenger.AddListener("unpause", unpause);
        // KillCar instances keep their smoke even when SlowMachine is set; all other cars lose the
        // emitter.
        if (!KillCar && GCinterface.SlowMachine)
        {
            TireSmoke.enabled = false;
        }
    }

    /// <summary>
    /// When the application resumes (closed is false), the engine and skid loops are restarted.
    /// </summary>
    void OnApplicationPause(bool closed)
    {
        if (!closed)
        {
            SoundEngine.Play();
            SoundSkid.Play();
        }
    }

	public Color GetSwatchColor(int _skinNum)
	{
		return Swatch[_skinNum];
	}
	
	/// <summary>
	/// Loads the texture named Colours[_skinNum] from the Resources CAR_MAPS folder and assigns it
	/// to every material of every renderer under CarModel. Returns early when CarMaterial is not
	/// assigned; _skinNum must be a valid index into Colours.
	/// </summary>
	public void InitCarSkin(int _skinNum)
	{
		if(!CarMaterial)return;
		Texture2D CarMap = (Texture2D)Resources.Load("CAR_MAPS/"+Colours[_skinNum]);
		Renderer[] renderers = CarModel.GetComponentsInChildren<Renderer>();
        foreach (Renderer renderer in renderers)
        {
            foreach (Material material in renderer.materials)
            {
                material.mainTexture = CarMap;
            }
        }
    }
	
    /// <summary>
    /// Broadcast listener added in InitCar; starts both progress movement and lap timing.
    /// </summary>
    void Go()
    {
        GameActive = true;
        TimeRunning = true;
    }

    void OnDrawGizmos()
    {

    }

    void OnDisable()
    {
        if(!KillCar)
            Messenger.RemoveListener("Go", Go);
        Messenger.RemoveListener("pause", pause);
        Messenger.RemoveListener("unpause", unpause);
    }

    /// <summary>
    /// Mutes both sources. unpause does not restore volume, because Update writes the volumes again
    /// each frame once Paused is false.
    /// </summary>
    void pause()
    {
        Paused = true;
        SoundEngine.volume = 0;
        SoundSkid.volume = 0;
    }

    void unpause()
    {
        Paused = false;
    }




    /// <summary>
    /// Whole laps plus one, plus the lap fraction: CurrentLap 2 with SplineCounter 0.25 gives 3.25.
    /// The remote branch of FixedUpdate splits such a value and subtracts the extra 1 again.
    /// </summary>
    public float GetDistanceTraveled()
    {
        float Distance = CurrentLap + 1;
        Distance += SplineCounter;
        return Distance;
    }

    /// <summary>
    /// Resets race state and prepares the car. Components are cached and TrackSpline is chosen
    /// before PlaceOnTrack, which needs both. BestTime starts at 100000 so that the first finished
    /// lap always counts as a best lap.
    /// </summary>
    public void InitCar(int _Carnum, Transform _Pin, bool _RemoteCar, bool _CommSend, bool _ai, bool _multiplayer, float _laneLength, bool _PlayerCar, int _carcol)
    {
        PlayerCar = _PlayerCar;
        RemoteCar = _RemoteCar;
        Ai = _ai;
        LaneLength = _laneLength;
        GameActive = false;
        Finished = false;
        SendRunning = false;
        StartCrash = false;
        Resetting = false;
        CarNum = _Carnum;

		InitCarSkin(_carcol);
		
        // CarNum 0 becomes Player1.
        gameObject.name = "Player" + (CarNum + 1);
        Pin = _Pin;
        thisTransform = transform;
        thisRigidbody = rigidbody;
        thisHingeJoint = hingeJoint;
        
        SplineCounter = 0;
        OffTrack = false;
        SideSlip = false;
        MaxLeaveTrackThreshold = 0;
        LeaveTrackThreshold = 0;

        // Car 0 runs on the left lane and every other number runs on the right lane.
        if (CarNum == 0)
            TrackSpline = TrackGen.LeftTrack;
        else
            TrackSpline = TrackGen.RightTrack;

        PlaceOnTrack();
        Throttle = 0f;
        ThrottleWant = 0f;

        MultiplayerMode = _multiplayer;
        // Only AI cars get a fresh FailPoints list here, so crash memory from earlier races is
        // cleared.
        if (_ai)
        {
            thisRigidbody.isKinematic = false;
            AutoDrive = true;
            FailPoints = new List<float>();
        }

        LapComplete = false;
        TimeRunning = false;
        BestTime = 100000;

        Messenger.AddListener("Go", Go);
        // Only the local car in a multiplayer race streams its distance, and SendToOpponent runs
        // until SendRunning is cleared.
        if (MultiplayerMode && !RemoteCar)
        {
            StartCoroutine("SendToOpponent");
        }

        LapTime = 0;
        TotalLapTime = 0;
        CurrentLap = 0;
    }

    /// <summary>
    /// Turns a networked car into a local computer driver. FailPoints is created if missing because
    /// Ai cars add to it when they crash. The coroutine is stopped by name, which matches how
    /// InitCar started it.
    /// </summary>
    public void NetworkDisconnect()
    {
        Debug.Log("Stop Send Routines");
        StopCoroutine("SendToOpponent");
        Debug.Log("Clean Up");
        Ai = true;
        AutoDrive = true;
        if (FailPoints == null)
            FailPoints = new List<float>();
        MultiplayerMode = false;
        SendRunning = false;
        RemoteCar = false;
    }

    //Calculate the yaw angle of the track from given location to a location very near
    float AngleChange(CRSpline spline, float t)
    {
        Vector3 here = spline.Interp(t);
        here.y = 0;
        float EstimateDist = 165f / LaneLength;
        // A look-ahead past the lap end wraps once to the lap start.
        t += 0.01f * EstimateDist;

        if (t > 1)
        {
            t -= 1;
        }
        Vector3 heretarget = spline.Interp(t);
        heretarget.y = 0;
        Vector3 direction = heretarget - here;
        
        if (direction.x > 0)
        {
            return Vector3.Angle(Vector3.forward, direction);
        }
        return 360 - Vector3.Angle(Vector3.forward, direction);
    }

    //Calculate the yaw angle of the track from given location to a location very near
    float AngleChangeSpeed(CRSpline spline, float t)
    {
        Vector3 here = spline.Interp(t);
        TestPoint1 = here;
        here.y = 0;
        float EstimateDist = 165f / LaneLength;
        t += (0.01f + (0.02f * Throttle)) * EstimateDist;
        
        if (t > 1)
        {
            t -= 1;
        }
        Vector3 heretarget = spline.Interp(t);
        TestPoint2 = heretarget;
        heretarget.y = 0;
        Vector3 direction = heretarget - here;

        Debug.DrawLine(here, here + (Vector3.forward * 5f), Color.yellow);
        Debug.DrawLine(here, here + (direction * 5f), Color.red);
        if (direction.x > 0)
        {
            return Vector3.Angle(Vector3.forward, direction);
        }
        return 360 - Vector3.Angle(Vector3.forward, direction);
    }


    /// <summary>
    /// While KillCar or OffTrack is set nothing runs here, so the Pin stays frozen during a crash.
    /// </summary>
    void FixedUpdate()
    {
        if (KillCar) return;
        if (OffTrack) return;

        if (!RemoteCar)
        {
            // Speed is normalised to lane length. With Throttle 1, TopSpeed 250 and LaneLength 250
            // the counter gains 250 * 0.0012 = 0.3 per second, so a lap takes about 3.3 seconds.
            float NewPinMove = 250 / LaneLength;
            //Throttle up car speed
            if (GameActive)
            {
                SplineCounter += (Throttle * TopSpeed) * NewPinMove * 0.0012f * Time.deltaTime;
            }
        }
        else
        {
            //Remote Car
            if (GameActive)
            {
                // A fresh packet overrides the position: 3.25 gives SplineCounter 0.25 and
                // CurrentLap 3 - 1 = 2. Between packets the last velocity is extrapolated, and
                // that velocity loses 10% each physics step.
                if (GameControl.GCinterface.OpponentDataReceived)
                {
                    GameControl.GCinterface.OpponentDataReceived = false;
                    SplineCounter = GameControl.GCinterface.OpponentPin % 1;
                    CurrentLap = (int)(GameControl.GCinterface.OpponentPin - SplineCounter);
                    CurrentLap -= 1;
                }
                else
                {
                    SplineCounter += (GameControl.GCinterface.LastOpponentPinVel * Time.deltaTime);
                    GameControl.GCinterface.LastOpponentPinVel *= 0.9f;
                }
            }
            else
            {
                // Opponent data that arrives before Go is dropped.
                GameControl.GCinterface.OpponentDataReceived = false;
            }
        }

        // Wraps at most one lap per step in either direction, and running backward also counts as
        // a finished lap. A value of exactly 1 is left unwrapped.
        if (SplineCounter > 1)
        {
            LapComplete = true;
            SplineCounter--;
        }
        else if (SplineCounter < 0)
        {
            LapComplete = true;
            SplineCounter++;
        }

        // The car body follows this Pin through the hinge joint.
        Pin.position = TrackSpline.Interp(SplineCounter);
        UpdateDynamics();
    }

    void Update()
    {
        if (Paused) return;

        if (!KillCar)
        {
            UpdateLapTimers();
        }
        else
        {
            // KillCar instances spin their wheels at a fixed rate and skip lap timing.
            foreach (Transform wheel in Wheels)
            {
                wheel.Rotate(0.02f * WheelRotate, 0, 0);
            }
        }

        // Brake lights default to on and go off only while throttle is still rising toward its
        // target.
        BrakeOn = true;
        bool BrakePress = false;
        float Pitch = MinPitch;
        float Vol = 0.01f;

        // A car that is off track idles at MinPitch and 0.01 volume with no skid sound, and then
        // skips throttle and crash handling.
        if (KillCar || OffTrack)
        {
            if (OffTrack)
            {
                SoundEngine.volume = Mathf.Clamp01(Vol * Volume);
                SoundEngine.pitch = Mathf.Clamp(Pitch, MinPitch, MaxPitch);
                SoundSkid.volume = 0;
            }
            return;
        }

        // Skid volume eases toward the target that UpdateDynamics set at rate 5; the Clamp01 caps
        // targets above 1.
        SkidVolume = Mathf.Lerp(SkidVolume, SkidVolumeWant, Time.deltaTime * 5);
        SoundSkid.volume = Mathf.Clamp01(SkidVolume * Volume);

        if (AutoDrive)
        {
            ThrottleWant = DoAI();
        }

        if (Finished)
        {
            ThrottleWant = 0;
        }

        if (GameActive)
        {
            foreach (Transform wheel in Wheels)
            {
                wheel.Rotate(Throttle * WheelRotate, 0, 0);
            }
            if (Throttle >= ThrottleWant)
                BrakePress = true;
            else
                BrakeOn = false;

            // Eases throttle at rate 2: at a 0.02 s frame it moves 4% of the remaining gap, so
            // from 0 toward 1 it reaches 0.04 after one frame.
            Throttle = Mathf.Lerp(Throttle, ThrottleWant, Time.deltaTime * 2);

            // At full throttle the pitch is 0.2 + 1.3 = 1.5, and braking adds 0.1, reaching the
            // default MaxPitch of 1.6.
            Pitch += Throttle * 1.3f;
            Vol += Throttle * 0.8f;
            if (BrakePress)
            {
                Pitch += 0.1f;
                Vol += 0.1f; //rev higher on brake, sounds cooler
            }
        }

        if (!KillCar)
        {
            SoundEngine.volume = Mathf.Clamp01(Vol * Volume);
            SoundEngine.pitch = Mathf.Clamp(Pitch, MinPitch, MaxPitch);
        }

        // UpdateDynamics only flags a crash. It is carried out here, and UpdateDynamics skips its
        // work while the flag is pending.
        if (StartCrash)
        {
            StartCrash = false;
            Crash(CrashChange);
        }

		if (GameActive && EmitSmokeTime > 0)
        {
            // Smoke strength fades from 1 to 0.5 over the last half second. Slip 3 calls
            // EmitSmoke(150, 0.5), which at a 0.016 s frame gives (int)2.4 = 2 particles.
            float power = Mathf.Clamp01(EmitSmokeTime + 0.5f);
			int count = (int)(EmitSmokeCount * power * Time.deltaTime);

			if(count > 0 && !GCinterface.SlowMachine)
				TireSmoke.Emit(count);
			EmitSmokeTime -= Time.deltaTime;
		}
    }
	
	public void EmitSmoke(int count, float time)
	{
		EmitSmokeTime = time;
		EmitSmokeCount = count;
	}

    /// <summary>
    /// Slip larger than SideSlipFactor applies a yaw impulse scaled by the excess. With the default
    /// 1.4, slip 2.0 gives Change 0.6 and slip -2.0 gives -0.6. Skid sound starts only above 2
    /// degrees: slip 3 targets volume 15, which is later clamped to 1.
    /// </summary>
    void UpdateDynamics()
    {
        SkidVolumeWant = 0;
        if (StartCrash)
        {
            return;
        }

        float Angle = AngleChangeSpeed(TrackSpline, SplineCounter);
        CurrentSlip = Mathf.DeltaAngle(LastAngle, Angle);


        LastAngle = Angle;

        // Decays quickly toward zero and is zeroed again in PlaceOnTrack.
        LeaveTrackThreshold = Mathf.Lerp(LeaveTrackThreshold, 0, Time.deltaTime * 25);

        SideSlip = false;
        if (CurrentSlip < -SideSlipFactor || CurrentSlip > SideSlipFactor)
        {
            float Change = CurrentSlip;
            if (CurrentSlip < 0)
            {
                Change -= -SideSlipFactor;
            }
            else
            {
                Change -= SideSlipFactor;
            }
            if (Mathf.Abs(CurrentSlip) > 2f)
            {
                SkidVolumeWant = Mathf.Abs(CurrentSlip) * 5f;
            }

            thisRigidbody.AddTorque(Vector3.up * Change * SlideFactor, ForceMode.Impulse);
            EmitSmoke((int)(50f * Mathf.Abs(CurrentSlip)), 0.5f);
            SideSlip = true;
        }

        // Remote cars get their position from the network, so they never run crash detection here.
        if (RemoteCar)
        {
            return;
        }

        //Off track detection
        //We may need our own threshold if we slide around the track
        //computer drivers get some help to allow for possible mistiming of
        //slide corners
        float localThreshold = OffTrackThreshold;
        if (GameControl.GCinterface.Difficulty == 0 && Ai) //Easy, help computer with allowable off line
            localThreshold *= 1f;
        if (GameControl.GCinterface.Difficulty == 1 && Ai) //Medium, help computer with allowable off line
            localThreshold *= 1.08f;
        if (GameControl.GCinterface.Difficulty == 2 && Ai) //Hard, help computer with allowable off line
            localThreshold *= 1.16f;

        if (AutoDrive && RacePosition > 0) //Auto driver, players behind get leeway
            localThreshold *= 1 + (GameControl.GCinterface.Difficulty * 0.30f); 

        if (Mathf.Abs(CurrentSlip) > localThreshold && !StartCrash)
        {
            StartCrash = true;
            // Scales the crash spin by the slip, keeping its sign, so a slip of 7 gives 42.
            CrashChange = CurrentSlip * 6f;

            //Remember the fail point for computer cars
            if (Ai)
            {
                FailPoints.Add(SplineCounter);
            }
        }

        if (Mathf.Abs(LeaveTrackThreshold) > Mathf.Abs(MaxLeaveTrackThreshold))
        {
            MaxLeaveTrackThreshold = Mathf.Abs(LeaveTrackThreshold);
        }
    }

    /// <summary>
    /// Remote cars only mirror the opponent's finished flag. For local cars, LapComplete is set in
    /// FixedUpdate and consumed here, so at most one lap is counted per frame.
    /// </summary>
    void UpdateLapTimers()
    {
        if (RemoteCar)
        {
            Finished = GameControl.GCinterface.OpponentFinished;
            return;
        }

        if (TimeRunning)
        {
            //Track lap lengths
            LapTime += Time.deltaTime;
            TotalLapTime += Time.deltaTime;

            //Count Laps
            if (LapComplete)
            {
                LapComplete = false;
                CurrentLap++;
                if (LapTime < BestTime)
                {
                    BestTime = LapTime;
                    if (PlayerCar)
                        GameControl.BestLapSound();
                }
                else
                {
                    if (PlayerCar)
                        GameControl.LapSound();
                }

                //Reset LapTime
                LapTime = 0;

                // Finishing stops the clock, and Update then forces ThrottleWant to 0 so the car
                // coasts to a stop.
                if (CurrentLap >= GameControl.NumLaps)
                {
                    if(PlayerCar)
                        Messenger.Broadcast("Finished");
                    Finished = true;
                    TimeRunning = false;

                    // The win sound plays only when the player finishes as race leader.
                    if (PlayerCar && RacePosition == 0)
                        GameControl.WinSound();

                    //Send completion message to multiplayer opponent
                    if (MultiplayerMode)
                        GameControl.GCinterface.CommsInterface.SendMessage("multopponentfinished");
                }
            }
        }
    }

    /// <summary>
    /// Sends the combined distance about every 0.02 s. InitCar clears SendRunning before starting
    /// this routine, and the routine sets it back to true itself.
    /// </summary>
    IEnumerator SendToOpponent()
    {
        SendRunning = true;
        Debug.Log(gameObject.name + " Send Server Start");
        while (SendRunning)
        {
            yield return new WaitForSeconds(0.02f);
            GameControl.GCinterface.CommsInterface.SendGameUpdate(GetDistanceTraveled());
        }
        Debug.Log(gameObject.name + " Send Server Stop");
    }

    /// <summary>
    /// Waits 1.5 s after a crash and freezes the body, then repositions it; PlaceOnTrack makes it
    /// non-kinematic again. OffTrack is cleared only after waitTime, which is what lets FixedUpdate
    /// move the Pin again.
    /// </summary>
    IEnumerator WaitAndRestart(float waitTime)
    {
        yield return new WaitForSeconds(1.5f); //reset car
        thisRigidbody.isKinematic = true;
        thisRigidbody.Sleep();
        Resetting = true; //Stops LeaveTrack Crash triggers until we are reset ready to race.
        PlaceOnTrack(); //reset, put back onto track
        yield return new WaitForSeconds(waitTime);
        OffTrack = false;
        Resetting = false;
    }
    
    /// <summary>
    /// LastAngle is seeded with the current track heading so that the first slip after placement is
    /// near zero. The body is put 0.7 behind the Pin and CarYOffset above it, on a new hinge,
    /// because Crash destroys the old one. The hinge pivots 0.6 forward around Y only, with heavy
    /// mass and drag while on track.
    /// </summary>
    void PlaceOnTrack()
    {
        Throttle = 0;
        ThrottleWant = 0;

        LastAngle = AngleChange(TrackSpline, SplineCounter);
        thisTransform.localPosition = Pin.localPosition + (new Vector3(0, CarYOffset, -0.7f));
        thisTransform.localRotation = Quaternion.identity; 
        thisHingeJoint = gameObject.AddComponent("HingeJoint") as HingeJoint;
        thisHingeJoint.anchor = new Vector3(0, 0, 0.6f);
        thisHingeJoint.axis = new Vector3(0, 1, 0);
        thisHingeJoint.connectedBody = Pin.gameObject.rigidbody;
        thisRigidbody.mass = 10;
        thisRigidbody.drag = 10f;
        thisRigidbody.isKinematic = false;
        MaxLeaveTrackThreshold = 0;
        LeaveTrackThreshold = 0;
        StartCoroutine(SetAngle(LastAngle));
    }

    /// <summary>
    /// Holds the starting heading for 30 waits of at least 0.01 s each, so the new hinge cannot
    /// swing the car while it settles.
    /// </summary>
    IEnumerator SetAngle(float _Angle)
    {
        Quaternion q = Quaternion.Euler(0, _Angle, 0);
        int f = 0;
        while (f < 30)
        {
            thisTransform.localRotation = q;
            yield return new WaitForSeconds(0.01f);
            f++;
        }
    }

    /// <summary>
    /// Moves the Pin back 0.1 * 179 / LaneLength along the lane, a tenth of a lap when LaneLength
    /// is 179, clamped at the lap start rather than wrapped. The body is then freed from the hinge,
    /// made lighter and looser, and given random spin and launch. The sign of Change sets the spin
    /// direction, and collision crashes pass 1.
    /// </summary>
    void Crash(float Change)
    {
        float PosIncrease = 179f / LaneLength;
        float TrackStart = 0.1f * PosIncrease;
        SplineCounter = SplineCounter - TrackStart;
        if (SplineCounter < 0)
            SplineCounter = 0;

        Pin.position = TrackSpline.Interp(SplineCounter);

        OffTrack = true;
        thisRigidbody.mass = 2;
        thisRigidbody.drag = 1f;
        Destroy(thisRigidbody.gameObject.hingeJoint);
        thisRigidbody.AddRelativeTorque(Vector3.forward * (Random.Range(0.25f, 0.5f) * Change), ForceMode.VelocityChange);
        thisRigidbody.AddRelativeTorque(-(Vector3.up * (Random.Range(-0.1f, -0.5f) * Change)), ForceMode.VelocityChange);
        thisRigidbody.AddRelativeForce(Vector3.forward * Random.Range(32f, 39f), ForceMode.VelocityChange);
        thisRigidbody.AddRelativeForce(Vector3.up * Random.Range(10f, 14f), ForceMode.VelocityChange);

        ResetRotation = thisTransform.localRotation;
        StartCoroutine(WaitAndRestart(1.25f));
    }

    /// <summary>
    /// During an active race every collision plays the bang, scaled so that impact 2 gives 0.8 *
    /// Volume, and throws sparks at the first contact point. Impacts of 1 or more also crash a
    /// local car that is still on track.
    /// </summary>
    void OnCollisionEnter(Collision collision)
    {
        if (!GameActive) return;
        if (Resetting) return;

        float Impact = collision.relativeVelocity.magnitude;

        if (!SoundBang.isPlaying)
            SoundBang.Play();
        SoundBang.volume = Mathf.Clamp01(Impact * 0.4f * Volume);
        if (!GCinterface.SlowMachine)
        {
            GameControl.Spark.Emit(collision.contacts[0].point, (Vector3.up * 1.5f) + (collision.relativeVelocity * 0.3f), 0.15f, 4, Color.white);
        }

        if (Impact < 1) return;

        if (!GCinterface.SlowMachine)
        {
            TireSmoke.Emit(10);
        }
        if (!OffTrack && GameActive && !RemoteCar)
        {
            Crash(1);
        }
    }

    /// <summary>
    /// Returns a throttle target from 0.2 to 1. Medium worked case: ai_top is 0.8, and a 40 degree
    /// bend ahead gives (40 - 10) / (120 * 0.6) = 0.417, which drops it to 0.383 and then to the
    /// 0.5 floor. With probability 0.5 it then gains 0.25, reaching 0.75.
    /// </summary>
    float DoAI()
    {
        float lowThrottle = 1;
        float throttleRise = 1;
        float ai_top = 1;

        switch (GameControl.GCinterface.Difficulty)
        {
            case 0: //Easy 
                lowThrottle = 0.1f;
                throttleRise = 0.15f;
                ai_top = 0.6f;
                break;
            case 1: //Medium 
                lowThrottle = 0.5f;
                throttleRise = 0.6f;
                ai_top = 0.8f;
                break;
            case 2: //Hard
                break;

            default:
                break;
        }

        float Angle = AngleChange(TrackSpline, SplineCounter);
        //Check ahead to decide best speed to travel.
        float EstimateDist = 165f / LaneLength;
        float LookAheadPos = SplineCounter;
        LookAheadPos += 0.1f * EstimateDist;
        if (LookAheadPos > 1)
        {
            LookAheadPos--;
        }
        //calculate turn factor
        float ahead = AngleChange(TrackSpline, LookAheadPos);
        float difference = Mathf.Abs(Mathf.DeltaAngle(Angle, ahead));
        TestChange = Mathf.Abs(difference); //TestChange is just for debug display
        // Heading changes of 10 degrees or less over the look-ahead are treated as straight.
        if (difference > 10) //ignore straights
        {
            difference -= 10;
            float CornerFactor = (1 / (120 * throttleRise)) * difference;
           
            ai_top -= CornerFactor;

            if (ai_top < 0.5f)
            {
                ai_top = 0.5f;
            }
        }

        //Random lift/brake spots, makes it a little more believable, doesn't slow the AI down too much
        //as it don't lift every time of course
        if (UnityEngine.Random.value < lowThrottle)
        {
            ai_top += 0.25f;
        }


        //Auto driver, players behind get leeway
        if (AutoDrive && RacePosition > 0)
            ai_top += (GameControl.GCinterface.Difficulty * 0.05f);
        

        //FallPoints are places on the lane where the car had a major slide and left the track,
        //on restart it tries to lift off just before these points to get better grip and
        //apply power earlier.
        Slowdown = false;
        // The fail point check runs with probability 0.7 on Easy and on every frame for Medium and
        // Hard, where the bound drops below zero.
        if (UnityEngine.Random.value > 0.4f-lowThrottle)
        {
            if (CheckForFallPoints())
            {
                ai_top = 0.25f;
                Slowdown = true;
            }
        }

        // Any car that is not leading scales its target up by 1.2 after the fail point choice, so
        // a Slowdown target of 0.25 becomes 0.3.
        if (RacePosition > 0)
            ai_top *= 1.2f;

        //easing towards throttle target
        if (CurrentAiSpeed < ai_top) //Speeding up
        {
            CurrentAiSpeed += 0.05f;
        }
        if (CurrentAiSpeed > ai_top) //Slowing down, always faster down than up
        {
            CurrentAiSpeed -= 0.3f;
        }
        CurrentAiSpeed = Mathf.Clamp(CurrentAiSpeed, 0.2f, 1f);
        return CurrentAiSpeed;
    }

    /// <summary>
    /// Tests whether the car lies in a window from 0.2 * Width before to 0.05 * Width after any
    /// recorded crash point. With LaneLength 165, point 0.5 gives 0.3..0.55. Point 0.1 gives A =
    /// -0.1, which is wrapped to 0.9, so the window becomes above 0.9 or below 0.15.
    /// </summary>
    bool CheckForFallPoints()
    {
        foreach (float Point in FailPoints)
        {            
            float Width = 165f / LaneLength;
            float A = Point;
            A -= 0.2f * Width;
            float B = Point + (0.05f * Width);
            if (A < 0)
            {
                A += 1f;
            }
            //If negative work up, if positive work down track 0.0f > 1.0f
            if (A < B)
            {
                if (SplineCounter > A && SplineCounter < B) return true;
            }
            else
            {
                if (SplineCounter > A || SplineCounter < B) return true;
            }
        }
        return false;
    }
}
