/*
 * Request payload reporting a failed payment to the server: an integer error code and the name of
 * the package involved. Both are written and read under their payment error keys, and PackageName
 * is null on a default instance.
 */
using Backend.Serialization;

namespace Backend.Requests
{
    public class PaymentReportErrorSendData : IJsonSerializable
    {
        public int ErrorCode;
        public string PackageName;

        public PaymentReportErrorSendData()
        {
        }

        public PaymentReportErrorSendData(int errorCode, string packageName)
        {
            ErrorCode = errorCode;
            PackageName = packageName;
        }

        #region IJsonSerializable Implementation
        public void Serialize(IJsonSerializer serializer)
        {
            serializer.WriteValue(JsonFields.PAYMENT_ERROR_CODE, ErrorCode);
            serializer.WriteValue(JsonFields.PAYMENT_PACKAGE_NAME, PackageName);
        }

        public void Deserialize(SerializedObject jsonObject)
        {
            jsonObject.TrySetValue(JsonFields.PAYMENT_ERROR_CODE, ref ErrorCode);
            jsonObject.TrySetValue(JsonFields.PAYMENT_PACKAGE_NAME, ref PackageName);
        }
        #endregion
    }
}
