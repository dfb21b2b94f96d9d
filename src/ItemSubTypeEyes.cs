/*
 * Starts at 1; NumEyes is 6, one above Eyepencil at 5.
 */
namespace Backend.Assets
{
	public enum ItemSubTypeEyes
	{
		Eyeshadow = 1,
		Eyeliner,
		Mascara,
		Glitter,
		Eyepencil,

        NumEyes
	}
}
