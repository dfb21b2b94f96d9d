/*
 * Outcome of a file read; Success is an alias equal to OK.
 */
namespace Backend.IO
{
	public enum FileReadResult
	{
		OK,
		Success = OK,
		FileNotFound,
		HeaderFormatError,
		VersionMismatch
	}
}
