/*
 * Turns a key number sprite red on flash(), then Update raises green and blue by 1.5 per second
 * until it is white again, about 0.67 seconds.
 */
using UnityEngine;

public class KeyNumFlash : MonoBehaviour
{
	public SpriteRenderer keyNum;
	private Color curColor = Color.white;

    void Start()
    {
    }

    void Update()
    {
    	if(curColor.g < 1f)
    	{
    		float dt = Time.deltaTime * 1.5f;
    		curColor.g += dt;
    		curColor.b += dt;
    		if(curColor.g > 1f)
    		{
    			curColor.g = 1f;
    			curColor.b = 1f;
    		}

    		keyNum.color = curColor;
    	}
    }

    public void flash()
    {
    	curColor = Color.red;
    	keyNum.color = curColor;
    }
}
