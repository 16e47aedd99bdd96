// Stand-in for Unity's Input: axes, buttons and mouse buttons whose state the host sets.
using System.Collections.Generic;

namespace UnityEngine {
	public static class Input {
		static readonly Dictionary<string, float> s_dictAxes = new Dictionary<string, float>();
		static readonly HashSet<string> s_setHeld = new HashSet<string>(), s_setWasHeld = new HashSet<string>(), s_setDown = new HashSet<string>(), s_setUp = new HashSet<string>(), s_setPressed = new HashSet<string>(), s_setReleaseNext = new HashSet<string>();
		static readonly bool[] s_arrMouse = new bool[3];

		public static void SetAxis(string axisName, float value) { s_dictAxes[axisName] = value; }
		public static void SetButton(string buttonName, bool held) { if (held) s_setHeld.Add(buttonName); else s_setHeld.Remove(buttonName); }
		public static void PressButton(string buttonName) { s_setHeld.Add(buttonName); s_setPressed.Add(buttonName); }
		public static void SetMouseButton(int button, bool held) { s_arrMouse[button] = held; }

		/// <summary>
		/// An axis that was never set reads 0, whereas Unity throws for an axis that is not set up.
		/// The value is returned at once, with no smoothing.
		/// </summary>
		public static float GetAxis(string axisName) { return s_dictAxes.TryGetValue(axisName, out float f) ? f : 0f; }
		public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }
		/// <summary>
		/// A button that was never set reads false, whereas Unity throws for a button that is not
		/// set up.
		/// </summary>
		public static bool GetButton(string buttonName) { return s_setHeld.Contains(buttonName); }
		public static bool GetButtonDown(string buttonName) { return s_setDown.Contains(buttonName); }
		public static bool GetButtonUp(string buttonName) { return s_setUp.Contains(buttonName); }
		public static bool GetMouseButton(int button) { return s_arrMouse[button]; }

		// Edges against the previous frame; a pressed button is released on the frame after.
		internal static void BeginFrame() {
			s_setHeld.ExceptWith(s_setReleaseNext);
			s_setReleaseNext.Clear();
			s_setDown.Clear();
			s_setUp.Clear();
			foreach (string s in s_setHeld) if (!s_setWasHeld.Contains(s)) s_setDown.Add(s);
			foreach (string s in s_setWasHeld) if (!s_setHeld.Contains(s)) s_setUp.Add(s);
			s_setWasHeld.Clear();
			s_setWasHeld.UnionWith(s_setHeld);
			s_setReleaseNext.UnionWith(s_setPressed);
			s_setPressed.Clear();
		}
		internal static void Reset() {
			s_dictAxes.Clear();
			s_setHeld.Clear(); s_setWasHeld.Clear(); s_setDown.Clear(); s_setUp.Clear(); s_setPressed.Clear(); s_setReleaseNext.Clear();
			System.Array.Clear(s_arrMouse);
		}
	}
}
