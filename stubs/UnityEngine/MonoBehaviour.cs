// Stand-in for Unity's MonoBehaviour: the scripts' base, with Invoke/CancelInvoke and print.
namespace UnityEngine {
	/// <summary>
	/// Unlike Unity, there is no InvokeRepeating or StartCoroutine here.
	/// </summary>
	public class MonoBehaviour : Behaviour {
		internal bool m_bStarted;

		public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time); }
		public void CancelInvoke() { Engine.s_listInvokes.RemoveAll(i => ReferenceEquals(i.m_behaviour, this)); }
		public void CancelInvoke(string methodName) { Engine.s_listInvokes.RemoveAll(i => ReferenceEquals(i.m_behaviour, this) && i.m_sMethod == methodName); }
		public bool IsInvoking(string methodName) { return Engine.s_listInvokes.Exists(i => ReferenceEquals(i.m_behaviour, this) && i.m_sMethod == methodName); }
		public static void print(object message) { Debug.Log(message); }
	}
}
