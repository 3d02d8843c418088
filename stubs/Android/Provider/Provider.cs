// Stand-in for Android.Provider: the intent actions and extras of the camera app and of the
// system settings screens.
namespace Android.Provider
{
	public static class MediaStore
	{
		public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";
		public const string ExtraOutput = "output";
	}

	public static class Settings
	{
		public const string ActionApplicationDetailsSettings = "android.settings.APPLICATION_DETAILS_SETTINGS";
		public const string ActionApplicationSettings = "android.settings.APPLICATION_SETTINGS";
	}
}
