// Stand-in for DOTween (the DOTween library): the animation component (a local rotation tween).

using UnityEngine;

namespace DG.Tweening
{
    /// <summary>Rotates its object to endValue (local euler angles); plays at Awake when autoPlay is set.</summary>
    public class DOTweenAnimation : MonoBehaviour
    {
        public Vector3 endValue;
        public float duration = 1f;
        public Ease easeType = Ease.OutQuad;
        public int loops = 1;
        public LoopType loopType = LoopType.Restart;
        public RotateMode rotateMode = RotateMode.Fast;
        public bool autoPlay = true;
        private Tween tween;

        private void Awake()
        {
            if (autoPlay)
            {
                tween = Create();
            }
        }

        /// <summary>Plays the animation again from its start.</summary>
        public void DORestart()
        {
            if (tween == null || !tween.isAlive)
            {
                tween = Create();
                return;
            }
            tween.Rewind();
            tween.isPlaying = true;
        }

        /// <summary>Pauses the animation where it is.</summary>
        public void DOPause()
        {
            if (tween != null)
            {
                tween.isPlaying = false;
            }
        }

        private Tween Create()
        {
            return ShortcutExtensions.Rotate(transform, endValue, duration, rotateMode, true).SetEase(easeType).SetLoops(loops, loopType);
        }
    }
}
