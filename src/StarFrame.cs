/*
 * Fades in and grows the starFrame image, then fades it out and shrinks it, stepping every 0.03
 * seconds, and finally destroys this object. The scale starts from this object's own x scale.
 */
using UnityEngine;
using UnityEngine.UI;

public class StarFrame : MonoBehaviour {

    private float timer;
    private float alpha;
    private float scale;
    private bool up = true;
    public GameObject starFrame;

	void Start () 
    {
        scale = GetComponent<Transform>().localScale.x;

	}
	
	
	void Update () 
    {
        timer += Time.deltaTime;
        if (timer >= 0.03)
        {
            timer = 0;
            if (up)
            {
                alpha += 0.1f;
                scale += 0.01f;

                if (alpha >= 1)
                {
                    up = false;
                }
            }
            else
            {
                alpha -= 0.1f;
                scale -=0.01f;
                // Alpha climbs 0.1 per step to 1, then falls to -1 before destruction, which is
                // about 20 steps on the way down.
                if (alpha <= -1)
                {
                    Destroy(gameObject);
                }
            }

            starFrame.GetComponent<Image>().color = new Color(1, 1, 1, alpha);
            starFrame.GetComponent<Transform>().localScale = new Vector3(scale, scale, 1f);
        }

	}
}
