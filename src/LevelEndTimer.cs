using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Countdown after the first ball reaches the end; disabled until LevelEnd enables it.
/// </summary>
public class LevelEndTimer : MonoBehaviour
{
    public float seconds = 5;
    // The Text of the "LevelEndTimer" object.
    public Text timerText;

    void Update()
    {
        seconds -= Time.deltaTime;
        timerText.text = Mathf.CeilToInt(seconds).ToString();
        if (seconds <= 0)
        {
            // Time is up: the level completes with the balls that made it.
            timerText.gameObject.SetActive(false);
            enabled = false;
            GetComponent<GameMenus>().LevelCompleted(0);
        }
    }
}
