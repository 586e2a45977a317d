/*
 * Confirmation panel: SetContent sets the tip and stores a callback, and clicking OK runs it, then
 * closes the panel.
 */
namespace Ha
{
    using System;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// 确认框
    /// </summary>
    public class UIConfirm : UIBase
    {
        [SerializeField]
        private Text textTip;

        [SerializeField]
        private Button buttonOk;

        private Action callback;

        protected override void Awake()
        {
            base.Awake();

            // Wired once in Awake, so buttonOk must already be assigned when the panel wakes;
            // later SetContent calls only swap the callback.
            Trigger.Get(this.buttonOk.gameObject).onClick += this.ClickOk;
        }

        public void SetContent(string tip, Action callback)
        {
            this.textTip.text = tip;
            this.callback = callback;
        }

        private void ClickOk(GameObject sender)
        {
            this.callback?.Invoke();
            this.Close();
        }
    }
}
