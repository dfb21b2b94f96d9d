using System;
using UnityEngine;

namespace Fashionista.Assets
{
    public class SoundAssets : ScriptableObject
    {
        public NamedAudioClip[] buttonSounds;
        public NamedAudioClip[] ambience;
        public NamedAudioClip[] music;
        public NamedAudioClip[] sfx;
    }
    
    [Serializable]
    public class NamedAudioClip
    {
        public string Name;
        public AudioClip AudioClip;
    }
}
