/*
 * Pulses the button's scale between 1 and 1.1 in steps of 0.002, taking at most one step per frame
 * and per 0.01 seconds, about 50 steps each way.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayButtonAnimation : MonoBehaviour 
{
	private float timer;
	private float scale = 1;
	private bool up =true;
	
	void Update () 
	{
		timer += Time.deltaTime;
		if (timer >= 0.01)
		{
			timer = 0;
			if (up)
			{
				scale += 0.002f;
				
				if (scale >= 1.1f)
				{
					up = false;						
				}
			}
			else
			{
				scale -= 0.002f;
				
				if (scale <= 1)
				{
					up = true;
				}
			}
					
			GetComponent<RectTransform>().localScale  = new Vector2(scale, scale);
		}
		
	}


}
