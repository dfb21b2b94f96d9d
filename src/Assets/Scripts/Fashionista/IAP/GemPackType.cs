namespace Fashionista.IAP
{
	/// <summary>
	/// The different types of gem packs.
	/// </summary>
	public enum GemPackType
	{
        /// <summary>
        /// Starts at 1, so Super is 5 and 0 names no pack.
        /// </summary>
        Small = 1,
		Medium,
		Big,
		Huge,
		Super
	}
}
