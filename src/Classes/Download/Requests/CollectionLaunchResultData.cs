/*
 * Reply to launching a collection, pairing the collection's server id with a fame value. Both
 * integers are written and read under the collection-id and user-fame keys in the same order, so a
 * round trip restores them.
 */
using Backend.Serialization;

namespace Backend.Requests
{
	public class CollectionLaunchResultData : IJsonSerializable
	{
		public int CollectionServerId;
		public int Fame;

		public CollectionLaunchResultData()
		{
		}

		public CollectionLaunchResultData(int collectionServerId, int fame)
		{
			CollectionServerId = collectionServerId;
			Fame = fame;
		}
		
		#region IJsonSerializable Implementation
		public void Serialize(IJsonSerializer serializer)
		{
			serializer.WriteValue(JsonFields.COLLECTION_ID, CollectionServerId);
			serializer.WriteValue(JsonFields.USER_FAME, Fame);
		}

		public void Deserialize(SerializedObject jsonObject)
		{
			jsonObject.TrySetValue(JsonFields.COLLECTION_ID, ref CollectionServerId);
			jsonObject.TrySetValue(JsonFields.USER_FAME, ref Fame);
		}
		#endregion
	}
}
