/*
 * None is 0, Tops 1 through Body 16, NumTypes 17.
 */
namespace Backend.Assets
{
    public enum ItemType
	{
		None,

		Tops,
		Bottoms,
		Dresses,
		Shoes,
		Bags,
		Accessories,
		Outwear,
		Jumpsuits,
		Intimates,
		Jewelry,
		Face,
		Hair, 
		Lips,
		Eyes,
		All,
		Body,

        NumTypes
	}
}
