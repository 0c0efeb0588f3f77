/*
 * Lowers the sprite's alpha by 0.8334 per second while fading is set and destroys the object once
 * alpha reaches zero.
 */
using UnityEngine;

public class SpriteControl : MonoBehaviour {
    public bool fading;

    private SpriteRenderer spRend;

    private void Start() {
        spRend = GetComponent<SpriteRenderer>();
    }

    private void Update() {
        if (fading) {
            Color tempColor = spRend.color;
            tempColor.a -= Time.deltaTime*0.8334f;   // 1/1.2 to fade out in 1.2 seconds
            spRend.color = tempColor;

            if (tempColor.a <= 0) {
                Destroy(gameObject);
            }
        }
    }
}
