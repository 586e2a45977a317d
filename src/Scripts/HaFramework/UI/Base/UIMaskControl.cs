/*
 * A full-screen panel that doubles as a loading progress display and a fading cover. CanControl
 * shows it with the progress part hidden when control is not allowed, SetProgress shows it with
 * percentage text and slider, and Open fades a CanvasGroup in or out.
 */
namespace Ha
{
    using DG.Tweening;
    using UnityEngine;
    using UnityEngine.UI;

    public class UIMaskControl : SingletonMono<UIMaskControl>
    {
        public CanvasGroup canvas;

        public GameObject rootProgress;
        public Text textProgress;
        public Slider sliderProgress;
        public Image imageBackground;

        /// <summary>
        /// 是否可以操作
        /// </summary>
        /// <param name="can"></param>
        public void CanControl(bool can)
        {
            this.Show(!can);
            rootProgress.SetActive(false);
        }

        /// <summary>
        /// 设置进度
        /// </summary>
        /// <param name="value"></param>
        public void SetProgress(float value = 0)
        {
            // One decimal place: 0.456 becomes "45.6%".
            string valueStr = (value * 100).ToString("f1");
            this.textProgress.text = valueStr + "%";
            this.sliderProgress.value = value;

            this.rootProgress.SetActive(true);
            this.Show(true);
        }

        /// <summary>
        /// 打开|关闭
        /// </summary>
        /// <param name="open"></param>
        public void Open(bool open)
        {
            if (open)
            {
                this.Show(true);

                // Alpha is reset first so every open fades from transparent over 0.2 seconds.
                this.canvas.alpha = 0;
                this.canvas.DOFade(1, 0.2f);
            }
            else
            {
                this.canvas.alpha = 1;

                // Closing fades over 1 second and hides the object only when the tween completes.
                var tweenTask = this.canvas.DOFade(0, 1f);
                tweenTask.onComplete += () =>
                {
                    this.Show(false);
                };
            }
        }
    }
}
