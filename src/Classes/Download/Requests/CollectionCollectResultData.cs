/*
 * Holds the server's reply to collecting a collection: the collection id, a cash figure and an
 * error code. Serialize writes all three, the error as its integer value, and Deserialize reads
 * them back from the same keys.
 */
using Backend.Serialization;

namespace Backend.Requests
{
    public class CollectionCollectResultData : IJsonSerializable
    {
        public int CollectionServerId;
        public int Cash;
        public BackendError Error;

        public CollectionCollectResultData()
        {
        }

        public CollectionCollectResultData(int collectionServerId, int cash, BackendError error)
        {
            CollectionServerId = collectionServerId;
            Cash = cash;
            Error = error;
        }
		
        #region IJsonSerializable Implementation
        public void Serialize(IJsonSerializer serializer)
        {
            serializer.WriteValue(JsonFields.COLLECTION_ID, CollectionServerId); serializer.WriteValue(JsonFields.USER_CASH, Cash);
            serializer.WriteValue(JsonFields.ERROR, (int)Error);
        }

        public void Deserialize(SerializedObject jsonObject)
        {
            jsonObject.TrySetValue(JsonFields.COLLECTION_ID, ref CollectionServerId);
            jsonObject.TrySetValue(JsonFields.USER_CASH, ref Cash);
            // The error is read into an int and cast only when TrySetValue reports success, so a
            // reply without the error key leaves Error as it was.
            int error = 0;
            if (jsonObject.TrySetValue(JsonFields.ERROR, ref error))
                Error = (BackendError)error;
        }
        #endregion
    }
}
