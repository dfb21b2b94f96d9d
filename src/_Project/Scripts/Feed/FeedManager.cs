/*
 * Singleton Unity component that drives the regular feed: it gets a batch of entries from the
 * backend, passes it to callers, sends back the liked showcase IDs and credits the resulting
 * rewards to the local player. Awake restores or creates the daily reward record and Start
 * restores a saved batch, both registered with SaveManager so they are persisted. RequestBatch
 * serves the held batch until it is submitted or empty, otherwise it requests a new one behind a
 * loading popup and CreateBatch installs the result. SubmitBatch keeps a single-use callback that
 * BatchSubmittedCallback calls exactly once after a response, with the reward on success or null
 * on failure.
 */
using System;
using UnityEngine;

using Backend.Feed;
using Backend.IO;
using Backend.Requests;
using Backend.Serialization;
using Fashionista.Events;
using Fashionista.Game;
using Fashionista.GUI;
using Fashionista.GUI.Popups;
using Fashionista.Helpers;
using Fashionista.Users;

using RequestResult = Backend.Requests.RequestResult;

namespace Fashionista.Feed
{
    public class FeedManager : MonoBehaviour, ISavable, IResetable
    {
        // Types
        public class LocalFeedData : IJsonSerializable
        {
            /// <summary>
            /// MinValue marks that nothing was rewarded on the current UTC day; UpdateLocalFeedData
            /// restores it on a day change.
            /// </summary>
            public DateTime lastFullReward = DateTime.MinValue;
            /// <summary>
            /// Rewarded submissions today, forced to 1 or 2 by BatchSubmittedCallback; 0 means none
            /// so far.
            /// </summary>
            public int      rewardCount    = 0;


            public void Serialize(IJsonSerializer serializer)
            {
                // The sentinel is not serialized, so reading back a record without the key leaves
                // the MinValue initializer in place.
                if (lastFullReward != DateTime.MinValue)
                    serializer.WriteValue(JsonFields.FEED_LOCAL_DATETIME, lastFullReward);

                serializer.WriteValue(JsonFields.FEED_LOCAL_REWARD_COUNT, rewardCount);
            }

            public void Deserialize(SerializedObject jsonObject)
            {
                // Keys missing from the JSON leave the defaults above unchanged.
                jsonObject.TrySetValue(JsonFields.FEED_LOCAL_DATETIME, ref lastFullReward);
                jsonObject.TrySetValue(JsonFields.FEED_LOCAL_REWARD_COUNT, ref rewardCount);
            }
        }


        // Singleton
        public static FeedManager Instance
        {
            get;
            private set;
        }

        // Properties
        public int RewardCount
        {
            get
            {
                return feedData.rewardCount;
            }
        }

        public bool HasDiamondRewards
        {
            get
            {
                // Holds only before the first rewarded submission of the day, because each success
                // leaves rewardCount at 1 or higher.
                return feedData.rewardCount == 0;
            }
        }

        // Fields
        private LocalFeedData feedData;
        /// <summary>
        /// Whenever this is replaced or cleared the old batch is first unregistered from
        /// SaveManager, so only the held batch is saved.
        /// </summary>
        private FeedBatch         feedBatch;

        /// <summary>
        /// Filled in by RequestBatch and invoked by CreateBatch once the fetch completes.
        /// </summary>
        private FeedBatchCompleteCallback       completeCallback;
        /// <summary>
        /// Invoked at most once per SubmitBatch, then cleared in RewardCallback.
        /// </summary>
        private Action<FeedReward, bool>     rewardCallback;

        /// <summary>
        /// Both response handlers remove this popup first.
        /// </summary>
        private BasicPopup                      loadingPopup;


        private void Awake()
        {
            if (Instance != null)
            {
                // An extra instance only logs; Instance keeps the first and this one initializes
                // nothing.
                Debug.LogError("[FeedManager]: Multiple instances detected!");
                return;
            }

            Instance = this;

            if (feedData == null)
            {
                // A record with no reward today replaces a failed load.
                if (!SaveManager.Instance.LoadObject(this))
                    feedData = new LocalFeedData();

                // Discards a count from a previous UTC day before RewardCount or HasDiamondRewards
                // is read.
                UpdateLocalFeedData();
                SaveManager.Instance.Register(this);
            }
        }

        private void Start()
        {
            var loadedBatch = new FeedBatch();
            if (SaveManager.Instance.LoadObject(loadedBatch))
            {
                SaveManager.Instance.Register(loadedBatch);
                feedBatch = loadedBatch;
            }

            var loadedBatch2 = new FeedBatch();
            // The second load is attempted only when the first did not produce a batch.
            if (feedBatch == null && SaveManager.Instance.LoadObject(loadedBatch2))
            {
                SaveManager.Instance.Register(loadedBatch2);
                feedBatch = loadedBatch2;
            }

            // Register to the manager.

            ResetManager.Register(this);
        }


        /// <summary>
        /// completeCallback runs on every outcome; on failure it gets the batch held before the
        /// request, which may be null.
        /// </summary>
        private void CreateBatch(FeedGetBatchResultData resultData, RequestError requestError, BackendError backendError)
        {
            if (requestError == RequestError.OK && backendError == BackendError.OK)
            {
                FeedGetBatchResultData.FeedEntry[] resultEntries = resultData.FeedEntries;

                // Unregistering first keeps the discarded batch from being saved again.
                if (feedBatch != null)
                    SaveManager.Instance.Unregister(feedBatch);

                feedBatch = new FeedBatch(resultEntries);
                SaveManager.Instance.Register(feedBatch);
            }

            if (completeCallback != null)
                completeCallback(feedBatch, requestError, backendError);
        }

        private void RequestBatchCallback(RequestResult result)
        {
            PopupManager.Instance.RemovePopup(loadingPopup, false);

            FeedGetBatchResultData feedGetBatchResultData;
            // Parsing happens regardless of the transport error; CreateBatch only reads the result
            // when both errors are OK.
            var backendError = RequestParser.FeedGetBatch(result.Json, out feedGetBatchResultData);
            CreateBatch(feedGetBatchResultData, result.Error, backendError);
        }

        private void BatchSubmittedCallback(RequestResult result)
        {
            PopupManager.Instance.RemovePopup(loadingPopup, false);

            // Request and backend failures both answer the caller with a null reward and false.
            if (result.Error != RequestError.OK)
            {
                Debug.LogErrorFormat("[FeedManager:BatchSubmittedCallback]: Request error: {0}", result.Error);
                RewardCallback(null, false);
                return;
            }

            FeedSubmitResultData feedSubmitResultData;
            var backendError = RequestParser.FeedSubmit(result.Json, out feedSubmitResultData);

            if (backendError != BackendError.OK)
            {
                Debug.LogErrorFormat("[FeedManager:BatchSubmittedCallback]: Backend error: {0}", backendError);
                RewardCallback(null, false);
                return;
            }

            Debug.LogFormat("[FeedManager]: You got a reward: {0} Gems {1} Cash {2} Fans & {3} Fame!!!", feedSubmitResultData.GemsReward, feedSubmitResultData.CashReward, feedSubmitResultData.FansReward, feedSubmitResultData.FameReward);

            // Display is queued for cash, gems and fame only; fans and runway tickets are added to
            // the player silently.
            PresentationManager.Instance.Enqueue(PlayerDataStat.Cash, feedSubmitResultData.CashReward);
            PresentationManager.Instance.Enqueue(PlayerDataStat.Gems, feedSubmitResultData.GemsReward);
            PresentationManager.Instance.Enqueue(PlayerDataStat.Fame, feedSubmitResultData.FameReward);

            var player = UserManager.LocalPlayer;
            player.AddCash(feedSubmitResultData.CashReward);
            player.AddAdditionalFans(feedSubmitResultData.FansReward);
            player.AddGems(feedSubmitResultData.GemsReward);
            player.AddFame(feedSubmitResultData.FameReward);
            player.AddRunwayTickets(feedSubmitResultData.RunwayTicketsReward);

            // Applied first so that on a new UTC day the count restarts from 0 before it is
            // incremented.
            UpdateLocalFeedData();

            // Only the first rewarded submission of the day sets this; later ones keep its date
            // for the day check.
            if (feedData.lastFullReward == DateTime.MinValue)
                feedData.lastFullReward = DateTime.UtcNow;

            feedData.rewardCount++;

            // Gems or fame force the count to 1, anything else leaves it at 2 or more: from 0 the
            // increment gives 1, kept with gems or raised to 2 without; from 2 it becomes 3 and
            // stays.
            if (feedSubmitResultData.GemsReward > 0 || feedSubmitResultData.FameReward > 0)
            {
                feedData.rewardCount = 1;
            }
            else if (feedData.rewardCount <= 1)
            {
                feedData.rewardCount = 2;
            }

            // A submitted batch makes RequestBatch fetch a new one next time.
            feedBatch.SetSubmitted(true);
            RewardCallback(new FeedReward(feedSubmitResultData.CashReward, feedSubmitResultData.FansReward, feedSubmitResultData.GemsReward, feedSubmitResultData.FameReward), true);
        }

        private void RewardCallback(FeedReward reward, bool success)
        {
            if (rewardCallback != null)
            {
                rewardCallback(reward, success);
                // Cleared after the call so a stale response cannot reach a caller already
                // answered.
                rewardCallback = null;
            }
        }


        public void SubmitBatch(Action<FeedReward, bool> callback)
        {
            // Saved before the null check so even this failure is reported through RewardCallback.
            rewardCallback = callback;

            if (feedBatch == null)
            {
                Debug.LogErrorFormat("[FeedManager:SubmitBatch]: Tried to submit, but the feed batch is null!");
                RewardCallback(null, false);
                return;
            }

            var entries = feedBatch.AsReadOnly();
            var entriesCount = entries.Count;
            int[] likedIds = new int[entriesCount];

            for (int i = 0; i < entriesCount; i++)
            {
                // Liked showcase ID per entry in batch order, or -1 for an entry without a like,
                // e.g. [a, -1] for two entries with only the first voted.
                likedIds[i] = entries[i].LikedShowcaseId;
            }

            loadingPopup = LoadingPopup.Create(false);
            RequestBuilder.FeedSubmit(new FeedSubmitSendData(likedIds), BatchSubmittedCallback);
        }

        public void RequestBatch(FeedBatchCompleteCallback callback)
        {
            // A new request is made when the batch is missing, submitted or empty; otherwise the
            // held batch is handed back synchronously with OK errors.
            if (feedBatch == null || (feedBatch != null && (feedBatch.IsSubmitted || feedBatch.Count == 0)))
            {
                loadingPopup = LoadingPopup.Create(false);
                RequestBuilder.FeedGetBatch(RequestBatchCallback);
                // Set after sending; CreateBatch reads it when the response is handled.
                completeCallback = callback;
            }
            else if (callback != null)
            {
                callback(feedBatch, RequestError.OK, BackendError.OK);
            }
        }

        /// <summary>
        /// Clears only the batch and its save registration; the daily reward record survives.
        /// </summary>
        public void Reset()
        {
            if (feedBatch != null)
            {
                SaveManager.Instance.Unregister(feedBatch);
                feedBatch = null;
            }
        }


        public void UpdateLocalFeedData()
        {
            // Is new day?
            if (feedData.lastFullReward.Date != DateTime.UtcNow.Date)
            {
                // A MinValue date never equals today's, so with no reward recorded yet the count
                // is also zeroed here.
                feedData.lastFullReward = DateTime.MinValue;
                feedData.rewardCount    = 0;
            }
        }


        // ISavable
        public void Save(ISaveManager save)
        {
            // Stored under FEED_LOCAL_DATA in a file separate from the batch file.
            save.SaveToFile(FilePaths.FeedDataFilePath(), JsonFields.FEED_LOCAL_DATA, feedData);
        }

        public bool Load(ISaveManager save)
        {
            // A successful load replaces feedData through the ref parameter, which Awake checks
            // before creating a new record.
            return save.TryLoadFromFile(FilePaths.FeedDataFilePath(), JsonFields.FEED_LOCAL_DATA, ref feedData);
        }
    }
}
