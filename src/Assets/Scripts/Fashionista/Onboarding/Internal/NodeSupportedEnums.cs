namespace Fashionista.Onboarding.Internal
{
	/// <summary>
	/// The node supported enums.
	/// </summary>
	public enum NodeSupportedEnums
	{
		/// <summary>
		/// None is 0, and IsUnlockedType is last at 6.
		/// </summary>
		None,
		RewardType,
		PopupType,
		StoreType,
		UnlockedType,
		PlayerDataStat,
		IsUnlockedType
	}
}
