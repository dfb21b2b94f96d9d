/*
 * Carries friend requests to a list of user ids and the result for each user.
 * FriendRequestSendData writes the ids as a plain int array under USER_IDS.
 * FriendRequestResultData holds RequestResultEntry items under USER_REQUESTS, and each item pairs
 * a user id with a BackendError code. On both sides, the single-item constructors wrap the value
 * in a one-element array, so a single request still goes out as an array.
 */
using Backend.Serialization;

namespace Backend.Requests
{
    public class FriendRequestSendData : IJsonSerializable
    {
        public int[] UserIds;
        
        public FriendRequestSendData()
        {
        }

        /// <summary>
        /// For example, new FriendRequestSendData(42) gives UserIds [42].
        /// </summary>
        public FriendRequestSendData(int userId)
        {
            UserIds = new[] { userId };
        }

        public FriendRequestSendData(int[] userIds)
        {
            UserIds = userIds;
        }

        public void Serialize(IJsonSerializer serializer)
        {
            // The ids are plain ints, so they go through WriteValue and are read back with
            // TrySetArray.
            serializer.WriteValue(JsonFields.USER_IDS, UserIds);
        }

        public void Deserialize(SerializedObject jsonObject)
        {
            jsonObject.TrySetArray(JsonFields.USER_IDS, ref UserIds);
        }
    }

    public class FriendRequestResultData : IJsonSerializable
    {
        public RequestResultEntry[] Requests;

        public FriendRequestResultData()
        {
        }

        public FriendRequestResultData(RequestResultEntry request)
        {
            Requests = new[] { request };
        }

        /// <summary>
        /// Stores the caller's array by reference, so later changes the caller makes to it show up
        /// here.
        /// </summary>
        public FriendRequestResultData(RequestResultEntry[] requests)
        {
            Requests = requests;
        }

        public void Serialize(IJsonSerializer serializer)
        {
            serializer.WriteObject(JsonFields.USER_REQUESTS, Requests);
        }

        public void Deserialize(SerializedObject jsonObject)
        {
            jsonObject.TrySetArray(JsonFields.USER_REQUESTS, ref Requests);
        }

        public class RequestResultEntry : IJsonSerializable
        {
            public BackendError Error;
            public int UserId;

            public RequestResultEntry()
            {
            }

            public RequestResultEntry(int userId, BackendError error)
            {
                Error = error;
                UserId = userId;
            }

            public void Serialize(IJsonSerializer serializer)
            {
                // Error is written as its int value and read back into the enum field from the
                // same ERROR key.
                serializer.WriteValue(JsonFields.ERROR, (int)Error);
                serializer.WriteValue(JsonFields.USER_ID, UserId);
            }

            public void Deserialize(SerializedObject jsonObject)
            {
                jsonObject.TrySetValue(JsonFields.ERROR, ref Error);
                jsonObject.TrySetValue(JsonFields.USER_ID, ref UserId);
            }
        }
    }


}
