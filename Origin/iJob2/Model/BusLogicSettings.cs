/*
 * Groups an Android Context with a database path string into one value-type settings record.
 */
using Android.Content;

namespace Origin.iJob2.Model
{
    public struct BusLogicSettings
    {
        public Context DBContext;
        public string DBPath;
    }
}
