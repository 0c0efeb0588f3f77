// A plain stand-in for Unity's engine: an AudioSource without clips or sound. It only keeps whether it
// plays, and its volume and pitch.
namespace UnityEngine {
	public class AudioSource : Behaviour {
		bool paused;
		public bool isPlaying { get; private set; }
		public float volume { get; set; } = 1;
		public float pitch { get; set; } = 1;

		public void Play() { isPlaying = true; paused = false; }
		public void Stop() { isPlaying = false; paused = false; }
		public void Pause() { if (isPlaying) { isPlaying = false; paused = true; } }
		public void UnPause() { if (paused) { isPlaying = true; paused = false; } }
	}
}
