// Stand-in for Unity's GUISkin: the styles the scripts read, and custom styles found by name.
namespace UnityEngine {
	public class GUISkin : Object {
		public GUIStyle label = new GUIStyle(), textField = new GUIStyle(), textArea = new GUIStyle(), toggle = new GUIStyle();
		public GUIStyle[] customStyles = new GUIStyle[0];

		public GUIStyle FindStyle(string styleName) {
			foreach (GUIStyle s in customStyles) if (s.name == styleName) return s;
			return null;
		}
	}
}
