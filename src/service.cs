/*
 * Defines the JSON payload shapes for a sync result and a restore request. UserSyncResultData
 * carries a last-sync timestamp plus four nested groups (purchases, registrations, removals and
 * modifications). Each group serializes itself under its own key through IJsonSerializable, so
 * Serialize and Deserialize recurse from the root down to per-entry records that pair a
 * BackendError with identifiers. Per-entry errors are written as integers and read back into the
 * enum. UserRestoreSendData is a flat set of twelve boolean flags, one per data category, and
 * RestoreAll turns every flag on.
 */
using Backend.Serialization;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Backend.Requests
{
/// <summary>
/// Root of the sync result. Every nested group is created by a field initializer, so a freshly
/// constructed instance serializes four group objects rather than nulls, and Deserialize has
/// existing objects to pass by ref.
/// </summary>
public class UserSyncResultData : Backend.Serialization.IJsonSerializable
{
	/// <summary>
	/// Has no initializer, so it stays DateTime.MinValue until Deserialize assigns a value read
	/// under LAST_SYNC.
	/// </summary>
	public DateTime LastSync;
	
	public PlayerPurchases      Purchases = new PlayerPurchases();
	public PlayerRegistrations  Registrations = new PlayerRegistrations();
	public PlayerRemovals       Removals = new PlayerRemovals();
	public PlayerModifications  Modifications = new PlayerModifications();

    public void Serialize(IJsonSerializer serializer)
    {
        // Writes the timestamp first, then each group as a nested object; each WriteObject call
        // hands control to that group's own Serialize, which in turn serializes its entries.
        serializer.WriteValue(JsonFields.LAST_SYNC, LastSync);

        serializer.WriteObject(JsonFields.SYNC_PURCHASES,      Purchases);
        serializer.WriteObject(JsonFields.SYNC_REGISTRATIONS,  Registrations);
        serializer.WriteObject(JsonFields.SYNC_REMOVALS,       Removals);
        serializer.WriteObject(JsonFields.SYNC_MODIFICATIONS,  Modifications);
    }

    public void Deserialize(SerializedObject jsonObject)
    {
        // Each field is passed by ref so the reader can replace it. If a key is absent and the
        // reader leaves the field untouched, the instance from the field initializer remains. The
        // trailing false is passed identically for all four groups.
        jsonObject.TrySetValue(JsonFields.LAST_SYNC, ref LastSync);

        jsonObject.TrySetObject(JsonFields.SYNC_PURCHASES,      ref Purchases, false);
        jsonObject.TrySetObject(JsonFields.SYNC_REGISTRATIONS,  ref Registrations, false);
        jsonObject.TrySetObject(JsonFields.SYNC_REMOVALS,       ref Removals, false);
        jsonObject.TrySetObject(JsonFields.SYNC_MODIFICATIONS,  ref Modifications, false);
    }

    //--------------
    //  Result
    //--------------
    public class PlayerPurchases : IJsonSerializable
    {
        /// <summary>
        /// Eight lists, one per purchasable kind. Each entry carries its own BackendError next to
        /// its identifiers, so one result can report a different outcome for every entry.
        /// </summary>
        public List<Item>               Items = new List<Item>();
        public List<LookSlot>           LookSlots = new List<LookSlot>();
        public List<CollectionSlot>     CollectionSlots = new List<CollectionSlot>();
        public List<Preset>             Presets = new List<Preset>();
        public List<Apartment>          Apartments = new List<Apartment>();
        public List<ApartmentBackground> ApartmentBackgrounds = new List<ApartmentBackground>();
        public List<Booster>            Boosters = new List<Booster>();
        public List<Package>            Packages = new List<Package>();

        /// <summary>
        /// Appends each list of the argument to the matching list here, keeping the existing
        /// entries first and the argument's entries after them. Nothing is deduplicated, so merging
        /// the same purchases twice doubles every entry, and the argument itself is left unchanged.
        /// A null argument throws NullReferenceException at the first access. A null list inside
        /// the argument makes AddRange throw ArgumentNullException, leaving the lists before it
        /// already extended.
        /// </summary>
        public void MergeFrom(PlayerPurchases purchases)
        {
            Items.AddRange(purchases.Items);
            LookSlots.AddRange(purchases.LookSlots);
            CollectionSlots.AddRange(purchases.CollectionSlots);
            Presets.AddRange(purchases.Presets);
            Apartments.AddRange(purchases.Apartments);
            ApartmentBackgrounds.AddRange(purchases.ApartmentBackgrounds);
            Boosters.AddRange(purchases.Boosters);
            Packages.AddRange(purchases.Packages);
        }

        /// <summary>
        /// Hands each list to WriteObject under its own key; every entry in the list then
        /// serializes itself through its own Serialize.
        /// </summary>
        public void Serialize(IJsonSerializer serializer)
        {
            serializer.WriteObject(JsonFields.SYNC_ITEMS,           Items);
            serializer.WriteObject(JsonFields.SYNC_LOOK_SLOTS,      LookSlots);
            serializer.WriteObject(JsonFields.SYNC_COLL_SLOTS,      CollectionSlots);
            serializer.WriteObject(JsonFields.SYNC_PRESETS,         Presets);
            serializer.WriteObject(JsonFields.SYNC_APARTMENTS,      Apartments);
            serializer.WriteObject(JsonFields.SYNC_APARTMENT_BACKGROUNDS, ApartmentBackgrounds);
            serializer.WriteObject(JsonFields.SYNC_BOOSTERS,        Boosters);
            serializer.WriteObject(JsonFields.SYNC_PACKAGES,        Packages);
        }

        /// <summary>
        /// Reads each list with TrySetArray by ref, so the reader can replace the initializer's
        /// empty list with the parsed one. The same false flag is passed for every list as at the
        /// root.
        /// </summary>
        public void Deserialize(SerializedObject jsonObject)
        {
            jsonObject.TrySetArray(JsonFields.SYNC_ITEMS,           ref Items, false);
            jsonObject.TrySetArray(JsonFields.SYNC_LOOK_SLOTS,      ref LookSlots, false);
            jsonObject.TrySetArray(JsonFields.SYNC_COLL_SLOTS,      ref CollectionSlots, false);
            jsonObject.TrySetArray(JsonFields.SYNC_PRESETS,         ref Presets, false);
            jsonObject.TrySetArray(JsonFields.SYNC_APARTMENTS,      ref Apartments, false);
            jsonObject.TrySetArray(JsonFields.SYNC_APARTMENT_BACKGROUNDS, ref ApartmentBackgrounds, false);
            jsonObject.TrySetArray(JsonFields.SYNC_BOOSTERS,        ref Boosters, false);
            jsonObject.TrySetArray(JsonFields.SYNC_PACKAGES,        ref Packages, false);
        }

        public class Item : IJsonSerializable
        {
            public BackendError Error;
            public int          ServerId;
            public int          ClientId;

            /// <summary>
            /// Leaves Error at the enum's zero value and both ids at 0 until Deserialize or direct
            /// assignment sets them.
            /// </summary>
            public Item()
            {
            }

            /// <summary>
            /// Parameter names differ from the fields: id goes to ServerId and internalId to
            /// ClientId. For example, new Item(err, 42, 7) yields ServerId 42 and ClientId 7.
            /// </summary>
            public Item(BackendError error, int id, int internalId)
            {
                ClientId = internalId;
                Error = error;
                ServerId = id;
            }

            public void Serialize(IJsonSerializer serializer)
            {
                // Error goes out as its integer value. Deserialize reads it back through
                // TrySetValue, with BackendError inferred from the ref argument, while the int
                // fields name their type explicitly; every entry class below follows the same
                // pattern.
                serializer.WriteValue(JsonFields.ERROR, (int)Error);
                serializer.WriteValue(JsonFields.SERVER_ID, ServerId);
                serializer.WriteValue(JsonFields.CLIENT_ID, ClientId);
            }

            public void Deserialize(SerializedObject jsonObject)
            {
                jsonObject.TrySetValue    (JsonFields.ERROR, ref Error);
                jsonObject.TrySetValue<int>    (JsonFields.SERVER_ID, ref ServerId);
                jsonObject.TrySetValue<int>    (JsonFields.CLIENT_ID, ref ClientId);
            }
        }

        /// <summary>
        /// One look slot entry, identified by SlotId under SLOT_ID; CollectionSlot below has the
        /// identical layout and keys.
        /// </summary>
        public class LookSlot : IJsonSerializable
        {
            public BackendError Error;
            public int          SlotId;

            public LookSlot()
            {
            }

            public LookSlot(BackendError error, int slotID)
            {
                Error = error;
                SlotId = slotID;
            }

            public void Serialize(IJsonSerializer serializer)
            {
                serializer.WriteValue(JsonFields.ERROR, (int)Error);
                serializer.WriteValue(JsonFields.SLOT_ID, SlotId);
            }

            public void Deserialize(SerializedObject jsonObject)
            {
                jsonObject.TrySetValue    (JsonFields.ERROR, ref Error);
                jsonObject.TrySetValue<int>    (JsonFields.SLOT_ID, ref SlotId);
            }
        }

        public class CollectionSlot : IJsonSerializable
        {
            public BackendError Error;
            public int          SlotId;

            public CollectionSlot()
            {
            }

            public CollectionSlot(BackendError error, int slotID)
            {
                Error = error;
                SlotId = slotID;
            }

            public void Serialize(IJsonSerializer serializer)
            {
                serializer.WriteValue(JsonFields.ERROR, (int)Error);
                serializer.WriteValue(JsonFields.SLOT_ID, SlotId);
            }

            public void Deserialize(SerializedObject jsonObject)
            {
                jsonObject.TrySetValue    (JsonFields.ERROR, ref Error);
                jsonObject.TrySetValue<int>    (JsonFields.SLOT_ID, ref SlotId);
            }
        }

        /// <summary>
        /// The preset id travels under LOOK_PRESET_ID rather than a generic id key, so JSON for
        /// this entry must use that field name.
        /// </summary>
        public class Preset : IJsonSerializable
        {
            public BackendError Error;
            public int          PresetID;

            public Preset()
            {
            }

            public Preset(BackendError error, int presetID)
            {
                Error = error;
                PresetID = presetID;
            }

            public void Serialize(IJsonSerializer serializer)
            {
                serializer.WriteValue(JsonFields.ERROR, (int)Error);
                serializer.WriteValue(JsonFields.LOOK_PRESET_ID, PresetID);
            }

            public void Deserialize(SerializedObject jsonObject)
            {
                jsonObject.TrySetValue    (JsonFields.ERROR, ref Error);
                jsonObject.TrySetValue<int>    (JsonFields.LOOK_PRESET_ID, ref PresetID);
            }
        }

        /// <summary>
        /// Identified by tier and city together; CityId is written and read under CURRENT_CITY_ID.
        /// </summary>
        public class Apartment : IJsonSerializable
        {
            public BackendError Error;
            public int          ApartmentTier;
            public int          CityId;

            public Apartment()
            {
            }

            public Apartment(BackendError error, int apartmentTier, int cityId)
            {
                Error = error;
                ApartmentTier = apartmentTier;
                CityId = cityId;
            }

            public void Serialize(IJsonSerializer serializer)
            {
                serializer.WriteValue(JsonFields.ERROR, (int)Error);
                serializer.WriteValue(JsonFields.APARTMENT_TIER, ApartmentTier);
                serializer.WriteValue(JsonFields.CURRENT_CITY_ID, CityId);
            }

            public void Deserialize(SerializedObject jsonObject)
            {
                jsonObject.TrySetValue    (JsonFields.ERROR, ref Error);
                jsonObject.TrySetValue<int>    (JsonFields.APARTMENT_TIER, ref ApartmentTier);
                jsonObject.TrySetValue<int>    (JsonFields.CURRENT_CITY_ID, ref CityId);
            }
        }

        /// <summary>
        /// The single id is written and read under SYNC_APARTMENT_BACKGROUND_ID.
        /// </summary>
        public class ApartmentBackground : IJsonSerializable
        {
            public BackendError Error;
            public int          Id;

            public ApartmentBackground()
            {
            }

            public ApartmentBackground(BackendError error, int id)
            {
                Error = error;
                Id = id;
            }

            public void Serialize(IJsonSerializer serializer)
            {
                serializer.WriteValue(JsonFields.ERROR, (int)Error);
                serializer.WriteValue(JsonFields.SYNC_APARTMENT_BACKGROUND_ID, Id);
            }

            public void Deserialize(SerializedObject jsonObject)
            {
                jsonObject.TrySetValue    (JsonFields.ERROR, ref Error);
                jsonObject.TrySetValue<int>    (JsonFields.SYNC_APARTMENT_BACKGROUND_ID, ref Id);
            }
        }

        /// <summary>
        /// BoosterType is a plain int here, written and read as an int rather than as an enum.
        /// </summary>
        public class Booster : IJsonSerializable
        {
            public BackendError Error;
            public int          BoosterType;

            public Booster()
            {
            }

            public Booster(BackendError error, int boosterType)
            {
                Error = error;
                BoosterType = boosterType;
            }

            public void Serialize(IJsonSerializer serializer)
            {
                serializer.WriteValue(JsonFields.ERROR, (int)Error);
                serializer.WriteValue(JsonFields.BOOSTER_TYPE, BoosterType);
            }

            public void Deserialize(SerializedObject jsonObject)
            {
                jsonObject.TrySetValue    (JsonFields.ERROR, ref Error);
                jsonObject.TrySetValue<int>    (JsonFields.BOOSTER_TYPE, ref BoosterType);
            }
        }

        /// <summary>
        /// PackageID is written and read under SYNC_PACKAGE_ID.
        /// </summary>
        public class Package : IJsonSerializable
        {
            public BackendError Error;
            public int          PackageID;

            public Package()
            {
            }

            public Package(BackendError error, int packageID)
            {
                Error = error;
                PackageID = packageID;
            }

            public void Serialize(IJsonSerializer serializer)
            {
                serializer.WriteValue(JsonFields.ERROR, (int)Error);
                serializer.WriteValue(JsonFields.SYNC_PACKAGE_ID, PackageID);
            }

            public void Deserialize(SerializedObject jsonObject)
            {
                jsonObject.TrySetValue    (JsonFields.ERROR, ref Error);
                jsonObject.TrySetValue<int>    (JsonFields.SYNC_PACKAGE_ID, ref PackageID);
            }
        }
    }

    /// <summary>
    /// Holds an array rather than a list and has no merge method. The constructor starts it empty,
    /// so a fresh instance never hands WriteObject a null array.
    /// </summary>
    public class PlayerRegistrations : IJsonSerializable
    {
        public Collection[] Collections;

        public PlayerRegistrations()
        {
            Collections = new Collection[0];
        }

        public void Serialize(IJsonSerializer serializer)
        {
            serializer.WriteObject(JsonFields.SYNC_COLLECITONS, Collections);
        }

        public void Deserialize(SerializedObject jsonObject)
        {
            // TrySetArray may replace the array by ref. The key SYNC_COLLECITONS also appears in
            // PlayerRemovals and PlayerModifications, but each sits inside its own group object,
            // so the keys do not collide.
            jsonObject.TrySetArray(JsonFields.SYNC_COLLECITONS, ref Collections, false);
        }

        /// <summary>
        /// A registered collection: its slot, its server and client ids, and the outfits it
        /// contains, each outfit with its own pair of ids.
        /// </summary>
        public class Collection : IJsonSerializable
        {
            public BackendError Error;
            public int          SlotId;
            public int          ServerId;
            public int          ClientId;
            public Outfit[]     Outfits;

            /// <summary>
            /// Leaves Outfits null until Deserialize or assignment fills it, so code reading
            /// Outfits on such an instance has to handle null.
            /// </summary>
            public Collection()
            {
            }

            /// <summary>
            /// Does not set Error, so it stays at BackendError's zero value. Argument order is
            /// server id, client id, slot id, then outfits.
            /// </summary>
            public Collection(int serverId, int clientId, int slotId, Outfit[] outfits)
            {
                ServerId = serverId;
                ClientId = clientId;
                SlotId = slotId;
                Outfits = outfits;
            }

            public void Serialize(IJsonSerializer serializer)
            {
                // Writes the scalar fields first and the outfit array last under
                // COLLECTION_OUTFITS; Deserialize reads the same five keys.
                serializer.WriteValue(JsonFields.ERROR,      (int)Error);
                serializer.WriteValue(JsonFields.SLOT_ID,    SlotId);
                serializer.WriteValue(JsonFields.CLIENT_ID,  ClientId);
                serializer.WriteValue(JsonFields.SERVER_ID,  ServerId);
                serializer.WriteObject(JsonFields.COLLECTION_OUTFITS, Outfits);
            }

            public void Deserialize(SerializedObject jsonObject)
            {
                jsonObject.TrySetValue    (JsonFields.ERROR,     ref Error);
                jsonObject.TrySetValue<int>    (JsonFields.SLOT_ID,   ref SlotId);
                jsonObject.TrySetValue<int>    (JsonFields.CLIENT_ID, ref ClientId);
                jsonObject.TrySetValue<int>    (JsonFields.SERVER_ID, ref ServerId);
                jsonObject.TrySetArray    (JsonFields.COLLECTION_OUTFITS, ref Outfits, false);
            }

            /// <summary>
            /// Has no Error field, so a failure can be reported only on the enclosing Collection,
            /// not per outfit.
            /// </summary>
            public class Outfit : IJsonSerializable
            {
                public int ClientId;
                public int ServerId;

                public Outfit()
                {
                }

                /// <summary>
                /// Takes the client id first, whereas the Collection constructor takes the server
                /// id first; mixing them up swaps the two ids silently.
                /// </summary>
                public Outfit(int clientId, int serverId)
                {
                    ClientId = clientId;
                    ServerId = serverId;
                }

                public void Serialize(IJsonSerializer serializer)
                {
                    serializer.WriteValue(JsonFields.CLIENT_ID, ClientId);
                    serializer.WriteValue(JsonFields.SERVER_ID, ServerId);
                }

                public void Deserialize(SerializedObject jsonObject)
                {
                    jsonObject.TrySetValue<int>(JsonFields.CLIENT_ID, ref ClientId);
                    jsonObject.TrySetValue<int>(JsonFields.SERVER_ID, ref ServerId);
                }
            }
        }
    }

    /// <summary>
    /// Unlike the other groups, this holds one BackendError per category instead of a list of
    /// entries, so a single status stands for all modifications of that kind.
    /// </summary>
    public class PlayerModifications : IJsonSerializable
    {
        public BackendError LookSlots;
        public BackendError Collections;
        public BackendError ApartmentBackground;

        public PlayerModifications()
        {
        }

        public void Serialize(IJsonSerializer serializer)
        {
            // Each status is written as its integer value and read back into the enum, matching
            // the per-entry Error handling. Write order differs from declaration order, but each
            // value has its own key.
            serializer.WriteValue(JsonFields.SYNC_COLLECITONS, (int)Collections);
            serializer.WriteValue(JsonFields.SYNC_LOOK_SLOTS, (int)LookSlots);
            serializer.WriteValue(JsonFields.SYNC_APARTMENT_BACKGROUND, (int)ApartmentBackground);
        }

        public void Deserialize(SerializedObject jsonObject)
        {
            jsonObject.TrySetValue(JsonFields.SYNC_COLLECITONS, ref Collections);
            jsonObject.TrySetValue(JsonFields.SYNC_LOOK_SLOTS, ref LookSlots);
            jsonObject.TrySetValue(JsonFields.SYNC_APARTMENT_BACKGROUND, ref ApartmentBackground);
        }
    }

    /// <summary>
    /// Reports removed collections by server id and error only, with no client id or slot. Like
    /// PlayerRegistrations, it starts with an empty array.
    /// </summary>
    public class PlayerRemovals : IJsonSerializable
    {
        public Collection[] Collections;

        public PlayerRemovals()
        {
            Collections = new Collection[0];
        }

        public void Serialize(IJsonSerializer serializer)
        {
            serializer.WriteObject(JsonFields.SYNC_COLLECITONS, Collections);
        }

        public void Deserialize(SerializedObject jsonObject)
        {
            jsonObject.TrySetArray(JsonFields.SYNC_COLLECITONS, ref Collections, false);
        }

        public class Collection : IJsonSerializable
        {
            public int          ServerID;
            public BackendError Error;

            public Collection()
            {
            }

            /// <summary>
            /// Takes the server id before the error, the reverse of the purchase entries'
            /// constructors, which take the error first.
            /// </summary>
            public Collection(int serverID, BackendError error)
            {
                ServerID = serverID;
                Error = error;
            }

            public void Serialize(IJsonSerializer serializer)
            {
                serializer.WriteValue(JsonFields.ERROR, (int)Error);
                serializer.WriteValue(JsonFields.SERVER_ID, ServerID);
            }

            public void Deserialize(SerializedObject jsonObject)
            {
                jsonObject.TrySetValue    (JsonFields.ERROR, ref Error);
                jsonObject.TrySetValue<int>    (JsonFields.SERVER_ID, ref ServerID);
            }
        }
    }
}


/// <summary>
/// Request body listing which data categories to restore. Each flag is serialized as a boolean
/// under its own RESTORE_ key.
/// </summary>
public class UserRestoreSendData : Backend.Serialization.IJsonSerializable
{
    public bool UserData;
    public bool Collections;
    public bool LaunchedCollections;
    public bool LookSlots;
    public bool Wardrobe;
    public bool EnergyPool;
    public bool Story;
    public bool Enlistments;
    public bool Showcases;
    public bool UnlockedCities;
    public bool Boosters;
    public bool ApartmentBackgrounds;

    /// <summary>
    /// All twelve flags start false, so an instance built this way requests nothing until fields
    /// are set.
    /// </summary>
    public UserRestoreSendData()
    {
    }

    /// <summary>
    /// Twelve positional bools in field declaration order. Transposing two arguments silently swaps
    /// categories, because the compiler cannot tell them apart.
    /// </summary>
    public UserRestoreSendData(bool userData, bool collections, bool launchedCollections, bool lookSlots, bool wardrobe, bool energyPool, bool story, bool enlistments, bool showcases, bool unlockedCities, bool boosters, bool apartmentBackgrounds)
    {
        UserData = userData;
        Collections = collections;
        LaunchedCollections = launchedCollections;
        LookSlots = lookSlots;
        Wardrobe = wardrobe;
        EnergyPool = energyPool;
        Story = story;
        Enlistments = enlistments;
        Showcases = showcases;
        UnlockedCities = unlockedCities;
        Boosters = boosters;
        ApartmentBackgrounds = apartmentBackgrounds;
    }

    /// <summary>
    /// Sets all twelve flags true. A new field that is not also added to the constructor would stay
    /// false here.
    /// </summary>
    public static UserRestoreSendData RestoreAll()
    {
        return new UserRestoreSendData(true, true, true, true, true, true, true, true, true, true, true, true);
    }

    public void Serialize(IJsonSerializer serializer)
    {
        // Every flag is written, false ones included, so the output carries an explicit value for
        // each category.
        serializer.WriteValue(JsonFields.RESTORE_USER_DATA, UserData);
        serializer.WriteValue(JsonFields.RESTORE_COLLECTIONS, Collections);
        serializer.WriteValue(JsonFields.RESTORE_LAUNCHED_COLLECTIONS, LaunchedCollections);
        serializer.WriteValue(JsonFields.RESTORE_LOOKSLOTS, LookSlots);
        serializer.WriteValue(JsonFields.RESTORE_WARDROBE, Wardrobe);
        serializer.WriteValue(JsonFields.RESTORE_ENERGY_POOL, EnergyPool);
        serializer.WriteValue(JsonFields.RESTORE_STORY, Story);
        serializer.WriteValue(JsonFields.RESTORE_ENLISTMENTS, Enlistments);
        serializer.WriteValue(JsonFields.RESTORE_SHOWCASES, Showcases);
        serializer.WriteValue(JsonFields.RESTORE_UNLOCKED_CITIES, UnlockedCities);
        serializer.WriteValue(JsonFields.RESTORE_BOOSTERS, Boosters);
        serializer.WriteValue(JsonFields.RESTORE_APARTMENT_BACKGROUNDS, ApartmentBackgrounds);
    }

    public void Deserialize(SerializedObject jsonObject)
    {
        // Reads exactly the keys Serialize writes, so a serialize-then-deserialize round trip
        // preserves all twelve flags.
        jsonObject.TrySetValue(JsonFields.RESTORE_USER_DATA,            ref UserData);
        jsonObject.TrySetValue(JsonFields.RESTORE_COLLECTIONS,          ref Collections);
        jsonObject.TrySetValue(JsonFields.RESTORE_LAUNCHED_COLLECTIONS, ref LaunchedCollections);
        jsonObject.TrySetValue(JsonFields.RESTORE_LOOKSLOTS,            ref LookSlots);
        jsonObject.TrySetValue(JsonFields.RESTORE_WARDROBE,             ref Wardrobe);
        jsonObject.TrySetValue(JsonFields.RESTORE_ENERGY_POOL,          ref EnergyPool);
        jsonObject.TrySetValue(JsonFields.RESTORE_STORY,                ref Story);
        jsonObject.TrySetValue(JsonFields.RESTORE_ENLISTMENTS,          ref Enlistments);
        jsonObject.TrySetValue(JsonFields.RESTORE_SHOWCASES,            ref Showcases);
        jsonObject.TrySetValue(JsonFields.RESTORE_UNLOCKED_CITIES,      ref UnlockedCities);
        jsonObject.TrySetValue(JsonFields.RESTORE_BOOSTERS,             ref Boosters);
        jsonObject.TrySetValue(JsonFields.RESTORE_APARTMENT_BACKGROUNDS, ref ApartmentBackgrounds);
    }
}
}
