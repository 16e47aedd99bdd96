// Stand-in of Unity's scripting API: BoxCollider, a box from center and size (negative sizes count as positive).
namespace UnityEngine {
	public class BoxCollider : Collider {
		Vector3 m_vCenter = Vector3.zero, m_vSize = Vector3.one;

		public Vector3 center { get { return m_vCenter; } set { m_vCenter = value; } }
		public Vector3 size { get { return m_vSize; } set { m_vSize = value; } }

		internal override void GetLocalBox(out Vector3 vCenter, out Vector3 vHalf) { vCenter = m_vCenter; vHalf = m_vSize * 0.5f; }
	}
}
