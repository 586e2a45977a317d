/*
 * Plays configurable open and close transitions on a UI object with DOTween: an optional fade on a
 * CanvasGroup, an optional scale and an optional slide in from a screen edge. OpenAnim and
 * CloseAnim first stop any running transition. They then start one coroutine that, for each chosen
 * effect, sets the property to its start value, waits a frame and starts its tween. After all
 * tweens have started it waits animTime and calls AnimEnd. Closing calls base.Show(false) only in
 * AnimEnd, so the object stays visible while the close tweens run, and AnimEndEvent then reports
 * which direction finished.
 */
namespace Ha
{
    using System.Collections;
    using DG.Tweening;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;

    /// <summary>
    /// 动画设置
    /// </summary>
    [System.Serializable]
    [RequireComponent(typeof(CanvasGroup))]
    public class AnimSetting : Entity
    {
        #region MyRegion

        private CanvasGroup canvasGroup;
        /// <summary>
        /// Looked up once through ToolThis.GetOrAddCom and cached in canvasGroup, so later reads
        /// skip the lookup.
        /// </summary>
        protected CanvasGroup MyCanvasGroup => this.canvasGroup ?? (this.canvasGroup = ToolThis.GetOrAddCom<CanvasGroup>(this.gameObject));

        /// <summary>
        /// Rest position: opening slides end at its x or y, and the axis that does not move is
        /// pinned to it.
        /// </summary>
        private Vector3 initLocalPos = Vector3.zero;
        public Vector3 InitLocalPos => this.initLocalPos;

        private RectTransform trans2D;
        /// <summary>
        /// Cast once and cached; the result is null when the object has a plain Transform.
        /// </summary>
        public RectTransform Trans2D
        {
            get
            {
                if (this.trans2D == null)
                {
                    this.trans2D = this.transform as RectTransform;
                }

                return this.trans2D;
            }
        }

        public float animTime = 0.5f;
        /// <summary>
        /// Fraction of the screen height or width that a slide starts from on open or ends at on
        /// close; 0.5 on a 1080-pixel-high screen puts FromTop at local y 540.
        /// </summary>
        public float moveDeep = 0.5f;
        public Ease easeType = Ease.OutCubic;
        /// <summary>
        /// When true, each property is snapped to its start value before tweening; when false, the
        /// tween runs from wherever the property currently is.
        /// </summary>
        public bool needReset = true;

        public AnimFadeType fadeType = AnimFadeType.FadeHigh;
        public AnimScalType scalType = AnimScalType.None;
        public AnimMoveType moveType = AnimMoveType.None;

        /// <summary>
        /// Returns 0 when all three types are None, which matches HaveAnim being false; otherwise
        /// returns the configured animTime.
        /// </summary>
        public float AnimTime
        {
            get
            {
                if (this.fadeType == AnimFadeType.None && this.scalType == AnimScalType.None && this.moveType == AnimMoveType.None)
                {
                    return 0;
                }
                return this.animTime;
            }
        }
        public bool HaveAnim => this.fadeType != AnimFadeType.None || this.scalType != AnimScalType.None || this.moveType != AnimMoveType.None;

        #endregion


        /// <summary>
        /// 打开动画
        /// </summary>
        public virtual void OpenAnim()
        {
            // With no animation the object is just shown, and neither AnimEnd nor AnimEndEvent
            // runs.
            if (HaveAnim)
            {
                // Stops any transition still running, so a close that interrupts an open, or the
                // reverse, does not leave two tweens acting on alpha, scale or position.
                ResetAnim();
                // Started by name so that ResetAnim can stop it with the string form of
                // StopCoroutine; the bool argument selects open (true) or close (false).
                this.StartCoroutine(nameof(WaitForOpenAnim), true);
            }
            else
            {
                this.Show(true);
            }
        }

        public virtual void CloseAnim()
        {
            if (HaveAnim)
            {
                ResetAnim();
                this.StartCoroutine(nameof(WaitForOpenAnim), false);
            }
            else
            {
                this.Show(false);
            }
        }

        private void ResetAnim()
        {
            // Show(true) runs first so the close transition also plays on a visible object; hiding
            // waits until AnimEnd.
            this.Show(true);
            // Kills tweens that target the CanvasGroup (fade) and the RectTransform (scale and
            // move), which leaves those properties at whatever values they had reached.
            DOTween.Kill(this.MyCanvasGroup);
            DOTween.Kill(this.Trans2D);
            this.StopCoroutine(nameof(WaitForOpenAnim));
        }

        private IEnumerator WaitForOpenAnim(bool isOpen)
        {
            // 渐入
            if (this.fadeType == AnimFadeType.FadeHigh)
            {
                if (this.needReset)
                {
                    this.MyCanvasGroup.alpha = isOpen ? 0 : 1;
                }
                // Waiting one frame after the reset lets the start value apply before the tween
                // begins; each active effect adds one such frame, so with fade, scale and move the
                // three tweens start on successive frames.
                yield return null;

                this.MyCanvasGroup.DOFade(isOpen ? 1 : 0, this.animTime).SetEase(this.easeType);
            }

            // 缩放
            switch (this.scalType)
            {
                case AnimScalType.ToBig:
                    if (this.needReset)
                    {
                        this.Trans2D.localScale = isOpen ? Vector3.zero : Vector3.one;
                    }
                    yield return null;

                    this.Trans2D.DOScale(isOpen ? Vector3.one : Vector3.zero, this.animTime).SetEase(this.easeType);
                    break;
                case AnimScalType.ToSmall:
                    if (this.needReset)
                    {
                        // ToSmall opens by shrinking from double size to 1 and closes by growing
                        // back to 2, whereas ToBig uses zero as its small end.
                        this.Trans2D.localScale = isOpen ? Vector3.one * 2 : Vector3.one;
                    }
                    yield return null;

                    this.Trans2D.DOScale(isOpen ? Vector3.one : Vector3.one * 2, this.animTime).SetEase(this.easeType);
                    break;
            }

            // 移动
            switch (this.moveType)
            {
                case AnimMoveType.FromTop:
                    if (this.needReset)
                    {
                        // On close only x is set to InitLocalPos.x and y keeps its current value,
                        // so the slide starts from where the panel is.
                        this.Trans2D.localPosition = new Vector2(InitLocalPos.x, isOpen ? Screen.height * this.moveDeep : this.transform.localPosition.y);
                    }
                    yield return null;

                    // Opening returns to the rest y; closing leaves toward the top, for example
                    // ending at y 540 with Screen.height 1080 and moveDeep 0.5.
                    this.Trans2D.DOLocalMoveY(isOpen ? InitLocalPos.y : Screen.height * this.moveDeep, this.animTime).SetEase(this.easeType);
                    break;
                case AnimMoveType.FromBottom:
                    if (this.needReset)
                    {
                        this.Trans2D.localPosition = new Vector2(InitLocalPos.x, isOpen ? -Screen.height * this.moveDeep : this.transform.localPosition.y);
                    }
                    yield return null;

                    this.Trans2D.DOLocalMoveY(isOpen ? InitLocalPos.y : -Screen.height * this.moveDeep, this.animTime).SetEase(this.easeType);
                    break;
                case AnimMoveType.FromLeft:
                    if (this.needReset)
                    {
                        // Left and right mirror top and bottom on the x axis, using Screen.width
                        // and pinning y to InitLocalPos.y.
                        this.Trans2D.localPosition = new Vector2(isOpen ? -Screen.width * this.moveDeep : this.transform.localPosition.x, InitLocalPos.y);
                    }
                    yield return null;

                    this.Trans2D.DOLocalMoveX(isOpen ? InitLocalPos.x : -Screen.width * this.moveDeep, this.animTime).SetEase(this.easeType);
                    break;
                case AnimMoveType.FromRight:
                    if (this.needReset)
                    {
                        this.Trans2D.localPosition = new Vector2(isOpen ? Screen.width * this.moveDeep : this.transform.localPosition.x, InitLocalPos.y);
                    }
                    yield return null;

                    this.Trans2D.DOLocalMoveX(isOpen ? InitLocalPos.x : Screen.width * this.moveDeep, this.animTime).SetEase(this.easeType);
                    break;
            }

            // The wait is counted from the start of the last tween, so AnimEnd runs after every
            // tween has had animTime to play.
            yield return new WaitForSeconds(this.AnimTime);

            this.AnimEnd(isOpen);
        }

        public System.Action<bool> AnimEndEvent;
        /// <summary>
        /// Only the close direction hides the object here, through base.Show rather than any
        /// override; the open direction was already shown in ResetAnim.
        /// </summary>
        protected virtual void AnimEnd(bool isOpen)
        {
            if (!isOpen)
            {
                base.Show(isOpen);
            }
            this.AnimEndEvent?.Invoke(isOpen);
        }
    }
}
