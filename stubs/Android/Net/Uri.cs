// Stand-in for Android.Net.Uri: a parsed URI string (file:, content:, package: ...).
namespace Android.Net
{
	public class Uri : Java.Lang.Object, Android.OS.IParcelable
	{
		private readonly string _uriString;

		private Uri(string uriString)
		{
			_uriString = uriString;
		}

		public static Uri Parse(string uriString) => new Uri(uriString);

		public static Uri FromFile(Java.IO.File file) => new Uri("file://" + string.Join("/", System.Array.ConvertAll(file.AbsolutePath.Split('/'), System.Uri.EscapeDataString)));

		/// <summary>
		/// The part before the first colon, or null for a relative URI.
		/// </summary>
		public string Scheme
		{
			get
			{
				int colon = _uriString.IndexOf(':');
				int slash = _uriString.IndexOf('/');
				return colon > 0 && (slash < 0 || colon < slash) ? _uriString.Substring(0, colon) : null;
			}
		}

		/// <summary>
		/// The decoded path of a hierarchical URI (after any authority), or null for an opaque
		/// one such as "package:name".
		/// </summary>
		public string Path
		{
			get
			{
				string rest = Scheme == null ? _uriString : _uriString.Substring(Scheme.Length + 1);
				if (Scheme != null && !rest.StartsWith("/"))
					return null;
				if (rest.StartsWith("//"))
				{
					int start = rest.IndexOf('/', 2);
					rest = start < 0 ? "" : rest.Substring(start);
				}
				int end = rest.IndexOfAny(new[] { '?', '#' });
				return System.Uri.UnescapeDataString(end < 0 ? rest : rest.Substring(0, end));
			}
		}

		public override string ToString() => _uriString;
	}
}
