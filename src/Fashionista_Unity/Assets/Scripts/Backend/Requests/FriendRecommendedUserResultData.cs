/*
 * Holds friend-list payloads. Recommended users come as a flat BasicUserData array, and the user's
 * friends come as entries that add a status to each user. Both classes use the USER_LIST key. A
 * FriendResultEntry is one flat object: its status sits beside the BasicUserData fields, which are
 * written into and read from that same object rather than a nested one.
 */
using Backend.Serialization;
using Fashionista.Collections;
using Backend.Users;

namespace Backend.Requests
{
    public class FriendRecommendedUserResultData : IJsonSerializable
    {
        public BasicUserData[] BasicUsers;

        public FriendRecommendedUserResultData()
        {
        }

        public FriendRecommendedUserResultData(BasicUserData[] basicUsers)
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
    
    public class FriendGetFriendsResultData : IJsonSerializable
    {
        public FriendResultEntry[] Friends;

        public FriendGetFriendsResultData()
        {
        }

        public FriendGetFriendsResultData(FriendResultEntry[] friends)
        {
            Friends = friends;
        }

        public void Serialize(IJsonSerializer serializer)
        {
            serializer.WriteObject(JsonFields.USER_LIST, Friends);
        }

        public void Deserialize(SerializedObject jsonObject)
        {
            jsonObject.TrySetArray(JsonFields.USER_LIST, ref Friends);
        }

        public class FriendResultEntry : IJsonSerializable
        {
            public int Status;
            public BasicUserData BasicUser;

            public FriendResultEntry()
            {
            }

            /// <summary>
            /// Builds the BasicUserData from the full user record and the given look slot, so the
            /// entry keeps only what BasicUserData takes from them.
            /// </summary>
            public FriendResultEntry(int status, UserData userData, UserLookSlot lookSlot)
            {
                Status = status;
                BasicUser = new BasicUserData(userData, lookSlot);
            }

            public void Serialize(IJsonSerializer serializer)
            {
                serializer.WriteValue(JsonFields.STATUS, Status);
                // BasicUser writes into this same serializer, so its keys sit beside STATUS.
                // BasicUser must not be null here, or the call throws.
                BasicUser.Serialize(serializer);
            }

            public void Deserialize(SerializedObject jsonObject)
            {
                jsonObject.TrySetValue(JsonFields.STATUS, ref Status);
                // A new BasicUserData is created on every read and fills itself from the same flat
                // object that held STATUS, matching the way Serialize writes it.
                BasicUser = new BasicUserData();
                BasicUser.Deserialize(jsonObject);
            }
        }
    }
}
