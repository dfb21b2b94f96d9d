namespace Backend.IO
{
    /// <summary>
    /// Stores information on our file headers. Handles generating a file header for writing to files and adding to
    /// our JSON text data, and providing the "header" version (which is stored as a constant) to search for in a header
    /// to make sure loaded files are the correct versions.
    /// </summary>
    public static class FileHeaderInfo
    {
        /// <summary>
        /// Integer that corresponds to our current data version number. It is not backwards compatible, so if a server
        /// update changes anything relating to the user's data then this needs to be iterated up by one.
        /// </summary>
        public const int CURRENT_VERSION = 18;

        /// <summary>
        /// String representation of our header.
        /// </summary>
        public const string HEADER = "FDATA";

        /// <summary>
        /// Format used for passing the version number to the format string
        /// </summary>
        public const string HEADER_FORMAT = HEADER + "_{0}";

        /// <summary>
        /// String representation of our header including the CURRENT_VERSION constant
        /// </summary>
        public static string CurrentHeader { get { return string.Format(HEADER_FORMAT, CURRENT_VERSION); } }

        /// <summary>
        /// Check the given text whether or not it has our CurrentHeader, which means its the right version
        /// </summary>
        /// <param name="text">The text to check for the given header</param>
        /// <returns>True if the header appears in the given text result</returns>
        public static bool HasHeader(string text)
        {
            // Matches "FDATA_18" anywhere in the text, not only on the first line. A null text
            // throws.
            return text.Contains(CurrentHeader);
        }

        /// <summary>
        /// Given the text including a header, this will remove everything up to and including the first newline.
        /// Returns original text if no header is available
        /// </summary>
        /// <param name="text">Text including the header</param>
        /// <returns>Text without header, or original text if not header was found to remove</returns>
        public static string RemoveHeader(string text)
        {
            // Removes the first line whenever HEADER appears anywhere in the text. If there is no
            // newline, IndexOf returns -1, Remove(0, 0) runs, and the text comes back unchanged.
            if (text.Contains(HEADER))
                return text.Remove(0, text.IndexOf('\n') + 1);

            return text;
        }
    }
}
