// Stand-in for DOTween (the DOTween library): the concrete tweens behind the shortcut extensions.

using System;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>Tweens one value of type T between a start (read at startup) and an end value.</summary>
    internal sealed class ValueTweener<T> : Tweener
    {
        /// <summary>
        /// Concrete tweens that each read their start state in Startup, after any delay, and write
        /// one value per Apply. ValueTweener takes its start from the getter unless From has
        /// already set one, passes the end through endFor, and writes the interpolated value
        /// through the setter. PathTweener puts the transform's position in front of a copy of the
        /// waypoints and places it by a fraction of the path's total length, clamped to 0..1.
        /// JumpTweener adds parabolic hops to a straight move. ShakeTweener builds a set of
        /// alternating, randomly sized swings at startup and interpolates between them. Lerps does
        /// not clamp, so progress beyond 1 moves past the end for values, the jump's straight-line
        /// part and any other caller.
        /// </summary>
        private readonly Func<T> getter;
        private readonly Action<T> setter;
        private readonly Func<T, T, float, T> lerp;
        private readonly T endValue;
        private readonly Func<T, T, T> endFor;
        private readonly Func<float, T> fromValue;
        private T start;
        private T end;
        private bool hasFrom;

        /// <param name="endFor">Maps (start, end value) to the end actually used (rotation modes); null keeps it.</param>
        /// <param name="fromValue">Converts a From(float) argument; null when From is not supported.</param>
        internal ValueTweener(UnityEngine.Object target, float duration, Func<T> getter, Action<T> setter, Func<T, T, float, T> lerp,
            T endValue, Func<T, T, T> endFor = null, Func<float, T> fromValue = null)
            : base(target, duration)
        {
            this.getter = getter;
            this.setter = setter;
            this.lerp = lerp;
            this.endValue = endValue;
            this.endFor = endFor;
            this.fromValue = fromValue;
        }

        internal override void Startup()
        {
            if (!hasFrom)
            {
                start = getter();
            }
            end = endFor != null ? endFor(start, endValue) : endValue;
        }

        internal override void Apply(float p)
        {
            setter(lerp(start, end, p));
        }

        internal override void SetFrom(float value, bool setNow)
        {
            if (fromValue == null)
            {
                base.SetFrom(value, setNow);
                return;
            }
            start = fromValue(value);
            hasFrom = true;
            if (setNow)
            {
                setter(start);
            }
        }
    }

    /// <summary>Moves a transform at constant speed along straight segments from its position through the waypoints.</summary>
    internal sealed class PathTweener : Tweener
    {
        private readonly Transform transform;
        private readonly Vector3[] waypoints;
        private Vector3[] points;

        internal PathTweener(Transform transform, Vector3[] waypoints, float duration)
            : base(transform, duration)
        {
            this.transform = transform;
            this.waypoints = (Vector3[])waypoints.Clone();
        }

        internal override void Startup()
        {
            points = WithStart(transform.position);
        }

        internal override void Apply(float p)
        {
            transform.position = PointAt(points, p);
        }

        /// <summary>The world point at a fraction of one pass (before the start, from the current position).</summary>
        internal Vector3 GetPoint(float fraction)
        {
            return PointAt(points ?? WithStart(transform.position), fraction);
        }

        private Vector3[] WithStart(Vector3 first)
        {
            var all = new Vector3[waypoints.Length + 1];
            all[0] = first;
            Array.Copy(waypoints, 0, all, 1, waypoints.Length);
            return all;
        }

        private static Vector3 PointAt(Vector3[] pts, float fraction)
        {
            float total = 0f;
            for (int i = 1; i < pts.Length; i++)
            {
                total += Distance(pts[i - 1], pts[i]);
            }
            if (total <= 0f || fraction <= 0f)
            {
                return pts[0];
            }
            float left = Math.Min(fraction, 1f) * total;
            for (int i = 1; i < pts.Length; i++)
            {
                float length = Distance(pts[i - 1], pts[i]);
                if (left <= length && length > 0f)
                {
                    return Lerps.Lerp(pts[i - 1], pts[i], left / length);
                }
                left -= length;
            }
            return pts[pts.Length - 1];
        }

        private static float Distance(Vector3 a, Vector3 b)
        {
            float x = b.x - a.x;
            float y = b.y - a.y;
            float z = b.z - a.z;
            return (float)Math.Sqrt(x * x + y * y + z * z);
        }
    }

    /// <summary>Moves a transform to an end position with numJumps parabolic hops of height jumpPower.</summary>
    internal sealed class JumpTweener : Tweener
    {
        private readonly Transform transform;
        private readonly Vector3 end;
        private readonly float power;
        private readonly int jumps;
        private Vector3 start;

        internal JumpTweener(Transform transform, Vector3 end, float power, int jumps, float duration)
            : base(transform, duration)
        {
            this.transform = transform;
            this.end = end;
            this.power = power;
            this.jumps = Math.Max(jumps, 1);
        }

        internal override void Startup()
        {
            start = transform.position;
        }

        internal override void Apply(float p)
        {
            Vector3 point = Lerps.Lerp(start, end, p);
            float hop = Math.Max(0f, Math.Min(p, 1f)) * jumps;
            hop -= (float)Math.Floor(hop);
            transform.position = new Vector3(point.x, point.y + power * 4f * hop * (1f - hop), point.z);
        }
    }

    /// <summary>Shakes a transform's local z rotation with random, decaying swings, ending at the start rotation.</summary>
    internal sealed class ShakeTweener : Tweener
    {
        private readonly Transform transform;
        private readonly float strength;
        private readonly int vibrato;
        private readonly float randomness;
        private readonly bool fadeOut;
        private Vector3 start;
        private float[] swings;

        internal ShakeTweener(Transform transform, float duration, float strength, int vibrato, float randomness, bool fadeOut)
            : base(transform, duration)
        {
            this.transform = transform;
            this.strength = strength;
            this.vibrato = vibrato;
            this.randomness = randomness;
            this.fadeOut = fadeOut;
        }

        internal override void Startup()
        {
            start = transform.localEulerAngles;
            // vibrato swings per second; swings[0] and the last one are the rest angle.
            int count = Math.Max(2, (int)Math.Round(vibrato * duration));
            float spread = Math.Max(0f, Math.Min(randomness / 180f, 1f));
            swings = new float[count + 1];
            for (int i = 1; i < count; i++)
            {
                float decay = fadeOut ? 1f - (float)i / count : 1f;
                float size = strength * decay * UnityEngine.Random.Range(1f - spread, 1f);
                swings[i] = i % 2 == 1 ? size : -size;
            }
        }

        internal override void Apply(float p)
        {
            int count = swings.Length - 1;
            float x = Math.Max(0f, Math.Min(p, 1f)) * count;
            int i = Math.Min((int)x, count - 1);
            float z = swings[i] + (swings[i + 1] - swings[i]) * (x - i);
            transform.localEulerAngles = new Vector3(start.x, start.y, start.z + z);
        }
    }

    /// <summary>Unclamped interpolation helpers.</summary>
    internal static class Lerps
    {
        internal static float Lerp(float a, float b, float p)
        {
            return a + (b - a) * p;
        }

        internal static Vector3 Lerp(Vector3 a, Vector3 b, float p)
        {
            return new Vector3(a.x + (b.x - a.x) * p, a.y + (b.y - a.y) * p, a.z + (b.z - a.z) * p);
        }

        internal static Color Lerp(Color a, Color b, float p)
        {
            return new Color(a.r + (b.r - a.r) * p, a.g + (b.g - a.g) * p, a.b + (b.b - a.b) * p, a.a + (b.a - a.a) * p);
        }
    }
}
