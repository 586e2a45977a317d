// Stand-in for UnityEngine.Networking: real HTTP requests over System.Net.Http.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;

namespace UnityEngine.Networking
{
    public class UploadHandler
    {
        public byte[] data { get; protected set; }
    }

    public class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }

    public class DownloadHandler
    {
        public byte[] data { get; private set; }
        public string text => this.data == null ? "" : Encoding.UTF8.GetString(this.data);
        internal virtual void Receive(byte[] data) => this.data = data;
    }

    public class DownloadHandlerTexture : DownloadHandler
    {
        public Texture2D texture { get; private set; }

        /// <summary>Reads a PNG's size from its header.</summary>
        internal override void Receive(byte[] data)
        {
            base.Receive(data);
            if (data.Length < 24) return;
            // Only a PNG's width and height are read, as big-endian ints at bytes 16 and 20 of the
            // header, and no pixels are decoded. Data shorter than 24 bytes leaves texture null.
            // Unity's DownloadHandlerTexture decodes the image.
            int Read(int at) => data[at] << 24 | data[at + 1] << 16 | data[at + 2] << 8 | data[at + 3];
            this.texture = new Texture2D(Read(16), Read(20)) { bytes = data };
        }
    }

    public class UnityWebRequest
    {
        private static readonly HttpClient client = new HttpClient();
        private readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        private string method;

        public string url { get; private set; }
        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; } = new DownloadHandler();
        public string error { get; private set; }
        public long responseCode { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError => this.responseCode >= 400;

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public static UnityWebRequest Get(string url) => new UnityWebRequest(url, "GET");

        public static UnityWebRequest Post(string url, string postData) =>
            new UnityWebRequest(url, "POST") { uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(postData)) };

        public void SetRequestHeader(string name, string value) => this.headers[name] = value;

        public AsyncOperation SendWebRequest()
        {
            var operation = new AsyncOperation();
            this.Send(operation);
            return operation;
        }

        private async void Send(AsyncOperation operation)
        {
            try
            {
                var request = new HttpRequestMessage(new HttpMethod(this.method), this.url);
                request.Content = this.uploadHandler == null ? null : new ByteArrayContent(this.uploadHandler.data);
                foreach (var h in this.headers)
                {
                    if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value)) request.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
                }
                // With ConfigureAwait(false), the rest of Send can run on a thread-pool thread, so
                // responseCode, error, the handler data and Finish may be set off the main thread.
                // Unity completes requests on its main thread.
                var response = await client.SendAsync(request).ConfigureAwait(false);
                this.responseCode = (long)response.StatusCode;
                this.downloadHandler.Receive(await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false));
                if (this.isHttpError) this.error = $"HTTP/1.1 {this.responseCode} {response.ReasonPhrase}";
            }
            catch (Exception e)
            {
                this.isNetworkError = true;
                this.error = e.Message;
            }
            operation.Finish();
        }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) => new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerTexture() };
    }
}
