using System.Collections.Generic;

namespace EduUtils.Sound
{
    /// <summary>
    /// A named group of registered clips ("SFX" for effects, "VOICE" for speech).
    /// </summary>
    public class SoundLayer
    {
        internal SoundLayer(string name)
        {
            Name = name;
        }

        public string Name { get; }

        internal List<SoundClip> Clips { get; } = new List<SoundClip>();
    }
}
