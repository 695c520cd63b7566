using UnityEngine;

/// <summary>
/// Closed Catmull-Rom spline. The points are the loop's real points with a wrap point in front
/// (the last real point) and two behind (the first two), so t from 0 to 1 runs once round the loop
/// and t = 0 and t = 1 both land on the first real point.
/// </summary>
public class CRSpline {

	public Vector3[] pts;

	public CRSpline(params Vector3[] pts) {
		this.pts = pts;
	}

	// Each of the real points starts an equal share of t.
	public Vector3 Interp(float t) {
		int numSections = pts.Length - 3;
		int currPt = Mathf.Min(Mathf.FloorToInt(t * numSections), numSections - 1);
		float u = t * numSections - currPt;

		Vector3 a = pts[currPt];
		Vector3 b = pts[currPt + 1];
		Vector3 c = pts[currPt + 2];
		Vector3 d = pts[currPt + 3];

		return 0.5f * ((-a + 3f * b - 3f * c + d) * (u * u * u)
			+ (2f * a - 5f * b + 4f * c - d) * (u * u)
			+ (-a + c) * u
			+ 2f * b);
	}

	// Draws the loop in the current Gizmos colour, with a sphere at t.
	public void GizmoDraw(float t) {
		int steps = (pts.Length - 3) * 4;
		Vector3 prevPt = Interp(0);

		for (int i = 1; i <= steps; i++) {
			Vector3 currPt = Interp((float)i / steps);
			Gizmos.DrawLine(prevPt, currPt);
			prevPt = currPt;
		}

		Gizmos.DrawSphere(Interp(t), 0.25f);
	}
}
