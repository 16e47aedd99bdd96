// Stand-in for Unity's GUIStyle: a named style; nothing is drawn.
namespace UnityEngine {
	public class GUIStyle {
		public string name = "";
	}
}
