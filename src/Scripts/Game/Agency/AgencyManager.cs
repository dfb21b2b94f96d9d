/*
 * Singleton that caches agency voting data from the backend and persists it through SaveManager.
 * It keeps two arrays. voteEntries is the batch fetched by GetUnratedEntries and sent back by
 * SubmitCurrentEntries. ratedEntries is fetched by GetRatedEntries and claimed by
 * CollectRatedRequests. Each public request stores its callback in a field, answers from the cache
 * when that cache is still usable, and otherwise parses the backend response. After a submit or
 * collect response, the relevant cache is cleared and saved immediately.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Backend.IO;
using Backend.Requests;
using Backend.Serialization;
using Fashionista.Cache;
using Fashionista.Collections;
using Fashionista.Helpers;
using Fashionista.Users;
using UnityEngine;

namespace Fashionista.Game.Agency
{
    public class AgencyManager : MonoBehaviour, ISavable
    {
        /// <summary>
        /// There is one callback slot per request kind. A second call before the first response
        /// replaces the callback, so only the latest caller is notified.
        /// </summary>
        private Action<AgencyVoteEntry[], RequestCallbackResult> onGetUnratedEntriesComplete;
        private Action<int, RequestCallbackResult> onSubmitVotesCallback;
        private Action<AgencyRatedEntry[], RequestCallbackResult> onGetRatedCallback;
        private Action<int, RequestCallbackResult> onGetCollectCallback;
        private AgencyRatedEntry[] ratedEntries;
        private AgencyVoteEntry[] voteEntries;

        public static AgencyManager Instance { get; private set; }

        public int EntriesCount
        {
            // Counts every cached entry, whether rated or not.
            get { return voteEntries == null ? 0 : voteEntries.Length; }
        } 

        private void Awake()
        {
            // A duplicate instance logs an error and returns without registering, so Instance
            // keeps pointing at the first one.
            if (Instance != null)
            {
                Debug.LogError("[AgencyManager]: Multiple instances detected!");
                return;
            }

            Instance = this;

            // Registers first and then loads, so both arrays are restored from the agency data
            // file before any request is made.
            SaveManager.Instance.Register(this);
            SaveManager.Instance.LoadObject(this);
        }

        /// <summary>
        /// Only a null or empty batch triggers a fetch. A batch whose entries are all rated is
        /// still non-empty, so it is served from the cache, filtered down to zero unrated entries,
        /// until it is submitted.
        /// </summary>
        private bool ShouldRequestNewEntries()
        {
            if (voteEntries == null)
                return true;

            if (voteEntries.Length == 0) 
                return true;

            return false;
        }
        
        private bool ShouldRequestNewRatedEntries()
        {
            if (ratedEntries == null) 
                return true;
            
            if (ratedEntries.Length == 0) 
                return true;
            
            // Refetches when the cached count differs from
            // AgencyCollectCache.NumShowcasesToCollect. For example, 3 cached entries against 4
            // expected sends a new request.
            if (AgencyCollectCache.NumShowcasesToCollect != ratedEntries.Length) 
                return true;
            
            return false;
        }  

        public void GetUnratedEntries(Action<AgencyVoteEntry[], RequestCallbackResult> onGetEntriesComplete)
        {
            // The callback is stored before either branch runs. In the cached branch it is invoked
            // synchronously, before this method returns.
            onGetUnratedEntriesComplete = onGetEntriesComplete;

            if (ShouldRequestNewEntries())
            {
                RequestBuilder.AgencyGetBatch(OnAgencyGetBatchComplete);
            }
            else
            {
                //fetch only unrated entries
                AgencyVoteEntry[] unratedEntries = Array.FindAll(voteEntries, a => !a.HasRated);
                GetUnratedEntriesComplete(unratedEntries, RequestCallbackResult.Ok);
            }
        }

        /// <summary>
        /// The number of entries already rated. For example, 5 entries with 2 rated gives 2, and no
        /// batch gives 0.
        /// </summary>
        public int GetProgress()
        {
            if (voteEntries == null)
                return 0;

            return voteEntries.Count(a => a.HasRated);
        }

        /// <summary>
        /// Needs a cached batch, because voteEntries must not be null here. Every entry is sent,
        /// rated or not, with its rating taken from GetRating.
        /// </summary>
        public void SubmitCurrentEntries(Action<int, RequestCallbackResult> onSubmitVotesCallback)
        {
            this.onSubmitVotesCallback = onSubmitVotesCallback;

            AgencySubmitSendData.AgencyRating[] ratings = new AgencySubmitSendData.AgencyRating[voteEntries.Length];

            for (int i = 0; i < voteEntries.Length; i++)
            {
                AgencyVoteEntry entry = voteEntries[i];
                AgencySubmitSendData.AgencyRating rating = new AgencySubmitSendData.AgencyRating(entry.ShowcaseId, entry.GetRating());
                ratings[i] = rating;
            }

            AgencySubmitSendData sendData = new AgencySubmitSendData(ratings);
            RequestBuilder.AgencySubmit(sendData, OnAgencySubmitEntriesComplete);
        }

        private void OnAgencyGetBatchComplete(RequestResult result)
        {
            if (result.Error != ErrorType.NoError)
            {
                // A request-level failure reports an empty array and leaves any existing cache
                // untouched.
                GetUnratedEntriesComplete(new AgencyVoteEntry[0], RequestCallbackResult.RequestError(result.Error));
                return;
            }

            AgencyGetBatchResultData data;
            BackendError error = RequestParser.AgencyGetBatch(result.Json, out data);

            if (error != BackendError.NoError)
            {
                GetUnratedEntriesComplete(new AgencyVoteEntry[0], RequestCallbackResult.BackendError(error));
                return;
            }

            List<AgencyVoteEntry> entries = new List<AgencyVoteEntry>();

            for (int i = 0; i < data.AgencyEntries.Length; i++)
            {
                AgencyGetBatchResultData.AgencyEntry entry = data.AgencyEntries[i];

                // Each User is built with only the single look slot included in the response.
                User modelToVote = new User(entry.Model.UserData, new [] {entry.Model.LookSlot}); 
                User ownerUser = new User(entry.Owner.UserData, new [] {entry.Owner.LookSlot}); 

                entries.Add(new AgencyVoteEntry(ownerUser, modelToVote, entry.ShowcaseId));
            }

            // The cache and the callback receive separate arrays from two ToArray calls.
            this.voteEntries = entries.ToArray();

            GetUnratedEntriesComplete(entries.ToArray(), RequestCallbackResult.Ok);
        }

        private void OnAgencySubmitEntriesComplete(RequestResult result)
        {
            if (result.Error != ErrorType.NoError)
            {
                SubmitEntriesComplete(0, RequestCallbackResult.RequestError(result.Error));
                return;
            }

            AgencySubmitResultData data;
            BackendError error = RequestParser.AgencySubmit(result.Json, out data);

            // The batch is cleared and saved even when parsing reports a backend error, so the
            // next GetUnratedEntries fetches a fresh batch. Only a request-level failure keeps the
            // batch for a retry.
            voteEntries = null;

            //Save right away instead of waiting for the background save
            SaveManager.Instance.ManualSave(this);

            if (error != BackendError.NoError)
            {
                SubmitEntriesComplete(0, RequestCallbackResult.BackendError(error));
                return;
            }

            SubmitEntriesComplete(data.Fans, RequestCallbackResult.Ok);
        }

        private void GetUnratedEntriesComplete(AgencyVoteEntry[] entries, RequestCallbackResult callbackResult)
        {
            if (onGetUnratedEntriesComplete != null)
            {
                onGetUnratedEntriesComplete(entries, callbackResult);
            }
        }

        private void SubmitEntriesComplete(int fans, RequestCallbackResult callbackResult)
        {
            if (onSubmitVotesCallback != null)
            {
                onSubmitVotesCallback(fans, callbackResult);
            }
        }

        public void GetRatedEntries( Action<AgencyRatedEntry[], RequestCallbackResult> callback)
        {
            onGetRatedCallback = callback;
            
            // The callback is stored before either branch runs. In the cached branch it receives
            // the cached array itself, synchronously.
            if (ShouldRequestNewRatedEntries())
                RequestBuilder.AgencyGetRated(OnGetRatedCallback);
            else
            {
                GetRatedComplete(ratedEntries, RequestCallbackResult.Ok);
            }
        }

        private void OnGetRatedCallback(RequestResult result)
        {
            if (result.Error != ErrorType.NoError)
            {
                GetRatedComplete(new AgencyRatedEntry[0], RequestCallbackResult.RequestError(result.Error));
                return;
            }

            AgencyGetRatedResultData data;
            BackendError error = RequestParser.AgencyGetRated(result.Json, out data);

            if (error != BackendError.NoError)
            {
                // A parse error discards the cached rated entries, while a request error above
                // keeps them.
                ratedEntries = null;
                GetRatedComplete(new AgencyRatedEntry[0], RequestCallbackResult.BackendError(error));
                return;
            }

            AgencyRatedEntry[] entries = new AgencyRatedEntry[data.AgencyEntries.Length];
            for (int i = 0; i < entries.Length; i++)
            {
                AgencyGetRatedResultData.AgencyEntry entry = data.AgencyEntries[i];

                User ratedModel = new User(entry.Model.UserData, new []{ entry.Model.LookSlot });

                entries[i] = new AgencyRatedEntry(ratedModel, entry.StarRating, entry.ShowcaseId);
            }

            this.ratedEntries = entries;
            GetRatedComplete(this.ratedEntries, RequestCallbackResult.Ok);

        }

        private void GetRatedComplete(AgencyRatedEntry[] entries, RequestCallbackResult callbackResult)
        {
            if (onGetRatedCallback != null)
            {
                onGetRatedCallback(entries, callbackResult);
            }
        }

        public void CollectRatedRequests(Action<int, RequestCallbackResult> callback)
        {
            onGetCollectCallback = callback;

            // With no rated entries cached, the callback gets AgencyRatedEntriesNotFound without
            // any backend request.
            if (ratedEntries != null)
            {
                // Sends one (ShowcaseId, model ID) pair for each cached rated entry.
                AgencyCollectSendData.AgencyRating[] ratings = Array.ConvertAll(ratedEntries, x => new AgencyCollectSendData.AgencyRating(x.ShowcaseId, x.Model.ID));
                RequestBuilder.AgencyCollect(new AgencyCollectSendData(ratings), OnCollectCallback);
            }
            else
            {
                onGetCollectCallback(0, RequestCallbackResult.BackendError(BackendError.AgencyRatedEntriesNotFound));
            }
        }

        private void OnCollectCallback(RequestResult result)
        {
            if (result.Error != ErrorType.NoError)
            {
                CollectRatedComplete(0, RequestCallbackResult.RequestError(result.Error));
                return;
            }

            AgencyCollectResultData data;
            BackendError error = RequestParser.AgencyCollect(result.Json, out data);

            // The same clear-and-save pattern as submit. AgencyCollectCache.RatingsCollected runs
            // only when parsing succeeds.
            this.ratedEntries = null;
                
            SaveManager.Instance.ManualSave(this);
            
            if (error != BackendError.NoError)
            {
                CollectRatedComplete(0, RequestCallbackResult.BackendError(error));
                return;
            }
            
            AgencyCollectCache.RatingsCollected();
            CollectRatedComplete(data.Stars, RequestCallbackResult.Ok);
        }

        private void CollectRatedComplete(int stars, RequestCallbackResult callbackResult)
        {
            if (onGetCollectCallback != null)
            {
                onGetCollectCallback(stars, callbackResult);
            }
        }
        
        /// <summary>
        /// Both arrays go to the same file under separate fields, as they currently are, including
        /// null.
        /// </summary>
        public void Save(ISaveManager save)
        {
            SaveFile saveFile = new SaveFile(FilePaths.AgencyDataFilePath());

            saveFile.AddArray(JsonFields.AGENCY_ENTRIES, this.voteEntries);
            saveFile.AddArray(JsonFields.AGENCY_RATED_ENTRIES, this.ratedEntries);

            save.SaveToFile(saveFile, JsonSerializerMode.Normal, BackupMode.Full);
        }

        /// <summary>
        /// Rated entries are loaded first. Because of the short-circuit &amp;&amp;, a failed load
        /// there skips the vote entries and returns false.
        /// </summary>
        public bool Load(ISaveManager save)
        {
            return save.TryLoadFromFile(FilePaths.AgencyDataFilePath(), JsonFields.AGENCY_RATED_ENTRIES, ref ratedEntries)
            &&
            save.TryLoadFromFile(FilePaths.AgencyDataFilePath(), JsonFields.AGENCY_ENTRIES, ref voteEntries);
        }

    }
}
