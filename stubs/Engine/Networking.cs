// Stand-in for UnityEngine.Networking: requests are sent with HttpClient and the coroutine resumes
// when the answer is in.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    /// <summary>
    /// Dispose does nothing here, unlike Unity, where it releases the request's native resources
    /// and its handlers.
    /// </summary>
    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError }

        public const string kHttpVerbGET = "GET";
        public const string kHttpVerbPOST = "POST";

        /// <summary>
        /// Every request here times out after 30 seconds and then ends as a connection error,
        /// unlike Unity, whose request timeout defaults to zero, which means no limit.
        /// </summary>
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        private readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        private readonly string url;
        private readonly string method;

        public UploadHandler uploadHandler;
        public DownloadHandler downloadHandler;

        public Result result { get; private set; } = Result.InProgress;
        public string error { get; private set; }
        public long responseCode { get; private set; }

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public static UnityWebRequest Get(string url)
        {
            return new UnityWebRequest(url, kHttpVerbGET) { downloadHandler = new DownloadHandlerBuffer() };
        }

        public static UnityWebRequest Post(string url, WWWForm form)
        {
            var body = new FormUrlEncodedContent(form.fields);
            var request = new UnityWebRequest(url, kHttpVerbPOST) { downloadHandler = new DownloadHandlerBuffer() };
            request.uploadHandler = new UploadHandlerRaw(body.ReadAsByteArrayAsync().Result) { contentType = "application/x-www-form-urlencoded" };
            return request;
        }

        /// <summary>
        /// Of the headers stored here, only Content-Type is ever sent, and only when there is an
        /// upload handler, unlike Unity, which sends every header set this way.
        /// </summary>
        public void SetRequestHeader(string name, string value) { headers[name] = value; }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            return new UnityWebRequestAsyncOperation(Send());
        }

        private async Task Send()
        {
            try
            {
                using var message = new HttpRequestMessage(new HttpMethod(method), url);
                if (uploadHandler != null)
                {
                    message.Content = new ByteArrayContent(uploadHandler.data);
                    headers.TryGetValue("Content-Type", out string contentType);
                    message.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(contentType ?? uploadHandler.contentType);
                }
                using HttpResponseMessage response = await client.SendAsync(message);
                responseCode = (long)response.StatusCode;
                byte[] data = await response.Content.ReadAsByteArrayAsync();
                if (downloadHandler != null) downloadHandler.data = data;
                if (responseCode >= 400)
                {
                    error = $"HTTP/1.1 {responseCode} {response.ReasonPhrase}";
                    result = Result.ProtocolError;
                }
                else
                {
                    result = Result.Success;
                }
            }
            catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException)
            {
                error = "Cannot connect to destination host";
                result = Result.ConnectionError;
            }
        }

        public void Dispose() { }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        private readonly Task task;

        internal UnityWebRequestAsyncOperation(Task task) { this.task = task; }

        public override bool isDone { get { return task.IsCompleted; } }
    }

    public abstract class UploadHandler
    {
        internal byte[] data;
        public string contentType = "application/octet-stream";
    }

    public class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }

    public abstract class DownloadHandler
    {
        internal byte[] data = new byte[0];

        public string text { get { return Encoding.UTF8.GetString(data); } }
    }

    public class DownloadHandlerBuffer : DownloadHandler { }
}
