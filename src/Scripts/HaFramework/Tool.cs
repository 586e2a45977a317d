/*
 * Helpers for object creation and local JSON files: a new GameObject parented at the parent's
 * origin, a prefab loaded asynchronously then instantiated, and typed data read from or written to
 * paths built under persistentDataPath.
 */
namespace Ha
{
    using System.IO;
    using Cysharp.Threading.Tasks;
    using Newtonsoft.Json;
    using UnityEngine;

    /// <summary>
    /// 工具
    /// </summary>
    public static class Tool
    {
        /// <summary>
        /// 新建物体并添加组件
        /// </summary>
        public static T NewObjectAddCom<T>(string name, Transform parent) where T : Component
        {
            var go = new GameObject(name);
            go.transform.SetParentReset(parent);
            return go.AddComponent<T>();
        }

        /// <summary>
        /// 加载同名预制体，实例化并获取组件
        /// </summary>
        public static async UniTask<T> CreateObjGetCom<T>(string name) where T : Component
        {
            var prefab = await AssetMgr.Ins.LoadAssetAsync<GameObject>(name);
            // The copy has no parent, and GetComponent looks only on its root, so a component
            // sitting on a child gives null.
            return Asset.Instantiate(prefab).GetComponent<T>();
        }

        /// <summary>
        /// 本地存储路径
        /// </summary>
        public static string ToPath(string folder, string file)
        {
            return Path.Combine(Application.persistentDataPath, folder, file);
        }

        /// <summary>
        /// 读取文件，文件不存在返回空
        /// </summary>
        public static T LoadFile<T>(string path)
        {
            // A missing file gives default(T), null for classes; reading goes through FromJson, so
            // properties with non-public setters are filled too.
            return File.Exists(path) ? File.ReadAllText(path).FromJson<T>() : default;
        }

        public static void SaveFile<T>(T data, string path)
        {
            // Creates any missing folders along the path first; WriteAllText then replaces an
            // existing file whole.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonConvert.SerializeObject(data));
        }
    }
}
