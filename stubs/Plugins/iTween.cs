// Stand-in for the iTween animation plugin: MoveTo and ColorTo move or recolour an object over a given time.
using UnityEngine;

/// <summary>
/// One running tween: a component on its target that eases position or colour each frame and
/// removes itself when done. A new tween of the same kind on the same object replaces the old one.
/// </summary>
public class iTween : MonoBehaviour
{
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
		foreach (iTween old in target.GetComponents(typeof(iTween)))
		{
			if (old.isMove != isMove || !old.enabled) continue;
			old.enabled = false;
			Destroy(old);
		}
		iTween tween = target.AddComponent<iTween>();
		tween.isMove = isMove;
		tween.duration = time;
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
			enabled = false;
			Destroy(this);
		}
	}
}
