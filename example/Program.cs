// The start: the host's part on the engine stand-in. It builds the scenes, runs the frames, taps and drags,
// and prints what the screens show; the game's code decides the rest.
//   dotnet run --project example -- NAME IDNUMBER
//   dotnet run --project example -- --guest
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static void Main(string[] args)
    {
        // Scenes must be registered before the first LoadScene, because LoadScene(0) resolves
        // index 0 through the table AddScene fills. LoadScene only marks the scene as pending, and
        // the first frame that Run steps builds it.
        Scenes.Register();
        SceneManager.LoadScene(0);
        // Run(3.1f) steps round(3.1 / 0.02) = 155 frames of 0.02 s, and the first of them builds
        // the Login scene.
        Engine.Run(3.1f);
        Console.WriteLine("Health notice closed");
        // FirstOrDefault gives null when there are no arguments, so an empty command line takes
        // the player path.
        if (args.FirstOrDefault() == "--guest")
            Guest();
        else
            Player(args);
    }

    static void Player(string[] args)
    {
        IDVerificantion form = Scenes.Form;
        // The fields are filled and confirmed only while the form is still active; if it is
        // already hidden, the run goes straight on to the tip and Home checks.
        if (form.gameObject.activeSelf)
        {
            // ElementAtOrDefault gives null past the end of args, and ?? turns a missing name or
            // ID number into an empty field.
            form.nameInput.text = args.ElementAtOrDefault(0) ?? "";
            form.idInput.text = args.ElementAtOrDefault(1) ?? "";
            form.confirmOnClick();
            // One frame lets anything the confirm queued, such as a scene load, an Invoke or a
            // coroutine step, run before the form is checked again.
            Engine.Run(0.02f);
            if (form.gameObject.activeSelf)
            {
                Console.WriteLine("Real-name form: " + form.errorTxt.text);
                return;
            }
        }
        if (form.TimeTip.activeSelf) Console.WriteLine(form.Tishiq.text + " " + form.TipLabel.text);
        // 6.1 s more is 305 frames. The buttons are read and a level is played only if Home is
        // then the active scene.
        Engine.Run(6.1f);
        if (SceneManager.GetActiveScene().name == "Home")
        {
            Buttons();
            Scenes.Privacy.YinSi();
            PlayLevel();
            // Home is loaded again, and one frame builds it, so that Buttons reads freshly built
            // buttons after the level has written its stars and unlock to PlayerPrefs.
            SceneManager.LoadScene(1);
            Engine.Run(0.02f);
            Buttons();
        }
        // GetInt gives 0 for a missing key, so the timed loop runs only when UnderAge was saved as
        // 2.
        if (PlayerPrefs.GetInt("UnderAge") != 2) return;
        TimerManager timer = TimerManager.Instance;
        // Each pass is one frame with a 1 s step, so deltaTime is a whole second times timeScale,
        // with about 50 FixedUpdate passes at the 0.02 s fixed step. The loop ends only when
        // Time.timeScale is 0 or below.
        while (Time.timeScale > 0)
        {
            Engine.Run(1, 1);
            if (timer.TimeTip.activeSelf)
            {
                Console.WriteLine("Reminder: " + timer.TipLabel.text);
                timer.HideTimeTip();
            }
        }
        Console.WriteLine(timer.CurfewBoard.activeSelf ? "Curfew board: play paused" : "Over-time board: play paused");
    }

    static void Buttons()
    {
        foreach (string level in new[] { "0", "1", "2" })
        {
            Transform button = GameObject.Find(level).transform;
            // A star counts as white only when its Image's red channel is exactly 1. Scenes.Star
            // starts it at 0.5, so red channels of 1, 1 and 0.5 count as 2.
            int white = new[] { "star1", "star2", "star3" }.Count(s => button.Find(s).GetComponent<Image>().color.r == 1);
            Console.WriteLine("Level " + level + ": " + (button.GetComponent<Button>().interactable ? "open, " + white + " white stars" : "locked"));
        }
    }

    static void PlayLevel()
    {
        Console.WriteLine("Tap level 0");
        SceneManager.LoadScene("0");
        Engine.Run(0.02f);
        // The press and the drag are a quarter turn apart around the origin; the angle the wheel
        // reaches is up to LevelRotate.
        Scenes.Level.OnPointerDown(new PointerEventData { position = new Vector2(0, 100) });
        Scenes.Level.RotateWheel(new PointerEventData { position = new Vector2(100, 0) });
        Engine.Run(1);
        // FloorToInt rounds toward minus infinity, so a rotation of -89.6 prints as -90.
        Console.WriteLine("Wheel turned to " + Mathf.FloorToInt(Scenes.Level.steeringWheel.GetComponent<Rigidbody2D>().rotation) + " degrees");
        // Four of the five balls that Register builds by default are sent to the end, 0.5 s apart.
        for (int i = 0; i < 4; i++)
        {
            Scenes.ReachEnd(GameObject.Find("Ball" + i));
            Engine.Run(0.5f);
            Console.WriteLine("Ball in: score " + Vars.levelScore + ", countdown " + GameObject.Find("LevelEndTimer").GetComponent<Text>().text);
        }
        // 5 s matches LevelEndTimer's default countdown. If each ball adds 100 to levelScore,
        // GameMenus' integer formula gives 3 * 400 / (100 * 5) = 2 stars.
        Engine.Run(5);
        // Stars are counted by activeSelf, which ShowLevelCompleted sets true only for star
        // indexes below the earned count.
        int stars = new[] { "star1", "star2", "star3" }.Count(s => Scenes.LevelComplete.transform.Find(s).gameObject.activeSelf);
        Console.WriteLine("Level complete: score " + Vars.levelScore + ", " + stars + " stars");
    }

    static void Guest()
    {
        jishiqi guest = Scenes.Guest;
        guest.ykdl();
        Engine.Run(0.02f);
        if (guest.gop2.activeSelf) Console.WriteLine("Guest trial: start tip");
        guest.tishi2();
        // Each pass runs one 1 s frame. The loop stops when gop4 shows or the time scale drops to
        // 0.
        while (!guest.gop4.activeSelf && Time.timeScale > 0)
        {
            Engine.Run(1, 1);
            if (guest.gop3.activeSelf)
            {
                // The cast drops the fraction of floatTime1, so 1800.7 prints as 1800.
                Console.WriteLine("Half-hour tip at " + (int)guest.floatTime1 + " s");
                guest.tishil3();
            }
        }
        Console.WriteLine(guest.gop4.activeSelf ? "Trial over at " + (int)guest.floatTime1 + " s: quit prompt, play paused" : "Play paused");
        guest.TuiChu();
    }
}
