// Stand-in of Unity's scripting API: RaycastHit, what Physics.Raycast met first.
namespace UnityEngine {
	public struct RaycastHit {
		internal Collider m_collider;
		internal Vector3 m_vPoint;
		internal float m_fDistance;

		public Collider collider { get { return m_collider; } }
		public Transform transform { get { return m_collider == null ? null : m_collider.transform; } }
		public Vector3 point { get { return m_vPoint; } }
		public float distance { get { return m_fDistance; } }
	}
}
