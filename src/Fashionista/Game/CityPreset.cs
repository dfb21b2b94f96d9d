/*
 * Defines the authored city data: a CityPreset asset holds the city's fields plus inline arrays of
 * store and apartment presets, which Unity can serialize because those classes are marked
 * Serializable. CityManager reads these assets once in Awake and copies them into CityInfo
 * objects.
 */
using System;

using UnityEngine;

namespace Fashionista.Game
{
    public class CityPreset : ScriptableObject
    {
        public int Id;
        public string Name;
        public int TravelCost;
        public bool ComingSoon;
        public StorePreset[] Stores;
        public ApartmentPreset[] Apartments;
    }

    [Serializable]
    public class StorePreset
    {
        public int Id;
        public string Name;
        public int Type;
        public WebpAsset Background;
        public WebpAsset CityIcon;
        public int DollPreset;
        public int SpawnLocation;
    }

    [Serializable]
    public class ApartmentPreset
    {
        public int Tier;
        public string Name;
        public string Address;
        public WebpAsset Background;
        public WebpAsset CityIcon;
        public int PurchaseCost;
        public int Energy;
        public int Wardrobe;
        public int SpawnLocation;
    }
}
