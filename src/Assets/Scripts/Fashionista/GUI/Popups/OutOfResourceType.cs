namespace Fashionista.GUI.Popups
{
	/// <summary>
	/// Different types of out of resource popups.
	/// </summary>
	public enum OutOfResourceType
	{
        /// <summary>
        /// Cash is 0, so an unset value reads as Cash.
        /// </summary>
        Cash,
        Gems,
        Star,
        Invite
	}
}
