using UnityEngine;
using System.Collections.ObjectModel;
using Backend.Serialization;
using Backend.IO;
using Backend.Feed;
using Backend.Requests;
using Fashionista.Syncing;
using Fashionista.Helpers;

namespace Fashionista.BeautyFeed
{
    /// <summary>
    /// Contains a description of the data that was fetched from the backend and saved locally.
    /// </summary>
    public class BeautyFeedBatch : ISavable
    {
        /// <summary>
        /// storeData is the part written to disk. gameEntries is rebuilt from storeData.Entries on
        /// Load, so index i of both arrays must refer to the same entry.
        /// </summary>
        private FeedBatchStoreData storeData;
        private BeautyFeedGameEntry[] gameEntries;

        /// <summary>
        /// Leaves both fields null. Load must succeed before Count, CurrentIndex or voting are
        /// used, or they throw NullReferenceException.
        /// </summary>
        public BeautyFeedBatch()
        {
        }

        /// <summary>
        /// Stores whence the data came, where the batch was fetched
        /// </summary>
        public BeautyFeedBatch(FeedGetBatchResultData.FeedEntry[] resultEntries)
        {
            // An empty result array gives an empty batch. VoteAndProceed then returns false
            // straight away and IsLastEntry is never true.
            int gameEntryCount = resultEntries.Length;
            this.gameEntries = new BeautyFeedGameEntry[gameEntryCount];
            var dataEntries = new FeedDataEntry[gameEntryCount];
            for (int gameEntry = 0; gameEntry < gameEntryCount; gameEntry++)
            {

                var syncFeedEntry = resultEntries[gameEntry];

                var syncFeedShowcases = syncFeedEntry.ShowcasePair;
                var dataFeedShowcases = new FeedDataEntry.FeedShowcase[syncFeedShowcases.Length];
                for(int i = 0; i < syncFeedShowcases.Length; i ++) {
                    dataFeedShowcases[i] = new FeedDataEntry.FeedShowcase(syncFeedShowcases[i].ShowcaseID, syncFeedShowcases[i].EventID, syncFeedShowcases[i].Users, syncFeedShowcases[i].ShowcaseOwner, syncFeedShowcases[i].ShowcaseLikes);
                }

                // The same FeedDataEntry instance is placed in both arrays at the same index,
                // keeping serialized and game entries aligned.
                var dataWrapper = new FeedDataEntry(dataFeedShowcases);               
                var gameWrapper = new BeautyFeedGameEntry(dataWrapper);

                // Serialization wrappers
                dataEntries[gameEntry] = dataWrapper;

                // Backend wrappers
                this.gameEntries[gameEntry] = gameWrapper;
            }
            
            // Stored in the batch
            this.storeData = new FeedBatchStoreData(0, dataEntries);
        }

        public int Count
        {
            get { return gameEntries.Length; }
        }

        public int CurrentIndex
        {
            get { return storeData.CurrentIndex; }
        }

        public bool IsLastEntry
        {
            // For an empty batch this compares against -1, so it stays false.
            get { return storeData.CurrentIndex == gameEntries.Length - 1; }
        }

        public bool IsSubmitted
        {
            // CurrentIndex reaches Length only after the last entry is voted on. With 5 entries,
            // index 5 counts as submitted even while HasBeenSubmitted is false.
            get { return storeData.HasBeenSubmitted || storeData.CurrentIndex /* We've already voted */ == gameEntries.Length /* on the last item */; }
        }

        /// <summary>
        /// Returns the current entry that has not been submitted to the server (and maybe not voted on) or null if out of bounds.
        /// </summary>
        public BeautyFeedGameEntry CurrentEntry
        {
            get 
            {
                // CurrentIndex equals Length once the last entry has been voted on, so null marks
                // a finished batch.
                if(storeData.CurrentIndex < gameEntries.Length){
                return gameEntries[storeData.CurrentIndex];
                } 
                else 
                {
                    return null;
                }
            }
        }

        public ReadOnlyCollection<BeautyFeedGameEntry> AsReadOnly()
        {
            return new ReadOnlyCollection<BeautyFeedGameEntry>(gameEntries);
        }

        public BeautyFeedGameEntry PeekNext()
        {
            // With 3 entries, index 1 returns entry 2 and index 2 returns null.
            var nextIndex = storeData.CurrentIndex + 1;
            if (nextIndex < gameEntries.Length)
            {
                return gameEntries[nextIndex];
            }

            return null;
        }

        /// <summary>
        /// Votes up the entry at the index provided to this method and stores the vote until the next call to Save(). 
        /// </summary>
        /// <param name="voteIndex">Vote index 0 or 1 where 0 is left and 1 is right.</param>
        /// <returns>Returns true if there is more entries left in the batch to vote (that you will arrive at the next entry locally), false if you arrive at the end of the batch and new batch has to be fetched.</returns>
        public bool VoteAndProceed(int voteIndex)
        {
            if (storeData.Entries.Length == 0)
            {
                return false;
            }

            if (voteIndex != 1 && voteIndex != 0)
            {
                Debug.LogErrorFormat("[BeautyFeedBatch] Invalid voteIndex: {0}", voteIndex);
                return false;
            }

            // Only the in-memory Liked flag changes here. It reaches disk on the next Save.
            storeData.Entries[storeData.CurrentIndex].ShowcasePair[voteIndex].Liked = true;
            // The index advances before the comparison. With 3 entries, voting at index 2 moves to
            // 3 and returns false.
            return ++storeData.CurrentIndex < gameEntries.Length;
        }

        /// <summary>
        /// Use this to save the current state when your game app quits to make sure that we don't submit the same batch twice.
        /// </summary>
        public void SetSubmitted(bool isSubmitted)
        {
            storeData.HasBeenSubmitted = isSubmitted;
        }

        /// <summary>
        /// Randomly votes on all entries until X amount of of votes is left until the end.
        /// </summary>
        public void VoteUntil(int entriesToLeave)
        {
            // With 10 entries, index 3 and entriesToLeave 2, this votes on entries 3 to 7 and
            // stops at index 8. The loop counter and CurrentIndex advance together.
            var toVoteUpTo = storeData.Entries.Length;
            for (var i = storeData.CurrentIndex; i < toVoteUpTo - entriesToLeave; i++)
            {
                // The int overload excludes the upper bound, so this yields 0 or 1, matching the
                // two valid vote indices.
                var voteIndex = UnityEngine.Random.Range(0, 2);
                storeData.Entries[storeData.CurrentIndex].ShowcasePair[voteIndex].Liked = true;
                storeData.CurrentIndex++;
            }
        }

        public void Save(ISaveManager save)
        {
            // Only storeData is persisted. Game entries are recreated from it on Load.
            save.SaveToFile<FeedBatchStoreData>(FilePaths.BeautyFeedBatchDataFilePath(), "data", storeData);
        }

        public bool Load(ISaveManager save)
        {
            if(save.TryLoadFromFile<FeedBatchStoreData>(FilePaths.BeautyFeedBatchDataFilePath(), "data", ref storeData))
            {
                // Rebuilt one per stored entry in the same order, restoring the alignment set up
                // by the result constructor.
                gameEntries = new BeautyFeedGameEntry[storeData.Entries.Length];
                for(var i = 0; i < storeData.Entries.Length; i++)
                {
                    gameEntries[i] = new BeautyFeedGameEntry(storeData.Entries[i]);
                }

                return true;
            }

            return false;
        }
    }
}
