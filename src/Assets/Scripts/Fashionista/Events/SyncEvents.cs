/*
 * Event types for the results of a user sync: one per purchase category, plus a final SyncComplete
 * holding the whole result. SyncEventBase records the request ID, SyncResult and error code that
 * all of them share, and HasError reads that code. Each category event wraps the list it receives
 * in a ReadOnlyCollection. That wrapper does not copy the list, so later changes to the list show
 * through to handlers, and a null list makes the constructor throw ArgumentNullException.
 */
using Backend.Requests;
using Fashionista.Syncing;
using Foundation.Events;
using System.Collections.Generic;
using System.Collections;
using System.Collections.ObjectModel;

namespace Fashionista.Events
{
	/// <summary>
	/// Abstract, so only the concrete sync events below can be raised. The setters are protected,
	/// so only subclasses may change the values after construction.
	/// </summary>
	public abstract class SyncEventBase : EventBase
    {
        public SyncEventBase(string name, int requestID, SyncResult result, int errorCode)
            : base(name)
        {
            RequestID = requestID;
            Result = result;
            ErrorCode = errorCode;
        }

        public int RequestID { get; protected set; }
        public SyncResult Result { get; protected set; }
        public int ErrorCode { get; protected set; }

        /// <summary>
        /// Any non-zero ErrorCode counts as an error, negative values included. The category events
        /// default the code to 0, so they report no error unless a code is passed.
        /// </summary>
        public bool HasError
        {
            get { return ErrorCode != 0; }
        }
    }

    public class ItemsSynced : SyncEventBase
    {
        public const string Name = "ItemsSynced";

        /// <summary>
        /// Handlers can read entries through this wrapper but cannot add or remove them; the field
        /// itself is still public and can be reassigned.
        /// </summary>
        public ReadOnlyCollection<UserSyncResultData.PlayerPurchases.Item> SyncedItems;

        public ItemsSynced(int requestID, IList<UserSyncResultData.PlayerPurchases.Item> syncedItems, SyncResult result, int errorCode = 0)
            : base(Name, requestID, result, errorCode)
        {
            // Wraps syncedItems rather than copying it, so changes the caller later makes to that
            // list appear in SyncedItems.
            SyncedItems = new ReadOnlyCollection<UserSyncResultData.PlayerPurchases.Item>(syncedItems);
        }
    }

    public class LookSlotsSynced : SyncEventBase
    {
		public const string Name = "LookSlotsSynced";

        public ReadOnlyCollection<UserSyncResultData.PlayerPurchases.LookSlot> SyncedLookSlots;

        public LookSlotsSynced(int requestID, IList<UserSyncResultData.PlayerPurchases.LookSlot> syncedLookSlots, SyncResult result, int errorCode = 0)
            : base(Name, requestID, result, errorCode)
        {
			// Wrapped like the other category lists; a null syncedLookSlots throws here.
			SyncedLookSlots = new ReadOnlyCollection<UserSyncResultData.PlayerPurchases.LookSlot>(syncedLookSlots);
        }
    }

    public class CollectionSlotsSynced : SyncEventBase
    {
        public const string Name = "CollectionSlotsSynced";

        public ReadOnlyCollection<UserSyncResultData.PlayerPurchases.CollectionSlot> SyncedCollectionSlots;

        public CollectionSlotsSynced(int requestID, IList<UserSyncResultData.PlayerPurchases.CollectionSlot> syncedCollectionSlots, SyncResult result, int errorCode = 0)
            : base(Name, requestID, result, errorCode)
        {
            SyncedCollectionSlots = new ReadOnlyCollection<UserSyncResultData.PlayerPurchases.CollectionSlot>(syncedCollectionSlots);
        }
    }

	public class PresetsSynced : SyncEventBase
    {
		public const string Name = "PresetsSynced";

		public ReadOnlyCollection<UserSyncResultData.PlayerPurchases.Preset> SyncedPresets;

		public PresetsSynced(int requestID, IList<UserSyncResultData.PlayerPurchases.Preset> syncedPresets, SyncResult result, int errorCode = 0)
			: base(Name, requestID, result, errorCode)
        {
			// The wrapper is built once, in the constructor, over the list the caller passed.
			SyncedPresets = new ReadOnlyCollection<UserSyncResultData.PlayerPurchases.Preset>(syncedPresets);
        }
    }

    public class ApartmentsSynced : SyncEventBase
    {
        public const string Name = "ApartmentsSynced";

        public ReadOnlyCollection<UserSyncResultData.PlayerPurchases.Apartment> SyncedApartments;

        public ApartmentsSynced(int requestID, IList<UserSyncResultData.PlayerPurchases.Apartment> syncedApartments, SyncResult result, int errorCode = 0)
            : base(Name, requestID, result, errorCode)
        {
            SyncedApartments = new ReadOnlyCollection<UserSyncResultData.PlayerPurchases.Apartment>(syncedApartments);
        }
    }

    public class ApartmentBackgroundsSynced : SyncEventBase
    {
        public const string Name = "ApartmentBackgroundsSynced";

        /// <summary>
        /// Named SyncedApartments here too, but it holds ApartmentBackground entries, not
        /// apartments.
        /// </summary>
        public ReadOnlyCollection<UserSyncResultData.PlayerPurchases.ApartmentBackground> SyncedApartments;

        public ApartmentBackgroundsSynced(int requestID, IList<UserSyncResultData.PlayerPurchases.ApartmentBackground> syncedApartments, SyncResult result, int errorCode = 0)
            : base(Name, requestID, result, errorCode)
        {
            SyncedApartments = new ReadOnlyCollection<UserSyncResultData.PlayerPurchases.ApartmentBackground>(syncedApartments);
        }
    }

	public class BoostersSynced : SyncEventBase
    {
    	public const string Name = "BoostersSynced";

    	public ReadOnlyCollection<UserSyncResultData.PlayerPurchases.Booster> SyncedBoosters;

    	public BoostersSynced(int requestID, IList<UserSyncResultData.PlayerPurchases.Booster> syncedBoosters, SyncResult result, int errorCode = 0)
    		: base(Name, requestID, result, errorCode)
        {
    		// Same wrapping as the other categories; the booster list must not be null.
    		SyncedBoosters = new ReadOnlyCollection<UserSyncResultData.PlayerPurchases.Booster>(syncedBoosters);
        }
    }

    public class PackagesSynced : SyncEventBase
    {
        public const string Name = "PackagesSynced";

        public ReadOnlyCollection<UserSyncResultData.PlayerPurchases.Package> SyncedPackages;

        public PackagesSynced(int requestID, IList<UserSyncResultData.PlayerPurchases.Package> syncedPackages, SyncResult result, int errorCode = 0)
            : base(Name, requestID, result, errorCode)
        {
            SyncedPackages = new ReadOnlyCollection<UserSyncResultData.PlayerPurchases.Package>(syncedPackages);
        }
    }

    public class SyncComplete : SyncEventBase
    {
        public const string Name = "SyncComplete";

        public UserSyncResultData ResultData;

        /// <summary>
        /// Unlike the category events, errorCode has no default, so every caller must supply it.
        /// ResultData is stored as passed, without wrapping.
        /// </summary>
        public SyncComplete(int requestID, UserSyncResultData resultData, SyncResult result, int errorCode)
            : base(Name, requestID, result, errorCode)
        {
            ResultData = resultData;
        }
    }
}
