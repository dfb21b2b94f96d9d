namespace Fashionista.Helpers
{
	/// <summary>
	/// Different resources that the player can have and spend.
	/// </summary>
	public enum ResourceType
	{
        Cash,
        /// <summary>
        /// Coins aliases Cash, so both are 0 and Fame stays 1.
        /// </summary>
        Coins = Cash,
        Fame,
        Fans,
        Gems,
        Likes
    }
}
