/*
 * Declares the outfit item change callback, where either item id may be null.
 */
namespace Fashionista.Collections
{
	public delegate void OnItemsChanged(int outfitID, int? addedItemID, int? removedItemId);
}
