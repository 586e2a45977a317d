/*
 * Wraps synchronous loading from the Resources folder and prefab instantiation, and adds an
 * awaitable loader reached through AssetMgr.Ins.
 */
namespace Ha
{
    using Cysharp.Threading.Tasks;
    using UnityEngine;

    /// <summary>
    /// 资源加载
    /// </summary>
    public static class Asset
    {
        public static T Load<T>(string path) where T : Object
        {
            return Resources.Load<T>(path);
        }

        public static GameObject Instantiate(GameObject prefab, Transform parent = null, bool worldPositionStays = true)
        {
            // When a parent is given, true keeps the copy's world pose; Framework passes false so
            // UIRoot takes its parent's local frame.
            return Object.Instantiate(prefab, parent, worldPositionStays);
        }
    }

    /// <summary>
    /// 异步资源加载
    /// </summary>
    public class AssetMgr : Entity
    {
        public static new AssetMgr Ins => Singleton<AssetMgr>.Ins;

        public async UniTask<T> LoadAssetAsync<T>(string name) where T : Object
        {
            var request = Resources.LoadAsync<T>(name);
            await request;
            // The cast gives null both when nothing was found and when the asset is not a T.
            return request.asset as T;
        }
    }
}
