/*
 * Answers item recycle and upgrade requests locally with random rewards, storing nothing. Each
 * answer echoes the request's ServerId so the caller can match it to the item.
 */
using System;

namespace Backend.Requests.Internal
{
    public static class FakeItemRequestModule
    {
        public static BackendError Recycle(string postJson, out string resultJson)
        {
            // Get data
            var recycleSendData = Backend.Serialization.SerializedObject.DeserializeString<ItemRecycleSendData>(postJson);

            // Roll reward chances
            int fameGain = UnityEngine.Random.Range(0, 25);
            // The integer overload of UnityEngine.Random.Range excludes its upper bound, so fame
            // is 0 to 24 and cash is 10 to 99.
            int cashGain = UnityEngine.Random.Range(10, 100);
            
            // Make the data container
            var recycleResultData = new ItemRecycleResultData(recycleSendData.ServerId, fameGain, cashGain);
            
            // Serialize it
            resultJson = Backend.Serialization.JsonSerializer.SerializeAsString(recycleResultData, true);
            
            return BackendError.OK;
        }

        /// <summary>
        /// Works like Recycle but without fame: cash is 10 to 99, and the request's ServerId is
        /// echoed back.
        /// </summary>
        public static BackendError Upgrade(string postJson, out string resultJson)
        {
            // Get data
            var upgradeSendData = Backend.Serialization.SerializedObject.DeserializeString<ItemUpgradeSendData>(postJson);

            // Roll reward chances
            int cashGain = UnityEngine.Random.Range(10, 100);
            
            // Make the data container
            var upgradeResultData = new ItemUpgradeResultData(upgradeSendData.ServerId, cashGain);
            
            // Serialize it
            resultJson = Backend.Serialization.JsonSerializer.SerializeAsString(upgradeResultData, true);
            
            return BackendError.OK;
        }
    }
}
