// Stand-in for Unity's AnimationState: a named state of an Animation, with its clip and speed.
namespace UnityEngine {
	public class AnimationState {
		public string name;
		public AnimationClip clip;
		public float speed = 1f;

		public float length { get { return clip != null ? clip.length : 0f; } }
	}
}
