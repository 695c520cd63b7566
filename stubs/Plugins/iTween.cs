// Stand-in for the iTween animation plugin: MoveTo and ColorTo move or recolour an object over a given time.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One running tween: a component on its target that eases position or colour each frame and
/// removes itself when done. A new tween of the same kind on the same object replaces the old one.
/// </summary>
public class iTween : MonoBehaviour
{
	static readonly List<iTween> running = new List<iTween>();

	bool isMove;
	Vector3 fromPosition, toPosition;
	Color fromColor, toColor;
	float duration, elapsed;

	/// <summary>Moves the target's world position to position over time seconds.</summary>
	public static void MoveTo(GameObject target, Vector3 position, float time)
	{
		iTween t = Begin(target, true, time);
		if (t == null) return;
		t.fromPosition = target.transform.position;
		t.toPosition = position;
	}

	/// <summary>Fades the target's GUITexture colour, or its renderers' material colour
	/// (children included), to color over time seconds.</summary>
	public static void ColorTo(GameObject target, Color color, float time)
	{
		iTween t = Begin(target, false, time);
		if (t == null) return;
		GUITexture texture = target.GetComponent<GUITexture>();
		Renderer r = target.GetComponentInChildren<Renderer>();
		t.fromColor = texture ? texture.color : r ? r.material.color : Color.white;
		t.toColor = color;
	}

	static iTween Begin(GameObject target, bool isMove, float time)
	{
		if (!target)
		{
			Debug.Log("iTween: no target object");
			return null;
		}
		running.RemoveAll(t => !t);
		foreach (iTween old in running.FindAll(t => t.gameObject == target && t.isMove == isMove))
		{
			running.Remove(old);
			old.enabled = false;
			Destroy(old);
		}
		iTween tween = target.AddComponent<iTween>();
		tween.isMove = isMove;
		tween.duration = time;
		running.Add(tween);
		return tween;
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		float f = duration > 0 ? Mathf.Clamp01(elapsed / duration) : 1;
		if (isMove)
		{
			transform.position = Vector3.Lerp(fromPosition, toPosition, f);
		}
		else
		{
			Color c = Color.Lerp(fromColor, toColor, f);
			GUITexture texture = GetComponent<GUITexture>();
			if (texture) texture.color = c;
			foreach (Renderer r in GetComponentsInChildren<Renderer>())
				r.material.color = c;
		}
		if (f >= 1)
		{
			running.Remove(this);
			Destroy(this);
		}
	}
}
