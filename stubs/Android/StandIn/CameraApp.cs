// Stand-in for the phone's camera app: the screen that the image capture intent opens. It waits
// for the picture that the phone's user takes (Phone.TakePicture), writes it to the output file
// that the asking app named and answers Ok; the back key leaves it with Canceled.
using System;
using System.IO;
using Android.App;
using Android.Provider;

namespace Android.StandIn
{
	internal static class CameraApp
	{
		/// <summary>
		/// The viewfinder is open: nothing happens until a picture is taken or back is pressed.
		/// </summary>
		public static void Open(Activity camera)
		{
		}

		/// <summary>
		/// The picture is the image file's content, saved as a new file at the intent's
		/// MediaStore.ExtraOutput. Only on the UI thread.
		/// </summary>
		public static void TakePicture(Activity camera, byte[] picture)
		{
			if (camera == null || camera.Intent.Action != MediaStore.ActionImageCapture)
				throw new InvalidOperationException("The camera is not open");
			Android.Net.Uri output = (Android.Net.Uri)camera.Intent.GetParcelableExtra(MediaStore.ExtraOutput);
			File.WriteAllBytes(output.Path, picture);
			camera.SetResult(Result.Ok);
			camera.Finish();
		}
	}
}
