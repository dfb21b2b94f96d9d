/*
 * Keeps one last-known timestamp per PrefetchType and, once activated, sends them all to the
 * backend in a user prefetch request every 60 seconds, storing the timestamps the server returns.
 * Entries are loaded from a save file in Start, written back whenever SaveManager saves, and reset
 * to the Unix epoch by ResetManager. Only one request is in flight at a time, because isSyncing
 * blocks the timer until OnPrefetchCallback runs. Flush forces a request, or joins the one in
 * flight, and runs its callback once that request finishes, whether it succeeded or failed.
 * Successful responses are broadcast as a PrefetchDataReceived event.
 */
using Backend.IO;
using Backend.Requests;
using Backend.Serialization;
using Fashionista.Events;
using Fashionista.Helpers;
using Fashionista.Syncing.Internal;
using Foundation.Events;
using System;
using UnityEngine;

namespace Fashionista.Syncing
{
    public class PrefetchManager : MonoBehaviour, ISavable, IResetable
    {
        /// <summary>
        /// One saved timestamp for one prefetch type; a default-constructed entry starts at the
        /// Unix epoch before Deserialize reads the saved value.
        /// </summary>
        private class PrefetchEntry : IJsonSerializable
        {
            public PrefetchType Type;
            public DateTime Timestamp;

            public PrefetchEntry()
            {
                Timestamp = DateTimeUtility.UnixZero();
            }

            public PrefetchEntry(PrefetchType type, DateTime time)
            {
                Type = type;
                Timestamp = time;
            }

            public void Serialize(IJsonSerializer serializer)
            {
                serializer.WriteValue(JsonFields.PREFETCH_TYPE, (int)Type);
                serializer.WriteValue(JsonFields.PREFETCH_TIMESTAMP, Timestamp);
            }

            public void Deserialize(SerializedObject jsonObject)
            {
                int value = 0;
                // The type is cast from value whatever TrySetValue returned, so it falls back to 0
                // if nothing was written.
                jsonObject.TrySetValue(JsonFields.PREFETCH_TYPE, ref value);
                Type = (PrefetchType)value;

                jsonObject.TrySetValue(JsonFields.PREFETCH_TIMESTAMP, ref Timestamp);
            }
        }

        /// <summary>
        /// Seconds between automatic sends.
        /// </summary>
        private const double SEND_INTERVAL = 60d;

        /// <summary>
        /// Private. The static properties below read through it and throw a NullReferenceException
        /// if no instance exists.
        /// </summary>
        private static PrefetchManager Instance { get; set; }

        public static bool IsActivated 
        { 
            get { return Instance.isActivated; } 
        }

        public static bool IsSyncing 
        { 
            get { return Instance.isSyncing; } 
        }

        public static bool IsFlushing
        { 
            // True from a successful Flush call until its callback has run.
            get { return Instance.flushCallback != null; } 
        }

        private bool isActivated;
        private bool isSyncing;
        private DateTime lastSend;
        private TimeSpan sendInterval;
        private PrefetchFlushCallback flushCallback;
        private PrefetchEntry[] prefetchEntries;

        private void Awake()
        {
            // A duplicate destroys only this component, not its GameObject.
            if (Instance != null)
            {
                Debug.LogError("[PrefetchManager] Duplicate instance");
                Destroy(this);
                return;
            }

            Instance = this;
        }

        private void Start()
        {
            // Loads saved entries before registering for saves. If nothing is loaded,
            // SetupPrefetch creates the entries on activation.
            SaveManager.Instance.LoadObject(this);
            SaveManager.Instance.Register(this);
            
            ResetManager.Register(this);
        }

        private void OnDestroy()
        {
            // During application quit the managers are not unregistered.
            if (ApplicationUtility.IsQuitting) { return; }

            SaveManager.Instance.Unregister(this);
            
            ResetManager.Unregister(this);
        }

        public static void Activate()
        {
            Instance.SetupPrefetch();
        }

        private void SetupPrefetch()
        {
            // Repeat calls do nothing, and the timer is not restarted.
            if(isActivated)
            {
                return;
            }

            // Saved data whose entry count differs from the number of PrefetchType names is
            // discarded, and every entry restarts at the Unix epoch. For example, a saved array
            // one entry short resets all timestamps, not just the new one.
            if (prefetchEntries == null || prefetchEntries.Length != Enum.GetNames(typeof(PrefetchType)).Length)
            {
                CreatePrefetchEntries();
            }

            sendInterval = TimeSpan.FromSeconds(SEND_INTERVAL);
            // Starting the clock now means the first automatic send comes a full interval after
            // activation.
            lastSend = DateTime.UtcNow;
            isActivated = true;
        }

        private void CreatePrefetchEntries()
        {
            DateTime zeroDate = DateTimeUtility.UnixZero();
            var values = (PrefetchType[])Enum.GetValues(typeof(PrefetchType));
            prefetchEntries = new PrefetchEntry[values.Length];

            for (int i = 0; i < values.Length; i++)
            {
                prefetchEntries[i] = new PrefetchEntry(values[i], zeroDate);
            }
        }

        private void Update()
        {
            // The timer is paused while a request is in flight. Because lastSend marks when the
            // previous request started, a slow reply can be followed by the next send immediately.
            if (!isActivated || isSyncing)
            {
                return;
            }

            DateTime now = DateTime.UtcNow;
            if (lastSend + sendInterval <= now)
            {
                lastSend = now;
                Send();
            }
        }

        public static bool Flush(PrefetchFlushCallback callback)
        {
            if (!IsActivated)
            {
                Debug.LogError("[PrefetchManager] Not activated");
                return false;
            }

            if (IsFlushing)
            {
                Debug.LogWarning("[PrefetchManager] Already flushing..");
                return false;
            }

            // If a request is already in flight, Flush waits for it instead of sending a second
            // one; otherwise it sends now and restarts the interval timer.
            if (!IsSyncing)
            {
                Instance.lastSend = DateTime.UtcNow;
                Instance.Send();
            }
            
            // Runs once from TriggerFlushCallback when the current request completes or fails.
            Instance.flushCallback = callback;
            return true;
        }

        private void Send()
        {
            var data = new UserPrefetchSendData();
            for (int i = 0; i < prefetchEntries.Length; i++)
            {
                var entry = prefetchEntries[i];
                // Each entry's timestamp goes into the request field for its type; a type with no
                // case here leaves that field at its default.
                switch (entry.Type)
                {
                    case PrefetchType.FriendList: data.FriendList = entry.Timestamp; break;
                    case PrefetchType.RecommendedFriends: data.RecommendedFriends = entry.Timestamp; break;
                    case PrefetchType.LikedUsers: data.LikedUsers = entry.Timestamp; break;
                    case PrefetchType.EnlistedFriends: data.EnlistedFriends = entry.Timestamp; break;
                    case PrefetchType.EnlistedRecommendedFriends: data.EnlistedRecommendedFriends = entry.Timestamp; break;
                    case PrefetchType.EnlistedNPCs: data.EnlistedNPCs = entry.Timestamp; break;
                    case PrefetchType.EnlistmentsToCollect: data.EnlistmentsToCollect = entry.Timestamp; break;
                    case PrefetchType.GlobalToplists: data.GlobalToplists = entry.Timestamp; break;
                    case PrefetchType.SocialToplists: data.SocialToplists = entry.Timestamp; break;
                    case PrefetchType.AgencyRatingsToCollect: data.AgencyRatingsToCollect = entry.Timestamp; break;
                    case PrefetchType.CovergirlToplistFashionDaily: data.CovergirlToplistFashionDaily = entry.Timestamp; break;
                    case PrefetchType.CovergirlToplistFashionWeekly: data.CovergirlToplistFashionWeekly = entry.Timestamp; break;
                    case PrefetchType.CovergirlToplistFashionMonthly: data.CovergirlToplistFashionMonthly = entry.Timestamp; break;
                    case PrefetchType.CovergirlToplistFashionAlltime: data.CovergirlToplistFashionAlltime = entry.Timestamp; break;
                    case PrefetchType.CovergirlToplistBeautyDaily: data.CovergirlToplistBeautyDaily = entry.Timestamp; break;
                    case PrefetchType.CovergirlToplistBeautyWeekly: data.CovergirlToplistBeautyWeekly = entry.Timestamp; break;
                    case PrefetchType.CovergirlToplistBeautyMonthly: data.CovergirlToplistBeautyMonthly = entry.Timestamp; break;
                    case PrefetchType.CovergirlToplistBeautyAlltime: data.CovergirlToplistBeautyAlltime = entry.Timestamp; break;
                    case PrefetchType.CovergirlFashionReward: data.CovergirlFashionReward = entry.Timestamp; break;
                    case PrefetchType.CovergirlBeautyReward: data.CovergirlBeautyReward = entry.Timestamp; break;
                }
            }

            RequestBuilder.UserPrefetch(data, OnPrefetchCallback);
            // Update and Flush check this flag so that no second request is started while this one
            // is pending.
            isSyncing = true;
        }

        private void OnPrefetchCallback(RequestResult result)
        {
            // Cleared first so that timing resumes even when the response is an error.
            isSyncing = false;

            // On request or parse errors, the stored timestamps are kept and any flush callback
            // still runs.
            if (result.Error != RequestError.NoError)
            {
                Debug.LogErrorFormat("[PrefetchManager:OnPrefetchCallback] Request error {0}", result.Error);
                TriggerFlushCallback();
                return;
            }

            UserPrefetchResultData data;
            var error = RequestParser.UserPrefetch(result.Json, out data);
            if (error != BackendError.NoError)
            {
                Debug.LogErrorFormat("[PrefetchManager:OnPrefetchCallback] Backend error {0}", error);
                TriggerFlushCallback();
                return;
            }

            for (int i = 0; i < prefetchEntries.Length; i++)
            {
                var entry = prefetchEntries[i];
                DateTime prefetchedTime;
                switch (entry.Type)
                {
                    case PrefetchType.FriendList: prefetchedTime = data.FriendList.Timestamp; break;
                    case PrefetchType.RecommendedFriends: prefetchedTime = data.RecommendedFriends.Timestamp; break;
                    case PrefetchType.LikedUsers: prefetchedTime = data.LikedUsers.Timestamp; break;
                    case PrefetchType.EnlistedFriends:
                        // For the three enlisted types, an entry still at the Unix epoch stays
                        // there while the response lists no users, so the next request sends the
                        // epoch for it again.
                        if(entry.Timestamp == DateTimeUtility.UnixZero() && data.EnlistedFriends.ModelData.Users.Length == 0)
                        {
                            continue;
                        }
                        prefetchedTime = data.EnlistedFriends.Timestamp; 
                        break;
                    case PrefetchType.EnlistedRecommendedFriends:
                        if (entry.Timestamp == DateTimeUtility.UnixZero() && data.EnlistedRecommendedFriends.ModelData.Users.Length == 0)
                        {
                            continue;
                        }
                        prefetchedTime = data.EnlistedRecommendedFriends.Timestamp; 
                        break;
                    case PrefetchType.EnlistedNPCs:
                        if (entry.Timestamp == DateTimeUtility.UnixZero() && data.EnlistedNPCs.ModelData.Users.Length == 0)
                        {
                            continue;
                        }
                        prefetchedTime = data.EnlistedNPCs.Timestamp; 
                        break;
                    case PrefetchType.EnlistmentsToCollect: prefetchedTime = data.EnlistmentsToCollect.Timestamp; break;
                    case PrefetchType.GlobalToplists: prefetchedTime = data.GlobalToplists.Timestamp; break;
                    case PrefetchType.SocialToplists: prefetchedTime = data.SocialToplists.Timestamp; break;
                    case PrefetchType.AgencyRatingsToCollect: prefetchedTime = data.AgencyRatingsToCollect.Timestamp; break;
                    case PrefetchType.CovergirlToplistFashionDaily: prefetchedTime = data.CovergirlToplistFashionDaily.Timestamp; break;
                    case PrefetchType.CovergirlToplistFashionWeekly: prefetchedTime = data.CovergirlToplistFashionWeekly.Timestamp; break;
                    case PrefetchType.CovergirlToplistFashionMonthly: prefetchedTime = data.CovergirlToplistFashionMonthly.Timestamp; break;
                    case PrefetchType.CovergirlToplistFashionAlltime: prefetchedTime = data.CovergirlToplistFashionAlltime.Timestamp; break;
                    case PrefetchType.CovergirlToplistBeautyDaily: prefetchedTime = data.CovergirlToplistBeautyDaily.Timestamp; break;
                    case PrefetchType.CovergirlToplistBeautyWeekly: prefetchedTime = data.CovergirlToplistBeautyWeekly.Timestamp; break;
                    case PrefetchType.CovergirlToplistBeautyMonthly: prefetchedTime = data.CovergirlToplistBeautyMonthly.Timestamp; break;
                    case PrefetchType.CovergirlToplistBeautyAlltime: prefetchedTime = data.CovergirlToplistBeautyAlltime.Timestamp; break;
                    case PrefetchType.CovergirlFashionReward: prefetchedTime = data.CovergirlFashionReward.Timestamp; break;
                    case PrefetchType.CovergirlBeautyReward: prefetchedTime = data.CovergirlBeautyReward.Timestamp; break;

                    // Types with no case here keep their stored timestamp.
                    default: continue;
                }

                // Updated timestamps live only in memory until SaveManager next calls Save.
                if (entry.Timestamp != prefetchedTime)
                {
                    entry.Timestamp = prefetchedTime;
                }
            }

            // The event carries the full response, including the parts whose timestamps were not
            // taken.
            EventManager.Instance.Trigger(new PrefetchDataReceived(data));
            TriggerFlushCallback();
        }

        private void TriggerFlushCallback()
        {
            // The callback is cleared only after it returns, so a Flush called from inside it sees
            // IsFlushing, logs a warning and returns false.
            if(flushCallback != null)
            {
                flushCallback();
                flushCallback = null;
            }
        }

        void ISavable.Save(ISaveManager save)
        {
            // Writes the whole entry array, with a full backup.
            var file = new SaveFile(FilePaths.PrefetchDataFilePath());
            file.AddArray<PrefetchEntry>(JsonFields.PREFETCH_DATA, prefetchEntries);
            save.SaveToFile(file, JsonSerializerMode.Normal, BackupMode.Full);
        }

        bool ISavable.Load(ISaveManager save)
        {
            // Returns whether the file was read. SetupPrefetch replaces whatever was loaded if its
            // length does not match PrefetchType.
            return save.TryLoadFromFile<PrefetchEntry>(FilePaths.PrefetchDataFilePath(), JsonFields.PREFETCH_DATA, ref prefetchEntries);
        }

        void IResetable.Reset()
        {
            // Only the timestamps restart at the Unix epoch; activation, the timer, any request in
            // flight and a pending flush callback are left as they are.
            CreatePrefetchEntries();
        }
    }
}
