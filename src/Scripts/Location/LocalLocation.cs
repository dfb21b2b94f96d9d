using Backend.Serialization;
using Fashionista.Game;

namespace Fashionista.Location
{
    /// <summary>
    /// Keeps the player's city id locally, for when the backend has no saved value.
    /// </summary>
    public class LocalLocation : IJsonSerializable
    {
		private LocationData data;

        public LocalLocation()
        {
			data = new LocationData();

            // New instances start at city id 2.
            data.CurrentCityId = 2;
        }

        /// <summary>
        /// Get the local location. This is used when the backend has no save values.
        /// Get the city id to be provided to the network.
        /// </summary>
        public int GetLocalCityId(int currentId)
        {
            // If the stored ID is greater than the current one - return that.
            if (currentId < data.CurrentCityId)
            {
                // Returns the larger of the two ids. With 2 stored, current 1 gives 2 and current
                // 3 gives 3.
                return data.CurrentCityId;
            }

            return currentId;
        }

        /// <summary>
        /// Set the local location for the player - this should be used to track the location against the backend.
        /// </summary>
        public void SetCityId(int id)
        {
            data.CurrentCityId = id;
        }

        #region JSON IO
        public void Deserialize(SerializedObject jsonObject)
        {
			// "ld" must match the key written in Serialize, or saved data will not load back.
			jsonObject.TrySetObject ("ld", ref data);
        }

        public void Serialize(IJsonSerializer serializer)
        {
			serializer.WriteObject ("ld", data);
        }

		public class LocationData : IJsonSerializable
		{
			public int CurrentCityId;

			public void Deserialize(SerializedObject jsonObject)
			{
				jsonObject.TrySetValue(JsonFields.CITY_ID, ref CurrentCityId);
			}

			public void Serialize(IJsonSerializer serializer)
			{
				serializer.WriteValue(JsonFields.CITY_ID, CurrentCityId);
			}
		}
        #endregion
    }
}
