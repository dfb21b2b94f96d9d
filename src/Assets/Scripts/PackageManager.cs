/*
 * Keeps the catalogue of PackageTemplate objects loaded at Start and answers lookups by id, type
 * and store product id, along with cost and price-label queries. It also runs two purchase flows.
 * PurchasePackage queues a backend sync request and waits for a PackagesSynced event with a
 * matching id, while PurchaseIAPPackage hands the purchase to IAPStore and reacts in
 * OnIAPCallback. Both flows share the loadingPopup field, and the request id and callback live in
 * single fields, so only the latest purchase is tracked.
 */
using Backend;
using Backend.Json;
using Fashionista.Helpers;
using Fashionista.Syncing;
using System;
using UnityEngine;
using Fashionista.Game;
using Fashionista.GUI;
using Foundation.Events;
using Backend.Requests;
using Fashionista.Users;
using System.Linq;
using Fashionista.Database;
using Fashionista.GUI.Popups;
using Fashionista.IAP;

namespace Fashionista.Packages
{
    public class PackageManager : MonoBehaviour
    {
        public static PackageManager Instance { get; private set; }

        public PackageTemplate[] AllPackages
        {
            get { return packages; }
        }

        /// <summary>
        /// Null until Start runs; the lookup methods pass it to Array.Find and Array.FindAll, which
        /// throw ArgumentNullException on a null array.
        /// </summary>
        private PackageTemplate[] packages;

        private Fashionista.GUI.Popups.LoadingPopup loadingPopup;
        private int purchaseRequestId;
        private Action<bool, PackageTemplate[]> purchaseCallback;

        void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
            }
            else
            {
                Destroy(gameObject);
            	Debug.LogError("[PackageManager] Already initialized");
                return;
            }
        }

        void Start()
        {
            packages = PackageModule.AllPackages();
        }

        public PackageTemplate PackageById(int packageId)
        {
            return Array.Find(packages, a => a.PackageId == packageId);
        }

        public PackageTemplate[] PackagesByType(PackageType type)
        {
            return Array.FindAll(packages, a => a.Type == type);
        }

        public PackageTemplate PackageByAndroidProductId(string id)
        {
            return Array.Find(packages, a => a.AndroidProductId == id);
        }

        public PackageTemplate PackageByIOSProductId(string id)
        {
            return Array.Find(packages, a => a.IOSProductId == id);
        }

        /// <summary>
        /// Lists the iOS product ids of GemPack packages only, in catalogue order. Array.FindAll
        /// returns an empty array when nothing matches, so the result is then empty as well.
        /// </summary>
        public string[] PackageIOSProductIds()
        {
            var gemPackages = Instance.PackagesByType(PackageType.GemPack);

            if (gemPackages != null)
            {
                var pkgIds = Array.ConvertAll(gemPackages, x => x.IOSProductId);
                return pkgIds;
            }

            return new string[] { };
        }

        public string[] PackageAndroidProductIds()
        {
            var gemPackages = Instance.PackagesByType(PackageType.GemPack);

            if (gemPackages != null)
            {
                var pkgIds = Array.ConvertAll(gemPackages, x => x.AndroidProductId);
                return pkgIds;
            }

            return new string[] { };
        }

        /// <summary>
        /// Picks the first nonzero cost in the order cents, gems, stars, cash. A package with 0
        /// cents, 50 gems and 10 stars returns 50; if all four are 0, it returns CostCash, which is
        /// 0.
        /// </summary>
        public int CostByPackage(PackageTemplate package)
        {
            if (package.CostInCents > 0)
                return package.CostInCents;

            if (package.CostGems > 0)
                return package.CostGems;

            if (package.CostStars > 0)
                return package.CostStars;

            return package.CostCash;
        }

        public string PackageIAPCost(PackageTemplate package)
        {
            // A non-empty string from IAPStore is used as is. Otherwise the cost is divided by 100
            // and shown with a dollar sign and two decimals, so 499 becomes $4.99.
            string iapCost = IAPStore.GetCurrency(package);

            if (string.IsNullOrEmpty(iapCost))
            {
                int cost = CostByPackage(package);
                float price = (float)cost / 100f;
                iapCost = string.Format("${0:0.00}", price);
            }

            return iapCost;
        }

        public void PurchasePackage(PackageTemplate package, Action<bool, PackageTemplate[]> purchaseCallback = null)
        {
            this.purchaseCallback = purchaseCallback;

            SyncManager.RequestBuilder.PurchasePackage(package.PackageId);

            // Only when SyncChanges reports true, with its request id stored for matching, does
            // the loading popup appear and the PackagesSynced subscription start.
            if (SyncManager.SyncChanges(out purchaseRequestId))
            {
                loadingPopup = LoadingPopup.Create();

                EventManager.Instance.Subscribe("PackagesSynced", OnPackagesSynced);
            }
        }

        private void OnPackagesSynced(EventBase e)
        {
            Events.PackagesSynced packageEvent = e as Events.PackagesSynced;

            if (packageEvent == null)
            {
                Debug.LogError("[PackageManager:OnPackageSynced] Event is not PackageEvent");
                return;
            }

            // Events for other sync requests are ignored, leaving the popup and the callback in
            // place.
            if (purchaseRequestId != packageEvent.RequestID)
                return;

            // Close the local loading popup.
            PopupManager.Instance.RemovePopup(loadingPopup);
            
            // Handle the error cases.
            if (packageEvent.HasError)
            {
                Callback(false);
            }
            else if (purchaseCallback != null)
            {
                // Filter all packages that have been syncted.
                PackageTemplate[] syncedPackages = Array.FindAll(packages, x => packageEvent.SyncedPackages.Any(syncedPack => syncedPack.PackageID == x.PackageId));
                // Keeps the catalogue packages whose id appears in the event's SyncedPackages, so
                // the callback receives templates rather than sync records.
                Callback(true, syncedPackages);
            }

            // Runs whether or not the purchase failed, and plays whatever PresentationManager has
            // queued.
            PresentationManager.Instance.DequeueAll();
        }

        public void PurchaseIAPPackage (PackageTemplate package)
        {
            loadingPopup = LoadingPopup.Create();
            IAPStore.StartAndroidPurchase(package, OnIAPCallback);
        }

        private void OnIAPCallback(PurchaseError error, PackageTemplate template)
        {
            if (loadingPopup != null) PopupManager.Instance.RemovePopup(loadingPopup);
            
            // On a store error, the player sees an alert with the localized message and the
            // numeric error code. The error code and the package name, or unknown, are then
            // reported to the backend. The stored purchaseCallback plays no part in this flow.
            if (error != PurchaseError.NONE)
            {
                var popup = PopupManager.Instance.CreatePopup(PopupType.Alert);
                popup.MainText.text = I2.Loc.ScriptLocalization.GUI___Popups.gui_p_storeError + "Errorcode: " + (int)error;
                Debug.LogFormat("[PackageManager:OnIAPCallback] Error: {0}, Package: {1}", error, (template != null) ? template.PackageId.ToString() : "unknown");

                var reportError = new PaymentReportErrorSendData((int)error, (template != null) ? template.Name : "unknown");
                Fashionista.Helpers.RequestBuilder.PaymentReportError(reportError);
            }
            PresentationManager.Instance.DequeueAll();
        }

        private void OnPaymentBuyPackage(RequestResult result)
        {
            if (loadingPopup != null) PopupManager.Instance.RemovePopup(loadingPopup);

            if (result.Error != Backend.Requests.RequestError.NONE)
            {
                Debug.LogErrorFormat("[PackageManager:OnPaymentBuyPackage] Request error: {0}", result.Error);
                Callback(false);
                return;
            }

            PaymentBuyPackageResultData response;
            var backendError = RequestParser.PaymentBuyPackage(result.Json, out response);

            if (backendError != BackendError.NONE)
            {
                Debug.LogErrorFormat("[PackageManager:OnPaymentBuyPackage] Backend error: {0}", backendError);
                Callback(false);
                return;
            }

            // Only the first entry of the response's Packages is checked and granted.
            var packageTempl = response.Packages[0];
            if (packageTempl.Error != BackendError.NONE)
            {
                Debug.LogErrorFormat("[PackageManager:OnPaymentBuyPackage] Failed to purchase package {0}, backend error: {1}", packageTempl.PackageId, packageTempl.Error);
                Callback(false);
                return;
            }

            var template = Instance.PackageById(packageTempl.PackageId);
            // The package's Quantity is used as the gem count. It is queued for presentation
            // before being added to the local player, and DequeueAll then plays the queue.
            var gems = template.Quantity;
            
            PresentationManager.Instance.Enqueue(PlayerDataStat.Gems, gems);
            UserManager.LocalPlayer.AddGems(gems);

            PresentationManager.Instance.DequeueAll();
        }

        /// <summary>
        /// params lets failures call Callback(false) with an empty array. The field is cleared
        /// after the call, so each stored callback fires at most once.
        /// </summary>
        private void Callback(bool success, params PackageTemplate[] packages)
        {
            if (purchaseCallback != null)
            {
                purchaseCallback.Invoke(success, packages);
            }
            purchaseCallback = null;
        }
    }
}
