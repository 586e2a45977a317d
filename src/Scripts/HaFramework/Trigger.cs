/*
 * Click relay: Get reuses a Trigger already on the object or adds one, and each pointer click
 * raises onClick with that GameObject.
 */
namespace Ha
{
    using System;
    using UnityEngine;
    using UnityEngine.EventSystems;

    /// <summary>
    /// 点击事件
    /// </summary>
    public class Trigger : MonoBehaviour, IPointerClickHandler
    {
        /// <summary>
        /// A delegate field, so callers add with += and several handlers can share one button.
        /// </summary>
        public Action<GameObject> onClick;

        public static Trigger Get(GameObject go)
        {
            return ToolThis.GetOrAddCom<Trigger>(go);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            this.onClick?.Invoke(this.gameObject);
        }
    }
}
