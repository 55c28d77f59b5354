// Stand-in for DOTween (the DOTween library): the enums and the callback type the games use.

namespace DG.Tweening
{
    /// <summary>A callback run by a tween (OnComplete, OnStepComplete).</summary>
    public delegate void TweenCallback();

    /// <summary>Easing curves. OutQuad is the default when SetEase is never called.</summary>
    public enum Ease
    {
        Linear,
        OutQuad,
        OutBack,
        InOutBack,
        InOutSine,
        OutBounce
    }

    /// <summary>How a tween repeats.</summary>
    public enum LoopType
    {
        /// <summary>Each loop starts again from the start value.</summary>
        Restart,
        /// <summary>Forward, then backward, and so on.</summary>
        Yoyo,
        /// <summary>Each loop continues from where the previous one ended.</summary>
        Incremental
    }

    /// <summary>How a rotation tween reaches its end angles.</summary>
    public enum RotateMode
    {
        /// <summary>Shortest path on each euler axis.</summary>
        Fast,
        /// <summary>The full angle from the start to the end value, even beyond 360.</summary>
        FastBeyond360,
        /// <summary>Adds the given euler angles to the local rotation.</summary>
        LocalAxisAdd
    }

    /// <summary>Path shapes; only straight segments are supported.</summary>
    public enum PathType
    {
        Linear
    }
}
