// Stand-in for DOTween: tweens move their values on the host's frames.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { Linear, InQuad, OutQuad, InBack, OutBack }

    public enum LoopType { Restart, Incremental }

    public enum RotateMode { FastBeyond360 }

    public class Tween
    {
        internal static readonly List<Tween> running = new List<Tween>();
        internal readonly object target;
        private readonly Func<Vector3> getter;
        private readonly Action<Vector3> setter;
        private readonly Vector3 endValue;
        private readonly float duration;
        private Vector3 from, to;
        private bool started;
        private float startTime;
        private Ease ease = Ease.OutQuad;
        private int loops = 1;
        private LoopType loopType;
        private bool relative;
        private bool killed;

        internal Tween(object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            running.Add(this);
        }

        public bool IsActive() { return !killed; }

        /// <summary>
        /// The complete argument is ignored here, so the target stays where it is, unlike DOTween,
        /// where Kill(true) first sends the tween to its end value.
        /// </summary>
        public void Kill(bool complete = false)
        {
            killed = true;
            running.Remove(this);
        }

        public Tween SetEase(Ease value) { ease = value; return this; }

        public Tween SetLoops(int count, LoopType type) { loops = count; loopType = type; return this; }

        public Tween SetRelative(bool value) { relative = value; return this; }

        internal void Update()
        {
            if (!started)
            {
                started = true;
                startTime = Time.time;
                from = getter();
                to = relative ? from + endValue : endValue;
            }
            float t = duration <= 0 ? 1 : Math.Min(1, (Time.time - startTime) / duration);
            setter(from + (to - from) * Evaluate(t));
            if (t < 1) return;
            if (loops > 1 || loops == -1)
            {
                if (loops > 0) loops--;
                startTime = Time.time;
                Vector3 step = to - from;
                if (loopType == LoopType.Incremental) { from = to; to = to + step; }
                return;
            }
            Kill();
        }

        private float Evaluate(float t)
        {
            const float s = 1.70158f;
            switch (ease)
            {
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return t * (2 - t);
                case Ease.InBack: return t * t * ((s + 1) * t - s);
                case Ease.OutBack: t -= 1; return t * t * ((s + 1) * t + s) + 1;
                default: return t;
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tween DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            return new Tween(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration);
        }

        public static Tween DOScale(this Transform target, float endValue, float duration)
        {
            return new Tween(target, () => target.localScale, v => target.localScale = v, Vector3.one * endValue, duration);
        }

        public static Tween DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode)
        {
            return new Tween(target, () => target.localEulerAngles, v => target.localEulerAngles = v, endValue, duration);
        }

        public static int DOKill(this Component target)
        {
            List<Tween> tweens = Tween.running.FindAll(t => t.target == (object)target);
            foreach (Tween tween in tweens) tween.Kill();
            return tweens.Count;
        }
    }
}
