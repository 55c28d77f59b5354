// Stand-in for DOTween (the DOTween library): the global controls and the per-frame updater.

using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>Global tween controls.</summary>
    public static class DOTween
    {
        /// <summary>Kills every live tween without callbacks; returns how many were killed.</summary>
        public static int KillAll()
        {
            return TweenManager.KillAll();
        }
    }

    /// <summary>Owns the live tweens, in creation order.</summary>
    internal static class TweenManager
    {
        private static readonly List<Tween> tweens = new List<Tween>();
        private static DOTweenUpdater updater;
        private static bool updating;

        internal static void Add(Tween tween)
        {
            // A missing or destroyed updater means a new scene: the old tweens are dropped.
            if (updater == null)
            {
                tweens.Clear();
                updater = new GameObject("[DOTween]") { hideFlags = HideFlags.HideAndDontSave }.AddComponent<DOTweenUpdater>();
            }
            tweens.Add(tween);
        }

        internal static int KillAll()
        {
            int killed = 0;
            foreach (Tween tween in tweens)
            {
                if (tween.isAlive)
                {
                    tween.KillSilently();
                    killed++;
                }
            }
            if (!updating)
            {
                tweens.Clear();
            }
            return killed;
        }

        internal static int Kill(UnityEngine.Object target)
        {
            int killed = 0;
            foreach (Tween tween in tweens)
            {
                if (tween.isAlive && ReferenceEquals(tween.target, target))
                {
                    tween.KillSilently();
                    killed++;
                }
            }
            return killed;
        }

        internal static int Rewind(UnityEngine.Object target)
        {
            int rewound = 0;
            foreach (Tween tween in tweens)
            {
                if (tween.isAlive && ReferenceEquals(tween.target, target))
                {
                    tween.Rewind();
                    tween.isPlaying = false;
                    rewound++;
                }
            }
            return rewound;
        }

        /// <summary>Advances the tweens that existed before this call; tweens made meanwhile wait for the next one.</summary>
        /// <remarks>A callback that throws does not stop the other tweens; the first error is rethrown at the end.</remarks>
        internal static void Update(float dt)
        {
            updating = true;
            Exception error = null;
            try
            {
                int count = tweens.Count;
                for (int i = 0; i < count; i++)
                {
                    Tween tween = tweens[i];
                    if (!tween.isAlive)
                    {
                        continue;
                    }
                    if (tween.target == null)
                    {
                        tween.isAlive = false;
                        continue;
                    }
                    try
                    {
                        tween.Advance(dt);
                    }
                    catch (Exception e)
                    {
                        error ??= e;
                    }
                }
            }
            finally
            {
                updating = false;
                tweens.RemoveAll(t => !t.isAlive);
            }
            if (error != null)
            {
                ExceptionDispatchInfo.Capture(error).Throw();
            }
        }
    }

    /// <summary>The behaviour on the hidden "[DOTween]" object that ticks the tweens each frame.</summary>
    internal sealed class DOTweenUpdater : MonoBehaviour
    {
        private void Update()
        {
            TweenManager.Update(Time.deltaTime);
        }
    }
}
