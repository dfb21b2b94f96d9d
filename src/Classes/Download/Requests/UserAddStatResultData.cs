/*
 * Carries the boolean outcome of a request to add a stat, using the same request-result key as the
 * energy refill result; Success is false on a default instance.
 */
using Backend.Serialization;

namespace Backend.Requests
{
    public class UserAddStatResultData : IJsonSerializable
    {
        public bool Success;

        public UserAddStatResultData()
        {

        }

        public UserAddStatResultData(bool success)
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
