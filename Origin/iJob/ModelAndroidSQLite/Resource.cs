/*
 * Re-exposes the Android designer's resource identifiers through a subclass in this namespace.
 */
namespace Origin.iJob.ModelAndroidSQLite
{
    public class Resource : _Microsoft.Android.Resource.Designer.Resource
    {
        public Resource() : base()
        {
        }
    }
}
