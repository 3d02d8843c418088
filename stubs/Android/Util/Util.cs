// Stand-in for Android.Util: attribute sets of inflated views and the display metrics.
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
		public int WidthPixels { get; set; } = 480;
		public int HeightPixels { get; set; } = 800;
	}
}
