/*
 * Runs one limited-time offer through the cycle WaitToSpawn, Spawned, Cooldown and back, driven by
 * Update calls that pass in the spawn condition. Timestamps and state live in a nested data object
 * that doubles as the saved form, while the PackageTemplate is attached separately through Setup.
 * Lifetime and cooldown both come from DynamicGameSettings.LimitedOfferSettings. Every state
 * change raises LimitedOfferChanged, and Purchased, Displayed and Visited also raise a
 * LimitedOfferReport.
 */
using System;
using Backend.Serialization;
using Fashionista.Events;
using Fashionista.Helpers;
using Fashionista.Metrics;
using Fashionista.Packages;
using Foundation.Events;
using UnityEngine;

namespace Fashionista.Offer
{
    public class LimitedOffer : IJsonSerializable
    {
        internal class LimitedOfferData : IJsonSerializable
        {
            public int PackageId;
            public LimitedOfferState State;
            public DateTime NextSpawnTime;
            public DateTime DespawnTime;
            public bool DisplayedPopup;

            /// <summary>
            /// Used when no package id is given. PackageId stays 0 and State takes the enum's 0
            /// value unless Deserialize overwrites them.
            /// </summary>
            public LimitedOfferData()
            {
                NextSpawnTime = DateTimeUtility.UnixZero();
                DespawnTime = DateTimeUtility.UnixZero();
            }

            public LimitedOfferData(int packageId)
            {
                PackageId = packageId;
                State = LimitedOfferState.WaitToSpawn;
                NextSpawnTime = DateTimeUtility.UnixZero();
                DespawnTime = DateTimeUtility.UnixZero();
                DisplayedPopup = false;
            }
            
            public void Serialize(IJsonSerializer serializer)
            {
                serializer.WriteValue("pid", PackageId);
                // The enum is written as its int, so the numeric values of LimitedOfferState are
                // part of the save format.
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
                State = (LimitedOfferState)state;
                jsonObject.TrySetValue("nst", ref NextSpawnTime);
                jsonObject.TrySetValue("dt", ref DespawnTime);
                jsonObject.TrySetValue("dp", ref DisplayedPopup);
            }
        }

        private LimitedOfferData offer;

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

        public LimitedOfferState State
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

        public LimitedOffer()
        {
            offer = new LimitedOfferData();
        }

        public LimitedOffer(int packageId)
        {
            offer = new LimitedOfferData(packageId);
        }

        public void Setup(PackageTemplate package)
        {
            this.package = package;
        }

        /// <summary>
        /// Times are compared in UTC against the stored timestamps. Only the branch for the current
        /// state runs, so at most one transition happens per call.
        /// </summary>
        public void Update(Func<bool> spawnCondition)
        {
            var currentTime = DateTime.UtcNow;

            if (offer.State == LimitedOfferState.Cooldown)
            {
                if (currentTime >= offer.NextSpawnTime)
                {
                    WaitToSpawn();
                }
            }
            else if (offer.State == LimitedOfferState.WaitToSpawn)
            {
                // The condition is evaluated only while the offer is waiting, so spawned or
                // cooling offers never call it.
                if (CheckCondition(spawnCondition))
                {
                    Spawn();
                }
            }
            else if (offer.State == LimitedOfferState.Spawned)
            {
                if (currentTime >= offer.DespawnTime)
                {
                    Despawn();
                }
            }
        }

        /// <summary>
        /// The purchase report fires before Despawn checks the state, so it is sent even when the
        /// offer is not currently Spawned.
        /// </summary>
        public void Purchased()
        {
            EventManager.Instance.Trigger(new LimitedOfferReport(LimitedOfferStatus.Purchased));
            Despawn();
        }

        /// <summary>
        /// Marks the popup as shown for the current spawn. Spawn clears the flag again.
        /// </summary>
        public void Displayed()
        {
            EventManager.Instance.Trigger(new LimitedOfferReport(LimitedOfferStatus.Displayed));
            offer.DisplayedPopup = true;
        }

        /// <summary>
        /// Only reports the visit; the offer's state does not change.
        /// </summary>
        public void Visited()
        {
            EventManager.Instance.Trigger(new LimitedOfferReport(LimitedOfferStatus.Visited));
        }


        private void WaitToSpawn()
        {
            if (offer.State != LimitedOfferState.Cooldown)
            {
                Debug.LogErrorFormat("[LimitedOffer] Invalid state: {0}", offer.State);
                return;
            }

            offer.State = LimitedOfferState.WaitToSpawn;

            EventManager.Instance.Trigger(new LimitedOfferChanged(this));
        }

        private void Spawn()
        {
            if (offer.State != LimitedOfferState.WaitToSpawn)
            {
                Debug.LogErrorFormat("[LimitedOffer] Invalid state: {0}", offer.State);
                return;
            }

            offer.State = LimitedOfferState.Spawned;
            // The offer ends Lifetime minutes from now. A Lifetime of 60 keeps it Spawned for one
            // hour of UTC time.
            offer.DespawnTime = DateTime.UtcNow + TimeSpan.FromMinutes(DynamicGameSettings.LimitedOfferSettings.Lifetime);
            offer.DisplayedPopup = false;
            EventManager.Instance.Trigger(new LimitedOfferChanged(this));
        }

        /// <summary>
        /// Starts the cooldown by setting NextSpawnTime to now plus SpawnTime minutes. After that
        /// time passes, Update moves the offer back to WaitToSpawn.
        /// </summary>
        private void Despawn()
        {
            if (offer.State != LimitedOfferState.Spawned)
            {
                Debug.LogErrorFormat("[LimitedOffer] Invalid state: {0}", offer.State);
                return;
            }
            offer.State = LimitedOfferState.Cooldown;

            offer.NextSpawnTime = DateTime.UtcNow + TimeSpan.FromMinutes(DynamicGameSettings.LimitedOfferSettings.SpawnTime);
            EventManager.Instance.Trigger(new LimitedOfferChanged(this));
        }

        /// <summary>
        /// A missing condition is treated as false, so Update never spawns the offer.
        /// </summary>
        private bool CheckCondition(Func<bool> condition)
        {
            if (condition == null)
            {
                return false;
            }

            return condition();
        }

        /// <summary>
        /// Only the nested data is written; the package template is not saved.
        /// </summary>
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
