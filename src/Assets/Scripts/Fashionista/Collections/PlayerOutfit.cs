/*
 * Keeps an outfit of wardrobe items in three records that Add and Remove update together: template
 * ids in items, UserItem objects in cachedItemInfo, and wardrobe id to template id pairs in
 * itemWardrobeMapping. Each successful Add or Remove calls OnItemsChanged with the outfit's client
 * id and the added or removed template id. Only the base data and the mapping are serialized, so
 * SetupFromWardrobe must rebuild cachedItemInfo after loading. The replace methods first remove an
 * item that conflicts with the new one, then call Add.
 */
namespace Fashionista.Collections
{
    using Assets;
    using Backend.Assets;
    using Backend.Collections;
    using Backend.Serialization;
    using Backend.Users;
    using Fashionista.GUI.Popups;
    using System.Collections.Generic;
    using System.Linq;

    public class PlayerOutfit : UserOutfit
    {
        //Int1 -> ClientID, Int2 -> ItemID Added, Int3 -> ItemID Removed
        public OnItemsChanged OnItemsChanged;
        /// <summary>
        /// Keyed by wardrobe id, so two copies of one template with different wardrobe ids can both
        /// be present, while a repeated wardrobe id is rejected by Add.
        /// </summary>
        private Dictionary<int, int> itemWardrobeMapping = new Dictionary<int, int>();

        public PlayerOutfit() : base()
        {
        }

        public PlayerOutfit(int internalID)
            : base(internalID)
        {
        }

        public PlayerOutfit(IEnumerable<UserItem> userItems)
            : base(userItems)
        {
        }

        public void SetClientID(int clientID)
        {
            this.clientID = clientID;
        }

        /// <summary>
        /// Builds a new array from the cached items on each read; it is empty until cachedItemInfo
        /// has been filled.
        /// </summary>
        public WardrobeItemData[] WardrobeData
        {
            get
            {
                return cachedItemInfo.ConvertAll(a => a.ItemData).ToArray();
            }
        }

        public void SetServerID(int serverID)
        {
            this.serverID = serverID;
        }

        /// <summary>
        /// The result of each Add is ignored, so items that are not wardrobe items, duplicates or
        /// items beyond MaxSize are left out without stopping the loop.
        /// </summary>
        public void Inherit(UserOutfit outfit)
        {
            foreach (UserItem other in outfit)
            {
                this.Add(other);
            }
        }

        /// <summary>
        /// The checks run in order: not a wardrobe item, wardrobe id already present, outfit full.
        /// Only a full outfit also shows a popup to the player. On success all three records grow
        /// by one before the callback fires.
        /// </summary>
        public bool Add(UserItem itemInfo)
        {
            if (!itemInfo.IsWardrobeItem)
            {
                UnityEngine.Debug.LogErrorFormat("[PlayerOutfit:Add]: Tried to add an item to a PlayerOutfit that is not a wardrobe item! ItemID: {0}", itemInfo.ItemTemplate.Id);
                return false;
            }

            if (itemWardrobeMapping.ContainsKey(itemInfo.WardrobeID))
            {
                UnityEngine.Debug.LogErrorFormat("[PlayerOutfit:Add]: Tried to add same wardrobe item to the outfit twice! ItemID: {0} WardrobeID: {1}", itemInfo.ItemTemplate.Id, itemInfo.WardrobeID);
                return false;
            }

            if (this.Count >= MaxSize)
            {
                MessagePopup.Create(I2.Loc.ScriptLocalization.GUI___Popups.gui_p_outfitFull, 3);
                UnityEngine.Debug.LogErrorFormat("[PlayerOutfit:Add]: Outfit is full");
                return false;
            }

            int itemId = itemInfo.ItemTemplate.Id;
            itemWardrobeMapping.Add(itemInfo.WardrobeID, itemId);
            items.Add(itemId);
            cachedItemInfo.Add(itemInfo);

            if (this.OnItemsChanged != null)
                this.OnItemsChanged(ClientID, itemId, null);

            return true;
        }

        /// <summary>
        /// The first cached item with the same template type is removed before Add, so a full
        /// outfit has room for the replacement.
        /// </summary>
        public bool ReplaceByMeshTemplateType(UserItem newItem)
        {
            var item = cachedItemInfo.Find(a => a.ItemTemplate.TemplateType == newItem.ItemTemplate.TemplateType);

            if (item != null)
            {
                Remove(item);
            }

            return Add(newItem);
        }

        /// <summary>
        /// The compare array lists the item types that clash with the new item's category and
        /// subcategory; the first cached item whose template equals any of them is removed. A null
        /// or empty array leads to a plain Add.
        /// </summary>
        public bool Replace(UserItem newItem)
        {
            ItemTypeData[] typeData = MeshAssetUtility.GetReplaceCompareArray(new ItemTypeData((byte)newItem.ItemTemplate.Category, (byte)newItem.ItemTemplate.Subcategory));

            if (typeData != null && typeData.Length > 0)
            {
                var item = cachedItemInfo.Find(a => System.Array.Exists(typeData, x => x.Equals(a.ItemTemplate)));

                if (item != null)
                {
                    Remove(item);
                }
            }

            return Add(newItem);
        }

        /// <summary>
        /// Looks up the UserItem by wardrobe id and hands it to Remove(UserItem), which does the
        /// removal and fires the callback.
        /// </summary>
        public bool Remove(int wardrobeID)
        {
            if (!itemWardrobeMapping.ContainsKey(wardrobeID))
            {
                UnityEngine.Debug.LogErrorFormat("[Outfit:Remove]: Could not find item with WardrobeID: {0}", wardrobeID);
                return false;
            }

            int itemID = itemWardrobeMapping[wardrobeID];

            var item = cachedItemInfo.Find(a => a.WardrobeID == wardrobeID);

            if (item == null)
            {
                UnityEngine.Debug.LogErrorFormat("[Outfit:Remove]: Could not find item with WardrobeID: {0}", itemID);
                return false;
            }

            return Remove(item);
        }

        public bool HasWardrobeItem(UserItem item)
        {
            if (!item.IsWardrobeItem)
                return false;

            return itemWardrobeMapping.ContainsKey(item.WardrobeID);
        }

        /// <summary>
        /// The mapping entry is dropped first, even when the later template id removal fails.
        /// items.Remove takes out the first matching template id. The callback fires before the
        /// item leaves cachedItemInfo, so a handler still sees it cached.
        /// </summary>
        public bool Remove(UserItem itemInfo)
        {
            if (!itemInfo.IsWardrobeItem)
            {
                UnityEngine.Debug.LogErrorFormat("[PlayerOutfit:Remove]: Tried to remove an item that is not a wardrobe item! ItemID {0}", itemInfo.ItemTemplate.Id);
                return false;
            }

            itemWardrobeMapping.Remove(itemInfo.WardrobeID);

            int itemId = itemInfo.ItemTemplate.Id;
            if (items.Remove(itemId))
            {
                if (this.OnItemsChanged != null)
                    this.OnItemsChanged(ClientID, null, itemId);
                this.cachedItemInfo.Remove(itemInfo);
                return true;
            }

            return false;
        }

        /// <summary>
        /// The mapping count decides whether the outfit is empty; the item removed is the last
        /// entry in cachedItemInfo.
        /// </summary>
        public bool RemoveLastItem()
        {
            if (itemWardrobeMapping.Count > 0)
            {
                return Remove(cachedItemInfo.LastItem());
            }

            return false;
        }

        /// <summary>
        /// Fires no OnItemsChanged; callers that need a sync report send it themselves, as
        /// PlayerCollectionSlot.ClearOutfits does.
        /// </summary>
        public void Clear(bool clearCallbacks = true)
        {
            items.Clear();
            cachedItemInfo.Clear();
            itemWardrobeMapping.Clear();

            if (clearCallbacks)
                this.OnItemsChanged = null; // This is needed to clear references when a playerslot is removed.
        }

        /// <summary>
        /// Replaces cachedItemInfo with the wardrobe's items for the current mapping.
        /// </summary>
        public void SetupFromWardrobe(Wardrobe wardrobe)
        {
            cachedItemInfo = wardrobe.GetItemsFromOutfitMapping(itemWardrobeMapping);
        }

        public override void Serialize(IJsonSerializer serializer)
        {
            base.Serialize(serializer);
            serializer.WriteValue(JsonFields.OUTFIT_WARDROBE_MAPPING, itemWardrobeMapping);
        }

        /// <summary>
        /// int.Parse is passed so that the stored entries come back as ints.
        /// </summary>
        public override void Deserialize(SerializedObject jsonObject)
        {
            base.Deserialize(jsonObject);
            jsonObject.TryGetDictionary(JsonFields.OUTFIT_WARDROBE_MAPPING, out itemWardrobeMapping, int.Parse);
        }
    }
}
