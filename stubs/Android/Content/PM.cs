// Stand-in for Android.Content.PM (the package manager: the app's package info, which activities
// answer an intent, the phone's features; permission results; the activity attribute enums) and
// for Android.Manifest's permission names.
using System;
using System.Collections.Generic;
using Android.StandIn;

namespace Android.Content.PM
{
	public enum Permission
	{
		Denied = -1,
		Granted = 0
	}

	[Flags]
	public enum PackageInfoFlags
	{
		MatchDefaultOnly = 65536
	}

	[Flags]
	public enum ConfigChanges
	{
		KeyboardHidden = 32,
		Orientation = 128,
		ScreenSize = 1024
	}

	public enum ScreenOrientation
	{
		Landscape = 0
	}

	public class PackageInfo : Java.Lang.Object
	{
		public string VersionName { get; internal set; }
	}

	public class ResolveInfo : Java.Lang.Object
	{
	}

	public class PackageManager : Java.Lang.Object
	{
		public const string FeatureCamera = "android.hardware.camera";
		public const string FeatureCameraFlash = "android.hardware.camera.flash";

		public class NameNotFoundException : Java.Lang.Throwable
		{
			public NameNotFoundException(string name) : base(name)
			{
			}
		}

		internal static readonly PackageManager Shared = new PackageManager();

		/// <summary>
		/// The phone has a camera with a flash.
		/// </summary>
		public bool HasSystemFeature(string name) => name == FeatureCamera || name == FeatureCameraFlash;

		/// <summary>
		/// Only the app itself is installed.
		/// </summary>
		public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
		{
			if (packageName != AppPackage.PackageName)
				throw new NameNotFoundException(packageName);
			return new PackageInfo { VersionName = AppPackage.VersionName };
		}

		/// <summary>
		/// One entry when the intent names an activity class or an action that the phone answers,
		/// else none.
		/// </summary>
		public IList<ResolveInfo> QueryIntentActivities(Intent intent, PackageInfoFlags flags)
		{
			List<ResolveInfo> found = new List<ResolveInfo>();
			if (intent.ComponentType != null || Phone.AnswersAction(intent.Action))
				found.Add(new ResolveInfo());
			return found;
		}
	}
}

namespace Android
{
	public sealed class Manifest
	{
		public static class Permission
		{
			public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
			public const string Camera = "android.permission.CAMERA";
			public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
			public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
		}
	}
}
