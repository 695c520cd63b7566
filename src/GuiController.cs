/*
 * Keeps a fixed pool of GuiObject instances, built in Awake, and lets callers reach each one by a
 * string name instead of a reference. A caller such as the console claims a slot with CreateNew,
 * configures it through the named setters, and releases it with Remove. Every setter looks the
 * name up with FindObject and quietly does nothing when no active slot carries it. A slot counts
 * as in use only while its _active flag is true, and the pool never grows beyond the NumObjects
 * slots made at start-up.
 */
using UnityEngine;

/// <summary>
/// One pool slot: the pooled object, the name callers use to reach it, and whether the slot is
/// currently claimed.
/// </summary>
[System.Serializable]
public class GUIOBJECT
{
	public GuiObject _object;
	public string _name;
	public bool _active;
}

public class GuiController : MonoBehaviour
{
	
	public GuiObject GuiObjectPreFab;
	public Camera GuiCamera;
	GUIOBJECT[] GuiObjects;
	/// <summary>
	/// Read in Awake to size the pool, and every loop below is bounded by it, so it has to match
	/// the array length from then on.
	/// </summary>
	public int NumObjects = 1;
	
	//-------------------------
	void Awake ()
	{
		// Building the pool in Awake means the slots exist before other scripts reach CreateNew
		// from their Start or later calls.
		GuiObjects = new GUIOBJECT[NumObjects];
		for (int i = 0; i < NumObjects; i++)
		{
			GuiObjects [i] = new GUIOBJECT ();
			// Each object is spawned at the origin, parented to this controller, and handed the
			// GUI camera through Init.
			GuiObjects [i]._object = (GuiObject)Instantiate (GuiObjectPreFab, new Vector3 (0, 0, 0), Quaternion.identity);
			GuiObjects [i]._object.transform.parent = transform;
			// Free slots hold "." as their name; Remove writes the same value back.
			GuiObjects [i]._name = ".";
			GuiObjects [i]._active = false;
			GuiObjects [i]._object.Init (GuiCamera);
			
		}
		
	}
	
	//-------------------------
	void OnDisable ()
	{
		for (int i = 0; i < NumObjects; i++)
		{
			Destroy (GuiObjects [i]._object);
		}
	}
	
	//-------------------------
	void Start ()
	{
	}
	
	//-------------------------
	void GuiTouch (TouchInformation TI)
	{
		
	}

	//-------------------------
	void Update ()
	{
		// Orthographic size is half the view height in world units, so a 1080-pixel screen gives
		// 540 and one world unit equals one pixel; the integer division drops the half unit for
		// odd heights.
		GuiCamera.orthographicSize = Screen.height / 2;
	}
	
	//-------------------------
	public void MessageFromObjectDead (string _Name)
	{
		int gonum = FindObject (_Name);
		if (gonum >= 0)
		{
			// Unlike Remove, this frees the slot without clearing its name or calling Reset, and
			// FindFreeObject may hand it out again.
			GuiObjects [gonum]._active = false;
		}
	}
	
	//-------------------------
	void Guiinfo ()
	{
		for (int i = 0; i < NumObjects; i++)
		{
			if (GuiObjects [i]._active)
			{
				GuiObjects [i]._object.ConsoleWrite ();
			}
		}
	}
	
	//-------------------------
	public bool CheckCover (Vector2 pos, float w, float h)
	{
		// Returns true at the first active object that reports an overlap; inactive slots are
		// never asked.
		for (int i = 0; i < NumObjects; i++)
		{
			if (GuiObjects [i]._active)
			{
				if (GuiObjects [i]._object.CheckCover (pos, w, h))
				{
					return true;
				}
			}
		}
		return false;
	}
	//-------------------------
	int FindFreeObject ()
	{
		// Gives the lowest-index inactive slot, or -1 once all NumObjects slots are claimed.
		for (int i = 0; i < NumObjects; i++)
		{
			if (!GuiObjects [i]._active)
			{
				return i;
			}
		}
		return -1;
	}
	
	//-------------------------
	int FindObject (string _name)
	{
		for (int i = 0; i < NumObjects; i++)
		{
			// string.Compare is case-sensitive, so "Console" and "console" are different names; a
			// matching name on an inactive slot is skipped and the search continues.
			if (string.Compare (GuiObjects [i]._name, _name) == 0)
			{
				if (GuiObjects [i]._active)
				{
					return i;
				}
			}
		}
		return -1;
	}
	
	//-------------------------
	public bool Remove (string _name)
	{
		
		// Returns false when no active slot has this name; otherwise it clears the name and flag
		// and resets the object.
		int gonum = FindObject (_name);
		if (gonum >= 0)
		{
			GuiObjects [gonum]._name = ".";
			GuiObjects [gonum]._active = false;
			GuiObjects [gonum]._object.Reset ();
			return true;
		}
		return false;
	}
	
	//-------------------------
	public bool CreateNew (string _name)
	{
		
		// An active slot with the same name is reused, so calling CreateNew("console") twice still
		// claims one slot. With three slots holding "a" and "b", CreateNew("c") takes slot 2 and a
		// later CreateNew("d") gets -1.
		int gonum = FindObject (_name);
		if (gonum == -1)
		{
			gonum = FindFreeObject ();
		}
		
		if (gonum < 0)
		{
			Debug.Log ("Out of GuiObjects");
			// Debug.Break pauses play in the editor when the pool is exhausted.
			Debug.Break ();
			return false;
		}
		GuiObjects [gonum]._name = _name;
		GuiObjects [gonum]._active = true;
		GuiObjects [gonum]._object.SetName (_name);
		return true;
	}
	
	//-------------------------
	public void Activate (string _name, bool _active)
	{
		int gonum = FindObject (_name);
		if (gonum >= 0)
		{
			GuiObjects [gonum]._object.SetActive (_active);
		}
	}

	//-------------------------
	public void SetPosition (string _name, Vector3 _pos)
	{
		int gonum = FindObject (_name);
		if (gonum >= 0)
		{
			GuiObjects [gonum]._object.SetPos (_pos);
		}
	}
	
	//-------------------------
	public Vector3 GetPosition (string _name)
	{
		int gonum = FindObject (_name);
		if (gonum >= 0)
		{
			return GuiObjects [gonum]._object.GetPos ();
		}
		return Vector3.zero;
	}
	
	//-------------------------
	public void SetTarget (string _name, Vector3 _pos)
	{
		int gonum = FindObject (_name);
		if (gonum >= 0)
		{
			GuiObjects [gonum]._object.SetTargetPos (_pos);
		}
	}

	//-------------------------
	public void Exit (string _name)
	{
		int gonum = FindObject (_name);
		if (gonum >= 0)
		{
			GuiObjects [gonum]._object.Exit ();
		}
	}
	
	//-------------------------
	public void SetTextTargetColour (string _name, Color _col)
	{
		int gonum = FindObject (_name);
		if (gonum >= 0)
		{
			GuiObjects [gonum]._object.SetTextTargetColour (_col);
		}
	}
	
	//-------------------------
	public void SetImageTargetColour (string _name, Color _col)
	{
		int gonum = FindObject (_name);
		if (gonum >= 0)
		{
			GuiObjects [gonum]._object.SetImageTargetColour (_col);
		}
	}
	
	//-------------------------
	public void SetTextColour (string _name, Color _col)
	{
		int gonum = FindObject (_name);
		if (gonum >= 0)
		{
			GuiObjects [gonum]._object.SetTextColour (_col);
		}
	}
	
	//-------------------------
	public void SetImageColour (string _name, Color _col)
	{
		int gonum = FindObject (_name);
		if (gonum >= 0)
		{
			GuiObjects [gonum]._object.SetImageColour (_col);
		}
	}
	
	//-------------------------
	public void SetImage (string _name, string _image)
	{
		int gonum = FindObject (_name);
		if (gonum >= 0)
		{
			GuiObjects [gonum]._object.SetImage (_image);
		}
	}
	
	//-------------------------
	public void SetScale (string _name, float _scaleX, float _scaleY)
	{
		int gonum = FindObject (_name);
		if (gonum >= 0)
		{
			GuiObjects [gonum]._object.SetScale (_scaleX, _scaleY);
		}
	}

	//-------------------------
	public void SetTargetScale (string _name, float _scaleX, float _scaleY)
	{
		int gonum = FindObject (_name);
		if (gonum >= 0)
		{
			GuiObjects [gonum]._object.SetTargetScale (_scaleX, _scaleY);
		}
	}

	//-------------------------
	public void SetRotation (string _name, float _rot)
	{
		int gonum = FindObject (_name);
		if (gonum >= 0)
		{
			GuiObjects [gonum]._object.SetRotation (_rot);
		}
	}
	
	//-------------------------
	public void SetTargetRotation (string _name, float _rot)
	{
		int gonum = FindObject (_name);
		if (gonum >= 0)
		{
			GuiObjects [gonum]._object.SetTargetRotation (_rot);
		}
	}
	
	//-------------------------
	public void SetText (string _name, string _text)
	{
		int gonum = FindObject (_name);
		if (gonum >= 0)
		{
			GuiObjects [gonum]._object.SetText (_text);
		}
	}

	//-------------------------
	public void ImageActive (string _name, bool _active)
	{
		int gonum = FindObject (_name);
		if (gonum >= 0)
		{
			GuiObjects [gonum]._object.ImageActive (_active);
		}
	}
	
	//-------------------------
	public void TextActive (string _name, bool _active)
	{
		int gonum = FindObject (_name);
		if (gonum >= 0)
		{
			GuiObjects [gonum]._object.TextActive (_active);
		}
	}

	//-------------------------
	public void SetImagePixelWH (string _name, float _w, float _h)
	{
		int gonum = FindObject (_name);
		if (gonum >= 0)
		{
			GuiObjects [gonum]._object.SetImagePixelWH (_w, _h);
		}
	}
	
	//-------------------------
	public void TextAlign (string _name, TextAlignment _align, TextAnchor _anchor)
	{
		int gonum = FindObject (_name);
		if (gonum >= 0)
		{
			GuiObjects [gonum]._object.TextAlign (_align, _anchor);
		}
	}

	//-------------------------
	public void SetImageAnchor (string _name, TextAnchor _anchor)
	{
		int gonum = FindObject (_name);
		if (gonum >= 0)
		{
			GuiObjects [gonum]._object.SetImageAnchor (_anchor);
		}
	}
	
	//-------------------------
	public bool CheckForTap (string _name, int TapX, int TapY)
	{
		int gonum = FindObject (_name);
		if (gonum >= 0)
		{
			// The result is false both for an unknown name and for a tap that misses, so callers
			// cannot tell these apart.
			if (GuiObjects [gonum]._object.CheckTap (TapX, TapY))
			{
				return true;
			}
			else
			return false;
		}
		return false;
	}
	
	//-------------------------
	public void SetFont (string _name, Font _font)
	{
		int gonum = FindObject (_name);
		if (gonum >= 0)
		{
			GuiObjects [gonum]._object.SetFont (_font);
		}
	}
		
	//-------------------------
	public void UseRealTime (string _name , bool setreal)
	{
		int gonum = FindObject (_name);
		if (gonum >= 0)
		{
			GuiObjects [gonum]._object.SetUseRealTime(setreal);
		}
	}
		
	//-------------------------
	public void SetTextOffset(string _name, Vector2 _TextOffsetPosition){
	
		int gonum = FindObject (_name);
		if (gonum >= 0)
		{
			GuiObjects [gonum]._object.SetTextOffset(_TextOffsetPosition);
		}

	}
	
	//-------------------------
	public void DoubleCollision(string _name, bool setCollide)
	{
		int gonum = FindObject (_name);
		if (gonum >= 0)
		{
			GuiObjects [gonum]._object.DoubleCollision(setCollide);
		}
	}
	
	//--------------------------
	public bool IsRegistered(string _name)
	{
		// True only while an active slot carries the name; a slot freed by MessageFromObjectDead
		// no longer counts even though it keeps the name.
		int gonum = FindObject (_name);
		if (gonum >= 0)
		{
			return true;
		}
		return false;
	}
		
}
