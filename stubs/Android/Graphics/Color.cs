// Stand-in for Android.Graphics.Color, an ARGB colour value.
namespace Android.Graphics
{
	/// <summary>
	/// Holds one packed ARGB int, alpha in the top byte.
	/// </summary>
	public struct Color
	{
		private readonly int _argb;

		public Color(int argb)
		{
			_argb = argb;
		}

		public Color(int r, int g, int b) : this(r, g, b, 255)
		{
		}

		public Color(int r, int g, int b, int a)
		{
			_argb = (a << 24) | ((r & 0xff) << 16) | ((g & 0xff) << 8) | (b & 0xff);
		}

		public int ToArgb() => _argb;

		public static Color White => new Color(255, 255, 255);
		public static Color Black => new Color(0, 0, 0);

		public override string ToString() => "#" + _argb.ToString("X8");
	}
}
