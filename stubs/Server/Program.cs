// Stand-in for the game's record server (/verified/input.php, /verified/output.php) and for the outside
// real-name ID service (/nidCard): one HttpListener on 127.0.0.1, the records kept in memory.
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;

public static class RecordServer
{
    static readonly ConcurrentDictionary<(string, string), string> records = new ConcurrentDictionary<(string, string), string>();
    static readonly int[] weights = { 7, 9, 10, 5, 8, 4, 2, 1, 6, 3, 7, 9, 10, 5, 8, 4, 2 };

    public static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 8082;
        Start(port);
        Console.WriteLine("Listening on http://127.0.0.1:" + port + "/");
        Thread.Sleep(Timeout.Infinite);
    }

    public static void Start(int port)
    {
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        new Thread(() =>
        {
            while (true) Serve(listener.GetContext());
        }) { IsBackground = true }.Start();
    }

    static void Serve(HttpListenerContext context)
    {
        HttpListenerRequest request = context.Request;
        string answer = null;
        if (request.Url.AbsolutePath == "/nidCard")
        {
            answer = Check(request.QueryString["idCard"], request.QueryString["name"]);
        }
        else if (request.HttpMethod == "POST")
        {
            JsonElement body = JsonDocument.Parse(new StreamReader(request.InputStream).ReadToEnd()).RootElement;
            (string gameId, string idCard) key = (body.GetProperty("gameId").GetString(), body.GetProperty("idCard").GetString());
            if (request.Url.AbsolutePath == "/verified/input.php")
            {
                records[key] = body.GetProperty("context").GetString();
                answer = "ok";
            }
            else if (request.Url.AbsolutePath == "/verified/output.php")
            {
                answer = records.TryGetValue(key, out string record) ?
                    JsonSerializer.Serialize(new { GameId = key.gameId, IdCard = key.idCard, context = record }) : "null";
            }
        }
        if (answer == null) context.Response.StatusCode = 404;
        byte[] bytes = Encoding.UTF8.GetBytes(answer ?? "");
        context.Response.ContentType = "application/json; charset=utf-8";
        context.Response.OutputStream.Write(bytes);
        context.Response.Close();
    }

    // Status "01" and the birthday for a name and a well-formed ID number (GB 11643): 17 digits with a
    // real birth date not in the future at the 7th to 14th, then the check character.
    static string Check(string idCard, string name)
    {
        if (!string.IsNullOrEmpty(name) && idCard != null && idCard.Length == 18
            && long.TryParse(idCard.Substring(0, 17), NumberStyles.None, CultureInfo.InvariantCulture, out _)
            && DateTime.TryParseExact(idCard.Substring(6, 8), "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime birthday)
            && birthday <= DateTime.Today)
        {
            int sum = 0;
            for (int i = 0; i < 17; i++) sum += (idCard[i] - '0') * weights[i];
            if (idCard[17] == "10X98765432"[sum % 11])
                return JsonSerializer.Serialize(new { status = "01", birthday = birthday.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) });
        }
        return "{\"status\":\"02\"}";
    }
}
