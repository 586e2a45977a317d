// Replacement of BestHTTP: HTTPRequest and HTTPResponse over System.Net.Http.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace BestHTTP
{
    public enum HTTPMethods { Get, Head, Post, Put, Delete, Patch }

    public class HTTPResponse
    {
        public string DataAsText { get; internal set; }
    }

    public class HTTPRequest
    {
        private static readonly HttpClient client = new HttpClient();
        private readonly HttpRequestMessage message;
        private Task<HTTPResponse> sending;

        public byte[] RawData { get; set; }

        public HTTPRequest(Uri uri, HTTPMethods method)
        {
            this.message = new HttpRequestMessage(new HttpMethod(method.ToString().ToUpperInvariant()), uri);
        }

        public void AddHeader(string name, string value) => this.message.Headers.TryAddWithoutValidation(name, value);

        public HTTPRequest Send()
        {
            this.sending ??= this.Receive();
            return this;
        }

        public Task<HTTPResponse> GetHTTPResponseAsync() => this.Send().sending;

        private async Task<HTTPResponse> Receive()
        {
            if (this.RawData != null) this.message.Content = new ByteArrayContent(this.RawData);
            var response = await client.SendAsync(this.message).ConfigureAwait(false);
            // Only the body text is kept; BestHTTP's HTTPResponse also exposes the status code and
            // headers, which this stub drops.
            return new HTTPResponse { DataAsText = await response.Content.ReadAsStringAsync().ConfigureAwait(false) };
        }
    }
}
