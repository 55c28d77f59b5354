using UnityEngine;

namespace EduUtils.Sound
{
    /// <summary>
    /// A clip registered with the SoundManager; each Play is a new AudibleSound.
    /// </summary>
    public class SoundClip
    {
        internal SoundClip(AudioClip clip)
        {
            Clip = clip;
        }

        public AudioClip Clip { get; }

        public AudibleSound Play()
        {
            return SoundManager.getInstance().Play(this);
        }
    }
}
