using Android.Graphics;

namespace Origin.GenLib
{
    // Class to hold a signature and to draw it based on a scale (size)
    public class SketchDrawing
    {
        /// <summary>
        /// Sketch data must be non-null before construction, since the constructor reads its Width
        /// and Height to set the initial scale.
        /// </summary>
        private Sketch _sketchData;
        private Paint _paint;

        private Color _backColour;

        private Color _sketchPointsColour;

        private float _scaleX;

        private float _scaleY;

        public SketchDrawing(Sketch newSketchData)
        {
            _sketchData = newSketchData;
            _backColour = Color.White;
            _sketchPointsColour = Color.Black;
            _paint = new Paint();
            _paint.AntiAlias = true;
            _paint.StrokeCap = Paint.Cap.Round;
            // The stroke width lives on the shared Paint, so it applies to points, lines, the
            // border and any stroke-style drawing.
            SketchLinesWidth = 1;
            // Starts at a scale of 1:1. A sketch with zero Width or Height gives an infinite or
            // NaN scale here.
            SetScaleFactor1();
        }

        public float SketchLinesWidth
        {
            get
            { return _paint.StrokeWidth; }
            set
            { _paint.StrokeWidth = value; }
        }

        /// <summary>
        /// Color used to draw sketch lines and sketch points
        /// </summary>
        public Color SketchPointsColour
        {
            get
            { return _sketchPointsColour; }
            set
            { _sketchPointsColour = value; }
        }

        /// <summary>
        /// Color used to draw view background 
        /// </summary>
        public Color BackColour
        {
            get
            { return _backColour; }
            set
            { _backColour = value; }
        }
        
        /// <summary>
        /// Replacing the sketch does not recompute the scale. Call SetScaleFactor1 or
        /// SetScaleFactorFromSize afterwards if the new sketch differs in size.
        /// </summary>
        public Sketch SketchData
        {
            get { return _sketchData; }
            set
            {
                _sketchData = value;
            }
        }

        /// <summary>
        /// Set scale factor to plot sketch same size as underlying image
        /// </summary>
        public void SetScaleFactor1()
        {
            SetScaleFactorFromSize(_sketchData.Width, _sketchData.Height);
        }

        /// <summary>
        /// Set scale factor based on size of control/view it is being plotted on
        /// </summary>
        public void SetScaleFactorFromSize(int newSizeWidth, int newSizeHeight)
        {
            // The float casts avoid integer division. For example, a 300 pixel wide sketch drawn
            // 150 pixels wide gives a scale of 0.5.
            _scaleX = (float)newSizeWidth / (float)_sketchData.Width;
            _scaleY = (float)newSizeHeight / (float)_sketchData.Height;
        }
        
        /// <summary>
        /// Convert sketch point to scaled point ie point on picturebox
        /// </summary>
        public Point PointToScaledPoint(Point pointToConvert)
        {
            // Truncation toward zero means scaled points can shift by up to one pixel, so
            // converting there and back may not return the same point.
            return new Point((int)(pointToConvert.X * _scaleX), (int)(pointToConvert.Y * _scaleY));
        }

        /// <summary>
        /// Convert scaled point (ie point on picturebox) into sketch point
        /// </summary>
        public Point ScaledPointToPoint(Point pointToConvert)
        {
            // Divides by the scale, so a zero target size passed to SetScaleFactorFromSize makes
            // this divide by zero.
            return new Point((int)(pointToConvert.X/_scaleX), (int)(pointToConvert.Y/_scaleY));
        }

        /// <summary>
        /// Plot sketch point on canvas
        /// </summary>
        /// <param name="canvas">Canvas vector graphics are rendered upon</param>
        public void PlotSketchPoint(Canvas canvas, SketchPoint sketchPoint)
        {
            Point ScaledPoint = PointToScaledPoint(sketchPoint.point);
            PlotPoint(canvas, ScaledPoint);
        }

        /// <summary>
        /// Plot point on canvas parameter graphic
        /// </summary>
        /// <param name="canvas">canvas being painted on</param>
        /// <param name="point">position of sketch point to plot</param>
        private void PlotPoint(Canvas canvas, Point point)
        {
            // The colour is set on every call because the shared Paint may have been left with the
            // background colour by DrawBackground.
            _paint.Color = _sketchPointsColour;
            canvas.DrawPoint(point.X, point.Y, _paint);
        }

        private void PlotLine(Canvas canvas, Point point1, Point point2)
        {
            _paint.Color = _sketchPointsColour;
            canvas.DrawLine(point1.X, point1.Y, point2.X, point2.Y, _paint);
        }

        public void PlotSketchLine(Canvas canvas, SketchPoint sketchPoint1, SketchPoint sketchPoint2)
        {
            Point ScaledPoint1 = PointToScaledPoint(sketchPoint1.point);
            Point ScaledPoint2 = PointToScaledPoint(sketchPoint2.point);

            PlotLine(canvas, ScaledPoint1, ScaledPoint2);
        }

        public void DrawBorder(Canvas canvas, int width, int height)
        {
            // Draws an outline in the sketch points colour, whatever style the Paint last had.
            _paint.SetStyle(Paint.Style.Stroke);
            _paint.Color = _sketchPointsColour;
            canvas.DrawRect(0, 0, width, height, _paint);
        }

        /// <summary>
        /// Draw background in the background colour ie for canvas before plotting transparent sketch
        /// </summary>
        /// <param name="canvas">canvas used to hold drawings</param>
        /// <param name="width">display width of picturebox to paint background on</param>
        /// <param name="height">display height of picturebox to paint background on</param>
        public void DrawBackground(Canvas canvas, int width, int height)
        {
            // This sets Fill on the shared Paint and does not restore it, so later points and
            // lines are drawn with this style.
            _paint.SetStyle(Paint.Style.Fill);
            _paint.Color = _backColour;
            canvas.DrawRect(0, 0, width, height, _paint);
        }

        public void DrawBackground(Canvas canvas, Color backColour, int width, int height)
        {
            _paint.SetStyle(Paint.Style.Fill);
            _paint.Color = backColour;
            canvas.DrawRect(0, 0, width, height, _paint);
        }

        /// <summary>
        /// Plot sketch stored in sketch data onto canvas
        /// </summary>
        /// <param name="canvas">canvas to plot points on to signature</param>
        public void DrawSketchPoints(Canvas canvas)
        {
            int i;
            Point lastPoint = new Point();
            Point thisPoint = new Point();

            // A sketch with no points draws nothing.
            for (i = 0; (i < _sketchData.SketchPoints.Length); i++)
            {
                SketchPoint thisSketchPoint = _sketchData.SketchPoints[i];

                if (i == 0)
                {
                    thisPoint = PointToScaledPoint(thisSketchPoint.point);
                }
                else
                {
                    // The previous scaled point is kept so that a connected point joins to it
                    // without being scaled again.
                    lastPoint = thisPoint;
                    thisPoint = PointToScaledPoint(thisSketchPoint.point);
                    // A connected point draws only the joining line; its dot is skipped by the
                    // continue. The first point's connection flag is never read.
                    if (thisSketchPoint.connectedToLast)
                    {
                        PlotLine(canvas, lastPoint, thisPoint);
                        continue;
                    }
                }

                // Either it's the first point or pen down & up
                PlotPoint(canvas, thisPoint);
            }
        }
    }
}
