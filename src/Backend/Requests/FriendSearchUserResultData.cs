/*
 * Holds the users found by a friend search as an array of BasicUserData, written and read under
 * USER_LIST. Each element is handled by its own serialization.
 */
using Backend.Serialization;
using Fashionista.Collections;
using Backend.Users;

namespace Backend.Requests
{
    public class FriendSearchUserResultData : IJsonSerializable
    {
        public BasicUserData[] BasicUsers;

        public FriendSearchUserResultData()
        {
        }

        public FriendSearchUserResultData(BasicUserData[] basicUsers)
        {
            BasicUsers = basicUsers;
        }

        public void Serialize(IJsonSerializer serializer)
        {
            serializer.WriteObject(JsonFields.USER_LIST, BasicUsers);
        }

        public void Deserialize(SerializedObject jsonObject)
        {
            jsonObject.TrySetArray(JsonFields.USER_LIST, ref BasicUsers);
        }
    }
}
