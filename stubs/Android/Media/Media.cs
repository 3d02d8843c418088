// Stand-in for Android.Media: MediaPlayer plays a raw resource silently, and ExifInterface keeps
// a photo's EXIF tags (read from and written to the file later).
using System;
using System.Collections.Generic;
using Android.Content;
using Android.StandIn;

namespace Android.Media
{
	public class MediaPlayer : Java.Lang.Object
	{
		private bool _released;

		private MediaPlayer()
		{
		}

		/// <summary>
		/// A player for a raw resource, or null when the resource has no file (as Android gives
		/// when it cannot open it).
		/// </summary>
		public static MediaPlayer Create(Context context, int resid)
		{
			return AppPackage.FindFile("raw", AppPackage.GetName(resid, "raw")) == null ? null : new MediaPlayer();
		}

		public bool Looping { get; set; }
		public bool IsPlaying { get; private set; }

		public event EventHandler Completion;

		/// <summary>
		/// Nothing is heard: the sound ends at once, and (unless looping) Completion is raised
		/// on the UI thread.
		/// </summary>
		public void Start()
		{
			if (_released)
				throw new Java.Lang.IllegalStateException("MediaPlayer used after Release");
			IsPlaying = true;
			if (Looping)
				return;
			UiThread.Post(() =>
			{
				if (_released || !IsPlaying)
					return;
				IsPlaying = false;
				Completion?.Invoke(this, EventArgs.Empty);
			});
		}

		public void Stop() => IsPlaying = false;

		public void Release()
		{
			_released = true;
			IsPlaying = false;
		}
	}

	/// <summary>
	/// Keeps tags by name; reading them from the JPEG and writing them to it is not stood in for
	/// yet, so a new interface has none and SaveAttributes writes nothing.
	/// </summary>
	public class ExifInterface : Java.Lang.Object
	{
		public const string TagDatetime = "DateTime";
		public const string TagDatetimeDigitized = "DateTimeDigitized";
		public const string TagDatetimeOriginal = "DateTimeOriginal";
		public const string TagFlash = "Flash";
		public const string TagFocalLength = "FocalLength";
		public const string TagGpsDatestamp = "GPSDateStamp";
		public const string TagGpsLatitude = "GPSLatitude";
		public const string TagGpsLatitudeRef = "GPSLatitudeRef";
		public const string TagGpsLongitude = "GPSLongitude";
		public const string TagGpsLongitudeRef = "GPSLongitudeRef";
		public const string TagGpsProcessingMethod = "GPSProcessingMethod";
		public const string TagGpsTimestamp = "GPSTimeStamp";
		public const string TagMake = "Make";
		public const string TagModel = "Model";
		public const string TagOrientation = "Orientation";
		public const string TagWhiteBalance = "WhiteBalance";

		public const int OrientationUndefined = 0;
		public const int OrientationNormal = 1;
		public const int OrientationRotate180 = 3;
		public const int OrientationRotate90 = 6;
		public const int OrientationRotate270 = 8;

		private readonly Dictionary<string, string> _tags = new Dictionary<string, string>();

		/// <summary>
		/// Throws Java.IO.FileNotFoundException when there is no such file.
		/// </summary>
		public ExifInterface(string filename)
		{
			if (!System.IO.File.Exists(filename))
				throw new Java.IO.FileNotFoundException(filename + ": open failed: ENOENT (No such file or directory)");
		}

		public string GetAttribute(string tag)
		{
			string value;
			return _tags.TryGetValue(tag, out value) ? value : null;
		}

		public int GetAttributeInt(string tag, int defaultValue)
		{
			int value;
			return int.TryParse(GetAttribute(tag), out value) ? value : defaultValue;
		}

		public double GetAttributeDouble(string tag, double defaultValue)
		{
			double value;
			return double.TryParse(GetAttribute(tag), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value) ? value : defaultValue;
		}

		public void SetAttribute(string tag, string value) => _tags[tag] = value;

		public void SaveAttributes()
		{
		}
	}
}
