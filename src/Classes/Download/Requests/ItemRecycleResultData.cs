/*
 * Reply to recycling an item: the item's server id plus gem and cash figures. Serialize and
 * Deserialize mirror each other over the generic id key and the user-gems and user-cash keys, so
 * the three integers survive a round trip.
 */
using Backend.Serialization;

namespace Backend.Requests
{
	public class ItemRecycleResultData : IJsonSerializable
	{
		public int ServerId;
		public int Gems;
		public int Cash;

        public ItemRecycleResultData()
		{
		}

        public ItemRecycleResultData(int serverId, int gems, int cash)
		{
            ServerId = serverId;
            Gems = gems;
            Cash = cash;
		}
		
		#region IJsonSerializable Implementation
		public void Serialize(IJsonSerializer serializer)
		{
            serializer.WriteValue(JsonFields.ID, ServerId);
			serializer.WriteValue(JsonFields.USER_GEMS, Gems);
            serializer.WriteValue(JsonFields.USER_CASH, Cash);
		}

		public void Deserialize(SerializedObject jsonObject)
		{
            jsonObject.TrySetValue(JsonFields.ID, ref ServerId);
            jsonObject.TrySetValue(JsonFields.USER_GEMS, ref Gems);
            jsonObject.TrySetValue(JsonFields.USER_CASH, ref Cash);
		}
		#endregion
	}
}
