using Backend.Requests;
using Backend.Serialization;

namespace Backend.Credentials
{
    /// <summary>
    /// Holds all information for our various credentials.
    /// </summary>
    public class CredentialData : IJsonSerializable
    {
        /// <summary>
        /// Any String. The ID of the device
        /// </summary>
        public string DeviceID;

        /// <summary>
        /// Any String. The ID of the player's Facebook Account
        /// </summary>
        public string FacebookID;

        /// <summary>
        /// Any String. The ID of the player's Game Center Account
        /// </summary>
        public string GameCenterID;

        /// <summary>
        /// Any String. The ID of the player's Google Play Account
        /// </summary>
        public string GooglePlayID;

        /// <summary>
        /// DeviceID is filled at construction. Deserialize replaces it with the stored value, and
        /// the social IDs stay null until registered or loaded.
        /// </summary>
        public CredentialData()
        {
            DeviceID = RequestSettings.GetDeviceID();
        }

        public void Serialize(IJsonSerializer serializer)
        {
            // These keys are the stored file format, so renaming one stops existing credential
            // files from loading that field.
            serializer.WriteValue("devid", DeviceID);
            serializer.WriteValue("fbid", FacebookID);
            serializer.WriteValue("gcid", GameCenterID);
            serializer.WriteValue("gpid", GooglePlayID);
        }

        public void Deserialize(SerializedObject jsonObject)
        {
            jsonObject.TrySetValue("devid", ref DeviceID);
            jsonObject.TrySetValue("fbid", ref FacebookID);
            jsonObject.TrySetValue("gcid", ref GameCenterID);
            jsonObject.TrySetValue("gpid", ref GooglePlayID);
        }
    }
}
