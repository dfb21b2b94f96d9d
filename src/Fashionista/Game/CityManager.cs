/*
 * Acts as a scene singleton that turns CityPreset assets into CityInfo objects in Awake and
 * answers lookups for cities, stores and apartments by id or name. A lookup that misses logs an
 * error and returns null, an empty string, -1 or false, depending on the method. Apartment
 * backgrounds are indexed by asset name, with the first entry of the serialized array as the
 * fallback. Instance stays null until the first CityManager's Awake runs.
 */
using System.Collections.Generic;

using UnityEngine;

namespace Fashionista.Game
{
    public class CityManager : MonoBehaviour
    {
        /// <summary>
        /// Set in the Unity inspector and read once in Awake, so later changes are not reflected in
        /// cities.
        /// </summary>
        public List<CityPreset> CityPresets;

        [SerializeField]
        private WebpAsset[] apartmentBackgrounds;

        private List<CityInfo> cities = new List<CityInfo>();
        private Dictionary<string, WebpAsset> backgrounds = new Dictionary<string, WebpAsset>();

        public static CityManager Instance
        {
            get;
            private set;
        }

        void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
            }
            else
            {
                // A second CityManager destroys only this component, not its GameObject, and
                // returns before building any data.
                Destroy(this);
                return;
            }

            // Create CityInfo for each preset
            for (int i = 0; i < CityPresets.Count; i++)
                cities.Add(new CityInfo(CityPresets[i]));

            // Load apartment backgrounds into dictionary with just the name of the
            // background as the key, so it's easy to look up just the name of it
            for (int i = 0; i < apartmentBackgrounds.Length; i++)
            {
                var background = apartmentBackgrounds[i];
                // Dictionary.Add throws if two backgrounds share a Name, which would stop the rest
                // of Awake.
                backgrounds.Add(background.Name, background);
            }
        }

        /// <summary>
        /// A null or empty name returns the first background directly. An unknown name logs an
        /// error and also falls back to the first background; the method returns null only when
        /// that first slot is null as well.
        /// </summary>
        public WebpAsset GetApartmentBackground(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return apartmentBackgrounds[0];
            }

            WebpAsset background;
            backgrounds.TryGetValue(name, out background);

            if (background == null)
            {
                Debug.LogErrorFormat("[CityManager] Background '{0}' not found", name);

                if (apartmentBackgrounds[0] != null)
                {
                    return apartmentBackgrounds[0];
                }
            }

            return background;
        }

        public CityInfo[] Cities()
        {
            // Returns a new array on each call, so callers cannot add or remove cities.
            return cities.ToArray();
        }

        /// <summary>
        /// Returns the first city with that id, logging an error and returning null when none
        /// exists.
        /// </summary>
        public CityInfo City(int cityID)
        {
            CityInfo city = cities.Find(
                (CityInfo a) => a.Id == cityID);

            if (city == null)
            {
                Debug.LogErrorFormat(
                    "[CityManager] City '{0}' not found", cityID);
            }

            return city;
        }

        public CityInfo City(string cityName)
        {
            CityInfo city = cities.Find(
                (CityInfo a) => a.Name == cityName);

            if (city == null)
            {
                Debug.LogErrorFormat(
                    "[CityManager] City '{0}' not found", cityName);
            }

            return city;
        }

        /// <summary>
        /// An unknown id gives an empty string after City has logged the miss.
        /// </summary>
        public string CityName(int cityID)
        {
            var city = City(cityID);
            if (city == null)
            {
                return string.Empty;
            }

            return city.Name;
        }

        /// <summary>
        /// -1 marks an unknown city name, while CityName uses an empty string for the same case.
        /// </summary>
        public int CityID(string cityName)
        {
            CityInfo city = City(cityName);
            if (city == null)
            {
                return -1;
            }

            return city.Id;
        }

        /// <summary>
        /// Searches the cities in preset order and returns the first store with that name, so equal
        /// store names in two cities resolve to the earlier city.
        /// </summary>
        public StoreInfo FindStore(string storeName)
        {
            foreach (var city in cities)
            {
                var store = city.Store(storeName);

                if (store != null)
                    return store;
            }

            Debug.LogErrorFormat("[CityManager:FindStore] Store '{0}' not found", storeName);

            return null;
        }

        /// <summary>
        /// A missing city is logged twice, once by City and once here, before null is returned.
        /// </summary>
        public StoreInfo[] Stores(string cityName)
        {
            var city = City(cityName);

            if (city == null)
            {
                Debug.LogErrorFormat("[CityManager] City '{0}' not found", cityName);
                return null;
            }

            return city.Stores;
        }

        public StoreInfo Store(string cityName, string storeName)
        {
            var city = City(cityName);

            return FindStore(city, storeName);
        }

        public StoreInfo Store(int cityID, string storeName)
        {
            var city = City(cityID);

            return FindStore(city, storeName);
        }

        /// <summary>
        /// Each iteration overwrites store, so after a full loop with no match it holds null; the
        /// first city that contains the id ends the loop.
        /// </summary>
        public StoreInfo Store(int storeID)
        {
            StoreInfo store = null;
            foreach (var city in cities)
            {
                if ((store = city.Store(storeID)) != null)
                    break;
            }

            return store;
        }

        /// <summary>
        /// Unlike the other Store overloads, this one logs nothing for a missing store and reports
        /// success through its return value; a missing city is still logged by City.
        /// </summary>
        public bool Store(
            int cityID,
            string storeName,
            out StoreInfo storeInfo)
        {
            storeInfo = null;
            
            var city = City(cityID);

            if (city == null)
                return false;

            storeInfo = city.Store(storeName);

            if (storeInfo == null)
                return false;

            return true;
        }

        /// <summary>
        /// A null city returns null with no log here, because City has already logged the missing
        /// city.
        /// </summary>
        private StoreInfo FindStore(CityInfo city, string storeName)
        {
            if (city == null)
                return null;

            var store = city.Store(storeName);

            if (store == null)
            {
                Debug.LogErrorFormat("[CityManager] Store '{0}' not found", storeName);
            }

            return store;
        }

        public ApartmentInfo[] Apartments(int cityID)
        {
            // A missing city is logged both by City and here, and null is returned.
            var city = City(cityID);

            if (city == null)
            {
                Debug.LogErrorFormat("[CityManager] City '{0}' not found", cityID);
                return null;
            }

            return city.Apartments;
        }

        /// <summary>
        /// The city is found by id and the apartment by its Tier value; either miss logs an error
        /// and returns null.
        /// </summary>
        public ApartmentInfo Apartment(int cityID, int apartmentTier)
        {
            var city = City(cityID);

            if (city == null)
            {
                Debug.LogErrorFormat(
                    "[CityManager] City '{0}' not found", cityID);

                return null;
            }

            var apartment = city.Apartment(apartmentTier);

            if (apartment == null)
            {
                Debug.LogErrorFormat(
                    "[CityManager] Apartment '{0}' not found in City '{1}'",
                    apartmentTier, city.Name);

                return null;
            }

            return apartment;
        }

        /// <summary>
        /// Searches directly instead of calling City, so an unknown id produces no log entry.
        /// </summary>
        public bool ValidCity(int cityID)
        {
            return !(cities.Find(
                (CityInfo a) => a.Id == cityID) == null);
        }

        /// <summary>
        /// Converts the id to a name and back, so an unknown id becomes an empty name and errors
        /// are logged by both the id lookup and the name lookup.
        /// </summary>
        public bool ValidStore(int cityID, string storeName)
        {
            string cityName = CityName(cityID);

            StoreInfo store = Store(cityName, storeName);

            return !(store == null);
        }

        /// <summary>
        /// Any miss logs an error, so validating a bad tier still writes to the log.
        /// </summary>
        public bool ValidApartment(int cityID, int apartmentTier)
        {
            return !(Apartment(cityID, apartmentTier) == null);
        }
    }
}
