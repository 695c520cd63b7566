// Stand-in for the engine's player loop: scenes, the frame (Awake, Start, FixedUpdate, Update, coroutines, LateUpdate), Destroy and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>Every object made in the scene; a caller checks activeSelfAndLive (destroyed ones leave at the end of the frame).</summary>
		internal static readonly List<GameObject> all = new List<GameObject>();
		static List<Coroutine> coroutines = new List<Coroutine>();
		static List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
		static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static List<Component> wakeQueue;
		static string pendingLevel;
		static float fixedAccumulator;

		/// <summary>Raised at the start of every frame, on the game's thread (plugins deliver network messages here).</summary>
		public static event Action OnFrame;
		/// <summary>Exceptions thrown by scripts: logged and counted, and the frame goes on, as on a device.</summary>
		public static int ExceptionCount;

		public static void RegisterScene(string name, Action builder) { scenes[name] = builder; }

		/// <summary>Makes a prefab asset: an object outside the scene, seen by no Find and run by no frame.</summary>
		public static GameObject Asset(string name) { return new GameObject(name, true); }

		internal static void Register(GameObject go) { all.Add(go); }

		internal static void RequestLevel(string name)
		{
			if (!scenes.ContainsKey(name)) { Debug.LogError("Level '" + name + "' is not a registered scene"); return; }
			pendingLevel = name;
		}

		/// <summary>Loads a scene at once (the first scene of the game); scripts use Application.LoadLevel.</summary>
		public static void LoadLevelNow(string name)
		{
			foreach (GameObject go in all.ToArray())
				if (go.live && go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
			all.RemoveAll(go => go.destroyed);
			wakeQueue = new List<Component>();
			try { scenes[name](); }
			finally
			{
				List<Component> queued = wakeQueue;
				wakeQueue = null;
				foreach (Component c in queued)
				{
					c.awoken = false;
					Wake(c);
				}
			}
		}

		/// <summary>Runs one frame of dt seconds of real time.</summary>
		public static void Frame(float dt)
		{
			if (OnFrame != null) OnFrame();
			Time.Advance(dt);
			List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
			foreach (GameObject go in all.ToArray())
				if (go.activeSelfAndLive)
					foreach (Component c in go.components.ToArray())
						if (c is MonoBehaviour) behaviours.Add((MonoBehaviour)c);
			foreach (MonoBehaviour b in behaviours)
				if (Runs(b) && !b.started) { b.started = true; Call(b, "Start"); }
			if (Time.timeScale > 0)
			{
				fixedAccumulator += Time.deltaTime;
				Time.inFixedStep = true;
				while (fixedAccumulator >= Time.fixedDeltaTime)
				{
					fixedAccumulator -= Time.fixedDeltaTime;
					foreach (MonoBehaviour b in behaviours) if (Runs(b) && b.started) Call(b, "FixedUpdate");
				}
				Time.inFixedStep = false;
			}
			foreach (MonoBehaviour b in behaviours) if (Runs(b) && b.started) Call(b, "Update");
			foreach (Coroutine co in coroutines.ToArray())
			{
				// A coroutine whose object is inactive is only paused here, and it steps again
				// once the object is active. Unity stops every coroutine of a GameObject when that
				// GameObject is deactivated.
				GameObject go = co.owner.destroyed ? null : co.owner.gameObject;
				if (go == null || go.destroyed) co.done = true;
				else if (go.activeSelfAndLive) Step(co);
			}
			coroutines.RemoveAll(co => co.done);
			foreach (MonoBehaviour b in behaviours) if (Runs(b) && b.started) Call(b, "LateUpdate");
			EndOfFrame();
		}

		static bool Runs(MonoBehaviour b) { return !b.destroyed && b.enabled && b.awoken && b.gameObject.activeSelfAndLive; }

		static void EndOfFrame()
		{
			foreach (KeyValuePair<Object, float> d in pendingDestroy.ToArray())
				if (d.Value <= Time.time) { pendingDestroy.Remove(d); DestroyNow(d.Key); }
			all.RemoveAll(go => go.destroyed);
			if (pendingLevel != null)
			{
				string level = pendingLevel;
				pendingLevel = null;
				LoadLevelNow(level);
			}
		}

		internal static void Wake(Component c)
		{
			if (c.awoken || c.destroyed || !c.gameObject.activeSelfAndLive) return;
			// Only Awake is sent here, either at once or from the load queue. Unity sends OnEnable
			// right after Awake for an enabled component.
			c.awoken = true;
			if (wakeQueue != null) wakeQueue.Add(c);
			else Call(c, "Awake");
		}

		internal static Type FindType(string name)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(name) ?? a.GetType("UnityEngine." + name);
				if (t != null && typeof(Component).IsAssignableFrom(t)) return t;
			}
			return null;
		}

		internal static MethodInfo FindMethod(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethod) { found = m; break; }
			methods[key] = found;
			return found;
		}

		/// <summary>Calls a message method by name; a returned IEnumerator runs as a coroutine. False when there is none.</summary>
		internal static bool Call(Component c, string name, object arg = null)
		{
			MethodInfo m = FindMethod(c.GetType(), name);
			if (m == null) return false;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = null;
			if (ps.Length == 1)
			{
				Type pt = ps[0].ParameterType;
				args = new[] { arg == null && pt.IsValueType ? Activator.CreateInstance(pt) : arg };
			}
			try
			{
				object result = m.Invoke(c, args);
				if (result is IEnumerator && c is MonoBehaviour) StartCoroutine((MonoBehaviour)c, (IEnumerator)result, name);
			}
			catch (TargetInvocationException e) { LogException(e.InnerException); }
			return true;
		}

		internal static void LogException(Exception e)
		{
			ExceptionCount++;
			Debug.LogError(e.ToString());
		}

		internal static bool Deliver(GameObject go, string name, object arg)
		{
			bool got = false;
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour && !c.destroyed) got |= Call(c, name, arg);
			return got;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			Coroutine co = new Coroutine { owner = owner, routine = routine, methodName = name };
			coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, string name)
		{
			foreach (Coroutine co in coroutines)
				if (co.owner == owner && (name == null || co.methodName == name)) co.done = true;
		}

		static void Step(Coroutine co)
		{
			if (co.done || (co.waiting != null && !co.waiting())) return;
			co.waiting = null;
			bool more;
			try { more = co.routine.MoveNext(); }
			catch (Exception e) { LogException(e); more = false; }
			if (!more) { co.done = true; return; }
			object y = co.routine.Current;
			// Only WaitForSeconds, WWW and Coroutine yields are told apart. Any other value waits
			// for the next frame here, while Unity resumes WaitForEndOfFrame at the end of the
			// same frame and WaitForFixedUpdate after the next fixed step.
			if (y is WaitForSeconds)
			{
				float until = Time.time + ((WaitForSeconds)y).seconds;
				co.waiting = () => Time.time >= until;
			}
			else if (y is WWW) { WWW w = (WWW)y; co.waiting = () => w.isDone; }
			else if (y is Coroutine) { Coroutine inner = (Coroutine)y; co.waiting = () => inner.done; }
			else { int frame = Time.frameCount; co.waiting = () => Time.frameCount > frame; }
		}

		internal static void Destroy(Object obj, float t)
		{
			if (obj == null) return;
			pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				foreach (Transform child in go.transform) DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToArray()) Remove(c);
				go.destroyed = true;
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				return;
			}
			Component comp = (Component)obj;
			if (comp is Transform) { DestroyNow(comp.gameObject); return; }
			Remove(comp);
			comp.gameObject.components.Remove(comp);
		}

		static void Remove(Component c)
		{
			if (c.destroyed) return;
			// Only OnDisable is sent on removal. Unity also sends OnDestroy to a component that
			// has been awoken.
			if (c.awoken && c.gameObject.activeSelfAndLive) Call(c, "OnDisable");
			c.destroyed = true;
		}

		// ---- Instantiate ----

		static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (original == null) throw new ArgumentException("The thing you want to instantiate is null.");
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<GameObject> made = new List<GameObject>();
			GameObject copy = CopyTree(source, map, made);
			foreach (object o in new List<object>(map.Values))
				if (o is Component && !(o is Transform)) RemapFields(o, map);
			copy.transform.position = position ?? source.transform.position;
			copy.transform.rotation = rotation ?? source.transform.rotation;
			copy.transform.localScale = source.transform.localScale;
			copy.name = source.name + "(Clone)";
			copy.asset = false;
			foreach (GameObject go in made) Register(go);
			foreach (GameObject go in made)
				foreach (Component c in go.components.ToArray()) Wake(c);
			return original is GameObject ? copy : (Object)map[original];
		}

		static GameObject CopyTree(GameObject source, Dictionary<object, object> map, List<GameObject> made)
		{
			GameObject g = new GameObject(source.name, true);
			g.tag = source.tag;
			g.layer = source.layer;
			g._active = source.activeSelf;
			g.components.Clear();
			map[source] = g;
			made.Add(g);
			foreach (Component c in source.components)
			{
				if (c.destroyed) continue;
				Component cc = (Component)c.ShallowCopy();
				cc.gameObject = g;
				cc.ResetState();
				if (cc is Transform) ((Transform)cc).ResetLinks();
				// A copy shares its original's mesh and material until it first asks for its own.
				if (cc is MeshFilter) ((MeshFilter)cc).owner = null;
				if (cc is Renderer) ((Renderer)cc).owner = null;
				map[c] = cc;
				g.components.Add(cc);
			}
			foreach (Transform child in source.transform)
			{
				GameObject cg = CopyTree(child.gameObject, map, made);
				cg.asset = false;
				cg.transform.Attach(g.transform);
			}
			return g;
		}

		static void RemapFields(object target, Dictionary<object, object> map)
		{
			// Every instance field below Component is remapped, private and non-serialized ones
			// included. Unity's Instantiate carries over only serialized fields.
			for (Type t = target.GetType(); t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.FieldType.IsPrimitive && !f.FieldType.IsEnum) f.SetValue(target, Remap(f.GetValue(target), map));
		}

		// References inside the copied hierarchy point at the copies; arrays, lists and serializable classes are copied.
		static object Remap(object value, Dictionary<object, object> map)
		{
			if (value == null || value is string || value is Delegate) return value;
			object mapped;
			if (value is Object) return map.TryGetValue(value, out mapped) ? mapped : value;
			Type t = value.GetType();
			if (t.IsArray)
			{
				Array a = (Array)((Array)value).Clone();
				if (!t.GetElementType().IsPrimitive)
					for (int i = 0; i < a.Length; i++) a.SetValue(Remap(a.GetValue(i), map), i);
				return a;
			}
			if (value is IList && t.GetConstructor(Type.EmptyTypes) != null)
			{
				IList copy = (IList)Activator.CreateInstance(t);
				foreach (object o in (IList)value) copy.Add(Remap(o, map));
				return copy;
			}
			if (t.IsClass && t.IsSerializable && t.Assembly != typeof(object).Assembly)
			{
				if (map.TryGetValue(value, out mapped)) return mapped;
				object copy = memberwiseClone.Invoke(value, null);
				map[value] = copy;
				RemapFields(copy, map);
				return copy;
			}
			return value;
		}
	}
}
