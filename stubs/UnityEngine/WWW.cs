// Stand-in for the Unity engine's WWW and WWWForm: real HTTP through System.Net.Http (GET, or POST
// with a form or bytes). A URL whose host ends with ".example" (the game's server names) goes to the
// server stand-in at $GAME_SERVER (default http://127.0.0.1:8085), keeping path and query; file://
// URLs read the file. The request runs in the background; isDone, keepWaiting and the results wait
// for it (up to 30 s real time), so a frame that checks it sees it finished.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        const int WaitMilliseconds = 30000;

        readonly string m_Url;
        readonly Task m_Task;
        byte[] m_Bytes = new byte[0];
        string m_Error;
        Dictionary<string, string> m_ResponseHeaders = new Dictionary<string, string>();
        AssetBundle m_AssetBundle;
        internal Hash128? m_CacheHash;

        public WWW(string url) : this(url, (byte[])null, null) { }

        public WWW(string url, WWWForm form) : this(url, form == null ? null : form.data, form == null ? null : form.headers) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            m_Url = url;
            m_Task = Task.Run(() => Fetch(url, postData, headers));
        }

        /// <summary>The address a URL is actually fetched from (".example" hosts go to the server stand-in).</summary>
        public static string ResolveUrl(string url)
        {
            Uri uri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri)) return url;
            if (uri.Scheme != "http" && uri.Scheme != "https") return url;
            if (!uri.Host.EndsWith(".example", StringComparison.OrdinalIgnoreCase)) return url;
            string server = Environment.GetEnvironmentVariable("GAME_SERVER");
            if (string.IsNullOrEmpty(server)) server = "http://127.0.0.1:8085";
            return server.TrimEnd('/') + uri.PathAndQuery;
        }

        async Task Fetch(string url, byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                Uri uri;
                if (Uri.TryCreate(url, UriKind.Absolute, out uri) && uri.IsFile)
                {
                    m_Bytes = File.ReadAllBytes(uri.LocalPath);
                    return;
                }
                using (HttpRequestMessage req = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, ResolveUrl(url)))
                {
                    string contentType = "application/x-www-form-urlencoded";
                    if (headers != null)
                    {
                        foreach (KeyValuePair<string, string> h in headers)
                        {
                            if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) contentType = h.Value;
                            else req.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        }
                    }
                    if (postData != null)
                    {
                        req.Content = new ByteArrayContent(postData);
                        req.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
                    }
                    using (HttpResponseMessage resp = await s_Client.SendAsync(req).ConfigureAwait(false))
                    {
                        m_Bytes = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                        Dictionary<string, string> rh = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                        rh["STATUS"] = "HTTP/1.1 " + (int)resp.StatusCode + " " + resp.ReasonPhrase;
                        foreach (var h in resp.Headers) rh[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                        foreach (var h in resp.Content.Headers) rh[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                        m_ResponseHeaders = rh;
                        if (!resp.IsSuccessStatusCode) m_Error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                m_Error = e is TaskCanceledException ? "Request timeout" : e.Message;
            }
        }

        void Wait()
        {
            if (!m_Task.IsCompleted) m_Task.Wait(WaitMilliseconds);
        }

        public string url { get { return m_Url; } }

        public bool isDone
        {
            get
            {
                // Unity's isDone returns at once and never blocks the frame.
                Wait();
                return m_Task.IsCompleted;
            }
        }

        public override bool keepWaiting { get { return !isDone; } }

        /// <summary>
        /// This jumps from 0 to 1 here, while Unity reports intermediate download progress.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }

        public string error
        {
            get
            {
                Wait();
                return m_Task.IsCompleted ? m_Error : "Request timeout";
            }
        }

        public byte[] bytes { get { Wait(); return m_Bytes; } }

        public string text
        {
            get
            {
                // The bytes are always decoded as UTF-8 here, while Unity takes the encoding from
                // the response's Content-Type charset.
                byte[] b = bytes;
                int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(b, skip, b.Length - skip);
            }
        }

        /// <summary>A placeholder bundle named after the URL's last part (bundles hold no real assets here).</summary>
        public AssetBundle assetBundle
        {
            get
            {
                // Any successful download yields a bundle here, while Unity gives null for data
                // that is not an asset bundle.
                if ((object)m_AssetBundle == null && isDone && string.IsNullOrEmpty(m_Error))
                {
                    string n = m_Url ?? string.Empty;
                    int q = n.IndexOf('?');
                    if (q >= 0) n = n.Substring(0, q);
                    m_AssetBundle = new AssetBundle(n.Substring(n.LastIndexOf('/') + 1), null);
                    if (m_CacheHash.HasValue) Caching.MarkCached(m_Url, m_CacheHash.Value);
                }
                return m_AssetBundle;
            }
        }

        public static WWW LoadFromCacheOrDownload(string url, Hash128 hash)
        {
            // This always downloads here and never reads from the cache. The hash is only recorded
            // as cached once assetBundle is read.
            WWW w = new WWW(url);
            w.m_CacheHash = hash;
            return w;
        }

        public static string EscapeURL(string s) { return s == null ? null : Uri.EscapeDataString(s).Replace("%20", "+"); }

        public static string UnEscapeURL(string s) { return s == null ? null : Uri.UnescapeDataString(s.Replace('+', ' ')); }

        /// <summary>
        /// This does nothing here, while Unity's Dispose aborts a running request.
        /// </summary>
        public void Dispose() { }
    }

    public class WWWForm
    {
        readonly List<KeyValuePair<string, byte[]>> m_Fields = new List<KeyValuePair<string, byte[]>>();
        readonly List<string> m_FileNames = new List<string>();
        readonly List<string> m_Types = new List<string>();
        readonly string m_Boundary = "----form" + Guid.NewGuid().ToString("N");
        bool m_Multipart;

        public void AddField(string fieldName, string value) { AddField(fieldName, value, Encoding.UTF8); }

        public void AddField(string fieldName, string value, Encoding e)
        {
            m_Fields.Add(new KeyValuePair<string, byte[]>(fieldName, e.GetBytes(value ?? string.Empty)));
            m_FileNames.Add(null);
            m_Types.Add(null);
        }

        public Dictionary<string, string> headers
        {
            get
            {
                Dictionary<string, string> h = new Dictionary<string, string>();
                h["Content-Type"] = m_Multipart ? "multipart/form-data; boundary=\"" + m_Boundary + "\"" : "application/x-www-form-urlencoded";
                return h;
            }
        }

        public byte[] data
        {
            get
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    if (!m_Multipart)
                    {
                        for (int i = 0; i < m_Fields.Count; i++)
                        {
                            if (i > 0) ms.WriteByte((byte)'&');
                            Write(ms, WWW.EscapeURL(m_Fields[i].Key) + "=" + WWW.EscapeURL(Encoding.UTF8.GetString(m_Fields[i].Value)));
                        }
                        return ms.ToArray();
                    }
                    for (int i = 0; i < m_Fields.Count; i++)
                    {
                        Write(ms, "--" + m_Boundary + "\r\n");
                        if (m_FileNames[i] == null)
                            Write(ms, "Content-Disposition: form-data; name=\"" + m_Fields[i].Key + "\"\r\n\r\n");
                        else
                            Write(ms, "Content-Disposition: form-data; name=\"" + m_Fields[i].Key + "\"; filename=\"" + m_FileNames[i] + "\"\r\nContent-Type: " + m_Types[i] + "\r\n\r\n");
                        ms.Write(m_Fields[i].Value, 0, m_Fields[i].Value.Length);
                        Write(ms, "\r\n");
                    }
                    Write(ms, "--" + m_Boundary + "--\r\n");
                    return ms.ToArray();
                }
            }
        }

        static void Write(Stream s, string text)
        {
            byte[] b = Encoding.UTF8.GetBytes(text);
            s.Write(b, 0, b.Length);
        }
    }
}
