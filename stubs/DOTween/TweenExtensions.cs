// Stand-in for DOTween (the DOTween library): tween settings and controls, as extension methods.

using UnityEngine;

namespace DG.Tweening
{
    /// <summary>Settings (each returns the tween with its static type) and controls for tweens.</summary>
    public static class TweenExtensions
    {
        /// <summary>Sets the easing curve.</summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null)
            {
                t.ease = ease;
            }
            return t;
        }

        /// <summary>Waits this many seconds before the first loop.</summary>
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t != null)
            {
                t.delay = delay;
            }
            return t;
        }

        /// <summary>Sets the loop count (-1 = infinite) and how loops repeat.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t != null)
            {
                t.loops = loops;
                t.loopType = loopType;
            }
            return t;
        }

        /// <summary>Runs after the last loop ends (never for infinite loops, nor when killed).</summary>
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null)
            {
                t.onComplete = action;
            }
            return t;
        }

        /// <summary>Runs after every loop, the last one included.</summary>
        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null)
            {
                t.onStepComplete = action;
            }
            return t;
        }

        /// <summary>Tweens from fromValue to the end value; setImmediately writes fromValue now, else at the start.</summary>
        public static T From<T>(this T t, float fromValue, bool setImmediately = true) where T : Tweener
        {
            if (t != null)
            {
                t.SetFrom(fromValue, setImmediately);
            }
            return t;
        }

        /// <summary>Stops the tween without callbacks; does nothing for null or dead tweens.</summary>
        public static void Kill(this Tween t)
        {
            if (t != null && t.isAlive)
            {
                t.KillSilently();
            }
        }

        /// <summary>Elapsed time (delay excluded) over the current loop, or over all loops when includeLoops is true, 0..1.</summary>
        public static float ElapsedPercentage(this Tween t, bool includeLoops = true)
        {
            return t.Elapsed(includeLoops);
        }

        /// <summary>The configured loop count.</summary>
        public static int Loops(this Tween t)
        {
            return t.loops;
        }

        /// <summary>The world point at a fraction (0..1) of one pass of a DOPath tween.</summary>
        public static Vector3 PathGetPoint(this Tween t, float pathPercentage)
        {
            return t is PathTweener path ? path.GetPoint(pathPercentage) : Vector3.zero;
        }
    }
}
