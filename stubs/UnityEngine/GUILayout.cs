// Stand-in for Unity's GUILayout: automatic layout is not computed; texts are recorded as GUI does.
namespace UnityEngine {
	public static class GUILayout {
		public static void BeginArea(Rect screenRect) {}
		public static void EndArea() {}
		public static void BeginHorizontal() {}
		public static void EndHorizontal() {}
		public static void FlexibleSpace() {}
		public static void Label(string text) { GUI.Record(text); }
		public static bool Toggle(bool value, string text) { return GUI.Toggle(value, text); }
	}
}
