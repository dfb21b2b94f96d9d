/*
 * Sorts every catalog item into per-store and per-unlock-level lists, then builds ItemStore
 * objects for a city's stores and splits them into active and locked lists by whether the local
 * player has unlocked each store in that city. Start runs SetupItems before SetupStores, because
 * store types and item lists come only from the item scan; Reset clears all tables and repeats
 * that order. City-change and store-unlock events add or promote stores. Each change sets a flag
 * that Update turns into a single OnStoresUpdated call on the next frame. The AllActiveStores
 * queries build fresh ItemStore objects from city data instead of returning the cached ones.
 */
using Fashionista.Assets;
using Fashionista.Collections;
using Fashionista.Events;
using Fashionista.Game;
using Fashionista.Helpers;
using Fashionista.Users;
using Foundation.Events;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

namespace Fashionista.Stores
{
    public class StoreManager : MonoBehaviour, IResetable
    {
        /// <summary>
        /// Set by the first Awake; a later instance logs an error and leaves this pointing at the
        /// first one.
        /// </summary>
        public static StoreManager Instance { get; private set; }

        /// <summary>
        /// Invoked from Update at most once per frame after SetupStores or UpdateLockedStores
        /// changed state, so several changes in one frame give one call.
        /// </summary>
        public Action OnStoresUpdated;

        /// <summary>
        /// Stores are matched by exact Name across both lists. Neither list is cleared on a city
        /// change, so they keep the stores of every city set up since the last Reset.
        /// </summary>
        private List<ItemStore> activeStores = new List<ItemStore>();
        private List<ItemStore> lockedStores = new List<ItemStore>();
        /// <summary>
        /// Keyed by lower-cased store name. Only stores with at least one item get an entry, and
        /// the first item seen for a store fixes its type.
        /// </summary>
        private Dictionary<string, StoreType> storeNameToType = new Dictionary<string, StoreType>();
        private Dictionary<string, List<UserItem>> itemsByStore = new Dictionary<string, List<UserItem>>();
        /// <summary>
        /// Keyed by the item template's UnlockLevel; the ItemsByLevel property hands out this live
        /// dictionary, so callers can change it.
        /// </summary>
        private Dictionary<int, List<UserItem>> itemsByLevel = new Dictionary<int, List<UserItem>>();
        private bool isInitialized;
        private bool triggerStoreUpdateNextFrame;

        public ReadOnlyCollection<ItemStore> ActiveStores
        {
            // Wraps the live list rather than copying it, so the view shows later additions and
            // removals.
            get { return new ReadOnlyCollection<ItemStore>(activeStores); }
        }

        public ReadOnlyCollection<ItemStore> LockedStores
        {
            get { return new ReadOnlyCollection<ItemStore>(lockedStores); }
        }

        /// <summary>
        /// All unlocked stores in every city the player has unlocked.
        /// </summary>
        public ReadOnlyCollection<ItemStore> AllActiveStores
        {
            get
            {
                // Walks every city, keeps those the player has unlocked, and builds a new
                // ItemStore for each unlocked store in them. Unlike SetupStores, it keeps stores
                // whose type lookup fails, giving them StoreType.Unknown.
                var player = Users.UserManager.LocalPlayer;
                var result = new List<ItemStore>();
                var cities = CityManager.Instance.Cities();
                for (int i = 0; i < cities.Length; i++)
                {
                    var cityInfo = cities[i];
                    var city = player.GetUnlockedCity(CityManager.Instance.CityID(cityInfo.Name));
                    if (city != null)
                    {
                        foreach (var store in CityManager.Instance.Stores(cityInfo.Name))
                        {
                            if(city.IsStoreUnlocked(store.Name))
                            {
                                var list = GetItemsForStore(store.Name);
                                var storeInfo = new ItemStore(store.Name, GetStoreTypeFromName(store.Name.ToLower()), store.SpawnLocation, list);
                                result.Add(storeInfo);
                            }
                        }
                    }
                }
                return new ReadOnlyCollection<ItemStore>(result);
            }
        }

        public ItemStore FindStore(StoreInfo storeInfo)
        {
            // Searches active stores only, with a case-sensitive name match; a locked store or an
            // unknown name gives null.
            return activeStores.Find(x => x.Name == storeInfo.Name);
        }

        public Dictionary<int, List<UserItem>> ItemsByLevel
        {
            get { return itemsByLevel; }
        }

        private void Awake()
        {
            // A second instance logs and returns without registering, but it stays enabled, so its
            // own Start still runs.
            if (Instance != null)
            {
                Debug.LogError("[StoreManager:Awake]: Multiple instances found!");
                return;
            }

            Instance = this;
            ResetManager.Register(this);
        }

        private void Start()
        {
            // Item tables must be filled first: SetupStores reads store types from storeNameToType
            // and skips any store missing there.
            SetupItems();

            var player = UserManager.LocalPlayer;
            // The player's current city id is mapped through LocalLocation before the name lookup,
            // whereas OnStoreUnlocked and Reset pass CurrentCityID straight to CityName.
            var cityName = CityManager.Instance.CityName(player.LocalLocation.GetLocalCityId(player.CurrentCityID));
            SetupStores(cityName);

            EventManager.Instance.Subscribe("PlayerCityChange", OnCityChanged);
            EventManager.Instance.Subscribe("StoreUnlocked", OnStoreUnlocked);
        }

        private void OnStoreUnlocked(EventBase eventInstance)
        {
            // Re-checks locked stores against the current city only; locked stores of other cities
            // stay locked until their city is processed.
            string cityName = CityManager.Instance.CityName(UserManager.LocalPlayer.CurrentCityID);
            UpdateLockedStores(cityName);
        }

        private void OnCityChanged(EventBase eventInstance)
        {
            // Events of any other type are ignored.
            var castedEvent = eventInstance as PlayerCityChange;
            if(castedEvent == null)
            {
                return;
            }

            // Adds the new city's stores to the existing lists; stores from earlier cities are
            // kept.
            SetupStores(castedEvent.CityName);
        }

        private void SetupItems()
        {
            var allItems = ItemsManager.Instance.AllItems;

            List<UserItem> items;
            List<UserItem> itemsPerLevel;
            for (int i = 0; i < allItems.Count; i++)
            {
                var item = allItems[i];
                // Items with StoreId 0, or with an id CityManager does not know, are left out of
                // every table, including itemsByLevel.
                if (item.ItemTemplate.StoreId == 0)
                {
                    continue;
                }

                var storeInfo = CityManager.Instance.Store(item.ItemTemplate.StoreId);
                if (storeInfo == null)
                {
                    continue;
                }

                // Lower-cased so that GetItemsForStore and GetStoreTypeFromName match regardless
                // of case; for example, items of store "Boutique" are filed under "boutique".
                var storeName = storeInfo.Name.ToLower();
                if (itemsByStore.TryGetValue(storeName, out items))
                {
                    items.Add(item);
                }
                else
                {
                    itemsByStore.Add(storeName, new List<UserItem>() { item });
                }

                if(itemsByLevel.TryGetValue(item.ItemTemplate.UnlockLevel, out itemsPerLevel))
                {
                    itemsPerLevel.Add(item);
                }
                else
                {
                    itemsByLevel.Add(item.ItemTemplate.UnlockLevel, new List<UserItem>() { item });
                }

                if (!storeNameToType.ContainsKey(storeName))
                {
                    var storeType = (StoreType)storeInfo.Type;
                    storeNameToType.Add(storeName, storeType);
                }
            }
        }

        private StoreType GetStoreTypeFromName(string storeName)
        {
            StoreType type;
            // Returns StoreType.Unknown for any name not seen during SetupItems. Callers must pass
            // the lower-cased name, because the keys are lower-cased.
            if (!storeNameToType.TryGetValue(storeName, out type))
            {
                return StoreType.Unknown;
            }
            return type;
        }

        private ReadOnlyCollection<UserItem> GetItemsForStore(string storeName)
        {
            List<UserItem> items;
            // Returns a read-only view over the shared internal list, so every ItemStore for the
            // same store sees the same items. A store without items gets a new empty list and a
            // warning.
            if (itemsByStore.TryGetValue(storeName.ToLower(), out items))
            {
                return new ReadOnlyCollection<UserItem>(items);
            }

            Debug.LogWarningFormat("[StoreManager:GetItemsForStore]: No items at all found for store with name: {0}", storeName);
            return new ReadOnlyCollection<UserItem>(new List<UserItem>());
        }

        private int[] GetItemIDS(ReadOnlyCollection<UserItem> items)
        {
            // Copies the template Ids in list order; an empty collection gives an empty array.
            int[] itemIDs = new int[items.Count];
            for (int i = 0; i < items.Count; i++)
            {
                itemIDs[i] = items[i].ItemTemplate.Id;
            }
            return itemIDs;
        }

        public void SetupStores(string cityName)
        {
            var stores = CityManager.Instance.Stores(cityName);
            for(int i = 0; i < stores.Length; i++)
            {
                var store = stores[i];
                var storeName = store.Name.ToLower();
                var storeType = GetStoreTypeFromName(storeName);

                // Unknown means no item is tied to this store, so such stores are never added to
                // either list.
                if (storeType == StoreType.Unknown)
                {
                    Debug.LogWarningFormat("[StoreManager:OnEnterCity]: Could not find store type for store: {0}", stores[i].Name);
                    continue;
                }

                GenerateStore(store, cityName, storeType);
            }

            // Set even when nothing was added, so each call raises OnStoresUpdated on the next
            // frame.
            triggerStoreUpdateNextFrame = true;
            isInitialized = true;
        }

        private void GenerateStore(StoreInfo storeInfo, string cityName, StoreType storeType)
        {
            // A store already present in either list keeps its current state; promotion from
            // locked to active happens only in UpdateLockedStores.
            var exists = activeStores.Exists(x => x.Name == storeInfo.Name) || lockedStores.Exists(x => x.Name == storeInfo.Name);
            if (exists)
            {
                return;
            }

            var list = GetItemsForStore(storeInfo.Name);
            var newStore = new ItemStore(storeInfo.Name, storeType, storeInfo.SpawnLocation, list);

            if (CanUnlockStore(storeInfo, cityName, storeType))
            {
                activeStores.Add(newStore);

                var locked = lockedStores.Find(x => x.Name == storeInfo.Name);
                if (locked != null)
                {
                    lockedStores.Remove(locked);
                }
            }
            else
            {
                lockedStores.Add(newStore);
            }
        }

        public void UpdateLockedStores(string cityName)
        {
            var cityInfo = CityManager.Instance.Stores(cityName);
            // Walks the locked list forward while removing from it, so i is stepped back after
            // each move. For example, with [A, B, C] and B unlocking at i = 1, the list becomes
            // [A, C] and i returns to 1 to check C next.
            for (int i = 0; i < lockedStores.Count; i++)
            {
                var store = lockedStores[i];
                // Locked stores that are not in this city's store list give null here and are left
                // untouched.
                var storeInfo = System.Array.Find(cityInfo, x => x.Name == store.Name);
                if (storeInfo != null && CanUnlockStore(storeInfo, cityName, store.StoreType))
                {
                    lockedStores.Remove(store);
                    activeStores.Add(store);
                    triggerStoreUpdateNextFrame = true;
                    i--;
                }
            }
        }

        private bool CanUnlockStore(StoreInfo storeInfo, string cityName, StoreType storeType)
        {
            // Already-active stores report false, so they are never added twice.
            var existingActiveStore = activeStores.Find(a => a.Name == storeInfo.Name);
            if (existingActiveStore != null)
            {
                return false;
            }

            var player = UserManager.LocalPlayer;
            var cityId = CityManager.Instance.CityID(cityName);
            var playerCity = player.GetUnlockedCity(cityId);
            // In a city the player has not unlocked, every store counts as locked.
            return playerCity != null ? playerCity.IsStoreUnlocked(storeInfo.Name) : false;
        }

        public ReadOnlyCollection<ItemStore> AllActiveStoresByCity(int cityId)
        {
            var player = UserManager.LocalPlayer;
            var result = new List<ItemStore>();
            // Returns an empty collection for a locked city; otherwise builds new ItemStore
            // objects as AllActiveStores does, but for one city.
            var city = player.GetUnlockedCity(cityId);
            if (city != null)
            {
                    foreach (var store in CityManager.Instance.Stores(CityManager.Instance.CityName(cityId)))
                    {
                        if (city.IsStoreUnlocked(store.Name))
                        {
                            var list = GetItemsForStore(store.Name);
                            var storeInfo = new ItemStore(store.Name, GetStoreTypeFromName(store.Name.ToLower()), store.SpawnLocation, list);
                            result.Add(storeInfo);
                        }
                    }
                
            }
            return new ReadOnlyCollection<ItemStore>(result);
        }

        public ReadOnlyCollection<ItemStore> AllCityStores(CityInfo cityInfo)
        {
            var player = UserManager.LocalPlayer;
            // A null or locked city gives an empty list without touching the store lists.
            if ( cityInfo == null || !player.IsCityUnlocked(cityInfo.Id) )
            {
                return new ReadOnlyCollection<ItemStore>(new List<ItemStore>(0));
            }

            // Makes sure this city's stores exist in the active or locked lists before they are
            // looked up; this also schedules an OnStoresUpdated call.
            SetupStores(cityInfo.Name);

            var stores = cityInfo.Stores;
            var list = new List<ItemStore>(activeStores.Count + lockedStores.Count);
            for (int i = 0; i < stores.Length; i++)
            {
                var storeInfo = stores[i];
                var predicate = new Predicate<ItemStore>(x => x.Name == storeInfo.Name);
                // Active stores are searched before locked ones. A store that SetupStores skipped
                // for having Unknown type is found in neither, so its slot in the result holds
                // null.
                var store = activeStores.Find(predicate);
                if (store == null)
                {
                    store = lockedStores.Find(predicate);
                }

                list.Add(store);
            }

            return new ReadOnlyCollection<ItemStore>(list);
        }

        public void Update()
        {
            // Nothing fires before the first SetupStores call.
            if(!isInitialized)
            {
                return;
            }

            if (triggerStoreUpdateNextFrame)
            {
                triggerStoreUpdateNextFrame = false;
                if (OnStoresUpdated != null)
                {
                    OnStoresUpdated.Invoke();
                }
            }
        }

        public void Reset()
        {
            // Cleared first so Update raises nothing while the tables are empty; SetupStores sets
            // it again.
            isInitialized = false;
            activeStores.Clear();
            lockedStores.Clear();
            storeNameToType.Clear();
            itemsByStore.Clear();
            itemsByLevel.Clear();

            // Rebuilds in the same order as Start, items before stores, for the current city.
            // Event subscriptions are not renewed here.
            SetupItems();

            string cityName = CityManager.Instance.CityName(UserManager.LocalPlayer.CurrentCityID);
            SetupStores(cityName);
        }
    }
}
