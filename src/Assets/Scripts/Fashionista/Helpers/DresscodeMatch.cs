namespace Fashionista.Helpers
{
	/// <summary>
	/// Different dresscode results.
	/// </summary>
	public enum DresscodeMatch
	{
        /// <summary>
        /// None is 0, and values rise from Low at 1 to Super at 4.
        /// </summary>
        None,
        Low,
		Good,
		Great,
        Super
	}
}
