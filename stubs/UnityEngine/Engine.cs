// Stand-in for Unity's player loop: scene loading, frames, messages, activation, destruction, cloning; driven by the host and the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine {
	/// <summary>
	/// Holds the scene's objects and components in lists and drives them by hand. LoadScene
	/// destroys the roots that are not kept, lets SceneBuilder build the new scene with waking
	/// deferred, and then wakes it. Frame starts new behaviours and runs FixedUpdate, Update,
	/// coroutines and LateUpdate. It then applies queued destroys, and finally quits or loads a
	/// pending level. Messages reach methods that are found by reflection and cached per type and
	/// name.
	/// </summary>
	public static class Engine {
		public static Action<string> SceneBuilder;
		public static int Errors;
		public static bool BuildingAssets;
		public static bool HasQuit;
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Component> comps = new List<Component>();
		static List<Coroutine> coroutines = new List<Coroutine>();
		static List<Object> doomed = new List<Object>();
		static List<string> levels = new List<string>();
		static Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();
		static readonly object Keep = new object();
		internal static int frame;
		internal static bool defer;

		public static List<GameObject> SceneObjects { get { return objects.FindAll(g => !g.destroyed); } }
		internal static string DataPath {
			get {
				string p = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
				return string.IsNullOrEmpty(p) ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".cardgames") : p;
			}
		}
		internal static int LevelIndex(string name) { return levels.IndexOf(name); }

		public static void LoadScene(string name) {
			Application.pendingLevel = null;
			foreach (GameObject go in objects.ToArray()) if (!go.destroyed && go.transform.parent == null && !go.kept) DestroyNow(go);
			Sweep();
			Application.loaded = name;
			if (!levels.Contains(name)) levels.Add(name);
			defer = true;
			try { if (SceneBuilder != null) SceneBuilder(name); }
			catch (Exception e) { Debug.LogException(e); }
			finally { defer = false; }
			Wake(comps.ToArray());
			// Only objects under a kept root get OnLevelWasLoaded here; Unity also sends it to the
			// scripts of the newly loaded scene.
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.transform.root.gameObject.kept) Send(go, "OnLevelWasLoaded", LevelIndex(name), true);
			ProcessDestroys();
		}

		public static void Frame() {
			frame++;
			Input.down = Input.pending;
			Input.pending = new HashSet<KeyCode>();
			ProcessDestroys();
			for (int i = 0; i < comps.Count; i++) {
				Component c = comps[i];
				if (!c.started && c.awoken && Live(c) && c is MonoBehaviour && ((Behaviour)c).enabledValue) { c.started = true; Call(c, "Start", null, false); }
			}
			// FixedUpdate runs once per Frame here, where Unity runs it on a fixed timestep, zero
			// or several times a frame.
			Each("FixedUpdate");
			Each("Update");
			foreach (Coroutine co in coroutines.ToArray()) {
				if (co.done) continue;
				if (!Live(co.owner)) { co.done = true; continue; }
				if (frame > co.waitFrame && Time.time >= co.waitUntil - 1e-4f && (co.waitFor == null || co.waitFor.done)) Step(co);
			}
			coroutines.RemoveAll(co => co.done);
			Each("LateUpdate");
			ProcessDestroys();
			Input.down.Clear();
			if (Application.quitRequested) { Application.quitRequested = false; Quit(); }
			else if (Application.pendingLevel != null) LoadScene(Application.pendingLevel);
		}

		static void Each(string message) {
			int n = comps.Count;
			for (int i = 0; i < n && i < comps.Count; i++) {
				Component c = comps[i];
				if (c.started && Live(c) && ((Behaviour)c).enabledValue) Call(c, message, null, false);
			}
		}

		static bool Live(Component c) { return c != null && !c.destroyed && c.go.activeInHierarchy; }

		public static void Run(float seconds) { for (int n = (int)Math.Round(seconds * 30); n > 0; n--) Frame(); }
		public static void PressKey(KeyCode k) { Input.pending.Add(k); }

		public static void Pause(bool paused) {
			foreach (Component c in comps.ToArray()) if (Live(c)) Call(c, "OnApplicationPause", paused, true);
		}

		/// <summary>
		/// Quitting only disables live components and saves PlayerPrefs; unlike Unity, it sends no
		/// OnApplicationQuit and no OnDestroy.
		/// </summary>
		public static void Quit() {
			foreach (Component c in comps.ToArray()) if (Live(c)) Disable(c);
			PlayerPrefs.Save();
			HasQuit = true;
		}

		public static void Reset() {
			foreach (GameObject go in objects) { go.destroyed = true; foreach (Component c in go.comps) c.destroyed = true; }
			objects.Clear(); comps.Clear(); coroutines.Clear(); doomed.Clear();
			frame = 0; defer = false; BuildingAssets = false; HasQuit = false; Errors = 0;
			Screen.Reset();
			Input.pending.Clear(); Input.down.Clear();
			Application.pendingLevel = null; Application.loaded = ""; Application.quitRequested = false;
			AudioListener.volume = 1;
			PlayerPrefs.Clear();
			Random.Seed();
		}

		// Components and activation

		internal static Component Attach(GameObject go, Type t, bool cloning = false) {
			if (!cloning)
				foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
					if (go.GetComponent(r.m_Type0) == null) Attach(go, r.m_Type0);
			Component c = (Component)Activator.CreateInstance(t, true);
			c.go = go;
			go.comps.Add(c);
			if (!go.isAsset) comps.Add(c);
			if (!(c is Behaviour)) { c.awoken = true; return c; }
			if (!cloning) Defaults(c, 0);
			if (!defer && !go.isAsset && go.activeInHierarchy) WakeOne(c);
			return c;
		}

		static void Defaults(object o, int depth) {
			for (Type t = o.GetType(); !IsEngineBase(t) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (!f.IsPublic || f.IsDefined(typeof(NonSerializedAttribute), false) || f.GetValue(o) != null) continue;
					Type ft = f.FieldType;
					if (ft == typeof(string)) f.SetValue(o, "");
					else if (ft.IsArray) f.SetValue(o, Array.CreateInstance(ft.GetElementType(), 0));
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(o, Activator.CreateInstance(ft));
					else if (depth < 7 && IsSerializableClass(ft)) {
						object n = ft.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(ft) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(ft);
						Defaults(n, depth + 1);
						f.SetValue(o, n);
					}
				}
		}

		static bool IsSerializableClass(Type t) { return t.Assembly == typeof(Engine).Assembly && t.IsClass && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false); }

		static bool IsEngineBase(Type t) { return t == null || t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object) || t == typeof(Transform); }

		static void Wake(Component[] list) {
			foreach (Component c in list) if (!c.destroyed && !c.go.isAsset && c.go.activeInHierarchy) WakeOne(c);
		}

		static void WakeOne(Component c) {
			if (!c.awoken) { c.awoken = true; Call(c, "Awake", null, false); }
			Behaviour b = c as Behaviour;
			if (b != null && b.enabledValue && Live(c)) Enable(c);
		}

		static void Enable(Component c) {
			if (!c.enableCalled) { c.enableCalled = true; Call(c, "OnEnable", null, false); }
		}

		static void Disable(Component c) {
			if (c.enableCalled) { c.enableCalled = false; Call(c, "OnDisable", null, false); }
		}

		internal static void ActivationChanged(GameObject go, bool was) {
			if (defer || go.isAsset || go.destroyed) return;
			bool now = go.activeInHierarchy;
			if (!was && now) Activate(go);
			else if (was && !now) Deactivate(go);
		}

		static void Activate(GameObject go) {
			foreach (Component c in go.comps.ToArray()) {
				if (!go.activeInHierarchy) return;
				if (!c.destroyed) WakeOne(c);
			}
			foreach (Transform t in go.transform.children.ToArray()) if (t.gameObject.activeSelfValue && go.activeInHierarchy) Activate(t.gameObject);
		}

		static void Deactivate(GameObject go) {
			foreach (Component c in go.comps.ToArray())
				if (!c.destroyed) Disable(c);
			foreach (Coroutine co in coroutines) if (co.owner.go == go) co.done = true;
			foreach (Transform t in go.transform.children.ToArray()) if (t.gameObject.activeSelfValue) Deactivate(t.gameObject);
		}

		internal static void EnabledChanged(Behaviour b) {
			if (defer || b.go == null || b.go.isAsset || !b.awoken || !Live(b)) return;
			if (b.enabledValue) Enable(b);
			else Disable(b);
		}

		internal static IEnumerable<Transform> Transforms(GameObject go, bool includeInactive) {
			if (go.destroyed || !includeInactive && !go.activeInHierarchy) yield break;
			yield return go.transform;
			foreach (Transform t in go.transform.children.ToArray())
				foreach (Transform d in Transforms(t.gameObject, includeInactive)) yield return d;
		}

		internal static IEnumerable<Component> Tree(GameObject go, bool includeInactive) {
			foreach (Transform t in Transforms(go, includeInactive))
				foreach (Component c in t.gameObject.comps.ToArray()) if (!c.destroyed) yield return c;
		}

		// Messages

		internal static void Send(GameObject go, string name, object value, bool hasArg) {
			if (go == null || !go.activeInHierarchy) return;
			foreach (Component c in go.comps.ToArray()) if (!c.destroyed) Call(c, name, value, hasArg);
		}

		static MethodInfo[] Find(Type type, string name) {
			(Type, string) key = (type, name);
			MethodInfo[] r;
			if (methods.TryGetValue(key, out r)) return r;
			List<MethodInfo> l = new List<MethodInfo>();
			for (Type t = type; l.Count == 0 && !IsEngineBase(t); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethod) l.Add(m);
			return methods[key] = l.ToArray();
		}

		internal static void Call(Component c, string name, object value, bool hasArg) {
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null) return;
			MethodInfo[] ms = Find(c.GetType(), name);
			if (ms.Length == 0) return;
			MethodInfo pick = null;
			foreach (MethodInfo m in ms) {
				ParameterInfo[] p = m.GetParameters();
				bool fits = p.Length == 1 && hasArg && (value == null ? !p[0].ParameterType.IsValueType : p[0].ParameterType.IsInstanceOfType(value));
				if (fits || pick == null || p.Length == 0 && pick.GetParameters().Length == 1 && !(hasArg && value == null)) pick = m;
				if (fits) break;
			}
			ParameterInfo[] ps = pick.GetParameters();
			object[] args = ps.Length == 0 ? null : new object[] { hasArg && (value != null || !ps[0].ParameterType.IsValueType) ? value : ps[0].HasDefaultValue ? ps[0].DefaultValue : ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null };
			try {
				object r = pick.Invoke(c, args);
				IEnumerator e = r as IEnumerator;
				if (e != null) StartCoroutine(mb, e);
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException ?? e);
			} catch (ArgumentException e) {
				Debug.LogException(e);
			}
		}

		// Coroutines

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine) {
			if (routine == null) return null;
			if (!Live(mb)) { Debug.LogError("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!"); return null; }
			Coroutine co = new Coroutine();
			co.owner = mb;
			co.stack.Push(routine);
			coroutines.Add(co);
			Step(co);
			return co;
		}

		static void Step(Coroutine co) {
			while (!co.done) {
				IEnumerator top = co.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); co.done = true; return; }
				if (co.done) return;
				if (!more) {
					co.stack.Pop();
					if (co.stack.Count == 0) co.done = true;
					continue;
				}
				object y = top.Current;
				co.waitFrame = frame; co.waitUntil = 0; co.waitFor = null;
				if (y is IEnumerator) { co.stack.Push((IEnumerator)y); continue; }
				// A yield of anything other than an enumerator, WaitForSeconds or a Coroutine
				// waits one frame and resumes after the next Update, even for yields such as
				// WaitForEndOfFrame that Unity resumes at another point in the frame.
				if (y is WaitForSeconds) co.waitUntil = Time.time + ((WaitForSeconds)y).seconds;
				else if (y is Coroutine) co.waitFor = (Coroutine)y;
				return;
			}
		}


		// Destruction

		internal static void QueueDestroy(Object obj) { if ((object)obj != null && !doomed.Contains(obj)) doomed.Add(obj); }

		static void ProcessDestroys() {
			while (doomed.Count > 0) {
				Object[] a = doomed.ToArray();
				doomed.Clear();
				foreach (Object o in a) DestroyNow(o);
			}
			Sweep();
		}

		static void Sweep() {
			objects.RemoveAll(g => g.destroyed);
			comps.RemoveAll(c => c.destroyed);
		}

		internal static void DestroyNow(Object obj) {
			if ((object)obj == null || obj.destroyed) return;
			GameObject go = obj as GameObject;
			Component comp = obj as Component;
			if (go != null) {
				if (go.activeInHierarchy && !go.isAsset) Deactivate(go);
				foreach (Component c in Tree(go, true)) if (c.awoken && !go.isAsset) Call(c, "OnDestroy", null, false);
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				foreach (Transform t in Transforms(go, true)) {
					t.gameObject.destroyed = true;
					foreach (Component c in t.gameObject.comps) c.destroyed = true;
				}
				foreach (Coroutine co in coroutines) if (co.owner.destroyed) co.done = true;
			} else if (comp != null) {
				// Destroying a Transform destroys its whole object here, where Unity refuses and
				// logs an error.
				if (comp is Transform) { DestroyNow(comp.go); return; }
				Disable(comp);
				if (comp.awoken && !comp.go.isAsset) Call(comp, "OnDestroy", null, false);
				comp.go.comps.Remove(comp);
				comp.destroyed = true;
				foreach (Coroutine co in coroutines) if (co.owner == comp) co.done = true;
			} else obj.destroyed = true;
		}

		// Instantiate

		internal static Object Clone(Object original) {
			GameObject src = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			if (src == null) { Object o = original.ShallowCopy(); o.name = original.name + "(Clone)"; return o; }
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<Component> made = new List<Component>(), srcs = new List<Component>();
			bool prev = defer;
			defer = true;
			GameObject root;
			try {
				root = CloneTree(src, null, map, made, srcs);
				foreach (Component c in srcs) CopyFields(c, (Component)map[c], map);
				root.name = src.name + "(Clone)";
				root.transform.localPosition = src.transform.position;
				root.transform.localRotation = src.transform.rotation;
				root.transform.localScale = src.transform.localScale;
			} finally { defer = prev; }
			if (!defer && !root.isAsset && root.activeInHierarchy) Wake(made.ToArray());
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map, List<Component> made, List<Component> srcs) {
			GameObject g = new GameObject(src.name);
			g.tag = src.tag; g.layer = src.layer; g.activeSelfValue = src.activeSelfValue;
			map[src] = g; map[src.transform] = g.transform;
			Transform t = g.transform, s = src.transform;
			if (parent != null) t.SetParent(parent, false);
			t.localPosition = s.localPosition; t.localRotation = s.localRotation; t.localScale = s.localScale;
			foreach (Component c in src.comps.ToArray()) {
				if (c is Transform || c.destroyed) continue;
				Component n = Attach(g, c.GetType(), true);
				map[c] = n;
				made.Add(n); srcs.Add(c);
			}
			foreach (Transform ch in s.children.ToArray()) if (!ch.destroyed) CloneTree(ch.gameObject, t, map, made, srcs);
			return g;
		}

		/// <summary>
		/// Unlike Unity's Instantiate, which copies only serialized fields, this copies private
		/// fields too. A reference into the copied tree points at its copy, and a field that
		/// CloneValue cannot copy keeps the clone's own value.
		/// </summary>
		static void CopyFields(object src, object dst, Dictionary<object, object> map) {
			if (dst is Behaviour) ((Behaviour)dst).enabledValue = ((Behaviour)src).enabledValue;
			for (Type t = src.GetType(); !IsEngineBase(t); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					object v = CloneValue(f.GetValue(src), map, 0);
					if (v != Keep) f.SetValue(dst, v);
				}
		}

		static object CloneValue(object v, Dictionary<object, object> map, int depth) {
			if (v == null) return null;
			object m;
			if (v is Object) return map.TryGetValue(v, out m) ? m : v;
			Type t = v.GetType();
			if (t.IsValueType || v is string) return v;
			if (depth > 8) return Keep;
			if (v is Array) {
				Array a = (Array)v;
				Array n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) { object e = CloneValue(a.GetValue(i), map, depth + 1); n.SetValue(e == Keep ? null : e, i); }
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				IList n = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) { object x = CloneValue(e, map, depth + 1); n.Add(x == Keep ? null : x); }
				return n;
			}
			if (IsSerializableClass(t)) {
				if (map.TryGetValue(v, out m)) return m;
				object n = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
				map[v] = n;
				for (Type b = t; b != null && b != typeof(object); b = b.BaseType)
					foreach (FieldInfo f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						object x = CloneValue(f.GetValue(v), map, depth + 1);
						if (x != Keep) f.SetValue(n, x);
					}
				return n;
			}
			return Keep;
		}
	}
}
