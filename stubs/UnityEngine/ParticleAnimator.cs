// Stand-in for Unity's legacy ParticleAnimator: its colour animation kept as data.
namespace UnityEngine {
	public class ParticleAnimator : Component {
		public Color[] colorAnimation = new Color[5];
	}
}
