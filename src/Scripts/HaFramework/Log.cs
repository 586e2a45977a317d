/*
 * Thin wrappers over Unity's Debug; Info and Error can drop the stack trace, while Warn always
 * keeps it.
 */
namespace Ha
{
    using UnityEngine;

    /// <summary>
    /// 日志，stack为false时不带堆栈
    /// </summary>
    public static class Log
    {
        public static void Info(string msg, bool stack = true)
        {
            Write(LogType.Log, msg, stack);
        }

        public static void Warn(string msg)
        {
            Debug.LogWarning(msg);
        }

        public static void Error(string msg, bool stack = true)
        {
            Write(LogType.Error, msg, stack);
        }

        private static void Write(LogType type, string msg, bool stack)
        {
            // The fixed "{0}" format stops braces inside msg from being read as placeholders.
            Debug.LogFormat(type, stack ? LogOption.None : LogOption.NoStacktrace, null, "{0}", msg);
        }
    }
}
