using System;
using System.Collections.Generic;

using Backend.Serialization;

namespace Backend.Collections
{
    /// <summary>
    /// The look slots the player has enlisted, one item each.
    /// </summary>
    public class EnlistmentData : IJsonSerializable
    {
        public List<EnlistmentItem> enlistmentItems = new List<EnlistmentItem>();

        public static EnlistmentData CreateDefault()
        {
            return new EnlistmentData();
        }

        public void Serialize(IJsonSerializer serializer)
        {
            serializer.WriteObject(JsonFields.ENLISTMENTS, enlistmentItems);
        }

        public void Deserialize(SerializedObject jsonObject)
        {
            jsonObject.TrySetArray(JsonFields.ENLISTMENTS, ref enlistmentItems);
        }
    }

    /// <summary>
    /// A look slot enlisted in a city, and when.
    /// </summary>
    public class EnlistmentItem : IJsonSerializable
    {
        public int ID;
        public int City;
        public int SlotIndex;
        public DateTime EnlistmentTime;

        public void Serialize(IJsonSerializer serializer)
        {
            serializer.WriteValue(JsonFields.ENLISTMENT_ID, ID);
            serializer.WriteValue(JsonFields.CITY_ID, City);
            serializer.WriteValue(JsonFields.SLOT_ID, SlotIndex);
            serializer.WriteValue(JsonFields.ENLISTMENT_TIME, EnlistmentTime);
        }

        public void Deserialize(SerializedObject jsonObject)
        {
            jsonObject.TrySetValue(JsonFields.ENLISTMENT_ID, ref ID);
            jsonObject.TrySetValue(JsonFields.CITY_ID, ref City);
            jsonObject.TrySetValue(JsonFields.SLOT_ID, ref SlotIndex);
            jsonObject.TrySetValue(JsonFields.ENLISTMENT_TIME, ref EnlistmentTime);
        }
    }
}
