// Stand-in for Android.Graphics Paint, Canvas and Bitmap. Nothing is drawn: a canvas takes the
// drawing calls of the app and keeps no pixels.
using System;

namespace Android.Graphics
{
	public class Paint : Java.Lang.Object
	{
		public sealed class Cap
		{
			public static readonly Cap Butt = new Cap();
			public static readonly Cap Round = new Cap();
			public static readonly Cap Square = new Cap();
		}

		public sealed class Style
		{
			public static readonly Style Fill = new Style();
			public static readonly Style Stroke = new Style();
			public static readonly Style FillAndStroke = new Style();
		}

		private Style _style = Style.Fill;

		public bool AntiAlias { get; set; }
		public Cap StrokeCap { get; set; } = Cap.Butt;
		public float StrokeWidth { get; set; }
		public Color Color { get; set; } = Color.Black;

		public void SetStyle(Style style) => _style = style;
		public Style GetStyle() => _style;
	}

	public class Bitmap : Java.Lang.Object
	{
		public sealed class Config
		{
			public static readonly Config Argb8888 = new Config();
			public static readonly Config Rgb565 = new Config();
		}

		public int Width { get; private set; }
		public int Height { get; private set; }

		public static Bitmap CreateBitmap(int width, int height, Config config)
		{
			if (width <= 0 || height <= 0)
				throw new ArgumentException("width and height must be > 0");
			return new Bitmap { Width = width, Height = height };
		}
	}

	public class Canvas : Java.Lang.Object
	{
		private Bitmap _bitmap;

		public Canvas()
		{
		}

		public Canvas(Bitmap bitmap)
		{
			_bitmap = bitmap;
		}

		public int Width => _bitmap?.Width ?? 0;
		public int Height => _bitmap?.Height ?? 0;

		public void SetBitmap(Bitmap bitmap) => _bitmap = bitmap;
		public void DrawPoint(float x, float y, Paint paint) { }
		public void DrawLine(float startX, float startY, float stopX, float stopY, Paint paint) { }
		public void DrawRect(float left, float top, float right, float bottom, Paint paint) { }
		public void DrawBitmap(Bitmap bitmap, float left, float top, Paint paint) { }
	}
}
