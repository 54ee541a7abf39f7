// Stand-in for DOTween (DG.Tweening): tweens and sequences that really run, stepped every frame by a hidden
// component of their own. Start values are read when a tween starts; a finished tween is killed.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
    public delegate void TweenCallback();
    public enum Ease { Linear, InQuad, OutQuad, InOutQuad, InOutSine, OutBack }
    public enum LoopType { Restart, Yoyo }
    public enum ShakeRandomnessMode { Full }

    public abstract class Tween
    {
        public float timeScale = 1f;
        internal object target;
        internal Ease ease = Ease.OutQuad;
        internal int loops = 1;
        internal LoopType loopType;
        internal TweenCallback onComplete;
        internal bool active = true, playing = true, started, complete;
        internal float elapsed;

        internal abstract float Duration { get; }
        internal float FullDuration => loops < 0 ? float.PositiveInfinity : Duration * loops;
        internal virtual void Startup() { }
        internal abstract void Render(float local, int loop);

        /// <summary>With complete, a finite tween first jumps to its end and calls its OnComplete.</summary>
        public void Kill(bool complete = false)
        {
            if (complete && active && !this.complete && loops >= 0)
            {
                Goto(FullDuration);
                onComplete?.Invoke();
            }
            active = false;
            DOTween.tweens.Remove(this);
        }
        public void Play() => playing = true;
        public void Pause() => playing = false;
        public CustomYieldInstruction WaitForCompletion() => new WaitWhile(() => active && !complete);

        /// <summary>Shows the tween at a time counted over all its loops.</summary>
        internal void Goto(float time)
        {
            if (!started)
            {
                started = true;
                Startup();
            }
            float duration = Duration;
            int loop = duration > 0 ? (int)(time / duration) : 0;
            float local = duration > 0 ? time - loop * duration : 0;
            if (time >= FullDuration)
            {
                complete = true;
                loop = Math.Max(loops - 1, 0);
                local = duration;
            }
            if (loopType == LoopType.Yoyo && loop % 2 == 1) local = duration - local;
            Render(local, loop);
        }
    }

    public sealed class Tweener : Tween
    {
        readonly float duration;
        readonly Func<Action<float>> setup;
        Action<float> apply;

        internal Tweener(float duration, Func<Action<float>> setup, object target)
        {
            this.duration = duration;
            this.setup = setup;
            this.target = target;
        }

        internal override float Duration => duration;
        internal override void Startup() => apply = setup();
        internal override void Render(float local, int loop) => apply(DOTween.Evaluate(ease, duration > 0 ? local / duration : 1f));
    }

    public sealed class Sequence : Tween
    {
        readonly List<(float at, Tween tween)> items = new List<(float, Tween)>();
        float length, lastAt;
        int lastLoop;

        internal override float Duration => length;
        public Sequence Append(Tween t) => Insert(length, t);
        public Sequence Join(Tween t) => Insert(lastAt, t);
        public Sequence AppendInterval(float interval)
        {
            length += interval;
            return this;
        }

        Sequence Insert(float at, Tween t)
        {
            DOTween.tweens.Remove(t);
            items.Add((at, t));
            lastAt = at;
            length = Math.Max(length, at + t.FullDuration);
            return this;
        }

        // A new loop brings every step to its end, rewinds them last to first, then plays on from the start.
        internal override void Render(float local, int loop)
        {
            if (loop != lastLoop)
            {
                Advance(length);
                for (int i = items.Count - 1; i >= 0; i--)
                    if (items[i].tween.started) items[i].tween.Goto(0);
                lastLoop = loop;
            }
            Advance(local);
        }

        void Advance(float local)
        {
            foreach (var (at, tween) in items)
                if (local > at || local >= at && tween.FullDuration <= 0)
                    tween.Goto(Math.Min(local - at, tween.FullDuration));
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenComponent runner;

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            Make(duration, () =>
            {
                float start = getter();
                return e => setter(start + (endValue - start) * e);
            }, null);

        public static Sequence Sequence() => Add(new Sequence { ease = Ease.Linear });

        internal static Tweener Make(float duration, Func<Action<float>> setup, object target) =>
            Add(new Tweener(duration, setup, target));

        static T Add<T>(T tween) where T : Tween
        {
            if (!runner) runner = new GameObject("[DOTween]").AddComponent<DOTweenComponent>();
            tweens.Add(tween);
            return tween;
        }

        internal static void Step(float deltaTime)
        {
            foreach (var t in tweens.ToArray())
            {
                if (!t.active || !t.playing) continue;
                try
                {
                    t.elapsed += deltaTime * t.timeScale;
                    t.Goto(t.elapsed);
                    if (!t.complete) continue;
                    t.onComplete?.Invoke();
                }
                catch (Exception e) { UnityEngine.Debug.LogException(e); }
                t.Kill();
            }
        }

        internal static int Kill(object target)
        {
            var killed = tweens.FindAll(t => ReferenceEquals(t.target, target));
            killed.ForEach(t => t.Kill());
            return killed.Count;
        }

        internal static void Clear()
        {
            tweens.ForEach(t => t.active = false);
            tweens.Clear();
        }

        internal static float Evaluate(Ease ease, float p)
        {
            switch (ease)
            {
                case Ease.Linear: return p;
                case Ease.InQuad: return p * p;
                case Ease.InOutQuad: return p < 0.5f ? 2 * p * p : -1 + (4 - 2 * p) * p;
                case Ease.InOutSine: return -((float)Math.Cos(Math.PI * p) - 1) / 2;
                case Ease.OutBack:
                    float q = p - 1;
                    return 1 + 2.70158f * q * q * q + 1.70158f * q * q;
                default: return p * (2 - p);
            }
        }
    }

    /// <summary>The hidden component that steps the tweens each frame; the scene's end kills them.</summary>
    sealed class DOTweenComponent : MonoBehaviour
    {
        void Update() => DOTween.Step(Time.deltaTime);
        void OnDestroy() => DOTween.Clear();
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }
        public static T SetTarget<T>(this T t, object target) where T : Tween { t.target = target; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static bool IsActive(this Tween t) => t != null && t.active;
        public static bool IsPlaying(this Tween t) => t != null && t.active && t.playing;
    }

    public static class ShortcutExtensions
    {
        static Tweener Vector(Component target, float duration, Func<Vector3> get, Action<Vector3> set, Vector3 end) =>
            DOTween.Make(duration, () =>
            {
                Vector3 start = get();
                return e => set(Vector3.LerpUnclamped(start, end, e));
            }, target);

        static Tweener Tint(Component target, float duration, Func<Color> get, Action<Color> set, Color end) =>
            DOTween.Make(duration, () =>
            {
                Color start = get();
                return e => set(Color.LerpUnclamped(start, end, e));
            }, target);

        static Tweener Fade(Component target, float duration, Func<Color> get, Action<Color> set, float end) =>
            DOTween.Make(duration, () =>
            {
                float start = get().a;
                return e =>
                {
                    Color c = get();
                    c.a = start + (end - start) * e;
                    set(c);
                };
            }, target);

        // A decaying swing that starts toward the punch and ends at zero; swings back are scaled by elasticity.
        static float Swing(float p, int vibrato, float elasticity)
        {
            float w = (1 - p) * Mathf.Sin(p * Mathf.PI * Math.Max(vibrato, 1));
            return w < 0 ? w * elasticity : w;
        }

        static float Jitter(float strength, float p, bool fadeOut) =>
            p >= 1 ? 0 : UnityEngine.Random.Range(-strength, strength) * (fadeOut ? 1 - p : 1);

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) =>
            Vector(t, duration, () => t.localScale, v => t.localScale = v, endValue);
        public static Tweener DOScale(this Transform t, float endValue, float duration) =>
            t.DOScale(Vector3.one * endValue, duration);
        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration) =>
            Vector(t, duration, () => t.localPosition, v => t.localPosition = v, endValue);
        public static Tweener DOMoveY(this Transform t, float endValue, float duration) =>
            Vector(t, duration, () => t.position, v => t.position = new Vector3(t.position.x, v.y, t.position.z),
                new Vector3(0, endValue, 0));

        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f) =>
            DOTween.Make(duration, () =>
            {
                Vector3 start = t.localScale;
                return e => t.localScale = start + punch * Swing(e, vibrato, elasticity);
            }, t);

        public static Tweener DOShakePosition(this Transform t, float duration, float strength = 1f, int vibrato = 10,
            float randomness = 90f, bool snapping = false, bool fadeOut = true, ShakeRandomnessMode randomnessMode = ShakeRandomnessMode.Full) =>
            DOTween.Make(duration, () =>
            {
                Vector3 start = t.localPosition;
                return e => t.localPosition = start + new Vector3(Jitter(strength, e, fadeOut), Jitter(strength, e, fadeOut), 0);
            }, t);

        public static Tweener DOShakeRotation(this Transform t, float duration, float strength = 90f, int vibrato = 10,
            float randomness = 90f, bool fadeOut = true, ShakeRandomnessMode randomnessMode = ShakeRandomnessMode.Full) =>
            DOTween.Make(duration, () =>
            {
                Quaternion start = t.localRotation;
                return e => t.localRotation = start * Quaternion.Euler(0, 0, Jitter(strength, e, fadeOut));
            }, t);

        public static Tweener DOColor(this SpriteRenderer r, Color endValue, float duration) =>
            Tint(r, duration, () => r.color, c => r.color = c, endValue);
        public static Tweener DOFade(this SpriteRenderer r, float endValue, float duration) =>
            Fade(r, duration, () => r.color, c => r.color = c, endValue);
        public static Tweener DOColor(this Graphic g, Color endValue, float duration) =>
            Tint(g, duration, () => g.color, c => g.color = c, endValue);
        public static Tweener DOFade(this Graphic g, float endValue, float duration) =>
            Fade(g, duration, () => g.color, c => g.color = c, endValue);
        public static Tweener DOFade(this CanvasGroup g, float endValue, float duration) =>
            DOTween.To(() => g.alpha, x => g.alpha = x, endValue, duration).SetTarget(g);

        public static int DOKill(this Component target) => DOTween.Kill(target);
    }
}
