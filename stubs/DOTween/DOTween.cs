// A small stand-in replacement for the DOTween package (Demigiant), written from this project's calls.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace DG.Tweening
{
    // Unset (0) is DOTween's default ease, OutQuad: what a tween without SetEase (or an unset Ease field) plays.
    public enum Ease { Unset, Linear, InQuad, InOutQuad }
    /// <summary>
    /// Only Restart and Yoyo; DOTween also has Incremental.
    /// </summary>
    public enum LoopType { Restart, Yoyo }
    /// <summary>
    /// DOTween also offers WorldAxisAdd and LocalAxisAdd, which this stub lacks.
    /// </summary>
    public enum RotateMode { Fast, FastBeyond360 }

    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal Object target;
        internal object id;
        internal float duration, delay, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease;
        internal TweenCallback onComplete;
        internal bool started, paused, dead;
        internal Action begin;         // takes the start values
        internal Action<float> apply;  // sets the value at eased progress k (0 start, 1 end)

        float Eased(float p)
        {
            switch (ease)
            {
                case Ease.Linear: return p;
                case Ease.InQuad: return p * p;
                case Ease.InOutQuad: return p < 0.5f ? 2f * p * p : 1f - 2f * (1f - p) * (1f - p);
                default: return 1f - (1f - p) * (1f - p);
            }
        }

        // Advances by dt; false when the tween is over.
        internal bool Step(float dt)
        {
            if (dead || target == null) return false;
            if (paused) return true;
            if (!started)
            {
                delay -= dt;
                if (delay > 0f) return true;
                dt = -delay;
                started = true;
                begin();
            }
            elapsed += dt;
            if (loops >= 0 && (duration <= 0f || elapsed >= duration * loops)) { Complete(); return false; }
            int loop = (int)(elapsed / duration);
            float p = (elapsed - loop * duration) / duration;
            if (loopType == LoopType.Yoyo && loop % 2 == 1) p = 1f - p;
            apply(Eased(p));
            return true;
        }

        // Jumps to the end and runs OnComplete once.
        void Complete()
        {
            dead = true;
            apply(loopType == LoopType.Yoyo && loops % 2 == 0 ? 0f : 1f);
            if (onComplete == null) return;
            try { onComplete(); }
            catch (Exception e) { Debug.LogError(e.ToString()); }
        }
    }

    public class Tweener : Tween
    {
        internal Tweener(Object target, float duration, Action begin, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.begin = begin;
            this.apply = apply;
            DOTween.Add(this);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops < 0 ? -1 : Math.Max(1, loops);
            t.loopType = loopType;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration)
        {
            Vector3 from = Vector3.zero;
            return new Tweener(t, duration, () => from = t.position, k => t.position = Vector3.Lerp(from, endValue, k));
        }

        public static Tweener DOMoveX(this Transform t, float endValue, float duration)
        {
            float from = 0f;
            return new Tweener(t, duration, () => from = t.position.x,
                k => t.position = new Vector3(from + (endValue - from) * k, t.position.y, t.position.z));
        }

        public static Tweener DOMoveY(this Transform t, float endValue, float duration)
        {
            float from = 0f;
            return new Tweener(t, duration, () => from = t.position.y,
                k => t.position = new Vector3(t.position.x, from + (endValue - from) * k, t.position.z));
        }

        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration)
        {
            Vector3 from = Vector3.zero;
            return new Tweener(t, duration, () => from = t.localPosition, k => t.localPosition = Vector3.Lerp(from, endValue, k));
        }

        // 2D: turns about z. Fast takes the shortest way to endValue.z; FastBeyond360 the full difference.
        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            float from = 0f, diff = 0f;
            return new Tweener(t, duration, () =>
            {
                from = t.eulerAngles.z;
                diff = endValue.z - from;
                if (mode == RotateMode.Fast)
                {
                    diff %= 360f;
                    if (diff > 180f) diff -= 360f;
                    else if (diff <= -180f) diff += 360f;
                }
            }, k => t.rotation = Quaternion.Euler(0f, 0f, from + diff * k));
        }

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
        {
            Vector3 from = Vector3.zero;
            return new Tweener(t, duration, () => from = t.localScale, k => t.localScale = Vector3.Lerp(from, endValue, k));
        }

        // vibrato shakes a second, strength away from the start (less and less if fadeOut), each turned
        // 180 +- randomness degrees from the last; ends at the start.
        public static Tweener DOShakePosition(this Transform t, float duration, float strength, int vibrato,
            float randomness, bool snapping, bool fadeOut)
        {
            Vector3 from = Vector3.zero;
            Vector3[] points = null;
            return new Tweener(t, duration, () =>
            {
                from = t.position;
                int n = Math.Max(2, (int)(vibrato * duration));
                points = new Vector3[n + 1];
                float angle = Random.Range(0f, 360f);
                for (int i = 1; i < n; i++)
                {
                    float s = fadeOut ? strength * (n + 1 - i) / n : strength;
                    float rad = angle * MathF.PI / 180f;
                    points[i] = new Vector3(MathF.Cos(rad) * s, MathF.Sin(rad) * s, 0f);
                    angle += 180f + Random.Range(-randomness, randomness);
                }
            }, k =>
            {
                float f = k * (points.Length - 1);
                int i = Math.Min((int)f, points.Length - 2);
                Vector3 p = from + Vector3.Lerp(points[i], points[i + 1], f - i);
                if (snapping) p = new Vector3(MathF.Round(p.x), MathF.Round(p.y), MathF.Round(p.z));
                t.position = p;
            });
        }

        public static Tweener DOFade(this SpriteRenderer r, float endValue, float duration)
        {
            float from = 0f;
            return new Tweener(r, duration, () => from = r.color.a,
                k => r.color = new Color(r.color.r, r.color.g, r.color.b, from + (endValue - from) * k));
        }

        // On the tweens whose target is this component (for a transform: its moves, turns, scales and shakes).
        public static int DOKill(this Component target) { return DOTween.Each(t => ReferenceEquals(t.target, target), DOTween.Op.Kill); }
        public static int DOPause(this Component target) { return DOTween.Each(t => ReferenceEquals(t.target, target), DOTween.Op.Pause); }
        public static int DOPlay(this Component target) { return DOTween.Each(t => ReferenceEquals(t.target, target), DOTween.Op.Play); }
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenComponent runner;

        internal static void Add(Tween t)
        {
            if (runner == null)
            {
                tweens.Clear();
                GameObject go = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<DOTweenComponent>();
            }
            tweens.Add(t);
        }

        internal static void Update(float dt)
        {
            foreach (Tween t in tweens.ToArray())
                if (!t.Step(dt)) tweens.Remove(t);
        }

        internal enum Op { Kill, Pause, Play }

        internal static int Each(Predicate<Tween> match, Op op)
        {
            int n = 0;
            foreach (Tween t in tweens.ToArray())
            {
                if (t.dead || !match(t)) continue;
                n++;
                if (op == Op.Kill) { t.dead = true; tweens.Remove(t); }
                else t.paused = op == Op.Pause;
            }
            return n;
        }

        /// <summary>
        /// The complete argument is ignored here. In DOTween, true completes the tweens first,
        /// jumping them to their end and running OnComplete; this stub only removes them.
        /// </summary>
        public static int KillAll(bool complete = false) { return Each(t => true, Op.Kill); }
        /// <summary>
        /// Here too complete is ignored, so a tween killed by id never reaches its end value or
        /// runs OnComplete.
        /// </summary>
        public static int Kill(object id, bool complete) { return Each(t => Equals(t.id, id), Op.Kill); }
        public static int Pause(object id) { return Each(t => Equals(t.id, id), Op.Pause); }
    }

    // DOTween's animation component, as far as a turning arrow needs it: from Start, turns its transform to
    // endValueV3 over duration, loops times (-1 endless) as loopType, under id.
    public class DOTweenAnimation : MonoBehaviour
    {
        public string id;
        public Vector3 endValueV3;
        public float duration = 1f;
        public int loops = 1;
        public LoopType loopType;

        void Start() { transform.DORotate(endValueV3, duration).SetLoops(loops, loopType).SetId(id); }
    }

    class DOTweenComponent : MonoBehaviour
    {
        void Update() { DOTween.Update(Time.deltaTime); }
    }
}
