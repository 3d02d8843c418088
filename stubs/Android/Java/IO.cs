// Stand-in for Java.IO: File, a path on this machine's file system, and IOException.
using System.IO;
using System.Linq;

namespace Java.IO
{
	public class File : Java.Lang.Object
	{
		public File(string pathname)
		{
			Path = Normalise(pathname);
		}

		public File(File parent, string child) : this(parent == null ? child : System.IO.Path.Combine(parent.Path, child))
		{
		}

		/// <summary>
		/// The path as given, without a trailing separator.
		/// </summary>
		public string Path { get; }
		public string AbsolutePath => System.IO.Path.GetFullPath(Path);
		public string Name => System.IO.Path.GetFileName(Path);
		public bool IsFile => System.IO.File.Exists(Path);
		public bool IsDirectory => Directory.Exists(Path);

		public bool Exists() => IsFile || IsDirectory;

		/// <summary>
		/// Creates the folder with any missing parents; false when it already existed or could
		/// not be made.
		/// </summary>
		public bool Mkdirs()
		{
			if (Exists())
				return false;
			try
			{
				Directory.CreateDirectory(Path);
				return true;
			}
			catch (System.Exception ex) when (ex is System.IO.IOException || ex is System.UnauthorizedAccessException)
			{
				return false;
			}
		}

		/// <summary>
		/// Deletes a file or an empty folder.
		/// </summary>
		public bool Delete()
		{
			try
			{
				if (IsFile)
					System.IO.File.Delete(Path);
				else if (IsDirectory && !Directory.EnumerateFileSystemEntries(Path).Any())
					Directory.Delete(Path);
				else
					return false;
				return true;
			}
			catch (System.Exception ex) when (ex is System.IO.IOException || ex is System.UnauthorizedAccessException)
			{
				return false;
			}
		}

		/// <summary>
		/// Milliseconds since 1970 (UTC), or 0 when the file does not exist.
		/// </summary>
		public long LastModified()
		{
			if (!Exists())
				return 0;
			return new System.DateTimeOffset(System.IO.File.GetLastWriteTimeUtc(Path)).ToUnixTimeMilliseconds();
		}

		/// <summary>
		/// The files and folders in this folder, or null when this is not a folder.
		/// </summary>
		public File[] ListFiles()
		{
			if (!IsDirectory)
				return null;
			return Directory.EnumerateFileSystemEntries(Path).OrderBy(p => p, System.StringComparer.Ordinal).Select(p => new File(p)).ToArray();
		}

		public override string ToString() => Path;

		private static string Normalise(string pathname)
		{
			string path = pathname.Replace('\\', '/');
			while (path.Contains("//"))
				path = path.Replace("//", "/");
			return path.Length > 1 ? path.TrimEnd('/') : path;
		}
	}

	public class IOException : Java.Lang.Throwable
	{
		public IOException(string message) : base(message)
		{
		}
	}

	public class FileNotFoundException : IOException
	{
		public FileNotFoundException(string message) : base(message)
		{
		}
	}
}
