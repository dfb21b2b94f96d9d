namespace Fashionista.Packages
{
	/// <summary>
	/// The different types of packages available in the game.
	/// </summary>
	public enum PackageType
	{
		/// <summary>
		/// The player gets premium currency.
		/// </summary>
		GemPack = 1,
		/// <summary>
		/// The player gets a boost of energy.
		/// </summary>
		EnergyPack,
		/// <summary>
		/// The player gets cash.
		/// </summary>
		CashPack,
		/// <summary>
		/// The player gets a runway ticket.
		/// </summary>
		RunwayTicket,
		/// <summary>
		/// The player gets a VIP membership.
		/// </summary>
		VIP
	}
}
