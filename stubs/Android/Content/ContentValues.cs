// Stand-in for Android.Content.ContentValues: column values, in the order put, for an insert or update.
using System.Collections.Generic;

namespace Android.Content
{
	public sealed class ContentValues : Java.Lang.Object
	{
		private readonly List<KeyValuePair<string, object>> _entries = new List<KeyValuePair<string, object>>();

		/// <summary>
		/// The columns and their values (string, int, long, byte[] or null) in the order first put.
		/// </summary>
		internal IReadOnlyList<KeyValuePair<string, object>> Entries => _entries;

		public void Put(string key, string value) => Set(key, value);
		public void Put(string key, int value) => Set(key, value);
		public void Put(string key, long value) => Set(key, value);
		public void Put(string key, byte[] value) => Set(key, value);

		/// <summary>
		/// Stored as 1 or 0, as SQLite has no boolean type.
		/// </summary>
		public void Put(string key, bool value) => Set(key, value ? 1 : 0);

		public void PutNull(string key) => Set(key, null);

		public int Size() => _entries.Count;

		/// <summary>
		/// Putting a column again replaces its value and keeps its place.
		/// </summary>
		private void Set(string key, object value)
		{
			int index = _entries.FindIndex(entry => entry.Key == key);
			KeyValuePair<string, object> entry = new KeyValuePair<string, object>(key, value);

			if (index >= 0)
				_entries[index] = entry;
			else
				_entries.Add(entry);
		}
	}
}
