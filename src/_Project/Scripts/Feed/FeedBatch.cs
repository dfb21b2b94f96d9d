/*
 * Holds one batch of feed entries and the player's progress through them: the current index, each
 * showcase's Liked flag and whether the batch was submitted. It is either built from a backend
 * batch result, starting at index 0, or filled by Load from the saved store data, and in both
 * cases a FeedGameEntry is created for each stored FeedDataEntry. VoteAndProceed and VoteUntil set
 * Liked flags on the store data and advance the index, and IsSubmitted becomes true once the index
 * passes the last entry or SetSubmitted(true) is called.
 */
using System;
using System.Collections.ObjectModel;
using UnityEngine;

using Backend.Feed;
using Backend.IO;
using Backend.Requests;
using Backend.Serialization;
using Fashionista.Helpers;

namespace Fashionista.Feed
{
    public class FeedBatch : ISavable
    {
        // Fields
        private FeedBatchStoreData storeData;
        
        /// <summary>
        /// Parallel to storeData.Entries: gameEntries[i] is built from storeData.Entries[i], and
        /// Count comes from this array.
        /// </summary>
        private FeedGameEntry[] gameEntries;

        /// <summary>
        /// Leaves both fields unset for Load to fill.
        /// </summary>
        public FeedBatch() {}
        public FeedBatch(FeedGetBatchResultData.FeedEntry[] resultEntries)
        {
            int entriesCount = resultEntries.Length;
            gameEntries = new FeedGameEntry[entriesCount];

            var feedEntries = new FeedDataEntry[entriesCount];

            for (int i = 0; i < entriesCount; i++)
            {
                var resultShowcase = resultEntries[i].ShowcasePair;
                var showcasePair = new FeedDataEntry.FeedShowcase[resultShowcase.Length];

                for (int j = 0; j < resultShowcase.Length; j++)
                {
                    // Copies each showcase's ID, event, users, owner and like count into a backend
                    // data object; Liked is set only by voting.
                    showcasePair[j] = new FeedDataEntry.FeedShowcase(resultShowcase[j].ShowcaseID, resultShowcase[j].EventID, resultShowcase[j].Users, resultShowcase[j].ShowcaseOwner, resultShowcase[j].ShowcaseLikes);
                }

                var feedData = new FeedDataEntry(showcasePair);
                var gameEntry = new FeedGameEntry(feedData);

                feedEntries[i] = feedData;
                gameEntries[i] = gameEntry;
            }

            // Progress starts at index 0 and the submitted flag is not set here.
            storeData = new FeedBatchStoreData(0, feedEntries);
        }



        public int Count
        {
            get
            {
                return gameEntries.Length;
            }
        }

        public int CurrentIndex
        {
            get
            {
                return storeData.CurrentIndex;
            }
        }

        public bool IsLastEntry
        {
            get
            {
                // For five entries this is true at index 4; an empty batch gives -1, which a valid
                // index never matches.
                return storeData.CurrentIndex == gameEntries.Length-1;
            }
        }

        public bool IsSubmitted
        {
            get
            {
                // Also true when every entry has been voted, and for an empty batch, where index 0
                // equals length 0.
                return storeData.HasBeenSubmitted || storeData.CurrentIndex == gameEntries.Length;
            }
        }

        public FeedGameEntry CurrentEntry
        {
            get
            {
                // Returns null once the index has moved past the last entry.
                if (storeData.CurrentIndex < gameEntries.Length)
                    return gameEntries[storeData.CurrentIndex];

                return null;
            }
        }


        public ReadOnlyCollection<FeedGameEntry> AsReadOnly()
        {
            // Wraps the array without copying it, so it shows the current entries.
            return new ReadOnlyCollection<FeedGameEntry>(gameEntries);
        }

        public FeedGameEntry PeekNext()
        {
            int next = storeData.CurrentIndex + 1;
            // Null when the current entry is the last one or the index is already past the end.
            if (next < gameEntries.Length )
                return gameEntries[next];

            return null;
        }

        public bool VoteAndProceed(int voteIndex)
        {
            if (storeData.Entries.Length == 0)
                return false;

            // Accepts only 0 or 1, the two slots of a showcase pair.
            if (voteIndex != 1 && voteIndex != 0)
            {
                Debug.LogErrorFormat("[FeedBatch] Invalid voteIndex: {0}", voteIndex);
                return false;
            }

            storeData.Entries[storeData.CurrentIndex].ShowcasePair[voteIndex].Liked = true;

            // Proceed to next index.
            return (++storeData.CurrentIndex) < gameEntries.Length;
        }

        public void SetSubmitted(bool isSubmitted)
        {
            storeData.HasBeenSubmitted = isSubmitted;
        }

        /// <summary>
        /// Casts random votes until entriesToLeave entries remain: with 10 entries, index 3 and
        /// entriesToLeave 2, entries 3 to 7 are voted and the index ends at 8.
        /// </summary>
        public void VoteUntil(int entriesToLeave)
        {
            int voteIndex;
            for (int i = storeData.Entries.Length, j = storeData.CurrentIndex; j < i - entriesToLeave; j++)
            {
                // The upper bound of this integer Random.Range is exclusive, so the result is 0 or
                // 1.
                voteIndex = UnityEngine.Random.Range(0, 2);
                storeData.Entries[storeData.CurrentIndex].ShowcasePair[voteIndex].Liked = true;
                storeData.CurrentIndex++;
            }
        }

        

        public void Save(ISaveManager save)
        {
            // All progress lives in storeData, so it is the only thing written.
            save.SaveToFile(FilePaths.FeedBatchDataFilePath(), "data", storeData);
        }

        public bool Load(ISaveManager save)
        {
            if (save.TryLoadFromFile(FilePaths.FeedBatchDataFilePath(), "data", ref storeData))
            {
                // Game entries are rebuilt from the loaded data, as in the result constructor.
                gameEntries = new FeedGameEntry[storeData.Entries.Length];
                for (int i = 0; i < storeData.Entries.Length; i++)
                {
                    gameEntries[i] = new FeedGameEntry(storeData.Entries[i]);
                }

                return true;
            }

            return false;
        }
    }
}
