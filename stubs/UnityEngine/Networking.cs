// Stand-in for the Unity engine's web requests (the host, not rebuilt): the request is real, made with
// System.Net.Http, and is done when SendWebRequest returns.
using System;
using System.Net;
using System.Net.Http;

namespace UnityEngine
{
    public class AsyncOperation { }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text { get; internal set; }
    }

    public class DownloadHandlerBuffer : DownloadHandler { }

    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        HttpRequestMessage request;
        public DownloadHandler downloadHandler;
        public bool isNetworkError, isHttpError;
        public string error;

        public static UnityWebRequest Get(string uri)
        {
            // The request gets no download handler, so the response text is read only if one is
            // set afterwards, unlike Unity, whose Get attaches a DownloadHandlerBuffer.
            return new UnityWebRequest { request = new HttpRequestMessage(HttpMethod.Get, uri) };
        }

        public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }

        public void SetRequestHeader(string name, string value) { request.Headers.TryAddWithoutValidation(name, value); }

        public AsyncOperation SendWebRequest()
        {
            try
            {
                HttpResponseMessage response = client.Send(request);
                isHttpError = !response.IsSuccessStatusCode;
                error = isHttpError ? "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase : null;
                if (downloadHandler != null) downloadHandler.text = response.Content.ReadAsStringAsync().Result;
            }
            catch (HttpRequestException e)
            {
                isNetworkError = true;
                error = e.Message;
            }
            return new AsyncOperation();
        }

        public void Dispose() { request.Dispose(); }
    }
}
