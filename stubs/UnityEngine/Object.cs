// Stand-in for Unity's Object: identity, destroyed-as-null comparison, Destroy, Instantiate, find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	/// <summary>
	/// Destroyed objects compare equal to null and test false, as in Unity; Instantiate clones the
	/// whole hierarchy by reflection and remaps references inside it to the copies.
	/// </summary>
	public class Object {
		static int s_iNextID;
		readonly int m_iInstanceID = ++s_iNextID;
		internal bool m_bDestroyed;
		string m_sName = "";

		public virtual string name { get { return m_sName; } set { m_sName = value; } }
		public int GetInstanceID() { return m_iInstanceID; }
		public override string ToString() { return name; }

		static bool IsNull(Object o) { return (object)o == null || o.m_bDestroyed; }
		public static bool operator ==(Object a, Object b) {
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { return o == null ? IsNull(this) : o is Object x && this == x; }
		public override int GetHashCode() { return m_iInstanceID; }

		public static void Destroy(Object obj) {
			if (obj) Engine.s_listPendingDestroy.Add(obj);
		}
		public static void DontDestroyOnLoad(Object obj) {
			GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
			// Unity ignores a non-root object passed to DontDestroyOnLoad and warns about it; this
			// stub instead keeps the object's whole root hierarchy.
			if (go) go.transform.root.gameObject.m_bKeepOnLoad = true;
		}
		public static Object FindObjectOfType(Type type) {
			foreach (GameObject go in Engine.LiveObjects)
				if (go.activeInHierarchy)
					foreach (Component c in go.m_listComponents)
						if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public static Object Instantiate(Object original) {
			Transform tr = Root(original);
			return Clone(original, tr.position, tr.rotation);
		}
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, position, rotation); }
		static Transform Root(Object original) { return original is GameObject go ? go.transform : ((Component)original).transform; }

		static Object Clone(Object original, Vector3 position, Quaternion rotation) {
			GameObject goSrc = Root(original).gameObject;
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			var listPairs = new List<(Component, Component)>();
			GameObject goClone = CloneObject(goSrc, null, map, listPairs);
			goClone.name = goSrc.name + "(Clone)";
			foreach (var (cSrc, cDst) in listPairs) CopyFields(cSrc, cDst, map);
			foreach (var (cSrc, cDst) in listPairs) cDst.OnCloned();
			goClone.transform.localScale = goSrc.transform.localScale;
			goClone.transform.position = position;
			goClone.transform.rotation = rotation;
			goClone.SetInScene(true);
			return map[original];
		}

		static GameObject CloneObject(GameObject src, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> listPairs) {
			var go = new GameObject(src.name, false);
			go.tag = src.tag;
			go.layer = src.layer;
			go.m_bActiveSelf = src.m_bActiveSelf;
			map[src] = go;
			Transform t = go.transform;
			map[src.transform] = t;
			t.m_parent = parent;
			parent?.m_listChildren.Add(t);
			t.localPosition = src.transform.localPosition;
			t.localRotation = src.transform.localRotation;
			t.localScale = src.transform.localScale;
			foreach (Component c in src.m_listComponents) {
				if (c is Transform) continue;
				var cNew = (Component)Activator.CreateInstance(c.GetType());
				cNew.m_gameObject = go;
				go.m_listComponents.Add(cNew);
				map[c] = cNew;
				listPairs.Add((c, cNew));
			}
			foreach (Transform child in src.transform.m_listChildren) CloneObject(child.gameObject, t, map, listPairs);
			return go;
		}

		static readonly Dictionary<Type, FieldInfo[]> s_dictFields = new Dictionary<Type, FieldInfo[]>();
		static FieldInfo[] ClonedFields(Type type) {
			if (s_dictFields.TryGetValue(type, out FieldInfo[] arr)) return arr;
			var list = new List<FieldInfo>();
			for (Type t = type; t != typeof(Behaviour) && t != typeof(Component) && t != typeof(MonoBehaviour); t = t.BaseType) {
				bool bBuiltIn = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (bBuiltIn || (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && Serializable(f.FieldType)))
						list.Add(f);
				}
			}
			return s_dictFields[type] = list.ToArray();
		}

		// As Unity: values, strings, Objects, arrays and List<> of those, and [Serializable] classes; not dictionaries, delegates...
		static bool Serializable(Type t) {
			if (t.IsArray) return Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsSerializable && !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t);
		}

		static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map) {
			if (src is Behaviour b) ((Behaviour)dst).m_bEnabled = b.m_bEnabled;
			foreach (FieldInfo f in ClonedFields(src.GetType())) f.SetValue(dst, CopyValue(f.GetValue(src), map));
		}

		/// <summary>
		/// Here, instances of other classes, [Serializable] ones included, are shared between
		/// original and clone, whereas Unity's Instantiate deep-copies serialized class fields;
		/// Object references outside the cloned hierarchy stay as they are.
		/// </summary>
		static object CopyValue(object v, Dictionary<Object, Object> map) {
			if (v is Object o) return map.TryGetValue(o, out Object c) ? c : o;
			if (v is Array a && a.Rank == 1) {
				Array aNew = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) aNew.SetValue(CopyValue(a.GetValue(i), map), i);
				return aNew;
			}
			if (v is IList l && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>)) {
				var lNew = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in l) lNew.Add(CopyValue(e, map));
				return lNew;
			}
			return v;
		}
	}
}
