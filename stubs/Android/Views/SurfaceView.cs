// Stand-in for Android.Views.SurfaceView and its holder: the surface exists while the view is
// laid out in a visible window, and the holder's callbacks hear of it. No frames are drawn.
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
	public enum SurfaceType
	{
		PushBuffers = 3
	}

	public class Surface : Java.Lang.Object
	{
	}

	public interface ISurfaceHolderCallback : IJavaObject
	{
		void SurfaceChanged(ISurfaceHolder holder, Android.Graphics.Format format, int width, int height);
		void SurfaceCreated(ISurfaceHolder holder);
		void SurfaceDestroyed(ISurfaceHolder holder);
	}

	public interface ISurfaceHolder : IJavaObject
	{
		Surface Surface { get; }
		void AddCallback(ISurfaceHolderCallback callback);
		void SetType(SurfaceType type);
	}

	public class SurfaceView : View
	{
		private sealed class Holder_ : Java.Lang.Object, ISurfaceHolder
		{
			public readonly List<ISurfaceHolderCallback> Callbacks = new List<ISurfaceHolderCallback>();

			public Surface Surface { get; set; }
			public void AddCallback(ISurfaceHolderCallback callback) => Callbacks.Add(callback);

			public void SetType(SurfaceType type)
			{
			}
		}

		private readonly Holder_ _holder = new Holder_();
		private int _surfaceWidth, _surfaceHeight;

		public SurfaceView(Context context) : base(context)
		{
		}

		public SurfaceView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public ISurfaceHolder Holder => _holder;

		/// <summary>
		/// After a layout pass: the surface is created when the view is shown with a size, and
		/// changed when its size changes.
		/// </summary>
		internal void LaidOut()
		{
			if (!IsShown || Width == 0 || Height == 0)
				return;
			if (_holder.Surface == null)
			{
				_holder.Surface = new Surface();
				foreach (ISurfaceHolderCallback callback in _holder.Callbacks.ToArray())
					callback.SurfaceCreated(_holder);
			}
			else if (Width == _surfaceWidth && Height == _surfaceHeight)
				return;
			_surfaceWidth = Width;
			_surfaceHeight = Height;
			foreach (ISurfaceHolderCallback callback in _holder.Callbacks.ToArray())
				callback.SurfaceChanged(_holder, Android.Graphics.Format.Rgb565, Width, Height);
		}

		/// <summary>
		/// The surfaces of a hidden window go away.
		/// </summary>
		internal static void DestroySurfaces(View view)
		{
			if (view is SurfaceView surfaceView && surfaceView._holder.Surface != null)
			{
				foreach (ISurfaceHolderCallback callback in surfaceView._holder.Callbacks.ToArray())
					callback.SurfaceDestroyed(surfaceView._holder);
				surfaceView._holder.Surface = null;
			}
			if (view is ViewGroup group)
			{
				foreach (View child in group.Children)
					DestroySurfaces(child);
			}
		}
	}
}
