// Stand-in for DOTween (DG.Tweening): tweens and sequences that interpolate over simulated time
// (Time.deltaTime), stepped every frame by a hidden object kept across scene loads.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease
    {
        OutQuad, Linear, OutBack, InBack, OutQuart, InOutQuart, OutSine, InOutSine, OutCubic
    }

    public enum LoopType
    {
        Restart, Yoyo
    }

    public enum RotateMode
    {
        Fast, FastBeyond360
    }

    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal object target;
        internal float duration, delay, elapsed;
        internal int loops = 1, loop;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal bool started, killed, completed;

        internal abstract void Begin();
        internal abstract void Apply(float pos);

        internal virtual void NewLoop()
        {
        }

        internal static bool Gone(object target)
        {
            return target is UnityEngine.Object o && o == null;
        }

        internal void Step(float dt)
        {
            if (Gone(target))
            {
                killed = true;
                return;
            }
            elapsed += dt;
            if (elapsed < delay)
            {
                return;
            }
            if (!started)
            {
                started = true;
                Begin();
            }
            float t = elapsed - delay;
            if (loops >= 0 && t >= duration * loops)
            {
                Goto(loops - 1, duration);
                completed = true;
                if (onComplete != null)
                {
                    onComplete();
                }
                return;
            }
            int l = duration > 0 ? (int)(t / duration) : 0;
            Goto(l, t - l * duration);
        }

        // Plays loop l at local time; a new loop first finishes the previous one.
        void Goto(int l, float local)
        {
            if (l != loop)
            {
                Apply(loopType == LoopType.Yoyo && loop % 2 == 1 ? 0 : duration);
                loop = l;
                NewLoop();
            }
            Apply(loopType == LoopType.Yoyo && l % 2 == 1 ? duration - local : local);
        }
    }

    public class Tweener : Tween
    {
        readonly Action m_Begin;
        readonly Action<float> m_Set;

        internal Tweener(object target, float duration, Action begin, Action<float> set)
        {
            this.target = target;
            this.duration = duration;
            m_Begin = begin;
            m_Set = set;
        }

        internal override void Begin()
        {
            m_Begin();
        }

        internal override void Apply(float pos)
        {
            m_Set(Evaluate(ease, duration > 0 ? pos / duration : 1));
        }

        static float Evaluate(Ease e, float t)
        {
            const float s = 1.70158f;
            switch (e)
            {
                case Ease.Linear:
                    return t;
                case Ease.OutBack:
                    t -= 1;
                    return t * t * ((s + 1) * t + s) + 1;
                case Ease.InBack:
                    return t * t * ((s + 1) * t - s);
                case Ease.OutQuart:
                    t = 1 - t;
                    return 1 - t * t * t * t;
                case Ease.InOutQuart:
                    return t < 0.5f ? 8 * t * t * t * t : 1 - (float)Math.Pow(2 - 2 * t, 4) / 2;
                case Ease.OutSine:
                    return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InOutSine:
                    return (float)(1 - Math.Cos(t * Math.PI)) / 2;
                case Ease.OutCubic:
                    t = 1 - t;
                    return 1 - t * t * t;
                default:
                    return t * (2 - t);
            }
        }
    }

    public class Sequence : Tween
    {
        // Each item: its start time and a Tween or a TweenCallback.
        readonly List<KeyValuePair<float, object>> m_Items = new List<KeyValuePair<float, object>>();
        float m_Prev = -1;

        public Sequence Append(Tween t)
        {
            DOTween.m_Tweens.Remove(t);
            m_Items.Add(new KeyValuePair<float, object>(duration, t));
            // Only one loop of t counts toward the sequence's length, and Apply plays t once
            // whatever its own SetLoops says. DOTween counts a nested tween's loops in its
            // Sequence.
            duration += t.duration;
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            m_Items.Add(new KeyValuePair<float, object>(duration, callback));
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            duration += interval;
            return this;
        }

        internal override void Begin()
        {
        }

        // A new loop rewinds every tween to its start, the earliest last.
        internal override void NewLoop()
        {
            m_Prev = -1;
            for (int i = m_Items.Count - 1; i >= 0; i--)
            {
                if (m_Items[i].Value is Tween t && t.started && !Gone(t.target))
                {
                    t.Apply(0);
                }
            }
        }

        // Plays every item that overlaps (m_Prev, pos]; each callback fires once a loop.
        internal override void Apply(float pos)
        {
            // pos reaches the items without any easing, so SetEase on a Sequence has no effect
            // here. DOTween eases a Sequence's whole timeline.
            foreach (var item in m_Items)
            {
                var t = item.Value as Tween;
                if (item.Key > pos || item.Key + (t != null ? t.duration : 0) <= m_Prev)
                {
                    continue;
                }
                if (t == null)
                {
                    ((TweenCallback)item.Value)();
                    continue;
                }
                if (Gone(t.target))
                {
                    continue;
                }
                if (!t.started)
                {
                    t.started = true;
                    t.Begin();
                }
                t.Apply(Math.Min(pos - item.Key, t.duration));
            }
            m_Prev = pos;
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> m_Tweens = new List<Tween>();
        static Runner m_Runner;

        public static Sequence Sequence()
        {
            return Add(new Sequence());
        }

        internal static T Add<T>(T t) where T : Tween
        {
            if (m_Runner == null)
            {
                // None yet, or the engine was reset: the old tweens belong to a world that is gone.
                m_Tweens.Clear();
                var go = new GameObject("[DOTween]");
                m_Runner = go.AddComponent<Runner>();
                UnityEngine.Object.DontDestroyOnLoad(go);
            }
            m_Tweens.Add(t);
            return t;
        }

        internal static void Tick(float dt)
        {
            foreach (var t in m_Tweens.ToArray())
            {
                if (!t.killed)
                {
                    t.Step(dt);
                }
            }
            m_Tweens.RemoveAll(t => t.killed || t.completed);
        }

        internal class Runner : MonoBehaviour
        {
            void Update()
            {
                Tick(Time.deltaTime);
            }
        }
    }

    class TweenWait : CustomYieldInstruction
    {
        readonly Tween m_Tween;

        public TweenWait(Tween t)
        {
            m_Tween = t;
        }

        public override bool keepWaiting
        {
            get
            {
                return m_Tween != null && !m_Tween.killed && !m_Tween.completed;
            }
        }
    }

    // Settings and controls; like DOTween's, they do nothing on a null tween.
    public static class TweenExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null)
            {
                t.ease = ease;
            }
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t != null)
            {
                t.delay = delay;
            }
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            if (t != null)
            {
                t.loops = loops;
                t.loopType = loopType;
            }
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null)
            {
                t.onComplete = action;
            }
            return t;
        }

        // Tweens play as soon as they are made.
        public static T Play<T>(this T t) where T : Tween
        {
            return t;
        }

        public static void Kill(this Tween t)
        {
            if (t != null)
            {
                t.killed = true;
            }
        }

        /// <summary>
        /// includeLoops is ignored, and the duration of one loop is always returned. DOTween's
        /// Duration(true) includes the loops.
        /// </summary>
        public static float Duration(this Tween t, bool includeLoops = true)
        {
            return t == null ? 0 : t.duration;
        }

        public static CustomYieldInstruction WaitForCompletion(this Tween t)
        {
            return new TweenWait(t);
        }
    }

    public static class ShortcutExtensions
    {
        static Tweener To<T>(object target, float d, Func<T> get, Action<T> set, T end, Func<T, T, float, T> lerp)
        {
            T from = default(T);
            return DOTween.Add(new Tweener(target, d, () => from = get(), e => set(lerp(from, end, e))));
        }

        static float L(float a, float b, float e)
        {
            return a + (b - a) * e;
        }

        static Vector2 L(Vector2 a, Vector2 b, float e)
        {
            return a + (b - a) * e;
        }

        static Vector3 L(Vector3 a, Vector3 b, float e)
        {
            return a + (b - a) * e;
        }

        static Color L(Color a, Color b, float e)
        {
            return new Color(L(a.r, b.r, e), L(a.g, b.g, e), L(a.b, b.b, e), L(a.a, b.a, e));
        }

        // Shortest way from a to b in degrees.
        static float Near(float a, float b)
        {
            float d = (b - a) % 360;
            return d > 180 ? d - 360 : d < -180 ? d + 360 : d;
        }

        public static Tweener DOScale(this Transform t, Vector3 end, float d)
        {
            return To(t, d, () => t.localScale, v => t.localScale = v, end, L);
        }

        public static Tweener DOScale(this Transform t, float end, float d)
        {
            return t.DOScale(new Vector3(end, end, end), d);
        }

        public static Tweener DOMove(this Transform t, Vector3 end, float d)
        {
            return To(t, d, () => t.position, v => t.position = v, end, L);
        }

        public static Tweener DOLocalMove(this Transform t, Vector3 end, float d)
        {
            return To(t, d, () => t.localPosition, v => t.localPosition = v, end, L);
        }

        public static Tweener DOLocalMoveX(this Transform t, float end, float d)
        {
            return To(t, d, () => t.localPosition.x, x => { var p = t.localPosition; p.x = x; t.localPosition = p; }, end, L);
        }

        // Fast turns the short way; FastBeyond360 turns through the given angles (720 = two turns).
        public static Tweener DOLocalRotate(this Transform t, Vector3 end, float d, RotateMode mode = RotateMode.Fast)
        {
            Vector3 from = Vector3.zero, to = end;
            return DOTween.Add(new Tweener(t, d, () =>
            {
                from = t.localEulerAngles;
                if (mode == RotateMode.Fast)
                {
                    to = from + new Vector3(Near(from.x, end.x), Near(from.y, end.y), Near(from.z, end.z));
                }
            }, e => t.localEulerAngles = L(from, to, e)));
        }

        public static Tweener DOAnchorPos(this RectTransform t, Vector2 end, float d)
        {
            return To(t, d, () => t.anchoredPosition, v => t.anchoredPosition = v, end, L);
        }

        public static Tweener DOAnchorPosX(this RectTransform t, float end, float d)
        {
            return To(t, d, () => t.anchoredPosition.x, x => { var p = t.anchoredPosition; p.x = x; t.anchoredPosition = p; }, end, L);
        }

        public static Tweener DOAnchorPosY(this RectTransform t, float end, float d)
        {
            return To(t, d, () => t.anchoredPosition.y, y => { var p = t.anchoredPosition; p.y = y; t.anchoredPosition = p; }, end, L);
        }

        public static Tweener DOColor(this Graphic g, Color end, float d)
        {
            return To(g, d, () => g.color, c => g.color = c, end, L);
        }

        public static Tweener DOFade(this Graphic g, float end, float d)
        {
            return To(g, d, () => g.color.a, a => { var c = g.color; c.a = a; g.color = c; }, end, L);
        }

        public static Tweener DOColor(this SpriteRenderer r, Color end, float d)
        {
            return To(r, d, () => r.color, c => r.color = c, end, L);
        }

        public static Tweener DOFade(this SpriteRenderer r, float end, float d)
        {
            return To(r, d, () => r.color.a, a => { var c = r.color; c.a = a; r.color = c; }, end, L);
        }

        // Types the text out: the first characters show in step with the tween.
        public static Tweener DOText(this Text t, string end, float d)
        {
            // Any text already shown is dropped from the first frame. DOTween's DOText instead
            // replaces the starting text character by character.
            return DOTween.Add(new Tweener(t, d, () => { }, e => t.text = end.Substring(0, (int)Math.Round(end.Length * Mathf.Clamp01(e)))));
        }

        // Kills the tweens whose target is this object.
        public static void DOKill(this Component c)
        {
            foreach (var t in DOTween.m_Tweens)
            {
                if (t.target == (object)c)
                {
                    t.killed = true;
                }
            }
        }
    }
}
