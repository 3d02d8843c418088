// Stand-in for Android.Views.MotionEvent: one touch event of a gesture, with its one pointer and
// no batched history of earlier positions.
using System;

namespace Android.Views
{
	public enum MotionEventActions
	{
		Down = 0,
		Up = 1,
		Move = 2,
		Cancel = 3,
		Mask = 255
	}

	public enum MetaKeyStates
	{
		None = 0
	}

	public class MotionEvent : Java.Lang.Object
	{
		private float _x, _y;

		private MotionEvent()
		{
		}

		/// <summary>
		/// Ignores downTime and metaState, which Android keeps.
		/// </summary>
		public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, MetaKeyStates metaState)
		{
			return new MotionEvent { EventTime = eventTime, Action = action, _x = x, _y = y };
		}

		public MotionEventActions Action { get; private set; }
		public MotionEventActions ActionMasked => Action & MotionEventActions.Mask;
		public long EventTime { get; private set; }
		public int PointerCount => 1;
		public int HistorySize => 0;

		/// <summary>
		/// Ignores pointerIndex; Android throws when it is out of range.
		/// </summary>
		public float GetX(int pointerIndex) => _x;
		public float GetY(int pointerIndex) => _y;
		public float GetHistoricalX(int pointerIndex, int pos) => throw new ArgumentOutOfRangeException(nameof(pos));
		public float GetHistoricalY(int pointerIndex, int pos) => throw new ArgumentOutOfRangeException(nameof(pos));
	}
}
