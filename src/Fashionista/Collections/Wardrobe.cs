/*
 * Keeps the player's owned items and look presets. Stored item data is turned into UserItem
 * objects and indexed two ways: by category, for template and type queries, and by wardrobe ID,
 * for direct lookups. AddItem and RemoveItem change the stored data list and both indexes together
 * so they stay in step. Size counts only clothing, and it is checked against a capacity that comes
 * from game settings. Changes fire WardrobeUpdated events, and buying an item or a preset also
 * queues a purchase request with the sync manager.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Backend.IO;
using Backend.Serialization;
using Backend.Assets;
using Backend.Users;
using Foundation.Events;
using Fashionista.Events;
using Fashionista.Syncing;
using Fashionista.Assets;
using Fashionista.Helpers;

namespace Fashionista.Collections
{
    public class Wardrobe : IJsonSerializable
    {
        /// <summary>
        /// Singleton like
        /// </summary>
        public static Wardrobe Instance { get; private set; }

        public int MaxSize
        {
            // Read from the dynamic player settings, not from the max size stored in the wardrobe
            // data.
            get { return DynamicGameSettings.PlayerSettings.MaxWardrobeSize; }
        }

        public int Size { get; private set; }

        private WardrobeData wardrobeData;

        private Dictionary<ItemType, List<UserItem>> items = new Dictionary<ItemType, List<UserItem>>();
        /// <summary>
        /// Keyed by each item's wardrobe (client) ID.
        /// </summary>
        private Dictionary<long, UserItem> mappedItems = new Dictionary<long, UserItem>();
        private WardrobeLookPresets lookCollection;

        private ItemsManager itemManager;

        void SetupItems(List<WardrobeItemData> itemData)
        {
            // The empty constructor leaves the manager unset, so the deserialize path fetches it
            // here.
            if(itemManager == null)
            {
                itemManager = ItemsManager.Instance;
            }

            for(int i = 0; i < itemData.Count; i++)
            {
                var itemInfo = itemManager.GetItemById(itemData[i].ItemID);
                if (itemInfo == null)
                {
                    // Entries whose item ID the manager does not know are skipped. They stay in
                    // the stored data and are still written out on save.
                    continue;
                }

                var userItem = new UserItem(itemInfo.ItemTemplate, itemData[i]);
                userItem.TryValidate();

                // The first entry with a given wardrobe ID wins; later duplicates are logged and
                // left out of both indexes.
                if(mappedItems.ContainsKey(userItem.WardrobeID))
                {
                    Debug.LogErrorFormat("[Wardrobe]: Duplicate items detected! ItemID: {0} WardrobeID: {1}", userItem.ItemTemplate.Id, userItem.WardrobeID);
                    continue;
                }

                if (itemInfo != null)
                {
                    if (items.ContainsKey(itemInfo.ItemTemplate.Category))
                    {
                        items[itemInfo.ItemTemplate.Category].Add(userItem);
                    }
                    else
                    {
                        items.Add(itemInfo.ItemTemplate.Category, new List<UserItem>(new UserItem[] { userItem }));
                    }

                    mappedItems.Add(userItem.WardrobeID, userItem);
                }
            }

            // Size is recomputed from the full map, so it also counts items that were already
            // indexed before this call.
            CalculateSize();
        }

        public Wardrobe()
        {            
        }        

        public Wardrobe(WardrobeData wardrobeData)
        {
            this.wardrobeData = wardrobeData;
            this.itemManager = ItemsManager.Instance;
            lookCollection = new WardrobeLookPresets();
            // The look preset collection starts empty here.
            SetupItems(wardrobeData.Items);

            Wardrobe.Instance = this;
        }

        /// <summary>
        /// Set the maximum size of the wardrobe. This will only increase when the player buys wardrobe space.
        /// </summary>
        public void SetMaxSize(int newMaxSize)
        {
            wardrobeData.MaxSize = newMaxSize;
            EventManager.Instance.Trigger(new WardrobeUpdated(WardrobeChange.MaxSize));
        }

        /// <summary>
        /// Set the additional amount of wardrobe space. This may increase and decrease, for example when Security is invested in (+) or when you unequip an item (-) that gives additional space.
        /// </summary>
        public void SetAdditionalSize(int newSize)
        {
            wardrobeData.AdditionalSize = newSize;
            EventManager.Instance.Trigger(new WardrobeUpdated(WardrobeChange.AdditionalSize));
        }

        /// <summary>
        /// Adds an item to the players wardrobe
        /// </summary>
        public bool AddItem(ItemTemplate itemTemplate)
        {   
            // Every item is refused once the wardrobe is full, even though only clothing adds to
            // Size.
            if(Size >= MaxSize)
            {
                Debug.LogWarningFormat("[Wardrobe:AddItem]: Max size reached: {0}", MaxSize);
                return false;
            }
            
            // Add to players wardrobe data
            var itemData = new WardrobeItemData(++wardrobeData.NextWardrobeItemID, itemTemplate.Id);
            if(itemTemplate.Group == ItemGroup.Clothing)
            {
                itemData.CurrentLevel = itemTemplate.Level;
            }
            itemData.TimeOfPurchase = System.DateTime.UtcNow; // Client calculated time of purchase. Does not really matter as long as it is dynamic.

            // Add to collection
            var userItem = new UserItem(itemTemplate, itemData);            
            List<UserItem> userItems;
            if(items.TryGetValue(itemTemplate.Category, out userItems))
            {
                // New items go to the front of their category list, so category queries list the
                // newest first.
                userItems.Insert(0, userItem);
            }
            else
            {
                items.Add(itemTemplate.Category, new List<UserItem>(new UserItem[] { userItem }));
            }
            // The stored list gets the item at its end, which is what GetLastItem reads.
            wardrobeData.Items.Add(itemData);
            mappedItems.Add(userItem.WardrobeID, userItem);

            if(userItem.ItemTemplate.Group == ItemGroup.Clothing)
            {
                ++Size;
            }

            // Trigger event so we can update any ui
            EventManager.Instance.Trigger(new WardrobeUpdated(WardrobeChange.Items));            

            // The server is told about the purchase with both the template ID and the client-side
            // wardrobe ID.
            SyncManager.RequestBuilder.PurchaseItem(itemTemplate.Id, userItem.WardrobeID);

            return true;
        }

        public bool UpgradeItem(UserItem item, int upgradeCost, int levels = 1)
        {
            // Only the exact max level is refused; otherwise the levels are added as given. For
            // example, level 3 with two levels becomes 5. The item must carry wardrobe data.
            if(item.ItemData.CurrentLevel == DynamicGameSettings.PlayerSettings.MaxLevel)
            {
                return false;
            }

            item.ItemData.CurrentLevel += levels;
            item.ItemData.TotalUpgradeCost += upgradeCost;

            // No sync request is queued here, only the UI event.
            EventManager.Instance.Trigger(new WardrobeUpdated(WardrobeChange.Items));
            return true;
        }

        public void RemoveItem(UserItem item)
        {            
            List<UserItem> userItems;
            if (items.TryGetValue(item.ItemTemplate.Category, out userItems))
            {
                // The match is by wardrobe ID within the item's category, so another copy of the
                // same template is not removed.
                var index = userItems.FindIndex(a => a.WardrobeID == item.WardrobeID);
                if(index >= 0)
                {
                    userItems.RemoveAt(index);
                    mappedItems.Remove(item.WardrobeID);
                    // The stored entry is removed by the data object the item holds, keeping the
                    // saved list in step with both indexes.
                    wardrobeData.Items.Remove(item.ItemData);

                    if(item.ItemTemplate.Group == ItemGroup.Clothing)
                    {
                        --Size;
                    }

                    EventManager.Instance.Trigger(new WardrobeUpdated(WardrobeChange.Items));
                }
                else
                {
                    // A category that has no list at all returns without this warning.
                    Debug.LogWarningFormat("[Wardrobe:RemoveItem]: Trying to remove an item that doesn't exis in the wardrobe! Item: {0}", item.ItemTemplate.Name);
                }
            }
        }

        public int GetWardrobeIdFromServerId(int serverID)
        {
            WardrobeItemData itemData = wardrobeData.Items.Find(a => a.ServerID == serverID);
            // -1 is the same value UserItem uses for items with no wardrobe data.
            if(itemData == null) return -1;
            return itemData.ClientID;
        }

        public bool HasItem(int wardrobeItemID)
        {
            // -1 is answered without a lookup, since that is the ID of items without wardrobe
            // data.
            if(wardrobeItemID == -1)
            {
                return false;
            }

            return mappedItems.ContainsKey(wardrobeItemID);
        }

        public bool HasItemByItemId(int itemId)
        {
            // Searches the stored data, so it also finds entries whose template could not be
            // resolved at setup.
            return wardrobeData.Items.FirstOrDefault(a => a.ItemID == itemId) != null;
        }

        public bool HasItemTemplate(ItemTemplate itemTemplate)
        {
            List<UserItem> userItems;
            if(items.TryGetValue(itemTemplate.Category, out userItems))
            {
                return userItems.Exists(a => a.ItemTemplate.Id == itemTemplate.Id);
            }

            return false;
        }

        public int HasItemTemplateCount(ItemTemplate itemTemplate)
        {
            List<UserItem> userItems;
            if(items.TryGetValue(itemTemplate.Category, out userItems))
            {
                return userItems.Count(a => a.ItemTemplate.Id == itemTemplate.Id);
            }

            return 0;
        }

        public UserItem[] GetItemsWithItemTemplate(ItemTemplate itemTemplate)
        {
            List<UserItem> userItems;
            if(items.TryGetValue(itemTemplate.Category, out userItems))
            {
                return userItems.FindAll(a => a.ItemTemplate.Id == itemTemplate.Id).ToArray();
            }

            // Returns null when the category has no list, but an empty array when the list exists
            // and nothing matches.
            return null;
        }

        public UserItem GetItem(int wardrobeID)
        {
            UserItem item = null;
            if (mappedItems.TryGetValue(wardrobeID, out item))
            {
                return item;
            }

            return null;
        }

        public UserItem[] GetItems(int[] wardrobeID)
        {
            // The result has the same length and order as the input; unknown IDs leave null in
            // their slots.
            var result = new UserItem[wardrobeID.Length];
            for (int i = 0; i < wardrobeID.Length; i++)
            {
                UserItem item = null;
                if (mappedItems.TryGetValue(wardrobeID[i], out item))
                {
                    result[i] = item;
                }
            }

            return result;
        }

        public List<UserItem> GetItemsFromOutfitMapping(Dictionary<int, int> itemMapping)
        {
            List<UserItem> result = new List<UserItem>(itemMapping.Count);

            // The keys are copied first because entries are removed from the dictionary inside the
            // loop, which would break a live enumeration.
            int[] keys = itemMapping.Keys.ToArray();
            for (int i = 0; i < keys.Length; i++)
            {
                UserItem item = null;
                if (mappedItems.TryGetValue(keys[i], out item))
                {
                    result.Add(item);
                }
                else
                {
                    Debug.LogErrorFormat("[Wardrobe:GetItemsFromOutfitMapping]: Tried to fetch item with ID {0} from wardrobe, but no such item exists!", keys[i]);
                    // Unknown IDs are removed from the caller's dictionary, so the mapping is
                    // changed as a side effect. The mapped values are never read.
                    itemMapping.Remove(keys[i]);
                }
            }

            return result;
        }

        /// <summary>
        /// Usually the last item you bought (last added in the JSON wardrobe storage).
        /// </summary>
        public UserItem GetLastItem()
        {
            var length = wardrobeData.Items.Count;

            if (length == 0) return null;

            // New items are appended to the stored list, so this is the latest addition; it is
            // null if that entry was skipped during setup.
            var id = wardrobeData.Items[length - 1].ClientID;

            return GetItem(id);
        }

        /// <summary>
        /// Return the first found that matches the itemTemplate.
        /// </summary>
        public UserItem GetAnyItemByItemTemplate(ItemTemplate itemTemplate)
        {
            // Goes through the stored list in its order and returns the first entry with a
            // matching template.
            var item = wardrobeData.Items.FirstOrDefault(a => a.ItemID == itemTemplate.Id);
            if (item == null) return null;
            return GetItem(item.ClientID);
        }

        public void UpdateUsedItems(UserCollectionSlot collection)
        {
            for (int i = 0; i < collection.NumOutfits; i++)
            {
                var outfit = collection.AllOutfits[i];

                // An item that appears in more than one outfit has its use count raised once for
                // each of them. Each item must carry wardrobe data.
                foreach (UserItem item in outfit)
                {
                    var data = item.ItemData;
                    data.NumberOfUses++;
                }
            }
        }

        public WardrobeItemData GetWardrobeItemData(ItemTemplate itemTemplate)
        {
            for (int i = 0; i < wardrobeData.Items.Count; i++)
            {
                if (itemTemplate.Id == wardrobeData.Items[i].ItemID)
                {
                    return wardrobeData.Items[i];
                }
            }

            // Returns null after logging when the player owns no item of this template.
            Debug.LogError("[Wardrobe:GetWardrobeItemData] Couldn't find the item " + itemTemplate.Name + " in wardrobe");
            return null;
        }

        public ReadOnlyCollection<UserItem> GetItems()
        {
            List<UserItem> result = new List<UserItem>();
            // Items come out grouped by category, in the dictionary's enumeration order.
            foreach(var item in items)
            {
                result.AddRange(item.Value);
            }

            return new ReadOnlyCollection<UserItem>(result);
        }

        public UserItem[] GetItemsOfType(ItemType itemType)
        {
            List<UserItem> list = new List<UserItem>();
            // The list created above is replaced by TryGetValue; the method returns null when the
            // category has never held an item.
            if (items.TryGetValue(itemType, out list))
            {
                return list.ToArray();
            }
            return null;
        }

        public UserItem[] GetAllClothes()
        {
            List<UserItem> list = new List<UserItem>();

            // Only these ten categories count as clothes, and the result follows this order.
            ItemType[] clothingTypes = {ItemType.Bags, ItemType.Bottoms, ItemType.Dresses, ItemType.Intimates, ItemType.Jewelry, ItemType.Jumpsuits, ItemType.Outwear, ItemType.Shoes, ItemType.Tops, ItemType.Accessories};
            List<UserItem> innerList;
            for (int i = 0; i < clothingTypes.Length; i++)
            {
                if (items.TryGetValue(clothingTypes[i], out innerList))
                {
                    list.AddRange(innerList);
                }
            }

            return list.ToArray(); ;
        }


        public ReadOnlyCollection<int> GetColorPresets(ItemType type, int subType)
        {
            int[] presets = lookCollection.GetColorPresets(type, subType);
            // When no presets exist, the fallback is a one-element array holding 0.
            return new ReadOnlyCollection<int>(presets ?? new int[1]);
        }

        public ReadOnlyCollection<int> GetLookPresets(ItemType type, int subType)
        {
            int[] presets = lookCollection.GetItemPresets(type, subType);
            return new ReadOnlyCollection<int>(presets ?? new int[1]);
        }

        public bool HasPresetItem(PresetTemplate presetItem)
        {
            // Hair presets are always checked under subtype 0, the same key AddPresetItem uses for
            // them.
            int subType = presetItem.Type == ItemType.Hair ? 0 : presetItem.SubType;
            if(presetItem.IsAColorPreset())
            {
                return lookCollection.HasColorPreset(presetItem.Type, subType, presetItem.Id);
            }
            return lookCollection.HasItemPreset(presetItem.Type, subType, presetItem.Id);
        }

        public bool AddPresetItem(int presetID)
        {
            PresetTemplate presetItem;
            if(AssetPresetsManager.Instance.TryGetPresetItem(presetID, out presetItem))
            {
                // A preset ID unknown to the preset manager is logged and returns false without
                // adding anything.
                return AddPresetItem(presetItem);
            }           

            Debug.LogWarning("[Wardrobe:AddPresetItem] Couldn't find presetItem, not adding preset to wardrobe, ID: " + presetID);
            return false;
        }

        public bool AddPresetItem(PresetTemplate presetItem)
        {
            int subType = presetItem.SubType;
            bool success = false;

            if (presetItem.Type == ItemType.Hair)
            {
                // All hair presets are filed under subtype 0, whatever subtype the template gives.
                subType = 0;
            }

            if (presetItem.IsAColorPreset())
            {
                success = lookCollection.AddColorPreset(presetItem.Type, subType, presetItem.Id);
            }
            else
            {
                success = lookCollection.AddItemPreset(presetItem.Type, subType, presetItem.Id);
            }

            // The event and the purchase request are sent only when the collection accepted the
            // preset.
            if(success)
            {
                EventManager.Instance.Trigger(new WardrobeUpdated(WardrobeChange.LookCollection));
                SyncManager.RequestBuilder.PurchaseLookPreset(presetItem.Id);
            }

            return success;
        }

        public bool RemoveColorPreset(ItemType type, int subType, int preset)
        {
            // The subtype is passed on as given, without the hair mapping to 0 that the add path
            // applies, and no event or sync request follows.
            return lookCollection.RemoveColorPreset(type, subType, preset);
        }

        public bool RemoveItemPreset(ItemType type, int subType, int preset)
        {
            return lookCollection.RemoveItemPreset(type, subType, preset);
        }

        private void CalculateSize()
        {   
            if(mappedItems == null)
            {
                return;
            }        
            // Only clothing counts toward Size; null entries are skipped.
            Size = mappedItems.Count(a => a.Value != null && a.Value.ItemTemplate.Group == ItemGroup.Clothing);
        }

        public void Serialize(IJsonSerializer serializer)
        {
            serializer.WriteObject(JsonFields.WARDROBE_DATA, wardrobeData);
            // The look collection writes itself into the same serializer as the wardrobe data.
            lookCollection.Serialize(serializer);
        }

        public void Deserialize(SerializedObject jsonObject)
        {
            // Wardrobe data has to be read before SetupItems, which builds both indexes from its
            // item list. SetupItems adds to the existing indexes without clearing them, so IDs
            // that are already present are reported as duplicates.
            jsonObject.TrySetObject(JsonFields.WARDROBE_DATA, ref wardrobeData);
            jsonObject.TrySetObject(string.Empty, ref lookCollection);
            SetupItems(wardrobeData.Items);
        }
    }
}
