/*
 * Declares the callback signature that takes one UIAsset argument.
 */
namespace Fashionista.Assets
{
	public delegate void AssetReadyCallback(UIAsset asset);
}
