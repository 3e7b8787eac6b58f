// Stand-in for DOTween (DG.Tweening), the Unity tweening plug-in: tweens and sequences with eases, loops and callbacks,
// advanced on the engine's frames by Time.deltaTime whatever the state of their targets.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Linear,
        InSine,
        OutSine
    }

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public enum LogBehaviour
    {
        ErrorsOnly
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();

        /// <summary>
        /// The body is empty and all three arguments are ignored, unlike DOTween, whose Init sets
        /// up its engine and applies these options.
        /// </summary>
        public static void Init(bool recycleAllByDefault, bool useSafeMode, LogBehaviour logBehaviour)
        {
        }

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        /// <summary>
        /// Only Vector3 getters and setters exist here, while DOTween.To also has overloads for
        /// float, Color and other types.
        /// </summary>
        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return new Tweener(getter, setter, endValue, duration);
        }

        internal static void Update(float deltaTime)
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (t.Update(deltaTime))
                {
                    tweens.Remove(t);
                }
            }
        }
    }

    public abstract class Tween
    {
        internal float duration, elapsed;
        internal int loops = 1, cycle;
        internal LoopType loopType;
        /// <summary>
        /// A tween whose ease is never set plays Linear, the enum's first value, unlike DOTween,
        /// whose default ease is OutQuad. Only Linear, InSine and OutSine exist here.
        /// </summary>
        internal Ease ease;
        internal bool relative, started;

        internal Tween(float duration)
        {
            this.duration = duration;
            DOTween.tweens.Add(this);
        }

        public float Duration(bool includeLoops = true)
        {
            return includeLoops && loops != 1 ? (loops < 0 ? float.PositiveInfinity : duration * loops) : duration;
        }

        // Puts the tween at position p of one cycle.
        internal abstract void Goto(float p);

        // Returns true when the tween has played all its loops.
        internal bool Update(float deltaTime)
        {
            elapsed += deltaTime;
            bool complete = loops >= 0 && elapsed >= Duration();
            float e = complete ? Duration() : elapsed;
            int target = duration <= 0 ? 0 : (int)(e / duration);
            if (complete)
            {
                target = Math.Max(loops, 1) - 1;
            }
            for (; cycle < target; cycle++)
            {
                Goto(Backward(cycle) ? 0 : duration);
                if (loopType == LoopType.Restart && this is Sequence s)
                {
                    s.position = -1;
                }
            }
            float p = Math.Min(e - target * duration, duration);
            Goto(Backward(cycle) ? duration - p : p);
            return complete;
        }

        bool Backward(int n)
        {
            return loopType == LoopType.Yoyo && n % 2 == 1;
        }

        internal float Eased(float t)
        {
            switch (ease)
            {
                case Ease.InSine:
                    return 1 - MathF.Cos(t * MathF.PI / 2);
                case Ease.OutSine:
                    return MathF.Sin(t * MathF.PI / 2);
                default:
                    return t;
            }
        }
    }

    public class Tweener : Tween
    {
        readonly DOGetter<Vector3> getter;
        readonly DOSetter<Vector3> setter;
        Vector3 start, end;

        internal Tweener(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) : base(duration)
        {
            this.getter = getter;
            this.setter = setter;
            end = endValue;
        }

        // The start value is taken when the tween starts to play; relative adds the end value to it.
        internal override void Goto(float p)
        {
            if (!started)
            {
                started = true;
                start = getter();
                end = relative ? start + end : end;
            }
            setter(start + (end - start) * Eased(duration > 0 ? p / duration : 1));
        }
    }

    public class Sequence : Tween
    {
        readonly List<(float at, Tween tween, TweenCallback callback)> items = new List<(float, Tween, TweenCallback)>();
        float lastAppend;
        internal float position = -1;

        internal Sequence() : base(0)
        {
        }

        public Sequence Append(Tween t)
        {
            lastAppend = duration;
            return Insert(duration, t);
        }

        public Sequence Join(Tween t)
        {
            return Insert(lastAppend, t);
        }

        public Sequence Insert(float atPosition, Tween t)
        {
            DOTween.tweens.Remove(t);
            items.Add((atPosition, t, null));
            duration = Math.Max(duration, atPosition + t.Duration());
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            duration += interval;
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            items.Add((duration, null, callback));
            return this;
        }

        // Tweens not reached are put back to their start, last first; then those reached play in order,
        // and a callback runs when the position passes its time.
        internal override void Goto(float p)
        {
            for (int i = items.Count - 1; i >= 0; i--)
            {
                if (items[i].at > p && items[i].tween?.started == true)
                {
                    items[i].tween.Goto(0);
                }
            }
            foreach (var (at, tween, callback) in items)
            {
                if (at <= p && tween != null)
                {
                    tween.Goto(Math.Min(p - at, tween.Duration()));
                }
                else if (at <= p && position < at)
                {
                    callback();
                }
            }
            position = p;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetRelative<T>(this T t) where T : Tween
        {
            t.relative = true;
            return t;
        }
    }

    public static class TweenExtensions
    {
        // Stops the tween where it is; it is no longer updated.
        public static void Kill(this Tween t)
        {
            DOTween.tweens.Remove(t);
        }
    }

    public static class ShortcutExtensions
    {
        static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            return DOTween.To(() => new Vector3(getter(), 0, 0), v => setter(v.x), new Vector3(endValue, 0, 0), duration);
        }

        static Color WithAlpha(Color c, float alpha)
        {
            return new Color(c.r, c.g, c.b, alpha);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return To(() => target.color.a, a => target.color = WithAlpha(target.color, a), endValue, duration);
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return To(() => target.alpha, a => target.alpha = a, endValue, duration);
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.To(() => target.position, v => target.position = v, endValue, duration);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            return To(() => target.position.x, x => target.position = new Vector3(x, target.position.y, target.position.z), endValue, duration);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return To(() => target.position.y, y => target.position = new Vector3(target.position.x, y, target.position.z), endValue, duration);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.To(() => target.eulerAngles, v => target.eulerAngles = v, endValue, duration);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return To(() => target.localScale.y, y => target.localScale = new Vector3(target.localScale.x, y, target.localScale.z), endValue, duration);
        }

        public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration)
        {
            return To(() => target.localPosition.z, z => target.localPosition = new Vector3(target.localPosition.x, target.localPosition.y, z), endValue, duration);
        }
    }
}
