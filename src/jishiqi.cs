/*
 * Times a visitor trial session and keeps the elapsed count and a date snapshot in PlayerPrefs.
 * ykdl turns the trial on and loads scene 1. While yktyBool is set, Update adds scaled frame time
 * to floatTime1 and rewrites the stored count and date parts every frame. It shows a half-hour
 * notice and at 3600 seconds runs youketiyan, which shows the exit panel and freezes time. Awake
 * restores the count and date fields from storage, and ShiMing turns the trial off and returns to
 * scene 0.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class jishiqi : MonoBehaviour
{
    //开始游戏1游戏2
    //弹出提示面板
    //是否游客模式
    public bool yktyBool;
    //开始游览提示面板物体
    public GameObject gop1;
    //开始游戏提示面板物体
    public GameObject gop2;
    //弹出半小时提示
    public GameObject gop3;
    //四时退出提示
    public GameObject gop4;
   // 时间浮点数
   //用来记录数据
    public float floatTime1;
    //时间系统变量
   //年月日时分秒
    private int year;
    private int month;
    private int day;
    private int hour;
    private int minute;
    private int second;
    public GameObject timeCanvas;

    /// <summary>
    /// The object persists across scene loads, so ykdl and ShiMing keep their panel references
    /// after LoadScene.
    /// </summary>
    void Awake()
    {
        //调试输出信息
        Debug.Log(year);
        Debug.Log(month);
        Debug.Log(day);
        Debug.Log(hour);
        Debug.Log(minute);
        Debug.Log(second);
        Debug.Log(floatTime1);
        //物体过场切换
        DontDestroyOnLoad(transform.gameObject);
        //时间浮点数等于player上的lstimes
        //如果不为0则间隔按时间机加浮点数时间lstimes
        if (PlayerPrefs.GetFloat("lstimes") != 0)
        {
            // Runs only for a nonzero stored count, so a saved 0 leaves the Inspector value of
            // floatTime1 in place.
            floatTime1 =PlayerPrefs.GetFloat("lstimes",floatTime1);
            //调试输出信息
            Debug.Log(year);
            Debug.Log(month);
            Debug.Log(day);
            Debug.Log(hour);
            Debug.Log(minute);
            Debug.Log(second);
            Debug.Log(floatTime1);
        }
        
        //设置时间
        //ls时间不等于零就调用
        //如果不为0则间隔按时间机加浮点数时间
        if (PlayerPrefs.GetInt("lsyear") != 0 || PlayerPrefs.GetInt("lsmonth") != 0 || PlayerPrefs.GetInt("lsday") != 0 || PlayerPrefs.GetInt("lshour") != 0 || PlayerPrefs.GetInt("lsminute") != 0 || PlayerPrefs.GetInt("lssecond") != 0)
        {//存储时间的方法
            // The date fields are restored if any stored part is nonzero. Here they are only
            // logged, and the first trial frame overwrites them.
            cunchushijian();
            //调试输出信息
            Debug.Log(year);
            Debug.Log(month);
            Debug.Log(day);
            Debug.Log(hour);
            Debug.Log(minute);
            Debug.Log(second);
            Debug.Log(floatTime1);
        }
        
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        //开始调用计算时间
        if (yktyBool == true)
        {
            // Every trial frame stores the current date parts and the count, so the stored values
            // trail real time by at most one frame.
            timeCanvas.SetActive(false);
            year = System.DateTime.Now.Year;//获取当前年
            month = System.DateTime.Now.Month;//获取当前月
            day = System.DateTime.Now.Day;//获取当前天
            hour = System.DateTime.Now.Hour; //获取当前小时
            minute = System.DateTime.Now.Minute;//分
            second = System.DateTime.Now.Second;//秒
            floatTime1 += Time.deltaTime;//floatTime1间隔游戏时间用来记录
            PlayerPrefs.SetFloat("lstimes",floatTime1);//存储上次间隔的时间
            PlayerPrefs.SetInt("lsyear", year);//存储年月日时分秒
            PlayerPrefs.SetInt("lsmonth", month);
            PlayerPrefs.SetInt("lsday", day);
            PlayerPrefs.SetInt("lshour", hour);
            PlayerPrefs.SetInt("lsminute", minute);
            PlayerPrefs.SetInt("lssecond", second);
            //如果游戏时长大于等于半小时
            //弹出提示面板
            if (floatTime1 >= 1800 && floatTime1 <= 1800.1f)
            {
                // The 0.1-second window lets the notice open on frames just past 1800. Once it is
                // closed it does not reopen, because later frames are past 1800.1.
                gop3.SetActive(true);
            }
            //如果游戏时长大于等一小时第三方提示面板弹出并且游戏退出
            if (floatTime1 >=3600)
            {
                // Clearing yktyBool right after makes this run once. The count stays at or above
                // 3600 and is not reset here.
                youketiyan();
                //退出游戏
                yktyBool = false;
            }
        }
    }

    //游客模式
    //2游戏登录都开启
    //游戏时间归零
    public void ykdl()//用来调用游客登录的开启
    {
        yktyBool = true;//时间
        // The flag is set before the load, so counting continues on the frames of the new scene.
        SceneManager.LoadScene(1);//场景开始
        gop2.SetActive(true);
    }
    public void tishil()//用来调用游客退出的方法
    {
        //退出游戏
        Application.Quit();
    }
    public void tishi2()//用来关闭开始游戏提示说明面板
    {
        gop2.SetActive(false);
    }
    public void tishil3()//用来关闭将要退出提示面板
    {
        gop3.SetActive(false);
    }
    public void TuiChu()//用来触发退出游戏方法
    {
        //退出游戏
        Application.Quit();
    }
    //循环游戏
    public void ShiMing()//用来调用循环开始
    {
        // floatTime1 is kept, so a later trial resumes from the current count rather than from 0.
        yktyBool = false;//游览模式关闭
        SceneManager.LoadScene(0);//场景开始
        gop1.SetActive(false);//所有提示面前关闭
        gop2.SetActive(false);
        gop3.SetActive(false);
        gop4.SetActive(false);
    }
    //浏览时间
    public void youketiyan()//游客时间
    {
        Debug.Log("退出游戏");
        //调用存储当前时间保存上次设置时间
        PlayerPrefs.SetString("lsSetTime", System.DateTime.Now.ToShortTimeString());
        //打印输出时间
        Debug.Log(System.DateTime.Now.ToShortTimeString());
        //弹出面板
        gop4.SetActive(true);
        //如果当前日期与上次记录的日期不同则重新判断时间
        if (System.DateTime.Now.Day != PlayerPrefs.GetInt("lsday"))
        {
           // GetDateTime runs only when today's day of the month differs from the stored lsday.
           GetDateTime();
        }
        //游戏暂停
        Time.timeScale = 0f;
    }
    //实时刷新
    public void shijianqingling()//用来刷新时间
    {
        //时间大于等于0
        if (System.DateTime.Now.Hour >= 0)
        {
            // Hour, Minute and Second are never negative, so these tests pass every time and the
            // method zeros floatTime1. The stored lstimes value changes only on the next trial
            // frame.
            if (System.DateTime.Now.Minute >= 0)
            {
                if (System.DateTime.Now.Second >= 0)
                {
                    //刷新时间小间隔为零重新计算
                    floatTime1 = 0; 
                    //调试输出信息
                    Debug.Log(year);
                    Debug.Log(month);
                    Debug.Log(day);
                    Debug.Log(hour);
                    Debug.Log(minute);
                    Debug.Log(second);
                    Debug.Log(floatTime1);
                }
            }
        }
    }
    //存储时间
    public void cunchushijian()
    {
        //调用存储时间
        year = PlayerPrefs.GetInt("lsyear");
        // Missing keys read as 0, so a partial store yields zero fields.
        month = PlayerPrefs.GetInt("lsmonth");
        day = PlayerPrefs.GetInt("lsday");
        hour = PlayerPrefs.GetInt("lshour");
        minute = PlayerPrefs.GetInt("lsminute");
        second = PlayerPrefs.GetInt("lssecond");
        //调试输出信息
        Debug.Log("11"+year);
        Debug.Log(month);
        Debug.Log(day);
        Debug.Log(hour);
        Debug.Log(minute);
        Debug.Log(second);
    }

    /// <summary>
    /// DateTime.Parse on the time-only lsSetTime gives today's date at that time, and it throws if
    /// the key is empty or unparsable. When called from youketiyan just after lsSetTime is written,
    /// the gap is under a minute, t.Days is 0, and the branch is taken.
    /// </summary>
    public void GetDateTime()//判断时间固定
    {
        //当前时间now
        DateTime now = System.DateTime.Now;//记录当前系统时间
        //以前时间old
        DateTime old = DateTime.Parse(PlayerPrefs.GetString("lsSetTime"));//使用上一次记录的系统时间
        //做差时间T
        TimeSpan t = now-old;//计算历史时间与今天时间的差值
        //做差后小于15的日子
        if (t.Days<15)
        {
            //调试输出信息
            Debug.Log("Days: "+t.Days);
            //关闭提示游览面板
            gop2.SetActive(false);
            // gop1 replaces gop2 and time is frozen; no method in this class sets Time.timeScale
            // back above 0.
            gop1.SetActive(true);
            //全局时间为0
            Time.timeScale = 0f;
        }
    }

}
