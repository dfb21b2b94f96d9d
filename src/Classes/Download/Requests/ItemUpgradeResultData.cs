/*
 * Reply to an item upgrade carrying the item's server id and an upgrade cost. The id uses the
 * generic id key and the cost its own upgrade-cost key; Deserialize reads exactly the keys
 * Serialize writes.
 */
using Backend.Serialization;

namespace Backend.Requests
{
	public class ItemUpgradeResultData : IJsonSerializable
	{
		public int ServerId;
		public int UpgradeCost;

        public ItemUpgradeResultData()
		{
		}

        public ItemUpgradeResultData(int serverId, int upgradeCost)
		{
            ServerId = serverId;
            UpgradeCost = upgradeCost;
		}
		
		#region IJsonSerializable Implementation
		public void Serialize(IJsonSerializer serializer)
		{
            serializer.WriteValue(JsonFields.ID, ServerId);
			serializer.WriteValue(JsonFields.ITEMS_UPGRADE_COST, UpgradeCost);
		}

		public void Deserialize(SerializedObject jsonObject)
		{
            jsonObject.TrySetValue(JsonFields.ID, ref ServerId);
            jsonObject.TrySetValue(JsonFields.ITEMS_UPGRADE_COST, ref UpgradeCost);
		}
		#endregion
	}
}
