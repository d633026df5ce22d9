// The host's part: the game's scenes, built in code from its own components with their public fields
// joined as the editor's scenes join them, and the physics messages the host delivers.
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Each builder below runs inside Engine.Build, where Wake returns at once. Awake for every
/// component therefore waits until the whole scene exists, so the public fields set here are filled
/// before the game's Awake, and Start follows in the same frame.
/// </summary>
public static class Scenes
{
    // What the host taps and reads, from the scenes last built.
    public static IDVerificantion Form;
    public static jishiqi Guest;
    public static liusu Privacy;
    public static GameObject PlayButton;
    public static LevelRotate Level;
    public static LevelEnd End;
    public static GameObject LevelComplete;

    /// <summary>
    /// The level scene is named "0" because GameMenus parses the active scene's name as the level
    /// number: "0" gives levelUnlock 1. The lambda captures balls, so each load of "0" builds that
    /// many balls.
    /// </summary>
    public static void Register(int balls = 5)
    {
        SceneManager.AddScene(0, "Login", Login);
        SceneManager.AddScene(1, "Home", Home);
        SceneManager.AddScene(2, "0", () => LevelScene(balls));
    }

    static GameObject Make(string name, Transform parent = null, bool active = true)
    {
        // Every object gets a RectTransform, which makes it a UI object under the stub's
        // GameObject constructor.
        GameObject g = new GameObject(name, typeof(RectTransform));
        // A null parent makes a root object, which DestroyScene removes on the next scene load
        // unless it is marked kept.
        g.transform.parent = parent;
        // SetActive(true) calls Wake, but during a build Wake returns early, so nothing wakes
        // before the builder finishes.
        g.SetActive(active);
        return g;
    }

    static Text Label(string name, Transform parent, bool active = true)
    {
        return Make(name, parent, active).AddComponent<Text>();
    }

    static void Login()
    {
        Form = Make("IDVerificantion").AddComponent<IDVerificantion>();
        Form.JKGG = Make("JKGG");
        Form.nameInput = Make("NameInput", Form.transform).AddComponent<InputField>();
        Form.idInput = Make("IdInput", Form.transform).AddComponent<InputField>();
        Form.errorTxt = Label("ErrorText", Form.transform, false);
        // TimeTip is a root object, not a child of the form, so it can still be active in the
        // hierarchy after the form is hidden.
        Form.TimeTip = Make("TimeTip", null, false);
        Form.TipLabel = Label("TipLabel", Form.TimeTip.transform);
        Form.Tishiq = Label("Tishiq", Form.TimeTip.transform);

        TimerManager timer = Make("TimerManager").AddComponent<TimerManager>();
        timer.OverTimeBoard = Make("OverTimeBoard", timer.transform, false);
        timer.burangwan = Label("burangwan", timer.OverTimeBoard.transform);
        timer.CurfewBoard = Make("CurfewBoard", timer.transform, false);
        timer.TimeTip = Make("TimeTip", timer.transform, false);
        timer.TipLabel = Label("TipLabel", timer.TimeTip.transform);
        timer.Tishi = Label("Tishi", timer.TimeTip.transform);
        timer.wcnTiShi = Make("wcnTiShi", timer.transform, false);

        Guest = Make("jishiqi").AddComponent<jishiqi>();
        Guest.gop1 = Make("gop1", Guest.transform, false);
        Guest.gop2 = Make("gop2", Guest.transform, false);
        Guest.gop3 = Make("gop3", Guest.transform, false);
        Guest.gop4 = Make("gop4", Guest.transform, false);
        // timeCanvas is the only child of jishiqi that starts active.
        Guest.timeCanvas = Make("timeCanvas", Guest.transform);
        Make("Sound").AddComponent<Sound>();
    }

    static void Home()
    {
        // Each level button is a root named "0", "1" or "2", the names Program looks up with
        // GameObject.Find. Each one starts non-interactable until the game's components change
        // that.
        for (int level = 0; level < 3; level++)
        {
            GameObject button = Make(level.ToString());
            Make("Lock", button.transform).AddComponent<Image>();
            Label("Text", button.transform).text = level.ToString();
            LevelSelectButtonStars stars = button.AddComponent<LevelSelectButtonStars>();
            stars.star1 = Star("star1", button.transform);
            stars.star2 = Star("star2", button.transform);
            stars.star3 = Star("star3", button.transform);
            button.AddComponent<Button>().interactable = false;
            button.AddComponent<UnlockLevel>();
        }
        PlayButton = Make("PlayButton");
        PlayButton.AddComponent<PlayButtonAnimation>();
        Privacy = Make("Privacy").AddComponent<liusu>();
        Make("Sound").AddComponent<Sound>();
    }

    // An unearned star keeps its grey editor colour.
    static GameObject Star(string name, Transform parent)
    {
        GameObject star = Make(name, parent);
        // Program counts a star as white only when its red channel is 1, so this grey of 0.5 reads
        // as unearned.
        star.AddComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f, 1);
        return star;
    }

    static void LevelScene(int balls)
    {
        // The camera gives Camera.main something to return in the level scene.
        Make("Main Camera").AddComponent<Camera>();
        Level = Make("Level").AddComponent<LevelRotate>();
        Level.steeringWheel = Make("SteeringWheel");
        // Program reads this Rigidbody2D's rotation after the drag.
        Level.steeringWheel.AddComponent<Rigidbody2D>();
        for (int i = 0; i < balls; i++)
        {
            GameObject ball = Make("Ball" + i, Level.transform);
            // GameMenus.Start counts objects tagged "ball" to set numberOfBalls, so the default of
            // 5 balls gives 5 there.
            ball.tag = "ball";
            ball.AddComponent<Collider2D>();
            // Each ball's BallLogic gets an inactive child named Score as its score object.
            ball.AddComponent<BallLogic>().score = Make("Score", ball.transform, false);
        }
        // ReachEnd looks up this object's Collider2D to pass to the ball.
        End = Make("LevelEndCollider", Level.transform).AddComponent<LevelEnd>();
        End.gameObject.AddComponent<Collider2D>();
        Make("popSound").AddComponent<AudioSource>();

        GameObject manager = Make("GameManager");
        GameMenus menus = manager.AddComponent<GameMenus>();
        // GameMenus and LevelEndTimer share one object because LevelEndTimer finds GameMenus with
        // GetComponent on its own object when the countdown ends.
        LevelEndTimer timer = manager.AddComponent<LevelEndTimer>();
        // Running skips disabled behaviours, so the countdown's Update does not run until
        // something enables it.
        timer.enabled = false;
        timer.timerText = Label("LevelEndTimer", null);
        // Until the panel is shown, all three star children are activeSelf and hidden only through
        // the inactive panel. Counting activeSelf therefore gives the earned stars only after
        // ShowLevelCompleted has run.
        menus.levelCompletePanel = LevelComplete = Make("LevelComplete", null, false);
        menus.stars = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            menus.stars[i] = Make("star" + (i + 1), LevelComplete.transform);
            GameObject flash = Make("Flash", menus.stars[i].transform);
            flash.AddComponent<Image>();
            // Each StarFrame's starFrame points at its own Flash object, the one that carries the
            // Image.
            flash.AddComponent<StarFrame>().starFrame = flash;
        }
    }

    // What physics does when a ball meets the level's end: both get OnTriggerEnter2D.
    public static void ReachEnd(GameObject ball)
    {
        // The ball receives the end's collider first, then the end receives the ball's.
        // SendMessage reaches every component on each object that has OnTriggerEnter2D, so
        // BallLogic and LevelEnd both see the contact, in that order.
        ball.SendMessage("OnTriggerEnter2D", End.GetComponent<Collider2D>());
        End.gameObject.SendMessage("OnTriggerEnter2D", ball.GetComponent<Collider2D>());
    }
}
