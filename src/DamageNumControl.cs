using UnityEngine;

/// <summary>
/// A damage number that rises, drifts sideways away from the other body and fades, then removes
/// itself. It stands still while the game is paused.
/// </summary>
public class DamageNumControl : MonoBehaviour {
	public float riseSpeed = 1.5f;
	public float driftSpeed = 1f;
	public float fadeSpeed = 1f; // Alpha per second.

	private TextMesh textMesh;
	private float direction; // -1 left, 1 right

	void Awake() {
		textMesh = GetComponent<TextMesh>();
	}

	// Both setters come after Awake and before Start.
	public void setNum(int num) {
		textMesh.text = num.ToString();
	}
	public void setDirection(float dir) {
		direction = dir;
	}

	void Update() {
		if (!GameControl.paused) {
			float dt = Time.deltaTime;
			transform.position += new Vector3(direction * driftSpeed * dt, riseSpeed * dt, 0);

			Color curColor = textMesh.color;
			curColor.a -= fadeSpeed * dt;
			textMesh.color = curColor;
			if (curColor.a <= 0) {
				Destroy(gameObject);
			}
		}
	}
}
