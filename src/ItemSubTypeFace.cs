/*
 * Starts at 1; NumFace is 9, one above Rouge at 8.
 */
namespace Backend.Assets
{
	public enum ItemSubTypeFace
	{
		FaceShape = 1,
		Eyes,
		Eyebrows,
		Nose,
		Mouth,
		Bronzer,
		Highlight,
		Rouge,

        NumFace
	}
}
