/*
 * Reply to collecting energy, carrying one energy figure written and read under the same
 * energy-pool key, so a round trip returns the value; a default instance holds 0.
 */
using Backend.Serialization;

namespace Backend.Requests
{
    public class EnergyCollectResultData : IJsonSerializable
    {
        public int Energy;

        public EnergyCollectResultData()
        {
        }

        public EnergyCollectResultData(int energy)
        {
            Energy = energy;
        }
		
        #region IJsonSerializable Implementation
        public void Serialize(IJsonSerializer serializer)
        {
            serializer.WriteValue(JsonFields.ENERGY_POOL_ENERGY, Energy);
        }

        public void Deserialize(SerializedObject jsonObject)
        {
            jsonObject.TrySetValue(JsonFields.ENERGY_POOL_ENERGY, ref Energy);
        }
        #endregion
    }
}
