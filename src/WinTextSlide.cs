/*
 * Activate sets both GUIText strings, enables their objects and uses iTween.MoveTo to move Top to
 * (0.5, 0.6) and Bot to (0.5, 0.4) over 2 seconds.
 */
using UnityEngine;


public class WinTextSlide : MonoBehaviour
{
public GUIText Top,Bot;
Interface GCinterface;

// Use this for initialization
void Start ()
{
  GameObject temp = GameObject.FindWithTag("Interface");
  GCinterface = (Interface)temp.GetComponent(typeof(Interface));
}

void OnDisable ()
{

}

// Update is called once per frame
void Update ()
{

}

public void Activate(string t1, string t2)
{
  Top.text = t1;
  Bot.text = t2;
  
  Top.gameObject.active = true;
  Bot.gameObject.active = true;
  
   iTween.MoveTo(
           Top.gameObject,
           new Vector3(0.5f,0.6f,0),
           2.0f);
   iTween.MoveTo(
           Bot.gameObject,
           new Vector3(0.5f,0.4f,0),
           2.0f);

}

}
