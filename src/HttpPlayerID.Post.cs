/*
 * Sends a JSON body by POST and blocks until the reply text comes back. A network error, a
 * non-success status from EnsureSuccessStatusCode or any other exception is logged and returns the
 * fixed failure text instead.
 */
using System;
using System.Net.Http;
using System.Text;
using UnityEngine;

public partial class HttpPlayerID
{
    //POST json，返回应答内容；失败返回"Post失败"
    private static string HttpPost(string url, string json)
    {
        try
        {
            using (HttpClient client = new HttpClient())
            {
                // .Result blocks the calling thread until the whole response has arrived.
                HttpResponseMessage response = client.PostAsync(url, new StringContent(json, Encoding.UTF8, "application/json")).Result;
                response.EnsureSuccessStatusCode();
                return response.Content.ReadAsStringAsync().Result;
            }
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
            return "Post失败";
        }
    }
}
