/*
 * Sets up the business logic core over SQLite data access built from the supplied settings, then
 * runs base initialisation, so construction either completes or throws.
 */
using System;
using Origin.iJob2.DataAccess;
using Origin.iJob2.ModelAndroid;
using PortalAndroidSQLite;

namespace Origin.iJob2.Model
{
    public class BusLogic : BusLogicCore
    {
        public BusLogic(BusLogicSettings busLogicSettings) : base()
        {
            var blda = new BusLogicDASQLiteCompact(busLogicSettings.DBContext, busLogicSettings.DBPath);
            // Built from the first object's helper rather than from the settings, so both
            // data-access roles work through the same helper.
            var imsblda = new BusLogicDASQLiteCompact(blda.DBHelper);

            var args = new BusLogicCoreSettings
            {
                BLDA = blda,
                BLDAArgs = busLogicSettings,
                IMSBLDA = imsblda,
                IMSBLDAArgs = busLogicSettings,
            };

            if (!this.Initialise(args))
            {
                throw new Exception("BusLogicAndroid ctor(): Base Initialise failed with error: " + this.GetLastError());
            }
        }
    }
}
