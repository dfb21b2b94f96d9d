/*
 * Holds audio and ad-consent settings, defaulting to full volume, unmuted and no consent. Each
 * field is read and written under its own short JSON key. Serialize and Deserialize are virtual so
 * subclasses can add fields.
 */
using Backend.Serialization;

namespace Fashionista.Game.Settings
{
  public class SettingsData : IJsonSerializable
  {
    public float MusicVolume;
    public float SFXVolume;

    public bool MusicMuted;
    public bool SFXMuted;
    public bool TargetedAdsConsent;

    public SettingsData()
    {
      MusicVolume = 1.0f;
      MusicMuted = false;
      SFXVolume = 1.0f;
      SFXMuted = false;
      TargetedAdsConsent = false;
    }

    #region Public methods
    /// <summary>
    /// Returns a new instance carrying the constructor defaults.
    /// </summary>
    public static SettingsData CreateDefault()
    {
      SettingsData settingsData = new SettingsData();

      return settingsData;
    }
    #endregion

    #region IJsonSerializable Implementation

    public virtual void Serialize(IJsonSerializer serializer)
    {
      serializer.WriteValue("smv", MusicVolume);
      serializer.WriteValue("smm", MusicMuted);
      serializer.WriteValue("ssv", SFXVolume);
      serializer.WriteValue("ssm", SFXMuted);
      serializer.WriteValue("stc", TargetedAdsConsent);
    }

    public virtual void Deserialize(SerializedObject jsonObject)
    {
      // Keys must match those written in Serialize; a key added or renamed on one side must change
      // on the other.
      jsonObject.TrySetValue("smv", ref MusicVolume);
      jsonObject.TrySetValue("smm", ref MusicMuted);
      jsonObject.TrySetValue("ssv", ref SFXVolume);
      jsonObject.TrySetValue("ssm", ref SFXMuted);
      jsonObject.TrySetValue("stc", ref TargetedAdsConsent);
    }

    #endregion IJsonSerializable
  }
}
