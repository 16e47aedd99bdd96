// Stand-in for Unity's SendMessageOptions: whether a message with no receiver is an error.
namespace UnityEngine {
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
