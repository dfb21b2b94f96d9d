/*
 * Plays the game's sound through four Unity audio sources (ambience, button, music and sfx) and
 * switches audio mixer snapshots as the player moves between places. On Awake the single instance
 * fills a name-to-clip table from the sound assets and subscribes to the ButtonClicked and
 * TriggerSound events. The two handlers turn each event into a clip name and a source, and
 * PlayClip and StopClip do the playing. StopClip fades a source out with a coroutine that is kept
 * per source in a table, so a later PlayClip on that source can cancel the fade before setting its
 * new clip. The volume and mute setters act on the live sources, and PlayClip reapplies the stored
 * volume each time it starts a clip.
 */
using Fashionista.Events;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Serialization;
using Foundation.Events;
using Fashionista.Assets;

namespace Fashionista.Game.Audio
{
    public class AudioManager : MonoBehaviour
    {
        /// <summary>
        /// Mixer whose snapshots ChangeSnapshot switches by name; Awake makes a new mixer when none
        /// is assigned.
        /// </summary>
        [SerializeField] private AudioMixer audioMixer;
        /// <summary>
        /// Pairs of snapshot name and transition time that LoadSnapshotSettings copies into
        /// transitionTimes.
        /// </summary>
        [SerializeField] private SnapshotSettings[] snapshotSettings = null;
        /// <summary>
        /// Holds four NamedAudioClip arrays that LoadSound merges into one name table, so all clip
        /// names share one namespace whatever array they come from.
        /// </summary>
        [SerializeField] private SoundAssets soundAssets = null;

        /// <summary>
        /// One source per SoundType; PlayClip reuses the same source for every clip of its type, so
        /// a new clip on a source takes the place of the one set before.
        /// </summary>
        [SerializeField] private AudioSource ambienceSource;
        [SerializeField] private AudioSource buttonSource;
        [SerializeField] private AudioSource musicSource;
        [SerializeField] private AudioSource sfxSource;

        /// <summary>
        /// Seconds per snapshot name, read by ChangeSnapshot; a name with no entry gets one second.
        /// </summary>
        private Dictionary<string, float> transitionTimes = new Dictionary<string, float>();
        /// <summary>
        /// Clip lookup by name for PlayClip; an unknown name makes PlayClip return without doing
        /// anything.
        /// </summary>
        private Dictionary<string, AudioClip> sounds = new Dictionary<string, AudioClip>();
        /// <summary>
        /// Fade coroutine per source, set by StopClip and cancelled by PlayClip, so a fade cannot
        /// keep lowering a newly started clip.
        /// </summary>
        private Dictionary<AudioSource, Coroutine> fades = new Dictionary<AudioSource, Coroutine>();

        /// <summary>
        /// Stored volumes in Unity's 0 to 1 range, applied each time PlayClip starts a clip; the
        /// music source uses musicVolume and the other three sources use sfxVolume.
        /// </summary>
        private float musicVolume = 1.0f;
        private float sfxVolume = 1.0f;

        public float MusicVolume { get { return musicVolume; } }
        public bool MusicMuted { get { return musicSource.mute; } }

        public float SFXVolume { get { return sfxVolume; } }
        /// <summary>
        /// Reports only the ambience source's mute; ToggleSFX and SetSFXMute change it together
        /// with the button and sfx sources.
        /// </summary>
        public bool SFXMuted { get { return ambienceSource.mute; } }

        /// <summary>
        /// Set by the first AudioManager to wake; any later one removes itself in Awake.
        /// </summary>
        public static AudioManager Instance { get; private set; }

        [Serializable]
        private class SnapshotSettings
        {
            public string Name = string.Empty;
            public float TransitionTime = 0.0f;
        }

        /// <summary>
        /// Keeps only the first instance. DontDestroyOnLoad is called only for a root object,
        /// because Unity applies it to root objects; a child manager lives as long as its parent
        /// does. LoadSound runs before the subscriptions, so an exception from a repeated clip name
        /// leaves the manager with no event handlers.
        /// </summary>
        private void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
                
                if (gameObject.transform.parent == null)
                {
                    DontDestroyOnLoad(this);
                }

                // Without the scene's mixer and sound assets (the art is absent), blank ones stand in
                if (audioMixer == null) audioMixer = new AudioMixer();
                if (soundAssets == null) soundAssets = ScriptableObject.CreateInstance<SoundAssets>();

                LoadSound();
                EventManager.Instance.Subscribe("ButtonClicked", OnButtonClicked);
                EventManager.Instance.Subscribe("TriggerSound", onSoundTrigger);                
            }
            else
            {
                Debug.LogError("[AudioManager] Multiple instances detected!");
                // Removes just this component; the game object it sits on stays.
                Destroy(this);
            }
        }

        /// <summary>
        /// Copies the button, ambience, music and sfx arrays into sounds in that order.
        /// Dictionary.Add throws on a repeated key, so a name used twice, within one array or
        /// across two, stops loading at that entry.
        /// </summary>
        private void LoadSound()
        {
            for (int i = 0; i < soundAssets.buttonSounds.Length; i++)
            {
                NamedAudioClip sound = soundAssets.buttonSounds[i];
                sounds.Add(sound.Name, sound.AudioClip);
            }

            for (int i = 0; i < soundAssets.ambience.Length; i++)
            {
                NamedAudioClip sound = soundAssets.ambience[i];
                sounds.Add(sound.Name, sound.AudioClip);
            }

            for (int i = 0; i < soundAssets.music.Length; i++)
            {
                NamedAudioClip sound = soundAssets.music[i];
                sounds.Add(sound.Name, sound.AudioClip);
            }

            for (int i = 0; i < soundAssets.sfx.Length; i++)
            {
                NamedAudioClip sound = soundAssets.sfx[i];
                sounds.Add(sound.Name, sound.AudioClip);
            }
        }

        /// <summary>
        /// Fills transitionTimes from the inspector list; Add throws if two entries share a name.
        /// </summary>
        private void LoadSnapshotSettings()
        {
            for (int i = 0; i < snapshotSettings.Length; i++)
            {
                SnapshotSettings snapshotSetting = snapshotSettings[i];
                transitionTimes.Add(snapshotSetting.Name, snapshotSetting.TransitionTime);
            }
        }

        /// <summary>
        /// Lowers the volume by amount, waits time seconds, and repeats until the volume reaches
        /// zero, calling Stop once it is at or below 0.1. With StopClip's values on a source at
        /// 1.0, the volume drops 0.01 every half second, so playback stops after about 90 steps,
        /// roughly 45 seconds, and the loop runs about 10 more steps down to zero. The source is
        /// left at zero volume, and PlayClip sets it back for the next clip.
        /// </summary>
        IEnumerator FadeSound(AudioSource audioSource, float amount, float time)
        {
            while (audioSource.volume > 0)
            {
                audioSource.volume -= amount;
                if (audioSource.volume <= 0.1)
                {
                    audioSource.Stop();
                }

                yield return new WaitForSeconds(time);
            }
        }

        /// <summary>
        /// Expects a TriggerSound event; any other event becomes null after the as cast, and
        /// reading SoundEventType then throws. Place events (store tiers, Home, Event, Studio)
        /// switch the snapshot, fade out ambience and loop a music track, and the store tiers also
        /// play EnterStore once. Airport, City and Agency do the reverse under the Main snapshot.
        /// Most other events play one sfx clip, some under a different name, such as LevelUp
        /// playing GetLevel. GetEnergy, EnergyLoss and any value with no case play nothing.
        /// </summary>
        private void onSoundTrigger(EventBase eventBase = null)
        {
            var soundEvent = eventBase as TriggerSound;
            switch (soundEvent.SoundEventType)
            {
                case TriggerSound.SoundEvent.GetCash:
                    PlayClip(SoundType.SFX, "GetCash");
                    break;
                case TriggerSound.SoundEvent.GetGems:
                    PlayClip(SoundType.SFX, "GetGems");
                    break;
                case TriggerSound.SoundEvent.GetEnergy:
                    break;
                case TriggerSound.SoundEvent.GetFans:
                    PlayClip(SoundType.SFX, "GetFans");
                    break;
                case TriggerSound.SoundEvent.SpendCash:
                    PlayClip(SoundType.SFX, "SpendCash");
                    break;
                case TriggerSound.SoundEvent.SpendGems:
                    PlayClip(SoundType.SFX, "SpendGems");
                    break;
                case TriggerSound.SoundEvent.EnergyLoss:
                    break;
                case TriggerSound.SoundEvent.LevelUp:
                    PlayClip(SoundType.SFX, "GetLevel");
                    break;
                case TriggerSound.SoundEvent.LaunchCollection:
                    PlayClip(SoundType.SFX, "LaunchCollection");
                    break;

                case TriggerSound.SoundEvent.Basic:
                    ChangeSnapshot("Store");
                    // Ambience fades on its own source while the music source starts the store
                    // track, so the two overlap during the fade.
                    StopClip(SoundType.Ambience);
                    PlayClip(SoundType.Music, "Basic", true);
                    PlayClip(SoundType.SFX, "EnterStore");
                    break;
                // Paired cases share a track: NY4 plays the NY1 music, NY5 plays NY2, and NY6
                // plays NY3.
                case TriggerSound.SoundEvent.NY1:
                case TriggerSound.SoundEvent.NY4:
                    ChangeSnapshot("Store");
                    StopClip(SoundType.Ambience);
                    PlayClip(SoundType.Music, "NY1", true);
                    PlayClip(SoundType.SFX, "EnterStore");
                    break;
                case TriggerSound.SoundEvent.NY2:
                case TriggerSound.SoundEvent.NY5:
                    ChangeSnapshot("Store");
                    StopClip(SoundType.Ambience);
                    PlayClip(SoundType.Music, "NY2", true);
                    PlayClip(SoundType.SFX, "EnterStore");
                    break;
                case TriggerSound.SoundEvent.NY3:
                case TriggerSound.SoundEvent.NY6:
                    ChangeSnapshot("Store");
                    StopClip(SoundType.Ambience);
                    PlayClip(SoundType.Music, "NY3", true);
                    PlayClip(SoundType.SFX, "EnterStore");
                    break;
                // NYXD3 reuses the NYXD1 track.
                case TriggerSound.SoundEvent.NYXD1:
                case TriggerSound.SoundEvent.NYXD3:
                    ChangeSnapshot("Store");
                    StopClip(SoundType.Ambience);
                    PlayClip(SoundType.Music, "NYXD1", true);
                    PlayClip(SoundType.SFX, "EnterStore");
                    break;
                case TriggerSound.SoundEvent.NYXD2:
                    ChangeSnapshot("Store");
                    StopClip(SoundType.Ambience);
                    PlayClip(SoundType.Music, "NYXD2", true);
                    PlayClip(SoundType.SFX, "EnterStore");
                    break;
                case TriggerSound.SoundEvent.Home:
                    ChangeSnapshot("Creative");
                    StopClip(SoundType.Ambience);
                    PlayClip(SoundType.Music, "Home", true);
                    break;
                case TriggerSound.SoundEvent.Event:
                    ChangeSnapshot("Event");
                    StopClip(SoundType.Ambience);
                    PlayClip(SoundType.Music, "Event", true);
                    break;
                case TriggerSound.SoundEvent.Studio:
                    ChangeSnapshot("Studio");
                    StopClip(SoundType.Ambience);
                    PlayClip(SoundType.Music, "Studio", true);
                    break;
                case TriggerSound.SoundEvent.ErrorBeep:
                    PlayClip(SoundType.SFX, "ErrorBeep");
                    break;
                case TriggerSound.SoundEvent.Pop:
                    PlayClip(SoundType.SFX, "PopupOpen");
                    break;
                case TriggerSound.SoundEvent.EventPoor:
                    PlayClip(SoundType.SFX, "EventPoor");
                    break;
                case TriggerSound.SoundEvent.EventGood:
                    PlayClip(SoundType.SFX, "EventGood");
                    break;
                case TriggerSound.SoundEvent.EventGreat:
                    PlayClip(SoundType.SFX, "EventGreat");
                    break;
                case TriggerSound.SoundEvent.EventSuper:
                    PlayClip(SoundType.SFX, "EventSuper");
                    break;
                case TriggerSound.SoundEvent.EventPerfect:
                    PlayClip(SoundType.SFX, "EventPerfect");
                    break;
                case TriggerSound.SoundEvent.GetLushie:
                    PlayClip(SoundType.SFX, "GetLushie");
                    break;
                case TriggerSound.SoundEvent.SpendLushie:
                    PlayClip(SoundType.SFX, "UseLushie");
                    break;
                case TriggerSound.SoundEvent.SubmitEvent:
                    PlayClip(SoundType.SFX, "SubmitEvent");
                    break;
                case TriggerSound.SoundEvent.Airport:
                    ChangeSnapshot("Main");
                    // The music fades out while the ambience bed starts looping on its own source.
                    StopClip(SoundType.Music);
                    PlayClip(SoundType.Ambience, "Airport", true);
                    break;
                case TriggerSound.SoundEvent.City:
                    ChangeSnapshot("Main");
                    StopClip(SoundType.Music);
                    PlayClip(SoundType.Ambience, "BusyCity", true);
                    break;
                case TriggerSound.SoundEvent.Agency:
                    ChangeSnapshot("Main");
                    StopClip(SoundType.Music);
                    PlayClip(SoundType.Ambience, "ModelAgency", true);
                    break;
                case TriggerSound.SoundEvent.UnlockLook:
                    PlayClip(SoundType.SFX, "UnlockLook");
                    break;
                case TriggerSound.SoundEvent.SwitchLook:
                    PlayClip(SoundType.SFX, "SwitchLook");
                    break;
                case TriggerSound.SoundEvent.FeedLike:
                    PlayClip(SoundType.SFX, "FeedLike");
                    break;
                case TriggerSound.SoundEvent.FeedDislike:
                    PlayClip(SoundType.SFX, "FeedDislike");
                    break;
                case TriggerSound.SoundEvent.OpenMenu:
                    PlayClip(SoundType.SFX, "OpenMenu");
                    break;
                case TriggerSound.SoundEvent.Swipe:
                    // Swipe goes to the button source, so it follows that source's mute and does
                    // not replace a clip playing on the sfx source.
                    PlayClip(SoundType.Button, "Swipe");
                    break;
            }
        }

        /// <summary>
        /// Expects a ButtonClicked event. ButtonSubType is read as the enum that belongs to the
        /// ButtonType, so a subtype only has meaning together with its own type. For example, a
        /// Customization click with subtype SwitchColor plays ColorSwitch. None, ColorPicker and
        /// any Studio subtype other than CollectionFinish are silent, and every ButtonType with no
        /// case plays GenericButtonSound.
        /// </summary>
        private void OnButtonClicked(EventBase eventBase = null)
        {
            var buttonClickEvent = eventBase as ButtonClicked;
            switch (buttonClickEvent.ButtonType)
            {
                case ButtonType.None:
                    break;
                case ButtonType.Customization:
                    switch ((ButtonSubTypeCustomization)buttonClickEvent.ButtonSubType)
                    {
                        case ButtonSubTypeCustomization.Item:
                            PlayClip(SoundType.Button, "PutOn");
                            break;
                        case ButtonSubTypeCustomization.SwitchColor:
                            PlayClip(SoundType.Button, "ColorSwitch");
                            break;
                        case ButtonSubTypeCustomization.ColorPicker:
                            break;
                    }
                    break;
                case ButtonType.ScrollView:
                    PlayClip(SoundType.Button, "GenericButtonSound");
                    break;
                case ButtonType.Studio:
                    ButtonSubTypeStudio studioSubType = (ButtonSubTypeStudio)buttonClickEvent.ButtonSubType;
                    switch (studioSubType)
                    {
                        case ButtonSubTypeStudio.CollectionFinish:
                            PlayClip(SoundType.Button, "CollectionFinish");
                            break;
                        default:
                            break;
                    }
                    break;
                default:
                    PlayClip(SoundType.Button, "GenericButtonSound");
                    break;
            }
        }        

        /// <summary>
        /// Looks up the clip, picks the source and volume for the type, cancels any fade on that
        /// source, then sets the clip, volume and loop flag. Play is called only when the source is
        /// not already playing. A SoundType with no case leaves the source null, which is logged as
        /// an error.
        /// </summary>
        public void PlayClip(SoundType type, string name, bool loop = false)
        {
            AudioClip sound = null;
            if (sounds.TryGetValue(name, out sound) == false)
                return;

            float volume = sfxVolume;
            AudioSource targetSource = null;

            switch (type)
            {
                case SoundType.Ambience:
                    targetSource = ambienceSource;
                    break;
                case SoundType.Button:
                    targetSource = buttonSource;
                    break;
                case SoundType.Music:
                    volume = musicVolume;
                    targetSource = musicSource;
                    break;
                case SoundType.SFX:
                    targetSource = sfxSource;
                    break;
            }

            if (targetSource == null)
            {
                Debug.LogError("[AudioManager] Missing audioSource");
                return;
            }

            Coroutine fade;
            // This has to happen first: StopClip may have just started a fade on this source, and
            // if it kept running it would keep lowering the new clip's volume and call Stop on it.
            if (fades.TryGetValue(targetSource, out fade) && fade != null)
            {
                StopCoroutine(fade);
                fades.Remove(targetSource);
            }
            targetSource.clip = sound;
            targetSource.volume = volume;
            targetSource.loop = loop;           

            if (!targetSource.isPlaying)
            {
                targetSource.Play();
            }
        }


        /// <summary>
        /// Starts a fade only on a source that is playing and records it in fades so that PlayClip
        /// can cancel it; a silent source is left alone.
        /// </summary>
        public void StopClip(SoundType type)
        {
            AudioSource targetSource = null;

            switch (type)
            {
                case SoundType.Ambience:
                    targetSource = ambienceSource;
                    break;
                case SoundType.Button:
                    targetSource = buttonSource;
                    break;
                case SoundType.Music:
                    targetSource = musicSource;
                    break;
                case SoundType.SFX:
                    targetSource = sfxSource;
                    break;
            }

            if (targetSource != null && targetSource.isPlaying)
            {
                fades[targetSource] = StartCoroutine(FadeSound(targetSource, 0.01f, 0.5f));
            }
        }

        /// <summary>
        /// Flips each of the three non-music sources on its own, so they stay in step only when
        /// they start out equal, as SetSFXMute leaves them.
        /// </summary>
        public void ToggleSFX()
        {
            ambienceSource.mute = !ambienceSource.mute;
            buttonSource.mute = !buttonSource.mute;
            sfxSource.mute = !sfxSource.mute;
        }

        public void ToggleMusic()
        {
            musicSource.mute = !musicSource.mute;
        }

        public void SetSFXMute(bool mute)
        {
            ambienceSource.mute = mute;
            buttonSource.mute = mute;
            sfxSource.mute = mute;
        }

        public void SetMusicMute(bool mute)
        {
            musicSource.mute = mute;
        }

        public void SetAllMute(bool mute)
        {
            SetSFXMute(mute);
            SetMusicMute(mute);
        }

        /// <summary>
        /// Sets the live volume of the three non-music sources, which also changes a clip that is
        /// already playing, and stores the value for clips that PlayClip starts later.
        /// </summary>
        public void SetSFXVolume(float volume)
        {
            ambienceSource.volume = volume;
            buttonSource.volume = volume;
            sfxSource.volume = volume;
            sfxVolume = volume;
        }

        public void SetMusicVolume(float volume)
        {
            musicSource.volume = volume;
            musicVolume = volume;
        }

        /// <summary>
        /// Finds the snapshot by name on the mixer and blends to it over the time stored in
        /// transitionTimes, or over one second when the name has no entry; for example, Store with
        /// no entry takes 1.0 seconds. The name has to match a snapshot on the mixer.
        /// </summary>
        public void ChangeSnapshot(string snapshotName)
        {
            var snapshot = audioMixer.FindSnapshot(snapshotName);
            float transitionTime;
            if (transitionTimes.TryGetValue(snapshotName, out transitionTime))
            {
                snapshot.TransitionTo(transitionTime);
            }
            else
            {
                snapshot.TransitionTo(1.0f);
            }
        }
    }
}
