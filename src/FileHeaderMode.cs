/*
 * Header handling choices for file reads; Normal is zero, the default.
 */
namespace Backend.IO
{
	public enum FileHeaderMode
	{
		Normal,
		NoHeader,
		IgnoreVersion
	};
}
