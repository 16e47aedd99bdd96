// Stand-in for Unity's Camera: the main camera and a pinhole projection (60 degrees vertical, 1024 x 780).
namespace UnityEngine {
	public class Camera : Behaviour {
		const float c_fFieldOfView = 60f;

		public static Camera main {
			get {
				foreach (GameObject go in Engine.LiveObjects)
					if (go.tag == "MainCamera" && go.activeInHierarchy) {
						Camera c = go.GetComponent<Camera>();
						if (c != null && c.enabled) return c;
					}
				return null;
			}
		}
		public static Camera mainCamera { get { return main; } }

		public Vector3 WorldToScreenPoint(Vector3 position) {
			Vector3 d = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			// The focal length comes from a fixed 60-degree field of view, while Unity uses the
			// camera's fieldOfView.
			float f = Screen.height * 0.5f / Mathf.Tan(c_fFieldOfView * 0.5f * Mathf.Deg2Rad);
			float z = d.z == 0 ? 1e-6f : d.z;
			return new Vector3(Screen.width * 0.5f + d.x / z * f, Screen.height * 0.5f + d.y / z * f, d.z);
		}
	}
}
