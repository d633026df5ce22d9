/*
 * Enforces daily play-time limits for accounts flagged as minors, through one instance that
 * survives scene loads. Init reads the account flag and the stored total from PlayerPrefs, checks
 * the curfew, decides whether today is a new day or a listed holiday, and may pause at once.
 * Update then adds scaled frame time to PlayTime and saves it every frame. It uploads the total
 * every 60 seconds and whenever a limit or the curfew is hit, and shows half-hourly remaining-time
 * tips. Counting begins only once isLoadComplete is set and Init has marked the account as a
 * minor; pausing sets isPause and Time.timeScale to 0, which ends Update's work.
 */
using System;
using UnityEngine;
using Newtonsoft.Json;
using UnityEngine.UI;
using System.Text;
/// <summary>
/// 计时器
/// </summary>
public class TimerManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance's Awake; any later copy destroys its own GameObject, so Instance
    /// keeps pointing at the one that persists.
    /// </summary>
    public static TimerManager Instance;

    public GameObject OverTimeBoard;  //超时未下线提示面板
    public GameObject CurfewBoard;  //超时未下线提示面板
    public GameObject TimeTip; //游戏过程中剩余时间提示面板

    public Text TipLabel; //游戏过程中剩余时间提示文本

    [SerializeField]
    private float PlayTime;
    [SerializeField]
    private bool isUnderAge;
    [SerializeField]
    private bool isPause;
    [SerializeField]
    private bool isHoliday;
    [SerializeField]
    private int TimeTipCount = -1;

    [SerializeField]
    private string lastDateTime = "";
    [SerializeField]
    private string nowDateTime = "";
    [SerializeField]
    private bool isNewDay = true;

    /// <summary>
    /// Update does nothing until other code sets this to true.
    /// </summary>
    public bool isLoadComplete = false;


    [SerializeField]
    private float WaitSentTime;

    public Text Tishi;
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(this);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    //每帧 PlayTime+ Time.deltaTime ,一秒存储一次数据
    //检测游戏时间是否超出（节假日 180 非节假日 90）分钟
    //检测是否已过当日22:00 
    //检测成年人账号类型
    private void Update()
    {
        if (!isLoadComplete)
        {
            return;
        }
        // Adults and paused sessions stop here. Once a limit or the curfew sets isPause, nothing
        // below runs again.
        if (!isUnderAge || isPause)
        {
            return;
        }

        // After xcnBtn destroys wcnTiShi, Unity's overloaded null check is true, so this stops
        // touching it.
        if (wcnTiShi != null)
        {
            wcnTiShi.SetActive(true);
        }
        // The curfew result is ignored here, so the rest of this frame still runs; the pause it
        // sets stops the following frames.
        IsCurfew();

        //累加游戏时间
        PlayTime += Time.deltaTime;

        WaitSentTime += Time.deltaTime;

        // Uploads once per 60 accumulated seconds. For example, frames summing to 60.02 reset the
        // counter to 0 and drop the 0.02.
        if (WaitSentTime >= 60)
        {
            WaitSentTime = 0;
            WaitSend();
        }
        //保存游戏时间
        PlayerPrefs.SetFloat("PlayTime", PlayTime);
        // isHoliday is set only by Init, so the limit stays fixed for the session. Reaching it
        // uploads, pauses and returns before ShowTimeTip.
        if (isHoliday)
        {
            //>=3小时 超时
            if (PlayTime >= (3 * 3600))
            {
                //显示超时弹窗
                OverTimeBoard.SetActive(true);
                //发送上传最后游戏时间请求
                WaitSend();
                //超时以后暂停游戏 
                isPause = true;
                Time.timeScale = 0;
                return;
            }
        }
        else
        {
            //>=1.5小时   超时
            if (PlayTime >= (90 * 60))
            {
                //显示超时弹窗
                OverTimeBoard.SetActive(true);
                //发送上传最后游戏时间请求
                WaitSend();
                //超时以后暂停游戏 
                isPause = true;
                Time.timeScale = 0;
                return;
            }
        }



        //检测是否需要弹出游戏时间剩余 结束前半小时-剩余半小时-剩余10分钟
        //弹出时只出一次
        ShowTimeTip();
    }


    /// <summary>
    /// 从服务器拿到账号信息之后 才可以开始计时
    /// </summary>
    public void Init()
    {
        //判断处理未成年
        isUnderAge = IsUnderAge();

        // For adults isUnderAge stays false, so Update keeps returning early and no timer state is
        // loaded.
        if (!isUnderAge)
        {
            return;
        }

        // Today's stored total is loaded first, so the curfew upload below keeps it.
        PlayTime = PlayerPrefs.GetString("LastDateTime", "") == DateTime.Now.ToShortDateString() ? PlayerPrefs.GetFloat("PlayTime", 0) : 0;
        //判断是否过了22:00 
        if (IsCurfew())
        {
            // During curfew the day check and holiday lookup are skipped; IsCurfew has already
            // shown its board, uploaded and paused.
            return;
        }
        //准备计时
        //1.检测是否新的一天
        lastDateTime = PlayerPrefs.GetString("LastDateTime", "") ;
        nowDateTime = DateTime.Now.ToShortDateString(); 
        // A missing date (empty string) or any different stored date counts as a new day. For
        // example, a date stored yesterday compared with today gives true.
        if (lastDateTime == "")
        {
            isNewDay = true;
        }
        else if (lastDateTime != nowDateTime)
        {
            isNewDay = true;
        }
        else
        {
            isNewDay = false;
        }

        //先登录防止断电登录不上
        PlayerPrefs.SetString("LastDateTime", nowDateTime);
        //2.如果是新的一天
        if (isNewDay)
        {
            // A new day zeros the total and saves it at once, then looks up today's holiday
            // status.
            Debug.Log("新一天");
            //游戏时长置0
            PlayTime = 0;

            PlayerPrefs.SetFloat("PlayTime", PlayTime);
            //确定是否为节假日
            isHoliday = IsHoliday();
        }
        else
        {
            Debug.Log("非新一天");
            //从昨日到现在游戏时长不变 从本地读取
            PlayTime = PlayerPrefs.GetFloat("PlayTime", 0);


            // The same-day branch repeats Update's limit test at start-up, so a resumed session
            // already past its allowance pauses immediately; unlike Update, it does not upload.
            isHoliday = IsHoliday();
            if (isHoliday)
            {

                Debug.Log("是节假日");
                //节假日情况下
                //>=3小时 超时
                if (PlayTime >= (3 * 3600))
                {
                    //显示超时弹窗
                    OverTimeBoard.SetActive(true);
                    //暂停游戏
                    isPause = true;
                    Time.timeScale = 0;
                }
            }
            else
            {
                Debug.Log("不是节假日");
                //非节假日情况下
                //>=1.5小时   超时
                if (PlayTime >= (90 * 60))
                {
                    //显示超时弹窗
                    OverTimeBoard.SetActive(true);
                    //暂停游戏
                    isPause = true;
                    Time.timeScale = 0;
                }

            }

        }
    }
    public void xcnBtn()
    {
        // Removes the minor-account notice permanently for this session.
        Destroy(wcnTiShi);
    }
    /// <summary>
    /// 延后发送
    /// </summary>
    private void WaitSend()
    {


        //发送当天准确日期 + 本地游戏时间  
        string val = DateTime.Now.ToShortDateString();
        // Today's date is stamped locally before the upload so that Init's same-day check matches
        // on the next launch. The stored ID card value, that date and the total are then passed to
        // HttpPlayerID.WriteDate.
        PlayerPrefs.SetString("LastDateTime", val);
        //先登录防止断电登录不上
        PlayerPrefs.SetFloat("PlayTime", PlayTime);
        HttpPlayerID.WriteDate(PlayerPrefs.GetString("PlayerIdCard"), val, PlayTime);
    }
    public GameObject wcnTiShi;
    public Text burangwan;
    /// <summary>
    /// 显示游戏剩余时间提示弹窗
    /// </summary>
    public void ShowTimeTip()
    {

        // Skips the first whole second, so the mark at 0 never raises a tip.
        if ((int)PlayTime == 0)
        {
            return;
        }

        if (isHoliday)
        {
            // burangwan's text depends only on isHoliday and is rewritten on every call, which is
            // every unpaused frame.
            burangwan.text = "您目前为未成年人账号，已被纳入防沉迷系统。根\n据国家新闻出版署《关于防止未成年人沉迷网络游\n戏的通知》,法定节假日期间(包含周六日),未成年账\n号每日累计游戏不得超过180分钟，目前已超出健\n康游戏体验时间，将强制游戏下线";
        }
        else
        {
            burangwan.text = "您目前为未成年人账号，已被纳入防沉迷系统。根\n据国家新闻出版署《关于防止未成年人沉迷网络游\n戏的通知》,非法定节假日期间(包含周六日),未成年\n账号每日累计游戏不得超过90分钟，目前已超出健\n康游戏体验时间，将强制游戏下线";
        }

        //0.5小时提醒  
        if ((int)PlayTime % 1800 == 0 && ((int)PlayTime / 1800) != TimeTipCount)
        {
            // A tip shows on the first frame whose whole-second PlayTime is a multiple of 1800 and
            // whose half-hour index differs from TimeTipCount. For example, PlayTime 1800.4 gives
            // 1800 % 1800 == 0 and index 1; storing that index makes later frames in the same
            // second skip.
            Debug.Log((int)PlayTime % 1800);
            Debug.Log((int)PlayTime / 1800);
            TimeTipCount = ((int)PlayTime / 1800);

            TimeTip.SetActive(true);

            //离结束剩余时间
            int havePlayTime = Mathf.FloorToInt(PlayTime);
            // Remaining minutes use integer division. At 1800 s the holiday text reads 180 - 30 =
            // 150 and the other text reads 90 - 30 = 60. At 5400 s on a non-holiday, Update has
            // already paused before this runs.
            if (isHoliday)
            {
                Tishi.text = "您是未成年人，按照有关规定，您法定节假日只能在线180分钟游戏";
                //离结束剩余时间
                TipLabel.text = "剩余时间：" + (180 - havePlayTime / 60) + "分钟";
            }
            else
            {
                Tishi.text = "您是未成年人，按照有关规定，您非法定节假日(含周六日)只能在线90分钟游戏";
                //离结束剩余时间
                TipLabel.text = "剩余时间：" + (90 - havePlayTime / 60) + "分钟";
            }



        }
    }


    /// <summary>
    /// 是否未成年人账号登录
    /// </summary>
    /// <returns>true:未成年帐号已经登录 false: 未成年帐号未登录</returns>
    public bool IsUnderAge()
    {
        // Only the stored value 2 marks a minor; a missing key reads as 0 and counts as an adult.
        if (PlayerPrefs.GetInt("UnderAge") == 2)
        {
            Debug.Log("未成年登录");
            return true;
        }
        Debug.Log("成年登录");
        return false;
    }

    /// <summary>
    /// 是否处于宵禁时间
    /// </summary>
    /// <returns>true:已经过了宵禁 false:没有过宵禁时间</returns>
    public bool IsCurfew()
    {
        //检测是否宵禁
        int nowHour = DateTime.Now.Hour;
        // Hours 22–23 and 0–7 count. For example, 07:59 has Hour 7 and is blocked, while 08:00 is
        // not. A true result also shows the board, uploads and pauses, so this is not a pure
        // query.
        if (nowHour >= 22 || nowHour < 8)
        {
            CurfewBoard.SetActive(true);
            //超时或者过了宵禁 都需要发一次数据上传
            WaitSend();

            isPause = true;
            Time.timeScale = 0;
            Debug.Log("每天22:00到次日8:00未成年人不能登录游戏");
            return true;
        }
        return false;
    }

    /// <summary>
    /// 节假日弹出时间扩展的强提醒
    /// </summary>
    /// <returns>true:是节假日 false:不是节假日</returns>
    public bool IsHoliday()
    {
        //检查是否为法定节假日
        DateTime nowTime = DateTime.Now;
        Debug.Log(nowTime.Day);
        Debug.Log("非周末登录");
        //检查 今日是否为节假日
        int month = nowTime.Month;
        int days = nowTime.Day;
        Debug.Log("month:" + month + "days:" + days);

        // Holidays come from a fixed month/day table; the year and weekday are not consulted.
        // February covers days 11–17 and October days 1–8; the other listed months match single
        // days.
        switch (month)
        {
            case 1:
                if (days == 1)
                {
                    return true;
                }
                return false;
            case 2:
                if (days > 10 && days < 18)
                {
                    return true;
                }
                return false;
            case 3:
                return false;
            case 4:
                if (days == 5)
                {
                    return true;
                }
                return false;
            case 5:
                if (days == 1 || days == 4 || days == 5)
                {
                    return true;
                }
                return false;
            case 6:
                if (days == 25 || days == 26)
                {
                    return true;
                }
                return false;
            case 7:
                return false;
            case 8:
                return false;
            case 9:
                return false;
            case 10:
                if (days >= 1 && days < 9)
                {
                    return true;
                }
                return false;
            case 11:
                return false;
            case 12:
                return false;
        }
        return false;
    }
    
    //未成年防沉迷接口
    public void MandatoryOffline()
    {
        Debug.Log("退出");
        // Application.Quit has no effect inside the Unity editor.
        Application.Quit();
    }


    /// <summary>
    /// 隐藏游戏剩余时间提示弹窗
    /// </summary>
    public void HideTimeTip()
    {
        // Only hides the panel. TimeTipCount is unchanged, so the same half-hour mark will not
        // reopen it.
        TimeTip.SetActive(false);
    }

}
