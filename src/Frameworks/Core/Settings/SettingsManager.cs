/*
 * Keeps the player's audio settings in one scene object. Awake claims the static Instance and
 * fills in defaults. Start then asks the save system to load this object and registers it for
 * later saves. Load reads the settings file into the shared data and pushes the values to the
 * audio manager. Save first copies the audio manager's current values back into the data, then
 * writes the file with a full backup.
 */
using UnityEngine;

using Backend.IO;
using Backend.Serialization;

using Fashionista.Helpers;

namespace Fashionista.Game.Settings {
	public class SettingsManager : MonoBehaviour, ISavable {
		private SettingsData settingsData;

		public static SettingsManager Instance { get; private set; }
		private void Awake() {
			if(Instance == null) {
				Instance = this;
				settingsData = SettingsData.CreateDefault();
			}
			else {
				// A second instance only logs. It is not destroyed, Instance keeps pointing at the
				// first one, and this copy's settingsData stays null.
				Debug.LogError("[SettingsManager] Multiple instances detected!");
			}
		}
		private void Start() {
			SaveManager.Instance.LoadObject(this);
			SaveManager.Instance.Register(this);
		}
		public SettingsData SettingsData {
			get { return settingsData; }
		}
		private void SetupAudioManager() {
			Audio.AudioManager.Instance.SetMusicVolume(settingsData.MusicVolume);
			Audio.AudioManager.Instance.SetMusicMute(settingsData.MusicMuted);
			Audio.AudioManager.Instance.SetSFXVolume(settingsData.SFXVolume);
			Audio.AudioManager.Instance.SetSFXMute(settingsData.SFXMuted);
		}
		private void GetCurrentSettings() {
			if(settingsData == null) return;

			settingsData.MusicVolume = Audio.AudioManager.Instance.MusicVolume;
			settingsData.MusicMuted = Audio.AudioManager.Instance.MusicMuted;
			settingsData.SFXVolume = Audio.AudioManager.Instance.SFXVolume;
			settingsData.SFXMuted = Audio.AudioManager.Instance.SFXMuted;
		}
		/// <summary>
		/// Always reports success. The null check covers a load that leaves settingsData null
		/// through the ref, in which case the audio manager is left untouched.
		/// </summary>
		public bool Load(ISaveManager save) {
			save.TryLoadFromFile(FilePaths.SettingsFilePath(), JsonFields.SETTINGS, ref settingsData);

			if(settingsData != null) {
				SetupAudioManager();
			}
			return true;
		}
		public void Save(ISaveManager save) {
			GetCurrentSettings();
			save.SaveToFile(FilePaths.SettingsFilePath(), JsonFields.SETTINGS, settingsData, JsonSerializerMode.Normal, BackupMode.Full);
		}
	}
}
