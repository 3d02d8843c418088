// Stand-in for Android.Content.Context's database files: where they live and how one is deleted.
using System.IO;
using Android.Database.Sqlite;

namespace Android.Content
{
	public partial class Context
	{
		/// <summary>
		/// Closes every open connection to the named database and deletes its file with its
		/// journals. Returns whether the file existed.
		/// </summary>
		public virtual bool DeleteDatabase(string name)
		{
			string path = DatabaseFilePath(name);
			SQLiteDatabase.CloseAll(path);

			bool existed = File.Exists(path);
			foreach (string suffix in new[] { "", "-journal", "-wal", "-shm" })
				File.Delete(path + suffix);

			return existed;
		}

		/// <summary>
		/// The full path of a database: under DataDirectory/databases, or the name itself when it
		/// is already a full path. Creates the folder when needed.
		/// </summary>
		internal static string DatabaseFilePath(string name)
		{
			string path = Path.GetFullPath(Path.Combine(DataDirectory, "databases", name));
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			return path;
		}
	}
}
