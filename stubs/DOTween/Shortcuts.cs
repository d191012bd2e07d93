// Replacement for DOTween: the Transform and SpriteRenderer shortcuts (DOMove, DOFade, shakes, paths...) and DOKill/DOPause.
using System;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        // --- moves, rotation, scale (DOTween: position/rotation are world values, scale and Local* are local) ---

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) =>
            Vec(t, duration, () => t.position, v => t.position = v, endValue, snapping);
        public static Tweener DOMoveX(this Transform t, float endValue, float duration, bool snapping = false) =>
            Axis(t, duration, () => t.position, v => t.position = v, 0, endValue, snapping);
        public static Tweener DOMoveY(this Transform t, float endValue, float duration, bool snapping = false) =>
            Axis(t, duration, () => t.position, v => t.position = v, 1, endValue, snapping);
        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) =>
            Vec(t, duration, () => t.localPosition, v => t.localPosition = v, endValue, snapping);
        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration, bool snapping = false) =>
            Axis(t, duration, () => t.localPosition, v => t.localPosition = v, 0, endValue, snapping);
        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping = false) =>
            Axis(t, duration, () => t.localPosition, v => t.localPosition = v, 1, endValue, snapping);
        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) =>
            Vec(t, duration, () => t.localScale, v => t.localScale = v, endValue, false);
        public static Tweener DOScale(this Transform t, float endValue, float duration) =>
            t.DOScale(new Vector3(endValue, endValue, endValue), duration);
        public static Tweener DOScaleX(this Transform t, float endValue, float duration) =>
            Axis(t, duration, () => t.localScale, v => t.localScale = v, 0, endValue, false);
        public static Tweener DOScaleY(this Transform t, float endValue, float duration) =>
            Axis(t, duration, () => t.localScale, v => t.localScale = v, 1, endValue, false);

        // Euler angles, the short way round on each axis (RotateMode.Fast).
        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration)
        {
            // DOTween's DORotate also takes a RotateMode argument; this stub has no such
            // parameter.
            Vector3 s = default, change = default;
            return new Tweener(t, duration,
                () => { s = t.eulerAngles; change = new Vector3(Wrap(endValue.x - s.x), Wrap(endValue.y - s.y), Wrap(endValue.z - s.z)); },
                f => t.eulerAngles = f == 1 ? endValue : s + change * f);
        }

        // --- shakes and punch: end back at the start value ---

        public static Tweener DOShakePosition(this Transform t, float duration, float strength = 1, int vibrato = 10,
            float randomness = 90, bool snapping = false, bool fadeOut = true) =>
            t.DOShakePosition(duration, new Vector3(strength, strength, strength), vibrato, randomness, snapping, fadeOut);
        public static Tweener DOShakePosition(this Transform t, float duration, Vector3 strength, int vibrato = 10,
            float randomness = 90, bool snapping = false, bool fadeOut = true) =>
            Shake(t, duration, () => t.localPosition, v => t.localPosition = Snap(v, snapping), strength, vibrato, randomness, fadeOut);
        public static Tweener DOShakeRotation(this Transform t, float duration, Vector3 strength, int vibrato = 10,
            float randomness = 90, bool fadeOut = true) =>
            Shake(t, duration, () => t.localEulerAngles, v => t.localEulerAngles = v, strength, vibrato, randomness, fadeOut);
        public static Tweener DOShakeScale(this Transform t, float duration, float strength = 1, int vibrato = 10,
            float randomness = 90, bool fadeOut = true) =>
            Shake(t, duration, () => t.localScale, v => t.localScale = v, new Vector3(strength, strength, strength), vibrato, randomness, fadeOut);

        // A decaying oscillation along `punch`; elasticity scales the swings back past the start.
        public static Tweener DOPunchPosition(this Transform t, Vector3 punch, float duration, int vibrato = 10,
            float elasticity = 1, bool snapping = false)
        {
            Vector3 s = default;
            float halfSwings = Math.Max(1, vibrato * duration);
            return new Tweener(t, duration, () => s = t.localPosition, f =>
            {
                float w = (float)Math.Sin(Math.PI * halfSwings * f);
                if (w < 0) w *= elasticity;
                t.localPosition = Snap(s + punch * (w * (1 - f)), snapping);
            });
        }

        // --- jump, path, blendable moves ---

        // Straight to endValue, plus numJumps parabolic hops of height jumpPower (linear ease by default, as DOTween's sequence).
        public static Tweener DOJump(this Transform t, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            // DOTween's DOJump returns a Sequence; this stub returns a single Tweener.
            Vector3 s = default;
            int jumps = Math.Max(1, numJumps);
            return new Tweener(t, duration, () => s = t.position, f =>
            {
                Vector3 p = L(s, endValue, f);
                float g = f * jumps;
                g -= (float)Math.Floor(g);
                if (f != 1) p.y += jumpPower * 4 * g * (1 - g);
                t.position = Snap(p, snapping);
            }).SetEase(Ease.Linear);
        }

        // Through the waypoints at constant speed, from the position at start; CatmullRom is taken as straight segments.
        public static Tweener DOPath(this Transform t, Vector3[] path, float duration, PathType pathType = PathType.Linear,
            PathMode pathMode = PathMode.Full3D, int resolution = 10)
        {
            // pathMode and resolution are ignored by this stub; DOTween uses resolution to build
            // curved paths.
            Vector3[] pts = null;
            float[] at = null;
            return new Tweener(t, duration, () =>
            {
                pts = new Vector3[path.Length + 1];
                pts[0] = t.position;
                path.CopyTo(pts, 1);
                at = new float[pts.Length];
                for (int i = 1; i < pts.Length; i++) at[i] = at[i - 1] + Vector3.Distance(pts[i - 1], pts[i]);
            }, f =>
            {
                int n = pts.Length - 1;
                if (f >= 1 || n == 0) { t.position = pts[n]; return; }
                float d = Math.Max(0, f) * at[n];
                int i = 0;
                while (i < n - 1 && at[i + 1] < d) i++;
                float seg = at[i + 1] - at[i];
                t.position = L(pts[i], pts[i + 1], seg > 0 ? (d - at[i]) / seg : 1);
            });
        }

        public static Tweener DOBlendableMoveBy(this Transform t, Vector3 byValue, float duration, bool snapping = false) =>
            Blend(t, duration, () => t.position, v => t.position = v, byValue, snapping);
        public static Tweener DOBlendableLocalMoveBy(this Transform t, Vector3 byValue, float duration, bool snapping = false) =>
            Blend(t, duration, () => t.localPosition, v => t.localPosition = v, byValue, snapping);

        // --- sprites ---

        public static Tweener DOFade(this SpriteRenderer r, float endValue, float duration)
        {
            float s = 0;
            return new Tweener(r, duration, () => s = r.color.a, f =>
            {
                Color c = r.color;
                c.a = L(s, endValue, f);
                r.color = c;
            });
        }

        // --- control by target (tweens whose target is exactly this component) ---

        public static int DOKill(this Component target, bool complete = false) =>
            TweenManager.Each(t => ReferenceEquals(t.target, target), t => t.Kill(complete));
        public static int DOPause(this Component target) =>
            TweenManager.Each(t => ReferenceEquals(t.target, target), t => t.playing = false);

        // --- helpers ---

        static Tweener Vec(Transform t, float duration, Func<Vector3> get, Action<Vector3> set, Vector3 end, bool snap)
        {
            Vector3 s = default;
            return new Tweener(t, duration, () => s = get(), f => set(Snap(L(s, end, f), snap)));
        }

        // One component only; the others are left as they are at each frame, so DOMoveX and DOMoveY can run together.
        static Tweener Axis(Transform t, float duration, Func<Vector3> get, Action<Vector3> set, int axis, float end, bool snap)
        {
            float s = 0;
            return new Tweener(t, duration, () => s = get()[axis], f =>
            {
                Vector3 v = get();
                v[axis] = L(s, end, f);
                set(Snap(v, snap));
            });
        }

        // Adds only the change since the last frame, so several blendable tweens and other moves add up.
        static Tweener Blend(Transform t, float duration, Func<Vector3> get, Action<Vector3> set, Vector3 by, bool snap)
        {
            Vector3 done = default;
            return new Tweener(t, duration, () => done = Vector3.zero, f =>
            {
                Vector3 now = f == 1 ? by : by * f;
                set(Snap(get() + (now - done), snap));
                done = now;
            });
        }

        // Offsets along `strength` (per axis), alternating in sign, their direction the more random the higher
        // `randomness` (0..180), fading towards the end when fadeOut; the shake starts and ends at zero offset.
        static Tweener Shake(Transform t, float duration, Func<Vector3> get, Action<Vector3> set, Vector3 strength,
            int vibrato, float randomness, bool fadeOut)
        {
            Vector3 s = default;
            Vector3[] pts = null;
            return new Tweener(t, duration, () =>
            {
                s = get();
                int n = Math.Max(2, (int)(vibrato * duration));
                float r = Math.Min(Math.Max(randomness, 0), 180) / 180;
                pts = new Vector3[n + 1];
                for (int i = 1; i < n; i++)
                {
                    float k = (i % 2 == 1 ? 1 : -1) * (fadeOut ? 1 - (i - 1f) / (n - 1) : 1);
                    pts[i] = new Vector3(strength.x * Dev(r), strength.y * Dev(r), strength.z * Dev(r)) * k;
                }
            }, f =>
            {
                int n = pts.Length - 1;
                float x = Math.Min(Math.Max(f, 0), 1) * n;
                int i = Math.Min((int)x, n - 1);
                set(s + L(pts[i], pts[i + 1], x - i));
            });
        }

        static float Dev(float r) => r <= 0 ? 1 : UnityEngine.Random.Range(1 - 2 * r, 1f);
        static float Wrap(float a) { a %= 360; return a > 180 ? a - 360 : a < -180 ? a + 360 : a; }
        static float L(float a, float b, float f) => f == 1 ? b : a + (b - a) * f;
        static Vector3 L(Vector3 a, Vector3 b, float f) => new Vector3(L(a.x, b.x, f), L(a.y, b.y, f), L(a.z, b.z, f));
        static Vector3 Snap(Vector3 v, bool snap) =>
            snap ? new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z)) : v;
    }
}
