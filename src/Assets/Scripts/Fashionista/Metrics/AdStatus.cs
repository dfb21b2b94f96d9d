/*
 * Lists ad outcomes: success, no reward, failure or interstitial.
 */
namespace Fashionista.Metrics
{
	public enum AdStatus
	{
		Success,
        NoReward,
        Failed,
        Interstitial
	}
}
