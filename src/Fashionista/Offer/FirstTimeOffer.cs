/*
 * Tracks one first-time purchase offer through a three-state cycle. WaitToSpawn becomes Spawned
 * when the condition passed to Update holds; Spawned returns to Cooldown when its despawn time
 * passes or on Purchased; Cooldown returns to WaitToSpawn once its next spawn time passes. State
 * and both timestamps sit in a nested data object, which is also what gets serialized, so a saved
 * offer resumes where it left off. Each transition raises FirstTimeOfferChanged.
 */
using System;
using Backend.Serialization;
using Fashionista.Events;
using Fashionista.Helpers;
using Fashionista.Packages;
using Foundation.Events;
using UnityEngine;

namespace Fashionista.Offer
{
    public class FirstTimeOffer : IJsonSerializable
    {
        /// <summary>
        /// Holds the persisted fields. The template set by Setup lives outside this object and is
        /// not saved, so it has to be attached again after loading.
        /// </summary>
        internal class FirstTimeOfferData : IJsonSerializable
        {
            public int PackageId;
            public FirstTimeOfferState State;
            public DateTime NextSpawnTime;
            public DateTime DespawnTime;
            public bool DisplayedPopup;

            /// <summary>
            /// PackageId and State keep their defaults here (0 and the enum's 0 value) unless
            /// Deserialize later overwrites them.
            /// </summary>
            public FirstTimeOfferData()
            {
                NextSpawnTime = DateTimeUtility.UnixZero();
                DespawnTime = DateTimeUtility.UnixZero();
            }

            public FirstTimeOfferData(int packageId)
            {
                PackageId = packageId;
                State = FirstTimeOfferState.WaitToSpawn;
                NextSpawnTime = DateTimeUtility.UnixZero();
                DespawnTime = DateTimeUtility.UnixZero();
                DisplayedPopup = false;
            }
            
            public void Serialize(IJsonSerializer serializer)
            {
                serializer.WriteValue("pid", PackageId);
                // The state is stored as its int value, so reordering FirstTimeOfferState would
                // change the meaning of saved offers.
                serializer.WriteValue("s", (int)State);
                serializer.WriteValue("nst", NextSpawnTime);
                serializer.WriteValue("dt", DespawnTime);
                serializer.WriteValue("dp", DisplayedPopup);
            }

            public void Deserialize(SerializedObject jsonObject)
            {
                jsonObject.TrySetValue("pid", ref PackageId);
                int state = 0;
                jsonObject.TrySetValue("s", ref state);
                State = (FirstTimeOfferState)state;
                jsonObject.TrySetValue("nst", ref NextSpawnTime);
                jsonObject.TrySetValue("dt", ref DespawnTime);
                jsonObject.TrySetValue("dp", ref DisplayedPopup);
            }
        }

        private FirstTimeOfferData offer;

        private PackageTemplate package;

        public int PackageId
        {
            get { return offer.PackageId; }
        }

        public DateTime NextSpawnTime
        {
            get { return offer.NextSpawnTime; }
        }

        public DateTime DespawnTime
        {
            get { return offer.DespawnTime; }
        }

        public FirstTimeOfferState State
        {
            get { return offer.State; }
        }

        public PackageTemplate Package
        {
            get { return package; }
        }

        public bool DisplayedPopup
        {
            get { return offer.DisplayedPopup; }
        }

        public FirstTimeOffer()
        {
            offer = new FirstTimeOfferData();
        }

        public FirstTimeOffer(int packageId)
        {
            offer = new FirstTimeOfferData(packageId);
        }

        public void Setup(PackageTemplate package)
        {
            this.package = package;
        }

        /// <summary>
        /// Each call makes at most one transition. Going from Cooldown through WaitToSpawn to
        /// Spawned therefore takes two calls, even when both conditions already hold.
        /// </summary>
        public void Update(Func<bool> spawnCondition)
        {
            var currentTime = DateTime.UtcNow;

            if (offer.State == FirstTimeOfferState.Cooldown)
            {
                if (currentTime >= offer.NextSpawnTime)
                {
                    WaitToSpawn();
                }
            }
            else if (offer.State == FirstTimeOfferState.WaitToSpawn)
            {
                // A null condition counts as false, which leaves the offer waiting indefinitely.
                if (CheckCondition(spawnCondition))
                {
                    Spawn();
                }
            }
            else if (offer.State == FirstTimeOfferState.Spawned)
            {
                if (currentTime >= offer.DespawnTime)
                {
                    Despawn();
                }
            }
        }

        /// <summary>
        /// A purchase ends a spawned offer early and starts its cooldown. In any other state it
        /// only logs an error.
        /// </summary>
        public void Purchased()
        {
            Despawn();
        }

        public void Displayed()
        {
            offer.DisplayedPopup = true;
        }

        public void Visited()
        {
        }


        /// <summary>
        /// Each transition method checks for the state it expects and only logs an error otherwise,
        /// so calling one out of order leaves the offer unchanged.
        /// </summary>
        private void WaitToSpawn()
        {
            if (offer.State != FirstTimeOfferState.Cooldown)
            {
                Debug.LogErrorFormat("[FirstTime] Invalid state: {0}", offer.State);
                return;
            }

            offer.State = FirstTimeOfferState.WaitToSpawn;

            EventManager.Instance.Trigger(new FirstTimeOfferChanged(this));
        }

        private void Spawn()
        {
            if (offer.State != FirstTimeOfferState.WaitToSpawn)
            {
                Debug.LogErrorFormat("[FirstTime] Invalid state: {0}", offer.State);
                return;
            }

            offer.State = FirstTimeOfferState.Spawned;
            // The lifetime is read from the limited-offer settings in minutes. With a Lifetime of
            // 30, the offer despawns 30 minutes after spawning, measured in UTC.
            offer.DespawnTime = DateTime.UtcNow + TimeSpan.FromMinutes(DynamicGameSettings.LimitedOfferSettings.Lifetime);
            // Each spawn clears the popup flag, so Displayed is recorded anew for every
            // appearance.
            offer.DisplayedPopup = false;
            EventManager.Instance.Trigger(new FirstTimeOfferChanged(this));
        }

        private void Despawn()
        {
            if (offer.State != FirstTimeOfferState.Spawned)
            {
                Debug.LogErrorFormat("[FirstTime] Invalid state: {0}", offer.State);
                return;
            }
            offer.State = FirstTimeOfferState.Cooldown;

            // The cooldown is fixed in code rather than read from settings: 10 minutes when the
            // A/B type is 1, otherwise 60.
            offer.NextSpawnTime = DateTime.UtcNow + (ABTesting.Instance.GetABType() == 1 ? TimeSpan.FromMinutes(10): TimeSpan.FromMinutes(60));
            EventManager.Instance.Trigger(new FirstTimeOfferChanged(this));
        }

        private bool CheckCondition(Func<bool> condition)
        {
            if (condition == null)
            {
                return false;
            }

            return condition();
        }

        public void Serialize(IJsonSerializer serializer)
        {
            offer.Serialize(serializer);
        }

        public void Deserialize(SerializedObject jsonObject)
        {
            offer.Deserialize(jsonObject);
        }
    }
}
