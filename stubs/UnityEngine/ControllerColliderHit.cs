// Stand-in of Unity's scripting API: ControllerColliderHit, what CharacterController.Move ran into.
namespace UnityEngine {
	public class ControllerColliderHit {
		internal CharacterController m_controller;
		internal Collider m_collider;

		public CharacterController controller { get { return m_controller; } }
		public Collider collider { get { return m_collider; } }
		public GameObject gameObject { get { return m_collider.gameObject; } }
	}
}
