// Stand-in of Unity's scripting API: CharacterController, an upright box (center, radius, height) moved by Move.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class CharacterController : Collider {
		const float kfSkin = 1e-4f;
		Vector3 m_vCenter = Vector3.zero;
		float m_fRadius = 0.5f, m_fHeight = 2f;

		public Vector3 center { get { return m_vCenter; } set { m_vCenter = value; } }
		public float radius { get { return m_fRadius; } set { m_fRadius = value; } }
		public float height { get { return m_fHeight; } set { m_fHeight = value; } }

		// As Unity's capsule, the box stays upright whatever the rotation: radius scales with the larger of x and z.
		internal override void GetWorldBox(out Vector3 vMin, out Vector3 vMax) {
			Transform t = transform;
			Vector3 vScale = t.lossyScale;
			float fR = Math.Abs(m_fRadius) * Math.Max(Math.Abs(vScale.x), Math.Abs(vScale.z));
			Vector3 vExt = new Vector3(fR, Math.Max(Math.Abs(m_fHeight * vScale.y) / 2, fR), fR);
			Vector3 vC = t.TransformPoint(m_vCenter);
			vMin = vC - vExt;
			vMax = vC + vExt;
		}

		// Unity returns CollisionFlags; the scripts ignore it.
		public void Move(Vector3 motion) {
			if (!m_bEnabled || m_bDestroyed || !gameObject.m_bInScene || !gameObject.activeInHierarchy) return;
			GetWorldBox(out Vector3 vMin, out Vector3 vMax);
			Transform tRoot = transform.root;
			var listSolid = new List<(Collider, Vector3, Vector3)>();
			foreach (Collider c in Physics.Gather()) {
				if (c.m_bTrigger || c == this || c.transform.root == tRoot || Physics.Ignored(this, c)) continue;
				c.GetWorldBox(out Vector3 vMinC, out Vector3 vMaxC);
				if (Physics.Empty(vMinC, vMaxC) || Physics.Overlap(vMin, vMax, vMinC, vMaxC, kfSkin)) continue;
				listSolid.Add((c, vMinC, vMaxC));
			}
			var listHits = new List<Collider>();
			var listStops = new List<(Collider, float)>();
			Vector3 vMove = Vector3.zero;
			// Motion is resolved one axis at a time (x, z, then y) against boxes, with no slope
			// limit or step offset, unlike Unity's capsule sweep.
			foreach (int a in new[] { 0, 2, 1 }) {
				float fWant = motion[a], fDist = Math.Abs(fWant);
				if (fDist == 0) continue;
				int b = (a + 1) % 3, c = (a + 2) % 3;
				listStops.Clear();
				foreach ((Collider col, Vector3 vMinC, Vector3 vMaxC) in listSolid) {
					if (Math.Min(vMax[b], vMaxC[b]) - Math.Max(vMin[b], vMinC[b]) <= kfSkin) continue;
					if (Math.Min(vMax[c], vMaxC[c]) - Math.Max(vMin[c], vMinC[c]) <= kfSkin) continue;
					float fGap = fWant > 0 ? vMinC[a] - vMax[a] : vMin[a] - vMaxC[a];
					if (fGap < -kfSkin || fGap >= fDist) continue;
					fGap = Math.Max(fGap, 0f);
					listStops.Add((col, fGap));
					fDist = Math.Min(fDist, fGap);
				}
				foreach ((Collider col, float fGap) in listStops)
					if (fGap <= fDist + 1e-6f && !listHits.Contains(col)) listHits.Add(col);
				float fStep = fWant > 0 ? fDist : -fDist;
				vMin[a] += fStep;
				vMax[a] += fStep;
				vMove[a] = fStep;
			}
			transform.position += vMove;
			foreach (Collider col in listHits)
				if (gameObject) gameObject.SendMessage("OnControllerColliderHit", new ControllerColliderHit { m_controller = this, m_collider = col }, SendMessageOptions.DontRequireReceiver);
		}
	}
}
