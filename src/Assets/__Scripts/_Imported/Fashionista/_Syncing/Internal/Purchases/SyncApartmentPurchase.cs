/*
 * Records an apartment purchase, identified by a tier and a city ID, as a sync purchase entry
 * tagged with the Apartment purchase type through the base constructor. The two integers go out
 * and come back in through the backend JSON serializer.
 */
using Backend.Serialization;

namespace Fashionista.Syncing.Internal
{
    public class SyncApartmentPurchase : SyncPurchaseBase, IJsonSerializable
    {
        private int tier;
        private int cityID;

        // --------------------------------------------

        public SyncApartmentPurchase()
        {
            // CTOR for serialization.
        }

        public SyncApartmentPurchase(int tier, int cityID)
            : base(SyncPurchaseType.Apartment)
        {
            this.tier = tier;
            this.cityID = cityID;
        }

        public int Tier { get { return tier; } }
        public int CityID { get { return cityID; } }

        // --------------------------------------------
        #region IJsonSerializable

        public override void Serialize(IJsonSerializer serializer)
        {
            serializer.WriteValue(JsonFields.SYNC_APARTMENT_TIER, tier);
            serializer.WriteValue(JsonFields.SYNC_CITY_ID, cityID);
        }

        /// <summary>
        /// Reads the same two keys that Serialize writes, so a key renamed on one side must also be
        /// renamed on the other, or that value is lost on the round trip.
        /// </summary>
        public override void Deserialize(SerializedObject jsonObject)
        {
            jsonObject.TrySetValue(JsonFields.SYNC_APARTMENT_TIER, ref tier);
            jsonObject.TrySetValue(JsonFields.SYNC_CITY_ID, ref cityID);
        }

        #endregion
    }
}
