/*
 * Builds and reads back the JSON payload for a user sync, which groups purchases, new collection
 * registrations, changes to look slots and collections, and collection removals under one
 * last-sync timestamp. Each nested class implements IJsonSerializable the same way: Serialize
 * writes its fields under JsonFields keys, and Deserialize reads them back with TrySet calls, so
 * outer objects simply hand their children to WriteObject or TrySetObject. Outfits inside
 * look-slot and collection changes have their SerializeItemList flag switched off while they are
 * written and switched back on afterwards. Apartment backgrounds are written only when the id is
 * positive.
 */
using Backend.Collections;
using Backend.Serialization;
using Fashionista.Collections;
using System;
using System.Collections.Generic;

namespace Backend.Requests
{
    /// <summary>
    /// Root of the sync payload; the four section objects start out empty, so a sync with nothing
    /// to report still serializes every section.
    /// </summary>
    public class UserSyncSendData : IJsonSerializable
    {
        /// <summary>
        /// Left at default(DateTime) unless assigned by the caller or by Deserialize.
        /// </summary>
        public DateTime LastSync;
        public Purchases PurchaseData = new Purchases();

        public Registrations registrations = new Registrations();
        public Modifications DataChanges = new Modifications();
        public Removals removals = new Removals();

        public UserSyncSendData() { }

        /// <summary>
        /// Write order differs from the read order in Deserialize; reads go by key, so the order of
        /// keys in the output carries no meaning for this class.
        /// </summary>
        public void Serialize(IJsonSerializer serializer)
        {
            serializer.WriteObject(JsonFields.SYNC_PURCHASES, PurchaseData);
            serializer.WriteValue(JsonFields.LAST_SYNC, LastSync);
            serializer.WriteObject(JsonFields.SYNC_REGISTRATIONS, registrations);
            serializer.WriteObject(JsonFields.SYNC_REMOVALS, removals);

            serializer.WriteObject(JsonFields.SYNC_MODIFICATIONS, DataChanges);
        }

        /// <summary>
        /// Each field is passed as an out argument, so C# requires the called method to assign it.
        /// The initializers above are therefore replaced by whatever TrySetObject assigns, whether
        /// or not the key was found.
        /// </summary>
        public void Deserialize(SerializedObject jsonObject)
        {
            jsonObject.TrySetValue(JsonFields.LAST_SYNC, out LastSync);

            jsonObject.TrySetObject(JsonFields.SYNC_PURCHASES, out PurchaseData);
            jsonObject.TrySetObject(JsonFields.SYNC_REGISTRATIONS, out registrations);
            jsonObject.TrySetObject(JsonFields.SYNC_REMOVALS, out removals);

            jsonObject.TrySetObject(JsonFields.SYNC_MODIFICATIONS, out DataChanges);
        }

        /// <summary>
        /// Purchased content grouped by kind; most kinds are plain int lists, while items and
        /// apartments carry two ids each and are written as objects.
        /// </summary>
        public class Purchases : IJsonSerializable
        {
            public List<int> LookSlots = new List<int>();
            public List<int> CollectionSlots = new List<int>();
            public List<Item> Items = new List<Item>();
            public List<int> Presets = new List<int>();
            public List<Apartment> Apartments = new List<Apartment>();
            public List<int> ApartmentBackgrounds = new List<int>();
            public List<int> Boosters = new List<int>();
            public List<int> Packages = new List<int>();

            public Purchases() { }

            /// <summary>
            /// Int lists go through WriteValue, while Items and Apartments hold IJsonSerializable
            /// elements and go through WriteObject so each element writes its own fields.
            /// </summary>
            public void Serialize(IJsonSerializer serializer)
            {
                serializer.WriteValue(JsonFields.SYNC_LOOK_SLOTS, LookSlots);
                serializer.WriteValue(JsonFields.SYNC_COLL_SLOTS, CollectionSlots);
                serializer.WriteValue(JsonFields.SYNC_BOOSTERS, Boosters);

                serializer.WriteObject(JsonFields.SYNC_ITEMS, Items);
                serializer.WriteValue(JsonFields.SYNC_PRESETS, Presets);

                serializer.WriteObject(JsonFields.SYNC_APARTMENTS, Apartments);
                serializer.WriteValue(JsonFields.SYNC_APARTMENT_BACKGROUNDS, ApartmentBackgrounds);

                serializer.WriteValue(JsonFields.SYNC_PACKAGES, Packages);
            }

            /// <summary>
            /// Every list, simple or complex, is read with TrySetArray, and the out arguments
            /// overwrite the default empty lists.
            /// </summary>
            public void Deserialize(SerializedObject jsonObject)
            {
                jsonObject.TrySetArray(JsonFields.SYNC_LOOK_SLOTS, out LookSlots);
                jsonObject.TrySetArray(JsonFields.SYNC_COLL_SLOTS, out CollectionSlots);
                jsonObject.TrySetArray(JsonFields.SYNC_BOOSTERS, out Boosters);

                jsonObject.TrySetArray(JsonFields.SYNC_ITEMS, out Items);
                jsonObject.TrySetArray(JsonFields.SYNC_PRESETS, out Presets);

                jsonObject.TrySetArray(JsonFields.SYNC_APARTMENTS, out Apartments);
                jsonObject.TrySetArray(JsonFields.SYNC_APARTMENT_BACKGROUNDS, out ApartmentBackgrounds);

                jsonObject.TrySetArray(JsonFields.SYNC_PACKAGES, out Packages);
            }

            /// <summary>
            /// Pairs an item id with a client-side id; the parameterless constructor leaves both at
            /// 0 for Deserialize to fill.
            /// </summary>
            public class Item : IJsonSerializable
            {
                public int ItemID;
                public int ClientID;

                public Item() { }

                public Item(int itemID, int clientID)
                {
                    ItemID = itemID;
                    ClientID = clientID;
                }

                public void Serialize(IJsonSerializer serializer)
                {
                    serializer.WriteValue(JsonFields.ITEM_ID, ItemID);
                    serializer.WriteValue(JsonFields.CLIENT_ID, ClientID);
                }

                public void Deserialize(SerializedObject jsonObject)
                {
                    jsonObject.TrySetValue(JsonFields.ITEM_ID, out ItemID);
                    jsonObject.TrySetValue(JsonFields.CLIENT_ID, out ClientID);
                }
            }

            /// <summary>
            /// A purchased apartment identified by city and tier.
            /// </summary>
            public class Apartment : IJsonSerializable
            {
                public int Tier;
                public int CityID;

                public Apartment() { }

                public Apartment(int tier, int cityID)
                {
                    Tier = tier;
                    CityID = cityID;
                }

                /// <summary>
                /// Written city first, then tier, the reverse of the constructor's argument order;
                /// reads go by key, so this does not matter.
                /// </summary>
                public void Serialize(IJsonSerializer serializer)
                {
                    serializer.WriteValue(JsonFields.SYNC_CITY_ID, CityID);
                    serializer.WriteValue(JsonFields.SYNC_APARTMENT_TIER, Tier);
                }

                public void Deserialize(SerializedObject jsonObject)
                {
                    jsonObject.TrySetValue(JsonFields.SYNC_CITY_ID, out CityID);
                    jsonObject.TrySetValue(JsonFields.SYNC_APARTMENT_TIER, out Tier);
                }
            }
        }

        /// <summary>
        /// Edits to existing data: look-slot changes, collection changes and an optional new
        /// apartment background.
        /// </summary>
        public class Modifications : IJsonSerializable
        {

            public List<LookSlotChange> LookSlotChangeData = new List<LookSlotChange>(); 
            public List<CollectionChange> CollectionChangeData = new List<CollectionChange>();

            /// <summary>
            /// A value of 0 or below means no background change; see Serialize.
            /// </summary>
            public int ApartmentBackgroundChangeId;

            public Modifications() { }

            public void Serialize(IJsonSerializer serializer)
            {
                serializer.WriteObject(JsonFields.SYNC_LOOK_SLOT_CHANGES, LookSlotChangeData);
                serializer.WriteObject(JsonFields.SYNC_COLLECITONS, CollectionChangeData);
                // Only a positive id is sent. For example, 7 writes the key, while the default 0
                // or a negative value writes nothing.
                if (ApartmentBackgroundChangeId > 0)
                {
                    serializer.WriteValue(JsonFields.SYNC_APARTMENT_BACKGROUND, ApartmentBackgroundChangeId);
                }
            }

            /// <summary>
            /// The background id is read regardless of sign, so a payload without that key leaves
            /// whatever the out argument receives rather than the earlier value.
            /// </summary>
            public void Deserialize(SerializedObject jsonObject)
            {
                jsonObject.TrySetArray(JsonFields.SYNC_LOOK_SLOT_CHANGES, out LookSlotChangeData);
                jsonObject.TrySetArray(JsonFields.SYNC_COLLECITONS, out CollectionChangeData);
                jsonObject.TrySetValue(JsonFields.SYNC_APARTMENT_BACKGROUND, out ApartmentBackgroundChangeId);
            }

            /// <summary>
            /// Describes one look slot. Only slotID is private, set through a constructor or
            /// Deserialize and exposed read-only through SlotID.
            /// </summary>
            public class LookSlotChange : IJsonSerializable
            {
                private int slotID;

                public bool IsActiveSlot;
                public UserOutfit LookOutfit;
                public UserOutfit ClothOutfit;
                public LookPresets LookPresets;

                public LookSlotChange() { }

                /// <summary>
                /// Only the slot id is set; the flag stays false and the outfits and presets stay
                /// null, so Serialize writes just the id and the flag.
                /// </summary>
                public LookSlotChange(int slotID)
                {
                    this.slotID = slotID;
                }

                /// <summary>
                /// The pose argument is not stored by this constructor.
                /// </summary>
                public LookSlotChange(int slotID, int pose, bool isActiveSlot, UserOutfit lookOutfit, UserOutfit clothOutift, LookPresets lookPresets)
                {
                    this.slotID = slotID;
                    IsActiveSlot = isActiveSlot;
                    LookOutfit = lookOutfit;
                    ClothOutfit = clothOutift;
                    LookPresets = lookPresets;
                }

                public int SlotID
                {
                    get { return slotID; }   
                }

                /// <summary>
                /// Null outfits and presets are skipped, so a slot built with only an id produces
                /// SLOT_ID and SYNC_IS_ACTIVE_SLOT alone.
                /// </summary>
                public void Serialize(IJsonSerializer serializer)
                {
                    serializer.WriteValue(JsonFields.SLOT_ID, slotID);
                    serializer.WriteValue(JsonFields.SYNC_IS_ACTIVE_SLOT, IsActiveSlot);
                    // SerializeItemList is switched off just for this write. It is then set to
                    // true, not to its earlier value, so the outfit always leaves with the flag
                    // on.
                    if (ClothOutfit != null)
                    {
                        ClothOutfit.SerializeItemList = false;
                        serializer.WriteObject(JsonFields.LOOK_SLOT_CLOTH_COLLECTION, ClothOutfit);
                        ClothOutfit.SerializeItemList = true;
                    }
                    if (LookOutfit != null)
                    {
                        LookOutfit.SerializeItemList = false;
                        serializer.WriteObject(JsonFields.LOOK_SLOT_LOOK_COLLECTION, LookOutfit);
                        LookOutfit.SerializeItemList = true;
                    }

                    // Presets are sent as the id list returned by GetPresetIds, not as an object,
                    // under the same SYNC_PRESETS key used by Purchases.
                    if (LookPresets != null)
                    {
                        serializer.WriteValue(JsonFields.SYNC_PRESETS, LookPresets.GetPresetIds());
                    }
                }

                /// <summary>
                /// Reads the slot fields back by key; because they are out arguments, each
                /// assignment replaces the current value.
                /// </summary>
                public void Deserialize(SerializedObject jsonObject)
                {
                    jsonObject.TrySetValue(JsonFields.SYNC_IS_ACTIVE_SLOT, out IsActiveSlot);
                    jsonObject.TrySetValue(JsonFields.SLOT_ID, out slotID);
                    jsonObject.TrySetObject(JsonFields.LOOK_SLOT_CLOTH_COLLECTION, out ClothOutfit);
                    jsonObject.TrySetObject(JsonFields.LOOK_SLOT_LOOK_COLLECTION, out LookOutfit);
                    jsonObject.TrySetObject("", out LookPresets);
                }
            }

            /// <summary>
            /// Change record for one collection, carrying both client and server ids, a status
            /// value and the outfits changed within it.
            /// </summary>
            public class CollectionChange : IJsonSerializable
            {
                private int slotID;
                private int clientCollectionID;
                private int serverCollectionID;
                private int collectionStatus;

                /// <summary>
                /// Filled through RegisterOutfit, which keeps at most one outfit per ClientID.
                /// </summary>
                private List<UserOutfit> changedOutfits = new List<UserOutfit>();

                public CollectionChange() { }

                public CollectionChange(int slotID, int clientCollectionID, int serverCollectionID, int collectionStatus)
                {
                    this.clientCollectionID = clientCollectionID;
                    this.serverCollectionID = serverCollectionID;
                    this.slotID = slotID;
                    this.collectionStatus = collectionStatus;
                }

                public int CollectionClientID
                {
                    get { return clientCollectionID; }
                }

                /// <summary>
                /// Exists is checked against ClientID, so the first outfit registered for a given
                /// id is kept. For example, registering two different outfits that both have
                /// ClientID 5 leaves only the first in the list.
                /// </summary>
                public void RegisterOutfit(UserOutfit outfit)
                {
                    if (!changedOutfits.Exists((UserOutfit a) => {

                        return a.ClientID == outfit.ClientID;
                    }))
                        changedOutfits.Add(outfit);
                }

                /// <summary>
                /// The scalars are written first, then the changed outfits as an array of objects.
                /// </summary>
                public void Serialize(IJsonSerializer serializer)
                {
                    serializer.WriteValue(JsonFields.SLOT_ID, slotID);
                    serializer.WriteValue(JsonFields.CLIENT_ID, clientCollectionID);
                    serializer.WriteValue(JsonFields.SERVER_ID, serverCollectionID);
                    serializer.WriteValue(JsonFields.COLLECTION_STATUS, collectionStatus);

                    // Every outfit has SerializeItemList turned off before the array is written
                    // and turned back on afterwards, matching the handling in LookSlotChange.
                    changedOutfits.ForEach((UserOutfit a) => { a.SerializeItemList = false; });
                    serializer.WriteObject(JsonFields.SYNC_CHANGED_OUTFITS, changedOutfits);
                    changedOutfits.ForEach((UserOutfit a) => { a.SerializeItemList = true; });
                }

                /// <summary>
                /// The outfit list is replaced by whatever TrySetArray assigns, so entries added
                /// through RegisterOutfit before this call do not survive it.
                /// </summary>
                public void Deserialize(SerializedObject jsonObject)
                {
                    jsonObject.TrySetValue(JsonFields.SLOT_ID, out slotID);
                    jsonObject.TrySetValue(JsonFields.CLIENT_ID, out clientCollectionID);
                    jsonObject.TrySetValue(JsonFields.SERVER_ID, out serverCollectionID);
                    jsonObject.TrySetValue(JsonFields.COLLECTION_STATUS, out collectionStatus);

                    jsonObject.TrySetArray(JsonFields.SYNC_CHANGED_OUTFITS, out changedOutfits);
                }
            }
        }

        /// <summary>
        /// Lists collections newly created on the client. SYNC_COLLECITONS is reused here, in
        /// Modifications and in Removals, each time inside a different section object.
        /// </summary>
        public class Registrations : IJsonSerializable
        {
            public List<Collection> Collections = new List<Collection>();

            public Registrations() { }

            public void Serialize(IJsonSerializer serializer)
            {
                serializer.WriteObject(JsonFields.SYNC_COLLECITONS, Collections);
            }

            public void Deserialize(SerializedObject jsonObject)
            {
                jsonObject.TrySetArray(JsonFields.SYNC_COLLECITONS, out Collections);
            }

            /// <summary>
            /// One new collection, keyed by client-side ids for the slot and the collection itself.
            /// </summary>
            public class Collection : IJsonSerializable
            {
                public int CollectionSlotClientID;
                public int CollectionClientID;
                public int CollectionSize;
                public int[] OutfitClientIds;

                public Collection() { }

                /// <summary>
                /// Arguments come collection id first and slot id second, the reverse of the field
                /// order, so callers must pass them in that order.
                /// </summary>
                public Collection(int collectionClientID, int collectionSlotClientID, int collectionSize, int[] outfitClientIds)
                {
                    CollectionClientID = collectionClientID;
                    CollectionSlotClientID = collectionSlotClientID;
                    CollectionSize = collectionSize;
                    OutfitClientIds = outfitClientIds;
                }

                /// <summary>
                /// CollectionSize is written as given and is not derived from OutfitClientIds. A
                /// size of 4 is sent even if the array holds two ids, or is null.
                /// </summary>
                public void Serialize(IJsonSerializer serializer)
                {
                    serializer.WriteValue(JsonFields.SLOT_ID, CollectionSlotClientID);
                    serializer.WriteValue(JsonFields.CLIENT_ID, CollectionClientID);
                    serializer.WriteValue(JsonFields.COLLECTION_SIZE, CollectionSize);
                    serializer.WriteValue(JsonFields.COLLECTION_OUTFITS, OutfitClientIds);
                }

                public void Deserialize(SerializedObject jsonObject)
                {
                    jsonObject.TrySetValue(JsonFields.SLOT_ID, out CollectionSlotClientID);
                    jsonObject.TrySetValue(JsonFields.CLIENT_ID, out CollectionClientID);
                    jsonObject.TrySetValue(JsonFields.COLLECTION_SIZE, out CollectionSize);
                    jsonObject.TrySetArray(JsonFields.COLLECTION_OUTFITS, out OutfitClientIds);
                }
            }
        }

        /// <summary>
        /// Ids of collections to delete, written as a plain int list.
        /// </summary>
        public class Removals : IJsonSerializable
        {
            public List<int> Collections = new List<int>();

            public Removals() { }


            /// <summary>
            /// Uses WriteValue because the elements are ints, unlike Registrations, which writes
            /// its list of objects with WriteObject.
            /// </summary>
            public void Serialize(IJsonSerializer serializer)
            {
                serializer.WriteValue(JsonFields.SYNC_COLLECITONS, this.Collections);
            }

            public void Deserialize(SerializedObject jsonObject)
            {
                jsonObject.TrySetArray(JsonFields.SYNC_COLLECITONS, out this.Collections);
            }
        }
    }

}
