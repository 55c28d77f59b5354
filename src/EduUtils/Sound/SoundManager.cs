using System.Collections.Generic;
using UnityEngine;

namespace EduUtils.Sound
{
    /// <summary>
    /// Registers clips in layers and plays them, each playback on its own AudioSource of the
    /// manager's GameObject.
    /// </summary>
    public class SoundManager : MonoBehaviour
    {
        private static SoundManager instance;
        private readonly List<SoundLayer> layers = new List<SoundLayer> { new SoundLayer("SFX"), new SoundLayer("VOICE") };
        private readonly List<AudibleSound> playing = new List<AudibleSound>();

        /// <summary>The manager, made on first use (and again once the old one is destroyed).</summary>
        public static SoundManager getInstance()
        {
            if (instance == null)
            {
                var go = new GameObject(nameof(SoundManager)) { hideFlags = HideFlags.HideAndDontSave };
                instance = go.AddComponent<SoundManager>();
            }
            return instance;
        }

        /// <summary>Stops every sound and drops every registered clip.</summary>
        public static void reset()
        {
            SoundManager manager = getInstance();
            manager.StopAll();
            manager.layers.ForEach(layer => layer.Clips.Clear());
        }

        /// <summary>The layer of that name; "SFX" and "VOICE" always exist, others are made on demand.</summary>
        public SoundLayer getLayerByName(string layerName)
        {
            SoundLayer layer = layers.Find(l => l.Name == layerName);
            if (layer == null)
            {
                layer = new SoundLayer(layerName);
                layers.Add(layer);
            }
            return layer;
        }

        public SoundClip addSound(AudioClip clip, string layerName)
        {
            return addSounds(new[] { clip }, layerName)[0];
        }

        public List<SoundClip> addSounds(AudioClip[] clips, string layerName)
        {
            return addSounds(clips, getLayerByName(layerName));
        }

        public List<SoundClip> addSounds(AudioClip[] clips, SoundLayer layer)
        {
            var sounds = new List<SoundClip>();
            foreach (AudioClip clip in clips)
            {
                sounds.Add(new SoundClip(clip));
            }
            layer.Clips.AddRange(sounds);
            return sounds;
        }

        /// <summary>Starts a new playback of the clip; playbacks may overlap.</summary>
        public AudibleSound Play(SoundClip clip)
        {
            var source = gameObject.AddComponent<AudioSource>();
            source.clip = clip.Clip;
            source.Play();
            var sound = new AudibleSound(clip, source);
            playing.Add(sound);
            return sound;
        }

        /// <summary>Whether any playback of the clip is running.</summary>
        public bool IsPlaying(SoundClip clip)
        {
            return playing.Exists(s => s.Sound == clip && s.isPlaying);
        }

        public void StopAll()
        {
            playing.ForEach(s => s.Stop());
            playing.Clear();
        }

        private void Update()
        {
            foreach (AudibleSound sound in playing.ToArray())
            {
                if (sound.Over())
                {
                    playing.Remove(sound);
                }
            }
        }
    }
}
