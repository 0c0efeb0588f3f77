/*
 * Pulses a sprite's alpha between 0.4 and 0.9 in glowColor, 1.2 seconds each way, when the
 * TutorialClicked pref is 0 or unset at Start.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Glow : MonoBehaviour
{
	public SpriteRenderer spRend;
	public Color glowColor;

	private bool glowing;

    void Start()
    {
    	if(PlayerPrefs.GetInt("TutorialClicked") == 0)
    	{
    		glowing = true;
    	}
    }

    void Update()
    {
    	if(glowing)
    	{
	    	Color tempC = glowColor;
	    	tempC.a = Mathf.SmoothStep(0f, 1f, Mathf.PingPong(Time.time / 1.2f, 1f)) * 0.5f + 0.4f;
	    	spRend.color = tempC;
	    }
    }
}
