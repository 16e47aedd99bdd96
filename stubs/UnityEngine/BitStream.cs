// Stand-in of Unity's scripting API: BitStream, values written in order and read back in the same order.
using System.Collections.Generic;

namespace UnityEngine {
	public class BitStream {
		readonly List<object> m_listValues;
		readonly bool m_bWriting;
		int m_iRead;

		public BitStream(bool isWriting) { m_bWriting = isWriting; m_listValues = new List<object>(); }
		// A reading stream over what a writing stream holds.
		public BitStream(BitStream written) { m_bWriting = false; m_listValues = new List<object>(written.m_listValues); }

		public bool isWriting { get { return m_bWriting; } }

		public void Serialize(ref int value) { Value(ref value); }
		public void Serialize(ref Vector3 value) { Value(ref value); }
		public void Serialize(ref Quaternion value) { Value(ref value); }

		void Value<T>(ref T value) {
			if (m_bWriting) m_listValues.Add(value);
			else if (m_iRead < m_listValues.Count && m_listValues[m_iRead] is T t) { value = t; m_iRead++; }
			else Engine.LogError("BitStream: no " + typeof(T).Name + " left to read");
		}
	}
}
