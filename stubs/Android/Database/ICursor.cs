// Stand-in for Android.Database.ICursor: the rows a query returned, read one at a time.
using System;

namespace Android.Database
{
	public interface ICursor : IDisposable
	{
		int Count { get; }
		bool IsClosed { get; }

		bool MoveToFirst();
		bool MoveToNext();
		void Close();

		/// <summary>
		/// The index of a column, by its exact name after dropping any "table." prefix; throws
		/// when the cursor has no such column.
		/// </summary>
		int GetColumnIndexOrThrow(string columnName);

		/// <summary>
		/// NULL reads as 0.
		/// </summary>
		int GetInt(int columnIndex);

		/// <summary>
		/// NULL reads as 0.
		/// </summary>
		long GetLong(int columnIndex);

		/// <summary>
		/// NULL reads as null.
		/// </summary>
		string GetString(int columnIndex);

		/// <summary>
		/// NULL reads as null.
		/// </summary>
		byte[] GetBlob(int columnIndex);

		bool IsNull(int columnIndex);

		/// <summary>
		/// How the value in the current row is stored.
		/// </summary>
		FieldType GetType(int columnIndex);
	}

	/// <summary>
	/// Stand-in for Android.Database.FieldType: SQLite's storage classes.
	/// </summary>
	public enum FieldType
	{
		Null = 0,
		Integer = 1,
		Float = 2,
		String = 3,
		Blob = 4
	}
}
