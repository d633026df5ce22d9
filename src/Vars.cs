/*
 * Holds the static level score; BallLogic adds 100 per ball.
 */
using UnityEngine;

public class Vars : MonoBehaviour {

    public static int levelScore;
}
