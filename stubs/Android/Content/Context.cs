// Stand-in for Android.Content.Context: what a view or screen asks of its surroundings.
namespace Android.Content
{
	public class Context : Java.Lang.Object
	{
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
