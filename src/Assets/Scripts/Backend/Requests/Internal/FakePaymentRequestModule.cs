/*
 * Answers payment requests locally: every package purchase is reported as successful, and error
 * reports are only logged as warnings.
 */
namespace Backend.Requests.Internal
{
    public static class FakePaymentRequestModule
    {
        /// <summary>
        /// The method always returns OK; the outcome for each package is carried in its result
        /// entry.
        /// </summary>
        public static BackendError BuyPackage(string postJson, out string resultJson)
        {
            // Get data
            var buyPackageSendData = Backend.Serialization.SerializedObject.DeserializeString<PaymentBuyPackageSendData>(postJson);
            
            // Create a list of outputs
            PaymentBuyPackageSendData.PackageEntry[] packageEntries = buyPackageSendData.Packages;
            // There is one output entry per requested package, in the same order, each echoing
            // PackageId and TransactionId with OK. An empty package list gives an empty result.
            PaymentBuyPackageResultData.PackageResultEntry[] outputEntries = new PaymentBuyPackageResultData.PackageResultEntry[packageEntries.Length];
            
            // Fulfill each of the result entries
            for (int i = 0; i < packageEntries.Length; i++)
            {
                outputEntries[i] = 
                    new PaymentBuyPackageResultData.PackageResultEntry(
                        packageEntries[i].PackageId,
                        packageEntries[i].TransactionId,
                        BackendError.OK);
            }
            
            // Make the data container
            var buyPackageResultData = new PaymentBuyPackageResultData(outputEntries);
            
            // Serialize it
            resultJson = Backend.Serialization.JsonSerializer.SerializeAsString(buyPackageResultData, true);
            
            return BackendError.OK;
        }

        public static BackendError ReportError(string postJson, out string resultJson)
        {
            // Get data
            var reportErrorSendData = Backend.Serialization.SerializedObject.DeserializeString<PaymentReportErrorSendData>(postJson);

            // The report is only logged
            UnityEngine.Debug.LogWarningFormat("[FakePaymentRequestModule]: Payment error {0} for package {1}", reportErrorSendData.ErrorCode, reportErrorSendData.PackageName);

            // An error report has no answer body, so the caller gets an empty string along with
            // OK.
            resultJson = string.Empty;
            return BackendError.OK;
        }
    }
}
