// Small working replacement for DOTween (DG.Tweening), written from the game's calls: a tween starts when
// made and moves its target's value each frame on game time, from an object of its own.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        OutQuad,
        OutElastic,
        InBack,
        OutCubic,
        InOutElastic
    }

    public class Tween
    {
        readonly Func<Vector3> getter;
        readonly Action<Vector3> setter;
        readonly float duration;
        Vector3 start;
        Vector3 end;
        bool hasStart;
        float delay;
        double position;
        bool playing;
        Func<float, float> ease = t => Evaluate(Ease.OutQuad, t);
        TweenCallback onPlay;
        TweenCallback onUpdate;
        TweenCallback onComplete;

        internal bool done;

        internal Tween(Func<Vector3> getter, Action<Vector3> setter, Vector3 end, float duration)
        {
            this.getter = getter;
            this.setter = setter;
            this.end = end;
            this.duration = duration;
            TweenRunner.Add(this);
        }

        public Tween OnPlay(TweenCallback action)
        {
            onPlay = action;
            return this;
        }

        public Tween OnUpdate(TweenCallback action)
        {
            onUpdate = action;
            return this;
        }

        public Tween OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }

        public Tween SetDelay(float delay)
        {
            this.delay = delay;
            return this;
        }

        public Tween SetEase(Ease ease)
        {
            this.ease = t => Evaluate(ease, t);
            return this;
        }

        public Tween SetEase(AnimationCurve curve)
        {
            ease = curve.Evaluate;
            return this;
        }

        // The target takes the given value at once and tweens back to the value it had.
        public Tween From()
        {
            start = end;
            end = getter();
            hasStart = true;
            setter(start);
            return this;
        }

        // Stops without completing.
        public void Kill()
        {
            done = true;
        }

        // The delay is left out of both.
        public float Elapsed() => (float)Math.Max(0, Math.Min(position - delay, duration));
        public float Duration() => duration;

        internal void Step(float deltaTime)
        {
            if (done) return;
            position += deltaTime;
            if (position < delay - 0.0001) return;
            if (!playing)
            {
                playing = true;
                if (!hasStart) start = getter();
                onPlay?.Invoke();
            }
            bool complete = position - delay >= duration - 0.0001;
            setter(start + (end - start) * ease(complete ? 1 : Elapsed() / duration));
            onUpdate?.Invoke();
            if (!complete) return;
            done = true;
            onComplete?.Invoke();
        }

        static float Evaluate(Ease ease, float t)
        {
            const double back = 1.70158;
            if (t <= 0 || t >= 1) return t;
            switch (ease)
            {
                case Ease.OutElastic:
                    return (float)(Math.Pow(2, -10 * t) * Math.Sin((t * 10 - 0.75) * 2 * Math.PI / 3) + 1);
                case Ease.InBack:
                    return (float)((back + 1) * t * t * t - back * t * t);
                case Ease.OutCubic:
                    return 1 - (1 - t) * (1 - t) * (1 - t);
                case Ease.InOutElastic:
                    var wave = Math.Sin((20 * t - 11.125) * 2 * Math.PI / 4.5);
                    return (float)(t < 0.5 ? -Math.Pow(2, 20 * t - 10) * wave / 2 : Math.Pow(2, -20 * t + 10) * wave / 2 + 1);
                default:
                    return 1 - (1 - t) * (1 - t);
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tween DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new Tween(() => target.localScale, value => target.localScale = value, endValue, duration);
        }

        public static Tween DOFillAmount(this Image target, float endValue, float duration)
        {
            return new Tween(() => new Vector3(target.fillAmount, 0, 0), value => target.fillAmount = value.x, new Vector3(endValue, 0, 0), duration);
        }

        public static Tween DOPivotX(this RectTransform target, float endValue, float duration)
        {
            return new Tween(() => new Vector3(target.pivot.x, 0, 0), value => target.pivot = new Vector2(value.x, target.pivot.y), new Vector3(endValue, 0, 0), duration);
        }

        public static Tween DOValue(this Slider target, float endValue, float duration, bool snapping = false)
        {
            return new Tween(() => new Vector3(target.value, 0, 0), value => target.value = snapping ? (float)Math.Round(value.x) : value.x, new Vector3(endValue, 0, 0), duration);
        }
    }

    // Runs the tweens once a frame from an object of its own, as the library does.
    class TweenRunner : MonoBehaviour
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static TweenRunner instance;

        internal static void Add(Tween tween)
        {
            if (!instance) instance = new GameObject("[DOTween]").AddComponent<TweenRunner>();
            tweens.Add(tween);
        }

        void Update()
        {
            foreach (var tween in tweens.ToArray())
            {
                try
                {
                    tween.Step(Time.deltaTime);
                }
                catch (Exception exception)
                {
                    Debug.LogException(exception);
                }
            }
            tweens.RemoveAll(tween => tween.done);
        }

        // The scene is unloaded: its tweens go with it.
        void OnDestroy()
        {
            tweens.Clear();
        }
    }
}
