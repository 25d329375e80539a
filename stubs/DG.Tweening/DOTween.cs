// Plain stand-in for the DOTween tween library, written for this project: tweens advanced each frame by Engine.Ticked, eased, ending exactly on the end value.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
    public delegate void TweenCallback();

    /// <summary>
    /// This stub has only these three eases, where DOTween offers many more.
    /// </summary>
    public enum Ease
    {
        OutQuad,
        OutCubic,
        InOutCubic
    }

    public abstract class Tween
    {
        internal float delay, duration, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal bool independent, started, active = true;
        internal TweenCallback onComplete;
        internal UnityEngine.Object target;
        internal Action begin;
        internal Action<float> apply;

        public void Kill(bool complete = false)
        {
            if (active && complete)
            {
                elapsed = delay + duration;
                Advance(0f);
            }
            active = false;
        }

        internal void Advance(float dt)
        {
            // A tween on a destroyed target stops.
            if (!active || (!ReferenceEquals(target, null) && target == null))
            {
                active = false;
                return;
            }
            elapsed += dt;
            if (elapsed < delay)
                return;
            float t = duration > 0f ? Mathf.Clamp01((elapsed - delay) / duration) : 1f;
            try
            {
                if (!started)
                {
                    started = true;
                    begin();
                }
                apply(t >= 1f ? 1f : Evaluate(ease, t));
            }
            catch (Exception e)
            {
                Debug.LogWarning("DOTween: tween stopped: " + e.Message);
                active = false;
                return;
            }
            if (t >= 1f)
            {
                active = false;
                onComplete?.Invoke();
            }
        }

        static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.OutCubic: return Power(t, 3, false);
                case Ease.InOutCubic: return Power(t, 3, true);
                default: return Power(t, 2, false);
            }
        }

        static float Power(float t, int p, bool inOut)
        {
            if (!inOut)
                return 1f - Mathf.Pow(1f - t, p);
            return t < 0.5f ? Mathf.Pow(2f * t, p) / 2f : 1f - Mathf.Pow(2f - 2f * t, p) / 2f;
        }
    }

    public class Tweener : Tween
    {
    }

    public static class DOTween
    {
        static readonly List<Tween> running = new List<Tween>();

        // begin reads the start value when the tween starts (after its delay); apply takes the eased 0..1 fraction.
        internal static Tweener Add(UnityEngine.Object target, Action begin, Action<float> apply, float duration)
        {
            Engine.Ticked -= Tick;
            Engine.Ticked += Tick;
            Engine.Resetting -= running.Clear;
            Engine.Resetting += running.Clear;
            var tween = new Tweener { target = target, begin = begin, apply = apply, duration = duration };
            running.Add(tween);
            return tween;
        }

        static void Tick()
        {
            foreach (var tween in running.ToArray())
                tween.Advance(tween.independent ? Time.unscaledDeltaTime : Time.deltaTime);
            running.RemoveAll(t => !t.active);
        }

        internal static float Lerp(float from, float to, float e) => e == 1f ? to : from + (to - from) * e;

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            float from = 0f;
            return Add(null, () => from = getter(), e => setter(Lerp(from, endValue, e)), duration);
        }

        /// <summary>
        /// Matches tweens only by target reference; DOTween's Kill also matches a tween's id, which
        /// this stub has no way to set.
        /// </summary>
        public static int Kill(object target, bool complete = false)
        {
            int count = 0;
            foreach (var tween in running.ToArray())
            {
                if (tween.active && ReferenceEquals(tween.target, target))
                {
                    tween.Kill(complete);
                    count++;
                }
            }
            return count;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            float from = 0f;
            return DOTween.Add(target, () => from = target.localPosition.y, e =>
            {
                var p = target.localPosition;
                p.y = DOTween.Lerp(from, endValue, e);
                target.localPosition = p;
            }, duration);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            var from = Quaternion.identity;
            var to = Quaternion.Euler(endValue);
            return DOTween.Add(target, () => from = target.localRotation, e => target.localRotation = e == 1f ? to : Quaternion.Slerp(from, to, e), duration);
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            float from = 0f;
            return DOTween.Add(target, () => from = target.anchoredPosition.x, e =>
            {
                var p = target.anchoredPosition;
                p.x = DOTween.Lerp(from, endValue, e);
                target.anchoredPosition = p;
            }, duration);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        // true: runs on unscaled time, so it plays while the game is paused.
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.independent = isIndependentUpdate;
            return t;
        }
    }
}
