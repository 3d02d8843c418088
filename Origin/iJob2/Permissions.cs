using System.Collections.Generic;

using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;

namespace Origin.iJob2
{
	/// <summary>
	/// The runtime permissions the app needs: the camera (photos and the barcode scanner), fine
	/// location (GPS questions and the completion location) and external storage (the photo folder
	/// and the camera's pictures for the gallery).
	/// </summary>
	public static class Permissions
	{
		private static readonly string[] AppPermissions = new string[]
		{
			Manifest.Permission.Camera,
			Manifest.Permission.AccessFineLocation,
			Manifest.Permission.ReadExternalStorage,
			Manifest.Permission.WriteExternalStorage
		};

		/// <summary>
		/// Returns the app's permissions not granted yet, in a form that can be passed straight to
		/// RequestPermissions, or null when all of them are granted.
		/// </summary>
		public static string[] GetDeniedPermissions(Activity activity)
		{
			List<string> deniedPermissions = new List<string>();

			foreach (string permission in AppPermissions)
			{
				if (CheckPermission(activity, permission) != Permission.Granted)
				{
					deniedPermissions.Add(permission);
				}
			}

			if (deniedPermissions.Count == 0)
			{
				return null;
			}

			return deniedPermissions.ToArray();
		}

		public static bool AllPermissionsGranted(Context context)
		{
			foreach (string permission in AppPermissions)
			{
				if (CheckPermission(context, permission) != Permission.Granted)
				{
					return false;
				}
			}

			return true;
		}

		public static Permission CheckPermission(Context context, string permission)
		{
			return context.CheckSelfPermission(permission);
		}
	}
}
