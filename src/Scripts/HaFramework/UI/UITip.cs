/*
 * Tip panel whose Open takes two arguments: the message string and its Color.
 */
namespace Ha
{
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// 提示框
    /// </summary>
    public class UITip : UIBase
    {
        [SerializeField]
        private Text textTip;

        /// <summary>
        /// args：提示内容，颜色
        /// </summary>
        public override void Open(params object[] args)
        {
            base.Open(args);

            this.textTip.text = args[0] as string;
            // Needs at least two args with a boxed Color second, or this line throws.
            this.textTip.color = (Color)args[1];
        }
    }
}
