// Stand-in for Unity's legacy ParticleEmitter: emission flags kept as data; no particles.
namespace UnityEngine {
	public class ParticleEmitter : Component {
		public bool emit = true, enabled = true;

		public void ClearParticles() {}
	}
}
