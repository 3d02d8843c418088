// Stand-in for Android's SQLiteCursor: every row of a query, read when the query runs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Microsoft.Data.Sqlite;

namespace Android.Database
{
	/// <summary>
	/// Copies every column name and row out of the reader when built, so the reader can be disposed
	/// at once; moves only shift a row index, and each getter converts the current row's stored
	/// object, throwing when the index lies before the first row or past the last.
	/// </summary>
	internal sealed class RowCursor : Java.Lang.Object, ICursor
	{
		private readonly string[] _columns;
		private readonly List<object[]> _rows = new List<object[]>();
		private int _position = -1;

		/// <summary>
		/// Reads all rows from the reader, each value as SQLite stored it (long, double, string,
		/// byte[]) or null. The cursor starts before the first row.
		/// </summary>
		public RowCursor(SqliteDataReader reader)
		{
			_columns = new string[reader.FieldCount];
			for (int i = 0; i < _columns.Length; i++)
				_columns[i] = reader.GetName(i);

			while (reader.Read())
			{
				object[] row = new object[_columns.Length];
				for (int i = 0; i < row.Length; i++)
					row[i] = reader.IsDBNull(i) ? null : reader.GetValue(i);
				_rows.Add(row);
			}
		}

		public int Count => _rows.Count;
		public bool IsClosed { get; private set; }

		public bool MoveToFirst()
		{
			_position = 0;
			return _rows.Count > 0;
		}

		public bool MoveToNext()
		{
			_position = Math.Min(_position + 1, _rows.Count);
			return _position < _rows.Count;
		}

		public void Close() => IsClosed = true;

		public int GetColumnIndexOrThrow(string columnName)
		{
			string name = columnName.Substring(columnName.LastIndexOf('.') + 1);
			int index = Array.FindIndex(_columns, column => column == name);

			if (index < 0)
				throw new ArgumentException("column '" + columnName + "' does not exist");

			return index;
		}

		public int GetInt(int columnIndex) => unchecked((int)GetLong(columnIndex));

		public long GetLong(int columnIndex)
		{
			switch (Value(columnIndex))
			{
				case null: return 0;
				case long number: return number;
				case double number: return (long)number;
			}

			// Text that holds a number reads as that number; other text reads as 0.
			string text = GetString(columnIndex);
			if (long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out long whole))
				return whole;

			double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double parsed);
			return (long)parsed;
		}

		public string GetString(int columnIndex)
		{
			object value = Value(columnIndex);
			if (value == null)
				return null;

			return value is byte[] bytes ? Encoding.UTF8.GetString(bytes) : Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		public byte[] GetBlob(int columnIndex)
		{
			object value = Value(columnIndex);
			return value == null || value is byte[] ? (byte[])value : Encoding.UTF8.GetBytes(GetString(columnIndex));
		}

		public bool IsNull(int columnIndex) => Value(columnIndex) == null;

		public FieldType GetType(int columnIndex)
		{
			switch (Value(columnIndex))
			{
				case null: return FieldType.Null;
				case long _: return FieldType.Integer;
				case double _: return FieldType.Float;
				case byte[] _: return FieldType.Blob;
				default: return FieldType.String;
			}
		}

		protected override void Dispose(bool disposing) => Close();

		private object Value(int columnIndex)
		{
			if (_position < 0 || _position >= _rows.Count)
				throw new InvalidOperationException("Index " + _position + " requested, with a size of " + _rows.Count);

			return _rows[_position][columnIndex];
		}
	}
}
