// Stand-in of Unity's scripting API: Physics, with every collider an axis-aligned box; trigger events each frame.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	/// <summary>
	/// Overlapping boxes raise trigger events with no Rigidbody needed, unlike Unity, which
	/// requires one on either side of the pair.
	/// </summary>
	public static class Physics {
		struct Contact { public long m_lKey; public Collider m_a, m_b; }

		static readonly HashSet<long> s_setIgnored = new HashSet<long>();
		static List<Contact> s_listContacts = new List<Contact>(), s_listNow = new List<Contact>();
		static HashSet<long> s_setContacts = new HashSet<long>(), s_setNow = new HashSet<long>();
		static readonly List<Collider> s_listStep = new List<Collider>();
		static Vector3[] s_avMin = new Vector3[0], s_avMax = new Vector3[0];
		static Transform[] s_aRoot = new Transform[0];

		static long Key(Collider a, Collider b) {
			int i = a.GetInstanceID(), j = b.GetInstanceID();
			return i < j ? ((long)i << 32) | (uint)j : ((long)j << 32) | (uint)i;
		}
		internal static bool Ignored(Collider a, Collider b) { return s_setIgnored.Count > 0 && s_setIgnored.Contains(Key(a, b)); }
		internal static bool Empty(Vector3 vMin, Vector3 vMax) { return vMin.x == vMax.x && vMin.y == vMax.y && vMin.z == vMax.z; }
		// True when the boxes go into each other by more than fSkin on every axis (boxes that touch do not overlap).
		internal static bool Overlap(Vector3 vMinA, Vector3 vMaxA, Vector3 vMinB, Vector3 vMaxB, float fSkin) {
			return Math.Min(vMaxA.x, vMaxB.x) - Math.Max(vMinA.x, vMinB.x) > fSkin
				&& Math.Min(vMaxA.y, vMaxB.y) - Math.Max(vMinA.y, vMinB.y) > fSkin
				&& Math.Min(vMaxA.z, vMaxB.z) - Math.Max(vMinA.z, vMinB.z) > fSkin;
		}

		// Enabled colliders of live, active scene objects.
		internal static List<Collider> Gather() { return Gather(new List<Collider>()); }
		static List<Collider> Gather(List<Collider> list) {
			list.Clear();
			foreach (GameObject go in Engine.LiveObjects) {
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.m_listComponents)
					if (c is Collider col && col.m_bEnabled && !col.m_bDestroyed) list.Add(col);
			}
			return list;
		}

		// Default layer mask: every layer but 2, "Ignore Raycast".
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance) {
			// Triggers are hit too, as with Unity's default, but this stub has no overload that
			// takes a layer mask.
			hitInfo = default;
			Vector3 vDir = direction.normalized;
			if (vDir == Vector3.zero) return false;
			float fBest = float.PositiveInfinity;
			foreach (Collider c in Gather()) {
				if (c.gameObject.layer == 2) continue;
				c.GetWorldBox(out Vector3 vMin, out Vector3 vMax);
				if (Empty(vMin, vMax)) continue;
				if (origin.x >= vMin.x && origin.x <= vMax.x && origin.y >= vMin.y && origin.y <= vMax.y && origin.z >= vMin.z && origin.z <= vMax.z) continue;
				float fEnter = 0f, fExit = float.PositiveInfinity;
				bool bMiss = false;
				for (int a = 0; a < 3 && !bMiss; a++) {
					if (vDir[a] == 0f) { bMiss = origin[a] < vMin[a] || origin[a] > vMax[a]; continue; }
					float t1 = (vMin[a] - origin[a]) / vDir[a], t2 = (vMax[a] - origin[a]) / vDir[a];
					fEnter = Math.Max(fEnter, Math.Min(t1, t2));
					fExit = Math.Min(fExit, Math.Max(t1, t2));
					bMiss = fEnter > fExit;
				}
				if (bMiss || fEnter > distance || fEnter >= fBest) continue;
				fBest = fEnter;
				hitInfo = new RaycastHit { m_collider = c, m_fDistance = fEnter, m_vPoint = origin + vDir * fEnter };
			}
			return hitInfo.m_collider != null;
		}

		/// <summary>
		/// Unity's IgnoreCollision also takes a bool that can undo the ignore; this stub can only
		/// add pairs, which Reset clears.
		/// </summary>
		public static void IgnoreCollision(Collider collider1, Collider collider2) {
			if (collider1 && collider2) s_setIgnored.Add(Key(collider1, collider2));
		}

		// Trigger events: each trigger against every collider, then exits of the pairs gone and enters of the new ones.
		internal static void Step() {
			// Only OnTriggerEnter and OnTriggerExit are sent; Unity also sends OnTriggerStay on
			// every step while a pair keeps overlapping, which this stub never does.
			Gather(s_listStep);
			int n = s_listStep.Count;
			if (s_avMin.Length < n) { s_avMin = new Vector3[n * 2]; s_avMax = new Vector3[n * 2]; s_aRoot = new Transform[n * 2]; }
			for (int i = 0; i < n; i++) {
				s_listStep[i].GetWorldBox(out s_avMin[i], out s_avMax[i]);
				s_aRoot[i] = s_listStep[i].transform.root;
			}
			s_listNow.Clear();
			s_setNow.Clear();
			for (int i = 0; i < n; i++) {
				Collider a = s_listStep[i];
				if (!a.m_bTrigger || Empty(s_avMin[i], s_avMax[i])) continue;
				for (int j = 0; j < n; j++) {
					Collider b = s_listStep[j];
					if (j == i || b.m_bTrigger && j < i || Empty(s_avMin[j], s_avMax[j])) continue;
					if (!Overlap(s_avMin[i], s_avMax[i], s_avMin[j], s_avMax[j], 0f) || ReferenceEquals(s_aRoot[i], s_aRoot[j]) || Ignored(a, b)) continue;
					long lKey = Key(a, b);
					if (s_setNow.Add(lKey)) s_listNow.Add(new Contact { m_lKey = lKey, m_a = a, m_b = b });
				}
			}
			Array.Clear(s_aRoot, 0, n);
			s_listStep.Clear();
			(s_listContacts, s_listNow) = (s_listNow, s_listContacts);
			(s_setContacts, s_setNow) = (s_setNow, s_setContacts);
			// As in Unity, a collider destroyed or deactivated inside a trigger sends no exit.
			foreach (Contact c in s_listNow) if (!s_setContacts.Contains(c.m_lKey) && Present(c.m_a) && Present(c.m_b)) Send(c, "OnTriggerExit");
			foreach (Contact c in s_listContacts) if (!s_setNow.Contains(c.m_lKey)) Send(c, "OnTriggerEnter");
		}
		static bool Present(Collider c) { return c && c.m_bEnabled && !c.m_bDestroyed && c.gameObject.activeInHierarchy; }
		static void Send(Contact c, string sMessage) {
			if (c.m_a && c.m_a.gameObject) c.m_a.gameObject.SendMessage(sMessage, c.m_b, SendMessageOptions.DontRequireReceiver);
			if (c.m_b && c.m_b.gameObject) c.m_b.gameObject.SendMessage(sMessage, c.m_a, SendMessageOptions.DontRequireReceiver);
		}

		internal static void Reset() {
			s_setIgnored.Clear();
			s_listContacts.Clear();
			s_setContacts.Clear();
			s_listNow.Clear();
			s_setNow.Clear();
		}
	}
}
