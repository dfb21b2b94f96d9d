namespace Fashionista.Assets
{
	/// <summary>
	/// The different types of outfits a doll can use.
	/// </summary>
	public enum OutfitType
	{
		/// <summary>
		/// The outfit is a normal cloth type of outfit.
		/// </summary>
		Cloth,
		/// <summary>
		/// The outfit is a complete look from the model agency.
		/// </summary>
		Look,
		/// <summary>
		/// ClothOutfit is an alias of Cloth, so both have the value 0.
		/// </summary>
		ClothOutfit = Cloth
	};
}
