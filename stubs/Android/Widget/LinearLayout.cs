// Stand-in for Android.Widget's layouts: LinearLayout, FrameLayout, RelativeLayout and
// ScrollView are view groups that hold their children in order.
using Android.Content;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
	public class LinearLayout : ViewGroup
	{
		public new class LayoutParams : MarginLayoutParams
		{
			public LayoutParams(int width, int height) : base(width, height)
			{
			}

			public LayoutParams(int width, int height, float weight) : base(width, height)
			{
				Weight = weight;
			}

			public float Weight { get; set; }
		}

		public LinearLayout(Context context) : base(context)
		{
		}

		public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}
	}

	public class FrameLayout : ViewGroup
	{
		public FrameLayout(Context context) : base(context)
		{
		}

		public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}
	}

	public class RelativeLayout : ViewGroup
	{
		public RelativeLayout(Context context) : base(context)
		{
		}

		public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}
	}

	/// <summary>
	/// Keeps how far its content is scrolled.
	/// </summary>
	public class ScrollView : FrameLayout
	{
		public ScrollView(Context context) : base(context)
		{
		}

		public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public int ScrollX { get; private set; }
		public int ScrollY { get; private set; }

		public void ScrollTo(int x, int y)
		{
			ScrollX = x;
			ScrollY = y;
		}

		/// <summary>
		/// Scrolls to the top (Up) or the bottom (Down) of the content.
		/// </summary>
		public bool FullScroll(FocusSearchDirection direction)
		{
			View child = GetChildAt(0);
			int bottom = child == null ? 0 : System.Math.Max(0, child.Height - Height);
			ScrollTo(ScrollX, direction == FocusSearchDirection.Down ? bottom : 0);
			return true;
		}
	}
}
