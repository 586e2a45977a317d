/*
 * Base component for framework objects: empty virtual lifecycle hooks that subclasses such as
 * UIConfirm override, calling base first, plus helpers to toggle the object, restart a named
 * coroutine and destroy it.
 */
namespace Ha
{
    using UnityEngine;

    /// <summary>
    /// 实体基类
    /// </summary>
    public class Entity : MonoBehaviour
    {
        protected virtual void Awake() { }

        protected virtual void Start() { }

        protected virtual void OnEnable() { }

        protected virtual void OnDisable() { }

        protected virtual void OnDestroy() { }

        /// <summary>
        /// 显示|隐藏
        /// </summary>
        public void Show(bool show)
        {
            this.gameObject.SetActive(show);
        }

        /// <summary>
        /// 停止并重新开始协程
        /// </summary>
        public void StopAndStartCor(string methodName, object value)
        {
            // Stopping first keeps a single run of that named coroutine going.
            this.StopCoroutine(methodName);
            this.StartCoroutine(methodName, value);
        }

        /// <summary>
        /// 销毁自身物体
        /// </summary>
        public void Destroy()
        {
            // Destroys the whole GameObject, so every component on it goes, not just this one.
            Destroy(this.gameObject);
        }
    }
}
