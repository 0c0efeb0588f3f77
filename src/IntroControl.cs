/*
 * Cross-fades the intro: fadeBox loses and logo gains 0.6 alpha per second, and the Menu scene
 * loads once fadeBox is fully transparent.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class IntroControl : MonoBehaviour
{
	public SpriteRenderer fadeBox;
	public SpriteRenderer logo;

	private MusicControl _musicControl;
	private SfxControl _sfxControl;

    void Start()
    {
    }

    void Update()
    {
    	Color fadeBoxColor = fadeBox.color;
    	Color logoColor = logo.color;
    	float dt = Time.deltaTime;

    	fadeBoxColor.a -= 0.6f * dt;
    	logoColor.a += 0.6f * dt;
    	fadeBox.color = fadeBoxColor;
    	logo.color = logoColor;

    	// Starting from alpha 1, this takes about 1.67 seconds.
    	if(fadeBoxColor.a <= 0f)
    	{
    		SceneManager.LoadScene("Menu");
    	}
    }
}
