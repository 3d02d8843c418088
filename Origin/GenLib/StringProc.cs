/*
 * Static helpers for scanning strings: reading a run of digits as an integer, deleting backslashes
 * in front of chosen characters, and finding the closing partner of an opening character while
 * skipping escaped and nested pairs. Each helper reports failure as false rather than throwing.
 */
using System.Collections.Generic;

namespace Origin.GenLib
{
	namespace StringProc
	{
		public class StringProc
		{
			public static class ASCIIValues
			{
				public const int LineFeed = 10;
				public const int CarriageReturn = 13;
				public const int Space = 32;
				public const int Del = 127;
			}
			/// <summary>
			/// Rejects null or empty text and a start index past the end; a negative index passes
			/// here and is left to the caller's catch.
			/// </summary>
			private static bool CommonChecks(string text, int startIndex)
			{
				if (text == null || text == "")
				{
					return false;
				}
				if (startIndex >= text.Length)
				{
					return false;
				}

				return true;
			}
			public static bool ExtractInteger(string text, ref int result)
			{
				return ExtractInteger(text, 0, ref result);
			}
			public static bool ExtractInteger(string text, int startIndex, ref int result)
			{
				try
				{
					if (!CommonChecks(text, startIndex))
					{
						return false;
					}

					int i;
					string digits = "";
					// Collects consecutive digits from startIndex and stops at the first
					// non-digit, so "12ab" read from 0 gives "12" and a result of 12.
					for (i = startIndex; i < text.Length; i++)
					{
						if (!char.IsDigit(text[i]))
						{
							break;
						}
						digits += text[i];
					}
					if (digits == "")
					{
						return false;
					}

					// A run too long for int makes Parse throw, which the catch turns into false,
					// leaving result unchanged.
					result = int.Parse(digits);
					return true;
				}
				catch
				{
					return false;
				}
			}
			public static string RemoveEscapedBrackets(string theString)
			{
				char[] bracketsArray = { '(', ')' };
				return RemoveEscapedChars(theString, bracketsArray);
			}
			public static string RemoveEscapedChars(string theString, params char[] chars)
			{
				int i, j;
				string result = theString;
				if (result == null || result == "")
				{
					return result;
				}

				// Each backslash followed by one of the given characters is deleted; the index
				// then points at the unescaped character and moves past it, so a\(b becomes a(b.
				for (i = 0; i < result.Length; i++)
				{
					if (result[i] == '\\')
					{

						if (i < result.Length - 1)
						{
							for (j = 0; j < chars.Length; j++)
							{
								if (result[i + 1] == chars[j])
								{
									result = result.Remove(i, 1);
									break;
								}
							}
						}
					}
				}
				return result;
			}
			public static bool MatchBracket(string text, int indexOfFirstChar, ref int closingBracketIndex)
			{
				return MatchCharacterPair(text, '(', ')', indexOfFirstChar, ref closingBracketIndex);
			}
			public static bool MatchCharacterPair(string text, char firstChar, char secondChar, int indexOfFirstChar, ref int resultIndex)
			{
				try
				{
					if (indexOfFirstChar + 1 >= text.Length)
					{
						return false;
					}

					int i;
					// Scanning starts after the opener and the first unescaped closer ends the
					// match; for "(a(b)c)" from 0 the inner opener at 2 is matched to 4 first, so
					// the result is 6.
					for (i = indexOfFirstChar + 1; i < text.Length; i++)
					{
						if (text[i] == secondChar)
						{
							// Return index iff this bracket is not escaped:
							if (text[i - 1] != '\\')
							{      // if not escaped
								resultIndex = i;
								return true;
							}
						}

						// If we have another firstChar that is not escaped:
						if ((text[i] == firstChar) && (text[i - 1] != '\\'))
						{
							// A nested opener is resolved recursively and the scan resumes at its
							// closer; an unclosed nested pair fails the whole match.
							if (!MatchCharacterPair(text, firstChar, secondChar, i, ref resultIndex))
							{
								return false;
							}
							i = resultIndex;
						}
					}

					// Not found
					return false;
				}
				catch
				{
					// Null text or an index that reaches outside the string throws, and the
					// failure is reported as false.
					return false;
				}
			}
		}
	}
}
