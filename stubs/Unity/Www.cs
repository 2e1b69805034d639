// Stand-in for Unity's WWW and WWWForm: real HTTP through System.Net.Http on a background task.
// Every http(s) URL goes to env APP_SERVER instead (path and query kept, host dropped); no other host is called.
// A request's result becomes visible (isDone) at the start of the next frame: Engine.RunFrame waits for requests
// in flight, so runs repeat.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWWForm
    {
        internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        internal List<Tuple<string, byte[], string, string>> files = new List<Tuple<string, byte[], string, string>>();

        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
        public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, null, null); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            files.Add(Tuple.Create(fieldName, contents, fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream"));
        }

        /// <summary>multipart/form-data when binary data was added, else application/x-www-form-urlencoded.</summary>
        internal HttpContent Content()
        {
            if (files.Count == 0) return new FormUrlEncodedContent(fields);
            var m = new MultipartFormDataContent();
            foreach (var f in fields) m.Add(new StringContent(f.Value, Encoding.UTF8), f.Key);
            foreach (var f in files)
            {
                var b = new ByteArrayContent(f.Item2);
                b.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(f.Item4);
                m.Add(b, f.Item1, f.Item3);
            }
            return m;
        }
    }

    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };
        static readonly List<Task> pending = new List<Task>();

        public string url { get; private set; }
        public bool isDone { get; private set; }
        public string error { get; private set; }
        public byte[] bytes { get; private set; }
        public string text { get { return bytes == null ? "" : Encoding.UTF8.GetString(bytes); } }
        /// <summary>
        /// Only 0 or 1 here, while Unity reports fractions as the download runs.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }
        public Dictionary<string, string> responseHeaders { get; private set; }
        bool disposed;

        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(2, 2);
                if (bytes != null) t.LoadImage(bytes);
                return t;
            }
        }

        public WWW(string url) { Send(url, null); }
        public WWW(string url, WWWForm form) { Send(url, form.Content()); }
        public WWW(string url, byte[] postData) { Send(url, new ByteArrayContent(postData)); }

        /// <summary>The address that is really called: APP_SERVER + path and query of an http(s) URL.</summary>
        public static string Redirect(string url)
        {
            var server = Environment.GetEnvironmentVariable("APP_SERVER");
            Uri u;
            if (!Uri.TryCreate(url, UriKind.Absolute, out u) || (u.Scheme != "http" && u.Scheme != "https")) return url;
            if (string.IsNullOrEmpty(server)) return null;
            return server.TrimEnd('/') + u.PathAndQuery;
        }

        void Send(string url, HttpContent content)
        {
            this.url = url;
            responseHeaders = new Dictionary<string, string>();
            var target = Redirect(url);
            if (target == null) { Engine.Post(() => Finish(null, "APP_SERVER is not set: no request to " + url)); return; }
            var task = Task.Run(async () =>
            {
                try
                {
                    var req = new HttpRequestMessage(content == null ? HttpMethod.Get : HttpMethod.Post, target) { Content = content };
                    using (var res = await client.SendAsync(req))
                    {
                        var body = await res.Content.ReadAsByteArrayAsync();
                        var headers = new Dictionary<string, string>();
                        foreach (var h in res.Headers) headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                        foreach (var h in res.Content.Headers) headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                        string err = res.IsSuccessStatusCode ? null : (int)res.StatusCode + " " + res.ReasonPhrase;
                        Engine.Post(() => { responseHeaders = headers; Finish(body, err); });
                    }
                }
                catch (Exception e)
                {
                    // The client's 60-second timeout shows up as a canceled task and gives this
                    // message. Unity's WWW sets no timeout of its own.
                    var msg = e is TaskCanceledException ? "Request timeout" : e.Message;
                    Engine.Post(() => Finish(null, msg));
                }
            });
            lock (pending) pending.Add(task);
        }

        void Finish(byte[] body, string err)
        {
            if (disposed) return;
            bytes = body ?? new byte[0];
            error = err;
            isDone = true;
        }

        /// <summary>Engine: waits (up to 60 s) for the requests in flight, whose results are then posted to the frame.</summary>
        internal static void AwaitPending()
        {
            Task[] tasks;
            lock (pending) { tasks = pending.ToArray(); pending.Clear(); }
            if (tasks.Length > 0) Task.WaitAll(tasks, TimeSpan.FromSeconds(60));
        }

        /// <summary>
        /// Only marks the object, so the request keeps running and Finish drops its result, while
        /// Unity's Dispose aborts a download still in progress.
        /// </summary>
        public void Dispose() { disposed = true; }
    }
}
