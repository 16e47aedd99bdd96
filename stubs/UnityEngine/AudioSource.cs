// Stand-in for Unity's AudioSource: volume, pitch and clip kept as data; nothing is heard.
namespace UnityEngine {
	public class AudioSource : Behaviour {
		public float volume = 1f, pitch = 1f;

		public void Play() {}
		public void Stop() {}
		public void PlayOneShot(AudioClip clip) {}
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) {}
	}
}
