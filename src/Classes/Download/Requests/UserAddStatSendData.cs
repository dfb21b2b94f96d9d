/*
 * Request payload telling the server which stat to add, as one integer written and read under the
 * user-stat key; its reply is UserAddStatResultData.
 */
using Backend.Serialization;

namespace Backend.Requests
{
    public class UserAddStatSendData : IJsonSerializable
    {
        public int Stat;

        public UserAddStatSendData()
        {
        }

        public UserAddStatSendData(int stat)
        {
            Stat = stat;
        }

        #region IJsonSerializable Implementation
        public void Serialize(IJsonSerializer serializer)
        {
            serializer.WriteValue(JsonFields.USER_STAT, Stat);
        }

        public void Deserialize(SerializedObject jsonObject)
        {
            jsonObject.TrySetValue(JsonFields.USER_STAT, ref Stat);
        }
        #endregion
    }
}
