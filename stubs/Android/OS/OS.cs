// Stand-in for Android.OS: Bundle, Handler (posting to the UI thread), the window token, the
// native heap figures and the external storage folders.
using System;
using System.Collections.Generic;
using Android.StandIn;

namespace Android.OS
{
	public interface IParcelable : Android.Runtime.IJavaObject
	{
	}

	public interface IBinder : Android.Runtime.IJavaObject
	{
	}

	public class Binder : Java.Lang.Object, IBinder
	{
	}

	/// <summary>
	/// Values by key. A getter given a key that holds another type answers as for a missing key.
	/// </summary>
	public sealed class Bundle : Java.Lang.Object
	{
		private readonly Dictionary<string, object> _values;

		public Bundle()
		{
			_values = new Dictionary<string, object>();
		}

		public Bundle(Bundle b)
		{
			_values = new Dictionary<string, object>(b._values);
		}

		public bool ContainsKey(string key) => _values.ContainsKey(key);

		public string GetString(string key) => Get(key, (string)null);
		public int GetInt(string key) => Get(key, 0);
		public int GetInt(string key, int defaultValue) => Get(key, defaultValue);
		public long GetLong(string key) => Get(key, 0L);
		public bool GetBoolean(string key) => Get(key, false);
		public bool GetBoolean(string key, bool defaultValue) => Get(key, defaultValue);
		public int[] GetIntArray(string key) => Get(key, (int[])null);
		public IParcelable GetParcelable(string key) => Get(key, (IParcelable)null);

		public void PutString(string key, string value) => _values[key] = value;
		public void PutInt(string key, int value) => _values[key] = value;
		public void PutLong(string key, long value) => _values[key] = value;
		public void PutBoolean(string key, bool value) => _values[key] = value;
		public void PutIntArray(string key, int[] value) => _values[key] = value;
		public void PutParcelable(string key, IParcelable value) => _values[key] = value;

		private T Get<T>(string key, T defaultValue)
		{
			object value;
			return _values.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
		}
	}

	/// <summary>
	/// Posts work to the UI thread's queue, now or after a delay.
	/// </summary>
	public class Handler : Java.Lang.Object
	{
		public bool Post(Action action) => PostDelayed(action, 0);

		public bool PostDelayed(Action action, long delayMillis)
		{
			UiThread.Post(action, delayMillis);
			return true;
		}

		public bool PostDelayed(Java.Lang.IRunnable r, long delayMillis)
		{
			UiThread.Post(r.Run, delayMillis);
			return true;
		}
	}

	/// <summary>
	/// The process's heap stands in for the native heap.
	/// </summary>
	public static class Debug
	{
		public static long NativeHeapSize => GC.GetGCMemoryInfo().HeapSizeBytes;
		public static long NativeHeapAllocatedSize => GC.GetTotalMemory(false);
	}

	/// <summary>
	/// The phone's shared storage is the folder "sdcard" under the data folder.
	/// </summary>
	public static class Environment
	{
		public const string DirectoryPictures = "Pictures";
		public const string DirectoryDcim = "DCIM";

		public static Java.IO.File ExternalStorageDirectory => new Java.IO.File(System.IO.Path.Combine(Android.Content.Context.DataDirectory, "sdcard"));

		public static Java.IO.File GetExternalStoragePublicDirectory(string type) => new Java.IO.File(ExternalStorageDirectory, type);
	}
}
