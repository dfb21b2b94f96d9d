/*
 * Holds one store's name, type, spawn location, item list and shuffle time. The item list is only
 * ever replaced whole through UpdateItems, never edited in place.
 */
using System;
using System.Collections.ObjectModel;

using Fashionista.Collections;
using Fashionista.Users;

using UnityEngine;

namespace Fashionista.Stores
{
    public class ItemStore
    {
        public StoreType StoreType { get; private set; }
        public string Name { get; private set; }
        public int SpawnLocation { get; private set; }

        ReadOnlyCollection<UserItem> items;

        public DateTime ShuffleTime { get; private set; }

        /// <summary>
        /// Compared against UTC, so it turns negative once ShuffleTime has passed; ShuffleTime is
        /// expected in UTC.
        /// </summary>
        public TimeSpan NextShuffle
        {
            get
            {
                return ShuffleTime - DateTime.UtcNow;
            }
        }

        public ReadOnlyCollection<UserItem> Items
        {
            get
            {
                return items;
            }
        }
        
        public ItemStore(string storeName, StoreType storeType, int spawnLocation, 
            DateTime shuffleTime, ReadOnlyCollection<UserItem> storeItems)
            : this(storeName, storeType, spawnLocation, storeItems)
        {
            ShuffleTime = shuffleTime;
        }

        /// <summary>
        /// ShuffleTime keeps its default DateTime.MinValue with this constructor, which makes
        /// NextShuffle a very large negative span.
        /// </summary>
        public ItemStore(string storeName, StoreType storeType, int spawnLocation, 
            ReadOnlyCollection<UserItem> storeItems)
        {
            Name = storeName;
            this.StoreType = storeType;
            SpawnLocation = spawnLocation;
            items = storeItems;
        }

        public void UpdateItems(ReadOnlyCollection<UserItem> newItems)
        {
            items = newItems;
        }
    }
}
