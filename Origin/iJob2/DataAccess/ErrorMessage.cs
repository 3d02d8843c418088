#region Using directives

using System;

#endregion

namespace Origin.iJob2.DataAccess
{
    /// <summary>
    /// Class that handles error messages that are set by the database layer
    /// </summary>
    public class ErrorMessage
    {
        /// <summary>
        /// Holds only the most recent message; each setter overwrites it, and it is static, so
        /// every caller in the process shares one value. It stays null until the first failure is
        /// recorded.
        /// </summary>
        private static string _errorMessage;

        #region Functions

        #region Function: Failure

        /// <summary>
        /// Overload of failure function that can contain three types of error message details
        /// </summary>
        /// <param name="funcName">the function name that failure is being called in</param>
        /// <param name="newErrorMessage">the new error message to set in the error function</param>
        /// <returns>always false because it has just been called in a failure scenario</returns>
        public static bool Failure(string funcName, string newErrorMessage)
        {
            // The message is stored before false is returned, so a caller that sees false can read
            // GetLastError straight away.
            SetLastError(funcName, newErrorMessage);
            return false;
        }

        /// <summary>
        /// Overload of failure function that can contain three types of error message details
        /// </summary>
        /// <param name="funcName">the function name that failure is being called in</param>
        /// <param name="ev">the exception object that was raised by the calling function</param>
        /// <returns>always false because it has just been called in a failure scenario</returns>
        public static bool Failure(string funcName, Exception ev)
        {
            // Same contract as the message overload: store first, then return false so the result
            // can be passed straight back to the caller.
            SetLastErrorException(funcName, ev);
            return false;
        }

        /// <summary>
        /// Overload of failure function that can contain three types of error message details
        /// </summary>
        /// <param name="funcName">the function name that failure is being called in</param>
        /// <param name="preamble">the custom error message to set in the error function</param>
        /// <param name="ev">the exception object that was raised by the calling function</param>
        /// <returns>always false because it has just been called in a failure scenario</returns>
        public static bool Failure(string funcName, string preamble, Exception ev)
        {
            // Stores the preamble together with the exception text, then returns false like the
            // other overloads.
            SetLastErrorException(funcName, preamble, ev);
            return false;
        }

        #endregion

        #region Function: SetLastError

        /// <summary>
        /// Set the error message details using a new custom error message
        /// </summary>
        /// <param name="funcName">the function name that failure is being called in</param>
        /// <param name="newErrorMessage">new error message that is to be stored</param>
        public static void SetLastError(string funcName, string newErrorMessage)
        {
            // Replaces any earlier message rather than appending, so only the newest failure can
            // be read back.
            _errorMessage = CombineFuncNameAndMessage(funcName, newErrorMessage);
        }

        /// <summary>
        /// Set the error message details using a new exception object that was thrown
        /// </summary>
        /// <param name="funcName">the function name that failure is being called in</param>
        /// <param name="ev">the exception object that was thrown</param>
        public static void SetLastErrorException(string funcName, Exception ev)
        {
            // Replaces any earlier message with the formatted exception text.
            _errorMessage = CombineFuncNameAndException(funcName, ev);
        }

        /// <summary>
        /// Set the error message details using a new exception object that was thrown and
        /// a custom preamble to the standard error message details
        /// </summary>
        /// <param name="funcName">the function name that failure is being called in</param>
        /// <param name="preamble">preamble of custom information that is to be added to
        /// this error message.</param>
        /// <param name="ev">the exception object that was thrown</param>
        public static void SetLastErrorException(string funcName, string preamble, Exception ev)
        {
            // Replaces any earlier message; the preamble comes before the exception text in the
            // stored string.
            _errorMessage = CombineFuncNameAndException(funcName, preamble, ev);
        }

        #endregion

        #region Function: CombineFuncNameAndException

        /// <summary>
        /// Combine exception details with existing error message information
        /// </summary>
        /// <param name="funcName">the function name that failure is being called in</param>
        /// <param name="ev">the exception object that was thrown</param>
        /// <returns>the combined error message and exception details</returns>
        public static string CombineFuncNameAndException(string funcName, Exception ev)
        {
            // ev.ToString() includes the exception type, message and stack trace, not just
            // Message. A null ev throws NullReferenceException here, inside the failure path.
            return (CombineFuncNameAndMessage(funcName, string.Format("Exception: {0}", ev.ToString())));
        }

        /// <summary>
        /// Combine exception details with existing error message information
        /// </summary>
        /// <param name="funcName">the function name that failure is being called in</param>
        /// <param name="ev">the exception object that was thrown</param>
        /// <param name="preamble">preamble of custom information that is to be added
        /// to this error message.</param>
        /// <returns>the combined error message and exception details</returns>
        public static string CombineFuncNameAndException(string funcName, string preamble, Exception ev)
        {
            // Produces "preamble - Exception: details", which is then given the function prefix,
            // e.g. "Load(): bad row - Exception: ...".
            return (CombineFuncNameAndMessage(funcName, string.Format("{0} - Exception: {1}", preamble, ev.ToString())));
        }

        /// <summary>
        /// Combine a new message with existing error message and function name information
        /// </summary>
        /// <param name="funcName">the function name that the error message is being set in</param>
        /// <param name="newErrorMessage">new error message to combine with existing error message information</param>
        /// <returns>the new combined error message</returns>
        public static string CombineFuncNameAndMessage(string funcName, string newErrorMessage)
        {
            // For example, funcName "GetSublistIDFromCodeAndListID" and message "NULL RowCursor"
            // give "GetSublistIDFromCodeAndListID(): NULL RowCursor". A null argument formats as
            // an empty string.
            return (string.Format("{0}(): {1}", funcName, newErrorMessage));
        }

        #endregion

        #region Function: GetLastError

        /// <summary>
        /// Get the the last error that was stored in the error message engine.  This is what the
        /// class extracts from the db layer if a function fails
        /// </summary>
        /// <returns>the last error that was stored in the error message</returns>
        public static string GetLastError()
        {
            // Returns null if no failure has been recorded yet. The value may come from any
            // caller, since the field is shared.
            return (_errorMessage);
        }

        #endregion

        #endregion
    }
}
