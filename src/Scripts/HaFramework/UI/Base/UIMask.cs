/*
 * A single dimming layer placed behind whichever UI asks for it, whose click closes that UI when
 * its settings allow. SetMask reparents the mask under the UI's parent at the index just before
 * the UI and remembers the UI for the click handler; hiding it forgets the UI.
 */
namespace Ha
{
    using UnityEngine;
    using UnityEngine.UI;

    public class UIMask : SingletonMono<UIMask>
    {
        /// <summary>
        /// 自身按钮
        /// </summary>
        private Button buttonSelf;

        /// <summary>
        /// 自身图片
        /// </summary>
        private Image imageSelf;

        private UIBase ui;

        protected override void Awake()
        {
            base.Awake();

            this.buttonSelf = this.GetComponent<Button>();
            this.imageSelf = this.GetComponent<Image>();

            // The click handler is added in Awake and removed in OnDestroy.
            Trigger.Get(this.buttonSelf.gameObject).onClick += this.ClickSelf;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            Trigger.Get(this.buttonSelf.gameObject).onClick -= this.ClickSelf;
        }

        /// <summary>
        /// 设置遮罩
        /// </summary>
        /// <param name="show"></param>
        /// <param name="ui"></param>
        public void SetMask(bool show, UIBase ui = null)
        {
            this.Show(show);

            if (show && ui != null)
            {
                this.ui = ui;

                int siblingIndex = ui.transform.GetSiblingIndex();
                // A UI at index 4 gives 3; a UI at index 0 gives 0, not -1, because of the clamp.
                int newSiblingIndex = Mathf.Clamp(siblingIndex - 1, 0, siblingIndex);
                ToolThis.SetParentReset(this.transform, ui.transform.parent);
                this.transform.SetSiblingIndex(newSiblingIndex);
            }
            else
            {
                this.ui = null;
            }
        }

        public void SetAlpha(float alpha, float time = 0)
        {
            // The fade ignores time scale, so it still runs while the game is paused.
            this.imageSelf.CrossFadeAlpha(alpha, time, true);
        }

        private void ClickSelf(GameObject sender)
        {
            // Closing goes through UIMgr by type.
            if (this.ui.UISetting.needMaskClose)
            {
                UIMgr.Ins.Close(this.ui.Type);
            }
        }
    }
}
