/*
 * A touch sketch view that keeps an off-screen bitmap holding the whole sketch and copies it to
 * the screen in OnDraw. A touch-down adds a separate dot for every pointer, and a move adds points
 * that are joined by lines. Each new point is stored in the Sketch data first, then drawn onto the
 * bitmap's canvas, then Invalidate is called. OnSizeChanged rebuilds the bitmap, sets the scale
 * factor and repaints everything, and the property setters repaint through RedrawAndInvalidate
 * unless redrawing is suppressed or the view has no size yet. A full repaint can also run on a
 * thread-pool thread behind a progress dialog, and _busy makes OnDraw skip frames until the UI
 * thread clears it.
 */
using System;
using Android.Runtime;
using Android.Util;
using Android.Content;
using Android.Views;
using Android.Graphics;
using Android.OS;
using Android.App;
using System.Threading;
using Origin.GenLib;
using System.Timers;
using Point = Origin.GenLib.Point;

namespace Origin.Controls.AndroidWidgets
{
	//----------------------------------------------------------------
	//
	// Class SketchView
	//
	//----------------------------------------------------------------
	/// <summary>
	/// A special purpose Widget:
	/// A View that displays a boxed area containing anti-aliased lines and dots connecting points that have been tapped on it.
	/// </summary>
	//----------------------------------------------------------------
	public class SketchView : View
	{
		/// <summary>
		/// Wraps the Sketch data and does the actual painting, and maps view pixels to sketch
		/// coordinates through its scale factor.
		/// </summary>
		private SketchDrawing _sketchDrawing;
		/// <summary>
		/// Off-screen image the whole sketch is drawn into. It is null until the first non-zero
		/// OnSizeChanged, and it is disposed and recreated on each resize.
		/// </summary>
		private Bitmap _bitmap;
		private Canvas _canvas;
		private ProgressDialog _pdialog;

		private int _maxWidth;
		private int _maxHeight;
		/// <summary>
		/// Set by SuppressRedraw and cleared by ResumeRedraw. While it is set, RedrawAndInvalidate
		/// does nothing, but single dots and lines are still drawn as points are added.
		/// </summary>
		private bool _redrawingSuppressed;
		/// <summary>
		/// True while a background repaint owns the bitmap, so that OnDraw does not show a
		/// half-drawn image.
		/// </summary>
		private bool _busy;
		private bool _scrollView;

		/// <summary>
		/// EventTime of the last handled move. It starts at 0, so the gap for the first move is
		/// large and that move is not throttled.
		/// </summary>
		private long _prevMouseMoveEventTime;
		private const float MaxPointsRateMS = 0.05f;  // 50 * 1000/s;  i.e. if we're getting more than 50 points per second, then start losing them


		//********************
		// construction
		//********************
		#region Construction

		//--------------------------------------------------
		public SketchView(Context c) : base(c)
		{
			Initialise(new Sketch());
		}
		//--------------------------------------------------
		public SketchView(Context c, int newWidth, int newHeight) : base(c)
		{
			Initialise(new Sketch(newWidth, newHeight));
		}
		//--------------------------------------------------
		public SketchView(Context c, int newMaxPoints, int newWidth, int newHeight) : base(c)
		{
			Initialise(new Sketch(newMaxPoints, newWidth, newHeight));
		}
		//--------------------------------------------------
		public SketchView(Context c, Sketch newSketchData) : base(c)
		{
			Initialise(newSketchData);
		}
		//--------------------------------------------------
		public SketchView(Context c, IAttributeSet attrs) : base(c, attrs)
		{
			Initialise(new Sketch());
		}
		//--------------------------------------------------
		public SketchView(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
		{
			Initialise(new Sketch());
		}
		#endregion

		//--------------------------------------------------
		private void Initialise(Sketch newSketchData)
		{
			Focusable = true;  // for handling keydown events

			// Every constructor ends up here, so _sketchDrawing is never null after construction.
			_sketchDrawing = new SketchDrawing(newSketchData);
			_sketchDrawing.SketchLinesWidth = GetDefaultSketchLinesWidth();

			// Non-cancellable dialog that is shown only during a background repaint in
			// DrawWidgetAppearance.
			_pdialog = new ProgressDialog(Context);
			_pdialog.SetCancelable(false);
		}

		//--------------------------------------------------
		// "a typical value is 2dp for the stroke width."
		//--------------------------------------------------
		private float GetDefaultSketchLinesWidth()
		{
			return convertDpToPixel(2);
        }

		private float convertDpToPixel(float dp)
		{
			// 160 dpi is the Android baseline density. For example, 2 dp on a 320 dpi screen gives
			// 2 * 2 = 4 px.
			return (dp * ( (int)Context.Resources.DisplayMetrics.DensityDpi / 160f ));
		}

		//--------------------------------------------------
		public void SetSketchBoxSize(int width, int height, float scaleFactor)
		{
			// The box size is given in dp, scaled, then turned into pixels. Each property setter
			// forces a new layout, which feeds OnMeasure.
			MaxWidth = (int)convertDpToPixel(width * scaleFactor);
			MaxHeight = (int)convertDpToPixel(height * scaleFactor);
		}

		//--------------------------------------------------
		private bool ResizeCanvas(int newWidth, int newHeight)
		{
			// Returns false and keeps the old bitmap when a side is zero, because a bitmap cannot
			// be created with a zero dimension.
			if ( (newWidth == 0) || (newHeight == 0) )
			{
				return false;
			}

			if (_sketchDrawing != null)
			{
				// The scale factor must be updated before the repaint below so that stored points
				// map onto the new pixel size.
				_sketchDrawing.SetScaleFactorFromSize(newWidth, newHeight);
			}

			if (_canvas == null)
			{
				_canvas = new Canvas();
			}

			// The canvas object is reused, and only its bitmap is swapped. The old bitmap is
			// disposed to free its native pixel memory.
			if (_bitmap != null)
			{
				_bitmap.Dispose();
			}
			_bitmap = Bitmap.CreateBitmap(newWidth, newHeight, Bitmap.Config.Argb8888);

			_canvas.SetBitmap(_bitmap);

			DrawWidgetAppearance(_canvas);

			return true;
		}

		//********************
		// behaviour
		//********************
		#region Behaviour

		//--------------------------------------------------
		// used to allow lots of points to be dumped in the Data object without drawing 
		// lines between each.  for instance, can be used when items are being loaded 
		// from a database.
		//--------------------------------------------------
		public void SuppressRedraw()
		{
			_redrawingSuppressed = true;
		}

		//--------------------------------------------------
		public void ResumeRedraw()
		{
			_redrawingSuppressed = false;
			RedrawAndInvalidate();
		}

		//--------------------------------------------------
		// if it is being used as a childview of a scrollview:
		//     Scrollview steals StartEvents from its childviews so we need 
		//     to force it not to by using RequestDisallowInterceptTouchEvent().
		//     refer the guys at Mono: http://bugzilla.xamarin.com/show_bug.cgi?id=3325 
		//--------------------------------------------------
		public void InScrollView()
		{
			_scrollView = true;
		}

		//--------------------------------------------------
		public void Clear()
		{
			// Points are removed from the data. If no canvas exists yet, the next ResizeCanvas
			// paints the empty sketch.
			_sketchDrawing.SketchData.ClearSketchPoints();
            if (_canvas != null)
            {
				DrawBackground(_canvas);
				Invalidate();
			}
		}

		//--------------------------------------------------
		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{ 
			int measuredWidth = 0;
			int measuredHeight = 0;

			// With no size limits set, the normal View measuring applies.
			if ( (_maxWidth == 0) && (_maxHeight == 0) )
			{
				base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
				return;
			}

			if (_scrollView) 
			{
				// Inside a scroll view the available height is replaced by the available width, so
				// the box is fitted into a square of that width.
				heightMeasureSpec = widthMeasureSpec;
			}

			int width = MeasureSpec.GetSize(widthMeasureSpec); 
			int height = MeasureSpec.GetSize(heightMeasureSpec); 

			// Only a height limit is set. If it is smaller than the space, the width shrinks by
			// the same factor. For example, a 200 limit with 400 available gives a factor of 2, so
			// a width of 600 becomes 300.
			if ( (_maxWidth == 0) && (_maxHeight > 0) )
			{
				if (_maxHeight < height)
				{
					measuredHeight = _maxHeight;
					float scaleFactor = (float)height / (float)_maxHeight;
					measuredWidth = (int)(width / scaleFactor);
				}
				else
				{
					measuredWidth = width;
					measuredHeight = height;
				}
			}
			else if ( (_maxHeight == 0) && (_maxWidth > 0) )
			{
				if (_maxWidth < width)
				{
					measuredWidth = _maxWidth;
					float scaleFactor = (float)width / (float)_maxWidth;
					measuredHeight = (int)(height / scaleFactor);
				}
				else
				{
					measuredWidth = width;
					measuredHeight = height;
				}
			}
			else
			{
				// Both limits are set, so the aspect ratio is kept. For example, a 300x200 limit
				// gives ratio 1.5. With 600x300 available, 300*1.5 = 450 <= 600, so the height is
				// capped to 200 and the width becomes 300.
				float ratio = (float)_maxWidth / (float)_maxHeight;

				if ( (height * ratio) <= width )
				{
					if (height > _maxHeight)
					{
						measuredHeight = _maxHeight;
					}
					else
					{
						measuredHeight = height;
					}
					measuredWidth = (int)(measuredHeight * ratio);
				}
				else
				{
					if (width > _maxWidth)
					{
						measuredWidth = _maxWidth;
					}
					else
					{
						measuredWidth = width;
					}
					measuredHeight = (int)(measuredWidth / ratio);
				}
			}    

			// The measured sizes are wrapped back into specs with the original modes, and the base
			// class makes the final decision.
			MeasureSpecMode specMode = MeasureSpec.GetMode(widthMeasureSpec);
			widthMeasureSpec = MeasureSpec.MakeMeasureSpec(measuredWidth, specMode);
			specMode = MeasureSpec.GetMode(heightMeasureSpec);
			heightMeasureSpec = MeasureSpec.MakeMeasureSpec(measuredHeight, specMode);

			base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
		}

		//--------------------------------------------------
		protected override void OnSizeChanged(int newWidth, int newHeight, int oldWidth, int oldHeight)
		{ 
			ResizeCanvas(newWidth, newHeight);
		} 

		//--------------------------------------------------
		protected override void OnDraw(Canvas canvas)
		{
			if (_busy)
			{
				return;
			}

			// in the case where the view is a member of a recycling list, OnDraw can be called immediately before  
			// OnSizeChanged() is called, while _bitmap is still null.  
			if (_bitmap != null)
			{
				// The complete image lives in _bitmap, so drawing is just a copy of it.
				canvas.DrawBitmap(_bitmap, 0, 0, null);
			}
		}

		//--------------------------------------------------
		public override bool OnTouchEvent(MotionEvent e)
		{
			// A disabled view returns false, so the touch is not consumed and no points are added.
			if (!Enabled)
			{
				return false;
			}

			switch (e.ActionMasked)
			{
				case MotionEventActions.Down:
				{
					// Stops a parent, such as a ScrollView, from taking over the gesture while the
					// user is drawing.
					Parent.RequestDisallowInterceptTouchEvent(true);  
					return MouseDown(e);
				}

				case MotionEventActions.Up:
				{
					return MouseUp(e);
				}
				
				case MotionEventActions.Move:
				{
					Parent.RequestDisallowInterceptTouchEvent(true);  
					return MouseMove(e);
				}

				default:
				{
					// Other actions are consumed so that the gesture stays with this view.
					return true;
				}
			}
		}

		//--------------------------------------------------
		private bool MouseDown(MotionEvent e) 
		{
			int historySize = e.HistorySize;
			int pointerCount = e.PointerCount;
			// Batched historical samples are added first, then the current ones, for every
			// pointer. Each one is stored as a separate dot with no line joining it.
			for (int historyIndex = 0; historyIndex < historySize; historyIndex++) 
			{
				for (int pointerIndex = 0; pointerIndex < pointerCount; pointerIndex++)
				{
					AddAndDrawSketchPoint((int)e.GetHistoricalX(pointerIndex, historyIndex), (int)e.GetHistoricalY(pointerIndex, historyIndex));
				}
			}

			for (int pointerIndex = 0; pointerIndex < pointerCount; pointerIndex++)
			{
				AddAndDrawSketchPoint((int)e.GetX(pointerIndex), (int)e.GetY(pointerIndex));				
			}

			return true;
		}

		//--------------------------------------------------
		private bool MouseUp(MotionEvent e) 
		{
			return true;
		}

		//--------------------------------------------------
		private bool MouseMove(MotionEvent e)
		{
			// throttle the number of MouseMove events passed on based upon the rate at which they are occurring
			int noOfPoints = e.HistorySize + 1;
			long eventTimeDiff = e.EventTime - _prevMouseMoveEventTime;
			if ((float)noOfPoints / (float)eventTimeDiff > MaxPointsRateMS)
			{
				// oops, where getting too many.  dump the history events until the rate is ok
				noOfPoints = (int)(MaxPointsRateMS * eventTimeDiff);
			}

			// Only pointer 0 is followed during a move, and the kept history is always the oldest
			// part.
			for (int historyIndex = 0; historyIndex < (noOfPoints - 1); historyIndex++) 
			{
				AddAndDrawSketchPointAndLine((int)e.GetHistoricalX(0, historyIndex), (int)e.GetHistoricalY(0, historyIndex));
			}
			AddAndDrawSketchPointAndLine((int)e.GetX(0), (int)e.GetY(0));

			_prevMouseMoveEventTime = e.EventTime;
			return true;
		}

		//--------------------------------------------------
		private bool AddAndDrawSketchPoint(int x, int y)
		{
     		Point point = new Point((float)x, (float)y);
			// Touch pixels are converted into the sketch's own coordinate space, so the stored
			// data does not depend on the view's size.
			Point scaledPoint = _sketchDrawing.ScaledPointToPoint(point);

			SketchPoint sketchPoint = new SketchPoint(scaledPoint, false);
			// AddPoint decides whether the point is stored. A rejected point is neither drawn nor
			// counted, and the result is returned to the caller.
			if (_sketchDrawing.SketchData.AddPoint(sketchPoint))
			{
				PlotSketchPoint(sketchPoint);
				return true;
			}

			return false;
		}

		//--------------------------------------------------
		private bool AddAndDrawSketchPointAndLine(int x, int y)
		{
			// The count is read before AddPoint, so after the add, index noOfPoints-1 is the point
			// that came before the new one, and the line starts there.
			int noOfPoints = _sketchDrawing.SketchData.NoOfPoints;

			// Touches outside the view's area, edges included, are dropped without being stored.
			if ( (x < 0) || (x > Width) || (y < 0) || (y > Height))
			{
				return false;
			}

			Point point = new Point((float)x, (float)y);
			Point scaledPoint = _sketchDrawing.ScaledPointToPoint(point);

			// The true flag marks this point as joined to the one before it, while touch-down
			// points are created with false.
			SketchPoint sketchPoint = new SketchPoint(scaledPoint, true);
			if (_sketchDrawing.SketchData.AddPoint(sketchPoint))
			{
				SketchPoint startSketchPoint = _sketchDrawing.SketchData.SketchPoints[noOfPoints-1];
				PlotSketchLine(startSketchPoint, sketchPoint);
				return true;
			}

			return false;
		}

		//--------------------------------------------------
		private void PlotSketchPoint(SketchPoint sketchPoint)
		{
			// Incremental drawing onto the bitmap's canvas. It relies on ResizeCanvas having run
			// so that _canvas exists. Invalidate then schedules OnDraw to copy the bitmap.
			_sketchDrawing.PlotSketchPoint(_canvas, sketchPoint);
			Invalidate();
		}

		//--------------------------------------------------
		private void PlotSketchLine(SketchPoint sketchPoint1, SketchPoint sketchPoint2)
		{
			_sketchDrawing.PlotSketchLine(_canvas, sketchPoint1, sketchPoint2);
			Invalidate();
		}

		#endregion

		//********************
		// drawing
		//********************
		#region Drawing

		//--------------------------------------------------
		private void DrawBackground(Canvas canvas)
		{
			// A disabled view is painted with a fixed silver background instead of BackColour,
			// which is why the Enabled setter repaints.
			if (Enabled)
			{
				_sketchDrawing.DrawBackground(canvas, Width, Height);
			}
			else
			{
				_sketchDrawing.DrawBackground(canvas, new Color(192, 192, 192), Width, Height);  // silver
			}		
		}
		//--------------------------------------------------
		private void DrawSketchPoints(Canvas canvas)
		{
			_sketchDrawing.DrawSketchPoints(canvas);
		}

		//--------------------------------------------------
		private void RedrawAndInvalidate()
		{
			// Before the first layout the size is zero. In that case ResizeCanvas repaints once
			// the real size arrives.
			if (_redrawingSuppressed)
			{
				return;
			}

			if ( (Width == 0) || (Height == 0) )
			{
				return;
			}

			DrawWidgetAppearance(_canvas);
			Invalidate();
		}

		//--------------------------------------------------
		private void DrawWidgetAppearance(Canvas canvas)
		{
			// When the point count is zero or more, the repaint happens at once on the calling
			// thread. Otherwise it is handed to the thread pool with the view marked busy.
			if (_sketchDrawing.SketchData.NoOfPoints >= 0)
			{
				DrawContents(canvas);
				return;
			}
			
			_busy = true;
			_pdialog.Show();
			ThreadPool.QueueUserWorkItem(o => DrawWidgetAppearanceEntryPoint(canvas));
		}

		//--------------------------------------------------
		// Thread entry point
		private void DrawWidgetAppearanceEntryPoint(Canvas canvas)
		{
      		// Runs on a thread-pool thread. Post sends the clean-up back to the view's UI thread,
      		// where the dialog and Invalidate must be used.
      		DrawContents(canvas);

			// queue the following code on the thread that owns us
			Post(() => DrawWidgetAppearanceFinished());
		}

		//--------------------------------------------------
		private void DrawWidgetAppearanceFinished()
		{
			// Clears _busy before Invalidate, so the OnDraw that follows shows the finished
			// bitmap.
			_busy = false;
			Invalidate();
			_pdialog.Dismiss();
		}

		//--------------------------------------------------
		private void DrawContents(Canvas canvas)
		{
			// The lock keeps the background-then-points sequence from interleaving if two full
			// repaints overlap.
			lock (this)
			{
				DrawBackground(canvas);
      			DrawSketchPoints(canvas);
			}
		}

		#endregion
 
		//********************
		// properties
		//********************
		#region Properties

		//--------------------------------------------------
		public int MaxWidth
		{
			get { return _maxWidth; }
			set
			{
				_maxWidth = value;
				// Assigning LayoutParameters again requests a new layout, so OnMeasure runs with
				// the new limit.
				LayoutParameters = LayoutParameters;  // force re-sizing
			}
		}

		//--------------------------------------------------
		public int MaxHeight
		{
			get { return _maxHeight; }
			set
			{
				_maxHeight = value;
				LayoutParameters = LayoutParameters;  // force re-sizing
			}
		}

		//--------------------------------------------------
		public float SketchLinesWidth
		{
			get { return _sketchDrawing.SketchLinesWidth; }

			set
			{
				_sketchDrawing.SketchLinesWidth = value;
				RedrawAndInvalidate();
			}
		}

		//--------------------------------------------------
		public Color SketchPointsColour
		{
			get { return _sketchDrawing.SketchPointsColour; }

			set
			{
				_sketchDrawing.SketchPointsColour = value;
				RedrawAndInvalidate();
			}
		}

		//--------------------------------------------------
		public Color BackgroundColor
		{
			get { return _sketchDrawing.BackColour; }

			set
			{
				_sketchDrawing.BackColour = value;
				RedrawAndInvalidate();
			}
		}

		//--------------------------------------------------
		public Sketch SketchData
		{
			get { return _sketchDrawing.SketchData; }

			set 
			{
				_sketchDrawing.SketchData = value;
				// New data is rescaled to the current view size before it is repainted, so its
				// points land in the right place.
				_sketchDrawing.SetScaleFactorFromSize(Width, Height);
				RedrawAndInvalidate();
			}
		}


		//--------------------------------------------------
		public override bool Enabled
		{
			get { return base.Enabled; }
			set
			{
				// Repaints because the background colour depends on the enabled state.
				base.Enabled = value;
				RedrawAndInvalidate();
			}
		}
		#endregion
	}
}
