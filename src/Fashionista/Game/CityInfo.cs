/*
 * Holds read-only runtime descriptions of a city, its stores and its apartments, built either from
 * explicit values or from CityPreset, StorePreset and ApartmentPreset data. The preset
 * constructors convert each nested preset array into an info array of the same length and order.
 * The lookup methods scan those arrays linearly by name, id or tier.
 */
namespace Fashionista.Game
{
    public class CityInfo
    {
        /// <summary>
        /// Takes the arrays as given; the lookup methods read their Length, so Stores and
        /// Apartments must not be null.
        /// </summary>
        public CityInfo(
            int id,
            string name,
            int travelCost,
            bool comingSoon,
            StoreInfo[] stores,
            ApartmentInfo[] apartments)
        {
            Id = id;
            Name = name;
            TravelCost = travelCost;
            ComingSoon = comingSoon;
            Stores = stores;
            Apartments = apartments;
        }

        public CityInfo(CityPreset preset)
        {
            Id = preset.Id;
            Name = preset.Name;
            TravelCost = preset.TravelCost;
            ComingSoon = preset.ComingSoon;

            // Builds one StoreInfo per preset in preset order; an empty preset array gives an
            // empty array, not null.
            StoreInfo[] stores = new StoreInfo[preset.Stores.Length];
            for (int i = 0; i < stores.Length; i++)
            {
                stores[i] = new StoreInfo(preset.Stores[i]);
            }
            Stores = stores;

            // Apartments are converted the same way, keeping the preset order.
            ApartmentInfo[] apartments =
                new ApartmentInfo[preset.Apartments.Length];
            for (int j = 0; j < apartments.Length; j++)
            {
                apartments[j] = new ApartmentInfo(preset.Apartments[j]);
            }
            Apartments = apartments;
        }

        /// <summary>
        /// All setters are private, so a CityInfo cannot change after construction except through
        /// the contents of its arrays.
        /// </summary>
        public int Id
        {
            get;
            private set;
        }

        public string Name
        {
            get;
            private set;
        }

        public int TravelCost
        {
            get;
            private set;
        }

        public bool ComingSoon
        {
            get;
            private set;
        }

        public StoreInfo[] Stores
        {
            get;
            private set;
        }

        public ApartmentInfo[] Apartments
        {
            get;
            private set;
        }

        /// <summary>
        /// Returns the first store whose Name equals storeName under ordinal string comparison, or
        /// null when none does.
        /// </summary>
        public StoreInfo Store(string storeName)
        {
            StoreInfo store = null;
            for (int i = 0; i < Stores.Length; i++)
            {
                store = Stores[i];
                if (store.Name == storeName)
                    return store;
            }

            return null;
        }

        /// <summary>
        /// The same scan by Id; if ids repeat, the earlier store wins.
        /// </summary>
        public StoreInfo Store(int id)
        {
            StoreInfo store = null;
            for (int i = 0; i < Stores.Length; i++)
            {
                store = Stores[i];
                if (store.Id == id)
                    return store;
            }

            return null;
        }

        /// <summary>
        /// Name lookup for apartments, returning the first match or null.
        /// </summary>
        public ApartmentInfo Apartment(string apartmentName)
        {
            ApartmentInfo apartment = null;
            for (int i = 0; i < Apartments.Length; i++)
            {
                apartment = Apartments[i];
                if (apartment.Name == apartmentName)
                {
                    return apartment;
                }
            }

            return null;
        }

        /// <summary>
        /// Matches on each apartment's Tier value, not its array position, so tiers need not be
        /// stored in order; the result is null if no apartment has that tier.
        /// </summary>
        public ApartmentInfo Apartment(int tier)
        {
            ApartmentInfo apartment = null;
            for (int i = 0; i < Apartments.Length; i++)
            {
                apartment = Apartments[i];
                if (apartment.Tier == tier)
                {
                    return apartment;
                }
            }

            return null;
        }
    }

    /// <summary>
    /// Display and spawn data for one store. The value constructor leaves CityIcon null, while the
    /// preset constructor copies it and maps the preset's Background to Banner.
    /// </summary>
    public class StoreInfo
    {
        public StoreInfo(
            int id,
            string name,
            int type,
            WebpAsset banner,
            int dollPreset,
            int spawnLocation)
        {
            Id = id;
            Name = name;
            Type = type;
            Banner = banner;
            DollPreset = dollPreset;
            SpawnLocation = spawnLocation;
        }

        public StoreInfo(StorePreset preset)
        {
            Id = preset.Id;
            Name = preset.Name;
            Type = preset.Type;
            Banner = preset.Background;
            CityIcon = preset.CityIcon;
            DollPreset = preset.DollPreset;
            SpawnLocation = preset.SpawnLocation;
        }

        public int Id
        {
            get;
            private set;
        }

        public string Name
        {
            get;
            private set;
        }

        public int Type
        {
            get;
            private set;
        }

        public WebpAsset Banner
        {
            get;
            private set;
        }

        public WebpAsset CityIcon
        {
            get;
            private set;
        }

        public int DollPreset
        {
            get;
            private set;
        }

        public int SpawnLocation
        {
            get;
            private set;
        }
    }

    /// <summary>
    /// Per-tier apartment data; City adds up Energy and Wardrobe across the owned tiers. The value
    /// constructor leaves CityIcon null and SpawnLocation 0, and only the preset constructor fills
    /// them.
    /// </summary>
    public class ApartmentInfo
    {
        public ApartmentInfo(
            int tier,
            string name,
            string address,
            WebpAsset background,
            int purchaseCost,
            int energy,
            int wardrobe)
        {
            Tier = tier;
            Name = name;
            Address = address;
            Background = background;
            PurchaseCost = purchaseCost;
            Energy = energy;
            Wardrobe = wardrobe;
        }

        public ApartmentInfo(ApartmentPreset preset)
        {
            Tier = preset.Tier;
            Name = preset.Name;
            Address = preset.Address;
            Background = preset.Background;
            CityIcon = preset.CityIcon;
            PurchaseCost = preset.PurchaseCost;
            Energy = preset.Energy;
            Wardrobe = preset.Wardrobe;
            SpawnLocation = preset.SpawnLocation;
        }

        public int Tier
        {
            get;
            private set;
        }

        public string Name
        {
            get;
            private set;
        }

        public string Address
        {
            get;
            private set;
        }

        public WebpAsset Background
        {
            get;
            private set;
        }

        public WebpAsset CityIcon
        {
            get;
            private set;
        }

        public int PurchaseCost
        {
            get;
            private set;
        }

        public int Energy
        {
            get;
            private set;
        }

        public int Wardrobe
        {
            get;
            private set;
        }

        public int SpawnLocation
        {
            get;
            private set;
        }
    }
}
