/*
 * Serializable container for inspector-assigned clips plus a hidden SoundClip array.
 */
using System;
using UnityEngine;

[Serializable]
public class AudioArray
{
    public AudioClip[] sounds;

    [HideInInspector]
    public EduUtils.Sound.SoundClip[] questionsFXClips;
}
