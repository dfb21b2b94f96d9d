namespace Fashionista.Assets
{
	/// <summary>
	/// States an asset can be in.
	/// </summary>
	public enum AssetStatus
	{
		/// <summary>
		/// The asset has not been loaded yet.
		/// </summary>
		None,
		/// <summary>
		/// The asset is ready for use.
		/// </summary>
		Ready,
		/// <summary>
		/// The asset has been cancelled.
		/// </summary>
		Cancelled
	};
}
