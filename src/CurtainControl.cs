using UnityEngine;

/// <summary>
/// The curtain over scene changes. A scene-change button sets transitionState to 2 and the curtain
/// closes; once the next scene has loaded it opens again and the state returns to Still.
/// </summary>
public class CurtainControl : MonoBehaviour {
	public static class TransitionStates {
		public const int Still = 0;
		public const int Opening = 1;
		public const int Closing = 2;
	}
	public static int transitionState;

	public float fadeSpeed = 2f; // Alpha per second: closes in the 0.5 s a scene-change button waits.

	private SpriteRenderer curtain;

	void Awake() {
		DontDestroyOnLoad(gameObject);
		curtain = GetComponent<SpriteRenderer>();
		// starts open
		transitionState = TransitionStates.Still;
		Color curColor = curtain.color;
		curColor.a = 0f;
		curtain.color = curColor;
	}

	void Update() {
		// Unscaled time, so the curtain also moves while the game is paused with timeScale 0.
		float dt = Time.unscaledDeltaTime;
		Color curColor = curtain.color;
		if (transitionState == TransitionStates.Closing) {
			curColor.a = Mathf.Min(curColor.a + dt * fadeSpeed, 1f);
		} else if (transitionState == TransitionStates.Opening) {
			curColor.a -= dt * fadeSpeed;
			if (curColor.a <= 0f) {
				curColor.a = 0f;
				transitionState = TransitionStates.Still;
			}
		}
		curtain.color = curColor;
	}

	void OnLevelWasLoaded() {
		if (transitionState == TransitionStates.Closing) {
			transitionState = TransitionStates.Opening;
		}
	}
}
