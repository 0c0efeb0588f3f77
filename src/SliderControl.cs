/*
 * Drives a draggable knob whose x position maps to an integer setting between minValue and
 * maxValue, saved in PlayerPrefs under the object's name. Start restores the saved value and
 * places the knob. While the mouse or a gamepad cursor holds it, Update moves the knob, recomputes
 * slidePercent and slideValue, shows them in a text box and calls the method named by
 * sliderFunction every frame. Release saves the value and plays a sound. colors is indexed 0 for
 * idle, 1 for hovered and 2 for pressed, and mouse hover and press are ignored unless the curtain
 * transition is Still.
 */
using UnityEngine;

public class SliderControl : MonoBehaviour, UIObject {
    public string sliderName;
    public string sliderFunction;
    public string units = string.Empty;
    public int soundNum;
    public Color[] colors;
    public float slideRange;
    public int defaultValue;
    public float minValue;
    public float maxValue;
    /// <summary>
    /// Given as a fraction of the track and turned into world units in Start; zero lets the knob
    /// follow the pointer freely.
    /// </summary>
    public float interval;
    private float slidePercent = 0.5f;

    private SpriteRenderer buttonTint;
    private TextBoxControl _cursorTextBoxControl;

    private bool sliderDown;
    /// <summary>
    /// Zero means the mouse holds the slider; a positive value is a gamepad number, used as
    /// cursorNum-1 into CursorControl's cursor and text box arrays.
    /// </summary>
    private int cursorNum;
    private int slideValue;
    private MusicControl _musicControl;
    private SfxControl _sfxControl;

    private void Start() {
        Vector3 tempVector = transform.position;

        _musicControl = GameObject.Find("MusicController").GetComponent<MusicControl>();
        _sfxControl = GameObject.Find("SfxController").GetComponent<SfxControl>();

        _cursorTextBoxControl = GameObject.Find("CursorTextBox").GetComponent<TextBoxControl>();

        buttonTint = transform.Find("ButtonTint").GetComponent<SpriteRenderer>();

        slideValue = PlayerPrefs.GetInt(gameObject.name, defaultValue);
        // Example: min 0, max 100 and a saved 25 give 0.25, and with slideRange 2 the knob x
        // becomes -2 + 0.25*4 = -1.
        slidePercent = (slideValue - minValue)/(maxValue - minValue);
        tempVector.x = -slideRange + slidePercent * slideRange*2;

        // Runs after the position is placed and only once: with slideRange 2, an interval of 0.1
        // becomes 0.4 world units per step.
        interval *= slideRange * 2;

        transform.position = tempVector;
    }

    private void Update() {
        if (sliderDown) {
            Vector3 tempVector;
            if (cursorNum == 0) {
                tempVector = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            } else {
                tempVector = CursorControl.cursors[cursorNum-1].transform.position;
            }
            // Keeps the pointer target on the track, from -slideRange to slideRange in world x.
            tempVector.x = Mathf.Clamp(tempVector.x, -slideRange, slideRange);
            tempVector.y = transform.position.y;
            tempVector.z = transform.position.z;

            // Uses the knob's x before this frame's move and rounds to two decimals: with
            // slideRange 2 and x 0.37, 2.37/4 = 0.5925 becomes 0.59, so a 0 to 100 slider shows
            // 59.
            slidePercent = (transform.position.x + slideRange) / (slideRange * 2);
            slidePercent *= 100;
            slidePercent = Mathf.Round(slidePercent);
            slidePercent /= 100;

            slideValue = (int) Mathf.Round(minValue + (maxValue - minValue)*slidePercent);

            // A gamepad cursor is pinned to the clamped track point, so it rides along the slider
            // while held.
            if (cursorNum > 0) {
                CursorControl.cursors[cursorNum-1].transform.position = tempVector;
                CursorControl.textBoxes[cursorNum-1].setText(sliderName + " " + slideValue + units);
            } else {
                _cursorTextBoxControl.setText(sliderName + " " + slideValue + units);
            }

            // With an interval, the knob jumps one step toward the pointer once the pointer is
            // more than three quarters of a step away, or snaps straight to an end when the
            // pointer is clamped there, so the ends are reachable even off the step grid.
            if (interval == 0) {
                transform.position = tempVector;
            } else if (Mathf.Abs(tempVector.x - transform.position.x) > (interval * .75f)) {
                Vector3 tempVector2 = transform.position;
                if (tempVector.x > transform.position.x) {
                    tempVector2.x += interval;
                } else {
                    tempVector2.x -= interval;
                }
                transform.position = tempVector2;
            } else if (Mathf.Abs(tempVector.x) == slideRange) {
                transform.position = tempVector;
            }

            // Calls the private method of that name on this component; the live effect updates
            // every frame, but the value is saved only on release.
            Invoke(sliderFunction, 0f);
        }
    }

    private void OnMouseEnter() {
        if (CurtainControl.transitionState == CurtainControl.TransitionStates.Still) {
            if (sliderDown) {
                buttonTint.color = colors[2];
            } else {
                buttonTint.color = colors[1];
            }

            // Recomputed from the knob position so the label matches where the knob sits.
            slidePercent = (transform.position.x + slideRange) / (slideRange * 2);
            slideValue = (int) Mathf.Round(minValue + (maxValue - minValue)*slidePercent);
            
            _cursorTextBoxControl.setText(sliderName + " " + slideValue + units);
        }
    }

    private void OnMouseExit() {
        buttonTint.color = colors[0];
    }

    private void OnMouseOver() {
        if (CurtainControl.transitionState == CurtainControl.TransitionStates.Still) {
            // make sure color is set to ready if mouse was over this during intro teleport
            if (buttonTint.color == colors[0]) {
                buttonTint.color = colors[1];
                _cursorTextBoxControl.setText(sliderName + " " + slideValue + units);
            }
        } else {
            // A transition starting while the mouse is over the slider drops the drag without
            // saving.
            sliderDown = false;
        }
    }

    private void OnMouseDown() {
        if (CurtainControl.transitionState == CurtainControl.TransitionStates.Still) {
            cursorNum = 0;
            buttonTint.color = colors[2];
            sliderDown = true;
        }
    }

    private void OnMouseUp() {
        // Saves and plays the sound only if this slider was being dragged; the drag flag is
        // cleared either way.
        if (CurtainControl.transitionState == CurtainControl.TransitionStates.Still && sliderDown) {
            _sfxControl.playButtonSfx(soundNum);

            PlayerPrefs.SetInt(gameObject.name, slideValue);
        }

        sliderDown = false;
    }

    private void OnMouseUpAsButton() {
        if (CurtainControl.transitionState == CurtainControl.TransitionStates.Still) {
            buttonTint.color = colors[1];
        }
    }

    public void gamepadEnter(TextBoxControl textBox, int gamepadNum) {
        if (sliderDown) {
            buttonTint.color = colors[2];
        } else {
            buttonTint.color = colors[1];
        }

        slidePercent = (transform.position.x + slideRange) / (slideRange * 2);
        slideValue = (int) Mathf.Round(minValue + (maxValue - minValue)*slidePercent);
        
        textBox.setText(sliderName + " " + slideValue + units);
    }

    public void gamepadExit(TextBoxControl textBox, int gamepadNum) {
        buttonTint.color = colors[0];
        textBox.setText(string.Empty);
    }

    public void gamepadOver(TextBoxControl textBox, int gamepadNum) {
    }

    public void gamepadDown(TextBoxControl textBox, int gamepadNum) {
        cursorNum = gamepadNum;
        buttonTint.color = colors[2];
        sliderDown = true;
    }

    /// <summary>
    /// Unlike the mouse path, this releases, plays the sound and saves without checking the curtain
    /// state or whether this slider was down.
    /// </summary>
    public void gamepadUp(TextBoxControl textBox, int gamepadNum) {
        cursorNum = 0;
        sliderDown = false;
        buttonTint.color = colors[1];
        
        _sfxControl.playButtonSfx(soundNum);

        PlayerPrefs.SetInt(gameObject.name, slideValue);
    }

    /// <summary>
    /// slidePercent lies from 0 to 1 here.
    /// </summary>
    private void musicSlider() {
        _musicControl.setVolume(slidePercent);
    }

    private void sfxSlider() {
        _sfxControl.setVolume(slidePercent);
    }

    private void gravitySlider() {
    }

    private void healthSlider() {
    }

    private void speedSlider() {
    }
}
