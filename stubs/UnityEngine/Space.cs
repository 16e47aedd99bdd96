// Stand-in for Unity's Space: the frame of Transform.Translate.
namespace UnityEngine {
	public enum Space { World, Self }
}
