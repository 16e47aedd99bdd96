// Stand-in for Unity's Transform: a local position/rotation/scale hierarchy in Unity's conventions.
using System.Collections.Generic;

namespace UnityEngine {
	public sealed class Transform : Component {
		internal Transform m_parent;
		internal readonly List<Transform> m_listChildren = new List<Transform>();
		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent {
			get { return m_parent; }
			set {
				Vector3 vPos = position, vScale = lossyScale;
				Quaternion qRot = rotation;
				m_parent?.m_listChildren.Remove(this);
				m_parent = value;
				value?.m_listChildren.Add(this);
				position = vPos;
				rotation = qRot;
				localScale = value == null ? vScale : Div(vScale, value.lossyScale);
			}
		}
		public Transform root { get { return m_parent == null ? this : m_parent.root; } }

		public Vector3 position {
			get { return m_parent == null ? localPosition : m_parent.TransformPoint(localPosition); }
			set { localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation {
			get { return m_parent == null ? localRotation : m_parent.rotation * localRotation; }
			set { localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		/// <summary>
		/// Multiplies the scales axis by axis and ignores the parent's rotation. Unity's lossyScale
		/// takes rotation into account, so the two differ under a rotated parent with uneven scale.
		/// </summary>
		public Vector3 lossyScale { get { return m_parent == null ? localScale : Mul(m_parent.lossyScale, localScale); } }

		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		/// <summary>
		/// Turns the rotation from the current up to the value and keeps the rest of the rotation.
		/// Unity instead sets the rotation to the turn from world up to the value. right works the
		/// same way here.
		/// </summary>
		public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(up, value) * rotation; } }
		public Vector3 right { get { return rotation * Vector3.right; } set { rotation = Quaternion.FromToRotation(right, value) * rotation; } }

		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
		public void LookAt(Vector3 worldPosition, Vector3 worldUp) {
			Vector3 v = worldPosition - position;
			if (v != Vector3.zero) rotation = Quaternion.LookRotation(v, worldUp);
		}
		public void Translate(Vector3 translation) { Translate(translation, Space.Self); }
		public void Translate(Vector3 translation, Space relativeTo) {
			position += relativeTo == Space.Self ? TransformDirection(translation) : translation;
		}

		public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }
		public Vector3 TransformPoint(Vector3 point) {
			Vector3 v = localPosition + localRotation * Mul(localScale, point);
			return m_parent == null ? v : m_parent.TransformPoint(v);
		}
		public Vector3 InverseTransformPoint(Vector3 point) {
			Vector3 v = m_parent == null ? point : m_parent.InverseTransformPoint(point);
			return Div(Quaternion.Inverse(localRotation) * (v - localPosition), localScale);
		}

		static Vector3 Mul(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		static Vector3 Div(Vector3 a, Vector3 b) { return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z); }
	}
}
