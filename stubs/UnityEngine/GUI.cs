// Stand-in for Unity's immediate-mode GUI: nothing is drawn; the texts of the controls are recorded for the host.
using System.Collections.Generic;

namespace UnityEngine {
	public static class GUI {
		internal static List<string> s_listTexts = new List<string>(), s_listLastTexts = new List<string>();
		static string s_sPendingClick, s_sClick, s_sTyped;
		public static Matrix4x4 matrix = Matrix4x4.identity;
		public static Color color = Color.white;

		public static void Click(string text) { s_sPendingClick = text; }
		public static void Type(string text) { s_sTyped = text; }

		public static void Label(Rect position, string text) { Record(text); }
		public static void Label(Rect position, string text, GUIStyle style) { Record(text); }
		public static void Label(Rect position, Texture image) {}
		public static void Box(Rect position, string text, GUIStyle style) { Record(text); }
		public static void DrawTexture(Rect position, Texture image) { if (image != null) Record(image.name); } // a named texture shows as its name (unnamed placeholders stay silent)
		public static bool Button(Rect position, string text) { Record(text); return Clicked(text); }
		public static bool Toggle(Rect position, bool value, string text, GUIStyle style) { return Toggle(value, text); }
		public static string TextField(Rect position, string text) {
			if (s_sTyped != null) { text = s_sTyped; s_sTyped = null; }
			Record(text);
			return text;
		}
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) { return scrollPosition; }
		public static void EndScrollView() {}

		internal static void Record(string text) { if (!string.IsNullOrEmpty(text)) s_listTexts.Add(text); }
		internal static bool Toggle(bool value, string text) { Record(text); return Clicked(text) ? !value : value; }
		/// <summary>
		/// A click is matched by the control's text rather than by its rectangle as in Unity, and
		/// only the first control with that text in the frame gets it.
		/// </summary>
		static bool Clicked(string text) {
			if (string.IsNullOrEmpty(text) || text != s_sClick) return false;
			s_sClick = null;
			return true;
		}
		internal static void BeginFrame() {
			s_sClick = s_sPendingClick;
			s_sPendingClick = null;
			s_listTexts.Clear();
		}
		internal static void EndFrame() {
			s_listLastTexts = s_listTexts;
			s_listTexts = new List<string>();
		}
		internal static void Reset() {
			s_sPendingClick = s_sClick = s_sTyped = null;
			s_listTexts.Clear();
			s_listLastTexts = new List<string>();
			matrix = Matrix4x4.identity;
			color = Color.white;
		}
	}
}
