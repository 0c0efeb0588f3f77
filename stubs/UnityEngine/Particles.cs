// A plain stand-in for Unity's engine: a ParticleSystem without particles. It keeps its settings and
// plays for its duration: a playing system that does not loop stops once its duration has passed.

namespace UnityEngine {
	public class ParticleSystem : Component {
		bool awake, playing;
		float elapsed;

		public float startSize { get; set; } = 1;
		public float duration { get; set; } = 1;
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;

		public bool isPlaying { get { wake(); return playing; } }
		public bool isStopped => !isPlaying;

		public void Play() { wake(); playing = true; elapsed = 0; }
		public void Clear() { }

		// Unity starts a playOnAwake system when its object wakes; here that is when it is first seen on an active object.
		void wake() {
			if (awake || this == null || gameObject.isPrefab || !gameObject.activeInHierarchy) return;
			awake = true;
			if (playOnAwake) { playing = true; elapsed = 0; }
		}

		/// <summary>Advances every live system on an active object by dt seconds of scaled time.</summary>
		internal static void AdvanceAll(float dt) {
			foreach (ParticleSystem ps in EngineHost.Live<ParticleSystem>()) {
				if (!ps.gameObject.activeInHierarchy) continue;
				ps.wake();
				if (!ps.playing) continue;
				ps.elapsed += dt;
				if (!ps.loop && ps.elapsed >= ps.duration) ps.playing = false;
			}
		}
	}
}
