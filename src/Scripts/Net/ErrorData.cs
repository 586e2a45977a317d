/*
 * Error body sent by the server, a code string and a message.
 */
namespace Ha
{
    /// <summary>
    /// 服务器错误数据，code对应StatusCode
    /// </summary>
    public class ErrorData
    {
        public string code;
        public string message;
    }
}
