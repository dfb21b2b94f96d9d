namespace Fashionista.Metrics
{
	/// <summary>
	/// The player resources that gold and premium can be spent on.
	/// </summary>
	public enum PlayerResource
	{
		/// <summary>
		/// Gem is 0, so an unset PlayerResource reads as Gem.
		/// </summary>
		Gem,
		EnergyRefill,
		Cash,
		RunwayTicket
	}
}
