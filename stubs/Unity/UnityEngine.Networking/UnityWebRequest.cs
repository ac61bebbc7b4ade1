// Stand-in for UnityEngine.Networking.UnityWebRequest: real HTTP via System.Net.Http to the hosts that MPE_HOSTS maps to 127.0.0.1, finished at a frame start.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public enum Result
        {
            InProgress,
            Success,
            ConnectionError,
            ProtocolError,
            DataProcessingError
        }

        /// <summary>
        /// Redirects are not followed here, so a 3xx response ends as a success with that code,
        /// whereas Unity follows them up to its redirectLimit.
        /// </summary>
        private static readonly HttpClient Client = new HttpClient(new SocketsHttpHandler
        {
            AutomaticDecompression = DecompressionMethods.None,
            AllowAutoRedirect = false,
            UseProxy = false
        })
        { Timeout = System.Threading.Timeout.InfiniteTimeSpan };

        private static readonly List<UnityWebRequest> Pending = new List<UnityWebRequest>();
        private static readonly TimeSpan FrameWait = TimeSpan.FromSeconds(10);

        private readonly Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private Task<(long code, byte[] body, string error, Result result)> task;
        private UnityWebRequestAsyncOperation operation;

        static UnityWebRequest()
        {
            EngineLoop.BeforeFrame += FinishPending;
            EngineLoop.Resetting += Pending.Clear;
        }

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public string url { get; set; }

        public string method { get; set; }

        public bool useHttpContinue { get; set; } = true;

        public DownloadHandler downloadHandler { get; set; }

        public UploadHandler uploadHandler { get; set; }

        public bool isDone { get; private set; }

        public string error { get; private set; }

        public long responseCode { get; private set; }

        public Result result { get; private set; } = Result.InProgress;

        public bool isNetworkError => result == Result.ConnectionError || result == Result.DataProcessingError;

        public bool isHttpError => result == Result.ProtocolError;

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerBuffer() };

        /// <summary>
        /// The content type is fixed to URL-encoded here, whereas Unity takes it from the form's
        /// own headers, which give multipart/form-data when binary data was added.
        /// </summary>
        public static UnityWebRequest Post(string uri, WWWForm formData) => new UnityWebRequest(uri, "POST")
        {
            downloadHandler = new DownloadHandlerBuffer(),
            uploadHandler = new UploadHandlerRaw(formData.data) { contentType = "application/x-www-form-urlencoded" }
        };

        /// <summary>
        /// Any header is stored here, even one set after the request was sent, whereas Unity throws
        /// for a header set after sending.
        /// </summary>
        public void SetRequestHeader(string name, string value) => headers[name] = value;

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (operation != null)
            {
                throw new InvalidOperationException("UnityWebRequest has already been sent; its method cannot be changed");
            }
            operation = new UnityWebRequestAsyncOperation(this);
            HttpRequestMessage message = BuildMessage();
            task = message == null
                ? Task.FromResult((0L, Array.Empty<byte>(), "Cannot resolve destination host", Result.ConnectionError))
                : Task.Run(() => Exchange(message));
            Pending.Add(this);
            return operation;
        }

        public AsyncOperation Send() => SendWebRequest();

        /// <summary>
        /// The body is empty here, so a request in flight is not aborted, whereas Unity's Dispose
        /// aborts it and frees its native memory.
        /// </summary>
        public void Dispose()
        {
        }

        // A host that MPE_HOSTS maps (host=http://127.0.0.1:PORT;...) is reached at that local address with its Host header
        // kept; any other host is unknown, as it would be offline.
        private HttpRequestMessage BuildMessage()
        {
            if (!Uri.TryCreate(url, UriKind.Absolute, out Uri uri))
            {
                return null;
            }
            string mapping = (Environment.GetEnvironmentVariable("MPE_HOSTS") ?? "")
                .Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                .Select(entry => entry.Split('=', 2))
                .Where(pair => pair.Length == 2 && string.Equals(pair[0].Trim(), uri.Host, StringComparison.OrdinalIgnoreCase))
                .Select(pair => pair[1].Trim())
                .FirstOrDefault();
            if (mapping == null || !Uri.TryCreate(mapping, UriKind.Absolute, out Uri target)
                || !(target.IsLoopback && (target.Scheme == "http" || target.Scheme == "https")))
            {
                return null;
            }
            var message = new HttpRequestMessage(new HttpMethod(method), new UriBuilder(uri) { Scheme = target.Scheme, Host = target.Host, Port = target.Port }.Uri);
            message.Headers.Host = uri.IsDefaultPort ? uri.Host : uri.Authority;
            message.Headers.ExpectContinue = useHttpContinue && uploadHandler != null;
            if (uploadHandler != null)
            {
                message.Content = new ByteArrayContent(uploadHandler.data ?? Array.Empty<byte>());
                if (uploadHandler.contentType != null)
                {
                    message.Content.Headers.TryAddWithoutValidation("Content-Type", uploadHandler.contentType);
                }
            }
            foreach (KeyValuePair<string, string> header in headers)
            {
                if (!message.Headers.TryAddWithoutValidation(header.Key, header.Value) && message.Content != null)
                {
                    message.Content.Headers.Remove(header.Key);
                    message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
            }
            return message;
        }

        private static async Task<(long, byte[], string, Result)> Exchange(HttpRequestMessage message)
        {
            try
            {
                using HttpResponseMessage response = await Client.SendAsync(message);
                byte[] body = await response.Content.ReadAsByteArrayAsync();
                int code = (int)response.StatusCode;
                return code >= 400
                    ? (code, body, $"HTTP/1.1 {code} {response.ReasonPhrase}", Result.ProtocolError)
                    : (code, body, null, Result.Success);
            }
            catch (Exception)
            {
                return (0L, Array.Empty<byte>(), "Cannot connect to destination host", Result.ConnectionError);
            }
        }

        private static void FinishPending()
        {
            foreach (UnityWebRequest request in Pending.ToArray())
            {
                // Each unfinished request blocks the frame for up to ten seconds here and then
                // waits for a later frame, whereas Unity's main thread never waits on a request.
                if (!request.task.Wait(FrameWait))
                {
                    continue;
                }
                (long code, byte[] body, string failure, Result outcome) = request.task.Result;
                Pending.Remove(request);
                request.responseCode = code;
                request.error = failure;
                request.result = outcome;
                request.downloadHandler?.Receive(body);
                request.isDone = true;
                request.operation.Complete();
            }
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation(UnityWebRequest request)
        {
            webRequest = request;
        }

        public UnityWebRequest webRequest { get; }
    }

    public static class UnityWebRequestTexture
    {
        /// <summary>
        /// The nonReadable argument is ignored here, whereas Unity keeps no CPU-side copy of a
        /// texture loaded with it set to true.
        /// </summary>
        public static UnityWebRequest GetTexture(string uri, bool nonReadable) => new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerTexture() };
    }

    public abstract class DownloadHandler
    {
        public byte[] data { get; private set; }

        public string text => data == null ? null : System.Text.Encoding.UTF8.GetString(data);

        internal virtual void Receive(byte[] body) => data = body;
    }

    public class DownloadHandlerBuffer : DownloadHandler
    {
    }

    public class DownloadHandlerTexture : DownloadHandler
    {
        public Texture2D texture { get; private set; }

        internal override void Receive(byte[] body)
        {
            base.Receive(body);
            texture = new Texture2D(2, 2);
            texture.LoadImage(body);
        }
    }

    public abstract class UploadHandler
    {
        public byte[] data { get; protected set; }

        public string contentType { get; set; }
    }

    public class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data)
        {
            this.data = data;
        }
    }
}
