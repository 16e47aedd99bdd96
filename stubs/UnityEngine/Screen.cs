// Stand-in for Unity's Screen: a fixed 1024 x 780 window.
namespace UnityEngine {
	public static class Screen {
		public static int width { get { return 1024; } }
		public static int height { get { return 780; } }
	}
}
