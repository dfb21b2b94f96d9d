using Backend.Serialization;

namespace Backend.Feed
{
	/// <summary>
	/// Stores the data of all the batched Feed results.
	/// </summary>
	public class FeedBatchStoreData : IJsonSerializable
    {
        /// <summary>
        /// -1 marks that no entry has been selected yet.
        /// </summary>
        public int CurrentIndex;
        public FeedDataEntry[] Entries;

        /// <summary>
        /// Returns whether or not the current batch of feed results has been submitted to the server.
        /// </summary>
        public bool HasBeenSubmitted;

        public FeedBatchStoreData()
        {
            CurrentIndex = -1;
            Entries = null;
            HasBeenSubmitted = false;
        }

        /// <summary>
        /// HasBeenSubmitted is left false by this constructor.
        /// </summary>
        public FeedBatchStoreData(int currentIndex, FeedDataEntry [] entries)
        {
            CurrentIndex = currentIndex;
            Entries = entries;
        }

        public void Serialize(IJsonSerializer serializer)
        {
            // These keys must match the ones Deserialize reads, or saved batches lose fields on
            // load.
            serializer.WriteValue(JsonFields.FEED_CURRENT_INDEX, CurrentIndex);
            serializer.WriteValue(JsonFields.FEED_HAS_BEEN_SUBMITTED, HasBeenSubmitted);
            serializer.WriteObject(JsonFields.FEED_ENTRIES, Entries);
        }

        public void Deserialize(SerializedObject jsonObject)
        {
            jsonObject.TrySetValue(JsonFields.FEED_CURRENT_INDEX, ref CurrentIndex);
            jsonObject.TrySetValue(JsonFields.FEED_HAS_BEEN_SUBMITTED, ref HasBeenSubmitted);
            jsonObject.TrySetArray(JsonFields.FEED_ENTRIES, ref Entries, false);
        }
    }
}
