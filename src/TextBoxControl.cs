/*
 * Shows a label that follows the mouse or, when gamepad is set, a gamepad cursor, sized to its
 * text from a stretched center piece and two end caps. setText drives it: non-empty text refits
 * and shows the box, and empty text hides it by tinting every part with colors[0]. Only the mouse
 * box persists across scene loads.
 */
using UnityEngine;

public class TextBoxControl : MonoBehaviour {
    public Color[] colors;
    public GameObject center;
    public GameObject left;
    public GameObject right;
    public GameObject text;
    public TextMesh textMesh;
    public MeshRenderer textRend;

    // gamepad only
    public GameObject gamepad;

    private void Awake() {
        if (gamepad == null) {
            DontDestroyOnLoad(gameObject);
        }

        transform.Find("Text").GetComponent<MeshRenderer>().sortingLayerName = "UI";

        if (gamepad == null) {
            transform.Find("Text").GetComponent<MeshRenderer>().sortingOrder = 14;
        } else {
            // Reads the last character of the gamepad's name as a digit, so a name ending in 1
            // gives order 12 and one ending in 2 gives 10, putting each pad's label on its own
            // layer.
            transform.Find("Text").GetComponent<MeshRenderer>().sortingOrder = 14 - (gamepad.name[gamepad.name.Length-1] - 48)*2;
        }

        setText(string.Empty);
        fitBoxToText();
    }

    private void Update() {
        if (gamepad == null) {
            if (Camera.main != null) {
                Vector3 tempVector = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                // The left cap sits at -endWidth, so this shifts the box right by half its width
                // and puts its left end near the pointer; the downward offset grows on shorter
                // screens, about 0.81 extra at 1080 pixels high.
                tempVector.x += 0.5f - left.transform.localPosition.x;
                tempVector.y -= 0.5f + 874f/Screen.height;
                tempVector.z = 0;
                transform.position = tempVector;
            }
        } else {
            Vector3 tempVector = gamepad.transform.position;
            tempVector.x += 0.5f - left.transform.localPosition.x;
            tempVector.y -= 0.7f + 874f/Screen.height;
            tempVector.z = 0;

            transform.position = tempVector;

            // negate any rotation on the parent object (fixes weird skewing on inverted gamepads)
            Vector3 tempVector2 = transform.parent.localScale;
            // Inverting the parent scale cancels it: a parent scale of (-1, 1, 1) gives (-1, 1,
            // 1), so the box draws unflipped.
            tempVector2.x = 1f / tempVector2.x;
            tempVector2.y = 1f / tempVector2.y;
            tempVector2.z = 1f / tempVector2.z;
            transform.localScale = tempVector2;
        }
    }

    private void OnLevelWasLoaded() {
    }

    private void fitBoxToText() {
        // Example: text 2.3 wide gives 2.0, then 1.7 for the center scale, with caps placed at
        // ±0.9945.
        float length = Mathf.Clamp(textRend.bounds.size.x - .3f, 0, float.PositiveInfinity);
        length *= 0.85f;    // to get more accurate text bounds
        float endWidth = length * 1.17f/2;

        center.transform.localScale = new Vector3(length, 1, 1);
        left.transform.localPosition = new Vector3(-1 * endWidth, 0, 0);
        right.transform.localPosition = new Vector3(endWidth, 0, 0);
    }

    private void hideTextBox() {
        center.GetComponent<SpriteRenderer>().color = colors[0];
        left.GetComponent<SpriteRenderer>().color = colors[0];
        right.GetComponent<SpriteRenderer>().color = colors[0];

        textMesh.color = colors[0];
    }

    private void showTextBox() {
        center.GetComponent<SpriteRenderer>().color = colors[1];
        left.GetComponent<SpriteRenderer>().color = colors[1];
        right.GetComponent<SpriteRenderer>().color = colors[1];

        textMesh.color = colors[2];
    }

    public void setText(string newText) {
        // Empty text only hides the box; the previous text and size stay.
        if (newText != string.Empty) {
            text.GetComponent<TextMesh>().text = newText;
            fitBoxToText();
            showTextBox();
        } else {
            hideTextBox();
        }
    }
}
