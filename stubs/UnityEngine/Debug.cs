// Stand-in for Unity's Debug: log lines go to the host's output; errors are counted.
namespace UnityEngine {
	public static class Debug {
		public static void Log(object message) { Engine.Output(message == null ? "Null" : message.ToString()); }
		public static void LogError(object message) { Engine.LogError(message == null ? "Null" : message.ToString()); }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) {}
	}
}
