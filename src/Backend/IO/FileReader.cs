/*
 * Reads saved files from disk, falling back to a backup copy and then a temp copy when the main
 * file is missing. Every read first resolves its path through GetFilePathOrBackup. The synchronous
 * ReadAllText also checks a "HEADER_version" first line with ParseHeader and returns a
 * FileReadResult. The async reads open a FileStream, size a buffer to the whole file and start one
 * BeginRead whose state carries the stream, the buffer and a single callback. ReadComplete ends
 * the read, disposes the stream and hands the buffer, decoded as UTF-8 or raw, to that callback.
 */
using System;
using System.Text;
using System.IO;
using Fashionista.Helpers;
using UnityEngine;

namespace Backend.IO
{
    public static class FileReader
    {
        /// <summary>
        /// Class used to hold state synchronously while running asynchronous FileStream reads.
        /// </summary>
        private class FileAsyncState
        {
            /// <summary>
            /// Leaves both callbacks null, so ReadComplete finishes the read and disposes the
            /// stream but calls nothing.
            /// </summary>
            public FileAsyncState(FileStream stream, byte[] data, bool asString)
            {
                Stream = stream; Data = data; AsString = asString;
            }
            public FileAsyncState(FileStream stream, byte[] data, bool asString, Action<string> readTextComplete)
            {
                Stream = stream; Data = data; AsString = asString; ReadTextCompleteCallback = readTextComplete;
            }
            public FileAsyncState(FileStream stream, byte[] data, bool asString, Action<byte[]> readBytesComplete)
            {
                Stream = stream; Data = data; AsString = asString; ReadBytesCompleteCallback = readBytesComplete;
            }

            public FileStream Stream { get; private set; }
            public byte[] Data { get; private set; }
            /// <summary>
            /// Picks the callback in ReadComplete: true decodes Data as UTF-8 for
            /// ReadTextCompleteCallback, false passes the raw bytes to ReadBytesCompleteCallback.
            /// </summary>
            public bool AsString { get; private set; }
            public Action<string> ReadTextCompleteCallback { get; private set; }
            public Action<byte[]> ReadBytesCompleteCallback { get; private set; }
        }

        /// <summary>
        /// Returns the first of the three candidate paths that exists; an empty string means none
        /// do, and every caller checks for that with IsNullOrEmpty.
        /// </summary>
        private static string GetFilePathOrBackup(string filePath)
        {
            string filePathBackup = FileUtil.GetBackupFileName(filePath);
            string filePathTemp = FileUtil.GetTempFileName(filePath);
            bool fileExists = File.Exists(filePath);

            // Default to main file.
            if (fileExists)
                return filePath;

            // If not found, try to load from backup...
            if (File.Exists(filePathBackup))
            {
                Debug.LogWarningFormat("[FileReader]: The file {0} was not found. Loading from backup", filePath);
                return filePathBackup;
            }

            // If no backup is found, try to load from temp file...
            // This is an extra safeguard incase the app closes out during a write to disk.
            if (File.Exists(filePathTemp))
            {
                Debug.LogWarningFormat("[FileReader]: The file {0} was not found, and no backup could be found. Loading from temp file", filePath);
                return filePathTemp;
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns null when no main, backup or temp file exists, and the async callers then return
        /// without ever invoking their callback.
        /// </summary>
        private static FileStream CreateFileStream(string filePath, bool isAsync, bool logError)
        {
            FileStream fileStream = null;

            filePath = GetFilePathOrBackup(filePath);
            if (!string.IsNullOrEmpty(filePath))
                fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.None, 4096, isAsync);
            return fileStream;
        }

        public static void ReadAllTextAsync(string filePath, Action<string> onReadComplete, bool logError = true)
        {
            FileStream file = CreateFileStream(filePath, true, logError);
            if (file != null)
            {
                byte[] byteBuffer = new byte[file.Length];
                FileAsyncState state = new FileAsyncState(file, byteBuffer, true, onReadComplete);
                // Returns at once; the content only reaches onReadComplete later through
                // ReadComplete, so callers must not expect it when this method returns.
                file.BeginRead(byteBuffer, 0, byteBuffer.Length, ReadComplete, state);
            }
        }

        public static void ReadAllBytesAsync(string filePath, Action<byte[]> onReadComplete, bool logError = true)
        {
            FileStream file = CreateFileStream(filePath, true, logError);
            if (file != null)
            {
                byte[] byteBuffer = new byte[file.Length];
                FileAsyncState state = new FileAsyncState(file, byteBuffer, false, onReadComplete);
                file.BeginRead(byteBuffer, 0, byteBuffer.Length, ReadComplete, state);
            }
        }

        /// <summary>
        /// Returns whether or not the header can be parsed, and a version is returned
        /// </summary>
        /// <param name="header">The header to parse</param>
        /// <param name="fileVersion">The file version of the parsed header, only available if the header could be parsed</param>
        /// <returns>Returns whether or not the header is a valid file version header</returns>
        private static bool ParseHeader(string header, out int fileVersion)
        {
            fileVersion = -1;
            if (string.IsNullOrEmpty(header))
                return false;

            string[] splitHeader = header.Split('_');
            if (splitHeader == null || splitHeader.Length != 2 || splitHeader[0] != FileHeaderInfo.HEADER)
                return false;

            if (!int.TryParse(splitHeader[1], out fileVersion))
                return false;

            return true;
        }

        /// <summary>
        /// Unless headerMode is NoHeader, the first line is taken as the header; IgnoreVersion
        /// accepts any parsable version, and Normal also requires FileHeaderInfo.CURRENT_VERSION.
        /// fileContent is empty on every failure result.
        /// </summary>
        public static FileReadResult ReadAllText(string filePath, out string fileContent, FileHeaderMode headerMode = FileHeaderMode.Normal)
        {
            filePath = GetFilePathOrBackup(filePath);
            if (string.IsNullOrEmpty(filePath))
            {
                fileContent = string.Empty;
                return FileReadResult.FileNotFound;
            }

            using (StreamReader reader = new StreamReader(File.OpenRead(filePath), Encoding.UTF8))
            {
                int fileVersion = 0;
                if (headerMode != FileHeaderMode.NoHeader)
                {
                    // ReadLine consumes the header line, so ReadToEnd below returns only the body
                    // after it.
                    string header = reader.ReadLine();
                    if (!ParseHeader(header, out fileVersion))
                    {
                        fileContent = string.Empty;
                        return FileReadResult.HeaderFormatError;
                    }

                    // Example: with CURRENT_VERSION 18, a file starting "FDATA_17" returns
                    // VersionMismatch in Normal mode, but its body is read in IgnoreVersion mode.
                    if (headerMode != FileHeaderMode.IgnoreVersion && fileVersion != FileHeaderInfo.CURRENT_VERSION)
                    {
                        fileContent = string.Empty;
                        return FileReadResult.VersionMismatch;
                    }
                }

                fileContent = reader.ReadToEnd();
            }

            return FileReadResult.OK;
        }

        /// <summary>
        /// Reads the whole resolved file with no header check; returns false with null content only
        /// when no candidate file exists.
        /// </summary>
        public static bool ReadAllBytes(string filePath, out byte[] fileContent, bool logError = true)
        {
            filePath = GetFilePathOrBackup(filePath);
            if (!string.IsNullOrEmpty(filePath))
            {
                fileContent = File.ReadAllBytes(filePath);
                return true;
            }
            else
            {
                fileContent = null;
                return false;
            }
        }

        /// <summary>
        /// Runs as the BeginRead callback rather than inside the method that started the read, so
        /// the caller's callback is invoked from here.
        /// </summary>
        private static void ReadComplete(IAsyncResult result)
        {
            FileAsyncState state = result.AsyncState as FileAsyncState;
            // EndRead completes before Dispose; the whole buffer is then decoded, including any
            // header line, since the async path does no header parsing.
            state.Stream.EndRead(result);
            state.Stream.Dispose();
            if (state.AsString)
            {
                if (state.ReadTextCompleteCallback != null)
                {
                    string data = Encoding.UTF8.GetString(state.Data);
                    state.ReadTextCompleteCallback(data);
                }
            }
            else
            {
                if (state.ReadBytesCompleteCallback != null)
                {
                    state.ReadBytesCompleteCallback(state.Data);
                }
            }
        }
    }
}
