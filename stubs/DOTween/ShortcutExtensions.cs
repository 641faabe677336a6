// Stand-in for DOTween's shortcut extensions (DOMove, DOLocalRotate, DOPunchScale...) on Transform and RectTransform.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>
        /// DOTween's DOMove and DOLocalMove also take an optional snapping flag; this stub has none
        /// and never rounds the values it sets.
        /// </summary>
        public static Tween DOMove(this Transform t, Vector3 endValue, float duration)
            => To(t, () => t.position, v => t.position = v, endValue, duration);

        public static Tween DOLocalMove(this Transform t, Vector3 endValue, float duration)
            => To(t, () => t.localPosition, v => t.localPosition = v, endValue, duration);

        public static Tween DOScale(this Transform t, Vector3 endValue, float duration)
            => To(t, () => t.localScale, v => t.localScale = v, endValue, duration);

        /// <summary>
        /// DOTween's DOAnchorPos also takes an optional snapping flag, which this stub leaves out.
        /// </summary>
        public static Tween DOAnchorPos(this RectTransform t, Vector2 endValue, float duration)
            => new Tween(t, duration, () =>
            {
                Vector2 a = t.anchoredPosition;
                return e => t.anchoredPosition = e == 1f ? endValue : a + (endValue - a) * e;
            });

        /// <summary>
        /// DOTween's DORotate and DOLocalRotate also accept a RotateMode argument; this stub has
        /// none, so no other mode can be chosen.
        /// </summary>
        public static Tween DORotate(this Transform t, Vector3 endValue, float duration)
            => Rotate(t, () => t.eulerAngles, q => t.rotation = q, endValue, duration);

        public static Tween DOLocalRotate(this Transform t, Vector3 endValue, float duration)
            => Rotate(t, () => t.localEulerAngles, q => t.localRotation = q, endValue, duration);

        public static Tween DOPunchPosition(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
            => Punch(t, () => t.localPosition, v => t.localPosition = v, punch, duration, vibrato, elasticity);

        public static Tween DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
            => Punch(t, () => t.localScale, v => t.localScale = v, punch, duration, vibrato, elasticity);

        static Tween To(Transform t, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration)
            => new Tween(t, duration, () =>
            {
                Vector3 a = get();
                return e => set(e == 1f ? end : a + (end - a) * e);
            });

        // Euler angles move along the shortest way on each axis (DOTween's default rotate mode).
        static Tween Rotate(Transform t, Func<Vector3> get, Action<Quaternion> set, Vector3 end, float duration)
            => new Tween(t, duration, () =>
            {
                Vector3 a = get();
                Vector3 d = new Vector3(Wrap(end.x - a.x), Wrap(end.y - a.y), Wrap(end.z - a.z));
                return e => set(Quaternion.Euler(e == 1f ? end : a + d * e));
            });

        static float Wrap(float angle) => ((angle % 360f) + 540f) % 360f - 180f;

        // Swings towards punch and back, with decaying strength, ending on the start value.
        // elasticity scales the swings to the opposite side; the ease is not used.
        static Tween Punch(Transform t, Func<Vector3> get, Action<Vector3> set, Vector3 punch, float duration, int vibrato, float elasticity)
        {
            int swings = Math.Max(2, (int)(vibrato * duration));
            Tween tw = new Tween(t, duration, () =>
            {
                Vector3 a = get();
                return p =>
                {
                    float s = (float)Math.Sin(p * swings * Math.PI);
                    if (s < 0f) s *= elasticity;
                    set(p >= 1f ? a : a + punch * (s * (1f - p)));
                };
            });
            tw.ease = Ease.Linear;
            return tw;
        }
    }
}
