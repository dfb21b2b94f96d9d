/*
 * Google Play store wrapper: drives purchases through GoogleIAB, has the backend verify them,
 * grants gems and then consumes the products. Each purchase or inventory query result becomes one
 * backend request whose StoreRequestCallback waits in backendRequests until its reply; replies
 * grant gems and queue product ids in productsToConsume, which ConsumeBoughtItems consumes only
 * while no purchase, inventory query or consume is in flight. Timed-out requests wait in
 * cachedRequests until ResumeTransations resends them. Init must run first, since it attaches the
 * GoogleIAB event handlers every later step relies on, and product details arrive only from a
 * successful inventory query.
 */
namespace Fashionista.IAP.Internal
{
    using Backend.Requests;
    using Fashionista.Events;
    using Fashionista.Helpers;
    using Fashionista.Users;
    using Foundation.Events;
    using Prime31;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    internal class AndroidStore : IInAppStore
    {
        // Internal Variables
        private static int requestIdCounter = 0;
        /// <summary>
        /// Pre-increments, so the first id is 1 and each read yields a new id; static, so ids stay
        /// unique across instances.
        /// </summary>
        private static int RequestId { get { return ++requestIdCounter; } }
        /// <summary>
        /// Requests sent and awaiting a reply; OnBackendCallback removes the matching entry by id.
        /// </summary>
        private List<StoreRequestCallback> backendRequests = new List<StoreRequestCallback>();
        /// <summary>
        /// Package arrays whose request timed out, held until ResumeTransations sends them again.
        /// </summary>
        private Queue<PaymentBuyPackageSendData.PackageEntry[]> cachedRequests = new Queue<PaymentBuyPackageSendData.PackageEntry[]>();

        // Android Store Variables
        private bool initialized;
        /// <summary>
        /// Set by the billing events and exposed as IsIAPSupported.
        /// </summary>
        private bool billingSupported;
        /// <summary>
        /// Filled only by a successful inventory query; IsProductValid, prices and analytics data
        /// read from it, so until then every product counts as invalid.
        /// </summary>
        private List<GoogleSkuInfo> productsSkuInfo = new List<GoogleSkuInfo>();
        private Action<Packages.PackageTemplate> successCallback;
        private Action<PurchaseError, Packages.PackageTemplate> failedCallback;
        private Action InitCallback;
        /// <summary>
        /// Android product ids the backend has settled, waiting for ConsumeBoughtItems; an id
        /// already queued is not added twice.
        /// </summary>
        private List<string> productsToConsume = new List<string>();
        /// <summary>
        /// These three flags mark a GoogleIAB operation in flight; ConsumeBoughtItems starts a
        /// consume only when all of them are false.
        /// </summary>
        private bool queryToInventoryActive = false;
        private bool purchaseActive = false;
        private bool consumeActive = false;


        // Init
        void IInAppStore.Init(Action initCallback, string publicKey)
        {
            // Stored before init is requested so whichever billing event arrives can call it.
            InitCallback = initCallback;
            GoogleIAB.init(publicKey);
            GoogleIAB.enableLogging(false);
            GoogleIAB.setAutoVerifySignatures(true);
            SetEventListeners(true);
        }


        // Set Billing Event Listeners
        private void SetEventListeners(bool enable)
        {
            // Adds or removes the same eight handlers; Shutdown passes false to detach what Init
            // attached.
            if (enable)
            {
                GoogleIABManager.billingNotSupportedEvent += OnBillingNotSupportedEvent;
                GoogleIABManager.billingSupportedEvent += OnBillingSupportedEvent;

                GoogleIABManager.purchaseSucceededEvent += OnPurchaseSucceededEvent;
                GoogleIABManager.purchaseFailedEvent += OnPurchaseFailedEvent;

                GoogleIABManager.queryInventorySucceededEvent += OnQueryInventorySucceededEvent;
                GoogleIABManager.queryInventoryFailedEvent += OnQueryInventoryFailedEvent;
                GoogleIABManager.consumePurchaseFailedEvent += OnConsumePurchaseFailed;
                GoogleIABManager.consumePurchaseSucceededEvent += OnConsumePurchaseSuccess;
            }
            else
            {
                GoogleIABManager.billingNotSupportedEvent -= OnBillingNotSupportedEvent;
                GoogleIABManager.billingSupportedEvent -= OnBillingSupportedEvent;

                GoogleIABManager.purchaseSucceededEvent -= OnPurchaseSucceededEvent;
                GoogleIABManager.purchaseFailedEvent -= OnPurchaseFailedEvent;

                GoogleIABManager.queryInventorySucceededEvent -= OnQueryInventorySucceededEvent;
                GoogleIABManager.queryInventoryFailedEvent -= OnQueryInventoryFailedEvent;
                GoogleIABManager.consumePurchaseFailedEvent -= OnConsumePurchaseFailed;
                GoogleIABManager.consumePurchaseSucceededEvent -= OnConsumePurchaseSuccess;
            }
        }


        // On purchase failed event
        private void OnPurchaseFailedEvent(string error, int result)
        {
            UnityEngine.Debug.LogErrorFormat("[AndroidStore] OnPurchaseFailedEvent: Purchase failed, error: {0}, result {1}", error, result);
            purchaseActive = false;

            if (failedCallback != null)
            {
                // A result code of 1 is reported as Cancelled, any other code as Error; the
                // template is null because the failure event carries no product id.
                PurchaseError iapError = (result == 1) ? PurchaseError.Cancelled : PurchaseError.Error;
                failedCallback(iapError, null);
            }

            //7 means previous purchase found, syncs previous transactions to fetch purchase from google
            if (result == 7)
            {
                // Running the inventory query sends the already owned purchase through the backend
                // and consume path.
                SyncPreviousTransations();
            }
        }

        // On purchase succeeded event
        private void OnPurchaseSucceededEvent(GooglePurchase googlePurchase)
        {
            DevLog.Print("AndroidStore", "OnPurchaseSucceededEvent: Purchase success, packageName: {0}", googlePurchase.packageName);
            purchaseActive = false;
            // A single purchase takes the same backend path as restored ones; it is consumed only
            // after the backend replies.
            SendPurchasesToBackend(new GooglePurchase[] { googlePurchase });
        }

        // On consume purchase succeeded event
        private void OnConsumePurchaseSuccess(GooglePurchase googlePurchase)
        {
            DevLog.Print("AndroidStore", "OnConsumePurchaseSuccess: Consume success, packageName: {0}", googlePurchase.packageName);
            consumeActive = false;

            if (successCallback != null)
            {
                // The consumed purchase's product id is mapped back to its template for the
                // caller.
                successCallback(Packages.PackageManager.Instance.PackageByAndroidProductId(googlePurchase.productId));
            }
        }

        // On Consume Purchase failed event
        private void OnConsumePurchaseFailed(string error)
        {
            UnityEngine.Debug.LogErrorFormat("[AndroidStore] OnConsumePurchaseFailed: Consume failed, error: {0}", error);
            // productsToConsume was cleared when the consume started, so the product is only
            // retried once a later inventory query returns it again.
            consumeActive = false;

            if (failedCallback != null)
            {
                failedCallback(PurchaseError.Error, null);
            }
        }

        // Billing Supported Event
        private void OnBillingSupportedEvent()
        {
            DevLog.Print("AndroidStore", "OnBillingSupportedEvent: Device supports billing");
            billingSupported = true;
            // initialized becomes true whether or not billing is supported; only billingSupported
            // tells the two cases apart.
            initialized = true;

            if (InitCallback != null)
            {
                InitCallback();
            }
        }

        // Billing Not Supported Event
        private void OnBillingNotSupportedEvent(string error)
        {
            UnityEngine.Debug.LogWarningFormat("[AndroidStore] OnBillingNotSupportedEvent: Device doesn't support billing, error: {0}", error);
            billingSupported = false;
            initialized = true;

            if (InitCallback != null)
            {
                InitCallback();
            }
        }

        // Query inventory failed event (Failed to Restore purchases)
        private void OnQueryInventoryFailedEvent(string error)
        {
            UnityEngine.Debug.LogErrorFormat("[AndroidStore] OnQueryInventoryFailedEvent: Failed restoring inventory, error: {0}", error);
            queryToInventoryActive = false;

            if (failedCallback != null)
            {
                failedCallback(PurchaseError.Error, null);
            }
        }

        // Query Inventory succeeded event (Restored purchases)
        private void OnQueryInventorySucceededEvent(List<GooglePurchase> inventory, List<GoogleSkuInfo> skuInfo)
        {
            DevLog.Print("AndroidStore", "OnQueryInventorySucceededEvent: Successfully restored transaction");
            DevLog.PrintArray("AndroidStore", "OnQueryInventorySucceededEvent.inventory", inventory);
            DevLog.PrintArray("AndroidStore", "OnQueryInventorySucceededEvent.skuInfo", skuInfo);
            queryToInventoryActive = false;

            // Replaces the stored product details with those of the queried gem products.
            productsSkuInfo = skuInfo;
            // Owned purchases go to the backend; then anything settled by earlier replies is
            // consumed, now that the query flag is clear.
            SendPurchasesToBackend(inventory.ToArray());
            ConsumeBoughtItems();
        }


        // Create request data for backend
        private void SendPurchasesToBackend(GooglePurchase[] googlePurchases)
        {
            DevLog.Print("AndroidStore", "SendPurchasesToBackend: numPurchases: {0}", googlePurchases != null ? googlePurchases.Length : 0);
            // Nothing is sent or reported for a null or empty array.
            if (googlePurchases == null || googlePurchases.Length == 0) { return; }

            PaymentBuyPackageSendData requestData = new PaymentBuyPackageSendData();
            List<PackageEntryExtension> requestPackageList = new List<PackageEntryExtension>(googlePurchases.Length);

            for (int i = 0; i < googlePurchases.Length; ++i)
            {
                GooglePurchase googlePurchase = googlePurchases[i];
                DevLog.Print("AndroidStore", "Creating PurchaseRequest for: {0}", googlePurchase.ToString());

                // Only purchases in the Purchased state are sent, so StoreTransactionState always
                // holds that state's value.
                if (googlePurchase.purchaseState != GooglePurchase.GooglePurchaseState.Purchased)
                    continue;

                PackageEntryExtension package = new PackageEntryExtension();
                package.Type = Backend.Requests.PaymentPlatformType.Android;

                Packages.PackageTemplate packageTemplate = Packages.PackageManager.Instance.PackageByAndroidProductId(googlePurchase.productId);
                if (packageTemplate == null)
                {
                    UnityEngine.Debug.LogErrorFormat("[AndroidStore] SendPurchasesToBackend: Couldn't get package template, with productId {0}, ignoring purchase: {1}", googlePurchase.productId, googlePurchase.orderId);
                    continue;
                }

                package.PackageId = packageTemplate.PackageId;
                package.TransactionId = googlePurchase.orderId;
                package.Receipt = googlePurchase.originalJson;
                package.Signature = googlePurchase.signature;
                package.StoreTransactionState = (int)googlePurchase.purchaseState;

                requestPackageList.Add(package);
            }

            // Example: a single cancelled purchase leaves this list empty, so no request is sent
            // and the failure callback gets AppStoreProcessingPurchase.
            if (requestPackageList.Count == 0)
            {
                // At this point it would indicate that we receive purchases that is unknown to us. mismatched productIds maybe?
                if (failedCallback != null)
                {
                    failedCallback(PurchaseError.AppStoreProcessingPurchase, null);
                }

                return;
            }

            requestData.Packages = requestPackageList.ToArray();
            requestPackageList.Clear();

            // Registered before sending so OnBackendCallback can find it by id when the reply
            // arrives.
            StoreRequestCallback callback = new StoreRequestCallback(RequestId, requestData.Packages, OnBackendCallback);
            backendRequests.Add(callback);
            RequestBuilder.PaymentBuyPackage(requestData, callback.RequestCallback);
        }

        // Backend response
        private void OnBackendCallback(RequestResult result, int requestId)
        {
            DevLog.Print("AndroidStore", "OnBackendCallback");

            // The id carried by StoreRequestCallback locates the original request data; an unknown
            // id is logged and the reply dropped.
            int requestIndex = backendRequests.FindIndex(x => x.Id == requestId);
            if (requestIndex == -1)
            {
                UnityEngine.Debug.LogError("[AndroidStore] OnBackendCallback: Couldn't find the cached package sent to backend!");
                return;
            }

            StoreRequestCallback storePackage = backendRequests[requestIndex];
            // Removed now; the resend branch below adds the same object back.
            backendRequests.RemoveAt(requestIndex);

            if (result.Error != RequestError.Ok)
            {
                UnityEngine.Debug.LogErrorFormat("[AndroidStore] OnBackendCallback: Request error: {0}", result.Error);

                // Only a timeout keeps the data, in cachedRequests, to be resent once the
                // connection returns; other errors drop it.
                if (result.Error == RequestError.Timeout)
                {
                    cachedRequests.Enqueue(storePackage.RequestData);
                    failedCallback(PurchaseError.TimedOut, null);
                }
                else
                {
                    failedCallback(PurchaseError.Error, null);
                }
                return;
            }

            PaymentBuyPackageResultData buyResponse;
            BackendError requestError;
            // A parse failure returns before any gems, consumption or callback.
            if ((requestError = RequestParser.PaymentBuyPackage(result.Json, out buyResponse)) != BackendError.OK)
            {
                UnityEngine.Debug.LogErrorFormat("[AndroidStore] OnBackendCallback: Error occured when parsing: {0}", requestError);
                return;
            }

            List<PaymentBuyPackageSendData.PackageEntry> corruptList = new List<PaymentBuyPackageSendData.PackageEntry>();
            for (int i = 0; i < buyResponse.Packages.Length; i++)
            {
                PaymentBuyPackageResultData.PackageResultEntry package = buyResponse.Packages[i];
                if (package != null)
                {
                    // Matches the reply entry to the sent entry by transaction id to get its store
                    // state; -1 is passed when none matches.
                    PackageEntryExtension sendData = Array.Find(storePackage.RequestData, x => x.TransactionId == package.TransactionId) as PackageEntryExtension;
                    // ResourceVersionOutdated entries are collected for resending instead of being
                    // handled now.
                    if (package.Error == BackendError.ResourceVersionOutdated)
                    {
                        corruptList.Add(sendData);
                    }
                    else
                    {
                        HandleBackendPackage(package, sendData != null ? sendData.StoreTransactionState : -1);
                    }
                }
                else
                {
                    UnityEngine.Debug.LogErrorFormat("[AndroidStore] OnBackendCallback: PackageResultEntry is null, index: {0}", i);
                }
            }

            // Consumes whatever the loop queued, provided no other GoogleIAB operation is running.
            ConsumeBoughtItems();

            if (corruptList.Count == 0)
            {
                // Success is reported here with a null template; the consume success event reports
                // again later with the product's template.
                successCallback(null);
            }
            else
            {
                // The outdated entries go in a new request under the same StoreRequestCallback and
                // id, which is put back in backendRequests so the reply is matched; its
                // RequestData still holds the full original array for lookups.
                PaymentBuyPackageSendData corrPackage = new PaymentBuyPackageSendData(corruptList.ToArray());
                RequestBuilder.PaymentBuyPackage(corrPackage, storePackage.RequestCallback);
                backendRequests.Add(storePackage);
            }
        }

        // Consume bought items
        private void ConsumeBoughtItems()
        {
            DevLog.Print("AndroidStore", "ConsumeBoughtItems: consumeActive: {0} queryToInventoryActive: {1} purchaseActive: {2}", consumeActive, queryToInventoryActive, purchaseActive);
            DevLog.PrintArray("AndroidStore", "ConsumeBoughtItems.productsToConsume", productsToConsume);

            // If no other operation is running we can potentialy start a IAB request.
            bool iabActionAvailable = !consumeActive && !queryToInventoryActive && !purchaseActive;

            // If there is anything to consume we consume and let the OnConsumeEvent handle the rest.
            if (iabActionAvailable && productsToConsume.Count > 0)
            {
                // The whole list goes in one call and is cleared at once; if an operation is busy,
                // the ids stay queued until the next call after a backend reply or inventory
                // query.
                consumeActive = true;
                GoogleIAB.consumeProducts(productsToConsume.ToArray());
                productsToConsume.Clear();
                return;
            }
        }

        // Handle the response from the backend
        // This implements the state machine used to consume purchases.
        private void HandleBackendPackage(PaymentBuyPackageResultData.PackageResultEntry resultPackage, int transactionState)
        {
            DevLog.Print("AndroidStore", "HandleBackendPackage: error: {0} packageId: {1} transactionState: {2}", resultPackage.Error, resultPackage.PackageId, transactionState);

            // Errors split three ways, and none of them adds gems: some are queued for
            // consumption, any other is logged and left unconsumed for a later inventory sync.
            if (resultPackage.Error != BackendError.OK)
            {
                GooglePurchase.GooglePurchaseState state = (GooglePurchase.GooglePurchaseState)transactionState;

                // We give the player the gems, we can't consume.
                if (resultPackage.Error == BackendError.ReceiptAlreadyUsed && state == GooglePurchase.GooglePurchaseState.Purchased)
                {
                    // This path only queues the product for consumption; no gems are added here.
                    HandleCompletedPackage(resultPackage);
                    return;
                }

                // The package is deemed broken, we don't give any gems and we want to consume it.
                if (resultPackage.Error == BackendError.InvalidReceipt || resultPackage.Error == BackendError.InvalidRequestData)
                {
                    HandleCompletedPackage(resultPackage);
                    return;
                }

                // Something is wrong, can't resolve this. We don't give gems and we don't want to consume it. Will fix itself on next login.
                UnityEngine.Debug.LogErrorFormat("[AndroidStore] HandleBackendPackage: Error occured: {0}, PackageId {1}, TransactionState: {2}", resultPackage.Error, resultPackage.PackageId, transactionState);
                return;
            }

            // Give player the amount of gems
            Packages.PackageTemplate packageTemplate = Packages.PackageManager.Instance.PackageById(resultPackage.PackageId);
            // The granted amount is the template's Quantity, looked up by the PackageId the
            // backend returned.
            int gemsAmount = packageTemplate.Quantity;

            // The presentation queue and the local gem balance both receive the same amount.
            GUI.PresentationManager.Instance.Enqueue(Game.PlayerDataStat.Gems, gemsAmount);
            UserManager.LocalPlayer.AddGems(gemsAmount);

            EventManager.Instance.Trigger(new Events.ResourcePurchase(Metrics.PlayerResource.Gem, gemsAmount));

            // Send transaction data to event handler
            GoogleSkuInfo productInfo = GetProductInfo(packageTemplate.AndroidProductId);
            // Analytics events are sent only when product details from an inventory query include
            // this product.
            if (productInfo != null)
            {
                string transactionId = resultPackage.TransactionId;
                string itemName = packageTemplate.Name;
                string itemType = productInfo.productId;
                // Google gives prices in micros; for example 1990000 micros divides to 1.99 in
                // priceCurrencyCode.
                double itemPrice = productInfo.priceAmountMicros / 1000000.0;
                string currency = productInfo.priceCurrencyCode;
                IAPTransaction transaction = new IAPTransaction(transactionId, "Gem Store", itemPrice, 0, 0, currency);
                EventManager.Instance.Trigger(transaction);

                IAPItem item = new IAPItem(transactionId, itemName, itemType, string.Empty, itemPrice, 1, currency);
                EventManager.Instance.Trigger(item);
            }

            // Granted packages are queued for consumption too.
            HandleCompletedPackage(resultPackage);
        }

        // Handler the completion event 
        private void HandleCompletedPackage(PaymentBuyPackageResultData.PackageResultEntry resultPackage)
        {
            DevLog.Print("AndroidStore", "HandleCompletedPackage: packageId: {0}", resultPackage.PackageId);
            Packages.PackageTemplate packageTemplate = Packages.PackageManager.Instance.PackageById(resultPackage.PackageId);
            // Keyed by Android product id, so two settled purchases of the same product queue it
            // only once.
            if (!productsToConsume.Contains(packageTemplate.AndroidProductId))
            {
                productsToConsume.Add(packageTemplate.AndroidProductId);
            }
        }


        // Get Product info based on ID
        private GoogleSkuInfo GetProductInfo(string productId)
        {
            // Returns null when no details are stored or the id is not among them.
            if (productsSkuInfo == null) { return null; }
            return productsSkuInfo.Find(x => x.productId == productId);
        }


        // Return store items
        public ReadOnlyCollection<GoogleSkuInfo> GetStoreItems()
        {
            // Read-only view over the list from the last inventory query.
            return new ReadOnlyCollection<GoogleSkuInfo>(productsSkuInfo);
        }


        // Consume item
        public void ConsumeItem(string itemId)
        {
            // Marks a consume in flight so ConsumeBoughtItems waits until a consume event clears
            // it.
            consumeActive = true;
            GoogleIAB.consumeProduct(itemId);
        }


        // Get Transactions from Google Play Store
        public void SyncPreviousTransations()
        {
            // Blocks ConsumeBoughtItems until a query event clears the flag.
            queryToInventoryActive = true;
            Packages.PackageTemplate[] gemPackageTemplates = Packages.PackageManager.Instance.PackagesByType(Packages.PackageType.GemPack);

            if (gemPackageTemplates != null)
            {
                // Queries only gem pack products by their Android ids; the returned details are
                // what IsProductValid and prices use.
                string[] gemProductIds = Array.ConvertAll(gemPackageTemplates, x => x.AndroidProductId);
                GoogleIAB.queryInventory(gemProductIds);
            }
            else
            {
                GoogleIAB.queryInventory(new string[] { });
            }
        }

        /// <summary>
        /// Linear search over product details from the last successful inventory query; false when
        /// there are none.
        /// </summary>
        public bool IsProductValid(string productId)
        {
            if ((productsSkuInfo == null) || (productsSkuInfo.Count == 0))
                return false;

            for (int i = 0; i < productsSkuInfo.Count; ++i)
            {
                GoogleSkuInfo googleProduct = productsSkuInfo[i];
                if (googleProduct.productId == productId)
                {
                    return true;
                }
            }

            return false;
        }


        public void RetryInit()
        {
        }


        public string GetFormattedCurrency(string productId)
        {
            GoogleSkuInfo product = GetProductInfo(productId);
            // Returns Google's formatted price text, or empty for unknown products.
            return product == null ? string.Empty : product.price;
        }


        #region IInAppStore_Tied_Methods

            bool IInAppStore.IsIAPSupported
            {
                get { return billingSupported; }
            }

            void IInAppStore.PurchaseItem(string productId)
            {
                purchaseActive = true;
                // Products not returned by the inventory query fail at once with NonValidProduct
                // and the matching template.
                if (IsProductValid(productId))
                {
                    GoogleIAB.purchaseProduct(productId);
                }
                else
                {
                    failedCallback(PurchaseError.NonValidProduct, Packages.PackageManager.Instance.PackageByAndroidProductId(productId));
                }
            }

            void IInAppStore.Shutdown()
            {
                // Unbinds billing and detaches the listeners; IsInitialized then reports false
                // until a later Init's billing event.
                GoogleIAB.unbindService();
                SetEventListeners(false);
                initialized = false;
            }

            Action<Packages.PackageTemplate> IInAppStore.SetPurchaseSuccessCallback
            {
                set { successCallback = value; }
            }

            Action<PurchaseError, Packages.PackageTemplate> IInAppStore.SetPurchaseFailedCallback
            {
                set { failedCallback = value; }
            }

            bool IInAppStore.IsInitialized()
            {
                return initialized;
            }

            void IInAppStore.ResumeTransations()
            {
                // Each queued array becomes its own new request with a fresh id, registered before
                // sending, as in SendPurchasesToBackend.
                if (cachedRequests.Count == 0) { return; }
                while (cachedRequests.Count > 0)
                {
                    PaymentBuyPackageSendData.PackageEntry[] packages = cachedRequests.Dequeue();
                    PaymentBuyPackageSendData requestData = new PaymentBuyPackageSendData();
                    requestData.Packages = packages;

                    StoreRequestCallback callback = new StoreRequestCallback(RequestId, packages, OnBackendCallback);
                    backendRequests.Add(callback);
                    RequestBuilder.PaymentBuyPackage(requestData, callback.RequestCallback);
                }
            }

        #endregion
    }
}
