/*
 * Two singleton helpers. Singleton<T> resolves its instance lazily on first access: it reuses a T
 * already in the scene or, failing that, creates one under a shared root object that persists
 * across scene loads. SingletonMono<T> is instead registered by the component's own Awake and
 * cleared in its OnDestroy, so its Ins stays null until such an object has woken.
 */
namespace Ha
{
    using System;
    using UnityEngine;
    public class Singleton<T> where T : MonoBehaviour
    {
        /// <summary>
        /// 资源引用
        /// </summary>
        private static T ins;
        public static T Ins
        {
            get
            {
                // Outside play mode nothing is looked up or created; callers get null after an
                // error is logged.
                if (!Application.isPlaying)
                {
                    Log.Error($"单例 [{typeof(T).Name}] 已在应用程序退出时销毁. 不会再次创建-返回null", false);
                    return null;
                }

                lock (_lock)
                {
                    if (ins == null)
                    {
                        T[] instances = UnityEngine.Object.FindObjectsOfType<T>();

                        // With duplicates, the error is logged and the first instance found is
                        // used anyway; with none, a new object named after T is created.
                        if (instances.Length > 1)
                        {
                            Log.Error($"单例 [{typeof(T).Name}] 不应该超过1个实例", false);
                            ins = instances[0];
                        }
                        else if (instances.Length == 1)
                        {
                            ins = instances[0];
                        }
                        else
                        {
                            // 在场景中未找到单例，创建一个新的在单例根目录下
                            ins = Tool.NewObjectAddCom<T>(typeof(T).Name, Root.transform);
                        }
                    }

                    return ins;
                }
            }
        }

        private static object _lock = new object();

        private static GameObject root;
        public static GameObject Root
        {
            get
            {
                if (root == null)
                {
                    // Reuses a root named by SINGTON if one exists; otherwise creates it, keeps it
                    // across scene loads and parents it under the Framework object when that
                    // exists.
                    root = GameObject.Find(SINGTON);

                    if (root == null)
                    {
                        root = new GameObject(SINGTON);
                        UnityEngine.Object.DontDestroyOnLoad(root);
                        if (Framework.Ins)
                        {
                            ToolThis.SetParentReset(root.transform, Framework.Ins.transform);
                        }
                    }
                }

                return root;
            }
        }
        private const string SINGTON = "Sington";
    }

    public class SingletonMono<T> : Entity where T : MonoBehaviour
    {
        private static T ins;
        public static T Ins => ins;

        protected override void Awake()
        {
            base.Awake();

            // A second instance logs an error and leaves Ins pointing at the first.
            if (ins != null)
            {
                Log.Error("单例 [" + typeof(T).Name + "] 重复创建", false);
                return;
            }

            ins = this as T;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            
            // Only the registered instance clears Ins, so destroying a rejected duplicate leaves
            // the first one in place.
            if (ins != this)
            {
                Log.Error("单例 [" + typeof(T).Name + "] 重复销毁", false);
                return;
            }

            ins = null;
        }
    }
}
