// Stand-in for DOTween (the DOTween library): the tween base types and their timing rules.

using System;

namespace DG.Tweening
{
    /// <summary>A running animation of one value of a target object.</summary>
    public abstract class Tween
    {
        internal readonly UnityEngine.Object target;
        internal readonly float duration;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal TweenCallback onStepComplete;

        internal bool isAlive = true;
        internal bool isPlaying = true;
        internal bool isStarted;
        internal bool isComplete;
        internal bool isKilled;
        private float delayElapsed;
        private float position;
        private int completedLoops;

        internal Tween(UnityEngine.Object target, float duration)
        {
            this.target = target;
            this.duration = duration > 0f ? duration : 0f;
            TweenManager.Add(this);
        }

        /// <summary>Reads the start values from the target (called when the tween starts, after its delay).</summary>
        internal abstract void Startup();

        /// <summary>Writes the value at eased progress p (0 = start, 1 = end; beyond 1 for later Incremental loops).</summary>
        internal abstract void Apply(float p);

        /// <summary>Advances the tween by dt seconds, running its callbacks.</summary>
        internal void Advance(float dt)
        {
            if (!isAlive || !isPlaying)
            {
                return;
            }
            if (!isStarted)
            {
                delayElapsed += dt;
                if (delayElapsed < delay)
                {
                    return;
                }
                dt = delayElapsed - delay;
                isStarted = true;
                Startup();
            }
            position += dt;
            while (duration <= 0f || position >= duration)
            {
                position = duration > 0f ? position - duration : 0f;
                Apply(Progress(completedLoops, 1f));
                completedLoops++;
                bool last = loops >= 0 && completedLoops >= Math.Max(loops, 1);
                if (last)
                {
                    isAlive = false;
                    isComplete = true;
                }
                onStepComplete?.Invoke();
                if (last)
                {
                    if (!isKilled)
                    {
                        onComplete?.Invoke();
                    }
                    return;
                }
                if (!isAlive || !isPlaying || duration <= 0f)
                {
                    return;
                }
            }
            Apply(Progress(completedLoops, position / duration));
        }

        /// <summary>Goes back to the start (values, delay and loops); the tween stays paused or playing.</summary>
        internal void Rewind()
        {
            if (isStarted)
            {
                Apply(Progress(0, 0f));
            }
            isStarted = false;
            isComplete = false;
            delayElapsed = 0f;
            position = 0f;
            completedLoops = 0;
        }

        /// <summary>Stops the tween for good, without callbacks.</summary>
        internal void KillSilently()
        {
            isAlive = false;
            isKilled = true;
        }

        /// <summary>Elapsed time over the current loop, or over all loops (0..1, delay excluded).</summary>
        internal float Elapsed(bool includeLoops)
        {
            if (isComplete)
            {
                return 1f;
            }
            if (!isStarted || duration <= 0f)
            {
                return 0f;
            }
            if (!includeLoops || loops < 0)
            {
                return position / duration;
            }
            return (completedLoops * duration + position) / (duration * Math.Max(loops, 1));
        }

        private float Progress(int loop, float t)
        {
            switch (loopType)
            {
                case LoopType.Yoyo:
                    return loop % 2 == 0 ? EaseMath.Evaluate(ease, t) : EaseMath.Evaluate(ease, 1f - t);
                case LoopType.Incremental:
                    return loop + EaseMath.Evaluate(ease, t);
                default:
                    return EaseMath.Evaluate(ease, t);
            }
        }
    }

    /// <summary>A tween of a single value; the shortcut extensions return it.</summary>
    public abstract class Tweener : Tween
    {
        internal Tweener(UnityEngine.Object target, float duration)
            : base(target, duration)
        {
        }

        /// <summary>Makes the tween start from the given value; writes it now when setNow is true.</summary>
        internal virtual void SetFrom(float value, bool setNow)
        {
            throw new NotSupportedException("From(float) is not supported by this tween.");
        }
    }

    /// <summary>The easing curves.</summary>
    internal static class EaseMath
    {
        internal static float Evaluate(Ease ease, float t)
        {
            const float back = 1.70158f;
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.OutBack:
                {
                    float u = t - 1f;
                    return u * u * ((back + 1f) * u + back) + 1f;
                }
                case Ease.InOutBack:
                {
                    const float s = back * 1.525f;
                    float u = t * 2f;
                    if (u < 1f)
                    {
                        return 0.5f * u * u * ((s + 1f) * u - s);
                    }
                    u -= 2f;
                    return 0.5f * (u * u * ((s + 1f) * u + s) + 2f);
                }
                case Ease.InOutSine:
                    return 0.5f * (1f - (float)Math.Cos(Math.PI * t));
                case Ease.OutBounce:
                    return Bounce(t);
                default:
                    return t * (2f - t);
            }
        }

        private static float Bounce(float t)
        {
            const float k = 7.5625f;
            if (t < 1f / 2.75f)
            {
                return k * t * t;
            }
            if (t < 2f / 2.75f)
            {
                t -= 1.5f / 2.75f;
                return k * t * t + 0.75f;
            }
            if (t < 2.5f / 2.75f)
            {
                t -= 2.25f / 2.75f;
                return k * t * t + 0.9375f;
            }
            t -= 2.625f / 2.75f;
            return k * t * t + 0.984375f;
        }
    }
}
