// Stand-in for Android.Hardware.Camera (the legacy camera API): one back camera with a torch,
// whose preview and focus state are kept. No frames come from it yet.
using System.Collections.Generic;
using Android.Runtime;
using Android.StandIn;
using Android.Views;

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

		private Parameters _parameters = new Parameters();
		private bool _released;

		private Camera()
		{
		}

		/// <summary>
		/// The back camera.
		/// </summary>
		public static Camera Open() => new Camera();

		internal ISurfaceHolder PreviewDisplay { get; private set; }
		internal IPreviewCallback PreviewCallback { get; private set; }
		internal bool Previewing { get; private set; }

		/// <summary>
		/// A copy: changes count once given back through SetParameters.
		/// </summary>
		public Parameters GetParameters() => Live()._parameters.Copy();

		public void SetParameters(Parameters @params) => Live()._parameters = @params.Copy();

		public void SetPreviewDisplay(ISurfaceHolder holder) => Live().PreviewDisplay = holder;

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
		}

		private Camera Live()
		{
			if (_released)
				throw new Java.Lang.RuntimeException("Camera is being used after Camera.release() was called");
			return this;
		}
	}
}
