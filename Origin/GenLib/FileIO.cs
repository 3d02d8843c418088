/*
 * Wraps one FileStream that is opened for reading or appending, then read line by line or byte by
 * byte, or written string by string as UTF-8. OpenFile closes any earlier stream and resets the
 * line counter to 1, and ReadLine and Read advance it, so GetCurrentLine shows where reading
 * stands. Most methods catch exceptions, return false and keep the message for GetLastError, but
 * Read, GetPosition and the private ReadLine let exceptions through and need an open stream.
 * SortFileList uses no stream and sorts the given array in place.
 */
using System;
using System.IO;
using System.Text;

namespace Origin.GenLib
{
	/// <summary>
	/// One text file opened for reading or writing, read a line or a byte at a time and written
	/// a string at a time, with the line number kept for error messages.
	/// </summary>
	public class FileIO
	{
		private FileStream stream;
		private int currentLine;
		/// <summary>
		/// Holds only the latest failure message, because a later success does not clear it.
		/// </summary>
		private string ErrorMsg = "";

		public string GetLastError()
		{
			return ErrorMsg;
		}

		public bool OpenFile(string fullPathFileName, OpenMode openMode)
		{
			try
			{
				// Reopening the same object releases the previous stream before a new one replaces
				// it.
				CloseFile();
				// Read mode needs an existing file, while any other mode appends and creates the
				// file if needed, so writes never overwrite existing content.
				if (openMode == OpenMode.Read)
					stream = new FileStream(fullPathFileName, FileMode.Open, FileAccess.Read);
				else
					stream = new FileStream(fullPathFileName, FileMode.Append, FileAccess.Write);
				currentLine = 1;
				return true;
			}
			catch (Exception e)
			{
				ErrorMsg = "OpenFile(): " + e.Message;
				return false;
			}
		}

		public bool IsOpen()
		{
			return (stream != null);
		}

		public bool CloseFile()
		{
			try
			{
				if (stream != null)
					stream.Close();
				stream = null;
				return true;
			}
			catch (Exception e)
			{
				ErrorMsg = "CloseFile(): " + e.Message;
				return false;
			}
		}

		/// <summary>
		/// The next line that does not start with commentChar, without its line end; null at the
		/// end of the file.
		/// </summary>
		public bool ReadFileLine(ref string line, char commentChar)
		{
			try
			{
				do
				{
					line = ReadLine();
				}
				while ((line != null) && (line.Length > 0) && (line[0] == commentChar));
				return true;
			}
			catch (Exception e)
			{
				ErrorMsg = "ReadFileLine(): " + e.Message;
				return false;
			}
		}

		private string ReadLine()
		{
			MemoryStream lineBytes = new MemoryStream();
			int nextByte = stream.ReadByte();
			// Null is returned only when nothing is left, so a last line with no '\n' still comes
			// back, e.g. a final "ab" gives "ab".
			if (nextByte == -1)
				return null;
			while ((nextByte != -1) && (nextByte != '\n'))
			{
				// Dropping '\r' turns "ab\r\n" into "ab", and it also drops a lone '\r' anywhere
				// in the line.
				if (nextByte != '\r')
					lineBytes.WriteByte((byte)nextByte);
				nextByte = stream.ReadByte();
			}
			// Counts one for each line returned, including a last line with no '\n'.
			currentLine++;
			return Encoding.UTF8.GetString(lineBytes.ToArray());
		}

		/// <summary>
		/// The next byte, or -1 at the end of the file.
		/// </summary>
		public int Read()
		{
			int nextByte = stream.ReadByte();
			// Only '\n' advances the count, which matches the line ends ReadLine uses.
			if (nextByte == '\n')
				currentLine++;
			return nextByte;
		}

		public long GetPosition()
		{
			return stream.Position;
		}

		public int GetCurrentLine()
		{
			return currentLine;
		}

		public bool Write(string text)
		{
			try
			{
				byte[] bytes = Encoding.UTF8.GetBytes(text);
				stream.Write(bytes, 0, bytes.Length);
				// Flushing after each write sends the text to the file before the call returns.
				stream.Flush();
				return true;
			}
			catch (Exception e)
			{
				ErrorMsg = "Write(): " + e.Message;
				return false;
			}
		}

		public bool WriteLine(string text)
		{
			return Write(text + "\r\n");
		}

		public bool SortFileList(ref FileSystemInfo[] fileList, enuFileSortOrder sortOrder)
		{
			Comparison<FileSystemInfo> comparison;
			switch (sortOrder)
			{
				case enuFileSortOrder.FileNameAsc: comparison = (a, b) => string.Compare(a.Name, b.Name, StringComparison.OrdinalIgnoreCase); break;
				case enuFileSortOrder.FileNameDesc: comparison = (a, b) => string.Compare(b.Name, a.Name, StringComparison.OrdinalIgnoreCase); break;
				case enuFileSortOrder.CreationTimeAsc: comparison = (a, b) => a.CreationTime.CompareTo(b.CreationTime); break;
				case enuFileSortOrder.CreationTimeDesc: comparison = (a, b) => b.CreationTime.CompareTo(a.CreationTime); break;
				case enuFileSortOrder.LastWriteAsc: comparison = (a, b) => a.LastWriteTime.CompareTo(b.LastWriteTime); break;
				case enuFileSortOrder.LastWriteDesc: comparison = (a, b) => b.LastWriteTime.CompareTo(a.LastWriteTime); break;
				default:
					ErrorMsg = "SortFileList(): Unhandled sort order " + sortOrder.ToString();
					return false;
			}
			// Array.Sort is not stable, so entries that compare equal may come out in any order.
			Array.Sort(fileList, comparison);
			return true;
		}
	}
}
