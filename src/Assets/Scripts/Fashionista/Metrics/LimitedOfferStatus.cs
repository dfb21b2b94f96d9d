/*
 * Lists limited offer metric statuses: displayed, visited and purchased.
 */
namespace Fashionista.Metrics
{
	public enum LimitedOfferStatus
	{
		Displayed,
		Visited,
		Purchased
	}
}
