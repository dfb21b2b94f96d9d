/*
 * Writes text or bytes to a target path, either directly or, in BackupMode.Full, to the path
 * FileUtil.GetTempFileName derives, which SafeMove then swaps in after moving the old file to the
 * FileUtil.GetBackupFileName path. The synchronous writers swap inline and return whether the new
 * file landed. The async writers open the stream through CreateFile, start BeginWrite and return
 * at once; WriteComplete later closes the stream, swaps and calls the caller's Action. Every entry
 * point refuses to replace an existing file when overwrite is false, logging an error.
 */
using System;
using Fashionista.Helpers;
using System.Text;
using System.IO;
using UnityEngine;

namespace Backend.IO
{
  public static class FileWriter
  {
    /// <summary>
    /// True when nothing exists at the target yet or replacing it is allowed; the check is made on
    /// the final path, not the temp path.
    /// </summary>
    private static bool CanCreateFile(string filePath, bool overwrite)
    {
      return !File.Exists(filePath) || overwrite;
    }

    /// <summary>
    /// Opens the stream for the async writers, or logs and returns null when the overwrite check
    /// fails. In Full mode it opens the temp path, and FileMode.Create truncates any leftover temp
    /// file; FileShare.None keeps other openers out until WriteComplete closes it.
    /// </summary>
    private static FileStream CreateFile(string filePath, bool overwrite, BackupMode backupMode, bool isAsync)
    {
      if (!CanCreateFile(filePath, overwrite))
      {
        Debug.LogErrorFormat("[FileWriter:CreateFile]: File already exists, and overwrite is false: {0}", filePath);
        return null;
      }
      string createFilePath = (backupMode == BackupMode.Full) ? FileUtil.GetTempFileName(filePath) : filePath;

      var stream = new FileStream(createFilePath, FileMode.Create, FileAccess.Write, FileShare.None, 4096, isAsync);
      return stream;
    }

    public static bool WriteAllText(string filePath, string fileContent, bool overwrite = true, BackupMode backupMode = BackupMode.Full)
    {
      if (!CanCreateFile(filePath, overwrite))
      {
        Debug.LogErrorFormat("[FileWriter:CreateFile]: File already exists, and overwrite is false: {0}", filePath);
        return false;
      }

      var writePath = (backupMode == BackupMode.Full) ? FileUtil.GetTempFileName(filePath) : filePath;

      using (var writer = new StreamWriter(File.Create(writePath), Encoding.UTF8))
      {
        // The text writer puts a header line of FDATA_ followed by 18 ahead of the content;
        // WriteAllTextAsync writes only the encoded content.
        writer.WriteLine(string.Format("FDATA_{0}", 18));
        writer.Write(fileContent);
      }

      if (backupMode == BackupMode.Full)
      {
        var backupPath = FileUtil.GetBackupFileName(filePath);
        SafeMove(filePath, backupPath, writePath);
        // SafeMove swallows its errors, so a temp file still present means the final move did not
        // happen and the caller gets false.
        if (File.Exists(writePath))
        {
          return false;
        }
      }

      return true;
    }

    /// <summary>
    /// Converts the builder to a string and delegates, so a null builder throws here.
    /// </summary>
    public static bool WriteAllText(string filePath, StringBuilder fileContent, bool overwrite = true, BackupMode backupMode = BackupMode.Full)
    {
      return WriteAllText(filePath, fileContent.ToString(), overwrite, backupMode);
    }

    public static bool WriteAllBytes(string filePath, byte[] fileContent, bool overwrite = true, BackupMode backupMode = BackupMode.Full)
    {
      if (!CanCreateFile(filePath, overwrite))
      {
        Debug.LogErrorFormat("[FileWriter:CreateFile]: File already exists, and overwrite is false: {0}", filePath);
        return false;
      }

      if (backupMode == BackupMode.Full)
      {
        string writeTempPath = FileUtil.GetTempFileName(filePath);
        var backupPath = FileUtil.GetBackupFileName(filePath);

        // Same temp-then-swap sequence as the text writer but with no header line; in other modes
        // the bytes go straight to filePath.
        File.WriteAllBytes(writeTempPath, fileContent);
        SafeMove(filePath, backupPath, writeTempPath);
        if (File.Exists(writeTempPath))
        {
          return false;
        }
      }
      else
      {
        File.WriteAllBytes(filePath, fileContent);
      }

      return true;
    }

	/// <summary>
	/// Returns true as soon as the write has started, not when it finishes; completion and the
	/// callback come through WriteComplete.
	/// </summary>
	public static bool WriteAllTextAsync(string filePath, string fileContent, Action onWriteComplete, bool overwrite = true, BackupMode backupMode = BackupMode.Full)
    {
      FileStream outputStream = CreateFile(filePath, overwrite, backupMode, true);
      if (outputStream != null)
      {
        var jsonBytes = Encoding.UTF8.GetBytes(fileContent);
        
        var asyncState = new FileAsyncState(outputStream, filePath, backupMode, onWriteComplete);
        outputStream.BeginWrite(jsonBytes, 0, jsonBytes.Length, WriteComplete, asyncState);
        return true;
      }
      return false;
    }

    public static bool WriteAllBytesAsync(string filePath, byte[] fileContent, Action onWriteComplete, bool overwrite = true, BackupMode backupMode = BackupMode.Full)
    {
      FileStream outputStream = CreateFile(filePath, overwrite, backupMode, true);

      if (outputStream != null)
      {
        var asyncState = new FileAsyncState(outputStream, filePath, backupMode, onWriteComplete);
        outputStream.BeginWrite(fileContent, 0, fileContent.Length, WriteComplete, asyncState);
        return true;
      }
      return false;
    }

    /// <summary>
    /// Runs as BeginWrite's AsyncCallback, so it may run on a different thread from the caller. The
    /// temp path is recomputed from FilePath, which relies on GetTempFileName giving the same
    /// result it gave in CreateFile.
    /// </summary>
    private static void WriteComplete(IAsyncResult result)
    {
      FileAsyncState state = result.AsyncState as FileAsyncState;
      string filePath = state.FilePath;
      string tempFilePath = FileUtil.GetTempFileName(filePath);
      string backupFilePath = FileUtil.GetBackupFileName(filePath);

      // EndWrite finishes the write and surfaces any write error, and Close releases the handle
      // before SafeMove tries to move the temp file.
      state.Stream.EndWrite(result);
      state.Stream.Close();

      if (state.BackupMode == BackupMode.Full)
      {
        SafeMove(filePath, backupFilePath, tempFilePath);
        // If the swap failed the callback is skipped, so a caller waiting on it gets no signal.
        if (File.Exists(tempFilePath))
        {
          return;
        }
      }

      if (state.WriteCompleteCallback != null)
      {
        state.WriteCompleteCallback.Invoke();
      }
    }

    /// <summary>
    /// The order matters because File.Move fails when its destination exists: the stale backup is
    /// deleted first, then the current file becomes the backup, then the temp file takes the target
    /// name. The first two steps ignore exceptions, which covers a first save with no existing
    /// file; only a failure of the last step is logged.
    /// </summary>
    private static void SafeMove(string filePath, string backupPath, string tempPath)
    {
      try
      {
        File.Delete(backupPath);
      }
      catch (Exception) { }
      try
      {
        File.Move(filePath, backupPath);
      }
      catch (Exception) { }
      try
      {
        File.Move(tempPath, filePath);
      }
      catch (Exception e)
      {
        Debug.LogWarningFormat("[FileWriter] SafeMove failed: {0}", e.ToString());
      }
    }

    /// <summary>
    /// Carries what WriteComplete needs across the asynchronous boundary: the open stream to finish
    /// and close, the target path, the mode and the callback.
    /// </summary>
    class FileAsyncState
    {
      public FileAsyncState(FileStream stream, string filePath, BackupMode backupMode, Action writeCompleteCallback)
      {
        FilePath = filePath;
        WriteCompleteCallback = writeCompleteCallback;
        Stream = stream;
        BackupMode = backupMode;
      }
      public Action WriteCompleteCallback { get; private set; }
      public string FilePath { get; private set; }
      public FileStream Stream { get; private set; }
      public BackupMode BackupMode { get; private set; }
    }
  }
}
