namespace Fashionista.Collections
{
	/// <summary>
	/// Different states that a collection can be in.
	/// </summary>
	public enum CollectionStatus
	{
		/// <summary>
		/// The looks in this collection are not ready to be in a showcase.
		/// </summary>
		None,
		/// <summary>
		/// This collection is being made.
		/// </summary>
		WorkInProgress,
		/// <summary>
		/// The collection is ready to be showcased.
		/// </summary>
		Finished,
		/// <summary>
		/// The collection is currently in a showcase, it can not be edited.
		/// </summary>
		Showcased,
		/// <summary>
		/// The collection has been presented in a showcase.
		/// </summary>
		Launched,
		/// <summary>
		/// The collection was deleted.
		/// </summary>
		Deleted,
        /// <summary>
        /// The collection has been set as inactive.
        /// </summary>
        Inactivated
	}
}
