/*
 * Owns every limited and first-time offer: it loads them from two save files, reconciles them with
 * the package catalogue and advances their state once per second. Awake must keep its order:
 * register and load saved offers first, then create offers for newly flagged packages, drop those
 * whose package is no longer flagged, and attach templates. Both lists are written back through
 * ISavable when SaveManager calls Save.
 */
using System;
using System.Collections.Generic;
using Backend.IO;
using Backend.Serialization;
using Fashionista.Events;
using Fashionista.Helpers;
using Fashionista.Packages;
using Fashionista.Users;
using Foundation.Events;
using UnityEngine;

namespace Fashionista.Offer
{
    public class OfferManager : MonoBehaviour, ISavable
    {
        /// <summary>
        /// Assigned by each Awake with no duplicate check, so the last instance to wake becomes the
        /// singleton.
        /// </summary>
        public static OfferManager Instance { get; private set; }

        /// <summary>
        /// Starts at the creation time, so the first Update already runs a tick.
        /// </summary>
        private DateTime nextSecondTick = DateTime.UtcNow;
        private Func<bool> limitedOfferSpawnCondition, firstTimeOfferSpawnCondition;
        private List<LimitedOffer> limitedOffers = new List<LimitedOffer>();
        private List<FirstTimeOffer> firstTimeOffers = new List<FirstTimeOffer>();

        /// <summary>
        /// Returns a fresh array on every access, so callers can iterate it but cannot change the
        /// manager's list.
        /// </summary>
        public LimitedOffer[] LimitedOffers
        {
            get { return limitedOffers.ToArray(); }
        }

        public FirstTimeOffer[] FirstTimeOffers
        {
            get { return firstTimeOffers.ToArray(); }
        }

        private void Awake()
        {
            Instance = this;
            SaveManager.Instance.Register(this);
            // Loading before setup lets the reconciliation keep saved state and timestamps for
            // packages that are still offers.
            SaveManager.Instance.LoadObject(this);
            
            SetupLimitedOffers();
            SetupFirstTimeOffers();
        }

        private void SetupLimitedOffers()
        {
            // With the feature off, the list is emptied and the spawn condition stays null, so
            // UpdateLimitedOffers returns straight away.
            if (!DynamicGameSettings.Features.LimitedOffers)
            {
                limitedOffers = new List<LimitedOffer>();
                return;
            }
            
            var templates = PackageManager.Instance.AllPackages;
            for (int i = 0; i < templates.Length; i++)
            {
                var package = templates[i];
                // Matches loaded offers to packages by PackageId. For example, a loaded offer
                // whose package is no longer marked as a limited offer is removed and gets no
                // template.
                var offer = limitedOffers.Find(_ => _.PackageId == package.PackageId);

                if (offer == null && package.IsLimitedOffer)
                {
                    offer = new LimitedOffer(package.PackageId);
                    limitedOffers.Add(offer);
                }
                else if (offer != null && !package.IsLimitedOffer)
                {
                    limitedOffers.Remove(offer);
                    offer = null;
                }

                if (offer != null)
                {
                    offer.Setup(package);
                }
            }

            var player = UserManager.LocalPlayer;
            // The player object is captured once here. The condition allows spawning only while
            // that player's gems are at or below GemThreshold.
            limitedOfferSpawnCondition = () =>
            {
                return player.Gems <= DynamicGameSettings.LimitedOfferSettings.GemThreshold;
            };
        }

        private void SetupFirstTimeOffers()
        {
            var templates = PackageManager.Instance.AllPackages;
            for (int i = 0; i < templates.Length; i++)
            {
                var package = templates[i];
                var offer = firstTimeOffers.Find(_ => _.PackageId == package.PackageId);

                if (offer == null && package.IsFirstTimeOffer)
                {
                    offer = new FirstTimeOffer(package.PackageId);
                    firstTimeOffers.Add(offer);
                }
                else if (offer != null && !package.IsFirstTimeOffer)
                {
                    firstTimeOffers.Remove(offer);
                    offer = null;
                }

                if (offer != null)
                {
                    offer.Setup(package);
                }
            }
            
            var player = UserManager.LocalPlayer;
            // Allows first-time offers only for players who have made no purchase. LocalPlayer is
            // read anew on each call.
            firstTimeOfferSpawnCondition = () =>
            {
                return !UserManager.LocalPlayer.HasMadePurchases;
            };
        }

        private void Update()
        {
            var currentTime = DateTime.UtcNow;
            // Ticks at most once per second, and the next tick is scheduled one second after the
            // frame that ran it. A tick at 11.03 s schedules the next for 12.03 s.
            if (nextSecondTick <= currentTime)
            {
                UpdateLimitedOffers();
                UpdateFirstTimeOffers();
                nextSecondTick = currentTime + TimeSpan.FromSeconds(1);
            }
        }

        private void UpdateLimitedOffers()
        {
            if (limitedOfferSpawnCondition == null)
            {
                return;
            }

            for (int i = 0; i < limitedOffers.Count; i++)
            {
                limitedOffers[i].Update(limitedOfferSpawnCondition);
            }
        }

        private void UpdateFirstTimeOffers()
        {
            if (firstTimeOfferSpawnCondition == null)
            {
                return;
            }

            for (int i = 0; i < firstTimeOffers.Count; i++)
            {
                firstTimeOffers[i].Update(firstTimeOfferSpawnCondition);
            }
        }

        public void Save(ISaveManager save)
        {
            var offerSaveFile = new SaveFile(FilePaths.OfferDataFilePath());
            offerSaveFile.AddArray("limitedOffers", limitedOffers);
            save.SaveToFile(offerSaveFile, JsonSerializerMode.Normal, BackupMode.Full);
            
            var firstTimeOfferSaveFile = new SaveFile(FilePaths.FirstTimeOfferDataFilePath());
            firstTimeOfferSaveFile.AddArray("firstTimeOffers", firstTimeOffers);
            save.SaveToFile(firstTimeOfferSaveFile, JsonSerializerMode.Normal, BackupMode.Full);
        }

        public bool Load(ISaveManager save)
        {
            bool wasLoaded = save.TryLoadFromFile(FilePaths.OfferDataFilePath(), "limitedOffers", ref limitedOffers);
            // The && skips the first-time file when the limited-offer file failed to load. Load
            // reports true only if both files loaded.
            wasLoaded = wasLoaded && save.TryLoadFromFile(FilePaths.FirstTimeOfferDataFilePath(), "firstTimeOffers", ref firstTimeOffers);
            
            return wasLoaded;
        }
    }
}
