/*
 * Carries the boolean outcome of an energy refill request, written and read under the
 * request-result key so a serialized instance deserializes back to the same Success value.
 */
using Backend.Serialization;

namespace Backend.Requests
{
    public class EnergyUseRefillResultData : IJsonSerializable
    {
        /// <summary>
        /// False on a default instance.
        /// </summary>
        public bool Success;

        public EnergyUseRefillResultData()
        {
        }

        public EnergyUseRefillResultData(bool success)
        {
            Success = success;
        }

        #region IJsonSerializable Implementation
        public void Serialize(IJsonSerializer serializer)
        {
            serializer.WriteValue(JsonFields.REQUEST_RESULT, Success);
        }

        public void Deserialize(SerializedObject jsonObject)
        {
            jsonObject.TrySetValue(JsonFields.REQUEST_RESULT, ref Success);
        }
        #endregion
    }
}
