// Stand-in for the Unity engine: WWW and WWWForm over HttpClient. Every request whose host is not a
// loopback address goes to the server in the environment variable GAME_SERVER (host:port, by default
// 127.0.0.1:8765) over http, with the same path and query.
using System;
using System.Collections;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        readonly Task task;
        byte[] _bytes = new byte[0];
        string _error;

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, null) { }

        /// <summary>
        /// Starts the request at once: GET, or POST of postData as application/x-www-form-urlencoded
        /// unless the headers give another Content-Type.
        /// </summary>
        public WWW(string url, byte[] postData, Hashtable headers)
        {
            string target = Route(url);
            if (target == null) { _error = "<url> malformed"; task = Task.CompletedTask; return; }
            HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, target);
            if (postData != null)
            {
                request.Content = new ByteArrayContent(postData);
                request.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
            }
            if (headers != null)
                foreach (DictionaryEntry h in headers)
                {
                    string key = h.Key.ToString(), value = Convert.ToString(h.Value);
                    if (request.Content != null && key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
                        request.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(value);
                    else if (!request.Headers.TryAddWithoutValidation(key, value) && request.Content != null)
                        request.Content.Headers.TryAddWithoutValidation(key, value);
                }
            task = Task.Run(async () =>
            {
                try
                {
                    using (HttpResponseMessage response = await client.SendAsync(request))
                    {
                        _bytes = await response.Content.ReadAsByteArrayAsync();
                        if (!response.IsSuccessStatusCode) _error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
                catch (Exception e) { _error = e.Message; }
            });
        }

        /// <summary>The address rewritten under the host rule; null when it is not an http(s) address.</summary>
        internal static string Route(string url)
        {
            Uri u;
            if (!Uri.TryCreate(url, UriKind.Absolute, out u) || (u.Scheme != Uri.UriSchemeHttp && u.Scheme != Uri.UriSchemeHttps)) return null;
            if (u.IsLoopback) return u.AbsoluteUri;
            string server = Environment.GetEnvironmentVariable("GAME_SERVER");
            return "http://" + (string.IsNullOrEmpty(server) ? "127.0.0.1:8765" : server) + u.PathAndQuery;
        }

        internal void WaitDone()
        {
            try { task.Wait(); } catch (AggregateException) { }
        }

        internal bool isDone { get { return task.IsCompleted; } }
        /// <summary>Null on success (and while running); the status or the failure otherwise.</summary>
        public string error { get { return isDone ? _error : null; } }
        internal byte[] bytes { get { return isDone ? _bytes : new byte[0]; } }
        public string text { get { return TextAsset.Decode(bytes); } }
        /// <summary>A new texture from the downloaded bytes.</summary>
        public Texture2D texture
        {
            get { Texture2D t = new Texture2D(2, 2); t.LoadImage(bytes); return t; }
        }
    }

    public sealed class WWWForm
    {
        readonly StringBuilder fields = new StringBuilder();

        public void AddField(string fieldName, string value)
        {
            if (fields.Length > 0) fields.Append('&');
            fields.Append(Uri.EscapeDataString(fieldName)).Append('=').Append(Uri.EscapeDataString(value ?? ""));
        }

        internal byte[] data { get { return Encoding.UTF8.GetBytes(fields.ToString()); } }
    }
}
