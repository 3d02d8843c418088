// Stand-in for Android.Graphics Paint, Canvas, Rect, Matrix, Bitmap and BitmapFactory. Bitmaps
// hold real pixels (SkiaSharp), decoded from and compressed to image files and transformed; a
// canvas takes the drawing calls of the app and draws nothing.
using System;
using System.IO;
using SkiaSharp;

namespace Android.Graphics
{
	[Flags]
	public enum PaintFlags
	{
		AntiAlias = 1
	}

	public enum Format
	{
		Rgb565 = 4
	}

	public class Paint : Java.Lang.Object
	{
		public sealed class Cap
		{
			public static readonly Cap Butt = new Cap();
			public static readonly Cap Round = new Cap();
		}

		public sealed class Style
		{
			public static readonly Style Fill = new Style();
			public static readonly Style Stroke = new Style();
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
		public float ExactCenterX() => (Left + Right) * 0.5f;
		public float ExactCenterY() => (Top + Bottom) * 0.5f;

		public override string ToString() => "Rect(" + Left + ", " + Top + " - " + Right + ", " + Bottom + ")";
	}

	/// <summary>
	/// An image with its pixels (held by SkiaSharp). Disposing drops only the wrapper, as on
	/// Android: a view that shows the bitmap keeps it; Recycle frees the pixels.
	/// </summary>
	public class Bitmap : Java.Lang.Object
	{
		public sealed class Config
		{
			public static readonly Config Argb8888 = new Config();
		}

		public sealed class CompressFormat
		{
			public static readonly CompressFormat Jpeg = new CompressFormat(SKEncodedImageFormat.Jpeg);

			private CompressFormat(SKEncodedImageFormat format)
			{
				Format = format;
			}

			internal SKEncodedImageFormat Format { get; }
		}

		internal Bitmap(SKBitmap pixels)
		{
			Pixels = pixels;
			Width = pixels.Width;
			Height = pixels.Height;
		}

		internal SKBitmap Pixels { get; private set; }

		public int Width { get; }
		public int Height { get; }
		public bool IsRecycled => Pixels == null;

		/// <summary>
		/// A new transparent bitmap.
		/// </summary>
		public static Bitmap CreateBitmap(int width, int height, Config config)
		{
			if (width <= 0 || height <= 0)
				throw new ArgumentException("width and height must be > 0");
			SKBitmap pixels = new SKBitmap(width, height);
			pixels.Erase(SKColors.Transparent);
			return new Bitmap(pixels);
		}

		/// <summary>
		/// The part of the source drawn through the matrix: the bitmap has the size of the
		/// transformed part's bounds, which are moved to its top left corner.
		/// </summary>
		public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height, Matrix m, bool filter)
		{
			if (x < 0 || y < 0 || width <= 0 || height <= 0 || x + width > source.Width || y + height > source.Height)
				throw new ArgumentException("x, y, width and height must lie within the source bitmap");
			SKMatrix matrix = m.ToSkia();
			SKRect bounds = matrix.MapRect(new SKRect(0, 0, width, height));
			Bitmap bitmap = CreateBitmap((int)Math.Round(bounds.Width), (int)Math.Round(bounds.Height), Config.Argb8888);
			using (SKCanvas canvas = new SKCanvas(bitmap.Pixels))
			{
				canvas.Translate(-bounds.Left, -bounds.Top);
				canvas.Concat(in matrix);
				canvas.DrawBitmap(source.Pixels, SKRect.Create(x, y, width, height), SKRect.Create(0, 0, width, height), Sampling(filter), null);
			}
			return bitmap;
		}

		public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter)
		{
			if (dstWidth <= 0 || dstHeight <= 0)
				throw new ArgumentException("width and height must be > 0");
			return new Bitmap(src.Pixels.Resize(new SKSizeI(dstWidth, dstHeight), Sampling(filter)));
		}

		internal static SKSamplingOptions Sampling(bool filter) => new SKSamplingOptions(filter ? SKFilterMode.Linear : SKFilterMode.Nearest);

		public void Recycle()
		{
			Pixels?.Dispose();
			Pixels = null;
		}

		/// <summary>
		/// Writes the image to the stream in the format (quality 0-100 for JPEG); a JPEG has no
		/// EXIF data.
		/// </summary>
		public bool Compress(CompressFormat format, int quality, Stream stream)
		{
			if (IsRecycled)
				throw new Java.Lang.IllegalStateException("Can't compress a recycled bitmap");
			return Pixels.Encode(stream, format.Format, quality);
		}
	}

	/// <summary>
	/// Decodes JPEG and PNG images. The EXIF orientation is not applied (the stored image as
	/// it is), and an unreadable image gives null.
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
			using (MemoryStream stream = new MemoryStream(data, offset, length, false))
				return Decode(SKCodec.Create(stream), opts);
		}

		public static Bitmap DecodeFile(string pathName, Options opts) => Decode(SKCodec.Create(pathName), opts);

		/// <summary>
		/// With InJustDecodeBounds only OutWidth and OutHeight are set (-1 when unreadable).
		/// InSampleSize is taken down to a power of two, n giving each side / n (at least 1).
		/// </summary>
		private static Bitmap Decode(SKCodec codec, Options opts)
		{
			using (codec)
			{
				if (opts != null)
					opts.OutWidth = opts.OutHeight = -1;
				if (codec == null)
					return null;
				if (opts != null && opts.InJustDecodeBounds)
				{
					opts.OutWidth = codec.Info.Width;
					opts.OutHeight = codec.Info.Height;
					return null;
				}

				SKBitmap pixels = SKBitmap.Decode(codec);
				if (pixels == null)
					return null;
				int sample = 1;
				while (opts != null && sample * 2 <= opts.InSampleSize)
					sample *= 2;
				if (sample > 1)
				{
					SKBitmap sampled = pixels.Resize(new SKSizeI(Math.Max(1, pixels.Width / sample), Math.Max(1, pixels.Height / sample)), Bitmap.Sampling(true));
					pixels.Dispose();
					pixels = sampled;
				}
				if (opts != null)
				{
					opts.OutWidth = pixels.Width;
					opts.OutHeight = pixels.Height;
				}
				return new Bitmap(pixels);
			}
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

		internal SKMatrix ToSkia() => new SKMatrix(_a, _b, _c, _d, _e, _f, 0, 0, 1);
	}

	public class Canvas : Java.Lang.Object
	{
		private Bitmap _bitmap;

		public Canvas()
		{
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
