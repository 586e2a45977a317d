/*
 * Wraps a finished UnityWebRequest and its flags. Construction logs the URL and response text,
 * always on error and otherwise only when log is set. The body is parsed from JSON only on
 * request.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Ha
{
    public class WebResult
    {
        public bool log;
        public bool error;
        public UnityWebRequest www;

        /// <summary>
        /// 错误数据
        /// </summary>
        public ErrorData ErrorData => GetData<ErrorData>();

        public WebResult()
        {
        }

        /// <summary>
        /// 构造网络结果
        /// </summary>
        /// <param name="www">UnityWebRequest</param>
        public WebResult(bool log, bool error, UnityWebRequest www)
        {
            this.log = log;
            this.error = error;
            this.www = www;
            if (error)
            {
                // The response body is logged here too, since the error text alone may not show
                // what the server sent.
                Log.Error("Error [" + this.www.url + "]" + "\r\n" + this.www.error + "\r\n" + this.www.downloadHandler.text);
            }
            else if (log)
            {
                Log.Info("Result [" + this.www.url + "]" + "\r\n" + this.www.downloadHandler.text);
            }
        }

        /// <summary>
        /// 获得网络结果的数据
        /// </summary>
        public T GetData<T>()
        {
            // Parses the whole response text on every call, and ErrorData goes through this, so
            // each read of it parses again.
            return www.downloadHandler.text.FromJson<T>();
        }
    }
}
