/*
 * Keeps the player's pending changes as a queue of sync requests and uploads them to the backend
 * one at a time. It also handles each response and keeps the queue on disk. A single MonoBehaviour
 * instance backs the static facade: a request builder records changes into its current
 * SyncRequest, and Sync moves that request into the queue and sends the head. The completion
 * callback parses the response, removes the finished request, fires per-category events, and
 * starts a restore on some errors. On outdated resources it re-queues a corrected request at the
 * front, and after each response it sends the next queued request. Save and Load write and read
 * the queue, plus any unqueued current changes, through the save manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using UnityEngine;
using Backend.IO;
using Backend.Requests;
using Backend.Serialization;
using Foundation.Events;
using Foundation.Helpers;
using Fashionista.Helpers;
using Fashionista.Users;
using Fashionista.Restore;
using Fashionista.Syncing.Internal;
using Fashionista.Collections;
using Fashionista.Events;

namespace Fashionista.Syncing
{
    /// <summary>
    /// Singleton: every static member goes through `instance`, so they all throw until Awake has
    /// run on the first instance. A second instance only logs an error and leaves the first in
    /// place.
    /// </summary>
    public class SyncManager : MonoBehaviour, ISavable, IResetable
    {
        /// <summary>
        /// Ok is set in Awake and on every response, Syncing after each send, and NeedsRestore when
        /// a restore is triggered. NeedsRestore does not stop IsSyncPossible; it only logs an error
        /// when LogSyncs is on.
        /// </summary>
        public enum InternalState
        {
            Ok,
            Syncing,
            NeedsRestore
        }

        /// <summary>
        /// Bit flags that can be combined; IsLogMode treats a mode as on only when all of its bits
        /// are set.
        /// </summary>
        [Flags]
        public enum LogMode
        {
            None = 0,
            LogSyncs = 1 << 0,
            LogBuilder = 1 << 1,
        }
        
        /// <summary>
        /// Static and shared by everything; changing it through SetLoggingModeFlags also rebuilds
        /// the current builder so the LogBuilder wrapper is applied or removed.
        /// </summary>
        public static LogMode LoggingMode = LogMode.None;

        private static SyncManager instance;

        private InternalState currentState;
        /// <summary>
        /// Created in Awake. It classifies each response and holds the list of outdated items
        /// between ProcessSyncResult and CreateOutdatedItemsRequest.
        /// </summary>
        private ISyncResultModule resultModule;
        /// <summary>
        /// Records new changes into its CurrentRequest. It is replaced on activation changes,
        /// logging changes, sends, clears and loads, so never keep a reference to an old builder.
        /// </summary>
        private ISyncRequestBuilder requestBuilder;

        /// <summary>
        /// Pre-incremented by NextRequestID, so the first builder made in Awake gets ID 1.
        /// </summary>
        private int nextRequestID;

        /// <summary>
        /// FIFO queue of requests waiting for or in upload. Only index 0 is ever sent. A request
        /// stays here until a successful response removes it, and retry requests for outdated
        /// resources are inserted at the front.
        /// </summary>
        private List<SyncRequest> requests = new List<SyncRequest>();
        
        /// <summary>
        /// When false, builders are of the empty builder type, Sync refuses to run and Save writes
        /// nothing.
        /// </summary>
        private bool isActive = true;
        /// <summary>
        /// External gate checked by IsSyncPossible after the active check.
        /// </summary>
        private bool canSync = true;
        
        public static ISyncRequestBuilder RequestBuilder
        {
            get { return instance.requestBuilder; }
            private set { instance.requestBuilder = value; }
        }

        public static bool IsActive { get { return instance.isActive; } }

        public static bool IsSyncing { get { return instance.currentState == InternalState.Syncing; } }

        /// <summary>
        /// Result of a response that reported outdated resources. It is kept so the purchases of
        /// the retried sync can be merged into it. Cleared on an Ok or restore-triggered result.
        /// </summary>
        private UserSyncResultData oldResultData;

        public static string JsonData { get; private set; }

        /// <summary>
        /// True if the current builder has recorded changes or any queued request is not yet in
        /// flight. A request that is only in flight does not count, because it is already being
        /// uploaded.
        /// </summary>
        public static bool HasAnyChange()
        {
            return RequestBuilder.CurrentRequest.HasAnyChange || instance.requests.Exists(a => !a.IsSyncing);
        }
        
        /// <summary>
        /// Pre-increment: returns the new value, e.g. 0 becomes 1 and 1 is returned.
        /// </summary>
        private int NextRequestID() { return ++this.nextRequestID; }

        /// <summary>
        /// `instance` must be assigned before the RequestBuilder setter, which writes through
        /// `instance`. This first builder is created directly rather than by NewRequestBuilder, so
        /// it is not wrapped by the logger even if LogBuilder is already set.
        /// </summary>
        private void Awake()
        {
            if (instance != null)
            {
                Debug.LogError("[SyncManager]: Multiple instances detected!");
                return;
            }

            instance = this;
            RequestBuilder = SyncRequestBuilder.NewRequest(NextRequestID());
            resultModule = new SyncResultHandler();
            ResetManager.Register(this);

            SetState(InternalState.Ok);
        }

        /// <summary>
        /// Loads the saved queue before registering with the save manager, so the loaded requests
        /// are in place before any save can be taken.
        /// </summary>
        void Start()
        {
            SaveManager.Instance.LoadObject(this);
            SaveManager.Instance.Register(this);
        }

        /// <summary>
        /// Returns false, with requestID -1, when no sync could be started or queued; see Sync for
        /// which ID is returned otherwise.
        /// </summary>
        public static bool SyncChanges(out int requestID)
        {
            return instance.Sync(out requestID);
        }

        public static void SetCanSync(bool canSync)
        {
            instance.setCanSync(canSync);
        }

        public static void Activate()
        {
            instance.activate();
        }

        public static void Deactivate()
        {
            instance.deactivate();
        }

        public static void ClearCurrentChanges()
        {
            instance.clearCurrentChanges();
        }

        /// <summary>
        /// Only moves the state from NeedsRestore (or any state) back to Ok.
        /// </summary>
        public static void OnDataRestored()
        {
            instance.onDataRestored();
        }

        /// <summary>
        /// Replaces the flags rather than adding to them. The builder is rebuilt from the current
        /// request, so recorded changes and the request ID are kept.
        /// </summary>
        public static void SetLoggingModeFlags(LogMode logMode)
        {
            LoggingMode = logMode;

            // Recreate the current builder in order to log any Request that may be created after this method is called
            RequestBuilder = instance.FromRequestBuilder(RequestBuilder.CurrentRequest);
        }

        /// <summary>
        /// Starts an empty request under a fresh ID. The empty builder type is used while inactive,
        /// and the result is wrapped in the logger when LogBuilder is on.
        /// </summary>
        private ISyncRequestBuilder NewRequestBuilder()
        {
            ISyncRequestBuilder builder = null;

            if (isActive)
            {
                builder = SyncRequestBuilder.NewRequest(NextRequestID());
            }
            else
            {
                builder = SyncEmptyRequestBuilder.NewRequest(NextRequestID());
            }

            // Warp the builder with a something that will print the changes if necessary
            if (IsLogMode(LogMode.LogBuilder))
            {
                builder = SyncRequestBuilderLogger.NewLogger(builder);
            }

            return builder;
        }

        /// <summary>
        /// Same choice of builder as NewRequestBuilder, but it continues the given request, so its
        /// ID and changes carry over instead of taking a new ID.
        /// </summary>
        private ISyncRequestBuilder FromRequestBuilder(SyncRequest request)
        {
            ISyncRequestBuilder builder = null;

            if (isActive)
            {
                builder = SyncRequestBuilder.FromRequest(request);
            }
            else
            {
                builder = SyncEmptyRequestBuilder.FromRequest(request);
            }

            // Warp the builder with a something that will print the changes if necessary
            if (IsLogMode(LogMode.LogBuilder))
            {
                builder = SyncRequestBuilderLogger.NewLogger(builder);
            }

            return builder;
        }

        /// <summary>
        /// Example: with LoggingMode = LogSyncs|LogBuilder (3), IsLogMode(LogBuilder) computes 2
        /// &amp; 3 = 2 and returns true. IsLogMode(None) is always true, because 0 &amp; x == 0.
        /// </summary>
        private bool IsLogMode(LogMode logMode) { return (logMode & LoggingMode) == logMode; }
        
        private void SetState(InternalState state) { currentState = state; }

        private void setCanSync(bool canSync)
        {
            this.canSync = canSync;
        }

        /// <summary>
        /// Does nothing if already active. isActive must change before FromRequestBuilder, which
        /// reads it to pick the builder type.
        /// </summary>
        private void activate()
        {
            if (isActive) { return; }
            isActive = true;

            // Create a new builder without removing the current changes
            SyncRequest request = requestBuilder.CurrentRequest;
            requestBuilder = FromRequestBuilder(request);

            if (IsLogMode(LogMode.LogSyncs))
            {
                DevLog.Print("SyncManager", "SyncManager was activated. Has Changes: {0}", requestBuilder.CurrentRequest.HasAnyChange);
            }
        }

        /// <summary>
        /// Mirror of activate: the flag flips first, then the builder is rebuilt around the same
        /// request, so the recorded changes survive deactivation.
        /// </summary>
        private void deactivate()
        {
            if (!isActive) { return; }
            isActive = false;

            // Create a new builder without removing the current changes
            SyncRequest request = requestBuilder.CurrentRequest;
            requestBuilder = FromRequestBuilder(request);

            if (IsLogMode(LogMode.LogSyncs))
            {
                DevLog.Print("SyncManager", "SyncManager was deactivated. Has Changes: {0}", requestBuilder.CurrentRequest.HasAnyChange);
            }
        }

        /// <summary>
        /// HasAnyChange is read before anything is cleared, so it reflects whether there was
        /// something to discard. In-flight requests stay queued because their completion callback
        /// still looks them up by ID; only waiting requests and the builder's changes are dropped.
        /// </summary>
        private void clearCurrentChanges()
        {
            bool save = HasAnyChange();

            // Remove all outdated and pending requests
            RequestBuilder = instance.NewRequestBuilder();
            requests.RemoveAll(a => !a.IsSyncing);

            // Check if changes were removed. In this case, save this SyncManager
            if (save)
            {
                SaveManager.Instance.ManualSave(this);
            }
        }

        private void onDataRestored()
        {
            SetState(InternalState.Ok);
        }

        /// <summary>
        /// Fires one event per purchase category and then SyncComplete last, all carrying the same
        /// request ID, result and error code, so SyncComplete listeners see the category events
        /// already sent.
        /// </summary>
        private void TriggerEvents(int requestID, UserSyncResultData resultData, SyncResult result, int errorCode)
        {
            EventManager events = EventManager.Instance;

            events.Trigger(new ItemsSynced(requestID, resultData.Purchases.Items, result, errorCode));
            events.Trigger(new LookSlotsSynced(requestID, resultData.Purchases.LookSlots, result, errorCode));
            events.Trigger(new PresetsSynced(requestID, resultData.Purchases.Presets, result, errorCode));
            events.Trigger(new ApartmentsSynced(requestID, resultData.Purchases.Apartments, result, errorCode));
            events.Trigger(new ApartmentBackgroundsSynced(requestID, resultData.Purchases.ApartmentBackgrounds, result, errorCode));
            events.Trigger(new BoostersSynced(requestID, resultData.Purchases.Boosters, result, errorCode));
            events.Trigger(new CollectionSlotsSynced(requestID, resultData.Purchases.CollectionSlots, result, errorCode));
            events.Trigger(new PackagesSynced(requestID, resultData.Purchases.Packages, result, errorCode));
            events.Trigger(new SyncComplete(requestID, resultData, result, errorCode));
        }

        /// <summary>
        /// Keeps the old request's ID, so listeners waiting on that ID get their events when the
        /// retry succeeds. The new request holds the outdated items as purchases followed by all of
        /// the old changes; the old request's own purchases are not copied. The module's outdated
        /// list is cleared here, so the caller must read GetOutdatedItems before this runs; passing
        /// it as the argument does that.
        /// </summary>
        private SyncRequest CreateOutdatedItemsRequest(SyncRequest oldRequest, List<SyncPurchaseBase> outdatedItems)
        {   
            SyncRequest newRequest = new SyncRequest(oldRequest.RequestID);
            
            // Add all the outdated items
            for (int i = 0; i < outdatedItems.Count; i++)
            {
                newRequest.AddPurchase(outdatedItems[i]);
            }
            
            // Add the old changes to the new request
            for (int i = 0; i < oldRequest.Changes.Count; i++)
            {
                newRequest.AddChange(oldRequest.Changes[i]);
            }
            
            // Reset the Outdated Items list now that a SyncRequest has been create with those items
            resultModule.ClearOutdatedItems();

            return newRequest;
        }

        /// <summary>
        /// Returns Error without processing when no module is set. For any result other than
        /// OutdatedResources, the response is checked for errors in look slot, collection and
        /// apartment background modifications. Any such error triggers a restore, sets NeedsRestore
        /// and changes the result to RestoreTriggered.
        /// </summary>
        private SyncProcessResult ProcessSyncResult(UserSyncResultData resultData)
        {
            if (resultModule == null)
            {
                Debug.LogWarning("[SyncManager:onSyncCompleteCallback]: Sync completed, but not result module has been set!");

                return SyncProcessResult.Error;
            }
            
            SyncProcessResult result = resultModule.ProcessSyncResult(resultData);

            if (IsLogMode(LogMode.LogSyncs))
            {
                DevLog.Print("SyncManager", "Sync result processed. Result: {0} Number of outdated items: {1}", result, resultModule.GetOutdatedItems().Count);
            }
            
            if (result != SyncProcessResult.OutdatedResources)
            {
                // Collection errors can come from the modification status or from any single
                // removal or registration entry.
                bool invalidChangesInLookSlots = resultData.Modifications.LookSlots != BackendError.OK;

                bool invalidChangesInCollections = resultData.Modifications.Collections != BackendError.OK ||
                    Array.Exists(resultData.Removals.Collections, a => a.Error != BackendError.OK) ||
                    Array.Exists(resultData.Registrations.Collections, a => a.Error != BackendError.OK);

                bool invalidChangesInApartmentBackground = resultData.Modifications.ApartmentBackground != BackendError.OK;

                if (invalidChangesInCollections || invalidChangesInLookSlots || invalidChangesInApartmentBackground)
                {
                    // The collection flag is passed in two positions of the restore data and the
                    // look slot and background flags in one each; the first argument is always
                    // true.
                    RestoreManager.TriggerRestore(new UserRestoreSendData(true, invalidChangesInCollections, false, invalidChangesInLookSlots, false, false, false, false, invalidChangesInCollections, false, false, invalidChangesInApartmentBackground));
                    SetState(SyncManager.InternalState.NeedsRestore);

                    result = SyncProcessResult.RestoreTriggered;
                }
            }

            return result;
        }

        /// <summary>
        /// Every response first sets the state to Ok and marks the matching request as no longer
        /// syncing. A connection error or backend error leaves that request in the queue, so a
        /// later Sync sends it again. Only a successful response removes it, processes the result
        /// and then continues with the next queued request. If ProcessSyncResult returns Error, no
        /// events are fired and oldResultData is left as it was.
        /// </summary>
        private void OnSyncCompleteCallback(int requestID, RequestResult result)
        {   
            UserSyncResultData resultData;
            BackendError backendError = RequestParser.UserSync(result.Json, out resultData);

            SetState(SyncManager.InternalState.Ok);

            if (IsLogMode(LogMode.LogSyncs))
            {
                DevLog.Print("SyncManager", "SyncCompleted. ID: {0} RequestStatus: {1}   BackendResult: {2}", requestID, result.Error, backendError);
            }

            // Get the request
            SyncRequest request = requests.Find(a => a.RequestID == requestID);

            // At this point, the changes have been transmitted and are no longer syncing
            if (request != null) { request.SetIsSyncing(false); }

            // Check if there was a connection error
            if (result.Error != RequestError.OK)
            {
                // Do not continue syncing
                if (request != null) { request.SetIsSyncing(false); }

                // Timeout maps to SyncResult.Timeout and every other request error to
                // RequestError; the raw RequestError is passed as the error code.
                SyncResult generalResult = result.Error == RequestError.Timeout ? SyncResult.Timeout : SyncResult.RequestError;
                UserSyncResultData emptyResultData = new UserSyncResultData();
                
                // Trigger events for every order, not only for the current requestID. 
                // If the syncing was triggered automatically (without the player's will) there is an
                // UIFeedback object that should be notified that the sync has failed
                TriggerEvents(requestID, emptyResultData, generalResult, (int)result.Error);
                // The failed ID was notified just above, so it is skipped here. Every other queued
                // ID gets the same failure with empty result data.
                for (int i = 0; i < requests.Count; i++)
                {
                    int id = requests[i].RequestID;
                    if (id != requestID) { TriggerEvents(id, emptyResultData, generalResult, (int)result.Error); }
                }

                return;
            }
            
            // No connection error, handle the Request result
            if (backendError != BackendError.OK)
            {
                Debug.LogErrorFormat("[SyncManager:onSyncCompleteCallback]: Sync Error: {0}", backendError.ToString());

                // Request an api restore on any unexpected error
                if (backendError != BackendError.IncorrectAuthToken)
                {
                    RestoreManager.TriggerRestore(UserRestoreSendData.RestoreAll());
                    SetState(InternalState.NeedsRestore);
                }

                TriggerEvents(requestID, new UserSyncResultData(), SyncResult.BackendError, (int)backendError);
                
                return;
            }
            
            // Update the last sync date
            UserManager.LocalPlayer.LastSync = resultData.LastSync;

            // A missing request is logged but processing continues, because the response data is
            // still valid and its ID is still used for events.
            if (request == null)
            {
                Debug.LogErrorFormat("[SyncManager:onSyncCompleteCallback]: Tried to remove a SyncRequest that has already been removed! Requests in Queue: {0}", requests.Count);
            }
            else
            {
                // Remove the old request
                // Notice that new Syncs could have been pushed to the queue since
                // We can not clear everything
                requests.Remove(request);
            }
            
            // Get the process result
            SyncProcessResult operationResult = ProcessSyncResult(resultData);
            
            // The earlier outdated result absorbs this response's purchases and becomes the data
            // used from here on. Events after a retry therefore report purchases from both
            // responses.
            if (oldResultData != null)
            {
                // Merge both results
                oldResultData.Purchases.MergeFrom(resultData.Purchases);

                // Continue with the merged result
                resultData = oldResultData;
            }

            // Success clears the merged data before firing events for this request ID.
            if (operationResult == SyncProcessResult.Ok)
            {
                oldResultData = null;

                // Trigger Events With no Errors
                TriggerEvents(requestID, resultData, SyncResult.Ok, 0);
            }
            else if (operationResult == SyncProcessResult.OutdatedResources)
            {
                if (IsLogMode(LogMode.LogSyncs))
                {
                    DevLog.Print("SyncManager", "Creating and sending a request with the outdated items");
                }

                // Falls back to an empty request under the same ID, so the retry still carries
                // that ID even when the queued request was not found.
                if (request == null) { request = new SyncRequest(requestID); }

                SyncRequest outdatedItemsRequest = CreateOutdatedItemsRequest(request, resultModule.GetOutdatedItems());

                // Copy the changes that have been affected
                if (resultData.Modifications.LookSlots != BackendError.OK)
                {
                    outdatedItemsRequest.AddChanges(request.Changes.Where(a => a.Type == SyncChangesType.LookSlotPreset ||
                                                                               a.Type == SyncChangesType.LookSlotOutfit ||
                                                                               a.Type == SyncChangesType.Pose ||
                                                                               a.Type == SyncChangesType.ActiveLookSlot));
                }

                // When the collection modification failed, collection and collection outfit
                // changes are added in the same way.
                if (resultData.Modifications.Collections != BackendError.OK)
                {
                    outdatedItemsRequest.AddChanges(request.Changes.Where(a => a.Type == SyncChangesType.Collection ||
                                                                               a.Type == SyncChangesType.CollectionOutfit));
                }

                // Save the result data data every time the sync fails by OutdatedResources since it might be used
                // later to send a following sync
                oldResultData = resultData;

                // Once the event is triggered. Create a request and add it to the top of the queue.
                requests.Insert(0, outdatedItemsRequest);
            }
            else if (operationResult == SyncProcessResult.RestoreTriggered)
            {
                oldResultData = null;
            }

            // Continue uploading data
            if (requests.Count > 0 && !RestoreManager.RestoreTriggered && !requests[0].IsSyncing)
            {
                SendSyncRequest(requests[0]);
            }
        }
        
        #region Debug

        /// <summary>
        /// The CHANGES section is appended only when both the collection and look slot counts are
        /// given.
        /// </summary>
        private void debugLogChanges(string message, int purchasedItems, int purchasedLookSlots, int purchasedCollectionSlots, int purchasedBoosters, int purchasedPresets, int purchasedApartments, int purchasedPackages, int createdCollections, int removedCollections, int? changedCollections = null, int? changedLookSlots = null)
        {
            StringBuilder builder = new StringBuilder(128);

            builder.AppendFormat("[SyncManager]: {0}\tPURCHASES:   {1} Items   {2} LookSlots   {3} CollectionSlots   {4} Boosters   {5} Presets   {6} Apartments   Packages {7} REGISTRATIONS: {8} Collections   REMOVALS: {9} Collections", message, purchasedItems, purchasedLookSlots, purchasedCollectionSlots, purchasedBoosters, purchasedPresets, purchasedApartments, purchasedPackages, createdCollections, removedCollections);

            if (changedCollections.HasValue && changedLookSlots.HasValue)
            {
                builder.AppendFormat("   CHANGES: {0} Collections   {1} LookSlots ", changedCollections.Value, changedLookSlots.Value);
            }

            Debug.Log(builder.ToString());
        }

        #endregion  // Debug Methods
      
        #region Syncing

        /// <summary>
        /// The checks run in order: active, then canSync, then HasAnyChange. The first one that
        /// fails returns false, and NeedsRestore is only logged in between.
        /// </summary>
        private bool IsSyncPossible()
        {
            if (!isActive)
            {
                if (IsLogMode(LogMode.LogSyncs))
                {
                    DevLog.Print("SyncManager", "Tried syncing changes while SyncManager is Inactive");
                }
                
                return false;
            }
            
            if (currentState == InternalState.NeedsRestore && IsLogMode(LogMode.LogSyncs))
            {
                Debug.LogError("[SyncManager]: SyncManager cannot sync after a previous sync has returned error");
            }

            if (!canSync)
            {
                if (IsLogMode(LogMode.LogSyncs))
                {
                    DevLog.Print("SyncManager", "CanSync is false!");
                }

                return false;
            }
            
            if (!HasAnyChange())
            {
                if (IsLogMode(LogMode.LogSyncs))
                {
                    DevLog.Print("SyncManager", "No changes to sync");
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// A missing result module throws before anything else, even when there is nothing to sync.
        /// </summary>
        private bool Sync(out int requestID)
        {
            if (resultModule == null) { throw new NullReferenceException("[SyncManager]: The ResultModule is null"); }

            requestID = -1;

            if (!IsSyncPossible())
            {
                return false;
            }

            // Add the new Changes to the sync request list
            SyncRequest currentRequest = RequestBuilder.CurrentRequest;

            // The current request is queued at most once and only if it has changes. It may
            // already be queued if an earlier Sync added it and no send has replaced the builder
            // since.
            if (!requests.Contains(currentRequest) && currentRequest.HasAnyChange)
            {
                // Add the Request that holds the changes recorded before this sync operation
                requests.Add(RequestBuilder.CurrentRequest);
            }

            // Reached when HasAnyChange was true only because of queued requests, so this guard is
            // not expected to fire.
            if (requests.Count == 0) { return false; } // At this point, the currentRequest is the only object in the list and has been checked for changes


            SyncRequest request = requests[0];

            // Send the next Request if the current is not synchronizing data
            if (!request.IsSyncing)
            {
                SendSyncRequest(request);
            }

            // Store and return the last request ID
            requestID = currentRequest.HasAnyChange ? currentRequest.RequestID : request.RequestID;
            
            // Sync was possible
            return true;
        }

        /// <summary>
        /// Builds the payload from this request, sends it with OnSyncCompleteCallback as the
        /// completion handler, and sets the state to Syncing.
        /// </summary>
        private void SendSyncRequest(SyncRequest request)
        {
            // Create a new Json string with all the request data
            // It is created here (instead of using the request.ToString()) since this request might not be the last 
            // added request to the list. As of now, the Json data is completely created from the inside the request
            UserSyncSendData requestData = CreateSendDataObject(request);

            if (requestData == null) { throw new NullReferenceException("[SyncManager]: Failed to create SendData"); }
            
            if (IsLogMode(LogMode.LogSyncs))
            {
                DevLog.Print("SyncManager", "Sending Sync Request. ID: {0}", request.RequestID);
            }
            
            // Send the data as Json data
            request.Send(requestData, OnSyncCompleteCallback);

            // If the RequestBuilder's CurrentRequest is syncing, it is necessary to create a new builder
            if (RequestBuilder.CurrentRequest.IsSyncing)
            {
                RequestBuilder = NewRequestBuilder();
            }

            SetState(InternalState.Syncing);
        }

        /// <summary>
        /// Reads the local player's live state at send time for items, look slots and collections,
        /// so the payload reflects the current values rather than values stored in the request.
        /// Several changes to the same collection or look slot are merged into one entry keyed by
        /// its ID.
        /// </summary>
        private UserSyncSendData CreateSendDataObject(SyncRequest request)
        {
            if (request == null) { return null; }

            var player = UserManager.LocalPlayer;
                
            UserSyncSendData sendData = new UserSyncSendData();

            SyncRequest.PurchaseData data = request.Purchases;
            SyncRequest.RegistrationData registrationData = request.Registrations;

            var purchaseData = sendData.PurchaseData;
            var registrationsData = sendData.registrations;
            var removalsData = sendData.removals;

            sendData.LastSync = player.LastSync;

            purchaseData.Apartments.AddRange(data.Apartments.Select(a => new UserSyncSendData.Purchases.Apartment(a.Tier, a.CityID)));
            purchaseData.ApartmentBackgrounds.AddRange(data.ApartmentBackgrounds.Select(a => a.ObjectID));
            purchaseData.CollectionSlots.AddRange(data.CollectionSlots.Select(a => a.ObjectID));
            purchaseData.Boosters.AddRange(data.Boosters.Select(a => a.ObjectID));
            purchaseData.LookSlots.AddRange(data.LookSlots.Select(a => a.ObjectID));
            purchaseData.Presets.AddRange(data.Presets.Select(a => a.ObjectID));
            purchaseData.Packages.AddRange(data.Packages.Select(a => a.ObjectID));
            // Items are looked up in the wardrobe; an item that is not found is logged and left
            // out of the payload instead of failing the sync.
            purchaseData.Items.AddRange(data.Items.Select(a =>
            {
                UserItem item = player.Wardrobe.GetItem(a.ObjectID);

                if (item != null)
                {
                    return new UserSyncSendData.Purchases.Item(item.ItemTemplate.Id, item.WardrobeID);
                }
                else
                {
                    Debug.LogErrorFormat("[SyncManager]: Item with ID: {0} not found while syncing!", a.ObjectID);

                    return null;
                }
            }).Where(a => a != null));


            registrationsData.Collections.AddRange(registrationData.CreatedCollections.Select(a => new UserSyncSendData.Registrations.Collection(a.ObjectID, a.CollectionSlotClientID, a.CollectionSize, a.OutfitClientIDs)));
            removalsData.Collections.AddRange(registrationData.RemovedCollections.Select(a => a.ObjectID));


            for (int i = 0; i < request.Changes.Count; i++)
            {
                SyncChange change = request.Changes[i];
                
                switch (change.Type)
                {
                    case SyncChangesType.Collection:
                    case SyncChangesType.CollectionOutfit:
                        PlayerCollectionSlot collection = UserManager.LocalPlayer.GetCollectionByClientId(change.ObjectID) as PlayerCollectionSlot;
                        
                        // Search for the Collection Change
                        var collectionData = sendData.DataChanges.CollectionChangeData.Find(a => a.CollectionClientID == change.ObjectID);

                        if (collectionData == null)
                        {
                            collectionData = new UserSyncSendData.Modifications.CollectionChange(collection.SlotID, collection.CollectionClientID, collection.CollectionServerID, (int)collection.CollectionStatus);
                            sendData.DataChanges.CollectionChangeData.Add(collectionData);
                        }

                        // Plain Collection changes only make sure the collection entry exists;
                        // CollectionOutfit changes also register the given outfit.
                        if (change.Type == SyncChangesType.CollectionOutfit)
                        {
                            collectionData.RegisterOutfit(collection.GetOutfitByClientID(change.SubObjectID));
                        }
                        break;

                    case SyncChangesType.ActiveLookSlot:
                        PlayerLookSlot slot = UserManager.LocalPlayer.GetLookSlot(change.ObjectID) as PlayerLookSlot;
                        
                        // Search for the Look Slot Change (if exists)
                        var lookSlot = sendData.DataChanges.LookSlotChangeData.Find(a => a.SlotID == change.ObjectID);

                        if (lookSlot == null)
                        {
                            lookSlot = new UserSyncSendData.Modifications.LookSlotChange(slot.SlotID);
                            sendData.DataChanges.LookSlotChangeData.Add(lookSlot);
                        }

                        lookSlot.IsActiveSlot = true;
                        break;

                    case SyncChangesType.LookSlotOutfit:
                        PlayerLookSlot lookOutfit = UserManager.LocalPlayer.GetLookSlot(change.ObjectID) as PlayerLookSlot;

                        // Search for the Look Slot Change (if exists)
                        var outfitData = sendData.DataChanges.LookSlotChangeData.Find(a => a.SlotID == change.ObjectID);

                        if (outfitData == null)
                        {
                            outfitData = new UserSyncSendData.Modifications.LookSlotChange(lookOutfit.SlotID);
                            sendData.DataChanges.LookSlotChangeData.Add(outfitData);
                        }

                        // Set the appropriate cloth
                        if (change.SubObjectID == 1) outfitData.LookOutfit = lookOutfit.LookOutfit;
                        else if (change.SubObjectID == 2) outfitData.ClothOutfit = lookOutfit.ClothOutfit;
                        break;

                    case SyncChangesType.LookSlotPreset:
                        PlayerLookSlot lookSlot2 = UserManager.LocalPlayer.GetLookSlot(change.ObjectID) as PlayerLookSlot;

                        // Search for the Look Slot Change (if exists)
                        var lookPreset = sendData.DataChanges.LookSlotChangeData.Find(a => a.SlotID == change.ObjectID);

                        if (lookPreset == null)
                        {
                            lookPreset = new UserSyncSendData.Modifications.LookSlotChange(lookSlot2.SlotID);
                            sendData.DataChanges.LookSlotChangeData.Add(lookPreset);
                        }

                        lookPreset.LookPresets = lookSlot2.PresetData;
                        break;

                    case SyncChangesType.ApartmentBackground:
                        // Only one background ID is sent, so when there are several background
                        // changes the last one wins.
                        sendData.DataChanges.ApartmentBackgroundChangeId = change.ObjectID;
                        break;

                    default:
                        break;
                }
            }


            return sendData;
        }
        #endregion  // Syncing

        #region ISavable Methods

        /// <summary>
        /// Writes nothing while inactive. The current request is written first if it has unqueued
        /// changes, followed by the whole queue, including requests that are in flight.
        /// </summary>
        public void Save(ISaveManager save)
        {
            if (!isActive) { return; }

            // The current request is also added along in order to save the game state at its current level
            SyncRequest currentRequest = RequestBuilder.CurrentRequest;
            List<SyncRequest> allRequests = new List<SyncRequest>();

            if (currentRequest.HasAnyChange && !requests.Contains(currentRequest))
            {
                allRequests.Add(currentRequest);
            }

            allRequests.AddRange(requests);

            string jsonString = JsonSerializer.SerializeArray("requests", allRequests, true);
            FileWriter.WriteAllText(FilePaths.SyncFilePath(), jsonString, true, BackupMode.Full);
        }

        /// <summary>
        /// Returns false only when the file read fails; a file without a readable requests array
        /// still returns true and leaves the queue and builder unchanged.
        /// </summary>
        public bool Load(ISaveManager save)
        {
            string jsonString;
            FileReadResult readResult = FileReader.ReadAllText(FilePaths.SyncFilePath(), out jsonString, FileHeaderMode.Normal);
            if (readResult != FileReadResult.OK) { return false; }

            SerializedObject serializedObject = new SerializedObject(jsonString, string.Empty);

            SyncRequest[] allRequests = null;
            if (serializedObject.TrySetArray("requests", ref allRequests, false))
            {
                if (allRequests.Length > 0)
                {
                    // Example: if the last saved request has ID 5, nextRequestID becomes 6 and the
                    // builder created below gets ID 7.
                    nextRequestID = allRequests[allRequests.Length - 1].RequestID + 1;
                    requests.AddRange(allRequests);
                }
                // The builder is replaced even when the array is empty, so the builder from Awake
                // is discarded after any successful parse.
                RequestBuilder = NewRequestBuilder();
            }

            return readResult == FileReadResult.OK;
        }
        
        #endregion  // ISavable
        
        #region IResetable Methods

        /// <summary>
        /// Called through the ResetManager registration made in Awake. It clears the builder and
        /// waiting requests, and saves if anything was discarded.
        /// </summary>
        public void Reset()
        {
            ClearCurrentChanges();
        }

        #endregion  // IResetable Methods
    }
}
