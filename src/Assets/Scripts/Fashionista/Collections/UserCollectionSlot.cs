/*
 * Describes a collection slot by two records, slot data for the slot id and status, and collection
 * data for ids, status, size and progression, plus an array of outfits. The status properties read
 * the stored ints as CollectionSlotStatus or CollectionStatus values. Stats add up four template
 * stats over all outfit items, and launch progress is measured against a threshold set by the
 * local player's fame level and the collection size. Serialization stores the slot data and a
 * CollectionSerializer that wraps the collection data and outfits.
 */
namespace Fashionista.Collections
{
    using Backend.Collections;
    using Backend.Serialization;
    using Fashionista.Game;
    using static Fashionista.Game.GameSettings.PlayerSettings;
    using Fashionista.Syncing;
    using System.Linq;
    using Users;

    /// <summary>
    /// A Collection Slot that contains a Collection.
    /// Collection slots can be locked or empty, to account for this
    /// the slot data is stored in a CollectionSlotData and the collection
    /// data is stored in a CollectionData.
    /// </summary>
    public class UserCollectionSlot : IJsonSerializable
    {
        protected CollectionSlotData collectionSlotData;
        protected CollectionData collectionData;
        protected UserOutfit[] outfits;

        public UserCollectionSlot()
        {
        }

        public UserCollectionSlot(int clientId, CollectionSlotStatus status)
        {
            collectionSlotData = new CollectionSlotData(clientId, (int)status);
            collectionData = new CollectionData(clientId, 0);
        }

        /// <summary>
        /// Creates an InUse slot whose slot id equals the collection's client id.
        /// </summary>
        public UserCollectionSlot(CollectionData collectionData, UserOutfit[] outfits)
        {
            this.collectionSlotData = new CollectionSlotData(collectionData.ClientId, (int)CollectionSlotStatus.InUse);
            this.collectionData = collectionData;
            this.outfits = outfits;
        }

        public UserOutfit[] AllOutfits
        {
            get { return outfits; }
        }

        public string Name { get; private set; }

        public int CollectionClientID
        {
            get { return collectionData.ClientId; }
        }

        public int CollectionServerID
        {
            get { return collectionData.ServerId; }
        }

        public int SlotID
        {
            get { return collectionSlotData.SlotId; }
        }

        public bool IsEmpty
        {
            get { return CollectionSlotStatus == CollectionSlotStatus.Empty; }
        }

        public bool IsUsed
        {
            get { return CollectionSlotStatus == CollectionSlotStatus.InUse; }
        }

        public bool IsLocked
        {
            get { return CollectionSlotStatus == CollectionSlotStatus.Locked; }
        }

        public bool IsInactive
        {
            get { return CollectionSlotStatus == CollectionSlotStatus.Inactive; }
        }

        /// <summary>
        /// Empty and InUse slots both count as unlocked; only Locked and Inactive do not.
        /// </summary>
        public bool IsUnlocked
        {
            get { return !IsLocked && !IsInactive; }
        }

        public bool IsCollectionWorkInProgress
        {
            get { return CollectionStatus == CollectionStatus.WorkInProgress; }
        }

        public bool IsCollectionFinished
        {
            get { return CollectionStatus == CollectionStatus.Finished; }
        }

        /// <summary>
        /// Collections that are Launched, Showcased or None cannot be modified.
        /// </summary>
        public bool IsCollectionModifiable
        {
            get { return IsCollectionWorkInProgress || IsCollectionFinished; }
        }

        public CollectionSlotStatus CollectionSlotStatus
        {
            get { return (CollectionSlotStatus)collectionSlotData.Status; }
        }

        /// <summary>
        /// The only status property that handles missing collection data, returning None; the other
        /// collection properties read collectionData directly.
        /// </summary>
        public CollectionStatus CollectionStatus
        {
            get { return collectionData == null ? CollectionStatus.None : (CollectionStatus)collectionData.Status; }
        }

        public int CollectionProgression
        {
            get { return collectionData.Progression; }
        }

        public int NumOutfits
        {
            get { return outfits == null ? 0 : outfits.Length; }
        }

        /// <summary>
        /// Number of items in the collection.
        /// </summary>
        public int TotalNumberOfItems
        {
            get
            {
                int counter = 0;

                if (outfits != null)
                {
                    for (int i = 0; i < outfits.Length; i++)
                    {
                        if (outfits[i] != null)
                            counter += outfits[i].Count;
                    }
                }

                return counter;
            }
        }

        /// <summary>
        /// Valid ids run from 1 to NumOutfits; for example, client ID 2 reads index 1.
        /// </summary>
        public UserOutfit GetOutfitByClientID(int clientID)
        {
            // This assumes the first outfit has an id of 1
            int idx = clientID - 1;

            return outfits[idx];
        }

        /// <summary>
        /// Returns null when no outfit has that server ID.
        /// </summary>
        public UserOutfit GetOutfitByServerID(int serverID)
        {
            return System.Array.Find(outfits, (a) => a.ServerID == serverID);
        }

        public bool HasItem(UserItem item)
        {
            if (outfits == null)
                return false;

            return System.Array.Exists(outfits, (a) => a.Contains(item));
        }

        /// <summary>
        /// Slot i of the result holds the sum of Stat(i+1) over every item in every outfit; for
        /// example, two items with Stat1 values 3 and 5 give stats[0] = 8.
        /// </summary>
        public int[] CalculateStats()
        {
            int[] stats = new int[4];

            for (int i = 0; i < NumOutfits; i++)
            {
                UserOutfit outfit = AllOutfits[i];

                foreach (var item in outfit)
                {
                    stats[0] += item.ItemTemplate.Stat1;
                    stats[1] += item.ItemTemplate.Stat2;
                    stats[2] += item.ItemTemplate.Stat3;
                    stats[3] += item.ItemTemplate.Stat4;
                }
            }

            return stats;
        }

        /// <summary>
        /// The comparison is strict, so a tie keeps the earlier stat, and all-zero or negative
        /// totals return id 0 and value 0. For example, stats {4, 9, 9, 2} give id 2 and value 9.
        /// </summary>
        public void CalculateMainStat(out int statId, out int statValue)
        {
            statId = 0;
            statValue = 0;
            var stats = CalculateStats();

            for (int i = 0; i < stats.Length; i++)
            {
                var stat = stats[i];
                if (stat > statValue)
                {
                    statId = i + 1; //+1 due to statics
                    statValue = stat;
                }
            }
        }

        /// <summary>
        /// For example, FameLevel 2 and Size 3 give (10 + 60) × (1 + 2 × 0.5) = 70 × 2 = 140
        /// progress points.
        /// </summary>
        public float GetProgressionRequired()
        {
            var levelProg = (10 + UserManager.LocalPlayer.Stats.FameLevel * 30f);
            var sizeFactor = 1 + (collectionData.Size - 1) * 0.5f;
            return levelProg * sizeFactor;
        }

        public bool IsLaunchable()
        {
            return collectionData.Progression >= GetProgressionRequired();
        }

        /// <summary>
        /// A fraction of the requirement that can go past 1 when progress exceeds it, or when the
        /// fame level falls after progress was earned.
        /// </summary>
        public float GetProgressionOnCollection()
        {
            return (float)collectionData.Progression / GetProgressionRequired();
        }

        public CollectionSerializer<UserOutfit> CollectionSerializer()
        {
            return new CollectionSerializer<UserOutfit>(collectionData, outfits);
        }

        public virtual void Serialize(IJsonSerializer serializer)
        {
            serializer.WriteObject(JsonFields.COLLECTION_SLOT_DATA, collectionSlotData);
            serializer.WriteObject<CollectionSerializer<UserOutfit>>(JsonFields.COLLECTION_DATA, this.CollectionSerializer());
        }

        /// <summary>
        /// A missing slot data entry keeps the current slot data; collection data and outfits
        /// change only when the collection entry is present.
        /// </summary>
        public virtual void Deserialize(SerializedObject jsonObject)
        {
            jsonObject.TrySetObject(JsonFields.COLLECTION_SLOT_DATA, ref collectionSlotData, false);

            var jsonCollectionData = new CollectionSerializer<UserOutfit>();

            if (jsonObject.TrySetObject(JsonFields.COLLECTION_DATA, ref jsonCollectionData, false))
            {
                collectionData = jsonCollectionData.CollectionData;
                outfits = jsonCollectionData.Outfits;
            }
        }
    }
}
