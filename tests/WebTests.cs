using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Ha;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

public class WebTests : EngineTest, IDisposable
{
    private const string Reply = "{\"code\":\"120001\",\"message\":\"exists\"}";
    private static readonly byte[] Png = { 0x89, 0x50, 0x4E, 0x47, 13, 10, 26, 10, 0, 0, 0, 13, 0x49, 0x48, 0x44, 0x52, 0, 0, 0, 3, 0, 0, 0, 2, 8, 6, 0, 0, 0 };
    private readonly HttpListener server = new HttpListener();
    private readonly ConcurrentQueue<(string method, string query, string token, string body)> requests = new ConcurrentQueue<(string, string, string, string)>();
    private readonly string url = $"http://127.0.0.1:{FreePort()}/";
    private readonly Dictionary<string, string> token = new Dictionary<string, string> { { "token", "t1" } };

    public WebTests()
    {
        this.server.Prefixes.Add(this.url);
        this.server.Start();
        Task.Run(this.Serve);
    }

    void IDisposable.Dispose()
    {
        this.server.Close();
        this.Dispose();
    }

    private static int FreePort()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    /// <summary>Answers /png with a PNG header, /missing with 404, anything else with a JSON error reply.</summary>
    private async Task Serve()
    {
        while (this.server.IsListening)
        {
            var context = await this.server.GetContextAsync();
            var request = context.Request;
            this.requests.Enqueue((request.HttpMethod, request.Url.Query, request.Headers["token"], new StreamReader(request.InputStream).ReadToEnd()));
            if (request.Url.AbsolutePath == "/missing") context.Response.StatusCode = 404;
            context.Response.OutputStream.Write(request.Url.AbsolutePath == "/png" ? Png : Encoding.UTF8.GetBytes(Reply));
            context.Response.Close();
        }
    }

    [Fact]
    public void GetSendsArgsAndHeadersAndReadsTheReply()
    {
        var args = new Dictionary<string, string> { { "a", "1" }, { "b", "2" } };

        var result = Await(() => WebMgr.Ins.Get(this.url + "user", args, this.token));

        var sent = this.requests.ToArray()[0];
        Assert.Equal(("GET", "?a=1&b=2", "t1"), (sent.method, sent.query, sent.token));
        Assert.False(result.error);
        Assert.Equal("exists", result.GetData<Dictionary<string, string>>()["message"]);
        Assert.Equal(StatusCode.UserNameExist, result.ErrorData.code);
    }

    [Fact]
    public void PostSendsItsBodyAndHeaders()
    {
        Await(() => WebMgr.Ins.Post(this.url, null, this.token, new UploadHandlerRaw(Encoding.UTF8.GetBytes("hello"))));
        Await(() => WebMgr.Ins.Post(this.url));

        var sent = this.requests.ToArray();
        Assert.Equal(("POST", "t1", "hello"), (sent[0].method, sent[0].token, sent[0].body));
        Assert.Equal("", sent[1].body);
    }

    [Fact]
    public void PutGoesThroughBestHttp()
    {
        var response = Await(() => WebMgr.Ins.Put(this.url, null, this.token, new UploadHandlerRaw(Encoding.UTF8.GetBytes("hello"))));

        var sent = this.requests.ToArray()[0];
        Assert.Equal(("PUT", "t1", "hello"), (sent.method, sent.token, sent.body));
        Assert.Equal(Reply, response.DataAsText);
    }

    [Fact]
    public void TexturesAreReadCachedAndMissingOnesAreNull()
    {
        var texture = Await(() => WebMgr.Ins.GetTextureCache(this.url + "png"));
        Assert.Equal((3, 2), (texture.width, texture.height));
        Assert.Same(texture, Await(() => WebMgr.Ins.GetTextureCache(this.url + "png")));
        Assert.Single(this.requests);

        Assert.Null(Await(() => WebMgr.Ins.GetTexture(this.url + "missing")));
        Assert.True(this.Logged(LogType.Error, "404"));
    }

    [Fact]
    public void UnreachableServerOrHttpErrorGivesAnErrorResult()
    {
        var result = Await(() => WebMgr.Ins.Get($"http://127.0.0.1:{FreePort()}/"));

        Assert.True(result.error);
        Assert.True(this.Logged(LogType.Error, "Error [http://127.0.0.1"));
        Assert.True(Await(() => WebMgr.Ins.Get(this.url + "missing")).error);
    }
}
