/*
 * Three image source kinds, each stored in a single byte.
 */
namespace Backend.Assets
{
	public enum ImageLocation : byte
	{
		RESOURCES,
		DISK,
		SERVER
	}
}
