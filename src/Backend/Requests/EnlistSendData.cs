/*
 * Defines the JSON payloads for an enlist request and its reply. The request holds an array of
 * look-slot and city pairs. The reply holds an array of result entries, each with an enlistment
 * ID, the same slot and city, and an error code. Each type writes and reads matching keys from
 * JsonFields through IJsonSerializer and SerializedObject, so every Serialize and Deserialize pair
 * must be changed together.
 */
using Backend.Serialization;

namespace Backend.Requests
{
    public class EnlistSendData : IJsonSerializable
    {
        public EnlistEntry[] Enlistments;

        /// <summary>
        /// Leaves Enlistments null until Deserialize fills it.
        /// </summary>
        public EnlistSendData()
        {
        }

        /// <summary>
        /// Wraps one enlistment in a one-element array, so a single request is sent in the same
        /// array shape as several.
        /// </summary>
        public EnlistSendData(EnlistEntry enlistment)
        {
            Enlistments = new[] { enlistment };
        }

        public void Serialize(IJsonSerializer serializer)
        {
            serializer.WriteObject(JsonFields.ENLISTMENTS, Enlistments);
        }

        public void Deserialize(SerializedObject jsonObject)
        {
            // The field is passed by ref so the array is assigned in place.
            jsonObject.TrySetArray(JsonFields.ENLISTMENTS, ref Enlistments);
        }

        public class EnlistEntry : IJsonSerializable
        {
            public int LookSlotID;
            public int CityID;

            public EnlistEntry()
            {
            }

            public EnlistEntry(int lookSlotID, int cityID)
            {
                LookSlotID = lookSlotID;
                CityID = cityID;
            }

            public void Serialize(IJsonSerializer serializer)
            {
                serializer.WriteValue(JsonFields.LOOK_SLOT_ID, LookSlotID);
                serializer.WriteValue(JsonFields.CITY_ID, CityID);
            }

            public void Deserialize(SerializedObject jsonObject)
            {
                jsonObject.TrySetValue(JsonFields.LOOK_SLOT_ID, ref LookSlotID);
                jsonObject.TrySetValue(JsonFields.CITY_ID, ref CityID);
            }
        }
    }
    
    public class EnlistResultData : IJsonSerializable
    {
        public EnlistResultEntry[] Enlistments;

        public EnlistResultData()
        {
        }

        /// <summary>
        /// Stores the caller's array reference without copying, so later changes to that array show
        /// up in the payload.
        /// </summary>
        public EnlistResultData(EnlistResultEntry[] enlistments)
        {
            Enlistments = enlistments;
        }

        public void Serialize(IJsonSerializer serializer)
        {
            serializer.WriteObject(JsonFields.ENLISTMENTS, Enlistments);
        }

        public void Deserialize(SerializedObject jsonObject)
        {
            jsonObject.TrySetArray(JsonFields.ENLISTMENTS, ref Enlistments);
        }

        public class EnlistResultEntry : IJsonSerializable
        {
            public BackendError Error;
            public int EnlistmentID;
            public int LookSlotID;
            public int CityID;


            public EnlistResultEntry()
            {
            }

            /// <summary>
            /// The parameter order (ID, slot, city, error) differs from the field and write order,
            /// so callers must pass the enlistment ID first.
            /// </summary>
            public EnlistResultEntry(int enlistmentId, int lookSlotID, int cityID, BackendError error)
            {
                LookSlotID = lookSlotID;
                CityID = cityID;
                EnlistmentID = enlistmentId;
                Error = error;
            }

            public void Serialize(IJsonSerializer serializer)
            {
                serializer.WriteValue(JsonFields.LOOK_SLOT_ID, LookSlotID);
                serializer.WriteValue(JsonFields.CITY_ID, CityID);
                serializer.WriteValue(JsonFields.ENLISTMENT_ID, EnlistmentID);
                // The enum is written as its integer value.
                serializer.WriteValue(JsonFields.ERROR, (int)Error);
            }

            public void Deserialize(SerializedObject jsonObject)
            {
                jsonObject.TrySetValue(JsonFields.LOOK_SLOT_ID, ref LookSlotID);
                jsonObject.TrySetValue(JsonFields.CITY_ID, ref CityID);
                jsonObject.TrySetValue(JsonFields.ENLISTMENT_ID, ref EnlistmentID);
                // Reads the stored value straight back into the enum field by ref.
                jsonObject.TrySetValue(JsonFields.ERROR, ref Error);
            }
        }
    }
}
