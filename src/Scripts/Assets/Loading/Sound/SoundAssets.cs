/*
 * Scriptable asset grouping named audio clips into button, ambience, music and sfx lists, each
 * starting empty rather than null so code can loop over them without null checks.
 */
using System;
using UnityEngine;

namespace Fashionista.Assets
{
    public class SoundAssets : ScriptableObject
    {
        public NamedAudioClip[] buttonSounds = new NamedAudioClip[0];
        public NamedAudioClip[] ambience = new NamedAudioClip[0];
        public NamedAudioClip[] music = new NamedAudioClip[0];
        public NamedAudioClip[] sfx = new NamedAudioClip[0];
    }
    
    [Serializable]
    public class NamedAudioClip
    {
        public string Name;
        public AudioClip AudioClip;
    }
}
