/*
 * Tracks one launched outfit collection through a three-day window in which revenue can be paid
 * out at most twice. RevenueCheck compares the time since launchData.launchTime against day
 * boundaries. When a payout window is open, it sets hasRevenue and raises RevenueAvailable, and
 * CollectRevenue then credits the local player and advances timesCollected. CalculateRevenue sizes
 * the payout from the collection's required progression and its likes, and the launch data and
 * collection slot are written and read together through IJsonSerializable.
 */
using System;

using Backend.Collections;
using Backend.Serialization;
using Fashionista.Events;
using Fashionista.Helpers;
using Fashionista.Users;
using Foundation.Events;

using UnityEngine;

namespace Fashionista.Collections
{
    public class CollectionLaunch : IJsonSerializable
    {
        /// <summary>
        /// Day boundaries measured from launch time: a first payout window opens after OneDay, a
        /// second after TwoDays, and everything closes after ThreeDays.
        /// </summary>
        private static readonly TimeSpan OneDay =
            TimeSpan.FromHours(24);
        private static readonly TimeSpan TwoDays = 
            OneDay + OneDay;
        private static readonly TimeSpan ThreeDays =
            TwoDays + OneDay;
        private static readonly TimeSpan COLLECTION_LAUNCH_DURATION =
            ThreeDays;
        /// <summary>
        /// Maximum number of payouts; once timesCollected reaches it, the launch counts as ended no
        /// matter how much time has passed.
        /// </summary>
        public static readonly int NUM_TIMES_CAN_COLLECT = 2;

        private CollectionLaunchData launchData;
        private UserCollectionSlot collectionSlot;

        public CollectionLaunch() { }

        public CollectionLaunch(
            CollectionLaunchData launchData,
            UserCollectionSlot collectionSlot)
        {
            this.launchData = launchData;
            // Keeps the value returned by JsonUtility.Copy, not the slot instance the caller
            // passed in.
            this.collectionSlot = Backend.Serialization.JsonUtility.Copy(collectionSlot);
        }

        public UserCollectionSlot LaunchedCollection
        {
            get { return collectionSlot; }
        }

        public int TimesCollected
        {
            get { return launchData.timesCollected; }
        }

        public int Likes
        {
            get { return launchData.likes; }
        }

        public int CollectionServerID
        {
            get { return collectionSlot.CollectionServerID; }
        }

        public DateTime LaunchTime
        {
            get { return launchData.launchTime; }
        }

        public void SetLikes(int likes)
        {
            launchData.likes = likes;
        }

        public bool HasCollectionEnded()
        {
            // The launch ends once more than 72 hours have passed since launch, or once both
            // payouts are taken; exactly 72 hours still counts as running.
            var diff = DateTime.UtcNow - launchData.launchTime;
            return
                diff - COLLECTION_LAUNCH_DURATION > TimeSpan.Zero ||
                launchData.timesCollected == NUM_TIMES_CAN_COLLECT;
        }

        public bool HasRevenue()
        {
            return launchData.hasRevenue;
        }

        public void RevenueCheck()
        {
            // Don't bother checking for revenue if we have already collected for both times
            if (launchData.timesCollected == NUM_TIMES_CAN_COLLECT)
            {
                return;
            }

            // Worked example: for a launch at hour 0, a check at hour 30 with nothing collected
            // opens the first window, and a check at hour 50 with one collection opens the second.
            // The bounds are strict, so exactly 24 or 48 hours matches neither branch.
            bool isAvailable = false;
            var diff = DateTime.UtcNow - launchData.launchTime;

            // If we're between the first 1 and 2 days and haven't collected, we let that collection happen
            if (diff > OneDay && diff < TwoDays && launchData.timesCollected == 0)
            {
                isAvailable = true;
                // Don't increase collection or they won't be able to collect the second one
            }
            // If we're between 2 and 3 days and we haven't collected.
            else if (diff > TwoDays && diff < ThreeDays && 
                launchData.timesCollected < NUM_TIMES_CAN_COLLECT)
            {
                // If we have not yet collected we set collect count to 1 here
                // that way we will only show a collection of cash for the second time
                if (launchData.timesCollected == 0)
                {
                    // Skipping the first window folds it away: at hour 50 with zero collections
                    // the count jumps to 1, so one collection takes it to 2 and the launch ends
                    // after a single payout.
                    launchData.timesCollected = launchData.timesCollected + 1;
                }

                isAvailable = true;
            }

            if (isAvailable)
            {
                // hasRevenue stays set until CollectRevenue clears it, and every check that falls
                // inside an open window raises RevenueAvailable again.
                launchData.hasRevenue = true;
                EventManager.Instance.Trigger(new RevenueAvailable());
            }
        }

        /// <summary>
        /// Returns the seconds until the next day boundary; for example, 30 hours after launch
        /// gives 48h minus 30h, which is 64800 seconds. It returns -1 after 72 hours, or after 48
        /// hours once both payouts are taken; before 48 hours timesCollected is not consulted.
        /// </summary>
        public double SecondsToNextRevenue()
        {
            var diff = DateTime.UtcNow - launchData.launchTime;
            if (diff < OneDay)
            {
                return (OneDay - diff).TotalSeconds;
            }
            else if (diff < TwoDays)
            {
                return (TwoDays - diff).TotalSeconds;
            }
            else if(diff < ThreeDays && launchData.timesCollected < NUM_TIMES_CAN_COLLECT)
            {
                return (ThreeDays - diff).TotalSeconds;
            }

            return -1;
        }

        /// <summary>
        /// Pays only when RevenueCheck has flagged a window and the launch has not ended; the
        /// amount is whatever the caller passes, since this method does not compute it.
        /// </summary>
        public void CollectRevenue(int cash)
        {
            // let's not give the user money they didn't deserve
            if (launchData.hasRevenue == false || HasCollectionEnded())
            {
                return;
            }

            Player player = UserManager.LocalPlayer;
            player.AddCash(cash);

            // Clearing hasRevenue and counting the payout stops a second collect in the same
            // window, and the second increment makes HasCollectionEnded true.
            launchData.hasRevenue = false;
            launchData.timesCollected = launchData.timesCollected + 1;
        }

        public int CalculateRevenue()
        {
            // For a required progression P, the base is 0.2 times P, and likes from 1 to 1000
            // (clamped by InverseLerp) map onto a 0.1 to 1 multiplier. For P = 100, 1 like gives
            // 20 + 10 = 30 and 1000 or more likes gives 20 + 100 = 120, before
            // MathUtility.RoundFloatToIntFives is applied.
            var baseCost = LaunchedCollection.GetProgressionRequired() * .2f;
            var likesPercent = LaunchedCollection.GetProgressionRequired() *
                Mathf.Lerp(.1f, 1f,
                Mathf.InverseLerp(1, 1000, Likes));

            float revenue = baseCost + likesPercent;

            return MathUtility.RoundFloatToIntFives(revenue);
        }

        public void ChangeStartTimeCheat(int hours)
        {
            // Subtracting hours moves the launch earlier, so the windows arrive sooner; a value of
            // 25 puts a fresh launch inside the first window.
            launchData.launchTime -= TimeSpan.FromHours(hours);
        }

        public void Serialize(IJsonSerializer serializer)
        {
            // launchData writes its own fields into this serializer, and the collection slot is
            // written alongside them under COLLECTION_DATA.
            launchData.Serialize(serializer);
            serializer.WriteObject(
                JsonFields.COLLECTION_DATA, collectionSlot.CollectionSerializer());
        }

        public void Deserialize(SerializedObject jsonObject)
        {
            jsonObject.TrySetObject(string.Empty, ref launchData, false);

            CollectionSerializer<UserOutfit> bonusCollectionData =
                new CollectionSerializer<UserOutfit>();

            jsonObject.TrySetObject(
                JsonFields.COLLECTION_DATA, ref bonusCollectionData, false);

            // The slot is rebuilt from the deserialized CollectionData and outfits, replacing
            // whatever instance was held before.
            collectionSlot = new UserCollectionSlot(
                bonusCollectionData.CollectionData,
                bonusCollectionData.Outfits);
        }
    }
}
