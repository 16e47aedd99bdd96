// Stand-in for Unity's GameObject: components, activity, tags, find, messages; scene or prefab.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public sealed class GameObject : Object {
		internal readonly List<Component> m_listComponents = new List<Component>();
		internal bool m_bActiveSelf = true, m_bInScene, m_bKeepOnLoad;
		Transform m_transform;
		public string tag = "Untagged";
		// Layer 2 is Unity's "Ignore Raycast": Physics.Raycast's default layer mask leaves it out.
		public int layer = 0;

		public GameObject() : this("New Game Object") {}
		public GameObject(string name) : this(name, true) {}
		internal GameObject(string name, bool bInScene) {
			this.name = name;
			m_bInScene = bInScene;
			m_transform = new Transform { m_gameObject = this };
			m_listComponents.Add(m_transform);
			Engine.s_listObjects.Add(this);
		}

		public Transform transform { get { return m_transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return m_bActiveSelf; } }
		public bool activeInHierarchy { get { return m_bActiveSelf && (m_transform.m_parent == null || m_transform.m_parent.gameObject.activeInHierarchy); } }
		public bool active { get { return m_bActiveSelf; } set { SetActive(value); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }

		public void SetActive(bool value) { ChangeActive(() => m_bActiveSelf = value); }
		public void SetActiveRecursively(bool value) { ChangeActive(() => SetSelfRecursively(value)); }
		void SetSelfRecursively(bool value) {
			m_bActiveSelf = value;
			foreach (Transform t in m_transform.m_listChildren) t.gameObject.SetSelfRecursively(value);
		}
		// OnEnable/OnDisable on the enabled behaviours of the objects whose activity in the hierarchy changed.
		void ChangeActive(Action change) {
			var listBefore = new List<GameObject>();
			CollectActive(listBefore);
			change();
			if (!m_bInScene || m_bDestroyed) return;
			var listAfter = new List<GameObject>();
			CollectActive(listAfter);
			foreach (GameObject go in listBefore) if (!listAfter.Contains(go)) go.CallOnBehaviours("OnDisable");
			foreach (GameObject go in listAfter) if (!listBefore.Contains(go)) go.CallOnBehaviours("OnEnable");
		}
		void CollectActive(List<GameObject> list) {
			if (!activeInHierarchy) return;
			list.Add(this);
			foreach (Transform t in m_transform.m_listChildren) t.gameObject.CollectActive(list);
		}
		internal void CallOnBehaviours(string method) {
			foreach (Component c in m_listComponents.ToArray())
				if (c is Behaviour b && b.m_bEnabled && !b.m_bDestroyed) Engine.Call(b, method);
		}
		internal void SetInScene(bool bInScene) {
			m_bInScene = bInScene;
			foreach (Transform t in m_transform.m_listChildren) t.gameObject.SetInScene(bInScene);
			if (bInScene && activeInHierarchy) CallOnBehaviours("OnEnable");
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type) {
			var c = (Component)Activator.CreateInstance(type);
			c.m_gameObject = this;
			m_listComponents.Add(c);
			// Only OnEnable is sent; no Awake is called here, while Unity calls Awake on a new
			// MonoBehaviour before OnEnable.
			if (m_bInScene && activeInHierarchy && c is Behaviour b && b.m_bEnabled) Engine.Call(b, "OnEnable");
			return c;
		}
		public Component GetComponent(Type type) {
			foreach (Component c in m_listComponents) if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public T GetComponentInChildren<T>() where T : Component {
			if (!activeInHierarchy) return null;
			T c = GetComponent<T>();
			if (c != null) return c;
			foreach (Transform t in m_transform.m_listChildren)
				if ((c = t.gameObject.GetComponentInChildren<T>()) != null) return c;
			return null;
		}
		public T[] GetComponentsInChildren<T>() where T : Component { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component {
			var list = new List<T>();
			CollectInChildren(list, includeInactive);
			return list.ToArray();
		}
		void CollectInChildren<T>(List<T> list, bool includeInactive) where T : Component {
			if (!includeInactive && !activeInHierarchy) return;
			foreach (Component c in m_listComponents) if (c is T t) list.Add(t);
			foreach (Transform t in m_transform.m_listChildren) t.gameObject.CollectInChildren(list, includeInactive);
		}

		/// <summary>
		/// The body is empty, so the pose never changes; Unity applies the clip's values at that
		/// time.
		/// </summary>
		public void SampleAnimation(AnimationClip clip, float time) {}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) {
			if (!Receives(this)) return;
			if (!Deliver(methodName, value) && options == SendMessageOptions.RequireReceiver)
				Engine.LogError("SendMessage " + methodName + " has no receiver! (" + name + ")");
		}
		public void SendMessageUpwards(string methodName) { SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string methodName, object value) { SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string methodName, SendMessageOptions options) { SendMessageUpwards(methodName, null, options); }
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) {
			if (!Receives(this)) return;
			bool bReceived = false;
			for (Transform t = m_transform; t != null; t = t.m_parent)
				if (Receives(t.gameObject)) bReceived |= t.gameObject.Deliver(methodName, value);
			if (!bReceived && options == SendMessageOptions.RequireReceiver)
				Engine.LogError("SendMessage " + methodName + " has no receiver! (" + name + ")");
		}
		static bool Receives(GameObject go) { return go && go.m_bInScene && go.activeInHierarchy; }
		bool Deliver(string methodName, object value) {
			bool bReceived = false;
			foreach (Component c in m_listComponents.ToArray())
				if (!c.m_bDestroyed) bReceived |= Engine.CallMessage(c, methodName, value);
			return bReceived;
		}

		public static GameObject Find(string name) {
			// Only exact names match; a name containing '/' is not read as a path through the
			// hierarchy, as Unity does.
			foreach (GameObject go in Engine.LiveObjects) if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}
		public static GameObject FindWithTag(string tag) {
			// A tag that is not defined gives null in this stub, unlike Unity, which throws.
			foreach (GameObject go in Engine.LiveObjects) if (go.tag == tag && go.activeInHierarchy) return go;
			return null;
		}
	}
}
