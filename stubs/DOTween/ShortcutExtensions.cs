// Stand-in for DOTween (the DOTween library): the shortcut extensions that create tweens.

using UnityEngine;

namespace DG.Tweening
{
    /// <summary>Tween-creating shortcuts on Transform and SpriteRenderer, and per-target controls.</summary>
    public static class ShortcutExtensions
    {
        /// <summary>Moves to a world position.</summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return new ValueTweener<Vector3>(target, duration, () => target.position, v => target.position = v,
                Lerps.Lerp, endValue);
        }

        /// <summary>Moves the world x.</summary>
        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            return Axis(target, duration, endValue, () => target.position.x, v =>
            {
                Vector3 p = target.position;
                target.position = new Vector3(v, p.y, p.z);
            }, v => v);
        }

        /// <summary>Moves the world y.</summary>
        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return Axis(target, duration, endValue, () => target.position.y, v =>
            {
                Vector3 p = target.position;
                target.position = new Vector3(p.x, v, p.z);
            }, v => v);
        }

        /// <summary>Moves the local x.</summary>
        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return Axis(target, duration, endValue, () => target.localPosition.x, v =>
            {
                Vector3 p = target.localPosition;
                target.localPosition = new Vector3(v, p.y, p.z);
            });
        }

        /// <summary>Moves the local y.</summary>
        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return Axis(target, duration, endValue, () => target.localPosition.y, v =>
            {
                Vector3 p = target.localPosition;
                target.localPosition = new Vector3(p.x, v, p.z);
            });
        }

        /// <summary>Scales uniformly; From(v) starts from (v, v, v).</summary>
        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return new ValueTweener<Vector3>(target, duration, () => target.localScale, v => target.localScale = v,
                Lerps.Lerp, new Vector3(endValue, endValue, endValue), null, v => new Vector3(v, v, v));
        }

        /// <summary>Scales to a local scale.</summary>
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new ValueTweener<Vector3>(target, duration, () => target.localScale, v => target.localScale = v,
                Lerps.Lerp, endValue);
        }

        /// <summary>Scales the local y.</summary>
        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return Axis(target, duration, endValue, () => target.localScale.y, v =>
            {
                Vector3 s = target.localScale;
                target.localScale = new Vector3(s.x, v, s.z);
            });
        }

        /// <summary>Rotates to world euler angles (LocalAxisAdd: adds them to the local rotation).</summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, endValue, duration, mode, false);
        }

        /// <summary>Rotates to local euler angles, shortest path per axis.</summary>
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            return Rotate(target, endValue, duration, RotateMode.Fast, true);
        }

        /// <summary>Jumps to a world position in numJumps arcs of height jumpPower (fewer than 1 counts as 1).</summary>
        public static Tween DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            return new JumpTweener(target, endValue, jumpPower, numJumps, duration);
        }

        /// <summary>Shakes the z rotation, ending at the start rotation.</summary>
        public static Tweener DOShakeRotation(this Transform target, float duration, float strength = 90f, int vibrato = 10,
            float randomness = 90f, bool fadeOut = true)
        {
            return new ShakeTweener(target, duration, strength, vibrato, randomness, fadeOut);
        }

        /// <summary>Moves along straight segments from the current position through the waypoints, at constant speed.</summary>
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType)
        {
            return new PathTweener(target, path, duration);
        }

        /// <summary>Tweens the colour.</summary>
        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            return new ValueTweener<Color>(target, duration, () => target.color, v => target.color = v, Lerps.Lerp, endValue);
        }

        /// <summary>Tweens the alpha.</summary>
        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return Axis(target, duration, endValue, () => target.color.a, v =>
            {
                Color c = target.color;
                target.color = new Color(c.r, c.g, c.b, v);
            });
        }

        /// <summary>Kills the tweens whose target is this component, without callbacks.</summary>
        public static int DOKill(this Component target)
        {
            return TweenManager.Kill(target);
        }

        /// <summary>Sends the tweens whose target is this component back to their start, paused.</summary>
        public static int DORewind(this Component target)
        {
            return TweenManager.Rewind(target);
        }

        internal static Tweener Rotate(Transform target, Vector3 endValue, float duration, RotateMode mode, bool local)
        {
            if (mode == RotateMode.LocalAxisAdd)
            {
                return new ValueTweener<Vector3>(target, duration, () => target.localEulerAngles,
                    v => target.localEulerAngles = v, Lerps.Lerp, endValue, (s, e) => new Vector3(s.x + e.x, s.y + e.y, s.z + e.z));
            }
            System.Func<Vector3, Vector3, Vector3> endFor = mode == RotateMode.Fast
                ? (s, e) => new Vector3(s.x + Shortest(e.x - s.x), s.y + Shortest(e.y - s.y), s.z + Shortest(e.z - s.z))
                : null;
            if (local)
            {
                return new ValueTweener<Vector3>(target, duration, () => target.localEulerAngles,
                    v => target.localEulerAngles = v, Lerps.Lerp, endValue, endFor);
            }
            return new ValueTweener<Vector3>(target, duration, () => target.eulerAngles, v => target.eulerAngles = v,
                Lerps.Lerp, endValue, endFor);
        }

        private static Tweener Axis(Object target, float duration, float endValue, System.Func<float> getter, System.Action<float> setter,
            System.Func<float, float> fromValue = null)
        {
            return new ValueTweener<float>(target, duration, getter, setter, Lerps.Lerp, endValue, null, fromValue);
        }

        /// <summary>The angle difference wrapped to -180..180 (exactly 180 is kept as is).</summary>
        private static float Shortest(float delta)
        {
            delta %= 360f;
            if (delta > 180f)
            {
                delta -= 360f;
            }
            else if (delta < -180f)
            {
                delta += 360f;
            }
            return delta;
        }
    }
}
