// Stand-in for Android.Util: attribute sets of inflated views, the display metrics, dimension
// conversion and Android's runtime exception.
namespace Android.Util
{
	public interface IAttributeSet
	{
	}

	public enum DisplayMetricsDensity
	{
		Medium = 160
	}

	public class DisplayMetrics : Java.Lang.Object
	{
		public DisplayMetricsDensity DensityDpi { get; set; } = DisplayMetricsDensity.Medium;
		public float Density => (int)DensityDpi / 160f;
		/// <summary>
		/// No font scale applies in this stub, unlike Android.
		/// </summary>
		public float ScaledDensity => Density;
		public int WidthPixels { get; set; } = 480;
		public int HeightPixels { get; set; } = 800;

		internal void SetTo(DisplayMetrics other)
		{
			DensityDpi = other.DensityDpi;
			WidthPixels = other.WidthPixels;
			HeightPixels = other.HeightPixels;
		}
	}

	public enum ComplexUnitType
	{
		Px = 0,
		Dip = 1,
		Sp = 2,
		Pt = 3,
		In = 4,
		Mm = 5
	}

	public class TypedValue : Java.Lang.Object
	{
		/// <summary>
		/// A dimension in the given unit as pixels.
		/// </summary>
		public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics)
		{
			// Pt, In and Mm scale by DensityDpi here; Android scales them by the xdpi field.
			float dpi = (int)metrics.DensityDpi;
			switch (unit)
			{
				case ComplexUnitType.Dip:
					return value * metrics.Density;
				case ComplexUnitType.Sp:
					return value * metrics.ScaledDensity;
				case ComplexUnitType.Pt:
					return value * dpi / 72f;
				case ComplexUnitType.In:
					return value * dpi;
				case ComplexUnitType.Mm:
					return value * dpi / 25.4f;
				default:
					return value;
			}
		}
	}

	public class AndroidRuntimeException : Java.Lang.RuntimeException
	{
		public AndroidRuntimeException(string message) : base(message)
		{
		}
	}
}
