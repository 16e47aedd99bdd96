// Stand-in for Unity's Behaviour: a component that can be enabled and disabled (OnEnable/OnDisable).
namespace UnityEngine {
	public class Behaviour : Component {
		internal bool m_bEnabled = true;

		public bool enabled {
			get { return m_bEnabled; }
			set {
				if (value == m_bEnabled) return;
				m_bEnabled = value;
				if (m_gameObject != null && m_gameObject.m_bInScene && !m_bDestroyed && m_gameObject.activeInHierarchy)
					Engine.Call(this, value ? "OnEnable" : "OnDisable");
			}
		}
	}
}
