/*
 * Static front for in-app purchases that owns one store wrapper and routes its events to callers.
 * Initialize creates the Android wrapper, hooks its success and failure events and subscribes to
 * connection changes; once the wrapper reports init finished, earlier transactions are synced.
 * Starting a purchase stores the caller's callback in currentCallback, which the wrapper's success
 * or failure event later invokes once and clears, so only the most recently started purchase is
 * answered. Regaining an internet connection makes the wrapper resend backend requests it queued
 * after timeouts.
 */
namespace Fashionista.IAP
{
    using Events;
    using Foundation.Events;
    using System;
    using Fashionista.Helpers;
    using Fashionista.Packages;
    using Fashionista.IAP.Internal;

    public class IAPStore
    {
        private static IInAppStore storeWrapper = null;
        private static Action<PurchaseError, PackageTemplate> currentCallback;
        private static bool successfulInit = false;

        /// <summary>
        /// Must run before any purchase, since it creates the wrapper and wires its events to this
        /// class's handlers.
        /// </summary>
        public static void Initialize()
        {
            storeWrapper = new AndroidStore();

            storeWrapper.Init(OnInitCompleted, "YOUR_GOOGLE_PLAY_LICENSE_KEY");

            if (storeWrapper == null)
            {
                UnityEngine.Debug.LogWarning("[IAPStore:IAPStore] Unsupported platform: " + UnityEngine.Application.platform);
                return;
            }

            storeWrapper.SetPurchaseSuccessCallback = OnPurchaseSuccess;
            storeWrapper.SetPurchaseFailedCallback = OnPurchaseFailed;

            EventManager.Instance.Subscribe(ConnectionStatusChanged.Name, OnConnectionChange);

            UnityEngine.Debug.Log("[IAPStore:Initialize] Has completed!");
        }

        public static bool IsInitialized()
        {
            return (storeWrapper != null) && (storeWrapper.IsInitialized());
        }

        public static bool IsIAPSupported()
        {
            return (storeWrapper != null) && (storeWrapper.IsIAPSupported);
        }

        /// <summary>
        /// Called by the wrapper once billing support is known; the Android wrapper counts as
        /// initialized even when billing is unsupported, so successfulInit then becomes true as
        /// well.
        /// </summary>
        private static void OnInitCompleted()
        {
            if (!storeWrapper.IsInitialized())
            {
                successfulInit = false;
                UnityEngine.Debug.Log("[IAPStore:OnInitCompleted] Initialization of IAPStore failed, retrying when starting purchase");
                return;
            }

            successfulInit = true;
            storeWrapper.SyncPreviousTransations();

            UnityEngine.Debug.Log("[IAPStore:OnInitCompleted] Is successful!");
        }

        public static void StartAndroidPurchase(PackageTemplate template, Action<PurchaseError, PackageTemplate> callback)
        {
            StartPurchase(template, template.AndroidProductId, callback);
        }

        public static void StartIOSPurchase(PackageTemplate template, Action<PurchaseError, PackageTemplate> callback)
        {
            StartPurchase(template, template.IOSProductId, callback);
        }

        /// <summary>
        /// Overwrites any earlier waiting callback. When not ready, the callback is answered at
        /// once: NotInitialized after a retry if init failed while billing is supported, Error with
        /// no wrapper, IAPNotSupported when billing is unsupported, otherwise Error.
        /// </summary>
        private static void StartPurchase(PackageTemplate template, string productId, Action<PurchaseError, PackageTemplate> callback)
        {
            currentCallback = callback;

            if (IsInitialized() && storeWrapper.IsIAPSupported)
            {
                storeWrapper.PurchaseItem(productId);
            }
            else
            {
                if (!successfulInit && IsIAPSupported())
                {
                    // Retry init to try find items
                    storeWrapper.RetryInit();
                    callback(PurchaseError.NotInitialized, template);
                    return;
                }

                if (storeWrapper == null)
                {
                    callback(PurchaseError.Error, template);
                    return;
                }

                callback(!IsIAPSupported() ? PurchaseError.IAPNotSupported : PurchaseError.Error, template);
            }
        }

        /// <summary>
        /// Both handlers answer the waiting callback once and then clear it, so later wrapper
        /// events with no purchase waiting are dropped.
        /// </summary>
        private static void OnPurchaseSuccess(PackageTemplate template)
        {
            if (currentCallback != null)
            {
                currentCallback(PurchaseError.Ok, template);
                currentCallback = null;
            }
        }

        private static void OnPurchaseFailed(PurchaseError error, PackageTemplate template)
        {
            if (currentCallback != null)
            {
                currentCallback(error, template);
                currentCallback = null;
            }
        }

        /// <summary>
        /// Only a change to Connected resends the wrapper's queued requests; other events and
        /// statuses are ignored.
        /// </summary>
        private static void OnConnectionChange(EventBase eventInstance)
        {
            ConnectionStatusChanged connectionInstance = eventInstance as ConnectionStatusChanged;
            if (connectionInstance != null && connectionInstance.CurrentStatus == Backend.Connectivity.InternetConnectionStatus.Connected)
            {
                storeWrapper.ResumeTransations();
            }
        }

        /// <summary>
        /// Returns the store's formatted price text for the template's Android product id, or empty
        /// before init or when the product is unknown.
        /// </summary>
        public static string GetCurrency(PackageTemplate template)
        {
            if (!IsInitialized())
                return string.Empty;

            return storeWrapper.GetFormattedCurrency(template.AndroidProductId);
        }
    }
}
