// Stand-in for Android.Hardware.Camera (the legacy camera API): one back camera with a torch, whose
// preview gives NV21 frames of the picture that the phone holds before it.
using System;
using System.Collections.Generic;
using System.IO;
using Android.Runtime;
using Android.StandIn;
using Android.Views;
using SkiaSharp;

namespace Android.Hardware
{
	public class Camera : Java.Lang.Object
	{
		public interface IPreviewCallback : IJavaObject
		{
			void OnPreviewFrame(byte[] data, Camera camera);
		}

		public interface IAutoFocusCallback : IJavaObject
		{
			void OnAutoFocus(bool success, Camera camera);
		}

		public class Size : Java.Lang.Object
		{
			public Size(int width, int height)
			{
				Width = width;
				Height = height;
			}

			public int Width { get; set; }
			public int Height { get; set; }
		}

		public class Parameters : Java.Lang.Object
		{
			public const string FlashModeOff = "off";
			public const string FlashModeTorch = "torch";

			public string FlashMode { get; set; } = FlashModeOff;
			public IList<string> SupportedFlashModes { get; } = new List<string> { FlashModeOff, FlashModeTorch };
			public IList<Size> SupportedPreviewSizes { get; } = new List<Size> { new Size(640, 480), new Size(1280, 720), new Size(1920, 1080) };
			public Size PreviewSize { get; private set; } = new Size(640, 480);

			public void SetPreviewSize(int width, int height) => PreviewSize = new Size(width, height);

			internal Parameters Copy() => new Parameters { FlashMode = FlashMode, PreviewSize = new Size(PreviewSize.Width, PreviewSize.Height) };
		}

		/// <summary>
		/// A picture held before the camera is seen in this many frames, this far apart.
		/// </summary>
		private const int FramesPerPicture = 4;
		private const int FrameIntervalMillis = 250;

		private static Camera _open;

		private Parameters _parameters = new Parameters();
		private bool _released;

		private Camera()
		{
		}

		/// <summary>
		/// The back camera.
		/// </summary>
		public static Camera Open() => _open = new Camera();

		internal IPreviewCallback PreviewCallback { get; private set; }
		internal bool Previewing { get; private set; }

		/// <summary>
		/// A copy: changes count once given back through SetParameters.
		/// </summary>
		public Parameters GetParameters() => Live()._parameters.Copy();

		public void SetParameters(Parameters @params) => Live()._parameters = @params.Copy();

		/// <summary>
		/// Nothing is drawn: the preview shows on no surface.
		/// </summary>
		public void SetPreviewDisplay(ISurfaceHolder holder) => Live();

		public void SetPreviewCallback(IPreviewCallback cb) => Live().PreviewCallback = cb;

		public void StartPreview() => Live().Previewing = true;

		public void StopPreview() => Live().Previewing = false;

		/// <summary>
		/// Focusing succeeds at once; the callback hears of it on the UI thread.
		/// </summary>
		public void AutoFocus(IAutoFocusCallback cb)
		{
			Live();
			UiThread.Post(() =>
			{
				if (!_released)
					cb.OnAutoFocus(true, this);
			});
		}

		public void CancelAutoFocus() => Live();

		public void Release()
		{
			_released = true;
			Previewing = false;
			PreviewCallback = null;
			if (_open == this)
				_open = null;
		}

		/// <summary>
		/// Holds the picture of the image file before the open camera for about a second: while
		/// its preview runs, the preview callback gets a few frames of it on the UI thread. Throws
		/// when the file is no image or no camera preview is running.
		/// </summary>
		internal static void Show(string imageFile)
		{
			if (!File.Exists(imageFile))
				throw new FileNotFoundException("No image file " + imageFile, imageFile);
			SKBitmap picture = SKBitmap.Decode(imageFile);
			if (picture == null)
				throw new ArgumentException(imageFile + " is not an image file");

			UiThread.Run(() =>
			{
				Camera camera = _open;
				if (camera == null || !camera.Previewing)
					throw new InvalidOperationException("No camera preview is running");
				for (int i = 0; i < FramesPerPicture; i++)
					UiThread.Post(() => camera.DeliverFrame(picture), i * FrameIntervalMillis);
			});
		}

		private void DeliverFrame(SKBitmap picture)
		{
			if (_released || !Previewing || PreviewCallback == null)
				return;
			PreviewCallback.OnPreviewFrame(Frame(picture, _parameters.PreviewSize.Width, _parameters.PreviewSize.Height), this);
		}

		/// <summary>
		/// The picture fitted into a preview frame of this size (on white, centred, its shape
		/// kept) as NV21: the greyscale Y plane, then the interleaved V and U samples, which are
		/// neutral.
		/// </summary>
		private static byte[] Frame(SKBitmap picture, int width, int height)
		{
			byte[] frame = new byte[width * height * 3 / 2];
			using (SKBitmap view = new SKBitmap(new SKImageInfo(width, height, SKColorType.Rgba8888, SKAlphaType.Premul)))
			using (SKCanvas canvas = new SKCanvas(view))
			using (SKImage image = SKImage.FromBitmap(picture))
			{
				canvas.Clear(SKColors.White);
				float scale = Math.Min((float)width / picture.Width, (float)height / picture.Height);
				float fittedWidth = picture.Width * scale, fittedHeight = picture.Height * scale;
				canvas.DrawImage(image, SKRect.Create((width - fittedWidth) / 2, (height - fittedHeight) / 2, fittedWidth, fittedHeight), new SKSamplingOptions(SKFilterMode.Linear));

				ReadOnlySpan<byte> pixels = view.GetPixelSpan();
				for (int i = 0; i < width * height; i++)
					frame[i] = (byte)((77 * pixels[4 * i] + 150 * pixels[4 * i + 1] + 29 * pixels[4 * i + 2]) >> 8);
			}
			frame.AsSpan(width * height).Fill(128);
			return frame;
		}

		private Camera Live()
		{
			if (_released)
				throw new Java.Lang.RuntimeException("Camera is being used after Camera.release() was called");
			return this;
		}
	}
}
