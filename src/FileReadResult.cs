namespace Backend.IO
{
	public enum FileReadResult
	{
		OK,
		FileNotFound,
		HeaderFormatError,
		VersionMismatch
	}
}
