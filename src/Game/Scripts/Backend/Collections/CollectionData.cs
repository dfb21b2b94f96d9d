using Backend.Serialization;

namespace Backend.Collections
{
    /// <summary>
    /// A collection: its ids on the client and the server, status, size and progression.
    /// </summary>
    public class CollectionData : IJsonSerializable
    {
        public int ClientId;
        public int ServerId;
        public int Status;
        public int Size;
        public int Progression;

        public CollectionData()
        {
        }

        public CollectionData(int clientId, int status)
        {
            ClientId = clientId;
            Status = status;
        }

        public void Serialize(IJsonSerializer serializer)
        {
            serializer.WriteValue(JsonFields.CLIENT_ID, ClientId);
            serializer.WriteValue(JsonFields.SERVER_ID, ServerId);
            serializer.WriteValue(JsonFields.COLLECTION_STATUS, Status);
            serializer.WriteValue(JsonFields.COLLECTION_SIZE, Size);
            serializer.WriteValue(JsonFields.COLLECTION_PROGRESSION, Progression);
        }

        public void Deserialize(SerializedObject jsonObject)
        {
            jsonObject.TrySetValue(JsonFields.CLIENT_ID, ref ClientId);
            jsonObject.TrySetValue(JsonFields.SERVER_ID, ref ServerId);
            jsonObject.TrySetValue(JsonFields.COLLECTION_STATUS, ref Status);
            jsonObject.TrySetValue(JsonFields.COLLECTION_SIZE, ref Size);
            jsonObject.TrySetValue(JsonFields.COLLECTION_PROGRESSION, ref Progression);
        }
    }
}
