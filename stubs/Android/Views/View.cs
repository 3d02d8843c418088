// Stand-in for Android.Views.View and ViewGroup: a view keeps its values, its place in the view
// tree and its size, raises its events, and measures and lays out as Android does. Nothing is
// drawn.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.StandIn;
using Android.Util;

namespace Android.Views
{
	public interface IViewParent
	{
		IViewParent Parent { get; }
		void RequestDisallowInterceptTouchEvent(bool disallowIntercept);
	}

	public enum MeasureSpecMode
	{
		Exactly = 1073741824,
		AtMost = -2147483648
	}

	public enum ViewStates
	{
		Visible = 0,
		Invisible = 4,
		Gone = 8
	}

	[Flags]
	public enum GravityFlags
	{
		Center = 17
	}

	public enum FocusSearchDirection
	{
		Down = 130
	}

	public class View : Java.Lang.Object
	{
		public static class MeasureSpec
		{
			private const int ModeMask = unchecked((int)0xC0000000);

			public static int GetSize(int measureSpec) => measureSpec & ~ModeMask;
			public static MeasureSpecMode GetMode(int measureSpec) => (MeasureSpecMode)(measureSpec & ModeMask);
			public static int MakeMeasureSpec(int size, MeasureSpecMode mode) => (size & ~ModeMask) | ((int)mode & ModeMask);
		}

		public class TouchEventArgs : EventArgs
		{
			public TouchEventArgs(bool handled, MotionEvent e)
			{
				Handled = handled;
				Event = e;
			}

			/// <summary>
			/// True unless a handler clears it; a handled touch goes no further.
			/// </summary>
			public bool Handled { get; set; }
			public MotionEvent Event { get; }
		}

		private bool _enabled = true;
		private ViewStates _visibility = ViewStates.Visible;
		private ViewGroup.LayoutParams _layoutParameters;
		private EventHandler _click;
		private ViewTreeObserver _viewTreeObserver;

		public View(Context context)
		{
			Context = context;
		}

		public View(Context context, IAttributeSet attrs) : this(context)
		{
		}

		public View(IntPtr javaReference, JniHandleOwnership transfer)
		{
		}

		public Context Context { get; }
		public Android.Content.Res.Resources Resources => Context?.Resources ?? Android.Content.Res.Resources.Shared;
		public int Id { get; set; } = -1;
		public Java.Lang.Object Tag { get; set; }
		public IViewParent Parent { get; internal set; }
		public bool Focusable { get; set; }
		public bool Clickable { get; set; }

		public virtual bool Enabled
		{
			get { return _enabled; }
			set { _enabled = value; }
		}

		public ViewStates Visibility
		{
			get { return _visibility; }
			set
			{
				_visibility = value;
				RequestLayout();
			}
		}

		/// <summary>
		/// Whether this view and every view above it are visible, in a window on the screen.
		/// </summary>
		public bool IsShown
		{
			get
			{
				for (View view = this; view != null; view = view.Parent as View)
				{
					if (view.Visibility != ViewStates.Visible)
						return false;
					if (view is DecorView decor)
						return decor.OwnerWindow.Visible;
				}
				return false;
			}
		}

		public ViewGroup.LayoutParams LayoutParameters
		{
			get { return _layoutParameters; }
			set
			{
				_layoutParameters = value;
				RequestLayout();
			}
		}

		public int Left { get; private set; }
		public int Top { get; private set; }
		public int Right { get; private set; }
		public int Bottom { get; private set; }
		public int Width => Right - Left;
		public int Height => Bottom - Top;
		public int MeasuredWidth { get; private set; }
		public int MeasuredHeight { get; private set; }
		protected virtual int SuggestedMinimumWidth => 0;
		protected virtual int SuggestedMinimumHeight => 0;

		/// <summary>
		/// The background colour set last, if any.
		/// </summary>
		internal Color? BackgroundColor { get; private set; }

		/// <summary>
		/// Adding a handler makes the view clickable, as setting a click listener does.
		/// </summary>
		public event EventHandler Click
		{
			add
			{
				_click += value;
				Clickable = true;
			}
			remove { _click -= value; }
		}

		public event EventHandler<TouchEventArgs> Touch;

		public ViewTreeObserver ViewTreeObserver => _viewTreeObserver ??= new ViewTreeObserver();

		/// <summary>
		/// The token of the window this view is in, or null while it is in none.
		/// </summary>
		public IBinder WindowToken => Window?.Token;

		/// <summary>
		/// The window whose view tree holds this view.
		/// </summary>
		internal Window Window
		{
			get
			{
				View view = this;
				while (view.Parent is View parent)
					view = parent;
				return (view as DecorView)?.OwnerWindow;
			}
		}

		internal ViewTreeObserver ViewTreeObserverIfMade => _viewTreeObserver;

		public void SetBackgroundColor(Color color)
		{
			BackgroundColor = color;
		}

		public void SetBackgroundDrawable(Drawable d)
		{
			BackgroundColor = null;
		}

		public static int ResolveSize(int size, int measureSpec)
		{
			int specSize = MeasureSpec.GetSize(measureSpec);
			switch (MeasureSpec.GetMode(measureSpec))
			{
				case MeasureSpecMode.Exactly:
					return specSize;
				case MeasureSpecMode.AtMost:
					return Math.Min(size, specSize);
				default:
					return size;
			}
		}

		public void Measure(int widthMeasureSpec, int heightMeasureSpec) => OnMeasure(widthMeasureSpec, heightMeasureSpec);

		protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			SetMeasuredDimension(MeasureSpec.GetSize(widthMeasureSpec), MeasureSpec.GetSize(heightMeasureSpec));
		}

		protected void SetMeasuredDimension(int measuredWidth, int measuredHeight)
		{
			MeasuredWidth = measuredWidth;
			MeasuredHeight = measuredHeight;
		}

		public void Layout(int l, int t, int r, int b)
		{
			int oldWidth = Width, oldHeight = Height;
			bool changed = l != Left || t != Top || r != Right || b != Bottom;
			Left = l; Top = t; Right = r; Bottom = b;
			if (Width != oldWidth || Height != oldHeight)
				OnSizeChanged(Width, Height, oldWidth, oldHeight);
			OnLayout(changed, l, t, r, b);
		}

		protected virtual void OnLayout(bool changed, int left, int top, int right, int bottom)
		{
		}

		protected virtual void OnSizeChanged(int w, int h, int oldw, int oldh)
		{
		}

		protected virtual void OnDraw(Canvas canvas)
		{
		}

		/// <summary>
		/// Asks the window this view is in for a layout pass.
		/// </summary>
		public virtual void RequestLayout()
		{
			Window?.ScheduleLayout();
		}

		public void Invalidate()
		{
		}

		public bool Post(Action action)
		{
			UiThread.Post(action);
			return true;
		}

		/// <summary>
		/// Makes this view the focus of its window; false when it cannot take focus.
		/// </summary>
		public bool RequestFocus()
		{
			Window window = Window;
			if (!Focusable || window == null || Visibility != ViewStates.Visible)
				return false;
			window.Focus = this;
			return true;
		}

		/// <summary>
		/// Raises Click; false when the view has no click handler.
		/// </summary>
		public virtual bool PerformClick()
		{
			if (_click == null)
				return false;
			_click(this, EventArgs.Empty);
			return true;
		}

		/// <summary>
		/// Touch handlers of an enabled view see the event first; the view's OnTouchEvent gets it
		/// when none handled it.
		/// </summary>
		public bool DispatchTouchEvent(MotionEvent e)
		{
			EventHandler<TouchEventArgs> touch = Touch;
			if (Enabled && touch != null)
			{
				TouchEventArgs args = new TouchEventArgs(true, e);
				touch(this, args);
				if (args.Handled)
					return true;
			}
			return OnTouchEvent(e);
		}

		/// <summary>
		/// A clickable view takes the whole gesture and, when enabled, clicks on the finger's
		/// lifting.
		/// </summary>
		public virtual bool OnTouchEvent(MotionEvent e)
		{
			if (!Clickable)
				return false;
			if (Enabled && e.ActionMasked == MotionEventActions.Up)
				PerformClick();
			return true;
		}

		public View FindViewById(int id) => id == -1 ? null : FindViewTraversal(id);

		public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

		internal virtual View FindViewTraversal(int id) => Id == id ? this : null;
	}

	public class ViewGroup : View, IViewParent
	{
		public class LayoutParams : Java.Lang.Object
		{
			public const int FillParent = -1;
			public const int MatchParent = -1;
			public const int WrapContent = -2;

			public LayoutParams(int width, int height)
			{
				Width = width;
				Height = height;
			}

			public int Width { get; set; }
			public int Height { get; set; }
		}

		public class MarginLayoutParams : LayoutParams
		{
			public MarginLayoutParams(int width, int height) : base(width, height)
			{
			}
		}

		private readonly List<View> _children = new List<View>();

		public ViewGroup(Context context) : base(context)
		{
		}

		public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public int ChildCount => _children.Count;

		public View GetChildAt(int index) => index >= 0 && index < _children.Count ? _children[index] : null;

		public void AddView(View child) => AddView(child, -1);

		public void AddView(View child, LayoutParams @params)
		{
			child.LayoutParameters = @params;
			AddView(child, -1);
		}

		/// <summary>
		/// Adds a child at the index (-1: at the end); a child with no layout parameters gets
		/// wrap_content ones. Throws when the child already has a parent.
		/// </summary>
		public virtual void AddView(View child, int index)
		{
			if (child.Parent != null)
				throw new Java.Lang.IllegalStateException("The specified child already has a parent. You must call removeView() on the child's parent first.");
			if (child.LayoutParameters == null)
				child.LayoutParameters = new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
			_children.Insert(index < 0 ? _children.Count : index, child);
			child.Parent = this;
			RequestLayout();
		}

		public void RemoveView(View view)
		{
			if (_children.Remove(view))
			{
				view.Parent = null;
				RequestLayout();
			}
		}

		public void RemoveAllViews()
		{
			RemoveAllViewsInLayout();
			RequestLayout();
		}

		public void RemoveAllViewsInLayout()
		{
			foreach (View child in _children)
				child.Parent = null;
			_children.Clear();
		}

		public virtual void RequestDisallowInterceptTouchEvent(bool disallowIntercept)
		{
		}

		/// <summary>
		/// Each child that is not gone is measured with the screen's width (exactly) and height
		/// (exactly for a match_parent child, else at most) and laid out at that size.
		/// </summary>
		protected override void OnLayout(bool changed, int left, int top, int right, int bottom)
		{
			DisplayMetrics screen = Android.Content.Res.Resources.Shared.DisplayMetrics;
			foreach (View child in _children.ToArray())
			{
				if (child.Visibility == ViewStates.Gone)
					continue;
				MeasureSpecMode heightMode = child.LayoutParameters?.Height == LayoutParams.MatchParent ? MeasureSpecMode.Exactly : MeasureSpecMode.AtMost;
				child.Measure(MeasureSpec.MakeMeasureSpec(screen.WidthPixels, MeasureSpecMode.Exactly), MeasureSpec.MakeMeasureSpec(screen.HeightPixels, heightMode));
				child.Layout(0, 0, child.MeasuredWidth, child.MeasuredHeight);
			}
		}

		internal IReadOnlyList<View> Children => _children;

		internal override View FindViewTraversal(int id)
		{
			if (Id == id)
				return this;
			foreach (View child in _children)
			{
				View found = child.FindViewTraversal(id);
				if (found != null)
					return found;
			}
			return null;
		}
	}

	/// <summary>
	/// The observer of a view tree's layout passes.
	/// </summary>
	public sealed class ViewTreeObserver : Java.Lang.Object
	{
		public interface IOnGlobalLayoutListener : IJavaObject
		{
			void OnGlobalLayout();
		}

		private readonly List<IOnGlobalLayoutListener> _globalLayoutListeners = new List<IOnGlobalLayoutListener>();

		public void AddOnGlobalLayoutListener(IOnGlobalLayoutListener victim) => _globalLayoutListeners.Add(victim);
		public void RemoveGlobalOnLayoutListener(IOnGlobalLayoutListener victim) => _globalLayoutListeners.Remove(victim);

		internal void DispatchOnGlobalLayout()
		{
			foreach (IOnGlobalLayoutListener listener in _globalLayoutListeners.ToArray())
				listener.OnGlobalLayout();
		}
	}

	public class InflateException : AndroidRuntimeException
	{
		public InflateException(string message) : base(message)
		{
		}
	}
}
