// Stand-in for Android.Content.Context: what a view or screen asks of its surroundings (resources,
// services, the package, files, starting activities and permission checks).
using System;
using System.IO;
using Android.Content.PM;
using Android.StandIn;

namespace Android.Content
{
	public partial class Context : Java.Lang.Object
	{
		public const string ActivityService = "activity";
		public const string InputMethodService = "input_method";
		public const string LayoutInflaterService = "layout_inflater";
		public const string LocationService = "location";

		/// <summary>
		/// The folder that holds the app's private files (databases, files) on this machine; set
		/// by whoever plays the phone before the app starts.
		/// </summary>
		public static string DataDirectory { get; set; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "android-data");

		public virtual Android.Content.Res.Resources Resources => Android.Content.Res.Resources.Shared;

		public virtual Context ApplicationContext => Android.App.Application.Context;

		public virtual PackageManager PackageManager => PackageManager.Shared;

		public virtual string PackageName => AppPackage.PackageName;

		/// <summary>
		/// DataDirectory/files, made when first asked for.
		/// </summary>
		public virtual Java.IO.File FilesDir
		{
			get
			{
				string path = System.IO.Path.Combine(DataDirectory, "files");
				Directory.CreateDirectory(path);
				return new Java.IO.File(path);
			}
		}

		public string GetString(int resId) => Resources.GetString(resId);

		/// <summary>
		/// The layout inflater (for this context), the input method manager, the location
		/// manager or the activity manager; null for any other name.
		/// </summary>
		public virtual Java.Lang.Object GetSystemService(string name)
		{
			switch (name)
			{
				case LayoutInflaterService:
					return new Android.Views.LayoutInflater(this);
				case InputMethodService:
					return Android.Views.InputMethods.InputMethodManager.Instance;
				case LocationService:
					return Android.Locations.LocationManager.Instance;
				case ActivityService:
					return new Android.App.ActivityManager();
				default:
					return null;
			}
		}

		/// <summary>
		/// Starts the activity that the intent names, on the UI thread, after the current work
		/// there.
		/// </summary>
		public virtual void StartActivity(Intent intent) => ActivityStack.Start(this, intent, -1);

		public void StartActivity(Type type) => StartActivity(new Intent(this, type));

		/// <summary>
		/// Nothing on this phone receives broadcasts.
		/// </summary>
		public virtual void SendBroadcast(Intent intent)
		{
		}

		/// <summary>
		/// Granted or Denied, as the phone's permission setting says.
		/// </summary>
		public virtual Permission CheckSelfPermission(string permission) => Phone.PermissionsGranted ? Permission.Granted : Permission.Denied;
	}

	public class ContextWrapper : Context
	{
	}
}
