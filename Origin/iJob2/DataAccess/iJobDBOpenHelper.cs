#region Using Directives

using System.Collections.Generic;
using Android.Content;
using Android.Database;
using Android.Database.Sqlite;

#endregion

namespace Origin.iJob2.DataAccess
{
    /// <summary>
    /// Database version status flags.
    /// </summary>
    public enum DBVersionStatus
    {
        /// <summary>
        /// Set by OnCreate when no database file existed before.
        /// </summary>
        DatabaseCreated,
        /// <summary>
        /// Set by OnUpgrade after every migration step has run.
        /// </summary>
        DatabaseUpgraded,
        /// <summary>
        /// Default value, which stays in place when SQLiteOpenHelper calls neither OnCreate nor
        /// OnUpgrade.
        /// </summary>
        DatabaseIsMostRecent,
        /// <summary>
        /// Set just before OnUpgrade throws, when the stored version is higher than the one
        /// requested.
        /// </summary>
        DatabaseIsNewer,
    }

    // {d460c9bf-596a-4d88-8a5a-e91d73dee3a8}
    /// <summary>
    /// iJob2 database helper that assists with creating, upgrading and
    /// migrating the database that iJob2 uses
    /// </summary>
    public class iJobDBOpenHelper : SQLiteOpenHelper
    {
        /// <summary>
        /// Target schema version. Raising it requires DBDefs.GetDBUpgradeQueries to supply queries
        /// for the previous version, or OnUpgrade throws.
        /// </summary>
        public const int SupportedDBVersion = 17;               // The version that this program requires
        /// <summary>
        /// Overwritten to 0 by OnCreate and to the old version by OnUpgrade. It only changes once
        /// the database is opened, because SQLiteOpenHelper runs those callbacks lazily.
        /// </summary>
        public int OriginalDBVersion = SupportedDBVersion;      // The database version before this program started
        /// <summary>
        /// Public and mutable; it is only meaningful after ReadableDatabase or WritableDatabase has
        /// been accessed.
        /// </summary>
        public DBVersionStatus DBVersionStatus = DBVersionStatus.DatabaseIsMostRecent; 

        /// <summary>
        /// Holds the name passed to the base class, which is what Context.DeleteDatabase expects.
        /// </summary>
        private string _dbFullFilename;
        private Context _appContext;

        // {494627b5-5a23-4169-9225-bd0d1754b512}
        /// <summary>
        /// Constructor for the iJob2 database open helper class
        /// </summary>
        /// <param name="context">context to create database from</param>
        /// <param name="dbName">name of the database file to open</param>
        /// <param name="dbVersion">the desired version of the database</param>
        public iJobDBOpenHelper(Context context, string dbName, int dbVersion) :
                    base(context, dbName, null, dbVersion)
        {
            // store database context and name of database file
            _dbFullFilename = dbName;
            // Kept so DeleteDatabase can reach Context.DeleteDatabase later.
            _appContext = context;
        }

        // {f1b7cf0e-fddf-4a63-b615-32399e03b78c}
        /// <summary>
        /// Delete the database file
        /// </summary>
        public void DeleteDatabase()
        {
            // Deletes the file by name through the context. Use it with the helper closed, because
            // an open connection is not reset by this call.
            _appContext.DeleteDatabase(_dbFullFilename);
        }

        // {876a430d-37ef-41b9-8c0d-a0eea78e8048}
        /// <summary>
        /// Called when database is being created
        /// </summary>
        /// <param name="db">database being run migrations on</param>
        public override void OnCreate(SQLiteDatabase db)
        {
            // load create queries
            List<string> queries = DBDefs.GetDBCreationQueries();

            // go through all create queries and run them
            foreach (string currCreateQuery in queries)
                db.ExecSQL(currCreateQuery);

            // A version of 0 marks a new database, so callers can tell a fresh install from an
            // upgrade.
            OriginalDBVersion = 0;          // 0 means there was no original
            // SQLiteOpenHelper runs OnCreate inside a transaction, so if any create query throws,
            // the whole schema is rolled back.
            DBVersionStatus = DBVersionStatus.DatabaseCreated;
        }

        // {4148e26b-a735-4c35-9ac2-06f49ccc766a}
        /// <summary>
        /// Called when database is being upgraded
        /// </summary>
        /// <param name="db">database being upgraded</param>
        /// <param name="oldVersion">the old version number of the database</param>
        /// <param name="newVersion">the new version number of the database</param>
        public override void OnUpgrade(SQLiteDatabase db, int oldVersion, int newVersion)
        {
            // Filled by reference on each migration step and replaced every time.
            List<string> queries = null;

            // store original version number
            OriginalDBVersion = oldVersion;

            // check that upgrade should be supported (new version can't be less than old version)
            if (newVersion < oldVersion)
            {
                // there was a problem - new version is probably old because after reading version no
                // the app has been downgraded
                DBVersionStatus = DBVersionStatus.DatabaseIsNewer;
                // SQLiteOpenHelper normally routes a downgrade to OnDowngrade, so this guard only
                // covers a direct call. The status is set before the throw so it can still be read
                // after the failure.
                throw new System.Exception("Database newer than expected");
            }

            // run migrations until database is up to date
            while (oldVersion < newVersion)
            {
                // Each pass migrates exactly one step, from oldVersion to oldVersion+1. For
                // example, going from 14 to 17 runs steps 14, 15 and 16 in that order. A missing
                // step aborts the upgrade.
                if (!DBDefs.GetDBUpgradeQueries(oldVersion, ref queries))
                    throw new System.Exception("Failed to upgrade database: " + DBDefs.GetLastError());

                // all updates contained in single list - should be safe
                foreach (string currQuery in queries)
                    db.ExecSQL(currQuery);

                // The increment has to come after the step's queries; moving it earlier would skip
                // a migration.
                oldVersion++;
            }

            // Only reached if every step succeeded. Because SQLiteOpenHelper runs OnUpgrade inside
            // a transaction, a throw partway through leaves the stored version unchanged.
            DBVersionStatus = DBVersionStatus.DatabaseUpgraded;

        }
    }
}
