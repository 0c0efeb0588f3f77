/*
 * Types out the Text at ten characters per second through LimitVisibleCharacters, restarting once
 * the count passes the text length.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
[RequireComponent(typeof(LimitVisibleCharacters))]
public class Typewriter : MonoBehaviour {

    float _timer = 0;

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        _timer += Time.deltaTime;
        // At 1.25 s, 12 characters show.
        if ((int)(_timer * 10) <= GetComponent<Text>().text.Length)
        {
            GetComponent<LimitVisibleCharacters>().visibleCharacterCount = (int)(_timer * 10);
        }
        else
        {
            _timer = 0;
        }
	}
}
