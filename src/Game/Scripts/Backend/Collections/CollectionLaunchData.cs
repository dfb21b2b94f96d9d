using System;

using Backend.Serialization;

namespace Backend.Collections
{
    /// <summary>
    /// A launched collection: when it was launched, its likes and how often its revenue was collected.
    /// </summary>
    public class CollectionLaunchData : IJsonSerializable
    {
        public DateTime launchTime;
        public int timesCollected;
        public bool hasRevenue;
        public int likes;

        public CollectionLaunchData()
        {
        }

        public CollectionLaunchData(DateTime launchTime)
        {
            this.launchTime = launchTime;
        }

        public void Serialize(IJsonSerializer serializer)
        {
            serializer.WriteValue(JsonFields.COLLECTION_LAUNCH_TIME, launchTime);
            serializer.WriteValue(JsonFields.COLLECTION_TIMES_COLLECTED, timesCollected);
            serializer.WriteValue(JsonFields.COLLECTION_HAS_REVENUE, hasRevenue);
            serializer.WriteValue(JsonFields.LIKES, likes);
        }

        public void Deserialize(SerializedObject jsonObject)
        {
            jsonObject.TrySetValue(JsonFields.COLLECTION_LAUNCH_TIME, ref launchTime);
            jsonObject.TrySetValue(JsonFields.COLLECTION_TIMES_COLLECTED, ref timesCollected);
            jsonObject.TrySetValue(JsonFields.COLLECTION_HAS_REVENUE, ref hasRevenue);
            jsonObject.TrySetValue(JsonFields.LIKES, ref likes);
        }
    }
}
