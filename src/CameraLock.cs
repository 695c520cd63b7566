/*
 * Each LateUpdate, sets this object's x to XOffset plus XMult times the main camera's x, and
 * leaves y and z unchanged.
 */
using UnityEngine;

public class CameraLock : MonoBehaviour 
{
  GameController GC;
  private Transform thisTransform;

  public float XOffset = 1000;
  public float XMult = 0.7f;

  void Start()
  {
    GameObject temp = GameObject.FindWithTag("GameController");
    GC = (GameController)temp.GetComponent(typeof(GameController));
    thisTransform = transform;
  }

  void LateUpdate()
  {
    Vector3 p = thisTransform.position;
    // With the defaults, a camera x of 100 gives 1000 + 70 = 1070.
    p.x = XOffset + (GC.MainCamera.transform.position.x * XMult);
    thisTransform.position = p;
  }
}
