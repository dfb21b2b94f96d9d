/*
 * Request payload for upgrading an item: which item, by server id, and how many levels to raise
 * it. Both integers are sent under the id and levels-to-upgrade keys and read back from them.
 */
using Backend.Serialization;

namespace Backend.Requests
{
    public class ItemUpgradeSendData : IJsonSerializable
    {
        public int ServerId;
        public int LevelsToUpgrade;

		public ItemUpgradeSendData()
		{
		}

        public ItemUpgradeSendData(int serverId, int levelsToUpgrade)
		{
            ServerId = serverId;
            LevelsToUpgrade = levelsToUpgrade;
		}
		
		#region IJsonSerializable Implementation
		public void Serialize(IJsonSerializer serializer)
		{
			serializer.WriteValue(JsonFields.ID, ServerId);
            serializer.WriteValue(JsonFields.ITEMS_LEVELS_TO_UPGRADE, LevelsToUpgrade);
		}
		
		public void Deserialize(SerializedObject jsonObject)
		{
			jsonObject.TrySetValue(JsonFields.ID, ref ServerId);
            jsonObject.TrySetValue(JsonFields.ITEMS_LEVELS_TO_UPGRADE, ref LevelsToUpgrade);
		}
		#endregion
	}
}
