using System;
using System.Collections.Generic;

using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Media;

using MideZo.Android.Core.Helpers;

namespace Origin.iJob2
{
	/// <summary>
	/// Photo files: the folder the camera writes the app's photos to, their names, resizing a
	/// photo before it is attached, pruning old photos, and the list of pictures the gallery
	/// offers. Methods that can fail return false and leave the reason for GetLastError.
	/// </summary>
	public static class OMMedia
	{
		/// <summary>
		/// EXIF orientation values that need a rotation to show the picture upright (the camera
		/// stores the sensor's image and records how it was held).
		/// </summary>
		private const int ExifOrientationRotate180 = 3;
		private const int ExifOrientationRotate90 = 6;
		private const int ExifOrientationRotate270 = 8;

		private const string PhotoFileExtension = ".jpg";

		/// <summary>
		/// The app's photo folder: a folder named after the app under the shared Pictures folder,
		/// created if it does not exist yet.
		/// </summary>
		public static Java.IO.File GetOriginPhotoFolder(Resources resources)
		{
			Java.IO.File picturesFolder = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryPictures);
			Java.IO.File photoFolder = new Java.IO.File(picturesFolder, resources.GetString(Resource.String.strAplName));

			if (!photoFolder.Exists())
			{
				photoFolder.Mkdirs();
			}

			return photoFolder;
		}

		/// <summary>
		/// A new photo file name from the current date and time to the millisecond, for example
		/// "IMG_20240305_140709_123.jpg".
		/// </summary>
		public static string GetPhotoFilename()
		{
			return "IMG_" + DateTime.Now.ToString("yyyyMMdd_HHmmss_fff") + PhotoFileExtension;
		}

		/// <summary>
		/// The file URI handed to the camera as its output and to the media scanner.
		/// </summary>
		public static bool GetFileURI(Context context, Java.IO.File file, ref Android.Net.Uri fileUri)
		{
			try
			{
				fileUri = Android.Net.Uri.FromFile(file);
				return true;
			}
			catch (Exception ex)
			{
				return Failure("GetFileURI", ex);
			}
		}

		/// <summary>
		/// Reads the photo scaled down to fit within the settings' PhotoMaxWidth x PhotoMaxHeight
		/// (never scaled up) and turned upright by its EXIF orientation. The file is first decoded
		/// at a power-of-two sample size, so a full-size photo is never held in memory, and then
		/// scaled exactly.
		/// </summary>
		public static bool GetResizedBitmapFromFile(string filePath, out Bitmap bitmap)
		{
			bitmap = null;

			try
			{
				int maxWidth = Glob.BusLogic.iJob2Settings.PhotoMaxWidth;
				int maxHeight = Glob.BusLogic.iJob2Settings.PhotoMaxHeight;

				// How far the stored image must be turned to show upright
				ExifInterface exifInterface = new ExifInterface(filePath);
				int rotation;
				switch (exifInterface.GetAttributeInt(ExifInterface.TagOrientation, 1))
				{
					case ExifOrientationRotate90:
						rotation = 90;
						break;
					case ExifOrientationRotate180:
						rotation = 180;
						break;
					case ExifOrientationRotate270:
						rotation = 270;
						break;
					default:
						rotation = 0;
						break;
				}

				// Image size before reading the image itself
				BitmapFactory.Options options = new BitmapFactory.Options();
				options.InJustDecodeBounds = true;
				BitmapFactory.DecodeFile(filePath, options);
				if (options.OutWidth <= 0 || options.OutHeight <= 0)
				{
					return Failure("GetResizedBitmapFromFile", "'" + filePath + "' is not a readable image");
				}

				// The limits apply to the upright picture, so a quarter turn swaps the stored
				// image's sides against them.
				bool quarterTurn = (rotation == 90 || rotation == 270);
				int storedMaxWidth = quarterTurn ? maxHeight : maxWidth;
				int storedMaxHeight = quarterTurn ? maxWidth : maxHeight;

				ImageModel storedImage = new ImageModel(options.OutWidth, options.OutHeight);
				options.InJustDecodeBounds = false;
				options.InSampleSize = storedImage.CalculateSampleSize(storedMaxWidth, storedMaxHeight);

				Bitmap decoded = BitmapFactory.DecodeFile(filePath, options);
				if (decoded == null)
				{
					return Failure("GetResizedBitmapFromFile", "'" + filePath + "' could not be decoded");
				}

				// Exact scale down to the limits; a picture already within them keeps its size.
				ImageModel decodedImage = new ImageModel(decoded.Width, decoded.Height);
				float scale = Math.Min(1f, decodedImage.CalculateExactScaleToFitWithinDimensions(storedMaxWidth, storedMaxHeight));

				Matrix matrix = new Matrix();
				matrix.PostScale(scale, scale);
				if (rotation != 0)
				{
					matrix.PostRotate(rotation);
				}

				if (scale == 1f && rotation == 0)
				{
					bitmap = decoded;
				}
				else
				{
					bitmap = Bitmap.CreateBitmap(decoded, 0, 0, decoded.Width, decoded.Height, matrix, true);
					decoded.Recycle();
					decoded.Dispose();
				}

				return true;
			}
			catch (Exception ex)
			{
				return Failure("GetResizedBitmapFromFile", ex);
			}
		}

		/// <summary>
		/// Deletes the app's photo files last changed more than the given number of days ago. The
		/// files are visited oldest first, so the loop stops at the first one young enough to keep.
		/// </summary>
		public static bool DeleteOldPhotoFiles(Context context, int days)
		{
			try
			{
				Java.IO.File[] files = GetOriginPhotoFolder(context.Resources).ListFiles();
				if (files == null)
				{
					return true;
				}

				List<DateModifiedComparer> photoFiles = new List<DateModifiedComparer>();
				foreach (Java.IO.File file in files)
				{
					if (file.IsFile && file.Name.EndsWith(PhotoFileExtension, StringComparison.OrdinalIgnoreCase))
					{
						photoFiles.Add(new DateModifiedComparer(file));
					}
				}
				photoFiles.Sort();

				// LastModified is in milliseconds since 1970 (UTC), as Java gives it.
				long cutOff = DateTimeOffset.UtcNow.AddDays(-days).ToUnixTimeMilliseconds();
				foreach (DateModifiedComparer photoFile in photoFiles)
				{
					if (photoFile.t >= cutOff)
					{
						break;
					}

					if (!photoFile.f.Delete())
					{
						AppLog.LogMessage(AppLog.LogMT.Error, "DeleteOldPhotoFiles", "Failed to delete '" + photoFile.f.AbsolutePath + "'");
					}
				}

				return true;
			}
			catch (Exception ex)
			{
				return Failure("DeleteOldPhotoFiles", ex);
			}
		}

		/// <summary>
		/// The pictures the gallery offers, newest first: the camera's pictures (DCIM/Camera) and
		/// the photos taken through the app. A folder that does not exist adds nothing.
		/// </summary>
		public static List<string> GetCameraImages(Context context)
		{
			List<DateModifiedComparer> images = new List<DateModifiedComparer>();

			Java.IO.File dcimFolder = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDcim);
			AddImageFiles(new Java.IO.File(dcimFolder, "Camera"), images);
			AddImageFiles(GetOriginPhotoFolder(context.Resources), images);

			// Sorted oldest first, then read backwards.
			images.Sort();

			List<string> imagePaths = new List<string>();
			for (int i = images.Count - 1; i >= 0; i--)
			{
				imagePaths.Add(images[i].f.AbsolutePath);
			}

			return imagePaths;
		}

		private static void AddImageFiles(Java.IO.File folder, List<DateModifiedComparer> images)
		{
			Java.IO.File[] files = folder.ListFiles();
			if (files == null)
			{
				return;
			}

			foreach (Java.IO.File file in files)
			{
				string name = file.Name.ToLowerInvariant();
				if (file.IsFile && (name.EndsWith(".jpg") || name.EndsWith(".jpeg") || name.EndsWith(".png")))
				{
					images.Add(new DateModifiedComparer(file));
				}
			}
		}

		private static bool Failure(string funcName, string message)
		{
			return ErrorMessage.Failure(funcName, message);
		}

		private static bool Failure(string funcName, Exception ev)
		{
			return ErrorMessage.Failure(funcName, ev);
		}

		public static string GetLastError()
		{
			return ErrorMessage.GetLastError();
		}
	}
}
