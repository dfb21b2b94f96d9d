/*
 * Reply to liking one or more users, holding one LikeResultData per user. The outer object writes
 * the result array under the user-users key, the same key UserLikeUserSendData uses for its id
 * list, and each entry serializes an error code and a user id.
 */
using Backend.Serialization;

namespace Backend.Requests
{
	public class UserLikeUserResultData : IJsonSerializable
	{
        public LikeResultData[] Results;

        /// <summary>
        /// Starts with an empty array so a default instance never holds a null Results.
        /// </summary>
        public UserLikeUserResultData()
		{
            Results = new LikeResultData[0];
		}

        public UserLikeUserResultData(LikeResultData[] results)
		{
            Results = results;
		}

		#region IJsonSerializable Implementation
		public void Serialize(IJsonSerializer serializer)
		{
            serializer.WriteObject(JsonFields.USER_USERS, Results);
		}

		public void Deserialize(SerializedObject jsonObject)
		{
            jsonObject.TrySetArray(JsonFields.USER_USERS, ref Results, false);
		}
		#endregion

        public class LikeResultData : IJsonSerializable
        {
            public BackendError Error;
            public int UserId;

            public LikeResultData()
            {
            }

            public LikeResultData(int userId, BackendError error)
            {
                Error = error;
                UserId = userId;
            }

            #region IJsonSerializable Implementation
            public void Serialize(IJsonSerializer serializer)
            {
                // The error is written as its integer value and read straight back into the enum
                // field.
                serializer.WriteValue(JsonFields.ERROR, (int)Error);
                serializer.WriteValue(JsonFields.USER_ID, UserId);
            }

            public void Deserialize(SerializedObject jsonObject)
            {
                jsonObject.TrySetValue(JsonFields.ERROR, ref Error);
                jsonObject.TrySetValue(JsonFields.USER_ID, ref UserId);
            }
            #endregion
        }
	}
}
