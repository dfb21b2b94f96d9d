/*
 * Request payload identifying the item to recycle by server id, written under the generic id key
 * that ItemRecycleResultData also reads.
 */
using Backend.Serialization;

namespace Backend.Requests
{
	public class ItemRecycleSendData : IJsonSerializable
	{
		public int ServerId;

		public ItemRecycleSendData()
		{
		}

		public ItemRecycleSendData(int serverId)
		{
			ServerId = serverId;
		}
		
		#region IJsonSerializable Implementation
		public void Serialize(IJsonSerializer serializer)
		{
			serializer.WriteValue(JsonFields.ID, ServerId);
		}
		
		public void Deserialize(SerializedObject jsonObject)
		{
			jsonObject.TrySetValue(JsonFields.ID, ref ServerId);
		}
		#endregion
	}

}
