// Stand-in for the Unity engine's WWW (UnityEngine): real HTTP through HttpClient, blocking until done.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// GET without data, POST with data. The request runs (blocking) when first needed: a coroutine
    /// yielding it, or reading text/error. error is set on a failed connection or a non-success status.
    /// </summary>
    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        readonly byte[] postData;
        readonly Dictionary<string, string> requestHeaders;
        bool done;
        byte[] body = new byte[0];
        string err;

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url; this.postData = postData;
            requestHeaders = headers == null ? new Dictionary<string, string>() : new Dictionary<string, string>(headers);
        }

        public string url { get; private set; }
        public ThreadPriority threadPriority { get; set; } = ThreadPriority.Normal;
        public string error { get { Complete(); return err; } }
        public string text
        {
            get { Complete(); var s = Encoding.UTF8.GetString(body); return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s; }
        }

        /// <summary>Drops the answer; a request not yet run is not run.</summary>
        public void Dispose() { done = true; body = new byte[0]; }

        internal void Complete()
        {
            if (done) return;
            done = true;
            try
            {
                var req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
                if (postData != null) req.Content = new ByteArrayContent(postData);
                foreach (var h in requestHeaders)
                {
                    if (h.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
                    {
                        if (req.Content == null) continue;
                        req.Content.Headers.Remove(h.Key); req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                    else req.Headers.TryAddWithoutValidation(h.Key, h.Value);
                }
                using (var resp = client.SendAsync(req).GetAwaiter().GetResult())
                {
                    body = resp.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                    if (!resp.IsSuccessStatusCode) err = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                }
            }
            catch (Exception e) { err = e is System.Threading.Tasks.TaskCanceledException ? "Request timeout" : (e.InnerException ?? e).Message; if (string.IsNullOrEmpty(err)) err = "Cannot connect to destination host"; }
        }
    }
}
