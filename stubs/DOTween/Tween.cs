// Replacement for DOTween: tweens and their timeline, settings, eases, and the DOTween entry points.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, InOutSine, InQuad, OutQuad, OutBack, InOutBack, OutBounce }
    public enum LoopType { Restart, Yoyo }
    public enum PathType { Linear, CatmullRom }
    public enum PathMode { Full3D, TopDown2D }

    // A timeline of `loops` plays of `duration` seconds after `delay`; Tweener maps it onto a value.
    public abstract class Tween
    {
        public object id;
        internal UnityEngine.Object target;
        internal float duration, delay, elapsed, elapsedDelay;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.OutQuad;
        internal bool autoKill = true, playing = true, started, complete, killed;
        internal TweenCallback onComplete;

        internal abstract void Startup();          // reads the start values from the target
        internal abstract void Apply(float eased); // 0 = start value, 1 = end value

        internal void Step(float dt)
        {
            if (killed || complete || !playing) return;
            if (target == null) { Remove(); return; } // target destroyed: stop silently
            if (elapsedDelay < delay)
            {
                elapsedDelay += dt;
                if (elapsedDelay < delay) return;
                dt = elapsedDelay - delay;
                elapsedDelay = delay;
            }
            if (!started) { started = true; Startup(); }
            elapsed += dt;
            Evaluate();
        }

        void Evaluate()
        {
            if (loops >= 0 && elapsed >= duration * loops) { Finish(); return; }
            if (duration <= 0) { Set(1); return; }
            int done = (int)(elapsed / duration);
            float u = (elapsed - done * duration) / duration;
            if (loopType == LoopType.Yoyo && done % 2 == 1) u = 1 - u;
            Set(u);
        }

        void Set(float u) => Apply(u <= 0 ? 0 : u >= 1 ? 1 : EaseCurve.Evaluate(ease, u));

        void Finish()
        {
            Set(loopType == LoopType.Yoyo && loops % 2 == 0 ? 0 : 1);
            complete = true;
            playing = false;
            if (autoKill) Remove();
            onComplete?.Invoke();
        }

        void Remove()
        {
            killed = true;
            TweenManager.Tweens.Remove(this);
        }

        // Kill(true) first completes the tween (end value and OnComplete); tweens looping forever are just killed.
        public void Kill(bool complete = false)
        {
            if (killed) return;
            if (complete && loops >= 0 && !this.complete)
            {
                if (!started) { started = true; Startup(); }
                Finish();
            }
            Remove();
        }

        // Sends the tween to `to` seconds into its loops (delay skipped), playing on only if andPlay.
        public void Goto(float to, bool andPlay = false)
        {
            if (killed) return;
            if (!started) { started = true; Startup(); }
            elapsedDelay = delay;
            complete = false;
            elapsed = Math.Max(0, to);
            playing = andPlay;
            Evaluate();
        }

        // Back to the start value (a tween never started reads it now), then plays again.
        internal void Restart(bool includeDelay, float changeDelayTo)
        {
            if (killed) return;
            if (changeDelayTo >= 0) delay = changeDelayTo;
            elapsedDelay = includeDelay ? 0 : delay;
            if (!started) { started = true; Startup(); }
            elapsed = 0;
            complete = false;
            Set(0);
            playing = true;
        }
    }

    public class Tweener : Tween
    {
        readonly Action startup;
        readonly Action<float> apply;

        internal Tweener(UnityEngine.Object target, float duration, Action startup, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.startup = startup;
            this.apply = apply;
            TweenManager.Tweens.Add(this);
        }

        internal override void Startup() => startup();
        internal override void Apply(float eased) => apply(eased);
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops < 0 ? -1 : Math.Max(1, loops); return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loopType = loopType; return t.SetLoops(loops); }
        public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween { t.autoKill = autoKillOnCompletion; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T Pause<T>(this T t) where T : Tween { t.playing = false; return t; }
    }

    public static class DOTween
    {
        public static int Kill(object targetOrId, bool complete = false) =>
            TweenManager.Each(t => Equals(t.id, targetOrId) || ReferenceEquals(t.target, targetOrId), t => t.Kill(complete));

        // Restarts every tween with this id, also paused ones and ones kept after completing (SetAutoKill(false)).
        public static int Restart(object id, bool includeDelay = true, float changeDelayTo = -1) =>
            TweenManager.Each(t => Equals(t.id, id), t => t.Restart(includeDelay, changeDelayTo));
    }

    // Robert Penner's easing equations, t in [0, 1].
    internal static class EaseCurve
    {
        const float S = 1.70158f;

        internal static float Evaluate(Ease e, float t)
        {
            switch (e)
            {
                case Ease.Linear: return t;
                case Ease.InOutSine: return -0.5f * ((float)Math.Cos(Math.PI * t) - 1);
                case Ease.InQuad: return t * t;
                case Ease.OutBack: t -= 1; return t * t * ((S + 1) * t + S) + 1;
                case Ease.InOutBack:
                    const float s = S * 1.525f;
                    t *= 2;
                    if (t < 1) return 0.5f * (t * t * ((s + 1) * t - s));
                    t -= 2;
                    return 0.5f * (t * t * ((s + 1) * t + s) + 2);
                case Ease.OutBounce:
                    if (t < 1 / 2.75f) return 7.5625f * t * t;
                    if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
                    if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
                    t -= 2.625f / 2.75f;
                    return 7.5625f * t * t + 0.984375f;
                default: return -t * (t - 2); // OutQuad, DOTween's default
            }
        }
    }
}

namespace DG.Tweening.Core
{
    // Runs the live tweens once per engine frame; a scene reload drops them all.
    internal static class TweenManager
    {
        internal static readonly List<Tween> Tweens = new List<Tween>();

        static TweenManager()
        {
            UnityEngine.Engine.TweenStep += Update;
            UnityEngine.Engine.SceneCleared += () =>
            {
                foreach (Tween t in Tweens) t.killed = true;
                Tweens.Clear();
            };
        }

        // Over a copy: callbacks may start or kill tweens (new ones run from the next frame). As DOTween's safe
        // mode, an error in one tween or its callback is logged and does not stop the others.
        static void Update(float dt)
        {
            foreach (Tween t in Tweens.ToArray())
            {
                try { t.Step(dt); }
                catch (Exception e) { UnityEngine.Engine.LogException(e); }
            }
        }

        internal static int Each(Func<Tween, bool> match, Action<Tween> act)
        {
            int n = 0;
            foreach (Tween t in Tweens.ToArray())
                if (!t.killed && match(t)) { act(t); n++; }
            return n;
        }
    }
}
