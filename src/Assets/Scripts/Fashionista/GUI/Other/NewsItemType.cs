namespace Fashionista.GUI.Other
{
	/// <summary>
	/// Different types of news items.
	/// </summary>
	public enum NewsItemType
	{
		/// <summary>
		/// A batch of new wardrobe items are available.
		/// </summary>
		NewItems,
		/// <summary>
		/// A new exclusive designer has spawned and can be visited.
		/// </summary>
		ExclusiveDesignerSpawn,
		/// <summary>
		/// A new place in Fashion City has opened.
		/// </summary>
		NewLocation,
        /// <summary>
        /// News from the backend.
        /// </summary>
        Backend
	}
}
