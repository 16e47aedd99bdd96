// Stand-in for Unity's Light: its colour kept as data; nothing is lit.
namespace UnityEngine {
	public class Light : Behaviour {
		public Color color = Color.white;
	}
}
