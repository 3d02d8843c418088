using System;

using Android.Database.Sqlite;

namespace Origin.iSite.Portal {

    /// <summary>
    /// What the Android portal needs from its caller: the open helper of the database that holds
    /// the portal tables.
    /// </summary>
    public class PortalArgs {
        public SQLiteOpenHelper SQLiteOpenHelper;
    }
}
