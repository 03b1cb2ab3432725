// Stand-in for Unity's WWW and WWWForm, over HTTP with HttpClient (which honours http_proxy).
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal List<(string name, byte[] data, string file, string mime)> binary = new List<(string, byte[], string, string)>();
        internal List<(string name, string value)> fields = new List<(string, string)>();
        readonly string boundary = Guid.NewGuid().ToString("N");

        public byte[] data { get { return Content().ReadAsByteArrayAsync().Result; } }
        public Dictionary<string, string> headers { get { return new Dictionary<string, string> { { "Content-Type", Content().Headers.ContentType.ToString() } }; } }

        public void AddField(string fieldName, string value) { fields.Add((fieldName, value)); }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
        {
            binary.Add((fieldName, contents, fileName ?? fieldName, mimeType ?? "application/octet-stream"));
        }

        internal HttpContent Content()
        {
            if (binary.Count == 0) return new FormUrlEncodedContent(fields.ConvertAll(f => new KeyValuePair<string, string>(f.name, f.value)));
            var m = new MultipartFormDataContent(boundary);
            foreach (var f in fields) m.Add(new StringContent(f.value), f.name);
            foreach (var b in binary)
            {
                var c = new ByteArrayContent(b.data);
                c.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(b.mime);
                m.Add(c, b.name, b.file);
            }
            return m;
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        /// <summary>
        /// Requests give up with an error after ten seconds, where Unity's WWW has no timeout.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly Task task;

        public string url { get; private set; }
        public bool isDone { get { return task.IsCompleted; } }
        /// <summary>
        /// Only 0 or 1, where Unity's WWW reports the download's progress in between.
        /// </summary>
        public float progress { get { return isDone ? 1 : 0; } }
        public string error { get; private set; }
        public byte[] bytes { get; private set; }
        public string text { get { return bytes == null ? "" : System.Text.Encoding.UTF8.GetString(bytes); } }
        /// <summary>Game time doesn't wait on the wall clock: a request ends within the frame that asks.</summary>
        public override bool keepWaiting { get { task.Wait(); return false; } }

        public WWW(string url) : this(url, new HttpRequestMessage(HttpMethod.Get, url)) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers) : this(url, Post(url, postData, headers)) { }

        static HttpRequestMessage Post(string url, byte[] data, Dictionary<string, string> headers)
        {
            var m = new HttpRequestMessage(HttpMethod.Post, url) { Content = new ByteArrayContent(data) };
            foreach (var h in headers ?? new Dictionary<string, string>())
                if (!m.Headers.TryAddWithoutValidation(h.Key, h.Value))
                    m.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
            return m;
        }

        WWW(string url, HttpRequestMessage request)
        {
            this.url = url;
            task = Send(request);
        }

        async Task Send(HttpRequestMessage request)
        {
            try
            {
                using (var r = await client.SendAsync(request))
                {
                    bytes = await r.Content.ReadAsByteArrayAsync();
                    if (!r.IsSuccessStatusCode) error = (int)r.StatusCode + " " + r.ReasonPhrase;
                }
            }
            catch (Exception e) { error = e.Message; }
        }

        /// <summary>
        /// Does nothing, so an unfinished request keeps running, where Unity's Dispose aborts it.
        /// </summary>
        public void Dispose() { }

        public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
    }
}
