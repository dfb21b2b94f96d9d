/*
 * Carries a reward of cash, fame, fans and likes and maps each one to a shared JSON field key.
 * Fame is 64-bit while the other three are 32-bit unsigned.
 */
using Backend.Serialization;

namespace Backend.Requests
{
	public class RewardData : IJsonSerializable
	{
		public RewardData()
		{
		}

		public RewardData(uint cash, ulong fame, uint fans, uint likes)
		{
			Cash = cash;
			Fame = fame;
			Fans = fans;
			Likes = likes;
		}

		public uint Cash;
		public ulong Fame;
		public uint Fans;
		public uint Likes;

		public void Serialize(IJsonSerializer serializer)
		{
			serializer.WriteValue(JsonFields.USER_CASH, Cash);
			serializer.WriteValue(JsonFields.USER_FAME, Fame);
			serializer.WriteValue(JsonFields.SHOWCASE_FANS, Fans);
			serializer.WriteValue(JsonFields.LIKES, Likes);
		}

		public void Deserialize(SerializedObject jsonObject)
		{
			// Reads the fields in the same order and under the same keys that Serialize writes
			// them.
			jsonObject.TrySetValue(JsonFields.USER_CASH, ref Cash);
			jsonObject.TrySetValue(JsonFields.USER_FAME, ref Fame);
			jsonObject.TrySetValue(JsonFields.SHOWCASE_FANS, ref Fans);
			jsonObject.TrySetValue(JsonFields.LIKES, ref Likes);
		}
	}
}
