// Stand-in for namespaces that the app imports but calls nothing of: Android.Telephony,
// Android.Webkit and Org.Json each need a type to exist.
namespace Android.Telephony
{
	public class TelephonyManager : Java.Lang.Object
	{
	}
}

namespace Android.Webkit
{
	public class MimeTypeMap : Java.Lang.Object
	{
	}
}

namespace Org.Json
{
	public class JSONObject : Java.Lang.Object
	{
	}
}
