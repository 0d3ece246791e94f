// Stand-in for the DOTween tween library: tweens and sequences run on the engine's scaled frame
// time, take their start value when they start, fire a sequence's callbacks in order even when
// one frame passes several, and die quietly when their target is destroyed.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only five eases exist in this stub, unlike DOTween's much longer Ease list.
    /// </summary>
    public enum Ease { Linear, InOutQuad, OutQuad, OutBounce, InBack }

    public abstract class Tween
    {
        internal float duration;
        internal float elapsed;
        internal Ease ease = Ease.OutQuad;
        internal bool isPlaying = true;
        internal bool killed;
        internal bool nested;
        internal object target;

        /// <summary>Moves to the given time from the start; returns false once the tween is over or dead.</summary>
        internal abstract bool Goto(float time);

        internal float Eased(float time)
        {
            float t = duration <= 0 ? 1 : Mathf.Clamp01(time / duration);
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
                case Ease.OutBounce: return Bounce(t);
                case Ease.InBack: return t * t * (2.70158f * t - 1.70158f);
                default: return 1 - (1 - t) * (1 - t);
            }
        }

        private static float Bounce(float t)
        {
            if (t < 1 / 2.75f) return 7.5625f * t * t;
            if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
            if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
            t -= 2.625f / 2.75f;
            return 7.5625f * t * t + 0.984375f;
        }

        internal virtual bool Dead { get { return killed; } }

        internal void Complete()
        {
            Goto(duration);
            killed = true;
        }
    }

    /// <summary>A tween of one target: start captures the start value, apply sets the value at an eased 0–1 position.</summary>
    public sealed class Tweener : Tween
    {
        internal Action start;
        internal Action<float> apply;
        private bool started;

        internal override bool Dead { get { return killed || !(target as UnityEngine.Object); } }

        internal override bool Goto(float time)
        {
            if (Dead) return false;
            if (!started)
            {
                started = true;
                start?.Invoke();
            }
            elapsed = Math.Min(time, duration);
            apply(Eased(elapsed));
            return elapsed < duration;
        }
    }

    public sealed class Sequence : Tween
    {
        private readonly List<KeyValuePair<float, Tween>> tweens = new List<KeyValuePair<float, Tween>>();
        private readonly List<KeyValuePair<float, TweenCallback>> callbacks = new List<KeyValuePair<float, TweenCallback>>();
        private float lastInsert;
        private int callbacksFired;

        internal Sequence() { ease = Ease.Linear; }

        public Sequence Append(Tween t) { return Insert(duration, t); }
        public Sequence Join(Tween t) { return Insert(lastInsert, t); }

        private Sequence Insert(float at, Tween t)
        {
            t.nested = true;
            TweenManager.active.Remove(t);
            tweens.Add(new KeyValuePair<float, Tween>(at, t));
            lastInsert = at;
            duration = Math.Max(duration, at + t.duration);
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            lastInsert = duration;
            duration += interval;
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            lastInsert = duration;
            callbacks.Add(new KeyValuePair<float, TweenCallback>(duration, callback));
            return this;
        }

        internal override bool Goto(float time)
        {
            if (killed) return false;
            elapsed = Math.Min(time, duration);
            float local = Eased(elapsed) * duration;
            foreach (KeyValuePair<float, Tween> entry in tweens)
            {
                Tween t = entry.Value;
                if (local < entry.Key || t.killed || (t.elapsed >= t.duration && t.elapsed > 0)) continue;
                // A tween whose target is gone ends the whole sequence, callbacks included.
                if (!t.Goto(local - entry.Key) && t.Dead) return !(killed = true);
            }
            // Callbacks were added in time order; each fires once, in order.
            while (callbacksFired < callbacks.Count && callbacks[callbacksFired].Key <= local && !killed)
            {
                callbacksFired++;
                callbacks[callbacksFired - 1].Value();
            }
            return elapsed < duration || callbacksFired < callbacks.Count;
        }
    }

    internal static class TweenManager
    {
        internal static readonly List<Tween> active = new List<Tween>();

        static TweenManager()
        {
            Host.TweenUpdate += Update;
            Host.Resetting += active.Clear;
        }

        internal static T Add<T>(T t) where T : Tween
        {
            active.Add(t);
            return t;
        }

        private static void Update()
        {
            float dt = UnityEngine.Time.deltaTime;
            foreach (Tween t in active.ToArray())
            {
                if (t.killed || (t.isPlaying && !t.Goto(t.elapsed + dt))) active.Remove(t);
            }
        }
    }

    public static class DOTween
    {
        public static Sequence Sequence() { return TweenManager.Add(new Sequence()); }

        /// <summary>
        /// PauseAll and PlayAll return nothing here, whereas DOTween's versions return how many
        /// tweens they affected.
        /// </summary>
        public static void PauseAll() { foreach (Tween t in TweenManager.active) t.isPlaying = false; }

        public static void PlayAll() { foreach (Tween t in TweenManager.active) t.isPlaying = true; }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        /// <summary>Lets DOKill on that target end this tween, a sequence included.</summary>
        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            t.target = target;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        private static Tweener To(UnityEngine.Object target, float duration, Action start, Action<float> apply)
        {
            return TweenManager.Add(new Tweener { target = target, duration = duration, start = start, apply = apply });
        }

        private static Tweener Move(Transform t, float duration, Func<Vector3> get, Action<Vector3> set, Func<Vector3, Vector3> end)
        {
            Vector3 from = Vector3.zero, to = Vector3.zero;
            return To(t, duration, () => { from = get(); to = end(from); }, p => set(Vector3.Lerp(from, to, p)));
        }

        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration)
        {
            return Move(t, duration, () => t.localPosition, v => t.localPosition = v, v => endValue);
        }

        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration)
        {
            return Move(t, duration, () => t.localPosition, v => t.localPosition = v, v => new Vector3(v.x, endValue, v.z));
        }

        /// <summary>
        /// snapping is ignored in this stub; DOTween rounds the values to whole numbers when it is
        /// true.
        /// </summary>
        public static Tweener DOMoveY(this Transform t, float endValue, float duration, bool snapping = false)
        {
            return Move(t, duration, () => t.position, v => t.position = v, v => new Vector3(v.x, endValue, v.z));
        }

        public static Tweener DOScaleY(this Transform t, float endValue, float duration)
        {
            return Move(t, duration, () => t.localScale, v => t.localScale = v, v => new Vector3(v.x, endValue, v.z));
        }

        /// <summary>Moves to endValue in numJumps hops of the given height.</summary>
        public static Tweener DOLocalJump(this Transform t, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            // This stub builds a single linear Tweener, unlike DOTween, whose DOLocalJump returns
            // a Sequence. Each hop is a parabola: with two jumps at p = 0.25, hop is 0.5 and the
            // lift is jumpPower × 4 × 0.5 × 0.5, which equals jumpPower.
            Vector3 from = Vector3.zero;
            return To(t, duration, () => from = t.localPosition, p =>
            {
                float hop = p * numJumps % 1f;
                Vector3 along = Vector3.Lerp(from, endValue, p);
                t.localPosition = p >= 1 ? endValue : new Vector3(along.x, along.y + jumpPower * 4 * hop * (1 - hop), along.z);
            }).SetEase(Ease.Linear);
        }

        /// <summary>Random offsets that shrink to nothing; ends where it started.</summary>
        private static Tweener Shake(Transform t, float duration, float strength, Func<Vector3> get, Action<Vector3> set)
        {
            Vector3 from = Vector3.zero;
            return To(t, duration, () => from = get(), p =>
            {
                float s = strength * (1 - p);
                set(p >= 1 ? from : from + new Vector3(UnityEngine.Random.Range(-s, s), UnityEngine.Random.Range(-s, s), 0));
            }).SetEase(Ease.Linear);
        }

        /// <summary>
        /// vibrato, randomness and snapping are ignored here, unlike DOTween, which uses vibrato
        /// and randomness to shape the shake. In this stub, offsets are uniform random in x and y,
        /// shrinking linearly to zero.
        /// </summary>
        public static Tweener DOShakePosition(this Transform t, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool snapping = false)
        {
            return Shake(t, duration, strength, () => t.localPosition, v => t.localPosition = v);
        }

        public static Tweener DOShakeScale(this Transform t, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f)
        {
            return Shake(t, duration, strength, () => t.localScale, v => t.localScale = v);
        }

        /// <summary>Swings toward punch and back vibrato times, dying down; ends where it started.</summary>
        public static Tweener DOPunchPosition(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f, bool snapping = false)
        {
            // elasticity and snapping are ignored in this stub; DOTween uses elasticity to set how
            // far the swing goes past the start.
            Vector3 from = Vector3.zero;
            return To(t, duration, () => from = t.localPosition,
                p => t.localPosition = from + punch * ((1 - p) * Mathf.Sin(p * Mathf.PI * Math.Max(1, vibrato)))).SetEase(Ease.Linear);
        }

        /// <summary>Ends every running tween on this target; with complete, each first jumps to its end.</summary>
        public static int DOKill(this Transform t, bool complete = false)
        {
            int count = 0;
            foreach (Tween tw in TweenManager.active.Where(x => ReferenceEquals(x.target, t)).ToArray())
            {
                if (complete) tw.Complete();
                tw.killed = true;
                TweenManager.active.Remove(tw);
                count++;
            }
            return count;
        }

        private static Tweener Fade(UnityEngine.Object target, float endValue, float duration, Func<Color> get, Action<Color> set)
        {
            float from = 0;
            return To(target, duration, () => from = get().a, p =>
            {
                Color c = get();
                c.a = from + (endValue - from) * p;
                set(c);
            });
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return Fade(target, endValue, duration, () => target.color, c => target.color = c);
        }

        public static Tweener DOFade(this Text target, float endValue, float duration)
        {
            return Fade(target, endValue, duration, () => target.color, c => target.color = c);
        }

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return Fade(target, endValue, duration, () => target.color, c => target.color = c);
        }
    }
}
