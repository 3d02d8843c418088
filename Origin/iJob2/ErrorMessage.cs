/*
 * Keeps one process-wide last-error string in the form "Func(): message". Each Failure overload
 * stores the message and returns false, so a bool method can record its error and fail in a single
 * return statement. GetLastError reads the message back. Every call overwrites the previous
 * message.
 */
using System;

namespace Origin.iJob2
{
	public class ErrorMessage
	{
		/// <summary>
		/// Null until the first Set or Failure call, so GetLastError returns null before then.
		/// </summary>
		private static string _errorMessage;

		public ErrorMessage ()
		{
		}

		public static bool Failure(string funcName, string newErrorMessage)
		{
			SetLastError(funcName, newErrorMessage);
			return (false);
		}

		public static bool Failure(string funcName, Exception ev)
		{
			SetLastErrorException(funcName, ev);
			return (false);
		}

		public static bool Failure(string funcName, string preamble, Exception ev)
		{
			SetLastErrorException(funcName, preamble, ev);
			return (false);
		}
		
		public static void SetLastError(string funcName, string newErrorMessage)
		{
			_errorMessage = CombineFuncNameAndMessage(funcName, newErrorMessage);
		}

		public static void SetLastErrorException(string funcName, Exception ev)
		{
			// Example: funcName "Load" with an exception gives "Load(): Exception: " followed by
			// the exception's full ToString, stack trace included.
			_errorMessage = CombineFuncNameAndMessage(funcName, string.Format ("Exception: {0}", ev.ToString()));
		}

		public static void SetLastErrorException(string funcName, string preamble, Exception ev)
		{
			_errorMessage = CombineFuncNameAndMessage(funcName, string.Format ("{0} - Exception: {1}", preamble, ev.ToString()));
		}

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
