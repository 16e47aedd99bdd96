// Stand-in for Unity's player loop: the host drives frames, scenes and messages through this class.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public static class Engine {
		internal class Invocation { public MonoBehaviour m_behaviour; public string m_sMethod; public double m_dDue; public long m_lSeq; }

		public static Action<string> SceneBuilder;
		public static Action<string> Output = Console.WriteLine;
		public static int ErrorCount { get; private set; }
		public static string LoadedLevel { get; private set; }
		public static IReadOnlyList<string> GuiTexts { get { return GUI.s_listLastTexts; } }

		internal static readonly List<GameObject> s_listObjects = new List<GameObject>();
		internal static readonly List<Object> s_listPendingDestroy = new List<Object>();
		internal static readonly List<Invocation> s_listInvokes = new List<Invocation>();
		internal static string s_sPendingLevel;
		static long s_lInvokeSeq;
		static readonly Dictionary<(Type, string), MethodInfo[]> s_dictMethods = new Dictionary<(Type, string), MethodInfo[]>();

		internal static IEnumerable<GameObject> LiveObjects {
			get {
				for (int i = 0; i < s_listObjects.Count; i++)
					if (s_listObjects[i].m_bInScene && !s_listObjects[i].m_bDestroyed) yield return s_listObjects[i];
			}
		}

		public static void Reset() {
			foreach (GameObject go in s_listObjects) {
				go.m_bDestroyed = true;
				foreach (Component c in go.m_listComponents) c.m_bDestroyed = true;
			}
			s_listObjects.Clear();
			s_listPendingDestroy.Clear();
			s_listInvokes.Clear();
			s_sPendingLevel = null;
			LoadedLevel = null;
			ErrorCount = 0;
			Time.Reset();
			Input.Reset();
			GUI.Reset();
			Physics.Reset();
			Network.Reset();
		}

		public static void LoadLevelNow(string name) {
			s_sPendingLevel = null;
			ProcessDestroys();
			foreach (GameObject go in new List<GameObject>(LiveObjects))
				if (go.transform.m_parent == null && !go.m_bKeepOnLoad) DestroyNow(go);
			LoadedLevel = name;
			SceneBuilder?.Invoke(name);
		}

		public static void Step(float dt) {
			Input.BeginFrame();
			GUI.BeginFrame();
			Time.Advance(dt);
			List<MonoBehaviour> list = Scripts();
			foreach (MonoBehaviour mb in list)
				if (Runs(mb) && !mb.m_bStarted) { mb.m_bStarted = true; Call(mb, "Start"); }
			foreach (MonoBehaviour mb in list) if (Runs(mb) && mb.m_bStarted) Call(mb, "Update");
			RunInvokes();
			// Physics steps once per frame, after Update, and FixedUpdate is never sent; Unity
			// runs FixedUpdate and physics at a fixed timestep before Update.
			Physics.Step();
			foreach (MonoBehaviour mb in Scripts()) if (Runs(mb) && mb.m_bStarted) Call(mb, "LateUpdate");
			// OnGUI runs once per frame here, whereas Unity calls it once for each GUI event, such
			// as layout and repaint.
			foreach (MonoBehaviour mb in Scripts()) if (Runs(mb) && mb.m_bStarted) Call(mb, "OnGUI");
			GUI.EndFrame();
			ProcessDestroys();
			if (s_sPendingLevel != null) LoadLevelNow(s_sPendingLevel);
		}

		public static void Quit() {
			foreach (MonoBehaviour mb in Scripts()) if (!mb.m_bDestroyed) Call(mb, "OnApplicationQuit");
			// As the application closes, every scene object is destroyed (OnDisable).
			foreach (GameObject go in s_listObjects.ToArray()) if (go.m_bInScene && go.transform.m_parent == null) DestroyNow(go);
			Network.Reset();
		}

		public static GameObject MakePrefab(GameObject go) {
			go.SetInScene(false);
			return go;
		}

		internal static void Broadcast(string method) {
			foreach (MonoBehaviour mb in Scripts()) if (!mb.m_bDestroyed) Call(mb, method);
		}

		internal static void LogError(string message) {
			ErrorCount++;
			Output("ERROR " + message);
		}

		// Scripts of active scene objects, as a snapshot.
		static List<MonoBehaviour> Scripts() {
			var list = new List<MonoBehaviour>();
			foreach (GameObject go in LiveObjects)
				if (go.activeInHierarchy)
					foreach (Component c in go.m_listComponents) if (c is MonoBehaviour mb) list.Add(mb);
			return list;
		}
		static bool Runs(MonoBehaviour mb) { return mb.m_bEnabled && !mb.m_bDestroyed && mb.m_gameObject.m_bInScene && mb.m_gameObject.activeInHierarchy; }

		internal static void AddInvoke(MonoBehaviour mb, string method, float time) {
			s_listInvokes.Add(new Invocation { m_behaviour = mb, m_sMethod = method, m_dDue = Time.s_dTime + Math.Max(0f, time), m_lSeq = s_lInvokeSeq++ });
		}
		static void RunInvokes() {
			while (true) {
				Invocation next = null;
				foreach (Invocation i in s_listInvokes)
					if (i.m_dDue <= Time.s_dTime && (next == null || i.m_dDue < next.m_dDue || i.m_dDue == next.m_dDue && i.m_lSeq < next.m_lSeq)) next = i;
				if (next == null) return;
				s_listInvokes.Remove(next);
				if (next.m_behaviour.m_bDestroyed || !next.m_behaviour.m_gameObject.m_bInScene) continue; // a prefab's invokes (from its OnEnable while the host built it) never run
				if (Method(next.m_behaviour.GetType(), next.m_sMethod, null, false) == null)
					LogError("Trying to Invoke method: " + next.m_behaviour.GetType().Name + "." + next.m_sMethod + " couldn't be called.");
				else Call(next.m_behaviour, next.m_sMethod);
			}
		}

		static void ProcessDestroys() {
			while (s_listPendingDestroy.Count > 0) {
				Object obj = s_listPendingDestroy[0];
				s_listPendingDestroy.RemoveAt(0);
				DestroyNow(obj);
			}
		}
		static void DestroyNow(Object obj) {
			if (obj.m_bDestroyed) return;
			if (obj is GameObject go) {
				var listActive = new List<GameObject>();
				var listAll = new List<GameObject>();
				Collect(go, listActive, listAll);
				// Only OnDisable is sent to the behaviours; OnDestroy, which Unity calls on
				// destroyed behaviours whose object had been active, is never called here.
				if (go.m_bInScene) foreach (GameObject g in listActive) g.CallOnBehaviours("OnDisable");
				go.transform.m_parent?.m_listChildren.Remove(go.transform);
				go.transform.m_parent = null;
				foreach (GameObject g in listAll) {
					g.m_bDestroyed = true;
					s_listObjects.Remove(g);
					foreach (Component c in g.m_listComponents) { c.m_bDestroyed = true; Cancel(c); }
				}
			} else if (obj is Component c) {
				if (c is Transform) return;
				// A destroyed component gets OnDisable but no OnDestroy, unlike in Unity.
				if (c is Behaviour b && b.m_bEnabled && c.m_gameObject.m_bInScene && c.m_gameObject.activeInHierarchy) Call(b, "OnDisable");
				c.m_gameObject.m_listComponents.Remove(c);
				c.m_bDestroyed = true;
				Cancel(c);
			} else obj.m_bDestroyed = true;
		}
		static void Collect(GameObject go, List<GameObject> listActive, List<GameObject> listAll) {
			listAll.Add(go);
			if (go.activeInHierarchy) listActive.Add(go);
			foreach (Transform t in go.transform.m_listChildren) Collect(t.gameObject, listActive, listAll);
		}
		static void Cancel(Component c) { if (c is MonoBehaviour mb) mb.CancelInvoke(); }

		// Methods of that name on the type and its base types, most derived first; then the first that takes no
		// argument (bWithArg false) or the one that accepts the argument, else one with none.
		internal static MethodInfo Method(Type type, string name, object arg, bool bWithArg) {
			if (!s_dictMethods.TryGetValue((type, name), out MethodInfo[] arr)) {
				var list = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (m.Name == name && m.GetParameters().Length <= 1 && !m.ContainsGenericParameters) list.Add(m);
				s_dictMethods[(type, name)] = arr = list.ToArray();
			}
			MethodInfo none = null;
			foreach (MethodInfo m in arr) {
				ParameterInfo[] p = m.GetParameters();
				if (p.Length == 0) { if (none == null) none = m; }
				else if (bWithArg && (arg == null ? !p[0].ParameterType.IsValueType || Nullable.GetUnderlyingType(p[0].ParameterType) != null : p[0].ParameterType.IsInstanceOfType(arg))) return m;
			}
			return none;
		}

		internal static void Call(Component target, string method) {
			MethodInfo m = Method(target.GetType(), method, null, false);
			if (m != null) Invoke(target, m, null);
		}
		internal static bool CallMessage(Component target, string method, object arg) {
			MethodInfo m = Method(target.GetType(), method, arg, true);
			if (m == null) return false;
			Invoke(target, m, m.GetParameters().Length == 0 ? null : new[] { arg });
			return true;
		}
		static void Invoke(Component target, MethodInfo m, object[] args) {
			try { m.Invoke(target, args); }
			catch (TargetInvocationException e) {
				Exception inner = e.InnerException ?? e;
				LogError(inner.GetType().Name + ": " + inner.Message + " in " + target.GetType().Name + "." + m.Name + " " + FirstFrame(inner));
			}
		}
		static string FirstFrame(Exception e) {
			string s = e.StackTrace ?? "";
			int i = s.IndexOf('\n');
			return (i < 0 ? s : s.Substring(0, i)).Trim();
		}
	}
}
