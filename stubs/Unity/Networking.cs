// Stand-in for UnityEngine.Networking: UnityWebRequest does real HTTP through HttpClient. Its
// completion is handed to the frame loop, as the engine does, and the simulated clock waits for it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityStandIn;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }
        public const string kHttpVerbGET = "GET", kHttpVerbPOST = "POST", kHttpVerbPUT = "PUT", kHttpVerbDELETE = "DELETE", kHttpVerbHEAD = "HEAD", kHttpVerbCREATE = "CREATE";

        private static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { AllowAutoRedirect = true }) { Timeout = Timeout.InfiniteTimeSpan };
        private readonly Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, string> responseHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public string url;
        public string method = kHttpVerbGET;
        public UploadHandler uploadHandler;
        public DownloadHandler downloadHandler;
        public int timeout;
        /// <summary>
        /// This stub never reads redirectLimit, so redirects follow SocketsHttpHandler's own limit,
        /// whereas Unity stops at this count.
        /// </summary>
        public int redirectLimit = 32;
        public bool disposeDownloadHandlerOnDispose = true, disposeUploadHandlerOnDispose = true;
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public Result result { get; private set; } = Result.InProgress;
        public bool isDone { get; private set; }
        public bool isNetworkError => result == Result.ConnectionError;
        public bool isHttpError => result == Result.ProtocolError;
        /// <summary>
        /// In this stub, progress jumps from 0 to 1 at the finish, whereas Unity reports the
        /// fraction transferred so far.
        /// </summary>
        public float downloadProgress => isDone ? 1f : 0f;
        public float uploadProgress => isDone ? 1f : 0f;

        public UnityWebRequest() { }
        public UnityWebRequest(string url) { this.url = url; }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url;
            this.method = method;
            this.downloadHandler = downloadHandler;
            this.uploadHandler = uploadHandler;
        }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);
        public static UnityWebRequest Delete(string uri) => new UnityWebRequest(uri, kHttpVerbDELETE);
        public static UnityWebRequest Post(string uri, string postData, string contentType) =>
            new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(Encoding.UTF8.GetBytes(postData)) { contentType = contentType });
        public static UnityWebRequest Post(string uri, WWWForm form) =>
            new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(form.Data) { contentType = "application/x-www-form-urlencoded" });
        public static UnityWebRequest Put(string uri, string bodyData) =>
            new UnityWebRequest(uri, kHttpVerbPUT, new DownloadHandlerBuffer(), new UploadHandlerRaw(Encoding.UTF8.GetBytes(bodyData)));
        public static string EscapeURL(string s) => Uri.EscapeDataString(s);

        public void SetRequestHeader(string name, string value) => headers[name] = value;
        public string GetResponseHeader(string name) => responseHeaders.TryGetValue(name, out string v) ? v : null;
        public Dictionary<string, string> GetResponseHeaders() => new Dictionary<string, string>(responseHeaders);

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var op = new UnityWebRequestAsyncOperation { webRequest = this };
            SynchronizationContext main = SynchronizationContext.Current;
            Engine.RequestStarted();
            Task.Run(async () =>
            {
                try { await Send(); }
                finally
                {
                    if (main != null) main.Post(_ => Finish(op), null);
                    else Finish(op);
                    Engine.RequestEnded();
                }
            });
            return op;
        }

        private void Finish(UnityWebRequestAsyncOperation op)
        {
            isDone = true;
            op.Complete();
        }

        private async Task Send()
        {
            if (url != null && (url.StartsWith("file://") || System.IO.Path.IsPathRooted(url)))
            {
                ReadFile(url.StartsWith("file://") ? new Uri(url).LocalPath : url);
                return;
            }
            try
            {
                using var message = new HttpRequestMessage(new HttpMethod(method), url);
                if (uploadHandler != null)
                {
                    message.Content = new ByteArrayContent(uploadHandler.data ?? new byte[0]);
                    string type = headers.TryGetValue("Content-Type", out string ct) ? ct : uploadHandler.contentType;
                    if (type != null) message.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(type);
                }
                foreach (var h in headers.Where(h => !h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)))
                    message.Headers.TryAddWithoutValidation(h.Key, h.Value);
                using var cts = timeout > 0 ? new CancellationTokenSource(TimeSpan.FromSeconds(timeout)) : new CancellationTokenSource();
                using HttpResponseMessage response = await client.SendAsync(message, cts.Token).ConfigureAwait(false);
                byte[] body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                responseCode = (long)response.StatusCode;
                foreach (var h in response.Headers.Concat(response.Content.Headers)) responseHeaders[h.Key] = string.Join(",", h.Value);
                downloadHandler?.Receive(body);
                if (response.IsSuccessStatusCode) result = Result.Success;
                else
                {
                    result = Result.ProtocolError;
                    error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase;
                }
            }
            catch (OperationCanceledException)
            {
                result = Result.ConnectionError;
                error = "Request timeout";
            }
            catch (Exception e) when (e is HttpRequestException || e is UriFormatException || e is InvalidOperationException)
            {
                result = Result.ConnectionError;
                error = "Cannot connect to destination host";
            }
        }

        /// <summary>A local file (a path or file:// URL, as StreamingAssets gives on a desktop) is read from disk.</summary>
        private void ReadFile(string path)
        {
            if (System.IO.File.Exists(path))
            {
                responseCode = 200;
                downloadHandler?.Receive(System.IO.File.ReadAllBytes(path));
                result = Result.Success;
            }
            else
            {
                responseCode = 404;
                result = Result.ProtocolError;
                error = "HTTP/1.1 404 Not Found";
            }
        }

        /// <summary>
        /// Abort and Dispose do nothing in this stub. In Unity, Abort ends a request in flight, and
        /// Dispose frees the request and, according to the two dispose flags, its handlers.
        /// </summary>
        public void Abort() { }
        public void Dispose() { }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest;
    }

    public class DownloadHandler : IDisposable
    {
        protected byte[] received;
        public byte[] data => received;
        public virtual string text => received == null ? null : Encoding.UTF8.GetString(received);
        public bool isDone => received != null;
        internal virtual void Receive(byte[] body) => received = body;
        public void Dispose() { }
    }

    public class DownloadHandlerBuffer : DownloadHandler { }

    public class UploadHandler : IDisposable
    {
        public byte[] data { get; protected set; }
        public string contentType;
        public void Dispose() { }
    }

    public class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }
}
