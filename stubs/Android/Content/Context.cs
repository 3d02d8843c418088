// Stand-in for Android.Content.Context: what a view or screen asks of its surroundings.
namespace Android.Content
{
	public partial class Context : Java.Lang.Object
	{
		/// <summary>
		/// The folder that holds the app's private files (databases, files) on this machine; set
		/// by whoever plays the phone before the app starts.
		/// </summary>
		public static string DataDirectory { get; set; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "android-data");

		private Android.Content.Res.Resources _resources;

		public virtual Android.Content.Res.Resources Resources => _resources ??= new Android.Content.Res.Resources();
	}
}

namespace Android.Content.Res
{
	public class Resources : Java.Lang.Object
	{
		public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics();
	}
}
