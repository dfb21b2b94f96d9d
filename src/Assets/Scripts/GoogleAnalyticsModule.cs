/*
 * Adapts a GoogleAnalyticsV4 instance to the IMetricsModule interface by forwarding each screen,
 * event, transaction and item call unchanged, so MetricsManager can fan them out to it alongside
 * any other registered module.
 */
using UnityEngine;

namespace Fashionista.Metrics
{
    public class GoogleAnalyticsModule : IMetricsModule
    {

        GoogleAnalyticsV4 analytics;

        /// <summary>
        /// Binds to the instance returned by GoogleAnalyticsV4.getInstance(); the other constructor
        /// uses one supplied by the caller instead.
        /// </summary>
        public GoogleAnalyticsModule()
        {
            analytics = GoogleAnalyticsV4.getInstance();
        }

        public GoogleAnalyticsModule(GoogleAnalyticsV4 analytics)
        {
            this.analytics = analytics;
        }

        public void LogScreen(string screen)
        {
            analytics.LogScreen(screen);
        }

        public void LogEvent(string category, string action, long value)
        {
            analytics.LogEvent(category, action, null as string, value);
        }

        public void LogTransaction(string transactionId, string affiliation, double revenue, double tax, double shipping, string currencyCode)
        {
            analytics.LogTransaction(transactionId, affiliation, revenue, tax, shipping, currencyCode);
        }

        public void LogItem(string transactionId, string name, string sku, string category, double price, long quantity, string currencyCode)
        {
            analytics.LogItem(transactionId, name, sku, category, price, quantity, currencyCode);
        }
    }
}
