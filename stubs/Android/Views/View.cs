// Stand-in for Android.Views.View: a view keeps its values, its place in the view tree and its
// size, raises its events, and measures and lays out as Android does. Nothing is drawn.
using System;
using Android.Content;
using Android.Runtime;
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
		Unspecified = 0,
		Exactly = 1073741824,
		AtMost = -2147483648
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

		private bool _enabled = true;
		private ViewGroup.LayoutParams _layoutParameters;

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
		public Android.Content.Res.Resources Resources => Context?.Resources;
		public int Id { get; set; } = -1;
		public Java.Lang.Object Tag { get; set; }
		public IViewParent Parent { get; internal set; }
		public bool Focusable { get; set; }

		public virtual bool Enabled
		{
			get { return _enabled; }
			set { _enabled = value; }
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

		protected virtual void OnDraw(Android.Graphics.Canvas canvas)
		{
		}

		public virtual void RequestLayout()
		{
		}

		public void Invalidate()
		{
		}

		public bool Post(Action action)
		{
			action();
			return true;
		}

		public bool DispatchTouchEvent(MotionEvent e) => Enabled ? OnTouchEvent(e) : false;

		public virtual bool OnTouchEvent(MotionEvent e) => false;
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

		public ViewGroup(Context context) : base(context)
		{
		}

		public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		private readonly System.Collections.Generic.List<View> _children = new System.Collections.Generic.List<View>();

		public int ChildCount => _children.Count;

		public View GetChildAt(int index) => _children[index];

		public void AddView(View child)
		{
			_children.Add(child);
			child.Parent = this;
		}

		public virtual void RequestDisallowInterceptTouchEvent(bool disallowIntercept)
		{
		}
	}
}
