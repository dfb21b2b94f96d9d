namespace Fashionista.Metrics
{
	/// <summary>
	/// Different categories for events.
	/// </summary>
	public enum EventCategory
	{
        /// <summary>
        /// Implicit values start at 0, so reordering renumbers every later category.
        /// </summary>
        ItemPurchase,
        ItemUse,
        ResourcePurchase,
        ResourceUse,
        CheckpointReached,
        Ads,
        Errors,
        LimitedOffer,
        Spending
	}
}
