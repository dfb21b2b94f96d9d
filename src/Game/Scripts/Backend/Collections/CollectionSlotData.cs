using Backend.Serialization;

namespace Backend.Collections
{
    /// <summary>
    /// A collection slot: its id and status (a CollectionSlotStatus).
    /// </summary>
    public class CollectionSlotData : IJsonSerializable
    {
        public int SlotId;
        public int Status;

        public CollectionSlotData()
        {
        }

        public CollectionSlotData(int slotId, int status)
        {
            SlotId = slotId;
            Status = status;
        }

        public void Serialize(IJsonSerializer serializer)
        {
            serializer.WriteValue(JsonFields.SLOT_ID, SlotId);
            serializer.WriteValue(JsonFields.STATUS, Status);
        }

        public void Deserialize(SerializedObject jsonObject)
        {
            jsonObject.TrySetValue(JsonFields.SLOT_ID, ref SlotId);
            jsonObject.TrySetValue(JsonFields.STATUS, ref Status);
        }
    }
}
