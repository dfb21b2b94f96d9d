/*
 * Explicit numbers leave 13 and 23 to 29 unused; Skirt is 22, and MannequinHead is 31.
 */
namespace Backend.Assets
{
	public enum MeshTemplateType
	{
		Bag = 1,
		Body,
		Dress,
		Eyebrows,
		Eyes,
		Head,
		Gloves,
		Hair,
		Hat,
		Lips,
		Jumpsuit,
		Nose,
		Shoes = 14,
		Earrings,
		FaceAccessory,
		Necklace,
		Pants,
		Top,
		Bracelet,
		Scarf,
		Skirt,

		MannequinBody = 30,
		MannequinHead
	}
}
