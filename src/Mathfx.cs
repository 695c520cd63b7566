using UnityEngine;

public static class Mathfx {

	public static float Lerp(float start, float end, float value) {
		return Mathf.Lerp(start, end, value);
	}

	// Eases out: quick at first, slowing as value nears 1.
	public static float Sinerp(float start, float end, float value) {
		return Mathf.Lerp(start, end, Mathf.Sin(value * Mathf.PI * 0.5f));
	}
}
