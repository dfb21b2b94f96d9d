/*
 * Full is zero and is the default backup that ISaveManager's save methods take.
 */
namespace Backend.IO
{
	public enum BackupMode
	{
		Full,
		None
	}
}
