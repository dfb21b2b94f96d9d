/*
 * Listens for game events on EventManager and turns them into analytics calls for every registered
 * IMetricsModule. Start subscribes one handler per event name and starts the Adjust SDK, and
 * OnDisable removes the same handlers. Each handler casts the EventBase to its concrete type and
 * derives a category and an action string from it. It then calls a private Log method that loops
 * over the modules list, which Awake seeds with a GoogleAnalyticsModule before any handler can
 * run.
 */
using com.adjust.sdk;
using Fashionista.Events;
using Fashionista.IAP;
using Foundation.Events;
using EventCallback = Foundation.Events.EventManager.EventCallback;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Fashionista.Metrics
{
    public class MetricsManager : MonoBehaviour
    {
        public static MetricsManager Instance { get; private set; }

        /// <summary>
        /// Created lazily by RegisterModule; the Log methods walk it in registration order, so a
        /// module added twice receives each call twice.
        /// </summary>
        private List<IMetricsModule> modules;

        public void RegisterModule(IMetricsModule module)
        {
            if (modules == null) modules = new List<IMetricsModule>();
            modules.Add(module);
        }

        public void UnregisterModule(IMetricsModule module)
        {
            if (modules == null) return;
            modules.Remove(module);
        }

        #region MonoBehaviour

        void Awake()
        {
            if (Instance == null) Instance = this;
            else Destroy(gameObject);
            RegisterModule(new GoogleAnalyticsModule());
        }

        void OnDisable()
        {
            SetSubscriptions(false);
        }

        void Start()
        {
            SetSubscriptions(true);
            SetupAdjust();
        }

        #endregion MonoBehaviour


        /// <summary>
        /// Chooses Subscribe or Unsubscribe once and runs the same list of names through it, so the
        /// handlers removed in OnDisable match the ones added in Start. If EventManager.Instance is
        /// null at either point, an error is logged and no handler is touched.
        /// </summary>
        private void SetSubscriptions(bool subscribe)
        {
            var eventManager = EventManager.Instance;
            if (eventManager == null)
            {
                Debug.LogError("[MetricsManager] EventManager not initialized at this point.");
                return;
            }
            var subscribeFunc = (subscribe) ? new Action<string, EventCallback>(eventManager.Subscribe) : new Action<string, EventCallback>(eventManager.Unsubscribe);

            subscribeFunc("ItemUsed", OnItemUse);
            subscribeFunc("ItemPurchase", OnPurchase);
            subscribeFunc("ScreenChange", OnScreenChange);
            subscribeFunc("ResourceUsed", OnResourceUsed);
            subscribeFunc("ResourcePurchase", OnResourcePurchase);
            subscribeFunc("CheckpointReached", OnCheckpointReached);
            subscribeFunc("IAPTransaction", OnIAPTransaction);
            subscribeFunc("IAPItem", OnIAPItem);
            subscribeFunc("AdResult", OnAdResult);
            subscribeFunc("ErrorDisplayed", OnErrorDisplayed);
            subscribeFunc("LimitedOfferReport", OnLimitedOfferReport);
            subscribeFunc("SpendingMetric", OnSpending);
        }

        /// <summary>
        /// Builds an AdjustConfig from the app token and the sandbox environment and passes it to
        /// Adjust.start; Start calls this after the event subscriptions are in place.
        /// </summary>
        private void SetupAdjust()
        {
            string appToken = "YOUR_ADJUST_APP_TOKEN";

            var environment = AdjustEnvironment.Sandbox;

            AdjustConfig config = new AdjustConfig(appToken, environment, true);

            Adjust.start(config);
        }

        /// <summary>
        /// Each handler expects the event type that matches its subscribed name: for any other type
        /// the as cast gives null and the next member access throws. Here the action is the
        /// ItemType name of the used item's template category, logged with value 1.
        /// </summary>
        private void OnItemUse(EventBase eventBase = null)
        {
            ItemUsed itemEvent   = eventBase as ItemUsed;
            string category  = Enum.GetName(typeof(EventCategory), EventCategory.ItemUse);
            string action    = Enum.GetName(typeof(Backend.Assets.ItemType), itemEvent.UsedItem.ItemTemplate.Category);

            LogEvent(category, action, 1);
        }

        private void OnPurchase(EventBase eventBase = null)
        {
            ItemPurchase itemEvent = eventBase as ItemPurchase;
            string category = Enum.GetName(typeof(EventCategory), EventCategory.ItemPurchase);
            string action   = Enum.GetName(typeof(Backend.Assets.ItemType), itemEvent.PurchasedItem.ItemTemplate.Category);

            LogEvent(category, action, 1);
        }

        private void OnScreenChange(EventBase eventBase = null)
        {
            ScreenChange screenEvent = eventBase as ScreenChange;
            LogScreen(screenEvent.Screen);
        }

        private void OnResourceUsed(EventBase eventBase = null)
        {
            ResourceUsed resourceEvent  = eventBase as ResourceUsed;
            string action = string.Empty;
            // Gem and Cash return without logging, and EnergyRefill logs Energy_Refill with value
            // 1. A resource value not listed here leaves action empty and is still logged.
            switch (resourceEvent.Resource)
            {
                case PlayerResource.Gem:
                    return;
                case PlayerResource.EnergyRefill:
                    action = "Energy_Refill";
                    break;
                case PlayerResource.Cash:
                    return;
            }
            
            LogEvent(EventCategory.ResourceUse, action, 1);
        }

        private void OnResourcePurchase(EventBase eventBase = null)
        {
            ResourcePurchase resourceEvent = eventBase as ResourcePurchase;
            string action = string.Empty;
            // Maps each resource to its action label and logs the purchased Amount as the value;
            // an event with Resource EnergyRefill and Amount 3 logs ResourcePurchase,
            // Energy_Refill, 3. An unlisted resource logs an empty action.
            switch (resourceEvent.Resource)
            {
                case PlayerResource.Gem:
                    action = "Gems";
                    break;
                case PlayerResource.EnergyRefill:
                    action = "Energy_Refill";
                    break;
                case PlayerResource.Cash:
                    action = "Cash-out";
                    break;
                case PlayerResource.RunwayTicket:
                    action = "Runway_Ticket";
                    break;
            }

            LogEvent(EventCategory.ResourcePurchase, action, resourceEvent.Amount);
        }

        private void OnCheckpointReached(EventBase eventBase = null)
        {
            CheckpointReached checkpointEvent = eventBase as CheckpointReached;

            string action;
            // AvatarPresetChosen and UsernameChosen get fixed labels. TutorialNode uses the
            // event's SubCheckpoint string so each tutorial step is logged separately, and any
            // other checkpoint is logged under its enum member name.
            switch (checkpointEvent.Checkpoint)
            {
                case PlayerCheckpoint.AvatarPresetChosen:
                    action = "Avatar_Preset_Chosen";
                    break;
                case PlayerCheckpoint.UsernameChosen:
                    action = "Onboarding_Completed";
                    break;
                case PlayerCheckpoint.TutorialNode:
                    action = checkpointEvent.SubCheckpoint;
                    break;
                default:
                    action = checkpointEvent.Checkpoint.ToString();
                    break;
            }
            LogEvent(EventCategory.CheckpointReached, action, 1);
        }

        private void OnIAPTransaction(EventBase eventBase = null)
        {
            IAPTransaction iapEvent = eventBase as IAPTransaction;
            // Transaction and item fields are passed through unchanged to LogTransaction and
            // LogItem.
            LogTransaction(iapEvent.TransactionId, iapEvent.Affiliation, iapEvent.Revenue, iapEvent.Tax, iapEvent.Shipping, iapEvent.CurrencyCode);
        }

        private void OnIAPItem(EventBase eventBase = null)
        {
            IAPItem iapEvent = eventBase as IAPItem;
            LogItem(iapEvent.TransactionId, iapEvent.ItemName, iapEvent.SKU, iapEvent.Category, iapEvent.Price, iapEvent.Quantity, iapEvent.CurrencyCode);
        }

        private void OnAdResult(EventBase eventBase = null)
        {
            var adEvent = eventBase as AdResult;

            // The action is the AdStatus member name, and the value comes from the event rather
            // than the fixed 1 that most handlers use.
            var action = Enum.GetName(typeof(AdStatus), adEvent.Status);
            LogEvent(EventCategory.Ads, action, adEvent.Value);
        }

        private void OnErrorDisplayed(EventBase eventBase = null)
        {
            var errorEvent = eventBase as ErrorDisplayed;
            string action = string.Empty;

            // A backend error takes precedence over a request error, and the action carries the
            // error's integer value: a backend error whose value is 7 gives error_7. If both are
            // NONE, the action stays empty and nothing is logged.
            if (errorEvent.BackendError != Backend.Requests.BackendError.NONE)
                action = string.Format("error_{0}", (int)errorEvent.BackendError);
            else if (errorEvent.RequestError != Backend.Requests.RequestError.NONE)
                action = string.Format("request_{0}", (int)errorEvent.RequestError);

            if (string.IsNullOrEmpty(action))
                return;

            LogEvent(EventCategory.Errors, action, 1);
        }

        private void OnLimitedOfferReport(EventBase eventBase = null)
        {
            var offerEvent = eventBase as LimitedOfferReport;

            var action = Enum.GetName(typeof(LimitedOfferStatus), offerEvent.Status);
            LogEvent(EventCategory.LimitedOffer, action, 1);
        }

        private void OnSpending(EventBase eventBase = null)
        {
            var spendingEvent = eventBase as SpendingMetric;
            LogEvent(EventCategory.Spending, spendingEvent.SpendingType.ToString(), spendingEvent.Amount);
        }

        private void LogScreen(Screens screen)
        {
            LogScreen(Enum.GetName(typeof(Screens), screen));
        }

        private void LogScreen(string screen)
        {
            modules.ForEach(m => m.LogScreen(screen));
        }

        private void LogEvent(EventCategory category, string action, long value)
        {
            // Converts the category to its member name with Enum.GetName, which returns null for a
            // value that is not a defined member, then forwards the call to the string overload.
            LogEvent(Enum.GetName(typeof(EventCategory), category), action, value);
        }

        private void LogEvent(string category, string action, long value)
        {
            // Sends the call to each module in turn; an exception from one module stops the loop
            // before later modules are reached.
            modules.ForEach(m => m.LogEvent(category, action, value));
        }

        private void LogTransaction(string transactionId, string affiliation, double revenue, double tax, double shipping, string currencyCode)
        {
            modules.ForEach(m => m.LogTransaction(transactionId, affiliation, revenue, tax, shipping, currencyCode));
        }

        private void LogItem(string transactionId, string name, string sku, string category, double price, long quantity, string currencyCode)
        {
            modules.ForEach(m => m.LogItem(transactionId, name, sku, category, price, quantity, currencyCode));
        }
    }
}
