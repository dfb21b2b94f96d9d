/*
 * Carries the search phrase for finding friends. The phrase goes out under the USERNAME key, and
 * Deserialize reads it back from that same key.
 */
using Backend.Serialization;

namespace Backend.Requests
{
    public class FriendSearchUserSendData : IJsonSerializable
    {
        public string UserSearchPhrase;

        public FriendSearchUserSendData()
        {
        }

        public FriendSearchUserSendData(string userSearchPhrase)
        {
            UserSearchPhrase = userSearchPhrase;
        }

        public void Serialize(IJsonSerializer serializer)
        {
            serializer.WriteValue(JsonFields.USERNAME, UserSearchPhrase);
        }

        public void Deserialize(SerializedObject jsonObject)
        {
            jsonObject.TrySetValue(JsonFields.USERNAME, ref UserSearchPhrase);
        }
    }
}
