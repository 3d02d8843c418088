// Stand-in for Android.Views.Window (the window of an activity or dialog, with its root view, its
// focus and its layout passes), the window manager's display and the window enums.
using System;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.StandIn;
using Android.Util;
using Android.Widget;

namespace Android.Views
{
	public enum WindowFeatures
	{
		NoTitle = 1
	}

	[Flags]
	public enum WindowManagerFlags
	{
		Fullscreen = 1024
	}

	[Flags]
	public enum SoftInput
	{
		StateHidden = 2,
		AdjustResize = 16
	}

	public class Window : Java.Lang.Object
	{
		private bool _layoutScheduled;
		private bool _visible;
		private View _focus;

		internal Window(Context context)
		{
			Context = context;
			Decor = new DecorView(context, this);
		}

		public Context Context { get; }
		public WindowFeatures Features { get; private set; }
		public WindowManagerFlags Flags { get; private set; }

		/// <summary>
		/// The view that holds the content, with the focus and the token of this window.
		/// </summary>
		internal DecorView Decor { get; }
		internal IBinder Token { get; } = new Binder();
		internal bool HasContent { get; private set; }

		/// <summary>
		/// The focused view while it is still in this window.
		/// </summary>
		internal View Focus
		{
			get { return _focus != null && _focus.Window == this ? _focus : null; }
			set { _focus = value; }
		}

		public View CurrentFocus => Focus;

		/// <summary>
		/// Throws once content is set, as Android does.
		/// </summary>
		public bool RequestFeature(WindowFeatures featureId)
		{
			if (HasContent)
				throw new AndroidRuntimeException("requestFeature() must be called before adding content");
			Features |= featureId;
			return true;
		}

		public void AddFlags(WindowManagerFlags flags) => Flags |= flags;

		internal void SetContentView(int layoutResID)
		{
			Decor.RemoveAllViews();
			HasContent = true;
			new LayoutInflater(Context).Inflate(layoutResID, Decor, true);
		}

		internal void SetContentView(View view, ViewGroup.LayoutParams @params)
		{
			Decor.RemoveAllViews();
			AddContentView(view, @params);
		}

		internal void AddContentView(View view, ViewGroup.LayoutParams @params)
		{
			HasContent = true;
			Decor.AddView(view, @params ?? new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
		}

		/// <summary>
		/// Whether the window is on the screen. A window that becomes visible is laid out; one
		/// that is hidden gives up its surfaces.
		/// </summary>
		internal bool Visible
		{
			get { return _visible; }
			set
			{
				_visible = value;
				if (value)
					ScheduleLayout();
				else
					SurfaceView.DestroySurfaces(Decor);
			}
		}

		/// <summary>
		/// Posts one layout pass to the UI thread for any number of requests made before it runs.
		/// </summary>
		internal void ScheduleLayout()
		{
			if (_layoutScheduled)
				return;
			_layoutScheduled = true;
			UiThread.Post(() =>
			{
				_layoutScheduled = false;
				PerformLayout();
			});
		}

		/// <summary>
		/// Measures the root with the screen's width (exactly) and height (at most) and lays it out
		/// at that size, which lays out the whole tree; then tells the layout observers and the
		/// surface views.
		/// </summary>
		internal void PerformLayout()
		{
			if (!_visible)
				return;
			DisplayMetrics screen = Android.Content.Res.Resources.Shared.DisplayMetrics;
			Decor.Measure(View.MeasureSpec.MakeMeasureSpec(screen.WidthPixels, MeasureSpecMode.Exactly), View.MeasureSpec.MakeMeasureSpec(screen.HeightPixels, MeasureSpecMode.AtMost));
			Decor.Layout(0, 0, Decor.MeasuredWidth, Decor.MeasuredHeight);
			DispatchLaidOut(Decor);
		}

		private static void DispatchLaidOut(View view)
		{
			view.ViewTreeObserverIfMade?.DispatchOnGlobalLayout();
			(view as SurfaceView)?.LaidOut();
			if (view is ViewGroup group)
			{
				foreach (View child in group.Children.ToArray())
					DispatchLaidOut(child);
			}
		}
	}

	/// <summary>
	/// The root view of a window.
	/// </summary>
	internal sealed class DecorView : FrameLayout
	{
		public DecorView(Context context, Window window) : base(context)
		{
			OwnerWindow = window;
		}

		public Window OwnerWindow { get; }
	}

	public interface IWindowManager : Android.Runtime.IJavaObject
	{
		Display DefaultDisplay { get; }
	}

	internal sealed class WindowManagerImpl : Java.Lang.Object, IWindowManager
	{
		public static readonly WindowManagerImpl Instance = new WindowManagerImpl();

		public Display DefaultDisplay { get; } = new Display();
	}

	public class Display : Java.Lang.Object
	{
		public void GetMetrics(DisplayMetrics outMetrics) => outMetrics.SetTo(Android.Content.Res.Resources.Shared.DisplayMetrics);
	}
}
