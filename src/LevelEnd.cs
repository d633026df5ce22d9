/*
 * Counts the balls tagged "ball" at start, then decrements for each object whose name contains
 * "Ball" that enters this trigger. Each entry enables LevelEndTimer. At zero the timer is
 * disabled, LevelCompleted is called with 0.5, and any LevelEndTimer object is hidden.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelEnd : MonoBehaviour
{
    int numberOfBalls;

    void Start()
    {
        numberOfBalls = GameObject.FindGameObjectsWithTag("ball").Length;//tag=ball、相同
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.name.Contains("Ball"))
        {
            Destroy(col.gameObject, 2);
            GameObject.Find("GameManager").GetComponent<LevelEndTimer>().enabled = true;

            numberOfBalls--;

            if (numberOfBalls <= 0)
            {
                GameObject.Find("GameManager").GetComponent<LevelEndTimer>().enabled = false;

                GameObject.Find("GameManager").GetComponent<GameMenus>().LevelCompleted(0.5f);
                if (GameObject.Find("LevelEndTimer") != null)
                    GameObject.Find("LevelEndTimer").SetActive(false);
            }
        }
    }
}
