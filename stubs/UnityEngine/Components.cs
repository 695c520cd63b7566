// Stand-in for the engine's rendering, audio and physics components: state only, with real bounds, camera projection, ray tests and a screen listing.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	public class Texture : Object
	{
		public int width = 256, height = 256;
		public float mipMapBias;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public Material() { }
		public Material(Material source) { color = source.color; mainTexture = source.mainTexture; name = source.name; }
	}

	public class Font : Object
	{
		public Material material = new Material();
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector3[] normals = new Vector3[0];
		public int[] triangles = new int[0];
		public Bounds bounds
		{
			get
			{
				if (vertices.Length == 0) return new Bounds();
				Bounds b = new Bounds(vertices[0], Vector3.zero);
				foreach (Vector3 v in vertices) b.Encapsulate(v);
				return b;
			}
		}
		/// <summary>
		/// Does nothing in this stub, because bounds here are worked out from the vertices on every
		/// read; in Unity this call recomputes the mesh's stored bounding box.
		/// </summary>
		public void RecalculateBounds() { }
		internal Mesh Copy()
		{
			return new Mesh { name = name, vertices = (Vector3[])vertices.Clone(), normals = (Vector3[])normals.Clone(), triangles = (int[])triangles.Clone() };
		}
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		internal Component owner;
		/// <summary>The filter's own copy of its mesh, made on first use, as on the engine.</summary>
		public Mesh mesh
		{
			get
			{
				if (owner != this && sharedMesh != null) { sharedMesh = sharedMesh.Copy(); owner = this; }
				return sharedMesh;
			}
			set { sharedMesh = value; owner = this; }
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial = new Material();
		internal Component owner;
		/// <summary>A sprite's quad: its width and height, centred on the transform (set by the sprite plugin).</summary>
		public Vector2 spriteSize;
		/// <summary>What the screen listing shows for a sprite; null when this is not a sprite.</summary>
		public string spriteName;
		public Camera spriteCamera;

		public Material material
		{
			get
			{
				if (owner != this) { sharedMaterial = new Material(sharedMaterial); owner = this; }
				return sharedMaterial;
			}
			set { sharedMaterial = value; owner = this; }
		}
		public Material[] materials { get { return new[] { material }; } }
		public Bounds bounds { get { return Geometry.WorldBounds(gameObject); } }
	}

	public class MeshRenderer : Renderer { }

	static class Geometry
	{
		// A sprite's quad, else the mesh's box, through the transform; a point when there is neither.
		internal static Bounds WorldBounds(GameObject go)
		{
			Transform t = go.transform;
			Renderer r = go.GetComponent<Renderer>();
			Bounds local;
			if (r != null && r.spriteName != null) local = new Bounds(Vector3.zero, new Vector3(r.spriteSize.x, r.spriteSize.y, 0));
			else
			{
				MeshFilter mf = go.GetComponent<MeshFilter>();
				if (mf == null || mf.sharedMesh == null) return new Bounds(t.position, Vector3.zero);
				local = mf.sharedMesh.bounds;
			}
			Vector3 lo = local.min, hi = local.max;
			Bounds world = new Bounds(t.TransformPoint(lo), Vector3.zero);
			for (int i = 1; i < 8; i++)
				world.Encapsulate(t.TransformPoint(new Vector3((i & 1) != 0 ? hi.x : lo.x, (i & 2) != 0 ? hi.y : lo.y, (i & 4) != 0 ? hi.z : lo.z)));
			return world;
		}
	}

	public class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize = 5;
		public float fieldOfView = 60;
		public float depth;

		/// <summary>
		/// This stub takes the object tagged MainCamera whether or not its camera is enabled,
		/// whereas Unity returns the first enabled camera with that tag.
		/// </summary>
		public static Camera main
		{
			get
			{
				GameObject go = GameObject.FindWithTag("MainCamera");
				return go != null ? go.GetComponent<Camera>() : null;
			}
		}

		float UnitsPerHalfHeight(float distance)
		{
			return orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * distance;
		}

		/// <summary>Screen pixels from the lower left; z is the distance in front of the camera.</summary>
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float half = Screen.height * 0.5f, k = UnitsPerHalfHeight(l.z);
			if (Mathf.Abs(k) < 1e-9f) k = 1e-9f;
			return new Vector3(Screen.width * 0.5f + l.x / k * half, half + l.y / k * half, l.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 s)
		{
			float half = Screen.height * 0.5f, k = UnitsPerHalfHeight(s.z);
			Vector3 l = new Vector3((s.x - Screen.width * 0.5f) / half * k, (s.y - half) / half * k, s.z);
			return transform.position + transform.rotation * l;
		}
	}

	public class GUIElement : Behaviour
	{
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
	}

	/// <summary>Drawn at its transform's position in viewport units, moved by pixelOffset.</summary>
	public class GUIText : GUIElement
	{
		public string text = "";
		public Font font;
		public Material material = new Material();
		public TextAnchor anchor;
		public TextAlignment alignment;
		public Vector2 pixelOffset;
	}

	/// <summary>Drawn at its transform's position in viewport units, as the pixelInset rectangle.</summary>
	public class GUITexture : GUIElement
	{
		public Texture texture;
		public Rect pixelInset;
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Font font;
	}

	/// <summary>Counts what it emits.</summary>
	public class ParticleEmitter : Component
	{
		public bool enabled = true;
		public int emitted;
		/// <summary>
		/// Both overloads only count in this stub, whereas Unity's legacy emitter creates the
		/// particles.
		/// </summary>
		public void Emit(int count) { emitted += count; }
		public void Emit(Vector3 pos, Vector3 velocity, float size, float energy, Color color) { emitted++; }
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public float volume = 1, pitch = 1;
		public bool loop, mute;
		public bool isPlaying { get; private set; }
		/// <summary>
		/// In this stub isPlaying stays true until Stop or Pause, even with no clip, whereas in
		/// Unity it turns false once a non-looping clip ends.
		/// </summary>
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }
	}

	public class Rigidbody : Component
	{
		public float mass = 1, drag, angularDrag = 0.05f;
		public bool isKinematic, useGravity = true;
		public Vector3 velocity, angularVelocity;
		public void Sleep() { velocity = angularVelocity = Vector3.zero; }
		/// <summary>
		/// In this stub forces and torques go straight into the velocities, ignoring mass and mode,
		/// and nothing then moves the body; in Unity the physics step applies them according to
		/// mass and ForceMode.
		/// </summary>
		public void AddRelativeForce(Vector3 f, ForceMode mode = ForceMode.Force) { velocity += transform.TransformDirection(f); }
		public void AddTorque(Vector3 t, ForceMode mode = ForceMode.Force) { angularVelocity += t; }
		public void AddRelativeTorque(Vector3 t, ForceMode mode = ForceMode.Force) { angularVelocity += transform.TransformDirection(t); }
	}

	public class Joint : Component
	{
		public Vector3 axis, anchor;
		public Rigidbody connectedBody;
		public float breakForce = float.PositiveInfinity, breakTorque = float.PositiveInfinity;
	}

	public class HingeJoint : Joint { }

	public class Collider : Component
	{
		public bool enabled = true, isTrigger;
		public Bounds bounds { get { return Geometry.WorldBounds(gameObject); } }

		// The ray against the mesh's triangles in the collider's own space; the world box when there are none.
		internal bool Raycast(Ray ray, out float distance)
		{
			MeshFilter mf = GetComponent<MeshFilter>();
			Mesh m = mf != null ? mf.sharedMesh : null;
			// Without triangles this stub tests the ray against the world box, not against the
			// collider's own shape as Unity does.
			if (m == null || m.triangles.Length < 3) return bounds.IntersectRay(ray, out distance);
			Vector3 o = transform.InverseTransformPoint(ray.origin), dir = transform.InverseTransformPoint(ray.origin + ray.direction) - o;
			float best = float.PositiveInfinity;
			for (int i = 0; i + 2 < m.triangles.Length; i += 3)
			{
				Vector3 p0 = m.vertices[m.triangles[i]], e1 = m.vertices[m.triangles[i + 1]] - p0, e2 = m.vertices[m.triangles[i + 2]] - p0;
				Vector3 pv = Vector3.Cross(dir, e2);
				float det = Vector3.Dot(e1, pv);
				if (Mathf.Abs(det) < 1e-12f) continue;
				Vector3 tv = o - p0;
				float u = Vector3.Dot(tv, pv) / det;
				if (u < 0 || u > 1) continue;
				Vector3 qv = Vector3.Cross(tv, e1);
				float w = Vector3.Dot(dir, qv) / det;
				if (w < 0 || u + w > 1) continue;
				float t = Vector3.Dot(e2, qv) / det;
				if (t >= 0 && t < best) best = t;
			}
			distance = best < float.PositiveInfinity ? Vector3.Distance(ray.origin, transform.TransformPoint(o + dir * best)) : 0;
			return best < float.PositiveInfinity;
		}
	}


	public struct ContactPoint
	{
		public Vector3 point, normal;
	}

	public class Collision
	{
		public Vector3 relativeVelocity;
		public ContactPoint[] contacts = new ContactPoint[0];
		public Collider collider;
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public static class Physics
	{
		/// <summary>Every live collider whose box the ray crosses within distance.</summary>
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance)
		{
			Ray ray = new Ray(origin, direction);
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Object o in Object.FindObjectsOfType(typeof(Collider)))
			{
				Collider c = (Collider)o;
				float d;
				if (c.enabled && c.Raycast(ray, out d) && d <= distance)
					hits.Add(new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d) });
			}
			return hits.ToArray();
		}
	}

	/// <summary>What a player would see: every visible GUIText, GUITexture and sprite, in screen pixels from the lower left.</summary>
	public static class ScreenListing
	{
		public static List<string> Lines()
		{
			List<string> lines = new List<string>();
			CultureInfo ic = CultureInfo.InvariantCulture;
			foreach (GameObject go in Engine.all)
			{
				if (!go.activeSelfAndLive) continue;
				Vector3 vp = go.transform.position;
				foreach (Component c in go.components)
				{
					if (c.destroyed) continue;
					GUIText gt = c as GUIText;
					if (gt != null && gt.enabled && gt.text.Length > 0)
					{
						float x = vp.x * Screen.width + gt.pixelOffset.x, y = vp.y * Screen.height + gt.pixelOffset.y;
						if (x >= 0 && x <= Screen.width && y >= 0 && y <= Screen.height)
							lines.Add(string.Format(ic, "text \"{0}\" at {1:F0},{2:F0}", gt.text.Replace("\n", "\\n"), x, y));
					}
					GUITexture tex = c as GUITexture;
					if (tex != null && tex.enabled)
						lines.Add(string.Format(ic, "texture {0} at {1:F0},{2:F0} size {3:F0}x{4:F0} alpha {5:F2}", go.name,
							vp.x * Screen.width + tex.pixelInset.x, vp.y * Screen.height + tex.pixelInset.y,
							tex.pixelInset.width, tex.pixelInset.height, tex.color.a));
					Renderer r = c as Renderer;
					if (r != null && r.enabled && r.spriteName != null)
					{
						GameObject guiCamera = GameObject.FindWithTag("GuiCamera");
						Camera cam = r.spriteCamera ?? (guiCamera != null ? guiCamera.GetComponent<Camera>() : Camera.main);
						if (cam == null) continue;
						Bounds b = r.bounds;
						Vector3 lo = cam.WorldToScreenPoint(b.min), hi = cam.WorldToScreenPoint(b.max);
						if (hi.x < 0 || lo.x > Screen.width || hi.y < 0 || lo.y > Screen.height) continue;
						lines.Add(string.Format(ic, "sprite {0} at {1:F0},{2:F0} size {3:F0}x{4:F0}", r.spriteName,
							lo.x, lo.y, hi.x - lo.x, hi.y - lo.y));
					}
				}
			}
			return lines;
		}
	}
}
