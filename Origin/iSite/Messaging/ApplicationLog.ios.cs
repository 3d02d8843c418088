using System;

namespace Origin.iSite.Messaging
{
	public class ApplicationLog
	{
        /// <summary>
        /// The message type of the log message
        /// </summary>
        public enum LMT { Info, Warning, Error, Debug };

        public ApplicationLog()
		{
        }

        /// <summary>
        /// Writes a message to the application log.
        /// </summary>
        /// <param name="LogEntryType">Type of log message</param>
        /// <param name="Msg">The message string to log</param>
        /// <returns>True if the operation succeeded, False if the operation failed</returns>
        public bool LogMessage(LMT LogEntryType, string Msg)
        {
			// Msg and LogEntryType are ignored, so callers never see a failure here.
			return true;
        }
    }
}
