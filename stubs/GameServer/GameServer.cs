// A plain stand-in for the game's server, written for this project: it is not the real server and
// keeps nothing but a record of the requests it got. It listens on a loopback address, takes
// POST .../index.php?api=A&f=F with the form fields userinfo and data (Base64 of JSON), prints what
// it decoded and answers Base64 of JSON: payment/startPurchase gives a new random pay_hash;
// payment/setPurchaseStatus, payment/verifyReceipt and error/sendError give success true; anything
// else success false; a field that is not Base64 gets HTTP 400. With RefusePurchases set (by the
// host), startPurchase answers success false.
// Run: dotnet run --project stubs/GameServer -- http://127.0.0.1:8080/
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

public class GameServer
{
    /// <summary>One request as the server decoded it.</summary>
    public class Request
    {
        public string Path, Api, F, UserInfo, Data, Answer;
    }

    /// <summary>When true, startPurchase answers success false (a server that sells nothing now).</summary>
    public volatile bool RefusePurchases;

    readonly List<Request> requests = new List<Request>();
    HttpListener listener;
    Thread loop;

    /// <summary>The requests received so far, in order.</summary>
    public List<Request> Requests
    {
        get { lock (requests) return new List<Request>(requests); }
    }

    /// <summary>Starts listening on prefix, e.g. http://127.0.0.1:8080/ (loopback only).</summary>
    public void Start(string prefix)
    {
        if (!new Uri(prefix).IsLoopback) throw new ArgumentException("not a loopback address: " + prefix);
        listener = new HttpListener();
        listener.Prefixes.Add(prefix);
        listener.Start();
        loop = new Thread(Serve) { IsBackground = true };
        loop.Start();
    }

    public void Stop()
    {
        listener.Close();
        loop.Join();
    }

    void Serve()
    {
        while (true)
        {
            HttpListenerContext context;
            try { context = listener.GetContext(); }
            catch (Exception) { return; }   // closed by Stop
            using (HttpListenerResponse response = context.Response)
            {
                response.KeepAlive = false;   // one request per connection: no reuse of a closing one
                string answer = Answer(context.Request);
                if (answer == null)
                {
                    response.StatusCode = 400;
                    continue;
                }
                byte[] body = Encoding.UTF8.GetBytes(Convert.ToBase64String(Encoding.UTF8.GetBytes(answer)));
                response.ContentType = "text/plain";
                response.OutputStream.Write(body, 0, body.Length);
            }
        }
    }

    /// <summary>The answer's JSON text, or null when a field is not Base64.</summary>
    string Answer(HttpListenerRequest http)
    {
        string body;
        using (StreamReader reader = new StreamReader(http.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
        Dictionary<string, string> fields = new Dictionary<string, string>();
        foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
        {
            string[] kv = pair.Split('=', 2);
            fields[WebUtility.UrlDecode(kv[0])] = kv.Length > 1 ? WebUtility.UrlDecode(kv[1]) : "";
        }

        Request request = new Request { Path = http.Url.AbsolutePath, Api = http.QueryString["api"], F = http.QueryString["f"] };
        try
        {
            request.UserInfo = Decode(fields, "userinfo");
            request.Data = Decode(fields, "data");
        }
        catch (FormatException)
        {
            Console.WriteLine(http.HttpMethod + " " + http.Url.PathAndQuery + " -> 400 (not Base64)");
            return null;
        }
        string answer = "{\"success\":\"false\"}";
        string call = request.Api + "/" + request.F;
        if (call == "payment/startPurchase" && !RefusePurchases)
            answer = "{\"success\":\"true\",\"data\":{\"pay_hash\":\"" + Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant() + "\"}}";
        else if (call == "payment/setPurchaseStatus" || call == "payment/verifyReceipt" || call == "error/sendError")
            answer = "{\"success\":\"true\"}";
        request.Answer = answer;
        lock (requests) requests.Add(request);

        Console.WriteLine(http.HttpMethod + " " + http.Url.PathAndQuery + "\n  userinfo " + request.UserInfo
            + "\n  data " + request.Data + "\n  -> " + answer);
        return answer;
    }

    static string Decode(Dictionary<string, string> fields, string name)
    {
        string value;
        return fields.TryGetValue(name, out value) ? Encoding.UTF8.GetString(Convert.FromBase64String(value)) : "";
    }

    static void Main(string[] args)
    {
        if (args.Length != 1)
        {
            Console.WriteLine("usage: GameServer http://127.0.0.1:PORT/");
            return;
        }
        new GameServer().Start(args[0]);
        Console.WriteLine("Game server stand-in listening on " + args[0] + " (Ctrl+C stops it)");
        Thread.Sleep(Timeout.Infinite);
    }
}
