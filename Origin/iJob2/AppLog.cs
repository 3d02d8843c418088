using System;
using System.IO;
using System.IO.IsolatedStorage;
using Android.App;

namespace Origin.iJob2
{
	/// <summary>
	/// Static append-only log in isolated storage, shared by the whole app and trimmed by
	/// TruncateLogFile.
	/// </summary>
	public class AppLog
	{
		public enum LogMT { Info, Debug, Warning, Error }

		// Settings
		public static bool Enabled = true;
		/// <summary>
		/// Prefixed to every message as the location, so it should be set once at startup.
		/// </summary>
		public static string Module = "NotSet";
		public static string Filename = "MideZoLog.txt";
		/// <summary>
		/// Bytes kept from the end of the file when it grows past FileSizeLimit; must not exceed
		/// FileSizeLimit.
		/// </summary>
		public static int TruncateSize = 300000;
		public static int FileSizeLimit = 500000;

		public static void LogException(string funcName, Exception ev)
		{
			LogMessage(LogMT.Error, funcName, ev.ToString());
		}

		public static void LogMessage(LogMT logMessageType, string message)
		{
			LogMessageInternal(logMessageType, Module, message);
		}

		public static void LogMessage(LogMT logMessageType, string funcName, string message)
		{
			// Location reads as "Module::funcName()".
			LogMessageInternal(logMessageType, string.Format("{0}::{1}()", Module, funcName), message);
		}

		/// <summary>
		/// Each call opens, appends one line and closes the file, so nothing is held open between
		/// messages.
		/// </summary>
		private static void LogMessageInternal(LogMT logMessageType, string location, string message)
		{
			// Allow only single-threaded access
			lock(typeof(AppLog))
			{
				try
				{
					if (Enabled)
					{						
						// Level is padded to seven characters, the length of "Warning", so columns
						// line up.
						string formattedMessage = string.Format("{0} - {1} - {2} - {3}", DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss"),
							logMessageType.ToString().PadRight(7), location, message);

						using (IsolatedStorageFile isf = IsolatedStorageFile.GetUserStoreForApplication())
						{
							using (StreamWriter writer = new StreamWriter(new IsolatedStorageFileStream(Filename, FileMode.Append, isf)))
							{
								writer.WriteLine(formattedMessage);
							}
						}
					}
				}

				catch
				{
					// A failure here cannot be reported, as there is no logging mechanism left to report it to
				}
			}
		}

		/// <summary>
		/// Reads the whole file to return its final line; returns "&lt;Empty logfile&gt;" if the
		/// file exists but holds no lines.
		/// </summary>
		public static string GetLastMessage()
		{
			string lastMessage = "<Empty logfile>";

			using (IsolatedStorageFile isf = IsolatedStorageFile.GetUserStoreForApplication())
			{
				if (!isf.FileExists(Filename))
				{
					return ("<No log>");
				}

				using (StreamReader reader = new StreamReader(new IsolatedStorageFileStream(Filename, FileMode.Open, isf)))
				{
					while (!reader.EndOfStream)
					{
						lastMessage = reader.ReadLine();
					}
					return (lastMessage);
				}
			}
		}

		public static string GetAllContent()
		{
			using (IsolatedStorageFile isf = IsolatedStorageFile.GetUserStoreForApplication())
			{
				if (!isf.FileExists(Filename))
				{
					return ("<No log>");
				}

				using (StreamReader reader = new StreamReader(new IsolatedStorageFileStream(Filename, FileMode.Open, isf)))
				{
					return (reader.ReadToEnd());
				}
			}
		}

		public static void DeleteLogFile()
		{
			using (IsolatedStorageFile isf = IsolatedStorageFile.GetUserStoreForApplication())
			{
				if (isf.FileExists(Filename))
				{
					isf.DeleteFile(Filename);
				}
			}
		}

		/// <summary>
		/// Keeps the last TruncateSize bytes when the file exceeds FileSizeLimit, e.g. 500001 bytes
		/// shrinks to the final 300000.
		/// </summary>
		public static void TruncateLogFile()
		{
			string tempFilename;
			byte[] buffer;
			IsolatedStorageFile isf = null;
			IsolatedStorageFileStream srcFileStream = null, destFileStream = null;
			string lastError = null;
			
			// Allow only single-threaded access
			lock(typeof(AppLog))
			{
				try
				{
					isf = IsolatedStorageFile.GetUserStoreForApplication();
					if (!isf.FileExists(Filename))
					{
						// If it doesn't exist, just exit
						return;
					}

					srcFileStream = new IsolatedStorageFileStream(Filename, FileMode.Open, isf);
					
					// If it's within limits, we don't need to do anything here, just exit
					if (srcFileStream.Length > FileSizeLimit)
					{
						// Copy file into temporary file
						tempFilename = Filename + ".tmp";
						if (isf.FileExists(tempFilename))
						{
							isf.DeleteFile(tempFilename);
						}
						destFileStream = new IsolatedStorageFileStream(tempFilename, FileMode.Create, isf);
						
						// Obtain the bit we need to keep and seek there in the existing file
						buffer = new byte[TruncateSize];
						
						// The cut is by byte, so the first kept line is usually partial.
						srcFileStream.Seek(-TruncateSize, SeekOrigin.End);
						srcFileStream.Read(buffer, 0, TruncateSize);
						
						// And copy it into the new temporary file
						destFileStream.Write(buffer, 0, TruncateSize);
						
						// Close file handles and back to original file
						srcFileStream.Close();
						// Nulled after closing so the finally block does not close them again.
						srcFileStream = null;
						destFileStream.Close();
						destFileStream = null;
											
						// Copy newly truncated content over original file
						isf.CopyFile(tempFilename, Filename, true);
						
						// Get rid of temp file
						isf.DeleteFile(tempFilename);
					}
				}

				catch (Exception ev)
				{
					lastError = "TruncateLogFile(): Exception: " + ev.ToString();
				}


					
				finally
				{
					if (srcFileStream != null)
					{
						srcFileStream.Close();
					}
					if (destFileStream != null)
					{
						destFileStream.Close();
					}
					if (isf != null)
					{
						isf.Close();
					}
					if (lastError != null)
					{
						// Logged only after the lock's file handles are closed; the lock is
						// re-entrant on the same thread, so this does not deadlock.
						LogMessage(LogMT.Error, lastError);
					}
				}
			}
		}
	}
}
