/*
 * Wraps a player's saved CityData for one city: its apartment tier and the names of the stores
 * unlocked there, in unlock order. Unlocking a store raises StoreUnlocked. Apartment capacity is
 * summed from CityManager's apartment info for every tier owned so far.
 */
using System.Linq;

using Backend.Collections;
using Backend.Serialization;
using Fashionista.Events;
using Foundation.Events;
using UnityEngine;

namespace Fashionista.Game
{
    public class City : IJsonSerializable
    {
        private CityData cityData;

        public City() { }

        public City(CityData cityData)
        {
            this.cityData = cityData;
        }

        public City(int cityId) : this(new CityData(cityId)) { }

        public int CityId
        {
            get { return cityData.CityId; }
        }

        public int ApartmentTier
        {
            get { return cityData.ApartmentTier; }
        }

        public void SetApartmentTier(int apartmentTier)
        {
            cityData.ApartmentTier = apartmentTier;
        }

        /// <summary>
        /// A duplicate unlock is logged as an error and returns early, so StoreUnlocked fires at
        /// most once per store name.
        /// </summary>
        public void UnlockStore(string storeName)
        {
            if (cityData.UnlockedStores.Exists(
                (a) => a == storeName))
            {
                Debug.LogErrorFormat("[City] Store {0} is already unlocked", storeName);
                return;
            }

            cityData.UnlockedStores.Add(storeName);

            EventManager.Instance.Trigger(new StoreUnlocked());
        }

        public bool IsStoreUnlocked(string storeName)
        {
            return cityData.UnlockedStores.Exists((a) => a == storeName);
        }

        public bool IsLastStoreUnlocked(string storeName)
        {
            // The Exists check runs first, which also keeps Last() from being called on an empty
            // list; the result is true only for the store unlocked most recently.
            return cityData.UnlockedStores.Exists((a) => a == storeName)
                && cityData.UnlockedStores.Last() == storeName;
        }

        /// <summary>
        /// Adds to the values passed in rather than resetting them, summing every tier from 1 up to
        /// ApartmentTier; for example, tier 2 adds both tier 1's and tier 2's wardrobe and energy.
        /// Each of those tiers must exist in CityManager for this city.
        /// </summary>
        public void WardrobeAndEnergySize(
            ref int wardrobeSize,
            ref int energySize)
        {
            for (int i = 1; i <= ApartmentTier; i++)
            {
                var apartmentInfo = CityManager.Instance.Apartment(CityId, i);

                wardrobeSize += apartmentInfo.Wardrobe;
                energySize += apartmentInfo.Energy;
            }
        }

        public void Serialize(IJsonSerializer serializer)
        {
            cityData.Serialize(serializer);
        }

        public void Deserialize(SerializedObject jsonObject)
        {
            jsonObject.TrySetObject(string.Empty, ref cityData, false);
        }
    }
}
