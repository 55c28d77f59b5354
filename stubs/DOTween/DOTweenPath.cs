// Stand-in for DOTween (the DOTween library): the path component.

using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>A path of world waypoints; when autoPlay is set it moves its object along them (Linear ease).</summary>
    public class DOTweenPath : MonoBehaviour
    {
        /// <summary>The waypoints, in world space.</summary>
        public List<Vector3> wps = new List<Vector3>();
        public float duration = 1f;
        public int loops = 1;
        public LoopType loopType = LoopType.Restart;
        public bool autoPlay = true;
        private Tween tween;

        private void Awake()
        {
            if (autoPlay)
            {
                tween = transform.DOPath(wps.ToArray(), duration, PathType.Linear).SetEase(Ease.Linear).SetLoops(loops, loopType);
            }
        }

        /// <summary>The path tween, or null when autoPlay is off.</summary>
        public Tween GetTween()
        {
            return tween;
        }
    }
}
