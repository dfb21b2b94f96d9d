using System.IO;
using Fashionista.Helpers;

namespace Backend.IO
{
  /// <summary>
  /// Names of the helper files that the file writer and the save manager keep beside the game's files.
  /// </summary>
  public static class FileUtil
  {
    private const string TEMP_EXTENSION = ".tmp";
    private const string BACKUP_EXTENSION = ".bak";
    private const string SHUTDOWN_CHECK_FILE = "shutdown.check";

    /// <summary>
    /// The file a new version is written to before it replaces the file.
    /// </summary>
    public static string GetTempFileName(string filePath)
    {
      return filePath + TEMP_EXTENSION;
    }

    /// <summary>
    /// The file that keeps the previous version of the file.
    /// </summary>
    public static string GetBackupFileName(string filePath)
    {
      return filePath + BACKUP_EXTENSION;
    }

    private static string ShutdownCheckFilePath()
    {
      return Path.Combine(FilePaths.PersistentDataPath, SHUTDOWN_CHECK_FILE);
    }

    /// <summary>
    /// Marks the game as running; the mark is removed when the game is shut down or paused.
    /// </summary>
    public static void CreateShutdownCheckFile()
    {
      File.WriteAllText(ShutdownCheckFilePath(), string.Empty);
    }

    public static void RemoveShutdownCheckFile()
    {
      File.Delete(ShutdownCheckFilePath());
    }

    /// <summary>
    /// Whether the running mark is still there: the game was not shut down gracefully the last time.
    /// </summary>
    public static bool GracefulShutdownFileExists()
    {
      return File.Exists(ShutdownCheckFilePath());
    }
  }
}
