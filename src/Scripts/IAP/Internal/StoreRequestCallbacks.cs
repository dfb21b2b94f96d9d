/*
 * Pairs a backend purchase request with an id and the package entries it sent, so a reply can be
 * matched back to them; PackageEntryExtension also carries each entry's store transaction state.
 */
namespace Fashionista.IAP.Internal
{
    using Backend.Requests;
    using System;

    internal class StoreRequestCallback
    {
        public int Id;
        public PaymentBuyPackageSendData.PackageEntry[] RequestData;
        private Action<RequestResult, int> Callback;

        public StoreRequestCallback(int id, PaymentBuyPackageSendData.PackageEntry[] data, Action<RequestResult, int> callback)
        {
            Id = id;
            RequestData = data;
            Callback = callback;
        }

        public void RequestCallback(RequestResult result)
        {
            // Passes the stored Id, so one shared handler can find this request's data.
            Callback(result, Id);
        }
    }

    internal class PackageEntryExtension : PaymentBuyPackageSendData.PackageEntry
    {
        public int StoreTransactionState;
    }
}
