using System;
using System.Collections.ObjectModel;
using Backend.Serialization;
using Backend.Users;
using Fashionista.Collections;

namespace Fashionista.Users
{
    /// <summary>
    /// A user as the game knows it: its data, stats, look slots and collection slots.
    /// The base of the local player, friends and NPCs.
    /// </summary>
    public class User : IJsonSerializable
    {
        #region Protected members

        protected UserData userData;
        protected UserStats stats;
        protected UserLookSlot[] lookSlots;
        protected UserCollectionSlot[] collectionSlots = new UserCollectionSlot[0];

        #endregion

        #region constructor
        public User()
            : this(new UserData())
        {
        }

        public User(UserData userData, params UserLookSlot[] lookSlots)
        {
            this.userData = userData;
            this.lookSlots = lookSlots;
            stats = new UserStats(userData);
        }
        #endregion

        #region Properties

        public int ID { get { return userData.id; } }
        public UserData Data { get { return userData; } }
        public UserStats Stats { get { return stats; } }

        public UserType Type
        {
            get
            {
                if (userData.type != UserTypes.NPC)
                {
                    return UserType.User;
                }

                NpcData npcData = userData as NpcData;
                return (npcData != null && npcData.storyCharacter) ? UserType.StoryNpc : UserType.Npc;
            }
        }

        public UserLookSlot ActiveLookSlot { get { return lookSlots[userData.activeLookSlotIndex]; } }

        public int CurrentCityID { get { return userData.currentCityId; } }
        public int CurrentApartmentTier { get { return userData.currentApartmentTier; } }
        public int CurrentApartmentBackgroundId { get { return userData.currentApartmentBackground; } }

        public ReadOnlyCollection<UserCollectionSlot> UnlockedCollectionSlots
        {
            get { return new ReadOnlyCollection<UserCollectionSlot>(Array.FindAll(collectionSlots, a => a.IsUnlocked)); }
        }

        #endregion

        #region Look slots

        public UserLookSlot GetLookSlot(int slotID)
        {
            return Array.Find(lookSlots, a => a.SlotID == slotID);
        }

        public ReadOnlyCollection<UserLookSlot> GetLookSlots(Predicate<UserLookSlot> match = null)
        {
            return new ReadOnlyCollection<UserLookSlot>(match == null ? lookSlots : Array.FindAll(lookSlots, match));
        }

        /// <summary>
        /// The index of the first look slot that matches, -1 if none does.
        /// </summary>
        public int GetLookSlotID(Predicate<UserLookSlot> match)
        {
            return Array.FindIndex(lookSlots, match);
        }

        #endregion

        #region Collection slots

        public ReadOnlyCollection<UserCollectionSlot> GetCollectionSlots(Predicate<UserCollectionSlot> match = null)
        {
            return new ReadOnlyCollection<UserCollectionSlot>(match == null ? collectionSlots : Array.FindAll(collectionSlots, match));
        }

        public UserCollectionSlot GetCollectionSlot(int slotID)
        {
            return Array.Find(collectionSlots, a => a.SlotID == slotID);
        }

        public UserCollectionSlot GetCollectionByServerId(int serverID)
        {
            return Array.Find(collectionSlots, a => a.CollectionServerID == serverID);
        }

        public UserCollectionSlot GetCollectionByClientId(int clientID)
        {
            return Array.Find(collectionSlots, a => a.CollectionClientID == clientID);
        }

        #endregion

        #region serialization

        public virtual void Serialize(IJsonSerializer serializer)
        {
            serializer.WriteObject(JsonFields.USER_DATA, userData);
            serializer.WriteObject(JsonFields.USER_LOOK_SLOTS, lookSlots);
            serializer.WriteObject(JsonFields.USER_COLLECTION_SLOTS, collectionSlots);
        }

        public virtual void Deserialize(SerializedObject jsonObject)
        {
            jsonObject.TrySetObject(JsonFields.USER_DATA, ref userData);
            jsonObject.TrySetArray(JsonFields.USER_LOOK_SLOTS, ref lookSlots);
            jsonObject.TrySetArray(JsonFields.USER_COLLECTION_SLOTS, ref collectionSlots);

            stats = new UserStats(userData);
        }

        #endregion serialization
    }
}
