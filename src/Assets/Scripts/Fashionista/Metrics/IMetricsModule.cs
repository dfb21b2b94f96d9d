namespace Fashionista.Metrics
{
	/// <summary>
	/// LogItem entries are tied to a LogTransaction call only by sharing its transactionId string,
	/// so both calls must pass the same id. Amounts are doubles and quantity is a long.
	/// </summary>
	public interface IMetricsModule
	{
		/// <summary>
		/// Logs a screen, this should be called when a screen changes in the game.
		/// </summary>
		/// <param name="screen">The name of the screen.</param>
		void LogScreen(string screen);

		/// <summary>
		/// Logs an event.
		/// </summary>
		/// <param name="category">The event category.</param>
		/// <param name="action">The action for the event.</param>
		/// <param name="value">A number value set as the event value.</param>
		void LogEvent(string category, string action, long value);

		/// <summary>
		/// Logs a transaction.
		/// </summary>
		/// <param name="transactionId">The transaction id of the game.</param>
		/// <param name="affiliation">The affiliation.</param>
		/// <param name="revenue">The total revenue.</param>
		/// <param name="tax">The tax.</param>
		/// <param name="shipping">The shipping.</param>
		/// <param name="currencyCode">The currency code, USD, EUR etc.</param>
		void LogTransaction(string transactionId, string affiliation, double revenue, double tax, double shipping, string currencyCode);

		/// <summary>
		/// Logs an item for a transaction.
		/// </summary>
		/// <param name="transactionId">The transaction id of the game.</param>
		/// <param name="name">The product name.</param>
		/// <param name="sku">The product id.</param>
		/// <param name="category">The category of the product.</param>
		/// <param name="price">The price.</param>
		/// <param name="quantity">The quantity.</param>
		/// <param name="currencyCode">The currency code, USD, EUR etc.</param>
		void LogItem(string transactionId, string name, string sku, string category, double price, long quantity, string currencyCode);
	}
}
