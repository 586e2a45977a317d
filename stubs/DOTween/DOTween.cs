// Replacement of DOTween (DG.Tweening): tweens that move a value from its current state to the end over time, frame by frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { OutQuad, OutCubic }

    public class Tween
    {
        public Action onComplete;
        internal Ease ease = Ease.OutQuad;
        internal object target;
        internal float duration, elapsed;
        internal Action<float> apply;

        /// <summary>
        /// Only OutQuad, which is DOTween's default too, and OutCubic exist here, while DOTween
        /// offers many more; at t = 0.5 they give 0.75 and 0.875.
        /// </summary>
        internal float Eased(float t) => this.ease == Ease.OutCubic ? 1 - (1 - t) * (1 - t) * (1 - t) : 1 - (1 - t) * (1 - t);
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();
        private static Driver driver;

        /// <summary>Advances the tweens on the engine's loop.</summary>
        private class Driver : MonoBehaviour
        {
            private void Update()
            {
                foreach (var t in tweens.ToArray())
                {
                    if (!tweens.Contains(t)) continue;
                    if (t.target is UnityEngine.Object o && !o)
                    {
                        tweens.Remove(t);
                        continue;
                    }
                    t.elapsed += Time.deltaTime;
                    float k = t.duration <= 0 ? 1 : Math.Min(1, t.elapsed / t.duration);
                    t.apply(t.Eased(k));
                    if (k < 1) continue;
                    tweens.Remove(t);
                    t.onComplete?.Invoke();
                }
            }

            private void OnDestroy() => tweens.Clear();
        }

        public static int Kill(object target) => tweens.RemoveAll(t => t.target == target);

        internal static Tween To(object target, float duration, Action<float> apply)
        {
            if (!driver) driver = new GameObject("[DOTween]").AddComponent<Driver>();
            var tween = new Tween { target = target, duration = duration, apply = apply };
            tweens.Add(tween);
            return tween;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tween DOFade(this CanvasGroup target, float endValue, float duration)
        {
            float from = target.alpha;
            return DOTween.To(target, duration, k => target.alpha = from + (endValue - from) * k);
        }

        public static Tween DOScale(this Transform target, Vector3 endValue, float duration)
        {
            var from = target.localScale;
            return DOTween.To(target, duration, k => target.localScale = from + (endValue - from) * k);
        }

        public static Tween DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            float from = target.localPosition.x;
            return DOTween.To(target, duration, k => target.localPosition.x = from + (endValue - from) * k);
        }

        public static Tween DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            float from = target.localPosition.y;
            return DOTween.To(target, duration, k => target.localPosition.y = from + (endValue - from) * k);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            tween.ease = ease;
            return tween;
        }
    }
}
