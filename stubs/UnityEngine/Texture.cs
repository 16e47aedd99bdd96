// Stand-in for Unity's Texture: an image of a given size (the host sets it); nothing is drawn.
namespace UnityEngine {
	public class Texture : Object {
		public int width, height;
	}
}
