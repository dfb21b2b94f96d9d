/*
 * Lists every popup kind, with implicit values counted from StartEvent at 0.
 */
namespace Fashionista.GUI
{
	/// <summary>
	/// Types of popups available.
	/// </summary>
	public enum PopupType
	{
		StartEvent,
		CollectionSize,
		Reward,
        Confirm,
        ShowcaseReward,
        RunwayFBShare,
        Cheats,
		Levelup,
		BuyItem,
		Alert,
		InputField,
		Prompt,
		Loading,
		BuyStoreItem,
        Banner,
		LaunchReward,
		SocialAcounts,
        Unlocked,
        FBConfirmationShare,
		ActiveEvent,
		StartRunwayEvent,
		OutOfResources,
        Message,
		NewRank,
        LikesReward,
		CovergirlReward,
        LimitedOffer,
        TargetedAdsConsent,
        PromptChoices,
        FirstTimeOffer,
		/// <summary>
		/// None is last, so default(PopupType) is StartEvent rather than None, and inserting
		/// members before None changes its value.
		/// </summary>
		None
	}
}
