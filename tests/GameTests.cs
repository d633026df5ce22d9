using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The engine stand-in's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// xUnit builds a new instance for every test, so this clears the static engine state and saved
    /// prefs that the previous test left behind.
    /// </summary>
    public GameTests()
    {
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        Scenes.Register();
    }

    /// <summary>
    /// Internal so that LoginTests can reuse the same load-plus-one-frame step.
    /// </summary>
    internal static void Load(int buildIndex)
    {
        SceneManager.LoadScene(buildIndex);
        Engine.Run(0.02f);
    }

    [Fact]
    public void GuestTrial_EndsAfterAnHour_AlsoAfterARestart()
    {
        Load(0);
        // ykdl plus one frame must reach Home with gop2 shown. The trial time is measured from
        // this point.
        Scenes.Guest.ykdl();
        Engine.Run(0.02f);
        Assert.Equal("Home", SceneManager.GetActiveScene().name);
        Assert.True(Scenes.Guest.gop2.activeSelf);
        // After 1800 s only the half-hour marker gop3 is up. A further 1800 s, 3600 s in total,
        // brings up gop4 and sets the time scale to 0.
        Engine.Run(1800, 1);
        Assert.True(Scenes.Guest.gop3.activeSelf);
        Assert.False(Scenes.Guest.gop4.activeSelf);
        Engine.Run(1800, 1);
        Assert.True(Scenes.Guest.gop4.activeSelf);
        Assert.Equal(0, Time.timeScale);

        // Resetting the engine without PlayerPrefs.DeleteAll acts as a restart with saved data
        // kept, so the used-up trial must block play again at once.
        Engine.Reset();
        Load(0);
        Scenes.Guest.ykdl();
        Engine.Run(0.02f);
        Assert.True(Scenes.Guest.gop4.activeSelf);
        Assert.Equal(0, Time.timeScale);
        Scenes.Guest.ShiMing();
        Engine.Run(0.02f);
        Assert.Equal("Login", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void LevelSelect_OpensUnlockedLevels_AndWhitensEarnedStars()
    {
        // levelUnlock 1 should open buttons 0 and 1 and keep 2 locked. level0Stars 2 should turn
        // star1 and star2 white (red channel 1) and leave star3 darker.
        PlayerPrefs.SetInt("levelUnlock", 1);
        PlayerPrefs.SetInt("level0Stars", 2);
        Load(1);
        Assert.True(GameObject.Find("0").GetComponent<Button>().interactable);
        Assert.True(GameObject.Find("1").GetComponent<Button>().interactable);
        Assert.False(GameObject.Find("1").transform.Find("Lock").gameObject.activeSelf);
        Assert.False(GameObject.Find("2").GetComponent<Button>().interactable);
        Assert.True(GameObject.Find("2").transform.Find("Lock").gameObject.activeSelf);
        Transform level0 = GameObject.Find("0").transform;
        Assert.Equal(1, level0.Find("star1").GetComponent<Image>().color.r);
        Assert.Equal(1, level0.Find("star2").GetComponent<Image>().color.r);
        Assert.NotEqual(1, level0.Find("star3").GetComponent<Image>().color.r);
    }

    [Fact]
    public void Animations_PlayButtonPulses_StarFlashEnds()
    {
        Load(1);
        // 150 frames of 0.02 s sample 3 s of the play button's pulse. Scale should stay between
        // about 1.0 and 1.1.
        float min = 2, max = 0;
        bool back = false;
        for (int i = 0; i < 150; i++)
        {
            Engine.Run(0.02f);
            float scale = Scenes.PlayButton.transform.localScale.x;
            min = Math.Min(min, scale);
            max = Math.Max(max, scale);
            // back becomes true only once the scale has peaked near 1.1 and then dropped back to
            // about 1.0, which proves the pulse reverses and does not just grow.
            back |= max >= 1.099f && scale <= 1.001f;
        }
        Assert.InRange(min, 0.997f, 1.003f);
        Assert.InRange(max, 1.099f, 1.103f);
        Assert.True(back);

        Load(2);
        Scenes.LevelComplete.SetActive(true);
        GameObject flash = Scenes.LevelComplete.transform.Find("star1").Find("Flash").gameObject;
        // The comparisons use the engine's equality, under which a destroyed object equals null.
        // The flash must survive 0.5 s and be gone by 2 s.
        Engine.Run(0.5f);
        Assert.True(flash != null);
        Engine.Run(1.5f);
        Assert.True(flash == null);
    }

    [Fact]
    public void Sound_SecondObjectIsRemoved()
    {
        Load(0);
        UnityEngine.Object first = UnityEngine.Object.FindObjectsOfType(typeof(Sound))[0];
        Load(1);
        // The Sound from scene 0 must survive loading scene 1, and the copy scene 1 brings must be
        // removed, leaving exactly that first object.
        Assert.Equal(new[] { first }, UnityEngine.Object.FindObjectsOfType(typeof(Sound)));
    }

    [Fact]
    public void Privacy_CallsAndroidYinSi()
    {
        Load(1);
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            Scenes.Privacy.YinSi();
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.Contains("YinSi", output.ToString());
    }

    [Fact]
    public void Wheel_TurnsTowardTheDrag()
    {
        Load(2);
        // Pressing straight above the wheel and dragging to its right is a 90° clockwise turn. In
        // 2D that is a rotation of -90, which the wheel should approach within 0.1 s and settle at
        // after 2 s more.
        Scenes.Level.OnPointerDown(new UnityEngine.EventSystems.PointerEventData { position = new Vector2(0, 100) });
        Scenes.Level.RotateWheel(new UnityEngine.EventSystems.PointerEventData { position = new Vector2(100, 0) });
        Rigidbody2D wheel = Scenes.Level.steeringWheel.GetComponent<Rigidbody2D>();
        Engine.Run(0.1f);
        Assert.InRange(wheel.rotation, -90, -10);
        Engine.Run(2);
        Assert.InRange(wheel.rotation, -91, -89);
    }

    [Fact]
    public void Ball_AtTheEnd_ScoresAndIsRemoved()
    {
        Load(2);
        GameObject ball = GameObject.Find("Ball0");
        GameObject score = ball.transform.Find("Score").gameObject;
        // Tilting the Score child by 30° checks that reaching the end detaches it, shows it and
        // resets its z angle to 0.
        score.transform.rotation = Quaternion.Euler(0, 0, 30);
        Scenes.ReachEnd(ball);
        Assert.Equal(100, Vars.levelScore);
        Assert.True(score.activeSelf);
        Assert.Null(score.transform.parent);
        Assert.Equal(0, score.transform.eulerAngles.z);
        Assert.True(GameObject.Find("popSound").GetComponent<AudioSource>().isPlaying);
        // After one frame the ball is destroyed, while the detached score stays.
        Engine.Run(0.02f);
        Assert.True(ball == null);
        Assert.True(score != null);
    }

    [Fact]
    public void LevelEnd_AllBallsOrCountdown_ShowsAndSavesStars()
    {
        // The argument 3 gives the level three balls, Ball0 to Ball2.
        Scenes.Register(3);
        Load(2);
        foreach (string name in new[] { "Ball0", "Ball1", "Ball2" })
        {
            Scenes.ReachEnd(GameObject.Find(name));
            Engine.Run(0.02f);
        }
        // With every ball home, no countdown starts. The complete panel appears after 0.5 s with
        // all three stars, saving 3 stars and levelUnlock 1.
        Assert.Null(GameObject.Find("LevelEndTimer"));
        Assert.False(Scenes.LevelComplete.activeSelf);
        Engine.Run(0.5f);
        Assert.True(Scenes.LevelComplete.activeSelf);
        Assert.All(new[] { "star1", "star2", "star3" }, s => Assert.True(Scenes.LevelComplete.transform.Find(s).gameObject.activeSelf));
        Assert.Equal(3, PlayerPrefs.GetInt("level0Stars"));
        Assert.Equal(1, PlayerPrefs.GetInt("levelUnlock"));

        Load(2);
        Scenes.ReachEnd(GameObject.Find("Ball0"));
        Engine.Run(0.02f);
        // With one ball home a 5 s countdown starts. At 4.9 s the panel is still hidden; by 5.1 s
        // it shows one star.
        Assert.Equal("5", GameObject.Find("LevelEndTimer").GetComponent<Text>().text);
        Engine.Run(4.9f);
        Assert.False(Scenes.LevelComplete.activeSelf);
        Engine.Run(0.2f);
        Assert.True(Scenes.LevelComplete.activeSelf);
        Assert.Null(GameObject.Find("LevelEndTimer"));
        Assert.True(Scenes.LevelComplete.transform.Find("star1").gameObject.activeSelf);
        Assert.False(Scenes.LevelComplete.transform.Find("star2").gameObject.activeSelf);
        // The worse second run must not lower the 3 stars already saved.
        Assert.Equal(3, PlayerPrefs.GetInt("level0Stars"));
    }
}
