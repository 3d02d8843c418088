// Stand-in for Android.Database.Sqlite.SQLiteDatabase: one connection to a database file, shared
// by every thread, with Android's nested per-thread transactions and '?' arguments bound as text.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using Android.Content;
using Microsoft.Data.Sqlite;

namespace Android.Database.Sqlite
{
	public sealed class SQLiteDatabase : Java.Lang.Object
	{
		/// <summary>
		/// Only ever passed as null.
		/// </summary>
		public interface ICursorFactory
		{
		}

		/// <summary>
		/// One level of BeginTransaction.
		/// </summary>
		private sealed class TransactionLevel
		{
			public bool Successful;
			public bool ChildFailed;
		}

		private static readonly List<SQLiteDatabase> _openDatabases = new List<SQLiteDatabase>();

		private readonly string _path;
		private readonly object _lock = new object();
		private readonly Stack<TransactionLevel> _transaction = new Stack<TransactionLevel>();
		private volatile SqliteConnection _connection;
		private volatile int _transactionThread;

		private SQLiteDatabase(string path)
		{
			_path = path;
			// Android leaves foreign keys off, and the app's data relies on that.
			_connection = new SqliteConnection(new SqliteConnectionStringBuilder
			{
				DataSource = path,
				ForeignKeys = false,
				Pooling = false
			}.ToString());
			_connection.Open();
		}

		internal bool IsOpen => _connection != null;

		/// <summary>
		/// Opens (creating when missing) the database file at the given full path.
		/// </summary>
		internal static SQLiteDatabase Open(string path)
		{
			SQLiteDatabase database = new SQLiteDatabase(path);
			lock (_openDatabases)
				_openDatabases.Add(database);

			return database;
		}

		/// <summary>
		/// Closes every open database on the given full path, once any other thread's transaction
		/// on it has ended; the calling thread's own open transaction is rolled back.
		/// </summary>
		internal static void CloseAll(string path)
		{
			List<SQLiteDatabase> databases;
			lock (_openDatabases)
				databases = _openDatabases.Where(database => database._path == path).ToList();

			foreach (SQLiteDatabase database in databases)
				database.Close();
		}

		internal void Close()
		{
			lock (_lock)
			{
				if (_connection == null)
					return;

				// Holding the lock, only this thread can have a transaction open; closing the
				// connection rolls it back.
				while (_transaction.Count > 0)
				{
					_transaction.Pop();
					Monitor.Exit(_lock);
				}
				_transactionThread = 0;

				_connection.Dispose();
				_connection = null;
			}

			lock (_openDatabases)
				_openDatabases.Remove(this);
		}

		public ICursor Query(string table, string[] columns, string selection, string[] selectionArgs, string groupBy, string having, string orderBy)
		{
			string sql = "SELECT " + (columns == null ? "*" : string.Join(", ", columns)) + " FROM " + table
				+ Clause(" WHERE ", selection) + Clause(" GROUP BY ", groupBy) + Clause(" HAVING ", having) + Clause(" ORDER BY ", orderBy);

			return RawQuery(sql, selectionArgs);
		}

		/// <summary>
		/// Runs the query and reads all its rows into the returned cursor.
		/// </summary>
		public ICursor RawQuery(string sql, string[] selectionArgs)
		{
			return Run(sql, selectionArgs, null, command =>
			{
				using (SqliteDataReader reader = command.ExecuteReader())
					return new RowCursor(reader);
			});
		}

		public void ExecSQL(string sql) => Run(sql, null, null, command => command.ExecuteNonQuery());

		/// <summary>
		/// Returns the new row's rowid, or -1 when SQLite refuses the row.
		/// </summary>
		public long Insert(string table, string nullColumnHack, ContentValues values)
		{
			try
			{
				return InsertOrThrow(table, nullColumnHack, values);
			}
			catch (SqliteException)
			{
				return -1;
			}
		}

		/// <summary>
		/// Returns the new row's rowid; throws when SQLite refuses the row.
		/// </summary>
		public long InsertOrThrow(string table, string nullColumnHack, ContentValues values)
		{
			string sql = values.Size() == 0
				? "INSERT INTO " + table + " (" + nullColumnHack + ") VALUES (NULL)"
				: "INSERT INTO " + table + " (" + string.Join(", ", values.Entries.Select(entry => entry.Key)) + ") VALUES ("
					+ string.Join(", ", values.Entries.Select((entry, i) => "@v" + (i + 1))) + ")";

			return Run(sql, null, values, command =>
			{
				command.ExecuteNonQuery();
				command.Parameters.Clear();
				command.CommandText = "SELECT last_insert_rowid()";
				return (long)command.ExecuteScalar();
			});
		}

		/// <summary>
		/// Returns the number of rows changed.
		/// </summary>
		public int Update(string table, ContentValues values, string whereClause, string[] whereArgs)
		{
			string sql = "UPDATE " + table + " SET " + string.Join(", ", values.Entries.Select((entry, i) => entry.Key + " = @v" + (i + 1)))
				+ Clause(" WHERE ", whereClause);

			return Run(sql, whereArgs, values, command => command.ExecuteNonQuery());
		}

		/// <summary>
		/// Returns the number of rows deleted.
		/// </summary>
		public int Delete(string table, string whereClause, string[] whereArgs)
		{
			return Run("DELETE FROM " + table + Clause(" WHERE ", whereClause), whereArgs, null, command => command.ExecuteNonQuery());
		}

		/// <summary>
		/// Starts a transaction, or a nested level of the calling thread's one. Other threads wait
		/// until the whole transaction has ended.
		/// </summary>
		public void BeginTransaction()
		{
			Monitor.Enter(_lock);
			try
			{
				if (_transaction.Count == 0)
				{
					Run("BEGIN EXCLUSIVE", null, null, command => command.ExecuteNonQuery());
					_transactionThread = Environment.CurrentManagedThreadId;
				}
				_transaction.Push(new TransactionLevel());
			}
			catch
			{
				Monitor.Exit(_lock);
				throw;
			}
		}

		/// <summary>
		/// Marks the calling thread's innermost transaction level to be kept when it ends.
		/// </summary>
		public void SetTransactionSuccessful()
		{
			if (!InTransaction())
				throw new InvalidOperationException("no transaction pending");

			_transaction.Peek().Successful = true;
		}

		/// <summary>
		/// Ends the calling thread's innermost transaction level. A level not marked successful
		/// dooms the levels around it; the outermost level commits, or rolls back when doomed.
		/// Does nothing when the calling thread has no transaction.
		/// </summary>
		public void EndTransaction()
		{
			if (!InTransaction())
				return;

			try
			{
				TransactionLevel level = _transaction.Pop();
				bool successful = level.Successful && !level.ChildFailed;

				if (_transaction.Count > 0)
					_transaction.Peek().ChildFailed |= !successful;
				else
					Run(successful ? "COMMIT" : "ROLLBACK", null, null, command => command.ExecuteNonQuery());
			}
			finally
			{
				if (_transaction.Count == 0)
					_transactionThread = 0;
				Monitor.Exit(_lock);
			}
		}

		/// <summary>
		/// Whether the calling thread has a transaction open.
		/// </summary>
		public bool InTransaction() => _transactionThread == Environment.CurrentManagedThreadId;

		private static string Clause(string keyword, string text) => string.IsNullOrEmpty(text) ? "" : keyword + text;

		/// <summary>
		/// Runs one statement under the connection's lock. Each '?' outside quotes becomes the
		/// parameter @pN bound to args[N-1] as text, and the values become @v1, @v2... in order.
		/// </summary>
		private T Run<T>(string sql, string[] args, ContentValues values, Func<SqliteCommand, T> run)
		{
			lock (_lock)
			{
				SqliteConnection connection = _connection ?? throw new ObjectDisposedException(_path, "attempt to re-open an already-closed object");

				using (SqliteCommand command = connection.CreateCommand())
				{
					command.CommandText = args == null ? sql : BindArgs(sql, args, command);

					if (values != null)
					{
						for (int i = 0; i < values.Entries.Count; i++)
							command.Parameters.AddWithValue("@v" + (i + 1), values.Entries[i].Value ?? DBNull.Value);
					}

					return run(command);
				}
			}
		}

		private static string BindArgs(string sql, string[] args, SqliteCommand command)
		{
			StringBuilder text = new StringBuilder();
			char closingQuote = '\0';
			int count = 0;

			foreach (char c in sql)
			{
				if (closingQuote != '\0')
				{
					if (c == closingQuote)
						closingQuote = '\0';
				}
				else if (c == '\'' || c == '"' || c == '`')
				{
					closingQuote = c;
				}
				else if (c == '[')
				{
					closingQuote = ']';
				}
				else if (c == '?')
				{
					count++;
					text.Append("@p").Append(count);
					command.Parameters.AddWithValue("@p" + count, (object)args[count - 1] ?? DBNull.Value);
					continue;
				}

				text.Append(c);
			}

			return text.ToString();
		}
	}
}
