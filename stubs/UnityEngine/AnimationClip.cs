// Stand-in for Unity's AnimationClip: a named clip with a length in seconds; nothing plays.
namespace UnityEngine {
	public class AnimationClip : Object {
		public float length = 1f;
	}
}
