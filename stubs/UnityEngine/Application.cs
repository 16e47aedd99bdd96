// Stand-in for Unity's Application: level loading, platform, the web page's ExternalCall.
using System.Linq;

namespace UnityEngine {
	public enum RuntimePlatform { WindowsPlayer = 2, OSXWebPlayer = 3, WindowsWebPlayer = 5 }

	public static class Application {
		public static RuntimePlatform platform = RuntimePlatform.WindowsPlayer;
		public static bool runInBackground;

		public static void LoadLevel(string name) { Engine.s_sPendingLevel = name; }
		public static void ExternalCall(string functionName, params object[] args) {
			// Only prints the call; no page script runs.
			Engine.Output("page <- " + functionName + "(" + string.Join(", ", args.Select(a => a?.ToString())) + ")");
		}
	}
}
