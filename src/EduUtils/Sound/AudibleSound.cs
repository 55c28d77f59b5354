using System;
using UnityEngine;

namespace EduUtils.Sound
{
    /// <summary>
    /// One playback of a SoundClip.
    /// </summary>
    public class AudibleSound
    {
        private readonly AudioSource source;
        private bool ended;

        internal AudibleSound(SoundClip sound, AudioSource source)
        {
            Sound = sound;
            this.source = source;
        }

        /// <summary>Raised once when the sound plays to its end; not on Stop or StopAll.</summary>
        public event Action<AudibleSound> SoundComplete;

        internal SoundClip Sound { get; }

        public bool isPlaying => !ended && source != null && source.isPlaying;

        /// <summary>The clip's length in seconds.</summary>
        public float Length => Sound.Clip != null ? Sound.Clip.length : 0f;

        /// <summary>Stops the sound; harmless when it is over already.</summary>
        public void Stop()
        {
            End();
        }

        /// <summary>Checked each frame by the manager: true once the sound is over.</summary>
        internal bool Over()
        {
            if (ended)
            {
                return true;
            }
            if (source != null && source.isPlaying)
            {
                return false;
            }
            bool natural = source != null;
            End();
            if (natural)
            {
                SoundComplete?.Invoke(this);
            }
            return true;
        }

        private void End()
        {
            if (ended)
            {
                return;
            }
            ended = true;
            if (source != null)
            {
                source.Stop();
                UnityEngine.Object.Destroy(source);
            }
        }
    }
}
