// Stand-in for Unity's AudioListener: the ears of the scene; nothing is heard.
namespace UnityEngine {
	public class AudioListener : Behaviour {}
}
