// Stand-in for the Unity player loop: frame loop, lifecycle messages, coroutines, Instantiate and Destroy (engine not available).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Engine
	{
		public static float FrameDelta = 1f / 30f;
		public static Action<string> Log = Console.WriteLine;
		public static bool Quitting;

		internal static List<GameObject> objects = new List<GameObject>();
		internal static bool loading;
		static List<Component> starts = new List<Component>();
		static List<Object> doomed = new List<Object>();
		static List<Coroutine> routines = new List<Coroutine>();
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static double now, fixedNow;
		static Collider mouseTarget;

		public static void Reset()
		{
			foreach (GameObject go in objects)
			{
				go.destroyed = true;
				foreach (Component c in go.comps)
					c.destroyed = true;
			}
			objects.Clear();
			starts.Clear();
			doomed.Clear();
			routines.Clear();
			Physics.contacts.Clear();
			mouseTarget = null;
			loading = Quitting = false;
			now = fixedNow = 0;
			Time.time = Time.deltaTime = Time.unscaledDeltaTime = Time.realtimeSinceStartup = 0;
			Time.timeScale = 1;
			Time.fixedDeltaTime = 0.02f;
			Time.frameCount = 0;
			Input.Clear();
			Random.InitState(0);
			PlayerPrefs.Load();
			SceneManager.Clear();
			Resources.Clear();
		}

		public static void Run(float seconds)
		{
			int n = Math.Max(1, (int)Math.Ceiling(seconds / FrameDelta - 1e-3));
			for (int i = 0; i < n && !Quitting; i++)
				Frame();
		}

		public static void Frame()
		{
			if (SceneManager.pending != null)
				LoadScene();
			Time.frameCount++;
			// Each frame advances a fixed FrameDelta scaled by timeScale, not measured real time;
			// with the default 1/30 s and timeScale 0.25, Time.deltaTime is about 0.0083 while
			// unscaledDeltaTime stays 1/30.
			float dt = FrameDelta * Time.timeScale;
			Time.unscaledDeltaTime = FrameDelta;
			Time.realtimeSinceStartup += FrameDelta;
			now += dt;
			Time.time = (float)now;
			Time.deltaTime = dt;
			Input.Next();
			MouseMessages();
			RunStarts();
			// Every fixed step that is due is run, with no cap like Unity's Time.maximumDeltaTime;
			// at timeScale 1 the defaults give one or two steps a frame (1/30 s against 0.02 s).
			while (fixedNow + Time.fixedDeltaTime <= now + 1e-6)
			{
				fixedNow += Time.fixedDeltaTime;
				Time.time = (float)fixedNow;
				Time.deltaTime = Time.fixedDeltaTime;
				Phase("FixedUpdate");
				Physics.Step();
			}
			Time.time = (float)now;
			Time.deltaTime = dt;
			RunStarts();
			Phase("Update");
			Resume(false);
			Phase("LateUpdate");
			Resume(true);
			while (doomed.Count > 0)
			{
				Object[] list = doomed.ToArray();
				doomed.Clear();
				foreach (Object o in list)
					DestroyNow(o);
			}
		}

		// Presses a UI element as the event system would; false when it is inactive, not interactable or not a Button/Toggle.
		public static bool Click(GameObject go)
		{
			if (!go || !go.activeInHierarchy)
				return false;
			UI.Selectable s = go.GetComponent<UI.Selectable>();
			if (s == null || !s.enabled || !s.interactable || !(s is UI.Button || s is UI.Toggle))
				return false;
			for (Transform t = go.transform; t != null; t = t.parent)
			{
				CanvasGroup g = t.gameObject.GetComponent<CanvasGroup>();
				if (g != null && g.enabled && (!g.interactable || !g.blocksRaycasts))
					return false;
			}
			// The press reaches this element even if another UI element covers it, and no pointer
			// events are sent; Unity's event system delivers a click only to the topmost raycast
			// target.
			if (s is UI.Button)
				((UI.Button)s).onClick.Invoke();
			else
				((UI.Toggle)s).isOn = !((UI.Toggle)s).isOn;
			return true;
		}

		// Marks a GameObject hierarchy as a prefab asset: out of the scene, no messages, kept across scene loads.
		public static GameObject Prefab(GameObject go)
		{
			MakeAsset(go);
			return go;
		}

		public static GameObject[] Roots()
		{
			return objects.FindAll(g => g.transform.parent == null).ToArray();
		}

		// A path from the scene root: the first segment names a root GameObject, the rest goes through Transform.Find.
		public static Transform FindPath(string path)
		{
			int i = path.IndexOf('/');
			string first = i < 0 ? path : path.Substring(0, i);
			foreach (GameObject go in Roots())
				if (go.name == first)
				{
					Transform t = i < 0 ? go.transform : go.transform.Find(path.Substring(i + 1));
					if (t != null)
						return t;
				}
			return null;
		}

		internal static void MakeAsset(GameObject go)
		{
			go.asset = go.keep = true;
			objects.Remove(go);
			foreach (Transform c in go.transform.children)
				MakeAsset(c.go);
		}

		internal static void Register(GameObject go)
		{
			objects.Add(go);
		}

		static void LoadScene()
		{
			string name = SceneManager.pending;
			SceneManager.pending = null;
			foreach (GameObject go in Roots())
				if (!go.keep)
					DestroyNow(go);
			SceneManager.active = name;
			loading = true;
			try
			{
				SceneManager.scenes[name]();
			}
			finally
			{
				loading = false;
			}
			foreach (GameObject go in Roots())
				Refresh(go);
		}

		internal static void Refresh(GameObject go)
		{
			if (loading || go.asset || go.destroyed)
				return;
			for (int i = 0; i < go.comps.Count; i++)
				Refresh(go.comps[i], go.activeInHierarchy);
			foreach (Transform t in go.transform.children.ToArray())
				Refresh(t.go);
		}

		internal static void Refresh(Component c, bool active)
		{
			if (loading || c.go.asset || c.destroyed)
				return;
			if (active && !c.awake)
			{
				c.awake = true;
				Call(c, "Awake");
				active = c.go.activeInHierarchy && !c.destroyed;
			}
			Behaviour b = c as Behaviour;
			bool on = active && b != null && b.m_Enabled;
			if (on != c.on)
			{
				c.on = on;
				if (on && !c.started)
					starts.Add(c);
				Call(c, on ? "OnEnable" : "OnDisable");
			}
			if (!active && c is MonoBehaviour)
				StopCoroutines((MonoBehaviour)c);
		}

		static void RunStarts()
		{
			while (starts.Count > 0)
			{
				Component[] list = starts.ToArray();
				starts.Clear();
				foreach (Component c in list)
					if (!c.started && c.on && !c.destroyed && !c.go.asset)
					{
						c.started = true;
						Call(c, "Start");
					}
			}
		}

		// As Unity's update lists: a behaviour enabled during the phase gets its call from the next one on.
		static void Phase(string message)
		{
			List<Component> list = new List<Component>();
			foreach (GameObject go in objects)
				foreach (Component c in go.comps)
					if (c.on && c.started && !c.destroyed)
						list.Add(c);
			foreach (Component c in list)
				if (c.on && !c.destroyed)
					Call(c, message);
		}

		internal static void Broadcast(string message)
		{
			foreach (GameObject go in objects.ToArray())
				foreach (Component c in go.comps.ToArray())
					if (c.on)
						Call(c, message);
		}

		// Calls a message method (any visibility, no parameter or one) if the component's class has it.
		internal static bool Call(Component c, string name, object arg = null)
		{
			MethodInfo mi = Method(c.GetType(), name);
			if (mi == null)
				return false;
			try
			{
				object r = mi.Invoke(c, mi.GetParameters().Length == 0 ? null : new object[] { arg });
				if (r is IEnumerator && c is MonoBehaviour)
					StartCoroutine((MonoBehaviour)c, (IEnumerator)r);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException);
			}
			return true;
		}

		static MethodInfo Method(Type type, string name)
		{
			MethodInfo found;
			if (methods.TryGetValue((type, name), out found))
				return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (mi.Name == name && !mi.IsAbstract && !mi.ContainsGenericParameters && mi.GetParameters().Length <= 1)
					{
						found = mi;
						break;
					}
			methods[(type, name)] = found;
			return found;
		}

		static void MouseMessages()
		{
			if (Input.GetMouseButtonDown(0))
			{
				RaycastHit hit;
				Camera cam = Camera.main;
				mouseTarget = cam != null && Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit) ? hit.collider : null;
				if (mouseTarget)
					mouseTarget.gameObject.SendMessage("OnMouseDown", null, SendMessageOptions.DontRequireReceiver);
			}
			else if (Input.GetMouseButton(0) && mouseTarget)
				mouseTarget.gameObject.SendMessage("OnMouseDrag", null, SendMessageOptions.DontRequireReceiver);
			if (Input.GetMouseButtonUp(0) && mouseTarget)
			{
				mouseTarget.gameObject.SendMessage("OnMouseUp", null, SendMessageOptions.DontRequireReceiver);
				mouseTarget = null;
			}
		}

		internal static void DestroyLater(Object o)
		{
			if (o.dying)
				return;
			o.dying = true;
			doomed.Add(o);
		}

		internal static void DestroyNow(Object o)
		{
			if (o.destroyed)
				return;
			GameObject go = o as GameObject;
			Component comp = o as Component;
			if (go != null)
			{
				List<Component> all = new List<Component>();
				foreach (Component c in go.GetComponentsInChildren<Component>(true))
					all.Add(c);
				foreach (Component c in all)
					if (c.on)
					{
						c.on = false;
						Call(c, "OnDisable");
					}
				foreach (Component c in all)
					if (c.awake)
						Call(c, "OnDestroy");
				foreach (Component c in all)
				{
					c.destroyed = true;
					c.go.destroyed = true;
					objects.Remove(c.go);
					if (c is MonoBehaviour)
						StopCoroutines((MonoBehaviour)c);
				}
				if (go.transform.parent != null)
					go.transform.parent.children.Remove(go.transform);
			}
			else if (comp != null)
			{
				// Destroying a Transform does nothing here; Unity also refuses but logs an error.
				if (comp is Transform)
					return;
				if (comp.on)
				{
					comp.on = false;
					Call(comp, "OnDisable");
				}
				if (comp.awake)
					Call(comp, "OnDestroy");
				comp.destroyed = true;
				comp.go.comps.Remove(comp);
				if (comp is MonoBehaviour)
					StopCoroutines((MonoBehaviour)comp);
			}
			else
				o.destroyed = true;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null)
				return null;
			if (!owner.go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { owner = owner, routine = routine };
			routines.Add(c);
			Step(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			for (int i = routines.Count - 1; i >= 0; i--)
			{
				Coroutine c = routines[i];
				if ((object)c.owner == owner)
				{
					c.done = true;
					routines.RemoveAt(i);
				}
			}
		}

		static void Step(Coroutine c)
		{
			object y;
			try
			{
				if (!c.routine.MoveNext())
				{
					Finish(c);
					return;
				}
				y = c.routine.Current;
			}
			catch (Exception e)
			{
				Debug.LogError(e);
				Finish(c);
				return;
			}
			if (c.done)
				return;
			if (y is IEnumerator)
				y = StartCoroutine(c.owner, (IEnumerator)y);
			c.wait = y;
			c.frame = Time.frameCount;
			if (y is WaitForSeconds)
				c.until = Time.time + ((WaitForSeconds)y).seconds;
			Coroutine sub = y as Coroutine;
			if (sub != null)
			{
				if (sub.done)
					c.wait = null;
				else
					sub.parent = c;
			}
		}

		static void Finish(Coroutine c)
		{
			c.done = true;
			routines.Remove(c);
			if (c.parent != null && !c.parent.done)
				Step(c.parent);
		}

		// After Update, or at the end of the frame (WaitForEndOfFrame).
		static void Resume(bool end)
		{
			foreach (Coroutine c in routines.ToArray())
			{
				if (c.done)
					continue;
				object w = c.wait;
				bool ready = end ? w is WaitForEndOfFrame
					: !(w is WaitForEndOfFrame || w is Coroutine) && Time.frameCount > c.frame && (!(w is WaitForSeconds) || Time.time >= c.until);
				if (ready)
					Step(c);
			}
		}

		// Instantiate: deep copy of the GameObject hierarchy (or of a plain asset), references inside the copy remapped to the copies.
		internal static Object Clone(Object original, Transform parent, bool worldPositionStays, bool place = false, Vector3 position = default(Vector3), Quaternion rotation = default(Quaternion))
		{
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject src = original as GameObject ?? (original is Component ? ((Component)original).go : null);
			if (src == null)
			{
				Object copy = (Object)CopyObject(original, map);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			List<Component> pairs = new List<Component>();
			GameObject root = Dup(src.transform, map, pairs);
			for (int i = 0; i < pairs.Count; i += 2)
				CopyFields(pairs[i], pairs[i + 1], map, typeof(Component));
			root.name = src.name + "(Clone)";
			Transform rt = root.transform, st = src.transform;
			if (place)
			{
				rt.lp = position;
				rt.lr = rotation;
			}
			else if (parent == null || worldPositionStays)
			{
				rt.lp = st.position;
				rt.lr = st.rotation;
				rt.ls = st.lossyScale;
			}
			bool asset = parent != null && parent.go.asset;
			foreach (Component c in root.GetComponentsInChildren<Transform>(true))
				if (asset)
					c.go.asset = c.go.keep = true;
				else
					objects.Add(c.go);
			if (parent != null)
				root.transform.SetParent(parent, worldPositionStays);
			else
				Refresh(root);
			return (Object)map[original];
		}

		static GameObject Dup(Transform t, Dictionary<object, object> map, List<Component> pairs)
		{
			GameObject src = t.go, go = new GameObject(true);
			go.name = src.name;
			go.tag = src.tag;
			go.layer = src.layer;
			go.self = src.self;
			map[src] = go;
			foreach (Component c in src.comps)
			{
				Component k = (Component)Activator.CreateInstance(c.GetType(), true);
				k.go = go;
				go.comps.Add(k);
				map[c] = k;
				pairs.Add(c);
				pairs.Add(k);
				if (c is Transform)
				{
					Transform kt = (Transform)k;
					go.transform = kt;
					kt.lp = t.lp;
					kt.lr = t.lr;
					kt.ls = t.ls;
				}
				if (c is Behaviour)
					((Behaviour)k).m_Enabled = ((Behaviour)c).m_Enabled;
			}
			foreach (Transform child in t.children)
			{
				Transform kc = Dup(child, map, pairs).transform;
				kc.m_Parent = go.transform;
				go.transform.children.Add(kc);
			}
			return go;
		}

		static Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();

		static FieldInfo[] Fields(Type type, Type stop)
		{
			FieldInfo[] found;
			if (fields.TryGetValue(type, out found))
				return found;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != stop && t != typeof(Object) && t != typeof(Transform) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
				list.AddRange(t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic));
			return fields[type] = list.ToArray();
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map, Type stop)
		{
			foreach (FieldInfo f in Fields(from.GetType(), stop))
			{
				object v = f.GetValue(from);
				// Every field of a copyable type is copied, private, non-serialized and delegate
				// fields included; Unity's Instantiate copies only serialized fields and leaves
				// the rest at their initial values.
				if (v == null || Copyable(v))
					f.SetValue(to, Copy(v, map));
			}
		}

		// Values Unity would serialize; other references keep the fresh component's own value.
		static bool Copyable(object v)
		{
			Type t = v.GetType();
			return t.IsValueType || v is string || v is Object || v is Array || v is Delegate || v is Events.UnityEventBase
				|| (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) || (t.IsSerializable && t.Assembly != typeof(object).Assembly);
		}

		static object Copy(object v, Dictionary<object, object> map)
		{
			if (v == null || v is string || v.GetType().IsValueType)
				return v;
			object done;
			if (map.TryGetValue(v, out done))
				return done;
			if (v is Object)
				return v;
			Delegate d = v as Delegate;
			if (d != null)
			{
				Delegate r = null;
				foreach (Delegate one in d.GetInvocationList())
					r = Delegate.Combine(r, one.Target != null && map.ContainsKey(one.Target) ? Delegate.CreateDelegate(one.GetType(), map[one.Target], one.Method) : one);
				return r;
			}
			Array a = v as Array;
			if (a != null)
			{
				Array b = (Array)a.Clone();
				map[v] = b;
				if (!a.GetType().GetElementType().IsValueType)
					for (int i = 0; i < a.Length; i++)
						b.SetValue(Copy(a.GetValue(i), map), i);
				return b;
			}
			if (!Copyable(v))
				return v;
			return CopyObject(v, map);
		}

		static object CopyObject(object v, Dictionary<object, object> map)
		{
			object c = RuntimeHelpers.GetUninitializedObject(v.GetType());
			map[v] = c;
			if (v is Object)
				((Object)c).id = ++Object.lastId;
			for (Type t = v.GetType(); t != null && t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					f.SetValue(c, Copy(f.GetValue(v), map));
			return c;
		}
	}
}
