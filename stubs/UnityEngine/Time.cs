// Stand-in for Unity's Time: scaled game time advanced by the host's frames.
namespace UnityEngine {
	public static class Time {
		internal static double s_dTime, s_unscaledTime;
		public static float deltaTime { get; private set; }
		public static float time { get { return (float)s_dTime; } }
		public static float timeScale = 1f;

		internal static void Advance(float dt) {
			deltaTime = dt * timeScale;
			s_dTime += deltaTime;
			s_unscaledTime += dt;
		}
		internal static void Reset() { s_dTime = s_unscaledTime = 0; deltaTime = 0; timeScale = 1f; }
	}
}
