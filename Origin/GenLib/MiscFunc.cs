using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace Origin.GenLib
{
	/// <summary>
	/// Small shared conversions and checks used across the libraries. Text is held as UTF-8 bytes,
	/// dates are read as en-GB (dd/MM/yyyy) and a null in gives a null or false out.
	/// </summary>
	public static class MiscFunc
	{
		private static readonly CultureInfo ukCulture = CultureInfo.CreateSpecificCulture("en-GB");

		/// <summary>
		/// The value that stands for "no date"; it is stored as NULL.
		/// </summary>
		public static DateTime GetNullDate()
		{
			return DateTime.MinValue;
		}

		public static string ByteArrayToString(byte[] bytes)
		{
			if (bytes == null)
				return null;
			return Encoding.UTF8.GetString(bytes);
		}

		public static byte[] StringToByteArray(string text)
		{
			if (text == null)
				return null;
			return Encoding.UTF8.GetBytes(text);
		}

		public static bool IsInt(string text)
		{
			int value;
			return (text != null) && int.TryParse(text, NumberStyles.Integer, ukCulture, out value);
		}

		public static bool IsDecimal(string text)
		{
			decimal value;
			return (text != null) && decimal.TryParse(text, NumberStyles.Number, ukCulture, out value);
		}

		public static bool IsDate(string text)
		{
			DateTime value;
			return (text != null) && DateTime.TryParse(text, ukCulture, DateTimeStyles.None, out value);
		}

		public static bool IntToBool(int value)
		{
			return (value != 0);
		}

		/// <summary>
		/// Reads "true"/"false" or a whole number (0 is false); returns false when neither.
		/// </summary>
		public static bool StringToBool(string text, out bool value)
		{
			int intValue;
			if (int.TryParse(text, out intValue))
			{
				value = IntToBool(intValue);
				return true;
			}
			return bool.TryParse(text, out value);
		}

		/// <summary>
		/// The file name part of a path separated by '\' or '/'.
		/// </summary>
		public static string GetFileName(string fullPath)
		{
			if (fullPath == null)
				return null;
			return fullPath.Substring(fullPath.LastIndexOfAny(new char[] { '\\', '/' }) + 1);
		}

		/// <summary>
		/// Reads a stream to its end. initialLength is the first buffer size (0 = a default).
		/// </summary>
		public static byte[] ReadFullStreamData(Stream stream, int initialLength)
		{
			MemoryStream result = new MemoryStream(initialLength > 0 ? initialLength : 32768);
			stream.CopyTo(result);
			return result.ToArray();
		}
	}
}
