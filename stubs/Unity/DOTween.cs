// Stand-in for DOTween (DG.Tweening): the tweens and settings the game calls, advanced each frame in
// game time by the engine stand-in. Plain eases; punches and shakes end where they started.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening.Core;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public enum Ease { Unset, Linear, InBack, OutBack, InExpo, OutBounce }
    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }

    public class Tween
    {
        internal object target;
        internal float duration, delay, elapsed;
        internal int loops = 1, loopsDone;
        internal Ease ease = Ease.Unset;
        internal bool started, killed;
        internal TweenCallback onStart, onUpdate, onStepComplete, onComplete;
        internal Action startup;
        internal Action<float> apply;

        internal float Eased(float t)
        {
            const float s = 1.70158f;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InBack: return t * t * ((s + 1) * t - s);
                case Ease.OutBack: t -= 1; return t * t * ((s + 1) * t + s) + 1;
                case Ease.InExpo: return t <= 0 ? 0 : (float)Math.Pow(2, 10 * (t - 1));
                case Ease.OutBounce:
                    if (t < 1 / 2.75f) return 7.5625f * t * t;
                    if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
                    if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
                    t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
                default: return t * (2 - t);
            }
        }

        /// <summary>As DOTween's safe mode: an error inside a callback is logged and the tweens go on.</summary>
        static void Fire(TweenCallback callback)
        {
            try { if (callback != null) callback(); }
            catch (Exception e) { Debug.LogWarning("An error inside a tween callback was taken care of: " + e); }
        }

        void Start()
        {
            started = true;
            startup();
            Fire(onStart);
        }

        internal void Step(float dt)
        {
            elapsed += dt;
            if (elapsed < delay) return;
            if (!started) Start();
            float t = elapsed - delay;
            int done = duration <= 0 ? int.MaxValue : (int)(t / duration);
            if (loops >= 0 && done >= loops) { Complete(); return; }
            for (; loopsDone < done; loopsDone++)
            {
                apply(1);
                Fire(onStepComplete);
                if (killed) return;
            }
            apply(Eased(t / duration - done));
            Fire(onUpdate);
        }

        /// <summary>Jumps to the end and fires OnComplete.</summary>
        internal void Complete()
        {
            if (!started) Start();
            killed = true;
            apply(1);
            Fire(onUpdate);
            Fire(onStepComplete);
            Fire(onComplete);
        }
    }

    public class Tweener : Tween { }

    public static class DOTween
    {
        static List<Tween> tweens = new List<Tween>();

        internal static Tweener Make<T>(object target, float duration, Func<T> get, Action<T, float> at)
        {
            var tw = new Tweener { target = target, duration = duration };
            T start = default(T);
            tw.startup = () => start = get();
            tw.apply = p => at(start, p);
            tweens.Add(tw);
            return tw;
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Make<float>(null, duration, () => getter(), (s, p) => setter(s + (endValue - s) * p));
        }

        public static int Kill(object targetOrId, bool complete = false)
        {
            var hit = tweens.Where(t => !t.killed && t.target != null && t.target.Equals(targetOrId)).ToList();
            foreach (var t in hit)
                if (complete) t.Complete(); else t.killed = true;
            return hit.Count;
        }

        /// <summary>Stand-in addition, run by the frame; a tween whose target was destroyed is dropped.</summary>
        internal static void Step(float dt)
        {
            foreach (var t in tweens.ToList())
            {
                if (t.target is UnityEngine.Object o && o == null) t.killed = true;
                if (!t.killed) t.Step(dt);
            }
            tweens.RemoveAll(t => t.killed);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }
        public static T SetTarget<T>(this T t, object target) where T : Tween { t.target = target; return t; }
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween { t.onStepComplete = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class ShortcutExtensions
    {
        static Tweener Move(Transform tr, float d, bool local, Func<Vector3, float, Vector3> at)
        {
            return DOTween.Make<Vector3>(tr, d, () => local ? tr.localPosition : tr.position, (s, p) =>
            {
                if (local) tr.localPosition = at(s, p); else tr.position = at(s, p);
            });
        }

        public static Tweener DOMove(this Transform tr, Vector3 end, float d) { return Move(tr, d, false, (s, p) => Vector3.Lerp(s, end, p)); }
        public static Tweener DOMoveX(this Transform tr, float end, float d) { return Move(tr, d, false, (s, p) => new Vector3(s.x + (end - s.x) * p, s.y, s.z)); }
        public static Tweener DOMoveY(this Transform tr, float end, float d) { return Move(tr, d, false, (s, p) => new Vector3(s.x, s.y + (end - s.y) * p, s.z)); }
        public static Tweener DOLocalMove(this Transform tr, Vector3 end, float d) { return Move(tr, d, true, (s, p) => Vector3.Lerp(s, end, p)); }
        public static Tweener DOLocalMoveY(this Transform tr, float end, float d) { return Move(tr, d, true, (s, p) => new Vector3(s.x, s.y + (end - s.y) * p, s.z)); }

        static float Punch(float p, int vibrato) { return Mathf.Sin(Mathf.PI * (vibrato + 1) * p) * (1 - p); }

        public static Tweener DOPunchPosition(this Transform tr, Vector3 punch, float d, int vibrato = 10, float elasticity = 1, bool snapping = false)
        {
            return Move(tr, d, true, (s, p) => s + punch * Punch(p, vibrato));
        }

        public static Tweener DOShakePosition(this Camera cam, float d, float strength = 3, int vibrato = 10, float randomness = 90, bool fadeOut = true)
        {
            var tr = cam.transform;
            var tw = Move(tr, d, false, (s, p) => p >= 1 ? s : s + new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f)) * strength * (1 - p));
            tw.target = cam;
            return tw;
        }

        static Tweener Scale(Transform tr, float d, Func<Vector3, float, Vector3> at)
        {
            return DOTween.Make<Vector3>(tr, d, () => tr.localScale, (s, p) => tr.localScale = at(s, p));
        }

        public static Tweener DOScale(this Transform tr, float end, float d) { return Scale(tr, d, (s, p) => Vector3.Lerp(s, Vector3.one * end, p)); }
        public static Tweener DOScaleX(this Transform tr, float end, float d) { return Scale(tr, d, (s, p) => new Vector3(s.x + (end - s.x) * p, s.y, s.z)); }
        public static Tweener DOPunchScale(this Transform tr, Vector3 punch, float d, int vibrato = 10, float elasticity = 1) { return Scale(tr, d, (s, p) => s + punch * Punch(p, vibrato)); }

        static Tweener Turn(Transform tr, float d, bool local, Func<Quaternion, float, Quaternion> at)
        {
            return DOTween.Make<Quaternion>(tr, d, () => local ? tr.localRotation : tr.rotation, (s, p) =>
            {
                if (local) tr.localRotation = at(s, p); else tr.rotation = at(s, p);
            });
        }

        public static Tweener DORotate(this Transform tr, Vector3 end, float d, RotateMode mode = RotateMode.Fast)
        {
            if (mode == RotateMode.LocalAxisAdd) return Turn(tr, d, true, (s, p) => s * Quaternion.Euler(end * p));
            return Turn(tr, d, false, (s, p) => Quaternion.Slerp(s, Quaternion.Euler(end), p));
        }

        public static Tweener DOPunchRotation(this Transform tr, Vector3 punch, float d, int vibrato = 10, float elasticity = 1)
        {
            return Turn(tr, d, true, (s, p) => s * Quaternion.Euler(punch * Punch(p, vibrato)));
        }

        static Tweener Paint(Component c, float d, Func<Color> get, Action<Color> set, Func<Color, float, Color> at)
        {
            return DOTween.Make<Color>(c, d, get, (s, p) => set(at(s, p)));
        }

        static Color Alpha(Color s, float a, float p) { return new Color(s.r, s.g, s.b, s.a + (a - s.a) * p); }

        public static Tweener DOFade(this SpriteRenderer r, float a, float d) { return Paint(r, d, () => r.color, c => r.color = c, (s, p) => Alpha(s, a, p)); }
        public static Tweener DOFade(this Graphic g, float a, float d) { return Paint(g, d, () => g.color, c => g.color = c, (s, p) => Alpha(s, a, p)); }
        public static Tweener DOColor(this SpriteRenderer r, Color end, float d) { return Paint(r, d, () => r.color, c => r.color = c, (s, p) => Color.Lerp(s, end, p)); }

        public static int DOKill(this Component target, bool complete = false) { return DOTween.Kill(target, complete); }
    }
}
