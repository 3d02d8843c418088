// Stand-in for Android.Graphics Paint, Canvas, Rect, Matrix, Bitmap and BitmapFactory. Nothing is drawn:
// a canvas takes the drawing calls of the app and keeps no pixels, and a bitmap keeps only its
// size.
using System;
using System.IO;

namespace Android.Graphics
{
	[Flags]
	public enum PaintFlags
	{
		AntiAlias = 1
	}

	public enum Format
	{
		Translucent = -3,
		Transparent = -2,
		Opaque = -1,
		Unknown = 0,
		Rgba8888 = 1,
		Rgbx8888 = 2,
		Rgb888 = 3,
		Rgb565 = 4
	}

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

		public Paint()
		{
		}

		public Paint(PaintFlags flags)
		{
			AntiAlias = flags.HasFlag(PaintFlags.AntiAlias);
		}

		public bool AntiAlias { get; set; }
		public Cap StrokeCap { get; set; } = Cap.Butt;
		public float StrokeWidth { get; set; }
		public Color Color { get; set; } = Color.Black;

		public void SetStyle(Style style) => _style = style;
		public Style GetStyle() => _style;
	}

	public class Rect : Java.Lang.Object
	{
		public Rect()
		{
		}

		public Rect(int left, int top, int right, int bottom)
		{
			Left = left;
			Top = top;
			Right = right;
			Bottom = bottom;
		}

		public int Left { get; set; }
		public int Top { get; set; }
		public int Right { get; set; }
		public int Bottom { get; set; }

		public int Width() => Right - Left;
		public int Height() => Bottom - Top;
		public int CenterX() => (Left + Right) >> 1;
		public int CenterY() => (Top + Bottom) >> 1;
		public float ExactCenterX() => (Left + Right) * 0.5f;
		public float ExactCenterY() => (Top + Bottom) * 0.5f;

		public override string ToString() => "Rect(" + Left + ", " + Top + " - " + Right + ", " + Bottom + ")";
	}

	public class Bitmap : Java.Lang.Object
	{
		public sealed class Config
		{
			public static readonly Config Argb8888 = new Config();
			public static readonly Config Rgb565 = new Config();
		}

		public sealed class CompressFormat
		{
			public static readonly CompressFormat Jpeg = new CompressFormat();
			public static readonly CompressFormat Png = new CompressFormat();
		}

		public int Width { get; private set; }
		public int Height { get; private set; }
		public bool IsRecycled { get; private set; }

		public static Bitmap CreateBitmap(int width, int height, Config config)
		{
			if (width <= 0 || height <= 0)
				throw new ArgumentException("width and height must be > 0");
			return new Bitmap { Width = width, Height = height };
		}

		/// <summary>
		/// The part of the source drawn through the matrix: the bitmap has the size of the
		/// transformed part's bounds.
		/// </summary>
		public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height, Matrix m, bool filter)
		{
			if (x < 0 || y < 0 || width <= 0 || height <= 0 || x + width > source.Width || y + height > source.Height)
				throw new ArgumentException("x, y, width and height must lie within the source bitmap");
			float[] xs = new float[4], ys = new float[4];
			for (int corner = 0; corner < 4; corner++)
				m.Map(corner % 2 == 0 ? 0 : width, corner < 2 ? 0 : height, out xs[corner], out ys[corner]);
			int newWidth = (int)Math.Round(Max(xs) - Min(xs));
			int newHeight = (int)Math.Round(Max(ys) - Min(ys));
			return CreateBitmap(newWidth, newHeight, Config.Argb8888);
		}

		private static float Max(float[] values) => Math.Max(Math.Max(values[0], values[1]), Math.Max(values[2], values[3]));
		private static float Min(float[] values) => Math.Min(Math.Min(values[0], values[1]), Math.Min(values[2], values[3]));

		public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter) => CreateBitmap(dstWidth, dstHeight, Config.Argb8888);

		public void Recycle() => IsRecycled = true;

		/// <summary>
		/// Encoding is not stood in for yet.
		/// </summary>
		public bool Compress(CompressFormat format, int quality, Stream stream)
		{
			throw new NotImplementedException("Bitmap.Compress: image encoding is not stood in for yet");
		}
	}

	/// <summary>
	/// Decoding is not stood in for yet.
	/// </summary>
	public static class BitmapFactory
	{
		public class Options : Java.Lang.Object
		{
			public bool InJustDecodeBounds { get; set; }
			public int InSampleSize { get; set; }
			public bool InPurgeable { get; set; }
			public int OutWidth { get; set; }
			public int OutHeight { get; set; }
		}

		public static Bitmap DecodeByteArray(byte[] data, int offset, int length, Options opts)
		{
			throw new NotImplementedException("BitmapFactory.DecodeByteArray: image decoding is not stood in for yet");
		}

		public static Bitmap DecodeFile(string pathName, Options opts)
		{
			throw new NotImplementedException("BitmapFactory.DecodeFile: image decoding is not stood in for yet");
		}
	}

	/// <summary>
	/// A 2D affine transform.
	/// </summary>
	public class Matrix : Java.Lang.Object
	{
		// x' = a x + b y + c, y' = d x + e y + f
		private float _a = 1, _b, _c, _d, _e = 1, _f;

		public bool PostScale(float sx, float sy)
		{
			_a *= sx; _b *= sx; _c *= sx;
			_d *= sy; _e *= sy; _f *= sy;
			return true;
		}

		/// <summary>
		/// Rotates clockwise (on the screen, where y points down) by the degrees, about the
		/// origin.
		/// </summary>
		public bool PostRotate(float degrees)
		{
			double radians = degrees * Math.PI / 180;
			float cos = (float)Math.Cos(radians), sin = (float)Math.Sin(radians);
			float a = cos * _a - sin * _d, b = cos * _b - sin * _e, c = cos * _c - sin * _f;
			float d = sin * _a + cos * _d, e = sin * _b + cos * _e, f = sin * _c + cos * _f;
			_a = a; _b = b; _c = c; _d = d; _e = e; _f = f;
			return true;
		}

		internal void Map(float x, float y, out float mappedX, out float mappedY)
		{
			mappedX = _a * x + _b * y + _c;
			mappedY = _d * x + _e * y + _f;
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

namespace Android.Graphics.Drawables
{
	/// <summary>
	/// A drawable resource, blank: it keeps only its id and name.
	/// </summary>
	public class Drawable : Java.Lang.Object
	{
		internal Drawable(int resourceId, string name)
		{
			ResourceId = resourceId;
			Name = name;
		}

		internal int ResourceId { get; }
		internal string Name { get; }
	}
}
