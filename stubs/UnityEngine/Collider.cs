// Stand-in of Unity's scripting API: Collider, the base of the colliders, seen as an axis-aligned box in the world.
namespace UnityEngine {
	public class Collider : Component {
		internal bool m_bEnabled = true, m_bTrigger;

		public bool enabled { get { return m_bEnabled; } set { m_bEnabled = value; } }
		public bool isTrigger { get { return m_bTrigger; } set { m_bTrigger = value; } }

		internal virtual void GetLocalBox(out Vector3 vCenter, out Vector3 vHalf) { vCenter = vHalf = Vector3.zero; }

		// The axis-aligned box around the 8 corners of the local box, moved by position, rotation and lossyScale.
		internal virtual void GetWorldBox(out Vector3 vMin, out Vector3 vMax) {
			GetLocalBox(out Vector3 vCenter, out Vector3 vHalf);
			Transform t = transform;
			Vector3 vScale = t.lossyScale;
			Quaternion q = t.rotation;
			Vector3 vC = t.position + q * Vector3.Scale(vScale, vCenter);
			Vector3 vH = new Vector3(System.Math.Abs(vHalf.x * vScale.x), System.Math.Abs(vHalf.y * vScale.y), System.Math.Abs(vHalf.z * vScale.z));
			Vector3 vX = q * Vector3.right, vY = q * Vector3.up, vZ = q * Vector3.forward;
			Vector3 vExt = new Vector3(
				System.Math.Abs(vX.x) * vH.x + System.Math.Abs(vY.x) * vH.y + System.Math.Abs(vZ.x) * vH.z,
				System.Math.Abs(vX.y) * vH.x + System.Math.Abs(vY.y) * vH.y + System.Math.Abs(vZ.y) * vH.z,
				System.Math.Abs(vX.z) * vH.x + System.Math.Abs(vY.z) * vH.y + System.Math.Abs(vZ.z) * vH.z);
			vMin = vC - vExt;
			vMax = vC + vExt;
		}
	}
}
