// Stand-in of Unity's scripting API: NetworkMessageInfo, when a network message was sent.
namespace UnityEngine {
	public struct NetworkMessageInfo {
		double m_dTimestamp;

		public NetworkMessageInfo(double timestamp) { m_dTimestamp = timestamp; }
		public double timestamp { get { return m_dTimestamp; } }
	}
}
