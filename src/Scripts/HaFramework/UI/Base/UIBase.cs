/*
 * Base behaviour for a UI panel. Opening stores the arguments, stretches the panel to its anchors,
 * brings it to the front, claims the shared mask if configured and plays its AnimSetting open
 * transition. Closing reverses this: it fires and clears closeEvent and passes the mask to the
 * topmost other open panel that wants one. IsOpen is flipped at the start of each transition, not
 * at its end, and HandleMask relies on that.
 */
namespace Ha
{
    using System;
    using Cysharp.Threading.Tasks;
    using DG.Tweening;
    using UnityEngine;
    using UnityEngine.UI;

    [RequireComponent(typeof(AnimSetting))]
    public class UIBase : Entity
    {
        #region MyRegion

        public bool IsOpen { get; set; }
        /// <summary>
        /// Invoked once with the panel's type on Close and then cleared, so callers must register
        /// again for each opening.
        /// </summary>
        public Action<UIType> closeEvent;

        [SerializeField]
        protected UISetting uiSetting;
        public UISetting UISetting => this.uiSetting;

        [SerializeField]
        private UIType type;
        public UIType Type => this.type;

        [SerializeField]
        private UILayer layer;
        public UILayer Layer => this.layer;
        public bool IsMain => this.layer == UILayer.Main;

        private AnimSetting animSetting;
        public AnimSetting AnimSetting => this.animSetting ?? (this.animSetting = ToolThis.GetOrAddCom<AnimSetting>(this.gameObject));

        private RectTransform rectTrans;
        public RectTransform RectTrans => this.rectTrans ?? (this.rectTrans = this.transform as RectTransform);

        protected object[] args;

        #endregion

        #region 基本流程

        public virtual async void Open(params object[] args)
        {
            this.args = args;
            // Zero offsets make the panel's edges match its anchors, so a stretched panel fills
            // its parent.
            this.RectTrans.offsetMin = Vector2.zero;
            this.RectTrans.offsetMax = Vector2.zero;

            this.FocusIn();

            // Uses Unity's object truth test, so a missing button skips the subscription; Open
            // adds the handler once and Close removes it once, so the two calls should stay
            // paired.
            if (this.uiSetting.buttonClose)
            {
                Trigger.Get(uiSetting.buttonClose.gameObject).onClick += this.ClickClose;
            }
        }

        public virtual void Close()
        {
            this.args = null;

            this.FocusOut();

            closeEvent?.Invoke(this.type);
            this.closeEvent = null;

            if (this.uiSetting.buttonClose)
            {
                Trigger.Get(uiSetting.buttonClose.gameObject).onClick -= this.ClickClose;
            }
        }

        public virtual void FocusIn()
        {
            this.ResetUI();

            // The last sibling is drawn on top of the other panels under the same parent.
            this.transform.SetAsLastSibling();
            if (this.uiSetting.needMask)
            {
                UIMask.Ins.SetMask(true, this);
            }

            this.OpenAnim();
        }

        public virtual void FocusOut()
        {
            if (this.uiSetting.needMask)
            {
                UIMask.Ins.SetMask(false, null);
            }

            // CloseAnim clears IsOpen before HandleMask runs, so the scan below cannot pick this
            // panel again.
            this.CloseAnim();
            HandleMask();
        }

        protected virtual void ResetUI() { }
        #endregion

        #region event

        private void OpenAnim()
        {
            this.IsOpen = true;
            this.AnimSetting.OpenAnim();
        }

        private void CloseAnim()
        {
            this.IsOpen = false;
            this.AnimSetting.CloseAnim();
        }

        protected virtual void ClickClose(GameObject sender)
        {
            Close();
        }

        private void HandleMask()
        {
            // Main-layer panels and panels without a mask never hand the mask on.
            if (IsMain || !uiSetting.needMask)
                return;

            // Popups are checked before the main layer, so an open popup gets the mask ahead of
            // any main panel.
            if (!HandleMaskRoot(UIMgr.Ins.LayerPops))
                HandleMaskRoot(UIMgr.Ins.LayerMain);
        }

        private bool HandleMaskRoot(Transform root)
        {
            // Scans from the last child, which is drawn on top, and gives the mask to the first
            // open panel that needs one; returns false when none is found.
            for (int i = root.childCount - 1; i >= 0; i--)
            {
                var child = root.GetChild(i);
                var ui = child.GetComponent<UIBase>();
                if (ui && ui.IsOpen && ui.uiSetting.needMask)
                {
                    UIMask.Ins.SetMask(true, ui);
                    return true;
                }
            }

            return false;
        }

        #endregion
    }
}
