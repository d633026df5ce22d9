/*
 * When a ball enters the object named LevelEndCollider, adds 100 to the shared level score,
 * detaches its score popup so it outlives the ball for 2.5 seconds, plays popSound and destroys
 * the ball.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class BallLogic : MonoBehaviour
{
    public GameObject score;

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.name.Equals("LevelEndCollider"))
        {
            Vars.levelScore += 100;
            score.SetActive(true);
            score.transform.parent = null;
            score.transform.rotation = Quaternion.identity;//旋转角度赋值
            Destroy(score, 2.5f);

            GameObject.Find("popSound").GetComponent<AudioSource>().Play();//播放音效
            Destroy(gameObject);//销毁gameobject 
        }

    }
}
