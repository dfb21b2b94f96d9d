/*
 * Request payload naming which collection to collect, by its server id; it writes and reads a
 * single integer under the collection-id key, the same key the collect result uses.
 */
using Backend.Serialization;

namespace Backend.Requests
{
	public class CollectionCollectSendData : IJsonSerializable
	{
		public int CollectionServerId;

		public CollectionCollectSendData()
		{
		}

		public CollectionCollectSendData(int collectionServerId)
		{
			CollectionServerId = collectionServerId;
		}

		#region IJsonSerializable Implementation
		public void Serialize(IJsonSerializer serializer)
		{
			serializer.WriteValue(JsonFields.COLLECTION_ID, CollectionServerId);
		}

		public void Deserialize(SerializedObject jsonObject)
		{
			jsonObject.TrySetValue(JsonFields.COLLECTION_ID, ref CollectionServerId);
		}
		#endregion
	}
}
