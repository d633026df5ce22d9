/*
 * Runs the identity check before play. After a three-second advisory panel, a saved adult goes to
 * the home scene, and a saved minor goes through HttpPlayerID.ReadDate with Init as the callback.
 * Anyone else types a name and ID, which IDApiTest sends to the lookup service. The returned
 * birthday sets the saved UnderAge flag and leads to the same adult or minor path, and minors see
 * a remaining-time tip before LoadHome opens scene index 1.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;
using Newtonsoft.Json.Linq;

/// <summary>
/// 登录页面管理
/// </summary>
public class IDVerificantion : MonoBehaviour
{
    public static string gameid_data = "";
    private const string appcode = "YOUR_APPCODE";
    /// <summary>
    /// When the IDCARD_API_URL environment variable is set, it replaces the default endpoint.
    /// </summary>
    private string url = Environment.GetEnvironmentVariable("IDCARD_API_URL") ?? "https://naidcard.market.alicloudapi.com/nidCard";
    public InputField nameInput;
    public InputField idInput;
    public Text errorTxt;
    public GameObject TimeTip;
    public Text TipLabel;
    public GameObject JKGG;
    public Text Tishiq;

    void Awake()
    {
        // An empty build GUID falls back to the fixed game id.
        if (Application.buildGUID == "")
        {
            gameid_data = "YOUR_GAME_ID";
        }
        else
        {
            gameid_data = Application.buildGUID;
        }
        Debug.Log("GameId:" + gameid_data);
    }

    void Start()
    {
        Invoke("HideJKGG", 3f);
    }

    //隐藏健康游戏忠告界面
    public void HideJKGG()
    {
        JKGG.SetActive(false);
        // UnderAge is 1 for an adult and 2 for a minor; with no saved value GetInt returns 0, no
        // case matches, and the panel stays up for input.
        switch (PlayerPrefs.GetInt("UnderAge"))
        {
            case 1://成年人
                this.gameObject.SetActive(false);
                Invoke("LoadHome", 3f);
                break;
            case 2://未成年人
                HttpPlayerID.ReadDate(PlayerPrefs.GetString("PlayerIdCard"), Init);
                this.gameObject.SetActive(false);
                break;
        }
    }
    public void Init()
    {
        Debug.Log("IDVerInit");
        TimerManager.Instance.Init();
        TimeTip.SetActive(true);
        // Minutes left are the whole minutes played subtracted from the limit: 1830 saved seconds
        // floor to 30 minutes, so a weekday shows 60.
        int seconds = Mathf.FloorToInt(PlayerPrefs.GetFloat("PlayTime", 0));
        if (TimerManager.Instance.IsHoliday())
        {
            Tishiq.text = "您是未成年人，按照有关规定，您法定节假日只能在线180分钟游戏";
            TipLabel.text = "剩余时间：" + (180 - seconds / 60) + "分钟";
        }
        else
        {
            Tishiq.text = "您是未成年人，按照有关规定，您非法定节假日(含周六日)只能在线90分钟游戏";
            TipLabel.text = "剩余时间：" + (90 - seconds / 60) + "分钟";
        }
        // The tip hides after 3 seconds and the home scene loads 3 seconds after that.
        Invoke("HideTip", 3f);
        Invoke("LoadHome", 6f);
    }

    //开始游戏按钮响应
    public void confirmOnClick()
    {
        // Only emptiness and an 18-character length are checked here; the lookup service decides
        // validity through its status field.
        if (nameInput.text == string.Empty || idInput.text == string.Empty || idInput.text.Length != 18)
        {
            errorTxt.gameObject.SetActive(true);
            errorTxt.text = "请输入正确的身份信息";
        }
        else
        {
            StartCoroutine(IDApiTest(idInput.text, nameInput.text));
        }
    }

    /// <summary>
    /// 验证身份信息
    /// </summary>
    /// <param name="idCard">身份证号</param>
    /// <param name="playerName">姓名</param>
    /// <returns></returns>
    IEnumerator IDApiTest(string idCard, string playerName)
    {
        // Disposed when the coroutine ends, on every branch.
        using UnityWebRequest www = UnityWebRequest.Get(String.Format("{2}?idCard={0}&name={1}", idCard, UnityWebRequest.EscapeURL(playerName), url));
        // The app code goes in the Authorization header with the "APPCODE " prefix.
        www.SetRequestHeader("Authorization", "APPCODE " + appcode);
        www.downloadHandler = new DownloadHandlerBuffer();
        yield return www.SendWebRequest();
        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error);
        }
        else
        {
            Debug.Log(www.downloadHandler.text);
            var obj = JObject.Parse(www.downloadHandler.text);
            string status = obj["status"].ToString();
            // Any status other than "01" is shown as a mismatch, and the form stays open for
            // another try.
            if (status != "01")
            {
                errorTxt.gameObject.SetActive(true);
                errorTxt.text = "您的身份信息有误，请重新输入";
            }
            else
            {
                //获取出生日期
                DateTime birthday = Convert.ToDateTime(obj["birthday"].ToString());
                PlayerPrefs.SetString("PlayerName", playerName);
                PlayerPrefs.SetString("PlayerIdCard", idCard);
                // Someone who turns 18 today counts as an adult, because the comparison allows
                // equality.
                if (birthday.AddYears(18) <= DateTime.Now)//成年人
                {
                    PlayerPrefs.SetInt("UnderAge", 1);
                    Invoke("LoadHome", 3f);
                    this.gameObject.SetActive(false);
                }
                else//未成年人
                {
                    PlayerPrefs.SetInt("UnderAge", 2);
                    HttpPlayerID.ReadDate(idCard, Init);
                    //隐藏当前界面
                    this.gameObject.SetActive(false);
                }
            }
        }
    }

    public void LoadHome()
    {
        TimerManager.Instance.isLoadComplete = true;
        SceneManager.LoadScene(1);
    }
    public void HideTip()
    {
        TimeTip.SetActive(false);
    }
}
