// Stand-in for Android.Views.MotionEvent: one touch event of a gesture, with its pointers and
// the batched history of earlier positions.
using System.Collections.Generic;

namespace Android.Views
{
	public enum MotionEventActions
	{
		Down = 0,
		Up = 1,
		Move = 2,
		Cancel = 3,
		Outside = 4,
		PointerDown = 5,
		PointerUp = 6,
		Mask = 255
	}

	public enum MetaKeyStates
	{
		None = 0
	}

	public class MotionEvent : Java.Lang.Object
	{
		private readonly List<(long time, float x, float y)> _history = new List<(long, float, float)>();
		private float _x, _y;

		private MotionEvent()
		{
		}

		public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, MetaKeyStates metaState)
		{
			return new MotionEvent { DownTime = downTime, EventTime = eventTime, Action = action, _x = x, _y = y };
		}

		/// <summary>Moves the current position into the history and makes the given one current.</summary>
		public void AddBatch(long eventTime, float x, float y, float pressure, float size, MetaKeyStates metaState)
		{
			_history.Add((EventTime, _x, _y));
			EventTime = eventTime;
			_x = x;
			_y = y;
		}

		public MotionEventActions Action { get; private set; }
		public MotionEventActions ActionMasked => Action & MotionEventActions.Mask;
		public long DownTime { get; private set; }
		public long EventTime { get; private set; }
		public int PointerCount => 1;
		public int HistorySize => _history.Count;

		public float GetX() => _x;
		public float GetY() => _y;
		public float GetX(int pointerIndex) => _x;
		public float GetY(int pointerIndex) => _y;
		public float GetHistoricalX(int pointerIndex, int pos) => _history[pos].x;
		public float GetHistoricalY(int pointerIndex, int pos) => _history[pos].y;
	}
}
