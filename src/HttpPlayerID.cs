/*
 * Reads and writes a player's daily play record on a remote server by posting JSON keyed by game
 * id and ID card number. ReadDate splits the stored "date,time" text into the PlayerPrefs keys
 * LastDateTime and PlayTime and then runs the callback. WriteDate sends the same format back. When
 * HttpPost returns the string "Post失败", nothing further happens and the read callback is not run.
 */
using System;
using System.Globalization;
using Newtonsoft.Json;
using UnityEngine;

public partial class HttpPlayerID : MonoBehaviour
{
    /// <summary>
    /// The server base comes from the PLAYER_DATA_SERVER environment variable and falls back to the
    /// fixed address when it is unset.
    /// </summary>
    private static string readUrl = (Environment.GetEnvironmentVariable("PLAYER_DATA_SERVER") ?? "http://203.0.113.10:82") + "/verified/output.php";             //读链接
    private static string writeUrl = (Environment.GetEnvironmentVariable("PLAYER_DATA_SERVER") ?? "http://203.0.113.10:82") + "/verified/input.php";          //写链接

    //读取游戏日期数据
    public static void ReadDate(string idCard_data, Action action)
    {
        var jsonData = new { gameId = IDVerificantion.gameid_data, idCard = idCard_data };
        string json = JsonConvert.SerializeObject(jsonData);
        string retString = HttpPost(readUrl, json);
        if (retString != "Post失败")
        {
            // The literal reply null means the server holds no record for this card, so the
            // callback runs without changing PlayerPrefs.
            if(retString == "null")
            {
                //用户第一次登陆
                action();
            }
            else
            {
                IdData idData = JsonConvert.DeserializeObject<IdData>(retString);
                // Example: context "2018-12-12 ,90" gives LastDateTime "2018-12-12" once all
                // spaces are removed, and PlayTime 90.
                string [] dateTime = idData.PlayerData.Split(',');
                PlayerPrefs.SetString("LastDateTime", dateTime[0].Replace(" ", ""));           //去除所有空格
                // Invariant culture matches WriteDate's formatting, so "90.5" parses the same
                // under any device locale.
                PlayerPrefs.SetFloat("PlayTime", float.Parse(dateTime[1], CultureInfo.InvariantCulture));                //今日限时
                Debug.Log("1:   "+ dateTime[0].Replace(" ", "")+"  ,2:   "+ float.Parse(dateTime[1], CultureInfo.InvariantCulture));
                action();
            }
        }      
    }

    //日期数据存储
    public static void WriteDate(string idCard_data,string date_data ,float time_data )
    {
        // For example, "2018-12-12" and 90.5f become "2018-12-12,90.5", the layout that ReadDate
        // splits on its comma.
        var jsonData = new { gameId = IDVerificantion.gameid_data, idCard = idCard_data, context = date_data + "," + time_data.ToString(CultureInfo.InvariantCulture) };
        string json = JsonConvert.SerializeObject(jsonData);
        Debug.Log(json);
        string retString = HttpPost(writeUrl, json);
        if (retString != "Post失败")
        {
            //保存数据成功
            Debug.Log("json:"+retString);
        }
    }

    /// <summary>
    /// Holds the server's JSON reply; ReadDate only uses context.
    /// </summary>
    public class IdData
    {
        //ID：游戏ID
        [JsonProperty("GameId")]
        public string PlayerGameId { get; set; }

        //IDCard:玩家身份证号
        [JsonProperty("IdCard")]
        public string PlayerIdCard { get; set; }

        //context:玩家日期数据，格式为“日期 + "," + 游玩时间”  例：“2018-12-12,90”
        [JsonProperty("context")]
        public string PlayerData { get; set; }
    }

}
