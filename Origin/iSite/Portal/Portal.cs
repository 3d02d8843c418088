/*
 * Builds a PortalCore for Android. Data access uses SQLite through the helper in PortalArgs, and
 * gateway access uses a new GatewayAccess with no gateway arguments. Construction throws if base
 * initialisation fails.
 */
using System;

using Android.Database.Sqlite;

namespace Origin.iSite.Portal {

    public class Portal : PortalCore {

        public Portal(PortalArgs portalArgs) {
            PortalCoreArgs portalCoreArgs = new PortalCoreArgs();

            portalCoreArgs.PortalDataAccess = new PortalDataAccessSQLite(portalArgs.SQLiteOpenHelper);
            portalCoreArgs.PortalDataAccessArgs = portalArgs;

            portalCoreArgs.GatewayAccess = new GatewayAccess();

            portalCoreArgs.GatewayAccessArgs = null;

            // The exception message includes GetLastError, which carries the reason for the
            // failure.
            if (!Initialise(portalCoreArgs)) {
                throw new Exception("PortalAndroid ctor(): Base Initialise failed with error: " + GetLastError());
            }
        }
    }
}
