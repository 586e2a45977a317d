/*
 * Text input dialog: SetContent fills title, description and starting text and keeps one callback;
 * OK or Cancel reports true or false along with the field's current text, then closes the panel.
 */
namespace Ha
{
    using System;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// 输入框
    /// </summary>
    public class UIInput : UIBase
    {
        [SerializeField]
        private Text textTitle;

        [SerializeField]
        private Text textDesc;

        [SerializeField]
        private InputField input;

        [SerializeField]
        private Button buttonOk;

        [SerializeField]
        private Button buttonCancel;

        /// <summary>
        /// Gets whether OK was pressed and the typed text; Cancel still passes the text.
        /// </summary>
        private Action<bool, string> clickEvent;

        protected override void Awake()
        {
            base.Awake();

            Trigger.Get(this.buttonOk.gameObject).onClick += this.ClickOk;
            // Both buttons are hooked once here, and SetContent only replaces clickEvent, so
            // reopening the panel never stacks handlers.
            Trigger.Get(this.buttonCancel.gameObject).onClick += this.ClickCancel;
        }

        public void SetContent(string title, string desc, string input, Action<bool, string> clickEvent)
        {
            this.textTitle.text = title;
            this.textDesc.text = desc;
            this.input.text = input;
            this.clickEvent = clickEvent;
        }

        private void ClickOk(GameObject sender)
        {
            this.clickEvent?.Invoke(true, this.input.text);
            this.Close();
        }

        private void ClickCancel(GameObject sender)
        {
            this.clickEvent?.Invoke(false, this.input.text);
            this.Close();
        }
    }
}
