// Stand-in for Android.Net.Uri: a parsed URI string.
namespace Android.Net
{
	public class Uri : Java.Lang.Object
	{
		private readonly string _uriString;

		private Uri(string uriString)
		{
			_uriString = uriString;
		}

		public static Uri Parse(string uriString) => new Uri(uriString);

		public override string ToString() => _uriString;
	}
}
