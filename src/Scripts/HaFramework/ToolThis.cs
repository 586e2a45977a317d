/*
 * Extension helpers: fetch-or-add a component, reparent with a reset, bracket a log tag, and JSON
 * deserialisation whose resolver lets properties with non-public setters be filled.
 */
namespace Ha
{
    using System.Reflection;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Serialization;
    using UnityEngine;

    /// <summary>
    /// 扩展方法
    /// </summary>
    public static class ToolThis
    {
        public static T GetOrAddCom<T>(this GameObject go) where T : Component
        {
            var com = go.GetComponent<T>();
            // The ternary uses Unity's truth test on Object rather than a plain null check, so a
            // component Unity reports as destroyed counts as absent and a fresh one is added.
            return com ? com : go.AddComponent<T>();
        }

        /// <summary>
        /// 设置父节点并重置位置和缩放
        /// </summary>
        public static void SetParentReset(this Transform trans, Transform parent)
        {
            // Rotation is not reset here, only position and scale.
            trans.SetParent(parent, false);
            trans.localPosition = Vector3.zero;
            trans.localScale = Vector3.one;
        }

        /// <summary>
        /// 日志格式
        /// </summary>
        public static string Format(this string str)
        {
            // Example: "Net".Format() gives "[Net]".
            return "[" + str + "]";
        }

        /// <summary>
        /// Built once and shared by every FromJson call.
        /// </summary>
        private static readonly JsonSerializerSettings jsonSettings = new JsonSerializerSettings { ContractResolver = new NonPublicSetterResolver() };

        /// <summary>
        /// json反序列化，非公开的set也会赋值
        /// </summary>
        public static T FromJson<T>(this string json)
        {
            return JsonConvert.DeserializeObject<T>(json, jsonSettings);
        }

        private class NonPublicSetterResolver : DefaultContractResolver
        {
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                // Json.NET's default writes only through public setters; this also marks writable
                // any property that has a setter at all, so public string Id { get; private set; }
                // gets filled. Fields and get-only properties keep the base result.
                property.Writable |= (member as PropertyInfo)?.SetMethod != null;
                return property;
            }
        }
    }
}
