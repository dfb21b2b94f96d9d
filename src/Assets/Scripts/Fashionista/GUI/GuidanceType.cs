/*
 * Lists the guidance targets across the HUD, overlays, events, navigation and covergirl crown.
 */
namespace Fashionista.GUI
{
	public enum GuidanceType
	{
		HudStar,
		HudRank,
		OverlayFans,
		OverlayLikes,
		OverlayName,
		OverlayEmptyReward,
		OverlayStarSlider,
		EventDressup,
		EventMatch,
		NavigationStar,
		CovergirlCrown
	}
}
