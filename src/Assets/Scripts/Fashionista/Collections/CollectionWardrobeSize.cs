namespace Fashionista.Collections
{
	/// <summary>
	/// States are different types of changes a collection can make to the total collection size.
	/// </summary>
	public enum WardrobeChange
	{
		/// <summary>
		/// The change will affect the max total size.
		/// </summary>
		MaxSize,
		/// <summary>
		/// The change will affect the additional size.
		/// </summary>
		AdditionalSize,
		/// <summary>
		/// An item will be added or removed.
		/// </summary>
		Items,
		/// <summary>
		/// A color collection is changed.
		/// </summary>
		ColorCollection,
		/// <summary>
		/// A look is added or removed.
		/// </summary>
		LookCollection
	}
}
