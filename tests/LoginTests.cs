/*
 * Tests for launch routing, the real-name check, the remote play-time record and minor play
 * limits. The static constructor runs once before any test. It picks a free loopback port, points
 * the PLAYER_DATA_SERVER and IDCARD_API_URL environment variables at it and starts RecordServer
 * there. Launch mimics a restart that keeps PlayerPrefs. Results depend on the real clock, so
 * expected values branch on Curfew and on TimerManager's IsHoliday.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LoginTests
{
    /// <summary>
    /// Adult is saved as UnderAge 1 and Minor as UnderAge 2. Player and Record key separate records
    /// on the server.
    /// </summary>
    const string Adult = "110105199003071239", Minor = "110105201506011238", Player = "110105201506011246", Record = "110105201506011254";

    static LoginTests()
    {
        int port = FreePort();
        Environment.SetEnvironmentVariable("PLAYER_DATA_SERVER", "http://127.0.0.1:" + port);
        Environment.SetEnvironmentVariable("IDCARD_API_URL", "http://127.0.0.1:" + port + "/nidCard");
        RecordServer.Start(port);
    }

    static int FreePort()
    {
        // Port 0 lets the OS pick a free port. The listener is stopped so RecordServer can bind
        // that port.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    public LoginTests()
    {
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        Scenes.Register();
    }

    /// <summary>
    /// Hours 22 to 23 and 0 to 7 count, so 23:00 and 07:59 are in the curfew and 08:00 is not.
    /// </summary>
    static bool Curfew => DateTime.Now.Hour >= 22 || DateTime.Now.Hour < 8;

    static string Scene => SceneManager.GetActiveScene().name;

    static void Launch()
    {
        Engine.Reset();
        GameTests.Load(0);
        // 3.1 s moves past the opening notice.
        Engine.Run(3.1f);
    }

    [Fact]
    public void Launch_SavedStatusDecidesWhatFollowsTheNotice()
    {
        Launch();
        // With no saved status the form appears only after the notice, and the scene stays Login.
        Assert.False(Scenes.Form.JKGG.activeSelf);
        Engine.Run(4);
        Assert.True(Scenes.Form.gameObject.activeSelf);
        Assert.Equal("Login", Scene);

        // UnderAge 1 skips the form and reaches Home after another 3.1 s.
        PlayerPrefs.SetInt("UnderAge", 1);
        Launch();
        Assert.False(Scenes.Form.gameObject.activeSelf);
        Assert.Equal("Login", Scene);
        Engine.Run(3.1f);
        Assert.Equal("Home", Scene);

        PlayerPrefs.SetInt("UnderAge", 2);
        PlayerPrefs.SetString("PlayerIdCard", Minor);
        Launch();
        // UnderAge 2 with a saved ID shows the remaining minutes, 180 on holidays and 90
        // otherwise. After 6.1 s it goes to Home, or stays on Login during curfew.
        Assert.True(Scenes.Form.TimeTip.activeSelf);
        Assert.Equal("剩余时间：" + (TimerManager.Instance.IsHoliday() ? 180 : 90) + "分钟", Scenes.Form.TipLabel.text);
        Engine.Run(6.1f);
        Assert.Equal(Curfew ? "Login" : "Home", Scene);
    }

    [Fact]
    public void RealNameCheck_RejectsBadInput_SavesTheAge()
    {
        Launch();
        IDVerificantion form = Scenes.Form;
        // Both an empty name and a 17-character ID must fail with the same format error.
        foreach ((string name, string id) in new[] { ("", Adult), ("张三", Adult.Substring(0, 17)) })
        {
            form.nameInput.text = name;
            form.idInput.text = id;
            form.confirmOnClick();
            Engine.Run(0.02f);
            Assert.True(form.errorTxt.gameObject.activeSelf);
            Assert.Equal("请输入正确的身份信息", form.errorTxt.text);
        }
        form.nameInput.text = "张三";
        // An 18-character ID that differs from Adult only in its last character passes the format
        // check but gets a second error message.
        form.idInput.text = Adult.Substring(0, 17) + "0";
        form.confirmOnClick();
        Engine.Run(0.02f);
        Assert.Equal("您的身份信息有误，请重新输入", form.errorTxt.text);

        form.idInput.text = Adult;
        form.confirmOnClick();
        Engine.Run(0.02f);
        Assert.Equal(1, PlayerPrefs.GetInt("UnderAge"));
        Engine.Run(3.1f);
        Assert.Equal("Home", Scene);

        PlayerPrefs.DeleteAll();
        Launch();
        Scenes.Form.nameInput.text = "李四";
        Scenes.Form.idInput.text = Minor;
        Scenes.Form.confirmOnClick();
        Engine.Run(0.02f);
        Assert.Equal(2, PlayerPrefs.GetInt("UnderAge"));
        Assert.True(Scenes.Form.TimeTip.activeSelf);
        Assert.Equal("剩余时间：" + (TimerManager.Instance.IsHoliday() ? 180 : 90) + "分钟", Scenes.Form.TipLabel.text);
    }

    [Fact]
    public void Record_IsWrittenAndReadBack()
    {
        bool called = false;
        // Writing then reading the same ID must invoke the callback and store the server's date
        // and play time in PlayerPrefs. An ID with no record still invokes the callback.
        HttpPlayerID.WriteDate(Record, "2026-12-13", 75.5f);
        HttpPlayerID.ReadDate(Record, () => called = true);
        Assert.True(called);
        Assert.Equal("2026-12-13", PlayerPrefs.GetString("LastDateTime"));
        Assert.Equal(75.5f, PlayerPrefs.GetFloat("PlayTime"));

        called = false;
        HttpPlayerID.ReadDate(Adult, () => called = true);
        Assert.True(called);

        FieldInfo readUrl = typeof(HttpPlayerID).GetField("readUrl", BindingFlags.NonPublic | BindingFlags.Static);
        object url = readUrl.GetValue(null);
        // Pointing the private readUrl at a port with nothing listening makes the read fail, so
        // the callback must not run. The finally block restores the URL for other tests.
        readUrl.SetValue(null, "http://127.0.0.1:" + FreePort() + "/verified/output.php");
        called = false;
        try
        {
            HttpPlayerID.ReadDate(Record, () => called = true);
        }
        finally
        {
            readUrl.SetValue(null, url);
        }
        Assert.False(called);
    }

    [Fact]
    public void MinorPlay_RemindsThenStopsAtTheLimitOrAtCurfew()
    {
        PlayerPrefs.SetInt("UnderAge", 2);
        PlayerPrefs.SetString("PlayerIdCard", Player);
        Launch();
        TimerManager timer = TimerManager.Instance;
        if (Curfew)
        {
            Assert.True(timer.CurfewBoard.activeSelf);
            Assert.Equal(0, Time.timeScale);
            return;
        }
        bool holiday = timer.IsHoliday();
        Engine.Run(6.1f);
        Assert.Equal("Home", Scene);
        Assert.True(timer.wcnTiShi.activeSelf);
        Engine.Run(1800, 1);
        Assert.True(timer.TimeTip.activeSelf);
        // After 1800 s the tip shows the limit minus 30 minutes: 150 on holidays, 60 otherwise.
        Assert.Equal("剩余时间：" + (holiday ? 150 : 60) + "分钟", timer.TipLabel.text);
        timer.HideTimeTip();
        Assert.False(timer.TimeTip.activeSelf);
        timer.xcnBtn();
        // This runs one second past the limit. For example, with no holiday it runs 90·60 − 1800 +
        // 1 = 3601 s more, reaching 5401 s in total.
        Engine.Run((holiday ? 180 : 90) * 60 - 1800 + 1, 1);
        Assert.True(timer.wcnTiShi == null);
        Assert.True(timer.OverTimeBoard.activeSelf);
        Assert.Equal(0, Time.timeScale);

        // A restart reads the total back from the server and pauses at once.
        PlayerPrefs.SetFloat("PlayTime", 0);
        Launch();
        Assert.True(PlayerPrefs.GetFloat("PlayTime") >= (holiday ? 180 : 90) * 60);
        Assert.True(TimerManager.Instance.OverTimeBoard.activeSelf);
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void MandatoryOffline_EndsTheRun()
    {
        GameTests.Load(0);
        TimerManager.Instance.MandatoryOffline();
        Assert.True(Engine.HasQuit);
    }
}
