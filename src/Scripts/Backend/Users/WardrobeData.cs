/*
 * Models the player's wardrobe. WardrobeData holds the size limits, a next-id counter and the list
 * of owned entries, and stores the list as one array under ITEMS_LIST using each entry's own
 * Serialize and Deserialize. Each WardrobeItemData keeps a server id and a client id alongside the
 * catalogue item id, usage count, upgrade level, total upgrade cost and purchase time.
 */
using System;
using System.Collections.Generic;

namespace Backend.Users
{
    public class WardrobeItemData : Serialization.IJsonSerializable {
        public int ServerID;
        public int ClientID;
        public int ItemID;
        public int NumberOfUses;
        public int CurrentLevel;
        public int TotalUpgradeCost;
        /// <summary>
        /// Holds DateTime's default value until it is assigned or deserialized.
        /// </summary>
        public DateTime TimeOfPurchase;

        public WardrobeItemData() {

        }
        /// <summary>
        /// Sets only the client and item ids; ServerID, the counters and TimeOfPurchase keep their
        /// defaults.
        /// </summary>
        public WardrobeItemData(int clientID, int itemID) : this() {
            ClientID = clientID;
            ItemID = itemID;
        }

        #region IJsonSerializable
        public void Serialize(Serialization.IJsonSerializer serializer) {
            serializer.WriteValue(Serialization.JsonFields.SERVER_ID, ServerID);
            serializer.WriteValue(Serialization.JsonFields.CLIENT_ID, ClientID);
            serializer.WriteValue(Serialization.JsonFields.ITEM_ID, ItemID);
            serializer.WriteValue(Serialization.JsonFields.NUMBER_OF_USES, NumberOfUses);
            serializer.WriteValue(Serialization.JsonFields.WARDROBE_CURRENT_LEVEL, CurrentLevel);
            serializer.WriteValue(Serialization.JsonFields.WARDROBE_TOTAL_UPGRADE_COST, TotalUpgradeCost);
            serializer.WriteValue(Serialization.JsonFields.WARDROBE_TIME_OF_PURCHASE, TimeOfPurchase);
        }
        public void Deserialize(Serialization.SerializedObject jsonObject) {
            jsonObject.TrySetValue(Serialization.JsonFields.SERVER_ID, ref ServerID);
            jsonObject.TrySetValue(Serialization.JsonFields.CLIENT_ID, ref ClientID);
            jsonObject.TrySetValue(Serialization.JsonFields.ITEM_ID, ref ItemID);
            jsonObject.TrySetValue(Serialization.JsonFields.NUMBER_OF_USES, ref NumberOfUses);
            jsonObject.TrySetValue(Serialization.JsonFields.WARDROBE_CURRENT_LEVEL, ref CurrentLevel);
            jsonObject.TrySetValue(Serialization.JsonFields.WARDROBE_TOTAL_UPGRADE_COST, ref TotalUpgradeCost);
            jsonObject.TrySetValue(Serialization.JsonFields.WARDROBE_TIME_OF_PURCHASE, ref TimeOfPurchase);
        }
        #endregion
    }


    public class WardrobeData : Serialization.IJsonSerializable {
        /// <summary>
        /// Saved and restored with the wardrobe; nothing in this class reads or advances it.
        /// </summary>
        public int NextWardrobeItemID;
        public int MaxSize;
        public int AdditionalSize;
        public List<WardrobeItemData> Items = new List<WardrobeItemData>();

        /// <summary>
        /// MaxSize is set only here or by Deserialize; the parameterless constructor leaves it at
        /// 0.
        /// </summary>
        public WardrobeData(int maxSize) {
            MaxSize = maxSize;
        }
        public WardrobeData() {

        }

        /// <summary>
        /// A new wardrobe gets a MaxSize of 400 and no AdditionalSize. Nothing in this class checks
        /// Items.Count against either value.
        /// </summary>
        public static WardrobeData CreateDefault() {
            return new WardrobeData(400);
        }

        #region IJsonSerializable
        public void Serialize(Serialization.IJsonSerializer serializer) {
            serializer.WriteValue(Serialization.JsonFields.WARDROBE_NEXT_ID, NextWardrobeItemID);
            serializer.WriteValue(Serialization.JsonFields.MAX_SIZE, MaxSize);
            serializer.WriteValue(Serialization.JsonFields.ADD_SIZE, AdditionalSize);
            // The item list is written as one array, with each entry written by
            // WardrobeItemData.Serialize.
            serializer.WriteObject(Serialization.JsonFields.ITEMS_LIST, Items);
        }
        public void Deserialize(Serialization.SerializedObject jsonObject) {
            jsonObject.TrySetValue(Serialization.JsonFields.WARDROBE_NEXT_ID, ref NextWardrobeItemID);
            jsonObject.TrySetValue(Serialization.JsonFields.MAX_SIZE, ref MaxSize);
            jsonObject.TrySetValue(Serialization.JsonFields.ADD_SIZE, ref AdditionalSize);
            jsonObject.TrySetArray(Serialization.JsonFields.ITEMS_LIST, ref Items, false);
        }
        #endregion
    }
}
