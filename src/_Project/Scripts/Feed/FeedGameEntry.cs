/*
 * Presents one feed entry's backend data as game objects. The constructor makes a FeedShowcase
 * view for every showcase in the pair, and each view builds User objects for its owner and for the
 * first listed user as model when any exist. Views fetch IDs, likes and the liked flag from the
 * underlying data whenever asked, so LikedShowcaseId follows the current Liked values.
 */
using System;
using UnityEngine;
using Backend.Feed;
using Fashionista.Collections;
using Fashionista.Users;

namespace Fashionista.Feed
{
    public class FeedGameEntry
    {
        // Fields
        private FeedDataEntry      entryData;
        /// <summary>
        /// Same length and order as entryData.ShowcasePair; view i wraps showcase i.
        /// </summary>
        private FeedShowcase[]     showcasePair;


        public FeedGameEntry(FeedDataEntry entryData)
        {
            this.entryData = entryData;
            
            showcasePair = new FeedShowcase[entryData.ShowcasePair.Length];
            // The index doubles as the slot ID, which matches the 0 or 1 vote index
            // FeedBatch.VoteAndProceed uses.
            for (int i = 0; i < entryData.ShowcasePair.Length; i++)
                showcasePair[i] = new FeedShowcase(i, entryData.ShowcasePair[i]);
        }


        public FeedShowcase[] ShowcasePair
        {
            get
            {
                return showcasePair;
            }
        }

        public int LikedShowcaseId
        {
            get
            {
                // The first showcase with Liked set wins; when neither is liked Find yields null
                // and -1 is returned, which is what an unvoted entry sends on submit.
                var liked = Array.Find(showcasePair, (FeedShowcase s) => s.Liked);
                return liked != null ? liked.ShowcaseID : -1;
            }
        }


        /// <summary>
        /// Per-showcase view whose User objects are made once up front and whose other values are
        /// read from showcaseData each time.
        /// </summary>
        public class FeedShowcase
        {
            // Fields
            private int slotId;
            private FeedDataEntry.FeedShowcase showcaseData;
            private User owner;
            private User model;


            public FeedShowcase(int slotId, FeedDataEntry.FeedShowcase showcaseData)
            {
                this.slotId         = slotId;
                this.showcaseData   = showcaseData;

                // With an empty users array Model remains null; with several users only index 0 is
                // used.
                if (showcaseData.ShowcaseUsers.Length > 0)
                {
                    var modelData   = showcaseData.ShowcaseUsers[0];
                    model = new User(modelData.UserData, new UserLookSlot[] { modelData.LookSlot });
                }
                
                // The owner is created unconditionally, each User getting a one-element look slot
                // array.
                owner = new User(showcaseData.ShowcaseOwner.UserData, new UserLookSlot[] { showcaseData.ShowcaseOwner.LookSlot });
            }



            public int SlotID
            {
                get
                {
                    return slotId;
                }
            }

            public int ShowcaseID
            {
                get
                {
                    return showcaseData.ShowcaseID;
                }
            }
            
            public int EventID
            {
                get
                {
                    return showcaseData.EventID;
                }
            }

            public User Owner
            {
                get
                {
                    return owner;
                }
            }

            public User Model
            {
                get
                {
                    return model;
                }
            }

            public int Likes
            {
                get
                {
                    return showcaseData.ShowcaseLikes;
                }
            }

            public bool Liked
            {
                get
                {
                    return showcaseData.Liked;
                }
            }
        }
    } // class FeedGameEntry
} // namespace Fashionista.Feed
