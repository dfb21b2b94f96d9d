/*
 * Request payload submitting one or more store purchases for the server to process. Each
 * PackageEntry carries the payment platform, the package id, the transaction id, the receipt and a
 * signature, and the outer object wraps them in an array written under the payment-packages key.
 * The reply, PaymentBuyPackageResultData, returns an entry per package with the same package and
 * transaction id fields.
 */
using System;
using Backend.Serialization;

namespace Backend.Requests
{
    public class PaymentBuyPackageSendData : IJsonSerializable
    {
        public PackageEntry[] Packages;

        public PaymentBuyPackageSendData()
        {
        }

        /// <summary>
        /// Wraps a single entry in a one-element array so the payload always has the same array
        /// shape as the multi-package form.
        /// </summary>
        public PaymentBuyPackageSendData(PackageEntry package)
        {
            Packages = new PackageEntry[] { package };
        }

        public PaymentBuyPackageSendData(PackageEntry[] packages)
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

        public class PackageEntry : IJsonSerializable
        {
            public PaymentPlatformType Type;
            public int PackageId;
            public string TransactionId;
            public string Receipt;
            public string Signature;

            public PackageEntry()
            {
            }

            /// <summary>
            /// The signature is optional and defaults to an empty string when the caller omits it.
            /// </summary>
            public PackageEntry(PaymentPlatformType type, int packageId, string transactionId, string receipt, string signature = "")
            {
                Type = type;
                PackageId = packageId;
                TransactionId = transactionId;
                Receipt = receipt;
                Signature = signature;
            }
            
            #region IJsonSerializable Implementation
            public void Serialize(IJsonSerializer serializer)
            {
                // The platform enum is sent as its integer value.
                serializer.WriteValue(JsonFields.PAYMENT_TYPE, (int)Type);
                serializer.WriteValue(JsonFields.PACKAGE_ID, PackageId);
                serializer.WriteValue(JsonFields.TRANSACTION_ID, TransactionId);
                serializer.WriteValue(JsonFields.PAYMENT_RECEIPT, Receipt);
                serializer.WriteValue(JsonFields.PAYMENT_SIGNATURE, Signature);
            }

            public void Deserialize(SerializedObject jsonObject)
            {
                // Type is read through an int local that starts at 0 and is cast without checking
                // TrySetValue's result, so Type is always overwritten from that local.
                int type = 0;
                jsonObject.TrySetValue(JsonFields.PAYMENT_TYPE, ref type);
                Type = (PaymentPlatformType)type;
                jsonObject.TrySetValue(JsonFields.PACKAGE_ID, ref PackageId);
                jsonObject.TrySetValue(JsonFields.TRANSACTION_ID, ref TransactionId);
                jsonObject.TrySetValue(JsonFields.PAYMENT_RECEIPT, ref Receipt);
                jsonObject.TrySetValue(JsonFields.PAYMENT_SIGNATURE, ref Signature);
            }
            #endregion
        }
    }
}
