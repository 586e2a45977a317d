/*
 * Wraps HTTP access for textures and data. GET and POST go through UnityWebRequest and are wrapped
 * in a WebResult with an error flag. PUT goes through BestHTTP's HTTPRequest and returns the raw
 * HTTPResponse. Shared helpers apply query arguments and headers before each request is sent.
 * Downloaded textures can be kept in an in-memory dictionary keyed by URL, and the log field
 * controls request logging.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using BestHTTP;

namespace Ha
{
    public class WebMgr : Entity
    {
        /// <summary>
        /// 单例
        /// </summary>
        public static new WebMgr Ins => Singleton<WebMgr>.Ins;

        /// <summary>
        /// 是否打印日志
        /// </summary>
        public bool log = true;

        /// <summary>
        /// Holds textures from GetTextureCache for the lifetime of this manager; nothing in this
        /// class removes entries.
        /// </summary>
        private Dictionary<string, Texture2D> textureCacheDict = new Dictionary<string, Texture2D>();

        /// <summary>
        /// 通过远程地址获取图片，会缓存图片，注意缓存的图片Label使用
        /// </summary>
        public async Task<Texture2D> GetTextureCache(string url)
        {
            if (textureCacheDict.ContainsKey(url))
            {
                return textureCacheDict[url];
            }

            DownloadHandlerTexture downloadHandlerTexture = await GetTexture(url);
            // Failed downloads return null and are not cached, so a later call for the same URL
            // tries again.
            if (downloadHandlerTexture == null)
            {
                return null;
            }

            Texture2D tex = downloadHandlerTexture.texture;
            // Checked again after the await because another call for the same URL may have
            // finished and added the key in the meantime; Add would otherwise throw on the
            // duplicate key.
            if (!textureCacheDict.ContainsKey(url))
            {
                textureCacheDict.Add(url, tex);
            }

            return tex;
        }

        /// <summary>
        /// 通过远程地址获取图片，不会缓存图片
        /// </summary>
        public async Task<DownloadHandlerTexture> GetTexture(string url)
        {
            if (log)
            {
                Log.Warn("GetTexture----->" + " [" + url + "]");
            }

            UnityWebRequest www = UnityWebRequestTexture.GetTexture(url);
            await www.SendWebRequest();
            // Network and HTTP errors are logged and turned into a null result rather than an
            // exception.
            if (www.isNetworkError || www.isHttpError)
            {
                Log.Error("GetTexture [" + url + "] error = " + www.error);
                return null;
            }

            return www.downloadHandler as DownloadHandlerTexture;
        }

        /// <summary>
        /// 获取网络数据
        /// </summary>
        /// <param name="url">网络地址</param>
        /// <param name="args">网络参数</param>
        /// <param name="header">请求头</param>
        public async Task<WebResult> Get(string url, Dictionary<string, string> args = null, Dictionary<string, string> header = null)
        {
            if (log)
            {
                Log.Warn("Get-----> " + " [" + url + "]");
            }

            SetArgs(ref url, args);
            UnityWebRequest www = UnityWebRequest.Get(url);
            SetHeader(www, header);
            await www.SendWebRequest();
            // An HTTP error status counts as an error just like a connection failure; WebResult
            // receives the request itself together with the log flag.
            bool error = www.isNetworkError || www.isHttpError;
            return new WebResult(log, error, www);
        }

        /// <summary>
        /// 发送网络数据
        /// </summary>
        /// <param name="url">网络地址</param>
        /// <param name="args">网络参数</param>
        /// <param name="header">请求头</param>
        /// <param name="upload">保存二进制数据</param>
        public async Task<WebResult> Post(string url, Dictionary<string, string> args = null, Dictionary<string, string> header = null, UploadHandlerRaw upload = null)
        {
            if (log)
            {
                Log.Warn("Post-----> " + " [" + url + "]");
            }

            SetArgs(ref url, args);
            // The empty form body is replaced on the next line, so the request's upload handler
            // becomes whatever the caller passed, null included.
            UnityWebRequest www = UnityWebRequest.Post(url, "");
            www.uploadHandler = upload;
            SetHeader(www, header);
            await www.SendWebRequest();
            bool error = www.isNetworkError || www.isHttpError;
            return new WebResult(log, error, www);
        }

        public async Task<HTTPResponse> Put(string url, Dictionary<string, string> args = null, Dictionary<string, string> header = null, UploadHandlerRaw upload = null)
        {
            if (log)
            {
                Log.Warn("Put-----> " + " [" + url + "]");
            }

            SetArgs(ref url, args);
            HTTPRequest request = new HTTPRequest(new Uri(url), HTTPMethods.Put);
            SetHeaderPut(request, header);
            // With no upload, RawData is set to null.
            request.RawData = upload?.data;
            request.Send();
            HTTPResponse response = await request.GetHTTPResponseAsync();
            // The response body is logged as text whether or not the log flag is set.
            Log.Info("Put response----->" + response.DataAsText);
            return response;
        }

        private void SetArgs(ref string url, Dictionary<string, string> args)
        {
            if (args == null)
            {
                return;
            }
            // Builds url?key=value& for each entry and then drops the last character. For example,
            // "api" with {a:1, b:2} becomes "api?a=1&b=2". An empty but non-null dictionary gives
            // "api?", which trims back to "api".
            StringBuilder builder = new StringBuilder(url + "?");
            foreach (string key in args.Keys)
            {
                string value = args[key];
                builder.Append(key + "=" + value + "&");
            }

            url = builder.ToString();
            url = url.Remove(url.Length - 1, 1);
        }

        private void SetHeader(UnityWebRequest www, Dictionary<string, string> header)
        {
            if (header == null)
            {
                return;
            }
            // Each entry is set as a request header; SetHeaderPut does the same for BestHTTP
            // requests through AddHeader.
            foreach (string key in header.Keys)
            {
                string value = header[key];
                www.SetRequestHeader(key, value);
            }
        }

        private void SetHeaderPut(HTTPRequest www, Dictionary<string, string> header)
        {
            if (header == null)
            {
                return;
            }
            foreach (string key in header.Keys)
            {
                string value = header[key];
                www.AddHeader(key, value);
            }
        }
    }
}
