// Stand-in for Android.Content's Intent (what to start, with its extras), the dialog click
// arguments and ActivityNotFoundException.
using System;
using Android.OS;

namespace Android.Content
{
	public class Intent : Java.Lang.Object
	{
		public const string ActionMain = "android.intent.action.MAIN";
		public const string ActionMediaScannerScanFile = "android.intent.action.MEDIA_SCANNER_SCAN_FILE";

		private Bundle _extras;

		public Intent()
		{
		}

		public Intent(Context packageContext, Type type)
		{
			ComponentType = type;
		}

		public Intent(string action)
		{
			Action = action;
		}

		public Intent(string action, Android.Net.Uri uri)
		{
			Action = action;
			Data = uri;
		}

		/// <summary>
		/// The activity class the intent names, or null for an intent given only an action.
		/// </summary>
		internal Type ComponentType { get; }

		public string Action { get; set; }
		public Android.Net.Uri Data { get; private set; }

		/// <summary>
		/// A copy of the extras, or null when none were put.
		/// </summary>
		public Bundle Extras => _extras == null ? null : new Bundle(_extras);

		public Intent SetData(Android.Net.Uri data)
		{
			Data = data;
			return this;
		}

		public Intent PutExtra(string name, string value) => Put(b => b.PutString(name, value));
		public Intent PutExtra(string name, int value) => Put(b => b.PutInt(name, value));
		public Intent PutExtra(string name, bool value) => Put(b => b.PutBoolean(name, value));
		public Intent PutExtra(string name, int[] value) => Put(b => b.PutIntArray(name, value));
		public Intent PutExtra(string name, IParcelable value) => Put(b => b.PutParcelable(name, value));

		public string GetStringExtra(string name) => _extras?.GetString(name);
		public int GetIntExtra(string name, int defaultValue) => _extras == null ? defaultValue : _extras.GetInt(name, defaultValue);
		public int[] GetIntArrayExtra(string name) => _extras?.GetIntArray(name);
		public IParcelable GetParcelableExtra(string name) => _extras?.GetParcelable(name);

		private Intent Put(Action<Bundle> put)
		{
			put(_extras ??= new Bundle());
			return this;
		}
	}

	public interface IDialogInterface : Android.Runtime.IJavaObject
	{
		void Cancel();
		void Dismiss();
	}

	/// <summary>
	/// Android's button codes of an alert dialog.
	/// </summary>
	public enum DialogButtonType
	{
		Positive = -1,
		Negative = -2
	}

	public class DialogClickEventArgs : EventArgs
	{
		public DialogClickEventArgs(int which)
		{
			Which = which;
		}

		public int Which { get; }
	}

	public class ActivityNotFoundException : Android.Util.AndroidRuntimeException
	{
		public ActivityNotFoundException(string message) : base(message)
		{
		}
	}
}
