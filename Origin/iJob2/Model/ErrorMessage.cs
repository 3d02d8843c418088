/*
 * Keeps a single last-error text shared by all callers: each setter overwrites one static string
 * with "funcName(): message", and GetLastError reads it back. The Failure overloads record the
 * error and then return false, so a bool method can report and fail in one return statement.
 */
using System;

namespace Origin.iJob2.Model
{
    public class ErrorMessage
    {
        /// <summary>
        /// Null until a setter first runs; each later call replaces the earlier text instead of
        /// appending to it.
        /// </summary>
        private static string _errorMessage;
        public static bool Failure(string funcName, string newErrorMessage)
        {
            SetLastError(funcName, newErrorMessage);
            return false;
        }

        public static bool Failure(string funcName, Exception ev)
        {
            SetLastErrorException(funcName, ev);
            return false;
        }

        public static bool Failure(string funcName, string preamble, Exception ev)
        {
            SetLastErrorException(funcName, preamble, ev);
            return false;
        }

        public static void SetLastError(string funcName, string newErrorMessage)
        {
            _errorMessage = CombineFuncNameAndMessage(funcName, newErrorMessage);
        }

        public static void SetLastErrorException(string funcName, Exception ev)
        {
            _errorMessage = CombineFuncNameAndMessage(funcName, string.Format("Exception: {0}", ev.ToString()));
        }

        public static void SetLastErrorException(string funcName, string preamble, Exception ev)
        {
            _errorMessage = CombineFuncNameAndMessage(funcName, string.Format("{0} - Exception: {1}", preamble, ev.ToString()));
        }

        /// <summary>
        /// For example, "Load" and "bad file" give "Load(): bad file".
        /// </summary>
        public static string CombineFuncNameAndMessage(string funcName, string newErrorMessage)
        {
            return string.Format("{0}(): {1}", funcName, newErrorMessage);
        }

        public static string GetLastError()
        {
            return _errorMessage;
        }
    }
}
