/*
 * An empty subclass brings the Android resource designer class into this namespace.
 */
using Android.Runtime;

namespace PortalAndroidSQLite
{
	public class Resource : global::_Microsoft.Android.Resource.Designer.Resource
	{
	}
}
