using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Level menus: the level-complete panel with its stars, and the saved progress.
/// </summary>
public class GameMenus : MonoBehaviour
{
    public GameObject levelCompletePanel;
    // Three stars; each star's flash is a StarFrame.
    public GameObject[] stars;
    int numberOfBalls;

    void Start()
    {
        // Static, so it would still hold the last level's score.
        Vars.levelScore = 0;
        numberOfBalls = GameObject.FindGameObjectsWithTag("ball").Length;
    }

    public void LevelCompleted(float delay)
    {
        Invoke("ShowLevelCompleted", delay);
    }

    void ShowLevelCompleted()
    {
        // Whole stars: all balls give 3, none 0.
        int earned = 3 * Vars.levelScore / (100 * numberOfBalls);
        levelCompletePanel.SetActive(true);
        for (int i = 0; i < stars.Length; i++)
        {
            stars[i].SetActive(i < earned);
        }

        // The level scene is named by its level number, as its level-select button is.
        string level = SceneManager.GetActiveScene().name;
        if (PlayerPrefs.GetInt("level" + level + "Stars", 0) < earned)
        {
            PlayerPrefs.SetInt("level" + level + "Stars", earned);
        }
        int next = int.Parse(level) + 1;
        if (PlayerPrefs.GetInt("levelUnlock") < next)
        {
            PlayerPrefs.SetInt("levelUnlock", next);
        }
    }
}
