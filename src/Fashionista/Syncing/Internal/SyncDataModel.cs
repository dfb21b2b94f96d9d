/*
 * Keeps the sync data a client builds up and later sends. SerializedPurchases holds bought items,
 * look slots and collection slots, and rejects duplicates with a logged error. SyncRequest bundles
 * four things under a request ID: a list of SyncChange values, a RegistrationData of collection
 * creations and removals, and a PurchaseData whose lists are sorted by purchase type. Every class
 * implements IJsonSerializable, writing each list under a JsonFields key and reading the same keys
 * back through TrySet calls. Send passes UserSyncSendData to RequestBuilder.UserSync and marks the
 * request as syncing. When the completion callback fires, the flag is cleared and the caller's
 * callback gets the request ID and the result.
 */
namespace Fashionista.Syncing.Internal
{
	using System.Collections.Generic;
	using System.Linq;
	using Backend.Requests;
	using Backend.Serialization;
	using UnityEngine;
	using System;

    /// <summary>
    /// Three lists of purchases. Each Add method turns away a repeat entry, logging an error and
    /// returning false instead of adding a second copy.
    /// </summary>
    public class SerializedPurchases : IJsonSerializable
    {
        public class PurchasedItem : IJsonSerializable
        {
            /// <summary>
            /// Leaves both IDs at zero until Deserialize or direct field writes set them.
            /// </summary>
            public PurchasedItem()
            { 
            }

            public PurchasedItem(int itemID, int wardrobeID)
            {
                ItemID = itemID;
                WardrobeID = wardrobeID;
            }

            public int ItemID;
            public int WardrobeID;


            public void Serialize(IJsonSerializer serializer)
            {
                serializer.WriteValue(JsonFields.ITEM_ID, ItemID);
                serializer.WriteValue(JsonFields.WARDROBE_ITEM_ID, WardrobeID);
            }


            /// <summary>
            /// Reads the same two keys that Serialize writes, so the two methods must stay in step
            /// when a field is added.
            /// </summary>
            public void Deserialize(SerializedObject jsonObject)
            {
                jsonObject.TrySetValue(JsonFields.ITEM_ID, ref ItemID);
                jsonObject.TrySetValue(JsonFields.WARDROBE_ITEM_ID, ref WardrobeID);
            }
        }

        List<int> lookSlots = new List<int>();
        List<int> collectionSlots = new List<int>();
        List<PurchasedItem> items = new List<PurchasedItem>();


        public SerializedPurchases()
        {
        }

        /// <summary>
        /// One entry in any of the three lists is enough to report a change, so a freshly
        /// constructed instance reports false.
        /// </summary>
        public bool HasChanges()
        {
            return lookSlots.Count > 0 || collectionSlots.Count > 0 || items.Count > 0;
        }

        /// <summary>
        /// Uniqueness is keyed on wardrobeID alone. For example, AddItem(5, 12) followed by
        /// AddItem(7, 12) logs an error and returns false for the second call, even though the item
        /// IDs differ.
        /// </summary>
        public bool AddItem(int itemID, int wardrobeID)
        {
            bool found = items.Exists(a => a.WardrobeID == wardrobeID);
            
            if (found)
            {
                Debug.LogErrorFormat("[SyncManager:PurchaseItem]: Tried to add an already existing item, ID: {0} WardrobeID: {1}", itemID, wardrobeID);
                return false;
            }

            items.Add(new PurchasedItem(itemID, wardrobeID));
            
            return true;
        }

        /// <summary>
        /// Duplicates are checked by plain integer value, so adding slot 3 twice keeps one entry
        /// and returns false the second time.
        /// </summary>
        public bool AddLookSlot(int lookSlotID)
        {
            if (lookSlots.Contains(lookSlotID))
            {
                Debug.LogErrorFormat("[SyncManager:PurchaseLookSlot]: Tried to add an already existing lookSlot, ID: {0}", lookSlotID);
                return false;
            }

            lookSlots.Add(lookSlotID);
            return true;
        }

        /// <summary>
        /// Works like AddLookSlot but uses the collection slot list.
        /// </summary>
        public bool AddCollectionSlot(int collectionSlotID)
        {
            if (collectionSlots.Contains(collectionSlotID))
            {
                Debug.LogErrorFormat("[SyncManager:PurchaseItem]: Tried to add an already existing collectionSlot, ID: {0}", collectionSlotID);
                return false;
            }

            collectionSlots.Add(collectionSlotID);
            return true;
        }


        /// <summary>
        /// Items go out through WriteObject as serializable objects, while the two slot lists go
        /// out as plain integer values. SyncRequest.PurchaseData reuses the same SYNC_ITEMS,
        /// SYNC_LOOK_SLOTS and SYNC_COLL_SLOTS keys.
        /// </summary>
        public void Serialize(Backend.Serialization.IJsonSerializer serializer)
        {
            serializer.WriteObject(JsonFields.SYNC_ITEMS, items);
            serializer.WriteValue(JsonFields.SYNC_LOOK_SLOTS, lookSlots);
            serializer.WriteValue(JsonFields.SYNC_COLL_SLOTS, collectionSlots);
        }

        /// <summary>
        /// TrySetArray takes each list by ref, so after this call the fields may point to new list
        /// instances rather than the ones made at construction.
        /// </summary>
        public void Deserialize(SerializedObject jsonObject)
        {
            jsonObject.TrySetArray(JsonFields.SYNC_ITEMS, ref items);
            jsonObject.TrySetArray(JsonFields.SYNC_LOOK_SLOTS, ref lookSlots);
            jsonObject.TrySetArray(JsonFields.SYNC_COLL_SLOTS, ref collectionSlots);
        }

    }

    /// <summary>
    /// One batch of client state to send: data changes, collection registrations and purchases,
    /// tagged with requestID. It also tracks whether a send is in flight.
    /// </summary>
    public class SyncRequest : IJsonSerializable
    {
        /// <summary>
        /// Holds purchases in one list per SyncPurchaseType. AddPurchase picks the list and drops
        /// repeats; Serialize and Deserialize map each list to its own JSON key.
        /// </summary>
        public class PurchaseData : IJsonSerializable
        {
            List<SyncPurchase> items = new List<SyncPurchase>();

            List<SyncPurchase> boosters = new List<SyncPurchase>();
            List<SyncPurchase> collectionSlots = new List<SyncPurchase>();
            List<SyncPurchase> lookSlots = new List<SyncPurchase>();
            /// <summary>
            /// Unlike the other lists, this field is public, so code outside can change it without
            /// going through AddPurchase.
            /// </summary>
            public List<SyncPurchase> packages = new List<SyncPurchase>();
            List<SyncPurchase> presets = new List<SyncPurchase>();

            List<SyncApartmentPurchase> apartments = new List<SyncApartmentPurchase>();
            List<SyncPurchase> apartmentBackgrounds = new List<SyncPurchase>();

            public PurchaseData()
            {
            
            }

            /// <summary>
            /// Each getter wraps the live list in a new ReadOnlyCollection on every call. The
            /// wrapper shows later additions, but it can't be used to change the list.
            /// </summary>
            public System.Collections.ObjectModel.ReadOnlyCollection<SyncPurchase> Items { get { return new System.Collections.ObjectModel.ReadOnlyCollection<SyncPurchase>(this.items); } }
            public System.Collections.ObjectModel.ReadOnlyCollection<SyncPurchase> Boosters { get { return new System.Collections.ObjectModel.ReadOnlyCollection<SyncPurchase>(this.boosters); } }
            public System.Collections.ObjectModel.ReadOnlyCollection<SyncPurchase> CollectionSlots { get { return new System.Collections.ObjectModel.ReadOnlyCollection<SyncPurchase>(this.collectionSlots); } }
            public System.Collections.ObjectModel.ReadOnlyCollection<SyncPurchase> LookSlots { get { return new System.Collections.ObjectModel.ReadOnlyCollection<SyncPurchase>(this.lookSlots); } }
            public System.Collections.ObjectModel.ReadOnlyCollection<SyncPurchase> Presets { get { return new System.Collections.ObjectModel.ReadOnlyCollection<SyncPurchase>(this.presets); } }
            public System.Collections.ObjectModel.ReadOnlyCollection<SyncApartmentPurchase> Apartments { get { return new System.Collections.ObjectModel.ReadOnlyCollection<SyncApartmentPurchase>(this.apartments); } }
            public System.Collections.ObjectModel.ReadOnlyCollection<SyncPurchase> Packages { get { return new System.Collections.ObjectModel.ReadOnlyCollection<SyncPurchase>(this.packages); } }
            public System.Collections.ObjectModel.ReadOnlyCollection<SyncPurchase> ApartmentBackgrounds { get { return new System.Collections.ObjectModel.ReadOnlyCollection<SyncPurchase>(this.apartmentBackgrounds); } }

            /// <summary>
            /// True as soon as any one of the eight lists has an entry.
            /// </summary>
            public bool HasPurchases
            {
                get
                {
                    return this.items.Count > 0 ||
                           this.boosters.Count > 0 ||
                           this.collectionSlots.Count > 0 ||
                           this.lookSlots.Count > 0 ||
                           this.apartments.Count > 0 ||
                           this.presets.Count > 0 ||
                           this.packages.Count > 0 ||
                           this.apartmentBackgrounds.Count > 0;
                }
            }

            public void ClearItems()
            {
                this.items.Clear();
            }

            public void ClearPresets()
            {
                this.boosters.Clear();
            }

            /// <summary>
            /// Sorts a purchase into its list by Type, casting with as to the concrete class. Most
            /// types skip a purchase whose ObjectID is already in the list. Apartments instead
            /// match on both CityID and Tier. Packages are added with no check, and an unknown type
            /// is logged and dropped.
            /// </summary>
            public void AddPurchase(SyncPurchaseBase purchase)
			{
				switch (purchase.Type)
				{
					case SyncPurchaseType.LookSlot:
						// For example, two LookSlot purchases with ObjectID 3 leave just the first
						// one in lookSlots, and the second is dropped without a message.
						var lookSlotPurchase = purchase as SyncPurchase;
						if (!lookSlots.Exists(a => a.ObjectID == lookSlotPurchase.ObjectID))
						{
							lookSlots.Add(lookSlotPurchase);
						}

						break;
					case SyncPurchaseType.CollectionSlot:
						var collectionslotPurchase = purchase as SyncPurchase;
						if (!collectionSlots.Exists(a => a.ObjectID == collectionslotPurchase.ObjectID))
						{
							collectionSlots.Add(collectionslotPurchase);
						}
						break;
					case SyncPurchaseType.Item:
						var itemPurchase = purchase as SyncPurchase;
						if (!items.Exists(a => a.ObjectID == itemPurchase.ObjectID))
						{
							items.Add(itemPurchase);
						}
						break;
					case SyncPurchaseType.LookPreset:
						var presetPurchase = purchase as SyncPurchase;
						if (!presets.Exists(a => a.ObjectID == presetPurchase.ObjectID))
						{
							presets.Add(presetPurchase);
						}
						break;
					case SyncPurchaseType.Apartment:
						var apartmentPurchase = purchase as SyncApartmentPurchase;
						// Two apartment purchases count as the same only when both CityID and Tier
						// match. The same city at another tier is added as a separate entry.
						if (!apartments.Exists(a => a.CityID == apartmentPurchase.CityID && a.Tier == apartmentPurchase.Tier))
						{
							apartments.Add(apartmentPurchase);
						}
                        break;
                    case SyncPurchaseType.ApartmentBackground:
                        var apartmentBackgroundPurchase = purchase as SyncPurchase;
                        if (!apartmentBackgrounds.Exists(a => a.ObjectID == apartmentBackgroundPurchase.ObjectID))
                        {
                            apartmentBackgrounds.Add(apartmentBackgroundPurchase);
                        }
                        break;
                    case SyncPurchaseType.Booster:
						var boosterPurchase = purchase as SyncPurchase;
						if(!boosters.Exists(a => boosterPurchase.ObjectID == a.ObjectID))
						{
                            boosters.Add(boosterPurchase);
                        }
					break;
					// No duplicate check is made here, so buying package 8 twice puts two entries
					// in the list.
					case SyncPurchaseType.Package:
						var packagePurchase = purchase as SyncPurchase;
						packages.Add(packagePurchase);
						break;
					// Types with no case above, such as any added to SyncPurchaseType later, get
					// only a log line and are not stored.
					default:
						Debug.LogErrorFormat("[SyncPurchaseContainer:AddPurchase]: Tried to add an unknown purchase: {0}", purchase.Type);
						break;
				}
			}

            /// <summary>
            /// Writes all eight lists, each under its own key. Deserialize reads back the same
            /// keys, so a new category needs a line in both places.
            /// </summary>
            public void Serialize(IJsonSerializer serializer)
            {
                serializer.WriteObject(JsonFields.SYNC_ITEMS, items);
                serializer.WriteObject(JsonFields.SYNC_APARTMENTS, apartments);
                serializer.WriteObject(JsonFields.SYNC_APARTMENT_BACKGROUNDS, apartmentBackgrounds);
                serializer.WriteObject(JsonFields.SYNC_BOOSTERS, boosters);
                serializer.WriteObject(JsonFields.SYNC_COLL_SLOTS, collectionSlots);
                serializer.WriteObject(JsonFields.SYNC_LOOK_SLOTS, lookSlots);
                serializer.WriteObject(JsonFields.SYNC_PRESETS, presets);
                serializer.WriteObject(JsonFields.SYNC_PACKAGES, packages);
            }

            /// <summary>
            /// Each list is passed by ref and may be replaced by a newly read list.
            /// </summary>
            public void Deserialize(SerializedObject jsonObject)
            {
                jsonObject.TrySetArray(JsonFields.SYNC_ITEMS, ref items);
                jsonObject.TrySetArray(JsonFields.SYNC_APARTMENTS, ref apartments);
                jsonObject.TrySetArray(JsonFields.SYNC_APARTMENT_BACKGROUNDS, ref apartmentBackgrounds);
                jsonObject.TrySetArray(JsonFields.SYNC_BOOSTERS, ref boosters);
                jsonObject.TrySetArray(JsonFields.SYNC_COLL_SLOTS, ref collectionSlots);
                jsonObject.TrySetArray(JsonFields.SYNC_LOOK_SLOTS, ref lookSlots);
                jsonObject.TrySetArray(JsonFields.SYNC_PRESETS, ref presets);
                jsonObject.TrySetArray(JsonFields.SYNC_PACKAGES, ref packages);
            }
        }

        /// <summary>
        /// Pending collection registrations: collections created on the client and collections to
        /// be removed.
        /// </summary>
        public class RegistrationData : IJsonSerializable
        {
            List<SyncCollectionRemoval> removedCollections = new List<SyncCollectionRemoval>();
            List<SyncCollectionRegistration> createdCollections = new List<SyncCollectionRegistration>();

            public RegistrationData()
            {

            }
            
            /// <summary>
            /// Each call returns a new read-only wrapper over the live list.
            /// </summary>
            public System.Collections.ObjectModel.ReadOnlyCollection<SyncCollectionRegistration> CreatedCollections { get { return new System.Collections.ObjectModel.ReadOnlyCollection<SyncCollectionRegistration>(this.createdCollections); } }
            
            public System.Collections.ObjectModel.ReadOnlyCollection<SyncCollectionRemoval> RemovedCollections { get { return new System.Collections.ObjectModel.ReadOnlyCollection<SyncCollectionRemoval>(this.removedCollections); } }

            /// <summary>
            /// Builds a new instance with obj1's entries followed by obj2's and changes neither
            /// input. Unlike AddRegistration, it does no duplicate check: if obj1 creates {A} and
            /// obj2 creates {A, B}, the result holds A, A, B. A null argument throws when its lists
            /// are read.
            /// </summary>
            public static SyncRequest.RegistrationData Merge(SyncRequest.RegistrationData obj1, SyncRequest.RegistrationData obj2)
            {
                SyncRequest.RegistrationData data = new SyncRequest.RegistrationData();
                data.createdCollections.AddRange(obj1.createdCollections.Concat(obj2.createdCollections));
                data.removedCollections.AddRange(obj1.removedCollections.Concat(obj2.removedCollections));
                return data;
            }

            public void Serialize(IJsonSerializer serializer)
            {
                serializer.WriteObject(JsonFields.SYNC_CREATED_COLLECTIONS, createdCollections);
                serializer.WriteObject(JsonFields.SYNC_REMOVED_COLLECTIONS, removedCollections);
            }


            public void Deserialize(SerializedObject jsonObject)
            {
                jsonObject.TrySetArray(JsonFields.SYNC_CREATED_COLLECTIONS, ref createdCollections);
                jsonObject.TrySetArray(JsonFields.SYNC_REMOVED_COLLECTIONS, ref removedCollections);
            }


            /// <summary>
            /// Within each registration type, an entry whose ObjectID is already present is
            /// skipped. Other SyncRegistrationType values match no case and are ignored without a
            /// log line.
            /// </summary>
            public void AddRegistration(SyncRegistrationBase registration)
            {
                switch (registration.Type)
                {
                    case SyncRegistrationType.CreateCollection:
                        if (!createdCollections.Exists(a => a.ObjectID == registration.ObjectID))
                        {
                            createdCollections.Add(registration as SyncCollectionRegistration);
                        }
                        break;
                    case SyncRegistrationType.RemoveCollection:
                        if (!removedCollections.Exists(a => a.ObjectID == registration.ObjectID))
                        {
                            removedCollections.Add(registration as SyncCollectionRemoval);
                        }
                        break;
                }
            }

            /// <summary>
            /// Removes every entry in the chosen list whose ObjectID equals objectID. It does
            /// nothing when none match or when the type has no case.
            /// </summary>
            public void RemoveRegistration(SyncRegistrationType registrationType, int objectID)
            {
                switch (registrationType)
                {
                    case SyncRegistrationType.CreateCollection:
                        createdCollections.RemoveAll(a => a.ObjectID == objectID);

                        break;
                    case SyncRegistrationType.RemoveCollection:
                        removedCollections.RemoveAll(a => a.ObjectID == objectID);
                        break;
                }
            }
        }


        /// <summary>
        /// Set by Send and called from onSyncCompleteCallback once the backend call finishes.
        /// </summary>
        System.Action<int, RequestResult> onCompleteCallback;

        int requestID;
        List<SyncChange> changes = new List<SyncChange>();
        RegistrationData registrations = new RegistrationData();
        PurchaseData purchases = new PurchaseData();

        public SyncRequest()
        {

        }

        
        public SyncRequest(int requestID)
        {
            this.requestID = requestID;
        }
        
        /// <summary>
        /// Stores the given list and PurchaseData references rather than copies, so later changes
        /// made through them show up in this request. requestID stays 0 and registrations starts
        /// empty.
        /// </summary>
        public SyncRequest(List<SyncChange> changes, PurchaseData purchases)
        {
            this.changes = changes;
            this.purchases = purchases;
        }


        public PurchaseData Purchases { get { return this.purchases; } }
        public RegistrationData Registrations { get { return this.registrations; } }

        /// <summary>
        /// Adds list1's entries and then list2's to result, and does not clear result first.
        /// </summary>
        static void Combine<T>(List<T> list1, List<T> list2, ref List<T> result)
        {
            result.AddRange(list1.Concat(list2));
        }

        public System.Collections.ObjectModel.ReadOnlyCollection<SyncChange> Changes { get { return new System.Collections.ObjectModel.ReadOnlyCollection<SyncChange>(this.changes); } }
        
        public int RequestID { get { return requestID; } private set { requestID = value; } }
        /// <summary>
        /// True from Send until onSyncCompleteCallback runs, unless SetIsSyncing changes it in
        /// between.
        /// </summary>
        public bool IsSyncing { get; private set; }

        /// <summary>
        /// True when any of the three parts (changes, purchases or registrations) holds data.
        /// </summary>
        public bool HasAnyChange
        {
            get { return this.HasChanges || this.HasPurchases || this.HasRegistrations; }
        }

        public bool HasChanges { get { return this.changes.Count > 0; } }

        public bool HasPurchases { get { return this.purchases.HasPurchases; } }

        /// <summary>
        /// Reads through the read-only wrappers, so each call allocates two small
        /// ReadOnlyCollection objects.
        /// </summary>
        public bool HasRegistrations { get { return registrations.CreatedCollections.Count > 0 || registrations.RemovedCollections.Count > 0; } }


        public void SetIsSyncing(bool isSyncing)
        {
            this.IsSyncing = isSyncing;
        }

        /// <summary>
        /// Repeats are found with List.Contains, so what counts as the same change depends on how
        /// SyncChange defines equality.
        /// </summary>
        public void AddChange(SyncChange change)
        {
            if(!this.changes.Contains(change))
            {
                this.changes.Add(change);
            }
        }

        /// <summary>
        /// Appends all given changes with no duplicate check, unlike AddChange.
        /// </summary>
        public void AddChanges(IEnumerable<SyncChange> newChanges)
        {
            this.changes.AddRange(newChanges);
        }

        public void AddPurchase(SyncPurchaseBase purchase)
        {
            this.purchases.AddPurchase(purchase);
        }

        /// <summary>
        /// Returns how many changes were removed. The count is 0 when nothing matches.
        /// </summary>
        public int RemoveChanges(System.Predicate<SyncChange> match)
        {
            return this.changes.RemoveAll(match);
        }
        
        public void AddRegistration(SyncRegistrationBase registration)
        {
            this.registrations.AddRegistration(registration);
        }

        public void RemoveRegistration(SyncRegistrationType registrationType, int objectID)
        {
            this.registrations.RemoveRegistration(registrationType, objectID);
        }

        /// <summary>
        /// Clears IsSyncing before calling the stored callback, so the callback already sees the
        /// request as idle. It then passes this request's RequestID along with the result.
        /// </summary>
        void onSyncCompleteCallback(RequestResult result)
        {
            this.SetIsSyncing(false);

            if (onCompleteCallback != null)
            {
                this.onCompleteCallback(this.RequestID, result);
            }
        }
        
        /// <summary>
        /// Only sendData goes to UserSync; none of this request's lists are read here.
        /// onSyncCompleteCallback is passed in place of the caller's callback so the syncing flag
        /// can be reset and the request ID attached.
        /// </summary>
        public void Send(Backend.Requests.UserSyncSendData sendData, System.Action<int, RequestResult> onCompleteCallback)
        {
            Fashionista.Helpers.RequestBuilder.UserSync(sendData, onSyncCompleteCallback);
            
            this.SetIsSyncing(true); 
            this.onCompleteCallback = onCompleteCallback;
        }


        /// <summary>
        /// Writes the request ID and all three parts. Deserialize reads the same four keys back.
        /// </summary>
        public void Serialize(IJsonSerializer serializer)
        {
            serializer.WriteValue(JsonFields.SYNC_REQUEST_ID, requestID);
            serializer.WriteObject(JsonFields.SYNC_PURCHASES, purchases);
            serializer.WriteObject(JsonFields.SYNC_DATA_CHANGES, changes);
            serializer.WriteObject(JsonFields.SYNC_REGISTRATIONS, registrations);
        }

        /// <summary>
        /// The purchases and registrations objects are passed by ref and may be replaced by newly
        /// read instances.
        /// </summary>
        public void Deserialize(SerializedObject jsonObject)
        {
            jsonObject.TrySetValue(JsonFields.SYNC_REQUEST_ID, ref requestID);
            jsonObject.TrySetObject(JsonFields.SYNC_PURCHASES, ref purchases);
            jsonObject.TrySetArray(JsonFields.SYNC_DATA_CHANGES, ref changes);
            jsonObject.TrySetObject(JsonFields.SYNC_REGISTRATIONS, ref registrations);
        }
    }
}
