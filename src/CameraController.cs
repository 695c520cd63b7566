using UnityEngine;

public class CameraController : MonoBehaviour 
{
    /// <summary>
    /// MAX is the end of the cycle for SwitchCamera. Values after it are never reached by
    /// switching, and can only be set directly or read from saved prefs.
    /// </summary>
    public enum CameraModes
    {
        SmoothFollow2,
        Incar,
        Follow,
        Chase,
        Above,
        MAX,
        SmoothFollow,
        Follow2,
        SmoothFollow3,
        Orbit,
        Orbit2,
    }
    
    GameController GC;
    
    public CameraModes Mode;
    
    private Transform thisTransform;
    public float distance = 10.0f;
    public float height = 5.0f;
    public float heightDamping = 2.0f;
    public float rotationDamping = 3.0f;
    public float minHeight = 1.0f;
    public float maxHeight = 10.0f;
    
    public float damping = 1.0f;
    public float headdamping = 1.0f;
    
    public Transform OrbitCamCenter;
    public Transform OrbitCam;
    public Transform OrbitCamClose;
    public Transform FixedCam;
    public Transform FixedCam2;
    public Transform FixedCam3;
        
    void Start()
    {
        GameObject temp = GameObject.FindWithTag("GameController");
        GC = (GameController)temp.GetComponent(typeof(GameController));

        thisTransform = transform;
        Mode = CameraModes.SmoothFollow2;
        
        // Before the race the camera orbits the car; "startgame" swaps to the saved user mode.
        Mode = CameraModes.Orbit;

        Messenger.AddListener("startgame", StartGame);
        Messenger.AddListener("Finished", Finished);
    }
    void OnDisable()
    {
        Messenger.RemoveListener("startgame", StartGame);
        Messenger.RemoveListener("Finished", Finished);

    }
    void Finished()
    {
      Mode = CameraModes.Orbit2;
    }
    void StartGame()
    {
      Mode = CameraModes.Follow;
      // Follow is the default when no camera has been saved yet.
      Mode = (CameraModes)PlayerPrefs.GetInt("UserCamera",(int)CameraModes.Follow);
    }
    public void SwitchCamera()
    {
      int dir = (int)Mode;
      dir ++;
      // Cycling wraps from Above back to SmoothFollow2, the first value, so only the five modes
      // before MAX are used.
      if(dir >=(int)CameraModes.MAX)dir =(int)CameraModes.SmoothFollow2;
      Mode = (CameraModes)dir;
      // The choice is saved so the next race's StartGame restores it.
      PlayerPrefs.SetInt("UserCamera",(int)Mode);
    }
    
    void LateUpdate()
    {
        // Nothing moves until a player car exists.
        if(!GC.MyCar)
        {
            return;
        }
        switch(Mode)
        {
        case CameraModes.SmoothFollow:
            if(GC.MyCar.target)
            {
                // Time.deltaTime * 3 moves about 5% of the remaining gap per frame at 60 fps. This
                // gives an eased chase that never quite arrives.
                thisTransform.position = Vector3.Lerp(thisTransform.position,FixedCam.position, Time.deltaTime * 3);
                thisTransform.LookAt(GC.MyCar.target);
            }
            break;
        case CameraModes.SmoothFollow2:
            if(GC.MyCar.target)
            {
                thisTransform.position = Vector3.Lerp(thisTransform.position,FixedCam2.position, Time.deltaTime * 3);
                thisTransform.LookAt(GC.MyCar.target);
            }
            break;
        case CameraModes.SmoothFollow3:
            if(GC.MyCar.target)
            {
                thisTransform.position = Vector3.Lerp(thisTransform.position,FixedCam3.position, Time.deltaTime * 3);
                thisTransform.LookAt(GC.MyCar.target);
            }
            break;
        case CameraModes.Incar:
            // A locked camera on the player, this will ensure they 
            // always stay centered, and the cameraHead decides what to be
            // looking at (without needing to move the camera itself)
            thisTransform.position = GC.MyCar.head.position;
            thisTransform.LookAt(GC.MyCar.headtarget,GC.MyCar.head.up);
            break;
        case CameraModes.Chase:
            // lock  the camera in a fixed position behind the player
            // and look at them, using a damping on the position above
            // over time, this causes the camera to feel detached and 
            // have a strong feeling of speed
            thisTransform.position = Vector3.Lerp(thisTransform.position,
                                                  GC.MyCar.chase.position,
                                                  Time.deltaTime*3);
            thisTransform.LookAt(GC.MyCar.target);
            break;
        case CameraModes.Follow:
            
            // Both follow modes share FollowCam and differ only in the distance and height written
            // here each frame.
            distance = 5;
            height = 2;
            FollowCam();
            break;
        case CameraModes.Follow2:
            
            distance = 10;
            height = 5;
            FollowCam();
            break;
        case CameraModes.Above:
            // sit at a fixed position above and behind the car
            // most effective at simulating the feeling of being in 
            // a helicopter, like this, particularly if your game has
            // lots of hills or dips
            thisTransform.position = Vector3.Lerp(thisTransform.position,
                                                  GC.MyCar.above.position,
                                                  Time.deltaTime*3);
            thisTransform.LookAt(GC.MyCar.target);
            break;
        case CameraModes.Orbit:
            // Rotating the centre swings the child OrbitCam around the car at 50 degrees per
            // second; the camera lags behind it at rate 1.
            OrbitCamCenter.Rotate(0,50*Time.deltaTime,0);
            thisTransform.position = Vector3.Lerp(thisTransform.position,
                                                  OrbitCam.position,
                                                  Time.deltaTime*1);
            thisTransform.LookAt(GC.MyCar.target);
            break;
		case CameraModes.Orbit2:
			OrbitCamCenter.Rotate(0,50*Time.deltaTime,0);
			thisTransform.position = Vector3.Lerp(thisTransform.position,
												  OrbitCamClose.position,
												  Time.deltaTime*1);
			thisTransform.LookAt(GC.MyCar.target);
			break;
        }

      Vector3 p = thisTransform.position;
      // Keeps the camera from sinking under y 0.4, whatever the mode placed it at.
      if(p.y <0.4f) p.y = 0.4f;
      thisTransform.position = p;
    }
    
    void FollowCam()
    {
        // Reading target from a missing car would fail, but LateUpdate has already returned in
        // that case.
        Transform target = GC.MyCar.target;

        if(!GC.MyCar.target)
        {
            return;
        }
        if(height < minHeight)
        {
            height = minHeight;
        }
        if(height > maxHeight)
        {
            height = maxHeight;
        }
        // Calculate the current rotation angles
        float wantedRotationAngle = target.eulerAngles.y;
        float wantedHeight = target.position.y + height;
        
        float currentRotationAngle = transform.eulerAngles.y;
        float currentHeight = transform.position.y;
        
        // Damp the rotation around the y-axis
        currentRotationAngle = Mathf.LerpAngle(currentRotationAngle,
                                               wantedRotationAngle,
                                               rotationDamping * Time.deltaTime);
        
        // Damp the height
        currentHeight = Mathf.Lerp(currentHeight, wantedHeight, heightDamping * Time.deltaTime);
        
        // Convert the angle into a rotation
        var currentRotation = Quaternion.Euler(0, currentRotationAngle, 0);
        
        // Set the position of the camera on the x-z plane to:
        // distance meters behind the target
        Vector3 g = transform.localPosition;
        g = target.position;
        // Only the yaw is used, so the camera sits level behind the car whatever the car's pitch.
        // For example, yaw 90 and distance 5 place it 5 units along -x from the target.
        g -= currentRotation * Vector3.forward * distance;
        g.y = currentHeight;
        // Assigned as localPosition from a world position. This matches only while the camera has
        // no transformed parent.
        thisTransform.localPosition = g;
        
        // Always look at the target
        thisTransform.LookAt(target);
    }
}
