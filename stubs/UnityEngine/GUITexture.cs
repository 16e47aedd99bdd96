// Stand-in for Unity's GUITexture: a screen-space image whose colour and texture are kept as data.
namespace UnityEngine {
	public class GUITexture : Behaviour {
		public Color color = Color.gray;
	}
}
