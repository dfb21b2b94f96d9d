/*
 * Request payload listing the users to like by id, sent as an integer array under the user-users
 * key.
 */
using Backend.Serialization;

namespace Backend.Requests
{
	public class UserLikeUserSendData : IJsonSerializable
	{
		public int[] UserIds;

        public UserLikeUserSendData()
        {
            UserIds = new int[0];
        }

		/// <summary>
		/// A single id becomes a one-element array, so the wire shape matches the multi-user form.
		/// </summary>
		public UserLikeUserSendData(int userId)
		{
            UserIds = new int[] { userId };
		}

        public UserLikeUserSendData(int[] userIds)
        {
            UserIds = userIds;
        }

		#region IJsonSerializable Implementation
		public void Serialize(IJsonSerializer serializer)
		{
            serializer.WriteValue(JsonFields.USER_USERS, UserIds);
		}

		public void Deserialize(SerializedObject jsonObject)
		{
            jsonObject.TrySetArray(JsonFields.USER_USERS, ref UserIds, false);
		}
		#endregion
	}
}
