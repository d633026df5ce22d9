/*
 * Whitens star images up to the count saved under "level"+name+"Stars"; a button named 3 with a
 * value of 2 lights star1 and star2.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelSelectButtonStars : MonoBehaviour
{
    public GameObject star1, star2, star3;

    void Start()
    {
        string level = gameObject.name;
        int number = PlayerPrefs.GetInt("level" + level + "Stars", 0);

        if (number >= 1)
            star1.GetComponent<Image>().color = Color.white;
        if (number >= 2)
            star2.GetComponent<Image>().color = Color.white;
        if (number == 3)
            star3.GetComponent<Image>().color = Color.white;
    }
}
