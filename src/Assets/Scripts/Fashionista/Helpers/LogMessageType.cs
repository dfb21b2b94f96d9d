namespace Fashionista.Helpers
{
	/// <summary>
	/// The three levels of logs available in the game.
	/// </summary>
	public enum LogMessageType
	{
        /// <summary>
        /// Used when logging a normal message.
        /// </summary>
        Message,
        /// <summary>
        /// Used when logging a warning message.
        /// </summary>
        Warning,
        /// <summary>
        /// Used when logging an error.
        /// </summary>
        Error
	}
}
