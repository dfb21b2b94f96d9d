using System;

namespace BestHTTP.Logger
{
    /// <summary>
    /// Ordered by severity and stored as a byte, from All at 0 to None at 5. The Level filter
    /// discards messages whose level is lower, so this order matters. Inserting a member in the
    /// middle would shift every later value.
    /// </summary>
    public enum Loglevels : byte
    {
        /// <summary>
        /// All is 0, the lowest level, so no message is below it.
        /// </summary>
        All,
        Information,
        Warning,
        Error,
        /// <summary>
        /// Exception is the highest level a message can carry.
        /// </summary>
        Exception,
        /// <summary>
        /// None is above Exception, so setting Level to None discards every message.
        /// </summary>
        None
    };

    /// <summary>
    /// Logger interface.
    /// </summary>
    public interface ILogger
    {
        /// <summary>
        /// All messages, that levels lower than this, will be discarded. 
        ///     If setted to All, messages logged only with the Log function will be displayed.
        ///     If setted to None, all messages will be discarded.
        ///     Default value is Information.
        /// </summary>
        Loglevels Level { get; set; }

        /// <summary>
        /// This format string will be used when prepare the string that will be logged by the Verbose function with the level Loglevels.All
        /// </summary>
        string FormatVerbose { get; set; }

        /// <summary>
        /// This format string will be used when prepare the string that will be logged by the Information function with the level Loglevels.Information
        /// </summary>
        string FormatInfo { get; set; }

        /// <summary>
        /// This format string will be used when prepare the string that will be logged by the Warning function with the level Loglevels.Warning
        /// </summary>
        string FormatWarn { get; set; }

        /// <summary>
        /// This format string will be used when prepare the string that will be logged by the Error function with the level Loglevels.Error
        /// </summary>
        string FormatErr { get; set; }

        /// <summary>
        /// This format string will be used when prepare the string that will be logged by the Exception function with the level Loglevels.Exception
        /// </summary>
        string FormatEx { get; set; }

        /// <summary>
        /// This function will be called when a verbose information is about to logged.
        /// </summary>
        /// <param name="division">Logging divison.</param>
        /// <param name="verb">The verbose text.</param>
        void Verbose(string division, string verb);

        /// <summary>
        /// This function will be called when an information is about to logged.
        /// </summary>
        /// <param name="division">Logging divison.</param>
        /// <param name="info">The information text.</param>
        void Information(string division, string info);

        /// <summary>
        /// This function will be called when a warning is about to logged.
        /// </summary>
        /// <param name="division">Logging divison.</param>
        /// <param name="warn">The warning text.</param>
        void Warning(string division, string warn);

        /// <summary>
        /// This function will be called when an error is about to logged.
        /// </summary>
        /// <param name="division">Logging divison.</param>
        /// <param name="err">The error text.</param>
        void Error(string division, string err);

        /// <summary>
        /// This function will be called when an exception information is about to ligged.
        /// </summary>
        /// <param name="division">Logging divison.</param>
        /// <param name="msg">The extra message text.</param>
        /// <param name="ex">The Exception instance.</param>
        void Exception(string division, string msg, System.Exception ex);
    }
}
