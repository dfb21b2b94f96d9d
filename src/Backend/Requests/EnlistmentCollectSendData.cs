/*
 * Carries the request to collect enlistments and the reward results that come back. The send side
 * holds a list of enlistment ids under ENLISTMENT_COLLECT. The result side holds
 * CollectResultEntry items under ENLISTMENTS, and each item pairs an enlistment id with a nested
 * RewardData and a BackendError code. The error is written as an int and read back into the enum
 * field from the same key.
 */
using Backend.Serialization;
using System.Collections.Generic;

namespace Backend.Requests
{
    public class EnlistmentCollectSendData : IJsonSerializable
    {
        public List<int> EnlistmentIds;

        public EnlistmentCollectSendData()
        {
        }

        /// <summary>
        /// With params, callers can list ids directly: new EnlistmentCollectSendData(4, 9) gives
        /// the list [4, 9], and calling it with no arguments gives an empty list rather than null.
        /// </summary>
        public EnlistmentCollectSendData(params int[] ids)
        {
            EnlistmentIds = new List<int>(ids);
        }

        public void Serialize(IJsonSerializer serializer)
        {
            // The ids are a list of plain ints, so they are written with WriteValue. Deserialize
            // reads them back with TrySetArray from the same key.
            serializer.WriteValue(JsonFields.ENLISTMENT_COLLECT, EnlistmentIds);
        }

        public void Deserialize(SerializedObject jsonObject)
        {
            jsonObject.TrySetArray(JsonFields.ENLISTMENT_COLLECT, ref EnlistmentIds);
        }
    }

    public class EnlistmentCollectResultData : IJsonSerializable
    {
        public CollectResultEntry[] Collects;

        public EnlistmentCollectResultData()
        {
        }

        public EnlistmentCollectResultData(CollectResultEntry[] collects)
        {
            Collects = collects;
        }

        public void Serialize(IJsonSerializer serializer)
        {
            serializer.WriteObject(JsonFields.ENLISTMENTS, Collects);
        }

        public void Deserialize(SerializedObject jsonObject)
        {
            jsonObject.TrySetArray(JsonFields.ENLISTMENTS, ref Collects);
        }

        public class CollectResultEntry : IJsonSerializable
        {
            public int EnlistmentID;
            /// <summary>
            /// Written and read as a nested object under REWARDS, which hands the work to
            /// RewardData's own serialization.
            /// </summary>
            public RewardData RewardData;
            public BackendError Error;

            public CollectResultEntry()
            {
            }

            public CollectResultEntry(int enlistmentID, RewardData rewardData, BackendError error)
            {
                EnlistmentID = enlistmentID;
                RewardData = rewardData;
                Error = error;
            }

            public void Serialize(IJsonSerializer serializer)
            {
                serializer.WriteValue(JsonFields.ENLISTMENT_ID, EnlistmentID);
                serializer.WriteObject(JsonFields.REWARDS, RewardData);
                // The enum is cast to int for writing. Deserialize reads the same ERROR key
                // straight into the enum field.
                serializer.WriteValue(JsonFields.ERROR, (int)Error);
            }

            public void Deserialize(SerializedObject jsonObject)
            {
                jsonObject.TrySetValue(JsonFields.ENLISTMENT_ID, ref EnlistmentID);
                jsonObject.TrySetObject(JsonFields.REWARDS, ref RewardData);
                jsonObject.TrySetValue(JsonFields.ERROR, ref Error);
            }
        }
    }
}
