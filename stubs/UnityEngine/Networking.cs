// Stands in for the Unity engine's networking: UnityWebRequest, UnityWebRequestTexture, WWW, WWWForm (real HTTP via HttpClient).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    internal static class Http
    {
        /// <summary>
        /// Every request shares this 30-second limit, so a UnityWebRequest with timeout 0, and any
        /// WWW, still fails with "Request timeout" after 30 s. In Unity, a timeout of 0 means no
        /// timeout at all.
        /// </summary>
        internal static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        internal class Result { public long code; public byte[] data; public string error; }

        /// <summary>Sends on a worker; `done` runs on the main loop (Engine.Post).</summary>
        internal static void Send(string method, string url, byte[] body, string contentType, Dictionary<string, string> headers, Action<Result> done, int timeoutSeconds = 0)
        {
            Interlocked.Increment(ref Engine.inFlight);
            var target = Engine.Redirect(url);
            Task.Run(async () =>
            {
                var r = new Result();
                try
                {
                    var req = new HttpRequestMessage(new HttpMethod(method), target);
                    if (body != null)
                    {
                        req.Content = new ByteArrayContent(body);
                        if (contentType != null) req.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
                    }
                    if (headers != null)
                        foreach (var h in headers)
                            if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value) && req.Content != null)
                            { req.Content.Headers.Remove(h.Key); req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value); }
                    using var cts = new CancellationTokenSource(timeoutSeconds > 0 ? TimeSpan.FromSeconds(timeoutSeconds) : Timeout.InfiniteTimeSpan);
                    using var resp = await client.SendAsync(req, cts.Token);
                    r.code = (long)resp.StatusCode;
                    r.data = await resp.Content.ReadAsByteArrayAsync();
                    if (r.code >= 400) r.error = "HTTP/1.1 " + r.code + " " + resp.ReasonPhrase;
                }
                catch (Exception e)
                {
                    r.code = 0;
                    r.data = new byte[0];
                    r.error = e is TaskCanceledException ? "Request timeout" : "Cannot connect to destination host";
                }
                Engine.Post(() => { Interlocked.Decrement(ref Engine.inFlight); done(r); });
            });
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

        readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        byte[] body;
        string contentType;
        public string url { get; set; }
        public string method { get; set; } = "GET";
        public DownloadHandler downloadHandler { get; set; }
        /// <summary>Seconds; 0 = the client's default (30 s).</summary>
        public int timeout { get; set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isDone { get; private set; }
        public Result result { get; private set; } = Result.InProgress;
        public bool isNetworkError => result == Result.ConnectionError;
        public bool isHttpError => result == Result.ProtocolError;

        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler)
        { this.url = url; this.method = method; this.downloadHandler = downloadHandler; }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET", new DownloadHandlerBuffer());
        public static UnityWebRequest Post(string uri, WWWForm formData)
            => new UnityWebRequest(uri, "POST", new DownloadHandlerBuffer()) { body = formData.data, contentType = formData.contentType };
        public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields)
        {
            var f = new WWWForm();
            foreach (var kv in formFields) f.AddField(kv.Key, kv.Value);
            return Post(uri, f);
        }

        public void SetRequestHeader(string name, string value) => headers[name] = value;
        /// <summary>Lets go of the body and, with its download handler, of the answer.</summary>
        public void Dispose() { body = null; downloadHandler?.Dispose(); }

        /// <summary>Real HTTP on a worker (URL through Engine.Redirect); the result lands inside a frame.</summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            // Calling SendWebRequest again sends the request a second time and returns a new
            // operation, whereas Unity throws InvalidOperationException once a request has been
            // sent.
            var op = new UnityWebRequestAsyncOperation { webRequest = this };
            Http.Send(method, url, body, contentType, headers, r =>
            {
                responseCode = r.code;
                error = r.error;
                // DataProcessingError is never set here: a status of 400 or above gives
                // ProtocolError, status 0 gives ConnectionError, and anything else gives Success,
                // even when the download handler cannot use the data. Unity reports that last case
                // as DataProcessingError.
                result = r.code == 0 ? Result.ConnectionError : r.code >= 400 ? Result.ProtocolError : Result.Success;
                downloadHandler?.Receive(r.data ?? new byte[0]);
                isDone = true;
                op.isDone = true;
            }, timeout);
            return op;
        }
    }

    public class DownloadHandler : IDisposable
    {
        byte[] bytes = new byte[0];
        public void Dispose() { bytes = new byte[0]; }
        public byte[] data => bytes;
        public string text => Encoding.UTF8.GetString(bytes);
        internal virtual void Receive(byte[] data) { bytes = data; }
    }
    public class DownloadHandlerBuffer : DownloadHandler { }

    public class DownloadHandlerTexture : DownloadHandler
    {
        public Texture2D texture { get; private set; }
        internal override void Receive(byte[] data)
        {
            base.Receive(data);
            texture = new Texture2D(2, 2);
            texture.LoadImage(data);
        }
        public static Texture2D GetContent(UnityWebRequest www) => (www.downloadHandler as DownloadHandlerTexture)?.texture;
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) => new UnityWebRequest(uri, "GET", new DownloadHandlerTexture());
    }
}

namespace UnityEngine
{
    using UnityEngine.Networking;

    public class WWWForm
    {
        readonly List<(string name, byte[] data, string fileName, string mime)> fields = new();
        readonly string boundary = "----standin" + Guid.NewGuid().ToString("N");
        bool multipart;

        public void AddField(string fieldName, string value) => fields.Add((fieldName, Encoding.UTF8.GetBytes(value ?? ""), null, null));
        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            multipart = true;
            fields.Add((fieldName, contents ?? new byte[0], fileName ?? (fieldName + ".dat"), mimeType ?? "application/octet-stream"));
        }

        internal string contentType => multipart ? "multipart/form-data; boundary=\"" + boundary + "\"" : "application/x-www-form-urlencoded";
        /// <summary>url-encoded, or multipart when binary data was added.</summary>
        public byte[] data
        {
            get
            {
                if (!multipart)
                    return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => WWW.EscapeURL(f.name) + "=" + WWW.EscapeURL(Encoding.UTF8.GetString(f.data)))));
                var ms = new System.IO.MemoryStream();
                void W(string s) { var b = Encoding.UTF8.GetBytes(s); ms.Write(b, 0, b.Length); }
                foreach (var f in fields)
                {
                    W("--" + boundary + "\r\n");
                    if (f.fileName == null) W("Content-Disposition: form-data; name=\"" + f.name + "\"\r\nContent-Type: text/plain; charset=\"utf-8\"\r\n\r\n");
                    else W("Content-Disposition: form-data; name=\"" + f.name + "\"; filename=\"" + f.fileName + "\"\r\nContent-Type: " + f.mime + "\r\n\r\n");
                    ms.Write(f.data, 0, f.data.Length);
                    W("\r\n");
                }
                W("--" + boundary + "--\r\n");
                return ms.ToArray();
            }
        }
    }

    /// <summary>Old-style request: starts at once (GET, or POST with a form); yield it in a coroutine until isDone.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        byte[] _bytes = new byte[0];
        Texture2D _texture;
        public bool isDone { get; private set; }
        public string error { get; private set; }
        public byte[] bytes => _bytes;
        public string text => Encoding.UTF8.GetString(_bytes);
        public Texture2D texture { get { if (_texture == null) { _texture = new Texture2D(2, 2); _texture.LoadImage(_bytes); } return _texture; } }
        public override bool keepWaiting => !isDone;

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, form.contentType) { }
        WWW(string url, byte[] body, string contentType)
        {
            Http.Send(body == null ? "GET" : "POST", url, body, contentType, null, r =>
            {
                _bytes = r.data ?? new byte[0];
                error = r.error;
                isDone = true;
            });
        }

        public static string EscapeURL(string s) => System.Net.WebUtility.UrlEncode(s ?? "");
        /// <summary>Lets go of the answer.</summary>
        public void Dispose() { _bytes = new byte[0]; }
    }
}
