// Stand-in for the game's servers (time, shop API, file server, coupons and time events): one
// small HttpListener on 127.0.0.1. The engine's WWW sends every request for a host under
// ".example" here, keeping path and query. Answers come from the data files in stubs/Server/Data
// and from Resources/, both copied beside the build. Its clock is the
// machine's plus an offset that a test can move forward with Advance.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using SimpleJSON;

public static class GameServer
{
    public const string DefaultAddress = "http://127.0.0.1:8085";

    /// <summary>The file server's folder for the game, as M_Defines.Common.URL_FILESERVER builds it.</summary>
    public const string FileServerPath = "/v1/AUTH_PLACEHOLDER/game/MemoryTalk/";

    /// <summary>Platform folder and manifest name that AssetBundleManager asks for.</summary>
    public const string BundlePlatform = "Android";

    /// <summary>Date format of every date the server writes or reads.</summary>
    public const string DateFormat = "yyyy-MM-dd HH:mm:ss";

    static readonly object sync = new object();
    static HttpListener listener;
    static Thread thread;
    static TimeSpan clockOffset = TimeSpan.Zero;
    static ServerState state;

    /// <summary>Folder of packages.json, coupons.json, timeevents.json, bundles.txt.</summary>
    public static string DataFolder { get; set; }

    /// <summary>Folder the file server serves (the game's Resources).</summary>
    public static string ResourcesFolder { get; set; }

    /// <summary>
    /// Where used coupons and given events are kept between runs. Null keeps them in memory only.
    /// Default: env GAME_SERVER_STATE, else none.
    /// </summary>
    public static string StateFile { get; set; } = Environment.GetEnvironmentVariable("GAME_SERVER_STATE");

    /// <summary>The address from GAME_SERVER, else http://127.0.0.1:8085.</summary>
    public static string Address
    {
        get
        {
            string env = Environment.GetEnvironmentVariable("GAME_SERVER");
            if (string.IsNullOrEmpty(env))
                return DefaultAddress;
            return env.TrimEnd('/');
        }
    }

    /// <summary>The server's clock: the machine's time plus what Advance added.</summary>
    public static DateTime Now
    {
        get { lock (sync) { return DateTime.Now + clockOffset; } }
    }

    /// <summary>Moves the server clock forward (or back, with a negative span).</summary>
    public static void Advance(TimeSpan span)
    {
        lock (sync) { clockOffset += span; }
    }

    /// <summary>Puts the server clock back on the machine's time.</summary>
    public static void ResetClock()
    {
        lock (sync) { clockOffset = TimeSpan.Zero; }
    }

    /// <summary>Starts listening; a second call while running does nothing.</summary>
    public static void Start()
    {
        lock (sync)
        {
            if (listener != null && listener.IsListening)
                return;

            if (string.IsNullOrEmpty(DataFolder))
                DataFolder = FindFolder(Path.Combine("stubs", "Server", "Data"));
            if (string.IsNullOrEmpty(ResourcesFolder))
                ResourcesFolder = FindFolder("Resources");
            state = ServerState.Load(StateFile);

            HttpListener l = new HttpListener();
            l.Prefixes.Add(Address + "/");
            l.Start();
            listener = l;
            thread = new Thread(() => Loop(l));
            thread.IsBackground = true;
            thread.Name = "GameServer";
            thread.Start();
        }
    }

    /// <summary>Stops listening; does nothing when not running.</summary>
    public static void Stop()
    {
        HttpListener l;
        Thread t;
        lock (sync)
        {
            l = listener;
            t = thread;
            listener = null;
            thread = null;
        }
        if (l == null)
            return;
        try { l.Stop(); } catch (ObjectDisposedException) { }
        try { l.Close(); } catch (ObjectDisposedException) { }
        if (t != null && t != Thread.CurrentThread)
            t.Join(2000);
    }

    static string FindFolder(string inRepo)
    {
        // Copied beside the build under its repo path.
        string dir = Path.Combine(AppContext.BaseDirectory, inRepo);
        if (Directory.Exists(dir))
            return dir;
        // Not copied beside the build: look for the repo folder above it.
        DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory);
        while (d != null)
        {
            string candidate = Path.Combine(d.FullName, inRepo);
            if (Directory.Exists(candidate) && File.Exists(Path.Combine(d.FullName, "Game.csproj")))
                return candidate;
            d = d.Parent;
        }
        return dir;
    }

    static void Loop(HttpListener l)
    {
        while (true)
        {
            HttpListenerContext ctx;
            try
            {
                ctx = l.GetContext();
            }
            catch (Exception)
            {
                return;
            }
            try
            {
                Handle(ctx);
            }
            catch (Exception e)
            {
                try
                {
                    Reply(ctx, 500, "text/plain", Encoding.UTF8.GetBytes(e.Message));
                }
                catch (Exception)
                {
                }
            }
        }
    }

    static void Handle(HttpListenerContext ctx)
    {
        string path = Uri.UnescapeDataString(ctx.Request.Url.AbsolutePath);
        Dictionary<string, string> form = ReadForm(ctx.Request);

        if (path == "/GetServerTimer")
        {
            ReplyJson(ctx, ServerTime());
            return;
        }
        if (path == "/products/excuteGetPackage.ctv")
        {
            ReplyJson(ctx, OfferList("packages.json"));
            return;
        }
        if (path == "/products/excuteGetBounus.ctv")
        {
            ReplyJson(ctx, OfferList("bonus.json"));
            return;
        }
        if (path == "/coupon/check")
        {
            ReplyJson(ctx, CouponCheck(Get(form, "userId"), Get(form, "code")));
            return;
        }
        if (path == "/event/check")
        {
            ReplyJson(ctx, EventCheck(Get(form, "userId")));
            return;
        }
        if (path.StartsWith(FileServerPath, StringComparison.Ordinal))
        {
            ServeFile(ctx, path.Substring(FileServerPath.Length));
            return;
        }
        Reply(ctx, 404, "text/plain", Encoding.UTF8.GetBytes("not found"));
    }

    // ---- server time ----

    /// <summary>{"Item":[{"servertime":"yyyy-MM-dd HH:mm:ss"}]}, what TimeManager.SetData reads.</summary>
    static string ServerTime()
    {
        JSONObject item = new JSONObject();
        item.Add("servertime", Now.ToString(DateFormat, CultureInfo.InvariantCulture));
        JSONArray arr = new JSONArray();
        arr.Add(item);
        JSONObject root = new JSONObject();
        root.Add("Item", arr);
        return root.ToString();
    }

    // ---- shop API ----

    /// <summary>
    /// {"code","desc","data":[event...]}: the events of the file whose start_dt..end_dt holds the
    /// server's now; none when there is no such file (there are no bonus offers, so no
    /// bonus.json). Each event is sent as written (end_dt, list of {"key"}); one with end_time
    /// instead of end_dt ends at that time of the current server day.
    /// </summary>
    static string OfferList(string file)
    {
        JSONNode data = ReadData(file);
        JSONArray list = new JSONArray();
        DateTime now = Now;
        if (data != null)
        {
            foreach (JSONNode ev in data.Children)
            {
                // "end_time": "HH:mm:ss" makes a daily offer that ends at that time of the server's day.
                string endTime = ev["end_time"];
                if (!string.IsNullOrEmpty(endTime))
                    ev["end_dt"] = now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + " " + endTime;
                if (IsOpen(ev, now))
                    list.Add(ev);
            }
        }
        JSONObject root = new JSONObject();
        root.Add("code", "0000");
        root.Add("desc", "success");
        root.Add("data", list);
        return root.ToString();
    }

    // ---- coupons ----

    /// <summary>
    /// {"code":"0000","desc","rewards":[...]} for a known, open coupon this user has not used;
    /// else a refusal code with its reason. A coupon pays once per user id.
    /// </summary>
    static string CouponCheck(string userId, string code)
    {
        code = code == null ? string.Empty : code.Trim();
        JSONObject root = new JSONObject();
        if (string.IsNullOrEmpty(code))
            return Refuse(root, "400", "쿠폰 번호를 입력해 주세요.");
        if (string.IsNullOrEmpty(userId))
            return Refuse(root, "401", "사용자 정보가 없습니다.");

        JSONNode coupon = null;
        JSONNode data = ReadData("coupons.json");
        if (data != null)
        {
            foreach (JSONNode c in data.Children)
            {
                if (string.Equals((string)c["code"], code, StringComparison.OrdinalIgnoreCase))
                {
                    coupon = c;
                    break;
                }
            }
        }
        if (coupon == null)
            return Refuse(root, "404", "존재하지 않는 쿠폰입니다.");
        if (!IsOpen(coupon, Now))
            return Refuse(root, "410", "사용 기간이 아닌 쿠폰입니다.");

        string usedKey = "coupon:" + ((string)coupon["code"]).ToUpperInvariant();
        if (!state.TryMark(userId, usedKey))
            return Refuse(root, "409", "이미 사용한 쿠폰입니다.");

        root.Add("code", "0000");
        root.Add("desc", "success");
        root.Add("rewards", coupon["rewards"].AsArray ?? new JSONArray());
        return root.ToString();
    }

    static string Refuse(JSONObject root, string code, string desc)
    {
        root.Add("code", code);
        root.Add("desc", desc);
        return root.ToString();
    }

    // ---- time events ----

    /// <summary>
    /// {"code":"0000","events":[{"key","compList":[...]}]}: the open events this user has not had
    /// yet. Sent events are marked given.
    /// </summary>
    static string EventCheck(string userId)
    {
        JSONObject root = new JSONObject();
        if (string.IsNullOrEmpty(userId))
            return Refuse(root, "401", "사용자 정보가 없습니다.");

        JSONArray events = new JSONArray();
        DateTime now = Now;
        JSONNode data = ReadData("timeevents.json");
        if (data != null)
        {
            foreach (JSONNode ev in data.Children)
            {
                if (!IsOpen(ev, now))
                    continue;
                string key = "event:" + (string)ev["key"];
                if (!state.TryMark(userId, key))
                    continue;
                JSONObject e = new JSONObject();
                e.Add("key", ev["key"]);
                e.Add("compList", ev["compList"].AsArray ?? new JSONArray());
                events.Add(e);
            }
        }
        root.Add("code", "0000");
        root.Add("desc", "success");
        root.Add("events", events);
        return root.ToString();
    }

    // ---- file server ----

    /// <summary>
    /// Android/Android.manifest: one "name hash" line per bundle of bundles.txt. Android/name: the
    /// blank bundle file. Anything else: the file under Resources/ (a leading STORY/ is the story
    /// folder, which is Resources/ itself).
    /// </summary>
    static void ServeFile(HttpListenerContext ctx, string rel)
    {
        if (rel.Contains(".."))
        {
            Reply(ctx, 403, "text/plain", Encoding.UTF8.GetBytes("forbidden"));
            return;
        }

        string platform = BundlePlatform + "/";
        if (rel.StartsWith(platform, StringComparison.Ordinal))
        {
            string name = rel.Substring(platform.Length);
            List<string[]> bundles = ReadBundles();
            if (name == BundlePlatform + ".manifest")
            {
                StringBuilder sb = new StringBuilder();
                foreach (string[] b in bundles)
                    sb.Append(b[0]).Append(' ').Append(BundleHash(b)).Append('\n');
                Reply(ctx, 200, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes(sb.ToString()));
                return;
            }
            foreach (string[] b in bundles)
            {
                if (b[0] == name)
                {
                    Reply(ctx, 200, "application/octet-stream", BundleBytes(b));
                    return;
                }
            }
        }

        string file = Path.Combine(ResourcesFolder ?? string.Empty, rel);
        if (!File.Exists(file) && rel.StartsWith("STORY/", StringComparison.Ordinal))
            file = Path.Combine(ResourcesFolder ?? string.Empty, rel.Substring("STORY/".Length));
        if (!File.Exists(file))
        {
            Reply(ctx, 404, "text/plain", Encoding.UTF8.GetBytes("not found"));
            return;
        }
        string type = file.EndsWith(".xml", StringComparison.OrdinalIgnoreCase) ? "text/xml; charset=utf-8" : "application/octet-stream";
        Reply(ctx, 200, type, File.ReadAllBytes(file));
    }

    /// <summary>bundles.txt: one bundle a line, "name" or "name version"; # starts a comment.</summary>
    static List<string[]> ReadBundles()
    {
        List<string[]> list = new List<string[]>();
        string file = Path.Combine(DataFolder ?? string.Empty, "bundles.txt");
        if (!File.Exists(file))
            return list;
        foreach (string line in File.ReadAllLines(file))
        {
            string t = line.Trim();
            if (t.Length == 0 || t.StartsWith("#", StringComparison.Ordinal))
                continue;
            string[] parts = t.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            list.Add(new[] { parts[0], parts.Length > 1 ? parts[1] : "1" });
        }
        return list;
    }

    /// <summary>A blank bundle holds only its name and version.</summary>
    static byte[] BundleBytes(string[] bundle)
    {
        return Encoding.UTF8.GetBytes("placeholder asset bundle\n" + bundle[0] + "\n" + bundle[1] + "\n");
    }

    /// <summary>32 hex digits, like a bundle hash: the MD5 of the blank bundle.</summary>
    static string BundleHash(string[] bundle)
    {
        return Convert.ToHexString(MD5.HashData(BundleBytes(bundle))).ToLowerInvariant();
    }

    // ---- reading data and requests ----

    static JSONNode ReadData(string file)
    {
        string path = Path.Combine(DataFolder ?? string.Empty, file);
        if (!File.Exists(path))
            return null;
        return JSON.Parse(File.ReadAllText(path, Encoding.UTF8));
    }

    /// <summary>True when now is within the entry's start_dt..end_dt (either may be absent).</summary>
    static bool IsOpen(JSONNode entry, DateTime now)
    {
        DateTime d;
        string start = entry["start_dt"];
        string end = entry["end_dt"];
        if (!string.IsNullOrEmpty(start) && ParseDate(start, out d) && now < d)
            return false;
        if (!string.IsNullOrEmpty(end) && ParseDate(end, out d) && now > d)
            return false;
        return true;
    }

    static bool ParseDate(string s, out DateTime d)
    {
        return DateTime.TryParseExact(s, DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out d)
            || DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out d);
    }

    static string Get(Dictionary<string, string> form, string key)
    {
        string v;
        return form.TryGetValue(key, out v) ? v : null;
    }

    /// <summary>Fields of the query string and of a urlencoded or multipart form body.</summary>
    static Dictionary<string, string> ReadForm(HttpListenerRequest req)
    {
        Dictionary<string, string> form = new Dictionary<string, string>();
        AddUrlEncoded(form, req.Url.Query.TrimStart('?'));
        if (!req.HasEntityBody)
            return form;

        byte[] body;
        using (MemoryStream ms = new MemoryStream())
        {
            req.InputStream.CopyTo(ms);
            body = ms.ToArray();
        }
        string type = req.ContentType ?? string.Empty;
        string text = Encoding.UTF8.GetString(body);
        int b = type.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase);
        if (type.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase) && b >= 0)
        {
            string boundary = "--" + type.Substring(b + "boundary=".Length).Trim('"', ' ');
            foreach (string part in text.Split(new[] { boundary }, StringSplitOptions.None))
            {
                int head = part.IndexOf("\r\n\r\n", StringComparison.Ordinal);
                if (head < 0)
                    continue;
                string headers = part.Substring(0, head);
                string name = PartName(headers);
                if (name == null)
                    continue;
                string value = part.Substring(head + 4);
                if (value.EndsWith("\r\n", StringComparison.Ordinal))
                    value = value.Substring(0, value.Length - 2);
                form[name] = value;
            }
        }
        else
        {
            AddUrlEncoded(form, text);
        }
        return form;
    }

    /// <summary>The name of a form part from its Content-Disposition (quoted or not).</summary>
    static string PartName(string headers)
    {
        int n = headers.IndexOf("; name=", StringComparison.OrdinalIgnoreCase);
        if (n < 0)
            return null;
        string rest = headers.Substring(n + "; name=".Length);
        if (rest.StartsWith("\"", StringComparison.Ordinal))
        {
            int end = rest.IndexOf('"', 1);
            return end < 0 ? null : rest.Substring(1, end - 1);
        }
        int stop = rest.IndexOfAny(new[] { ';', '\r', '\n' });
        return (stop < 0 ? rest : rest.Substring(0, stop)).Trim();
    }

    static void AddUrlEncoded(Dictionary<string, string> form, string text)
    {
        if (string.IsNullOrEmpty(text))
            return;
        foreach (string pair in text.Split('&'))
        {
            if (pair.Length == 0)
                continue;
            int eq = pair.IndexOf('=');
            string k = eq < 0 ? pair : pair.Substring(0, eq);
            string v = eq < 0 ? string.Empty : pair.Substring(eq + 1);
            form[WebUtility.UrlDecode(k)] = WebUtility.UrlDecode(v);
        }
    }

    static void ReplyJson(HttpListenerContext ctx, string json)
    {
        Reply(ctx, 200, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(json));
    }

    static void Reply(HttpListenerContext ctx, int status, string type, byte[] body)
    {
        HttpListenerResponse res = ctx.Response;
        res.StatusCode = status;
        res.ContentType = type;
        res.ContentLength64 = body.Length;
        res.OutputStream.Write(body, 0, body.Length);
        res.OutputStream.Close();
    }

    /// <summary>Which user has had which coupon or event; kept in StateFile when one is set.</summary>
    class ServerState
    {
        readonly string file;
        readonly Dictionary<string, HashSet<string>> used = new Dictionary<string, HashSet<string>>();

        ServerState(string file)
        {
            this.file = file;
        }

        public static ServerState Load(string file)
        {
            ServerState s = new ServerState(file);
            if (string.IsNullOrEmpty(file) || !File.Exists(file))
                return s;
            JSONNode root = JSON.Parse(File.ReadAllText(file, Encoding.UTF8));
            JSONObject obj = root == null ? null : root.AsObject;
            if (obj == null)
                return s;
            foreach (string user in obj.Keys)
            {
                HashSet<string> set = new HashSet<string>();
                foreach (JSONNode k in obj[user].Children)
                    set.Add(k);
                s.used[user] = set;
            }
            return s;
        }

        /// <summary>Marks key as had by user; false when it already was.</summary>
        public bool TryMark(string user, string key)
        {
            lock (this)
            {
                HashSet<string> set;
                if (!used.TryGetValue(user, out set))
                {
                    set = new HashSet<string>();
                    used[user] = set;
                }
                if (!set.Add(key))
                    return false;
                Save();
                return true;
            }
        }

        void Save()
        {
            if (string.IsNullOrEmpty(file))
                return;
            JSONObject root = new JSONObject();
            foreach (KeyValuePair<string, HashSet<string>> kv in used)
            {
                JSONArray arr = new JSONArray();
                foreach (string k in kv.Value)
                    arr.Add(k);
                root.Add(kv.Key, arr);
            }
            string dir = Path.GetDirectoryName(Path.GetFullPath(file));
            Directory.CreateDirectory(dir);
            File.WriteAllText(file, root.ToString(JSONTextMode.Indent), Encoding.UTF8);
        }
    }
}
