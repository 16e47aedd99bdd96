// Stand-in for Unity's legacy Animation: named states and a default clip; nothing plays for real.
using System.Collections.Generic;

namespace UnityEngine {
	public class Animation : Behaviour {
		public AnimationClip clip;
		Dictionary<string, AnimationState> m_dictStates = new Dictionary<string, AnimationState>();

		// A state the host did not add is a blank placeholder of 1 s.
		public AnimationState this[string name] {
			get {
				if (!m_dictStates.TryGetValue(name, out AnimationState s))
					m_dictStates[name] = s = new AnimationState { name = name, clip = new AnimationClip { name = name, length = 1f } };
				return s;
			}
		}
		public void AddClip(AnimationClip clip, string newName) {
			m_dictStates[newName] = new AnimationState { name = newName, clip = clip };
		}
		public bool Play() { return clip != null; }
		public bool Play(string animation) { return this[animation] != null; }
		public void Stop() {}
		public void Stop(string name) {}
		public void CrossFade(string animation, float fadeLength) { Play(animation); }

		internal override void OnCloned() {
			var dict = new Dictionary<string, AnimationState>();
			foreach (var kv in m_dictStates) dict[kv.Key] = new AnimationState { name = kv.Value.name, clip = kv.Value.clip, speed = kv.Value.speed };
			m_dictStates = dict;
		}
	}
}
