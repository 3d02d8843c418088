// Stand-in for Android.Database.Sqlite.SQLiteOpenHelper: opens a database on first use and
// creates or upgrades it to the version asked for.
using Android.Content;
using Microsoft.Data.Sqlite;

namespace Android.Database.Sqlite
{
	public abstract class SQLiteOpenHelper : Java.Lang.Object
	{
		private readonly string _name;
		private readonly int _version;
		private readonly object _openLock = new object();
		private SQLiteDatabase _database;

		protected SQLiteOpenHelper(Context context, string name, SQLiteDatabase.ICursorFactory factory, int version)
		{
			_name = name;
			_version = version;
		}

		/// <summary>
		/// The same database object as WritableDatabase.
		/// </summary>
		public virtual SQLiteDatabase ReadableDatabase => GetDatabase();

		/// <summary>
		/// Opens the database when it is not open yet (or was closed by Context.DeleteDatabase),
		/// and returns the one database object of this helper.
		/// </summary>
		public virtual SQLiteDatabase WritableDatabase => GetDatabase();

		public abstract void OnCreate(SQLiteDatabase db);

		public abstract void OnUpgrade(SQLiteDatabase db, int oldVersion, int newVersion);

		private SQLiteDatabase GetDatabase()
		{
			lock (_openLock)
			{
				if (_database != null && _database.IsOpen)
					return _database;

				SQLiteDatabase database = SQLiteDatabase.Open(Context.DatabaseFilePath(_name));
				try
				{
					SetVersion(database);
				}
				catch
				{
					database.Close();
					throw;
				}

				return _database = database;
			}
		}

		/// <summary>
		/// As Android: in one transaction, a database at version 0 is created, a lower version is
		/// upgraded, a higher one is refused, and the version is then stored in user_version.
		/// </summary>
		private void SetVersion(SQLiteDatabase database)
		{
			int version;
			using (ICursor cursor = database.RawQuery("PRAGMA user_version", null))
			{
				cursor.MoveToFirst();
				version = cursor.GetInt(0);
			}

			if (version == _version)
				return;

			database.BeginTransaction();
			try
			{
				if (version == 0)
					OnCreate(database);
				else if (version > _version)
					throw new SqliteException("Can't downgrade database from version " + version + " to " + _version, 1);
				else
					OnUpgrade(database, version, _version);

				database.ExecSQL("PRAGMA user_version = " + _version);
				database.SetTransactionSuccessful();
			}
			finally
			{
				database.EndTransaction();
			}
		}
	}
}
