/*
 * Orders store and tailor item lists for display and works out which categories to show.
 * GetCategories and FilterItemList each split items into cash and gem queues and hand them to
 * SortItems. SortItems rebuilds the list in a two-cash, one-gem rhythm and pulls same-level items
 * together through AddRemaingOfSameLevel. Items at the next unlock level, or items that can no
 * longer be upgraded, go into the locked queues and are laid out after everything else in the same
 * rhythm. The four queues are static and shared by every call, so only one ordering can be in
 * progress at a time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Backend.Assets;

using Foundation.Events;

using Fashionista.Collections;
using Fashionista.Events;
using Fashionista.Users;

using ItemType = Backend.Assets.ItemType;
using ItemTemplate = Fashionista.Assets.ItemTemplate;
using Fashionista.GUI;

namespace Fashionista.Stores
{
    public class StoreHelper
    {
        enum CategoryFilter
        {
            None,
            Store,
            Tailor
        }

        enum ItemFilter
        {
            None,
            Unlock,
            MaxUpgraded
        }

        // helper queues
        static Queue<UserItem> cashQueue = new Queue<UserItem>(300);
        /// <summary>
        /// Initial capacity only; the queues grow past 300 if needed.
        /// </summary>
        static Queue<UserItem> gemsQueue = new Queue<UserItem>(300);
        static Queue<UserItem> lockedCashQueue = new Queue<UserItem>(300);
        static Queue<UserItem> lockedGemsQueue = new Queue<UserItem>(300);

        public static ItemType[] GetStoreCategoriesAndSort(List<UserItem> items)
        {
            return GetCategories(items, CategoryFilter.Store, ItemFilter.Unlock);
        }

        public static ItemType[] GetTailorCategoriesAndSort(List<UserItem> items)
        {
            return GetCategories(items, CategoryFilter.Tailor, ItemFilter.MaxUpgraded);
        }

        // shows unlocked items and their pricings (cash or gems)
        private static ItemType[] GetCategories(List<UserItem> items, CategoryFilter filter, ItemFilter itemFilter)
        {
            // For the tailor, items are sorted by the player's current item level instead of the
            // template level, both descending, and the lists are changed in place.
            int fameLevel = UserManager.LocalPlayer.Stats.FameLevel;

            // sort list
            items.Sort((x, y) => 
            {
                // tailor is upgradable determined in the model
                if (filter == CategoryFilter.Tailor)
                    return y.ItemData.CurrentLevel.CompareTo(x.ItemData.CurrentLevel);

                ItemTemplate ix = x.ItemTemplate;
                ItemTemplate iy = y.ItemTemplate;
                
                return iy.Level.CompareTo(ix.Level);
            });

            // before: split cash and gem items first
            cashQueue.Clear();
            gemsQueue.Clear();
            lockedCashQueue.Clear();
            lockedGemsQueue.Clear();

            Wardrobe wardrobe = UserManager.LocalPlayer.Wardrobe;

            int nextItemLevel = int.MaxValue;
            List<ItemType> categories = new List<ItemType>();

            // then iterate and organize by unlock levels and costs
            for (int i=0; i<items.Count; i++)
            {
                UserItem item = items[i];

                // if we're in store, check whether we don't have the item yet
                if (filter == CategoryFilter.Store)
                {
                    // Owned items are left out of the store entirely: no queue, no category.
                    if (wardrobe.HasItemByItemId(item.ItemTemplate.Id))
                        continue;
                }

                ItemType category = GUIHelper.GetItemTypeToUse(item.ItemTemplate.Category);

                int unlockLevel = item.ItemTemplate.UnlockLevel;
                // Tracks the lowest unlock level above the player's fame level, which is the next
                // level to be reached. It stays int.MaxValue when every item is already unlocked.
                if (unlockLevel > fameLevel)
                {
                    if (unlockLevel < nextItemLevel)
                        nextItemLevel = unlockLevel;
                }

                // Zero gems marks a cash item; any gem price marks a gem item.
                if (item.ItemTemplate.Gems == 0)
                    cashQueue.Enqueue(item);
                else
                    gemsQueue.Enqueue(item);

                // if in store, show categories of unlocked items only
                if (filter == CategoryFilter.Store)
                {
                    // if not yet unlocked by the item's fame level, then skip
                    if (unlockLevel > fameLevel)
                        continue;
                }
                    
                if (categories.Contains(category))
                    continue;

                if (!categories.Contains(category))
                    categories.Add(category);
            }

            // for performance, get item types first before sorting items
            items.Clear();

            // reorganize list based on the following conditions:
            // 1.) sort by gems and cash (2:1 ratio) priority on cash (unlocked levels only)
            // 2.) group items by same unlock level
            // 3.) for same unlock level, split by cash
            // 4.) add locked items at the very last maintaining that cash ratio

            // process unlocked items in this method
            SortItems(items, cashQueue, gemsQueue, 0, itemFilter, nextItemLevel);

            // Anything SortItems leaves in the queues is appended as is.
            if (cashQueue.Count > 0)
                items.AddRange(cashQueue);

            if (gemsQueue.Count > 0)
                items.AddRange(gemsQueue);

            // locked items: should be right after the last unlocked item
            // unlocked items having the same item level as locked items need to be shown right after
            // example: (1c - cash [~unlocked], 1g - cash [unlocked], 1gem - gem [~unlocked]
            // unlocked items having the order of 2c, 3c, 1c, 1gem - gem, 1g, then the locked
            int cashCount = (items.Count % 3);
            SortItems(items, lockedCashQueue, lockedGemsQueue, cashCount, ItemFilter.None, 0);

            if (lockedCashQueue.Count > 0)
                items.AddRange(lockedCashQueue);
            
            if (lockedGemsQueue.Count > 0)
                items.AddRange(lockedGemsQueue);

            return GUIHelper.SortCategories(categories);
        }

        /// <summary>
        /// cashCount counts the cash slots filled in the current group of three. Items are taken
        /// from the head of each queue, so the input order (descending level from GetCategories)
        /// drives the grouping. The locked queues written below are the static fields, not the
        /// parameters. The return value is not used by the callers here.
        /// </summary>
        private static int SortItems(List<UserItem> items, Queue<UserItem> cashQueue, Queue<UserItem> gemsQueue,
            int cashCount, ItemFilter itemFilter, int nextItemLevel)
        {
            int totalCount = cashQueue.Count + gemsQueue.Count;
            int sameLevel = 0;

            for (int i=0; i<totalCount; i++)
            {
                bool isGems;
                Queue<UserItem> queue = null;

                // Cash is taken while fewer than two cash slots are filled, and also whenever the
                // gem queue is empty. For example, cash C1 to C3 and one gem G1 give C1, C2, G1,
                // C3.
                if ((cashCount < 2 && cashQueue.Count > 0) || gemsQueue.Count == 0)
                {
                    queue = cashQueue;
                    isGems = false;
                }
                else
                {
                    queue = gemsQueue;
                    isGems = true;
                }

                if (queue.Count == 0)
                    continue;

                UserItem item = queue.Peek();

                if (itemFilter == ItemFilter.Unlock)
                {
                    int unlockLevel = item.ItemTemplate.UnlockLevel;
                    // Items past the next unlock level are removed from the list entirely. Items
                    // exactly at that level move to the locked section, to be shown last as what
                    // unlocks next.
                    if (unlockLevel > nextItemLevel)
                    {
                        queue.Dequeue();
                        continue;
                    }
                    else if (unlockLevel == nextItemLevel)
                    {
                        UserItem lockedItem = queue.Dequeue();
                        if (isGems)
                            lockedGemsQueue.Enqueue(lockedItem);
                        else
                            lockedCashQueue.Enqueue(lockedItem);
                        continue;
                    }
                }
                else if (itemFilter == ItemFilter.MaxUpgraded)
                {
                    // Items that can no longer be upgraded at the current fame level are pushed to
                    // the end of the tailor list.
                    if (item.IsUpgradable(UserManager.LocalPlayer.Stats.FameLevel) == false)
                    {
                        UserItem upgradedItem = queue.Dequeue();
                        if (isGems)
                            lockedGemsQueue.Enqueue(upgradedItem);
                        else
                            lockedCashQueue.Enqueue(upgradedItem);
                        continue;
                    }
                }

                if (sameLevel != 0)
                {
                    // When the next pick drops below the level just added, the other queue's items
                    // of that level are placed first. For example, with cash C5 and C3 and a gem
                    // G5 (numbers are levels), the order becomes C5, G5, C3 instead of C5, C3, G5.
                    if (item.ItemTemplate.Level < sameLevel)
                    {
                        int addedCount = AddRemaingOfSameLevel(items, cashQueue, gemsQueue, sameLevel);
                        // The flushed items used up iterations of this loop. Subtracting one less
                        // keeps an iteration for the item that was peeked but not taken.
                        totalCount -= addedCount - 1;
                        // After a flush the rhythm restarts from the list length modulo three, not
                        // from the count of cash picks.
                        cashCount = items.Count % 3;
                        sameLevel = 0;
                        continue;
                    }
                }

                // dequeue
                UserItem dequeuedItem = queue.Dequeue();
                sameLevel = dequeuedItem.ItemTemplate.Level;

                // if at least 3 items, forcibly add gem item
                if (cashCount < 2)
                {
                    cashCount++;
                    items.Add(dequeuedItem);
                }
                else
                {
                    cashCount = 0;
                    items.Add(dequeuedItem);
                }
            }
            
            return cashCount;
        }

        // trying to group by same levels for unlocked items
        private static int AddRemaingOfSameLevel(List<UserItem> items, Queue<UserItem> cashQueue, Queue<UserItem> gemsQueue, 
            int sameLevel)
        {
            // Takes cash items of sameLevel first. At the first cash item of another level, it
            // switches to gems and stops at the first gem item of another level. It returns how
            // many items it added.
            int count = 0;
            int totalCount = cashQueue.Count + gemsQueue.Count;
            bool isStreak = false;

            for (int i=0; i<totalCount; i++)
            {
                if (!isStreak && cashQueue.Count > 0)
                {
                    UserItem item = cashQueue.Peek();
                    if (item.ItemTemplate.Level != sameLevel)
                    {
                        isStreak = true;
                        continue;
                    }

                    items.Add(cashQueue.Dequeue());
                }
                else if (gemsQueue.Count > 0)
                {
                    UserItem item = gemsQueue.Peek();
                    if (item.ItemTemplate.Level != sameLevel)
                        break;

                    items.Add(gemsQueue.Dequeue());
                }
                else
                {
                    break;
                }

                count++;
            }

            return count;
        }

        public static List<UserItem> FilterStoreItems(List<UserItem> items, ItemType category, ItemStore store)
        {
            return FilterItemList(items, ItemFilter.Unlock, category, store);
        }

        public static List<UserItem> FilterTailorItems(List<UserItem> items, ItemType category, UserOutfit currentOutfit)
        {
            List<UserItem> outfitItems = FilterItemList(items, ItemFilter.None, category, null);
            if (currentOutfit != null)
            {
                // Each upgradable outfit item found is moved to the next front slot, so the
                // outfit's own order leads the list and the remaining items keep their relative
                // order after it.
                int currentIdx = -1;

                for (int i=0; i<currentOutfit.Count; i++)
                {
                    if (currentOutfit[i].IsUpgradable(UserManager.LocalPlayer.Stats.FameLevel) == false)
                        continue;

                    for (int j=0; j<outfitItems.Count; j++)
                    {
                        if (outfitItems[j].ItemData.ItemID != currentOutfit[i].ItemData.ItemID)
                            continue;

                        UserItem found = outfitItems[j];
                        outfitItems.RemoveAt(j);
                        outfitItems.Insert(++currentIdx, found);
                        break;
                    }
                }
            }
            return outfitItems;
        }

        private static List<UserItem> FilterItemList(List<UserItem> items, ItemFilter filter, ItemType category, ItemStore store)
        {
            // With ItemType.All the caller's own list is returned, and when a store is given it is
            // cleared and rebuilt in place. Any other category works on a new list.
            List<UserItem> sortedItems = category == ItemType.All ? items :
                items.FindAll(x => GUIHelper.GetItemTypeToUse(x.ItemTemplate.Category) == category);

            // The store object is only tested for null; a non-null store turns on the cash and gem
            // ordering.
            if (store != null)
            {
                cashQueue.Clear();
                gemsQueue.Clear();
                lockedCashQueue.Clear();
                lockedGemsQueue.Clear();

                int nextItemLevel = int.MaxValue;
                int fameLevel = UserManager.LocalPlayer.Stats.FameLevel;

                for (int i=0; i<sortedItems.Count; i++)
                {
                    UserItem item = sortedItems[i];

                    int unlockLevel = item.ItemTemplate.UnlockLevel;
                    if (unlockLevel > fameLevel)
                    {
                        if (unlockLevel < nextItemLevel)
                            nextItemLevel = unlockLevel;
                    }

                    if (item.ItemTemplate.Gems == 0)
                        cashQueue.Enqueue(item);
                    else
                        gemsQueue.Enqueue(item);
                }

                sortedItems.Clear();

                // Unlike GetCategories, the list is not sorted first, so the same-level grouping
                // follows the order the items arrive in.
                SortItems(sortedItems, cashQueue, gemsQueue, 0, filter, nextItemLevel);

                if (cashQueue.Count > 0)
                    sortedItems.AddRange(cashQueue);

                if (gemsQueue.Count > 0)
                    sortedItems.AddRange(gemsQueue);

                int cashCount = (sortedItems.Count % 3);
                SortItems(sortedItems, lockedCashQueue, lockedGemsQueue, cashCount, ItemFilter.None, 0);

                if (lockedCashQueue.Count > 0)
                    sortedItems.AddRange(lockedCashQueue);

                if (lockedGemsQueue.Count > 0)
                    sortedItems.AddRange(lockedGemsQueue);
            }

            return sortedItems;
        }

        [Obsolete("No longer used")]
        public static void SortItemList(List<UserItem> items, bool byUnlock)
        {
            if (items == null)
                return;

            int fameLevel = UserManager.LocalPlayer.Stats.FameLevel;

            // Unlocked items come first, then higher item levels, then gem items before cash
            // items, and finally the higher price within each currency.
            items.Sort((x, y) => 
            {
                ItemTemplate ix = x.ItemTemplate;
                ItemTemplate iy = y.ItemTemplate;

                if (byUnlock && (iy.UnlockLevel <= fameLevel).CompareTo (ix.UnlockLevel <= fameLevel) is int result)
                {
                    if (result != 0)
                        return result;
                }

                if (iy.Level.CompareTo(ix.Level) is int itemResult)
                {
                    if (itemResult != 0)
                        return itemResult;
                }

                if ((iy.Gems > 0).CompareTo (ix.Gems > 0) is int costResult)
                {
                    if (costResult != 0)
                        return costResult;
                }

                return ix.Gems > 0 ? -ix.Gems.CompareTo(iy.Gems) : -ix.Cash.CompareTo(iy.Cash);
            });
        }

        public static void PlaySoundEvent(string eventName)
        {
            Type soundEventType = typeof(TriggerSound.SoundEvent);

            // The name must match an enum member exactly. Names that match no member are ignored
            // without a sound.
            if (!Enum.IsDefined(soundEventType, eventName))
                return;

            TriggerSound.SoundEvent sse = (TriggerSound.SoundEvent)Enum.Parse(soundEventType, eventName);

            EventManager.Instance.Trigger(new TriggerSound(sse));
        }
    }
}
