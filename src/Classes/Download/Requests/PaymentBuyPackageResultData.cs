/*
 * Reply to a package purchase, listing one result entry per package. The outer object writes the
 * whole array under the payment-packages key, and each PackageResultEntry serializes its own
 * package id, transaction id and error code, so the array and its entries round-trip through their
 * nested Serialize and Deserialize methods.
 */
using Backend.Serialization;

namespace Backend.Requests
{
    public class PaymentBuyPackageResultData : IJsonSerializable
    {
        /// <summary>
        /// Null on a default instance until a constructor or Deserialize sets it.
        /// </summary>
        public PackageResultEntry[] Packages;

        public PaymentBuyPackageResultData()
        {
        }

        public PaymentBuyPackageResultData(PackageResultEntry[] packages)
        {
            Packages = packages;
        }

        #region IJsonSerializable Implementation
        public void Serialize(IJsonSerializer serializer)
        {
            serializer.WriteObject(JsonFields.PAYMENT_PACKAGES, Packages);
        }

        public void Deserialize(SerializedObject jsonObject)
        {
            jsonObject.TrySetArray(JsonFields.PAYMENT_PACKAGES, ref Packages, false);
        }
        #endregion

        /// <summary>
        /// One purchased package's outcome; the error is written as its integer value and read
        /// straight back into the enum field.
        /// </summary>
        public class PackageResultEntry : IJsonSerializable
        {
            public int PackageId;
            public string TransactionId;
            public BackendError Error;

            public PackageResultEntry()
            {
            }

            public PackageResultEntry(int packageId, string transactionId, BackendError error)
            {
                PackageId = packageId;
                TransactionId = transactionId;
                Error = error;
            }

            #region IJsonSerializable Implementation
            public void Serialize(IJsonSerializer serializer)
            {
                serializer.WriteValue(JsonFields.PACKAGE_ID, PackageId);
                serializer.WriteValue(JsonFields.TRANSACTION_ID, TransactionId);
                serializer.WriteValue(JsonFields.ERROR, (int)Error);
            }

            public void Deserialize(SerializedObject jsonObject)
            {
                jsonObject.TrySetValue(JsonFields.PACKAGE_ID, ref PackageId);
                jsonObject.TrySetValue(JsonFields.TRANSACTION_ID, ref TransactionId);
                jsonObject.TrySetValue(JsonFields.ERROR, ref Error);
            }
            #endregion
        }
    }
}
