using System.Collections.Generic;

using Backend.Serialization;

namespace Fashionista.Game
{
    /// <summary>
    /// What the player has of a city: its apartment tier and the stores unlocked in it.
    /// </summary>
    public class CityData : IJsonSerializable
    {
        public int CityId;
        public int ApartmentTier;
        public List<string> UnlockedStores = new List<string>();

        public CityData() { }

        public CityData(int cityId)
        {
            CityId = cityId;
        }

        public void Serialize(IJsonSerializer serializer)
        {
            serializer.WriteValue(JsonFields.CITY_ID, CityId);
            serializer.WriteValue(JsonFields.APARTMENT_TIER, ApartmentTier);
            serializer.WriteValue(JsonFields.CITY_UNLOCKED_STORES, UnlockedStores);
        }

        public void Deserialize(SerializedObject jsonObject)
        {
            jsonObject.TrySetValue(JsonFields.CITY_ID, ref CityId);
            jsonObject.TrySetValue(JsonFields.APARTMENT_TIER, ref ApartmentTier);
            jsonObject.TrySetStringArray(JsonFields.CITY_UNLOCKED_STORES, ref UnlockedStores);
        }
    }
}
