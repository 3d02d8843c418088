// Stand-in for Android.Views.InputMethods.InputMethodManager: there is no soft keyboard, so
// showing or hiding it does nothing.
using Android.OS;

namespace Android.Views.InputMethods
{
	public enum HideSoftInputFlags
	{
		None = 0
	}

	public enum ShowFlags
	{
		Implicit = 1
	}

	public class InputMethodManager : Java.Lang.Object
	{
		internal static readonly InputMethodManager Instance = new InputMethodManager();

		public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags) => windowToken != null;

		public bool ShowSoftInput(View view, ShowFlags flags) => view.WindowToken != null;
	}
}
