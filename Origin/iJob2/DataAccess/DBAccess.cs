/*
 * Wraps one SQLite database, reached through an iJobDBOpenHelper, in bool-returning methods that
 * read and write jobs, job details, templates, lists, documents, actions, settings, auto numbers
 * and portal inbox and outbox rows. Public methods that touch the database, apart from
 * WithinTransaction, catch their own exceptions and report them through Failure, which hands the
 * function name and error to ErrorMessage, so a caller tests the bool and then reads GetLastError
 * for the reason. Query methods that fill a ref ICursor leave it open for the caller to read and
 * close, while the existence checks and counters close their own cursors before returning. Every
 * write goes through the helper's WritableDatabase and every read through its ReadableDatabase, so
 * BeginTransaction, CommitTransaction and RollbackTransaction can bracket any run of the other
 * calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Database;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Database.Sqlite;

namespace Origin.iJob2.DataAccess
{
    /// <summary>
    /// The only per-instance state is the helper reference; error text is kept by the static
    /// ErrorMessage type, so every DBAccess instance, and every helper shared between them, reports
    /// through the same GetLastError.
    /// </summary>
    public class DBAccess
    {
        /// <summary>
        /// All queries, inserts, updates, deletes and transactions go through this helper's
        /// WritableDatabase and ReadableDatabase properties, and DeleteDatabase, OriginalDBVersion
        /// and DBVersionStatus are read from it as well, so it must be set before any other member
        /// is used.
        /// </summary>
        private iJobDBOpenHelper _iJobHelper; // the persistent SQLite database connection
        //---------------------------------------------------------------------------
        public DBAccess(Context context, string iJob2DBPath)
        {
            // During development while we still have to support old database versions, DBVersion number is hardcoded here until we dont need to worry about old database versions
            // The only thing which gets created before an upgrade takes place is the structure of the database - the creating of the tables etc
            _iJobHelper = new iJobDBOpenHelper(context, iJob2DBPath, (int)DBDefs.DBVersion.iJob2_17);
        }
        //---------------------------------------------------------------------------
        public DBAccess(iJobDBOpenHelper existingDBOpenHelper)
        {
            // Reuses a helper built elsewhere, so this instance and its creator work on the same
            // database and see each other's open transactions; no version is passed here, and
            // whatever version the given helper was built with applies.
            _iJobHelper = existingDBOpenHelper;
        }
        //---------------------------------------------------------------------------
        public bool DeleteDatabase()
        {
            // Removal of the database is left to the helper; the result is true only when that
            // call returns without throwing.
            try
            {
                _iJobHelper.DeleteDatabase();
                return true;
            }
            catch (Exception ev)
            {
                // Unlike the other catch blocks, this passes ev.ToString() to the string overload
                // of Failure, so the recorded text includes the exception type and stack trace
                // rather than going through the exception overload.
                return Failure("DeleteDatabase", ev.ToString());
            }
        }
        //---------------------------------------------------------------------------
        public bool InsertTestData()
        {
            // Runs the statements from DBDefs.CreateTestData one at a time in list order;
            // Android's ExecSQL runs a single statement per call, so each list entry must hold
            // exactly one statement.
            try
            {
                List<string> SQLStatements = DBDefs.CreateTestData();
                for (int i = 0; i < SQLStatements.Count; i++)
                {
                    // The first statement that throws ends the loop and the method returns the
                    // Failure result; statements already run stay applied unless the caller opened
                    // a transaction with BeginTransaction and then calls RollbackTransaction.
                    _iJobHelper.WritableDatabase.ExecSQL(SQLStatements[i]);
                }
            }
            catch (Exception ev)
            {
                return Failure("InsertTestData", ev);
            }
            return true;
        }
        //---------------------------------------------------------------------------
        public bool BeginTransaction()
        {
            try
            {
                // Android transactions nest: calling this again before the first is ended opens an
                // inner transaction, and each must be closed by its own CommitTransaction or
                // RollbackTransaction. A transaction belongs to the calling thread, so the commit
                // or rollback has to come from the thread that began it.
                _iJobHelper.WritableDatabase.BeginTransaction();
            }
            catch (Exception ev)
            {
                return Failure("BeginTransaction", ev);
            }
            return true;
        }
        //---------------------------------------------------------------------------
        public bool RollbackTransaction()
        {
            try
            {
                // Ending a transaction without first calling SetTransactionSuccessful discards its
                // changes. If this ends an inner transaction, the whole outer transaction is
                // rolled back when it ends, even if the outer one is later marked successful.
                _iJobHelper.WritableDatabase.EndTransaction();
            }
            catch (Exception ev)
            {
                return Failure("RollBackTransaction", ev);
            }
            return true;
        }
        //---------------------------------------------------------------------------
        public bool CommitTransaction()
        {
            try
            {
                // Both steps are needed: the mark alone leaves the transaction open, and
                // EndTransaction alone would roll it back. With no transaction open,
                // SetTransactionSuccessful throws, EndTransaction is not reached, and the catch
                // returns the Failure result.
                _iJobHelper.WritableDatabase.SetTransactionSuccessful();
                _iJobHelper.WritableDatabase.EndTransaction();
            }
            catch (Exception ev)
            {
                return Failure("CommitTransaction", ev);
            }
            return true;
        }
        //---------------------------------------------------------------------------
        public bool WithinTransaction
        {
            get
            {
                // Reports whether the calling thread has a transaction open on the writable
                // database. This member has no try block, so an error raised while reaching the
                // database propagates to the caller as an exception instead of going through
                // Failure.
                return _iJobHelper.WritableDatabase.InTransaction();
            }
        }
        //---------------------------------------------------------------------------
        private void ReconnectInternal()
        {
        }
        //---------------------------------------------------------------------------
        public bool DoesJobExist(string jobCode, ref bool exists)
        {
            try
            {
                // Matches job headers on JobCode through CommonDoesRowExist; exists carries the
                // answer and the return value only says whether the check could run. When the
                // shared check fails, its recorded text is read back with GetLastError and
                // reported again under this method's name.
                string whereClause = "JobCode=?";
                string[] whereArgs = { jobCode };

                if (CommonDoesRowExist(DBDefs.DBTable.DBTableJobHeader, whereClause, whereArgs, ref exists) == false)
                    return Failure("DoesJobExist", GetLastError());

                return true;
            }
            catch (Exception ev)
            {
                return Failure("DoesJobExist", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool DoesJobTemplateExist(string jobTemplateCode, ref bool exists)
        {
            try
            {
                // Same pattern as DoesJobExist, matching the Code column of the job templates
                // table; a template counts whether or not it is enabled, unlike
                // LoadJobTemplateHeaders, which returns only rows with Enabled=1.
                string whereClause = "Code=?";
                string[] whereArgs = { jobTemplateCode };

                if (CommonDoesRowExist(DBDefs.DBTable.DBTableJobTemplates, whereClause, whereArgs, ref exists) == false)
                    return Failure("DoesJobTemplateExist", GetLastError());

                return true;
            }
            catch (Exception ev)
            {
                return Failure("DoesJobTemplateExist", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool DoesListExist(string listCode, ref bool exists)
        {
            try
            {
                // Matches lists on ListCode, the same column LoadListHeader(string) filters on, so
                // exists being true means that overload will return at least one row for this
                // code.
                string whereClause = "ListCode=?";
                string[] whereArgs = { listCode };

                if (CommonDoesRowExist(DBDefs.DBTable.DBTableLists, whereClause, whereArgs, ref exists) == false)
                    return Failure("DoesListExist", GetLastError());

                return true;
            }
            catch (Exception ev)
            {
                return Failure("DoesListExist", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool DoesListItemExist(int listID, string listItemCode, ref bool exists)
        {
            try
            {

                return true;
            }
            catch (Exception ev)
            {
                return Failure("DoesListItemExist", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool DoesJobItemExist(string jobItemCode, ref bool exists)
        {
            try
            {
                // Looks up job items by the JobItemCode column; LoadJobItem filters on
                // DBDefs.COMMON_FIELD_JOB_ITEM_CODE, and the check and the load agree only while
                // both name the same column.
                string whereClause = "JobItemCode=?";
                string[] whereArgs = { jobItemCode };

                if (CommonDoesRowExist(DBDefs.DBTable.DBTableJobItems, whereClause, whereArgs, ref exists) == false)
                    return Failure("DoesJobItemExist", GetLastError());

                return true;
            }
            catch (Exception ev)
            {
                return Failure("DoesJobItemExist", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool DoesGroupExist(string groupCode, ref bool exists)
        {
            try
            {
                // Groups are matched on their Code column, the same key LoadGroup uses; a null
                // groupCode would be bound as a selection argument, which Android refuses, so the
                // failure path is taken.
                string whereClause = "Code=?";
                string[] whereArgs = { groupCode };

                if (CommonDoesRowExist(DBDefs.DBTable.DBTableGroups, whereClause, whereArgs, ref exists) == false)
                    return Failure("DoesGroupExist", GetLastError());

                return true;
            }
            catch (Exception ev)
            {
                return Failure("DoesGroupExist", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool DoesBasicListItemExist(int basicListTypeID, string basicListItemCode, ref bool exists)
        {
            try
            {
                // Both conditions must hold, so the same item code under a different basic list
                // type does not count. The type id is sent as text because every selection
                // argument is bound as a string; SQLite applies numeric affinity to it when the
                // compared column has integer affinity.
                string whereClause = "BasicListTypeID=? AND Code=?";
                string[] whereArgs = { basicListTypeID.ToString(), basicListItemCode };

                if (CommonDoesRowExist(DBDefs.DBTable.DBTableBasicListItems, whereClause, whereArgs, ref exists) == false)
                    return Failure("DoesBasicListItemExist", GetLastError());

                return true;
            }
            catch (Exception ev)
            {
                return Failure("DoesBasicListItemExist", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool DoesDocumentExist(string filename, ref bool exists)
        {
            try
            {
                // Documents are found by Name using the filename exactly as given, with SQLite's
                // default binary comparison unless the column declares another collation;
                // LoadDocument and UpdateDocument use the same key.
                string whereClause = "Name=?";
                string[] whereArgs = { filename };

                if (CommonDoesRowExist(DBDefs.DBTable.DBTableDocuments, whereClause, whereArgs, ref exists) == false)
                    return Failure("DoesDocumentExist", GetLastError());

                return true;
            }
            catch (Exception ev)
            {
                return Failure("DoesDocumentExist", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool DoMainSettingsExist(ref bool exists)
        {
            try
            {
                // Passing null for both clause and arguments makes CommonDoesRowExist test whether
                // the settings table holds any row at all, not whether a particular setting is
                // present.
                if (CommonDoesRowExist(DBDefs.DBTable.DBTableSTSettings, null, null, ref exists) == false)
                    return Failure("DoMainSettingsExist", GetLastError());

                return true;
            }
            catch (Exception ev)
            {
                return Failure("DoMainSettingsExist", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool DoAutoNumberSettingsExist(ref bool exists)
        {
            try
            {
                // Same whole-table test for the job auto number table; this matters because
                // UpdateJobRefAutoNumber has no WHERE clause and changes nothing when the table is
                // empty, so the row must be inserted first.
                if (CommonDoesRowExist(DBDefs.DBTable.DBTableJTAutoNumber, null, null, ref exists) == false)
                    return Failure("DoAutoNumberSettingsExist", GetLastError());

                return true;
            }
            catch (Exception ev)
            {
                return Failure("DoAutoNumberSettingsExist", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool DoActionAutoNumberSettingsExist(ref bool exists)
        {
            try
            {
                // Whole-table test for the action auto number table, which
                // InsertActionAutoNumberSettings fills and UpdateJobActionRefAutoNumber updates
                // without a WHERE clause.
                if (CommonDoesRowExist(DBDefs.DBTable.DBTableJTActionAutoNumber, null, null, ref exists) == false)
                    return Failure("DoActionAutoNumberSettingsExist", GetLastError());

                return true;
            }
            catch (Exception ev)
            {
                return Failure("DoActionAutoNumberSettingsExist", ev);
            }
        }
        //---------------------------------------------------------------------------
        private bool CommonDoesRowExist(string tableName, string whereClause, string[] whereArgs, ref bool exists)
        {
            // Shared by the Does... checks. It fetches every matching row with all columns and
            // uses only the row count, so exists becomes true for one match or for many, and the
            // selection arguments must line up one to one with the ? marks in whereClause.
            ICursor rowCursor = null;

            try
            {
                // Cleared first so that a failure anywhere below leaves exists false rather than
                // carrying the caller's earlier value.
                exists = false;

                // A null whereClause with null whereArgs selects the whole table. Each entry of
                // whereArgs must be a non-null string, because Android refuses to bind null; a
                // null there throws and ends in the catch.
                rowCursor = _iJobHelper.ReadableDatabase.Query(tableName, null, whereClause, whereArgs, null, null, null);

                if (rowCursor == null)
                    return Failure("CommonDoesRowExist", "NULL RowCursor");

                // Reading Count runs the query; with no rows the cursor is closed and true is
                // returned with exists still false.
                if (rowCursor.Count == 0)
                {
                    CloseRowCursor(rowCursor);
                    return true;
                }

                // One or more rows: the cursor is closed first and only then is exists set, so the
                // cursor is never left open on the success path.
                CloseRowCursor(rowCursor);
                exists = true;
            }
            catch (Exception ev)
            {
                // rowCursor is still null if Query itself threw, which CloseRowCursor accepts, so
                // the same cleanup serves every failure point.
                CloseRowCursor(rowCursor);
                return Failure("CommonDoesRowExist", ev);
            }

            return true;
        }
        //---------------------------------------------------------------------------
        public bool SetDBOptions()
        {
            try
            {
                // Sets auto_vacuum to 1, the FULL mode in which SQLite gives freed pages back to
                // the file on each commit. SQLite applies a switch into this mode only on a
                // database that has no tables yet, or after a VACUUM, so calling this on a
                // database that already holds tables records no change by itself.
                _iJobHelper.WritableDatabase.ExecSQL("PRAGMA auto_vacuum=1");
                return true;
            }
            catch (Exception ev)
            {
                return Failure("SetDBOptions", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool GetTableCount()
        {
            ICursor rowCursor = null;

            try
            {
                ReconnectInternal();

                rowCursor = _iJobHelper.ReadableDatabase.RawQuery("select count(*) from sqlite_master", null);

                CloseRowCursor(rowCursor);
                return true;
            }
            catch (Exception ev)
            {
                CloseRowCursor(rowCursor);
                return Failure("GetTableCount", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool GetDatabaseVersionInfo(ref int supportedDBVersion, ref int originalDBVersion, ref DBVersionStatus dbVersionStatus)
        {
            try
            {
                // The supported version is the same enum value the first constructor passes to the
                // helper; both places have to change together when the schema version moves, or
                // this report will disagree with the version the helper opens the file with.
                supportedDBVersion = (int)DBDefs.DBVersion.iJob2_17;
                // The original version and status are read from the helper as they stand when this
                // is called; the three ref values are only set when no exception occurs, and on
                // failure they keep whatever the caller passed in.
                originalDBVersion = _iJobHelper.OriginalDBVersion;
                dbVersionStatus = _iJobHelper.DBVersionStatus;
                return true;
            }
            catch (Exception ev)
            {
                return Failure("GetDatabaseVersion", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool GetRowNumber(string tableName, string searchForFieldName, int searchForFieldValue, string additionalWhereFieldName, int additionalWhereFieldValue, string orderByFieldName, ref ICursor rowCursor)
        {
            try
            {
                ReconnectInternal();

                // Counts rows whose search field is at or below the given value among rows whose
                // additional field matches, which is the 1-based position of that row in ascending
                // order when search values are unique. Example: values 4, 9 and 15 sharing the
                // additional value, searching for 9, count 4 and 9, giving 2. Table and column
                // names and both integers are formatted straight into the SQL text, and the ORDER
                // BY has no effect on a single aggregate row.
                string sqlStatement = string.Format("SELECT COUNT({0}) from {1} WHERE {2} <= {3} AND {4} = {5} ORDER BY {6}",
                    searchForFieldName, tableName, searchForFieldName, searchForFieldValue.ToString(), additionalWhereFieldName, additionalWhereFieldValue.ToString(), orderByFieldName);

                // The cursor holds one row with the count in column 0 and is left open, so the
                // caller reads it and must close it.
                rowCursor = _iJobHelper.ReadableDatabase.RawQuery(sqlStatement, null);

                return true;
            }
            catch (Exception ev)
            {
                return Failure("GetRowNumber", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool GetJobStatus(int jobID, ref string jobStatus)
        {
            try
            {
                ReconnectInternal();

                return true;
            }
            catch (Exception ev)
            {
                return Failure("GetJobStatus", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool GetNumberOfPortalOutboxMessages(ref int nRecords)
        {
            ICursor rowCursor = null;

            try
            {
                ReconnectInternal();

                // Only the message id column is fetched, because only the row count is used;
                // nRecords is assigned only after the query succeeds, so on failure the caller's
                // value is left unchanged.
                rowCursor = _iJobHelper.ReadableDatabase.Query(DBDefs.DBTable.DBTablePortalOutbox, new string[] { DBDefs.COMMON_FIELD_MESSAGE_ID },
                    null, null, null, null, null);

                nRecords = (int)rowCursor.Count;

                CloseRowCursor(rowCursor);
                return true;
            }
            catch (Exception ev)
            {
                CloseRowCursor(rowCursor);
                return Failure("GetNumberOfPortalOutboxMessages", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool GetNumberOfPortalInboxMessages(ref int nRecords)
        {
            ICursor rowCursor = null;

            try
            {
                ReconnectInternal();

                rowCursor = _iJobHelper.ReadableDatabase.Query(DBDefs.DBTable.DBTablePortalInbox, new string[] { DBDefs.COMMON_FIELD_MESSAGE_ID },
                    null, null, null, null, null);

                // Same counting approach as the outbox method, applied to the inbox table and
                // closing the cursor on both the success and the failure path.
                nRecords = (int)rowCursor.Count;

                CloseRowCursor(rowCursor);
                return true;
            }
            catch (Exception ev)
            {
                CloseRowCursor(rowCursor);
                return Failure("GetNumberOfPortalInboxMessages", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool LoadJobHeader(int jobID, ref ICursor rowCursor)
        {
            try
            {
                ReconnectInternal();

                // Define which row to load
                string whereClause = "JobID=?";
                string[] whereArgs = { jobID.ToString() };

                // Returns an open cursor over header rows with this JobID; an id that matches
                // nothing yields an empty cursor while the method still returns true, so callers
                // must check the cursor's Count before reading.
                rowCursor = _iJobHelper.ReadableDatabase.Query(DBDefs.DBTable.DBTableJobHeader, null, whereClause, whereArgs, null, null, null);

                return true;
            }
            catch (Exception ev)
            {
                return Failure("LoadJobHeader", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool LoadJobHeader(string jobCode, ref ICursor rowCursor)
        {
            try
            {
                ReconnectInternal();

                string whereClause = "JobCode=?";
                string[] whereArgs = { jobCode };

                // Job codes are matched exactly; if several headers shared a code, all of them
                // would be in the cursor, in no guaranteed order because no ORDER BY is given.
                rowCursor = _iJobHelper.ReadableDatabase.Query(DBDefs.DBTable.DBTableJobHeader, null, whereClause, whereArgs, null, null, null);

                return true;
            }
            catch (Exception ev)
            {
                return Failure("LoadJobHeader", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool LoadJobHeaders(DateTime? includeJobsClosedOnDate, ref ICursor rowCursor)
        {
            string whereClause = null;
            string[] whereArgs = null;

            try
            {
                ReconnectInternal();

                // With no date, whereClause and whereArgs stay null and every header is returned.
                // With a date, the three OR branches keep jobs that are not closed, closed jobs
                // whose transmit status is anything but NoConnection, and closed NoConnection jobs
                // whose FinishTime falls on that date's calendar day.
                if (includeJobsClosedOnDate != null)
                {
                    string jts_NoConnection = ((int)DBDefs.JobTransmitStatus.JobTransmitStatus_NoConnection).ToString();
                    string jobStatusCodeClosed = JobHeader.GetStatusCodeFromJobStatus(JobHeader.JobStatus.JobStatus_Closed);

                    whereClause =
                        "StatusCode != ? OR " +                                                   // Only include jobs which are not closed OR
                        "(StatusCode = ? AND TransmitStatus != ?) OR " +                          // Only include closed jobs which definitely still need to be sent OR
                        "(StatusCode = ? AND TransmitStatus = ? AND FinishTime >= ? AND FinishTime < ?)"; // Include jobs which have completed transmission within the last 24hrs (to stop it disappearing as soon as it has gone)

                    // The seven values line up with the seven ? marks in order. The window is the
                    // calendar day of the date, not a rolling period: a value at 15:30 becomes
                    // that day's midnight, the upper bound is the following midnight and is
                    // exclusive, and both go through DBDefs.DateTimeToLong. A row with a NULL
                    // StatusCode matches no branch, since comparisons with NULL are never true.
                    whereArgs = new string[] {
                        jobStatusCodeClosed, jobStatusCodeClosed, jts_NoConnection,
                        jobStatusCodeClosed, jts_NoConnection, DBDefs.DateTimeToLong(includeJobsClosedOnDate.Value.Date).ToString(), 
                            DBDefs.DateTimeToLong(includeJobsClosedOnDate.Value.Date.AddDays(1)).ToString() };
                }

                // Sorted by proposed date and then by job id, so headers on the same proposed date
                // come out in a fixed order.
                string orderByClause = DBDefs.COMMON_FIELD_PROPOSED_DATE + "," + DBDefs.COMMON_FIELD_JOB_ID;

                rowCursor = _iJobHelper.ReadableDatabase.Query(DBDefs.DBTable.DBTableJobHeader, null, whereClause, whereArgs, null, null, orderByClause);

                return true;
            }
            catch (Exception ev)
            {
                return Failure("LoadJobHeaders", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool LoadJobHeadersForDate(DateTime forDate, DateTime? includeJobsClosedOnDate, ref ICursor rowCursor)
        {
            try
            {
                ReconnectInternal();

                string whereClause;
                string[] whereArgs;

                // Without the closed-job date only the proposed date is tested; with it, the same
                // three-way status filter as LoadJobHeaders is ANDed on, its OR branches wrapped
                // in parentheses so that the date condition applies to all three.
                if (includeJobsClosedOnDate == null)
                {
                    whereClause = DBDefs.COMMON_FIELD_PROPOSED_DATE + "=?";
                    // forDate is converted as given and is not cut to midnight, so it matches only
                    // rows whose stored proposed date equals exactly the value
                    // DBDefs.DateTimeToLong produces for it.
                    whereArgs = new string[] { DBDefs.DateTimeToLong(forDate).ToString() };
                }
                else
                {
                    string jts_NoConnection = ((int)DBDefs.JobTransmitStatus.JobTransmitStatus_NoConnection).ToString();
                    string jobStatusCodeClosed = JobHeader.GetStatusCodeFromJobStatus(JobHeader.JobStatus.JobStatus_Closed);

                    whereClause = DBDefs.COMMON_FIELD_PROPOSED_DATE + "=? AND (" +
                        "StatusCode != ? OR " + 
                        "(StatusCode = ? AND TransmitStatus != ?) OR " +     
                        "(StatusCode = ? AND TransmitStatus = ? AND FinishTime >= ? AND FinishTime < ?))";

                    // Eight values for eight ? marks: the proposed date first, then the seven
                    // status-filter values in the same order LoadJobHeaders uses.
                    whereArgs = new string[] { DBDefs.DateTimeToLong(forDate).ToString(),
                        jobStatusCodeClosed, jobStatusCodeClosed, jts_NoConnection,
                        jobStatusCodeClosed, jts_NoConnection, DBDefs.DateTimeToLong(includeJobsClosedOnDate.Value.Date).ToString(), 
                            DBDefs.DateTimeToLong(includeJobsClosedOnDate.Value.Date.AddDays(1)).ToString() };
                }

                // Ordered by job id only, since every returned row shares the same proposed date.
                string orderByClause = DBDefs.COMMON_FIELD_JOB_ID;

                rowCursor = _iJobHelper.ReadableDatabase.Query(DBDefs.DBTable.DBTableJobHeader, null, whereClause, whereArgs, null, null, orderByClause);

                return true;
            }
            catch (Exception ev)
            {
                return Failure("LoadJobHeadersForDate", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool LoadJobHeadersForPN(string forProjectNo, DateTime? includeJobsClosedOnDate, ref ICursor rowCursor)
        {
            try
            {
                ReconnectInternal();

                string whereClause = null;
                string[] whereArgs = null;

                if (includeJobsClosedOnDate == null)
                {
                    // The project number may be null; GetWhereClauseForPossibleNullValues then
                    // writes the project column followed by IS NULL and returns an empty argument
                    // array, instead of binding null, which Android refuses.
                    if (GetWhereClauseForPossibleNullValues("{0}", new string[] { DBDefs.COMMON_FIELD_PROJECT_NO }, new string[] { forProjectNo }, 
                        ref whereClause, ref whereArgs) == false)
                        return Failure("LoadJobHeadersForPN", GetLastError());
                }
                else
                {
                    string jts_NoConnection = ((int)DBDefs.JobTransmitStatus.JobTransmitStatus_NoConnection).ToString();
                    string jobStatusCodeClosed = JobHeader.GetStatusCodeFromJobStatus(JobHeader.JobStatus.JobStatus_Closed);

                    // The template slots {0} to {7} take the eight conditions in array order,
                    // pairing each column with the operator and value at the same index; all three
                    // arrays must stay the same length and in step, or the helper reports a count
                    // mismatch. A null at any index becomes IS NULL whatever operator sits beside
                    // it.
                    if (GetWhereClauseForPossibleNullValues("{0} AND ({1} OR ({2} AND {3}) OR ({4} AND {5} AND {6} AND {7}))",
                        new string[] { DBDefs.COMMON_FIELD_PROJECT_NO, DBDefs.COMMON_FIELD_STATUS_CODE, DBDefs.COMMON_FIELD_STATUS_CODE, DBDefs.COMMON_FIELD_TRANSMIT_STATUS, DBDefs.COMMON_FIELD_STATUS_CODE, DBDefs.COMMON_FIELD_TRANSMIT_STATUS, DBDefs.COMMON_FIELD_FINISH_TIME, DBDefs.COMMON_FIELD_FINISH_TIME },
                        new string[] { "=", "!=", "=", "!=", "=", "=", ">=", "<"},
                        new string[] { forProjectNo, 
                            jobStatusCodeClosed, jobStatusCodeClosed, jts_NoConnection,
                            jobStatusCodeClosed, jts_NoConnection, DBDefs.DateTimeToLong(includeJobsClosedOnDate.Value.Date).ToString(), 
                                DBDefs.DateTimeToLong(includeJobsClosedOnDate.Value.Date.AddDays(1)).ToString() }, ref whereClause, ref whereArgs) == false)
                        return Failure("LoadJobHeadersForPN", GetLastError());
                }

                // Sorted by proposed date, project number and job id; the project number is the
                // same on every row here, so the job id decides order within a date.
                string orderByClause = DBDefs.COMMON_FIELD_PROPOSED_DATE + "," + DBDefs.COMMON_FIELD_PROJECT_NO + "," + DBDefs.COMMON_FIELD_JOB_ID;

                rowCursor = _iJobHelper.ReadableDatabase.Query(DBDefs.DBTable.DBTableJobHeader, null, whereClause, whereArgs, null, null, orderByClause);

                return true;
            }
            catch (Exception ev)
            {
                return Failure("LoadJobHeadersForPN", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool LoadJobHeadersForDateAndPN(DateTime forDate, string forProjectNo, DateTime? includeJobsClosedOnDate, ref ICursor rowCursor)
        {
            try
            {
                ReconnectInternal();

                string whereClause = null;
                string[] whereArgs = null;

                if (includeJobsClosedOnDate == null)
                {
                    // The proposed date is converted before being passed, so it is never null and
                    // always becomes a =? condition, while a null project number becomes IS NULL
                    // and contributes no argument.
                    if (GetWhereClauseForPossibleNullValues("{0} AND {1}",
                        new string[] { DBDefs.COMMON_FIELD_PROPOSED_DATE, DBDefs.COMMON_FIELD_PROJECT_NO},
                        new string[] { DBDefs.DateTimeToLong(forDate).ToString(), forProjectNo }, 
                        ref whereClause, ref whereArgs) == false)
                        return Failure("LoadJobHeadersForDateAndPN", GetLastError());
                }
                else
                {
                    string jts_NoConnection = ((int)DBDefs.JobTransmitStatus.JobTransmitStatus_NoConnection).ToString();
                    string jobStatusCodeClosed = JobHeader.GetStatusCodeFromJobStatus(JobHeader.JobStatus.JobStatus_Closed);

                    // Nine slots: the date and project conditions are ANDed ahead of the
                    // parenthesised status filter, so no status branch can return a row outside
                    // the requested date and project.
                    if (GetWhereClauseForPossibleNullValues("{0} AND {1} AND ({2} OR ({3} AND {4}) OR ({5} AND {6} AND {7} AND {8}))",
                        new string[] { DBDefs.COMMON_FIELD_PROPOSED_DATE, DBDefs.COMMON_FIELD_PROJECT_NO, 
                            DBDefs.COMMON_FIELD_STATUS_CODE, DBDefs.COMMON_FIELD_STATUS_CODE, DBDefs.COMMON_FIELD_TRANSMIT_STATUS, DBDefs.COMMON_FIELD_STATUS_CODE, DBDefs.COMMON_FIELD_TRANSMIT_STATUS, DBDefs.COMMON_FIELD_FINISH_TIME, DBDefs.COMMON_FIELD_FINISH_TIME },
                        new string[] { "=", "=", "!=", "=", "!=", "=", "=", ">=", "<" },
                        new string[] { DBDefs.DateTimeToLong(forDate).ToString(), forProjectNo, 
                            jobStatusCodeClosed, jobStatusCodeClosed, jts_NoConnection,
                            jobStatusCodeClosed, jts_NoConnection, DBDefs.DateTimeToLong(includeJobsClosedOnDate.Value.Date).ToString(), 
                                DBDefs.DateTimeToLong(includeJobsClosedOnDate.Value.Date.AddDays(1)).ToString() }, ref whereClause, ref whereArgs) == false)
                        return Failure("LoadJobHeadersForDateAndPN", GetLastError());
                }

                string orderByClause = DBDefs.COMMON_FIELD_JOB_ID;

                rowCursor = _iJobHelper.ReadableDatabase.Query(DBDefs.DBTable.DBTableJobHeader, null, whereClause, whereArgs, null, null, orderByClause);

                return true;
            }
            catch (Exception ev)
            {
                return Failure("LoadJobHeadersForDateAndPN", ev);
            }
       }
        //---------------------------------------------------------------------------
        public bool LoadJobHeadersForDateAndPNWT(DateTime forDate, string forProjectNo, string forWorkType, DateTime? includeJobsClosedOnDate, ref ICursor rowCursor)
        {
            try
            {
                ReconnectInternal();

                string whereClause = null;
                string[] whereArgs = null;

                if (includeJobsClosedOnDate == null)
                {
                    // A null work type is handled like a null project number, each on its own:
                    // either or both may become IS NULL, and only non-null values are bound.
                    if (GetWhereClauseForPossibleNullValues("{0} AND {1} AND {2}",
                        new string[] { DBDefs.COMMON_FIELD_PROPOSED_DATE, DBDefs.COMMON_FIELD_PROJECT_NO, DBDefs.COMMON_FIELD_WORK_TYPE},
                        new string[] { DBDefs.DateTimeToLong(forDate).ToString(), forProjectNo, forWorkType }, 
                        ref whereClause, ref whereArgs) == false)
                        return Failure("LoadJobHeadersForDateAndPNWT", GetLastError());
                }
                else
                {
                    string jts_NoConnection = ((int)DBDefs.JobTransmitStatus.JobTransmitStatus_NoConnection).ToString();
                    string jobStatusCodeClosed = JobHeader.GetStatusCodeFromJobStatus(JobHeader.JobStatus.JobStatus_Closed);

                    // Ten slots, {0} to {9}, with the work type value at index 2 to line up with
                    // the work type column and its = operator. Adding a condition means inserting
                    // into all three arrays at the same position and renumbering the template, or
                    // the conditions land in the wrong slots.
                    if (GetWhereClauseForPossibleNullValues("{0} AND {1} AND {2} AND ({3} OR ({4} AND {5}) OR ({6} AND {7} AND {8} AND {9}))",
                        new string[] { DBDefs.COMMON_FIELD_PROPOSED_DATE, DBDefs.COMMON_FIELD_PROJECT_NO, DBDefs.COMMON_FIELD_WORK_TYPE,
                            DBDefs.COMMON_FIELD_STATUS_CODE, 
                            DBDefs.COMMON_FIELD_STATUS_CODE, DBDefs.COMMON_FIELD_TRANSMIT_STATUS, 
                            DBDefs.COMMON_FIELD_STATUS_CODE, DBDefs.COMMON_FIELD_TRANSMIT_STATUS, DBDefs.COMMON_FIELD_FINISH_TIME, DBDefs.COMMON_FIELD_FINISH_TIME },
                        new string[] { "=", "=", "=", "!=", 
                            "=", "!=", "=", "=", ">=", "<" },
                        new string[] { DBDefs.DateTimeToLong(forDate).ToString(), forProjectNo, forWorkType, 
                            jobStatusCodeClosed, jobStatusCodeClosed, jts_NoConnection, 
                            jobStatusCodeClosed, jts_NoConnection, DBDefs.DateTimeToLong(includeJobsClosedOnDate.Value.Date).ToString(), 
                                DBDefs.DateTimeToLong(includeJobsClosedOnDate.Value.Date.AddDays(1)).ToString() }, ref whereClause, ref whereArgs) == false)
                        return Failure("LoadJobHeadersForDateAndPNWT", GetLastError());
                }

                string orderByClause = DBDefs.COMMON_FIELD_JOB_ID;

                rowCursor = _iJobHelper.ReadableDatabase.Query(DBDefs.DBTable.DBTableJobHeader, null, whereClause, whereArgs, null, null, orderByClause);

                return true;
            }
            catch (Exception ev)
            {
                return Failure("LoadJobHeadersForDateAndPNWT", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool LoadJobHeadersByPN(DateTime? includeJobsClosedOnDate, ref ICursor rowCursor)
        {
            string whereClause = null;
            string[] whereArgs = null;

            try
            {
                ReconnectInternal();

                // Applies the same optional status filter as LoadJobHeaders, with no date or
                // project restriction.
                if (includeJobsClosedOnDate != null)
                {
                    string jts_NoConnection = ((int)DBDefs.JobTransmitStatus.JobTransmitStatus_NoConnection).ToString();
                    string jobStatusCodeClosed = JobHeader.GetStatusCodeFromJobStatus(JobHeader.JobStatus.JobStatus_Closed);

                    whereClause =
                        "StatusCode != ? OR " +                                                   // Only include jobs which are not closed OR
                        "(StatusCode = ? AND TransmitStatus != ?) OR " +                          // Only include closed jobs which definitely still need to be sent OR
                        "(StatusCode = ? AND TransmitStatus = ? AND FinishTime >= ? AND FinishTime < ?)"; // Include jobs which have completed transmission within the last 24hrs (to stop it disappearing as soon as it has gone)

                    whereArgs = new string[] {
                        jobStatusCodeClosed, jobStatusCodeClosed, jts_NoConnection,
                        jobStatusCodeClosed, jts_NoConnection, DBDefs.DateTimeToLong(includeJobsClosedOnDate.Value.Date).ToString(), 
                            DBDefs.DateTimeToLong(includeJobsClosedOnDate.Value.Date.AddDays(1)).ToString() };
                }

                // Grouped by project number and then job id; rows with a NULL project number come
                // first, because SQLite sorts NULLs before other values in ascending order.
                string orderByClause = DBDefs.COMMON_FIELD_PROJECT_NO + "," + DBDefs.COMMON_FIELD_JOB_ID;

                rowCursor = _iJobHelper.ReadableDatabase.Query(DBDefs.DBTable.DBTableJobHeader, null, whereClause, whereArgs, null, null, orderByClause);

                return true;
            }
            catch (Exception ev)
            {
                return Failure("LoadJobHeadersByPN", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool LoadJobHeadersForDateByPN(DateTime forDate, DateTime? includeJobsClosedOnDate, ref ICursor rowCursor)
        {
            try
            {
                ReconnectInternal();

                string whereClause;
                string[] whereArgs;

                if (includeJobsClosedOnDate == null)
                {
                    whereClause = DBDefs.COMMON_FIELD_PROPOSED_DATE + "=?";
                    whereArgs = new string[] { DBDefs.DateTimeToLong(forDate).ToString() };
                }
                else
                {
                    string jts_NoConnection = ((int)DBDefs.JobTransmitStatus.JobTransmitStatus_NoConnection).ToString();
                    string jobStatusCodeClosed = JobHeader.GetStatusCodeFromJobStatus(JobHeader.JobStatus.JobStatus_Closed);

                    // Same filter and arguments as LoadJobHeadersForDate; only the ordering below
                    // differs.
                    whereClause = DBDefs.COMMON_FIELD_PROPOSED_DATE + "= ? AND (" +
                        "StatusCode != ? OR " +
                        "(StatusCode = ? AND TransmitStatus != ?) OR " +
                        "(StatusCode = ? AND TransmitStatus = ? AND FinishTime >= ? AND FinishTime < ?))";
    
                    whereArgs = new string[] { DBDefs.DateTimeToLong(forDate).ToString(), 
                        jobStatusCodeClosed, jobStatusCodeClosed, jts_NoConnection,
                        jobStatusCodeClosed, jts_NoConnection, DBDefs.DateTimeToLong(includeJobsClosedOnDate.Value.Date).ToString(), 
                            DBDefs.DateTimeToLong(includeJobsClosedOnDate.Value.Date.AddDays(1)).ToString() };
                }

                // Grouped by project number within the chosen date, then by job id.
                string orderByClause = DBDefs.COMMON_FIELD_PROJECT_NO + "," + DBDefs.COMMON_FIELD_JOB_ID;

                rowCursor = _iJobHelper.ReadableDatabase.Query(DBDefs.DBTable.DBTableJobHeader, null, whereClause, whereArgs, null, null, orderByClause);

                return true;
            }
            catch (Exception ev)
            {
                return Failure("LoadJobHeadersForDateByPN", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool LoadJobHeadersForDateByPNWT(DateTime forDate, DateTime? includeJobsClosedOnDate, ref ICursor rowCursor)
        {
            try
            {
                ReconnectInternal();

                string whereClause;
                string[] whereArgs;

                if (includeJobsClosedOnDate == null)
                {
                    whereClause = DBDefs.COMMON_FIELD_PROPOSED_DATE + "=?";
                    whereArgs = new string[] { DBDefs.DateTimeToLong(forDate).ToString() };
                }
                else
                {
                    string jts_NoConnection = ((int)DBDefs.JobTransmitStatus.JobTransmitStatus_NoConnection).ToString();
                    string jobStatusCodeClosed = JobHeader.GetStatusCodeFromJobStatus(JobHeader.JobStatus.JobStatus_Closed);

                    whereClause = DBDefs.COMMON_FIELD_PROPOSED_DATE + "= ? AND (" +
                        "StatusCode != ? OR " +
                        "(StatusCode = ? AND TransmitStatus != ?) OR " +
                        "(StatusCode = ? AND TransmitStatus = ? AND FinishTime >= ? AND FinishTime < ?))";
    
                    whereArgs = new string[] { DBDefs.DateTimeToLong(forDate).ToString(), 
                        jobStatusCodeClosed, jobStatusCodeClosed, jts_NoConnection,
                        jobStatusCodeClosed, jts_NoConnection, DBDefs.DateTimeToLong(includeJobsClosedOnDate.Value.Date).ToString(), 
                            DBDefs.DateTimeToLong(includeJobsClosedOnDate.Value.Date.AddDays(1)).ToString() };
                }

                // Sorted by project, then work type, then job id, giving nested grouping; the
                // filter is identical to LoadJobHeadersForDateByPN.
                string orderByClause = DBDefs.COMMON_FIELD_PROJECT_NO + "," + DBDefs.COMMON_FIELD_WORK_TYPE + "," + DBDefs.COMMON_FIELD_JOB_ID;

                rowCursor = _iJobHelper.ReadableDatabase.Query(DBDefs.DBTable.DBTableJobHeader, null, whereClause, whereArgs, null, null, orderByClause);

                return true;
            }
            catch (Exception ev)
            {
                return Failure("LoadJobHeadersForDateByPNWT", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool LoadJobHeadersForStatus(string jobStatus, int jobTransmitStatus, ref ICursor rowCursor)
        {
            try
            {
                ReconnectInternal();

                // Both conditions must hold; jobStatus is compared as the stored status code text
                // and the transmit status integer is bound as its decimal text.
                string whereClause = DBDefs.COMMON_FIELD_STATUS_CODE + "=? AND " + DBDefs.COMMON_FIELD_TRANSMIT_STATUS + "=?";
                string[] whereArgs = { jobStatus, jobTransmitStatus.ToString() };
                string orderByClause = DBDefs.COMMON_FIELD_JOB_ID;

                rowCursor = _iJobHelper.ReadableDatabase.Query(DBDefs.DBTable.DBTableJobHeader, null, whereClause, whereArgs, null, null, orderByClause);

                return true;
            }
            catch (Exception ev)
            {
                return Failure("LoadJobHeadersForStatus", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool LoadJobHeadersForTransmitStatus(int jobTransmitStatus, ref ICursor rowCursor)
        {
            try
            {
                ReconnectInternal();

                // Filters on transmit status alone, across every job status, ordered by job id.
                string whereClause = DBDefs.COMMON_FIELD_TRANSMIT_STATUS + "=?";
                string[] whereArgs = { jobTransmitStatus.ToString() };
                string orderByClause = DBDefs.COMMON_FIELD_JOB_ID;

                rowCursor = _iJobHelper.ReadableDatabase.Query(DBDefs.DBTable.DBTableJobHeader, null, whereClause, whereArgs, null, null, orderByClause);

                return true;
            }
            catch (Exception ev)
            {
                return Failure("LoadJobHeadersForTransmitStatus", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool LoadJobHeadersForTransmitStatusesAndFinishTimeWindow(int[] transmitStatuses, DateTime dtFrom, DateTime dtTo, ref ICursor rowCursor)
        {
            try
            {
                ReconnectInternal();

                string whereClause = null;
                List<string> whereArgs = new List<string>();

                // Builds one transmit status =? term per array entry, joined by OR, and adds each
                // value to the argument list in the same order. Example: statuses {1, 3} give two
                // terms joined by OR, with arguments 1 and 3.
                for (int i = 0; i < transmitStatuses.Length; i++)
                {
                    if (i != 0)
                        whereClause += " OR ";
                    whereClause += DBDefs.COMMON_FIELD_TRANSMIT_STATUS + "=?";

                    whereArgs.Add(transmitStatuses[i].ToString());
                }

                // The two date values are appended after the status values because their ? marks
                // come after all the status terms in the final clause.
                whereArgs.Add(DBDefs.DateTimeToLong(dtFrom).ToString());
                whereArgs.Add(DBDefs.DateTimeToLong(dtTo).ToString());

                // Keeps rows whose finish time is before dtFrom or after dtTo, that is outside the
                // range from dtFrom to dtTo inclusive; a NULL finish time fails both tests and is
                // left out. With an empty status array the first parentheses are empty, SQLite
                // rejects the statement and the catch returns the Failure result.
                whereClause = "(" + whereClause + ") AND (" + DBDefs.COMMON_FIELD_FINISH_TIME + "<? OR " + DBDefs.COMMON_FIELD_FINISH_TIME + ">?)";

                string[] whereArgsArray = whereArgs.ToArray();

                string orderByClause = DBDefs.COMMON_FIELD_JOB_ID;

                rowCursor = _iJobHelper.ReadableDatabase.Query(DBDefs.DBTable.DBTableJobHeader, null, whereClause, whereArgsArray, null, null, orderByClause);

                return true;
            }
            catch (Exception ev)
            {
                return Failure("LoadJobHeadersForTransmitStatusesAndFinishTimeWindow", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool LoadJobDetail(int jobDetailID, ref ICursor rowCursor)
        {
            try
            {
                ReconnectInternal();

                // Define which row to load
                string whereClause = DBDefs.COMMON_FIELD_ID + "=?";
                string[] whereArgs = { jobDetailID.ToString() };

                // Detail rows are looked up here by their own ID column, returning at most that
                // one detail; LoadJobDetails returns all details of a job.
                rowCursor = _iJobHelper.ReadableDatabase.Query(DBDefs.DBTable.DBTableJobDetail, null, whereClause, whereArgs, null, null, null);

                return true;
            }
            catch (Exception ev)
            {
                return Failure("LoadJobDetail", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool LoadJobDetails(string jobCode, string deferLoadJobItemType, byte deferLoadValuePlaceholder, ref ICursor rowCursor)
        {
            try
            {
                ReconnectInternal();
                string sqlStatement;
                string[] selectionArgs;

                // Two query shapes share the one RawQuery call below; which one runs depends only
                // on whether a deferred job item type is supplied.
                if (deferLoadJobItemType == null)
                {   // Just join the tables and return the value as is, not substituting in externally stored data
                    // Joins only the header table, to go from the job code to its JobID; every
                    // detail column comes back unchanged, ordered by detail ID.
                    sqlStatement = "SELECT JTJobDetails.* FROM JTJobDetails INNER JOIN JTJobHeader ON JTJobDetails.JobID=JTJobHeader.JobID WHERE JTJobHeader.JobCode=? ORDER BY ID";
                    selectionArgs = new string[] { jobCode };
                }
                else
                {   // join the tables and determine the job item type of each detail and place the deferLoadHash if found, otherwise return the value as is (normally this just the value which was downloaded when externally done)
                    // Lists the detail columns one by one instead of using *, so that ItemValue
                    // can be replaced by a CASE expression aliased back to the same name, keeping
                    // the same column names as the plain query. Slot {14} is the literal
                    // JobActionValues column and {25} is the placeholder byte as two hex digits,
                    // so 255 becomes X'FF', a one-byte blob.
                    sqlStatement = string.Format("SELECT {0}.{3}, {0}.{4}, {0}.{5}, {0}.{6}, {0}.{7}, {0}.{8}, {0}.{9}, {0}.{10}, {0}.{11}, " +
                        "CASE WHEN {2}.{24}=? AND {0}.{12} IS NOT NULL THEN X'{25}' ELSE {0}.{12} END {12}, {0}.{13}, {0}.{14}, {0}.{15}, {0}.{16}, {0}.{17}, {0}.{18}, {0}.{19}, {0}.{20} " +
                        "FROM {0} INNER JOIN {1} ON {0}.{4}={1}.{21} INNER JOIN {2} ON {0}.{5}={2}.{23} " +
                        "WHERE {1}.{22}=? " +
                        "ORDER BY {0}.{3}",
                        DBDefs.DBTable.DBTableJobDetail, DBDefs.DBTable.DBTableJobHeader, DBDefs.DBTable.DBTableJobItems, DBDefs.COMMON_FIELD_ID, 
                        DBDefs.COMMON_FIELD_JOB_ID, DBDefs.COMMON_FIELD_JOB_ITEM_ID, DBDefs.COMMON_FIELD_GROUP_ID, DBDefs.COMMON_FIELD_MANDATORY, 
                        DBDefs.COMMON_FIELD_MIN_VALUE, DBDefs.COMMON_FIELD_MAX_VALUE, DBDefs.COMMON_FIELD_DETAIL_DEPENDANCY, DBDefs.COMMON_FIELD_DEPENDANCY_VALUE, 
                        DBDefs.COMMON_FIELD_ITEM_VALUE, DBDefs.COMMON_FIELD_NOTES, "JobActionValues", DBDefs.COMMON_FIELD_MIN_LENGTH, 
                        DBDefs.COMMON_FIELD_MAX_LENGTH, DBDefs.COMMON_FIELD_FORMAT_EXPRESSION, DBDefs.COMMON_FIELD_FORMAT_HELPER, 
                        DBDefs.COMMON_FIELD_VALUE_LAST_CHANGED, DBDefs.COMMON_FIELD_DATA_INPUT_SOURCE, DBDefs.COMMON_FIELD_JOB_ID, DBDefs.COMMON_FIELD_JOB_CODE, 
                        DBDefs.COMMON_FIELD_JOB_ITEM_ID, DBDefs.COMMON_FIELD_TYPE, deferLoadValuePlaceholder.ToString("X2"));
                    // A value is swapped for the blob only when its job item's type equals the
                    // deferred type and the value is not NULL. This shape also inner-joins job
                    // items, so a detail whose JobItemID has no job item row is left out here
                    // though the plain query returns it. Arguments follow the ? order in the text:
                    // type first, then job code.
                    selectionArgs = new string[] { deferLoadJobItemType, jobCode };
                }

                // Both shapes bind their arguments here and hand back an open cursor the caller
                // must close.
                rowCursor = _iJobHelper.ReadableDatabase.RawQuery(sqlStatement, selectionArgs);

                return true;
            }
            catch (Exception ev)
            {
                return Failure("LoadJobDetails", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool LoadJobDetailsToView(string jobCode, ref ICursor rowCursor)
        {
            try
            {
                ReconnectInternal();

                return true;
            }
            catch (Exception ev)
            {
                return Failure("LoadJobDetailsToView", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool LoadJobTemplateHeaders(ref ICursor rowCursor)
        {
            try
            {
                ReconnectInternal();

                // Only templates with Enabled=1 are listed, in no set order; disabled templates
                // can still be loaded singly by id or by code.
                string whereClause = "Enabled=?";
                string[] whereArgs = { "1" };

                rowCursor = _iJobHelper.ReadableDatabase.Query(DBDefs.DBTable.DBTableJobTemplates, null, whereClause, whereArgs, null, null, null);

                return true;
            }
            catch (Exception ev)
            {
                return Failure("LoadJobTemplateHeaders", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool LoadJobTemplateHeader(int templateID, ref ICursor rowCursor)
        {
            try
            {
                ReconnectInternal();

                // Define which row to load
                string whereClause = DBDefs.COMMON_FIELD_ID + "=?";
                string[] whereArgs = { templateID.ToString() };

                // Matches the template's ID column, so at most one row is expected; an unknown id
                // gives an empty cursor and a true result.
                rowCursor = _iJobHelper.ReadableDatabase.Query(DBDefs.DBTable.DBTableJobTemplates, null, whereClause, whereArgs, null, null, null);

                return true;
            }
            catch (Exception ev)
            {
                return Failure("LoadJobTemplateHeaders", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool LoadJobTemplateHeader(string templateCode, ref ICursor rowCursor)
        {
            try
            {
                ReconnectInternal();

                // Define which row to load
                string whereClause = DBDefs.COMMON_FIELD_CODE + "=?";
                // Loads a template by its code, the same Code column DoesJobTemplateExist checks,
                // regardless of the Enabled flag.
                string[] whereArgs = { templateCode };

                rowCursor = _iJobHelper.ReadableDatabase.Query(DBDefs.DBTable.DBTableJobTemplates, null, whereClause, whereArgs, null, null, null);

                return true;
            }
            catch (Exception ev)
            {
                return Failure("LoadJobTemplateHeaders", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool LoadJobTemplateDetails(int templateID, ref ICursor rowCursor)
        {
            try
            {
                ReconnectInternal();

                // Define which row to load
                string whereClause = DBDefs.COMMON_FIELD_JOB_TEMPLATE_ID + "=?";
                // Details belong to a template through the job template id column, the same column
                // DeleteJobTemplateDetails clears.
                string[] whereArgs = { templateID.ToString() };

                rowCursor = _iJobHelper.ReadableDatabase.Query(DBDefs.DBTable.DBTableJobTemplateDetail, null, whereClause, whereArgs, null, null, null);

                return true;
            }
            catch (Exception ev)
            {
                return Failure("LoadJobTemplateDetails", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool LoadDocument(string filename, ref ICursor rowCursor)
        {
            try
            {
                ReconnectInternal();

                // Define which row to load
                string whereClause = "Name=?";
                // Looks up a document row by Name; this is the key DoesDocumentExist and
                // UpdateDocument use as well.
                string[] whereArgs = { filename };

                rowCursor = _iJobHelper.ReadableDatabase.Query(DBDefs.DBTable.DBTableDocuments, null, whereClause, whereArgs, null, null, null);

                return true;
            }
            catch (Exception ev)
            {
                return Failure("LoadDocument", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool LoadJobDocuments(int jobID, ref ICursor rowCursor)
        {
            try
            {
                ReconnectInternal();

                // Define which row to load
                string whereClause = DBDefs.COMMON_FIELD_JOB_ID + "=?";
                // Returns the rows of the job documents table for one job, the table
                // InsertJobDocumentLink writes and DeleteJobDocumentLinks clears.
                string[] whereArgs = { jobID.ToString() };

                rowCursor = _iJobHelper.ReadableDatabase.Query(DBDefs.DBTable.DBTableJobDocuments, null, whereClause, whereArgs, null, null, null);

                return true;
            }
            catch (Exception ev)
            {
                return Failure("LoadJobDocuments", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool LoadJobTemplateDocuments(int templateID, ref ICursor rowCursor)
        {
            try
            {
                ReconnectInternal();

                // Define which row to load
                string whereClause = DBDefs.COMMON_FIELD_JOB_TEMPLATE_ID + "=?";
                // Template counterpart of LoadJobDocuments, keyed on the job template id column.
                string[] whereArgs = { templateID.ToString() };

                rowCursor = _iJobHelper.ReadableDatabase.Query(DBDefs.DBTable.DBTableJobTemplateDocuments, null, whereClause, whereArgs, null, null, null);

                return true;
            }
            catch (Exception ev)
            {
                return Failure("LoadJobTemplateDocuments", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool LoadListHeader(int listID, ref ICursor rowCursor)
        {
            try
            {
                ReconnectInternal();

                // Define which row to load
                string whereClause = DBDefs.COMMON_FIELD_LIST_ID + "=?";
                // Loads a list by its numeric id; LoadListItems and LoadListItem take the same id.
                string[] whereArgs = { listID.ToString() };

                rowCursor = _iJobHelper.ReadableDatabase.Query(DBDefs.DBTable.DBTableLists, null, whereClause, whereArgs, null, null, null);

                return true;
            }
            catch (Exception ev)
            {
                return Failure("LoadListHeader", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool LoadListHeader(string listCode, ref ICursor rowCursor)
        {
            try
            {
                ReconnectInternal();

                // Loads a list by its ListCode, matching the check made by DoesListExist.
                string whereClause = "ListCode=?";
                string[] whereArgs = { listCode };

                rowCursor = _iJobHelper.ReadableDatabase.Query(DBDefs.DBTable.DBTableLists, null, whereClause, whereArgs, null, null, null);

                return true;
            }
            catch (Exception ev)
            {
                return Failure("LoadListHeader", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool LoadListItem(int listID, string listItemCode, ref ICursor rowCursor)
        {
            try
            {
                ReconnectInternal();

                // Define which rows to load
                string whereClause = DBDefs.COMMON_FIELD_LIST_ID + "=? AND " + DBDefs.COMMON_FIELD_LIST_ITEM_CODE + "=?";
                // Both the list id and the item code must match, so an item with the same code in
                // another list is not returned.
                string[] whereArgs = { listID.ToString(), listItemCode };

                rowCursor = _iJobHelper.ReadableDatabase.Query(DBDefs.DBTable.DBTableListItem, null, whereClause, whereArgs, null, null, null);

                return true;
            }
            catch (Exception ev)
            {
                return Failure("LoadListItem", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool LoadListItems(int listID, bool getDisabledItems, ref ICursor rowCursor)
        {
            try
            {
                ReconnectInternal();

                // Define which rows to load
                string whereClause = DBDefs.COMMON_FIELD_LIST_ID + "=?";
                string[] whereArgs;

                // When disabled items are not wanted, an Enabled test is added and its value 1
                // bound as a second argument; otherwise every item of the list is returned.
                if (!getDisabledItems)
                {
                    whereClause += " AND " + DBDefs.COMMON_FIELD_ENABLED + "=?";
                    whereArgs = new string[] { listID.ToString(), "1" };
                }
                else
                {
                    whereArgs = new string[] { listID.ToString() };
                }

                // Items come back in the order of their OrderNo column.
                string orderByClause = DBDefs.COMMON_FIELD_ORDER_NO;

                rowCursor = _iJobHelper.ReadableDatabase.Query(DBDefs.DBTable.DBTableListItem, null, whereClause, whereArgs, null, null, orderByClause);

                return true;
            }
            catch (Exception ev)
            {
                return Failure("LoadJobDetailsToView", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool LoadJobItem(string jobItemCode, ref ICursor rowCursor)
        {
            try
            {
                ReconnectInternal();

                // Define which row to load
                string whereClause = DBDefs.COMMON_FIELD_JOB_ITEM_CODE + "=?";
                // Loads a job item by its code; the numeric id used by UpdateJobItem is in the
                // returned row.
                string[] whereArgs = { jobItemCode };

                rowCursor = _iJobHelper.ReadableDatabase.Query(DBDefs.DBTable.DBTableJobItems, null, whereClause, whereArgs, null, null, null);

                return true;
            }
            catch (Exception ev)
            {
                return Failure("LoadJobItem", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool LoadGroup(string groupCode, ref ICursor rowCursor)
        {
            try
            {
                ReconnectInternal();

                // Define which row to load
                string whereClause = DBDefs.COMMON_FIELD_CODE + "=?";
                // Loads a group by its code, the same column DoesGroupExist matches.
                string[] whereArgs = { groupCode };

                rowCursor = _iJobHelper.ReadableDatabase.Query(DBDefs.DBTable.DBTableGroups, null, whereClause, whereArgs, null, null, null);

                return true;
            }
            catch (Exception ev)
            {
                return Failure("LoadGroup", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool LoadClosedActionsByTransmitStatus(ref ICursor rowCursor, TransmitStatus transmitStatus)
        {
            try
            {
                ReconnectInternal();

                // Define which row to load
                string whereClause = DBDefs.COMMON_FIELD_STATUS + "=? AND " + DBDefs.COMMON_FIELD_CLOSED_TRANSMIT_STATUS + "=?";
                // Status is compared with the literal 2 and the closed transmit status with the
                // enum's integer value, both bound as text; in this method the cursor parameter
                // comes before the status.
                string[] whereArgs = { "2", ((int)transmitStatus).ToString() };

                rowCursor = _iJobHelper.ReadableDatabase.Query(DBDefs.DBTable.DBTableJobAction, null, whereClause, whereArgs, null, null, null);

                return true;
            }
            catch (Exception ev)
            {
                return Failure("LoadClosedActionsByTransmitStatus", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool LoadJobAction(string actionReference, ref ICursor rowCursor)
        {
            try
            {
                ReconnectInternal();

                // Define which row to load
                string whereClause = DBDefs.COMMON_FIELD_ACTION_REFERENCE + "=?";
                // Finds actions by their action reference, the only lookup here that does not use
                // a numeric id.
                string[] whereArgs = { actionReference };

                rowCursor = _iJobHelper.ReadableDatabase.Query(DBDefs.DBTable.DBTableJobAction, null, whereClause, whereArgs, null, null, null);

                return true;
            }
            catch (Exception ev)
            {
                return Failure("LoadJobAction", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool LoadJobActions(int ID, bool isJobID, ref ICursor rowCursor)
        {
            try
            {
                ReconnectInternal();

                // Define which rows to load
                string whereClause;
                // isJobID picks the column the single id is matched against: the job id column for
                // all actions of a job, or the job detail id column for the actions of one detail,
                // which is the same query LoadJobActionsFromJobDetail runs.
                if (isJobID)
                { // Load Job Actions for the given Job ID
                    whereClause = DBDefs.COMMON_FIELD_JOB_ID + "=?";
                }
                else
                {   // Load Job Actions for the given Job Detail ID
                    whereClause = DBDefs.COMMON_FIELD_JOB_DETAIL_ID + "=?";
                }
                string[] whereArgs = { ID.ToString() };

                rowCursor = _iJobHelper.ReadableDatabase.Query(DBDefs.DBTable.DBTableJobAction, null, whereClause, whereArgs, null, null, null);

                return true;
            }
            catch (Exception ev)
            {
                return Failure("LoadJobActions", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool LoadJobActionsByTransmmitStatus(int transmitStatus, ref ICursor rowCursor)
        {
            try
            {
                ReconnectInternal();

                // Define which rows to load
                string whereClause = DBDefs.COMMON_FIELD_RAISED_TRANSMIT_STATUS + "=?";
                // Filters on the raised transmit status column, not the closed one used by
                // LoadClosedActionsByTransmitStatus.
                string[] whereArgs = { transmitStatus.ToString() };

                rowCursor = _iJobHelper.ReadableDatabase.Query(DBDefs.DBTable.DBTableJobAction, null, whereClause, whereArgs, null, null, null);

                return true;
            }
            catch (Exception ev)
            {
                return Failure("LoadJobActions", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool LoadJobActionsFromJobDetail(int jobDetailID, ref ICursor rowCursor)
        {
            try
            {
                ReconnectInternal();

                // Define which rows to load
                string whereClause = DBDefs.COMMON_FIELD_JOB_DETAIL_ID + "=?";
                // Returns every action attached to one job detail, in no set order.
                string[] whereArgs = { jobDetailID.ToString() };

                rowCursor = _iJobHelper.ReadableDatabase.Query(DBDefs.DBTable.DBTableJobAction, null, whereClause, whereArgs, null, null, null);

                return true;
            }
            catch (Exception ev)
            {
                return Failure("LoadJobActionsFromJobDetail", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool LoadJobActionSummary(int jobID, ref ICursor rowCursor)
        {
            try
            {
                ReconnectInternal();

                string sqlStatement;
                // Table names with a trailing dot, put in front of each column name so every
                // column in the joins is qualified and no name is ambiguous.
                string dbTableJobDetail = DBDefs.DBTable.DBTableJobDetail + ".";
                string dbTableJobItem = DBDefs.DBTable.DBTableJobItems + ".";
                string dbTableJobAction = DBDefs.DBTable.DBTableJobAction + ".";

                // Each action is joined to its detail and that detail's job item to get the item
                // id and description; an action whose detail or item is missing drops out, as
                // those joins are inner. The priority lookup is a left outer join on the
                // non-conformance priority code, and IFNULL gives an empty string when nothing
                // matches.
                sqlStatement = "SELECT DISTINCT " +
                    dbTableJobAction + DBDefs.COMMON_FIELD_ID + "," +
                    dbTableJobAction + DBDefs.COMMON_FIELD_JOB_ID + "," +
                    dbTableJobAction + DBDefs.COMMON_FIELD_JOB_DETAIL_ID + "," +
                    dbTableJobAction + DBDefs.COMMON_FIELD_DATE_RAISED + "," +
                    dbTableJobAction + DBDefs.COMMON_FIELD_CLOSED_TRANSMIT_STATUS + "," +
                    dbTableJobAction + DBDefs.COMMON_FIELD_RAISED_TRANSMIT_STATUS + "," +
                    dbTableJobAction + DBDefs.COMMON_FIELD_STATUS + "," +
                    "IFNULL(Priority.Value,'') AS " + DBDefs.COMMON_FIELD_VALUE + " ," +
                    dbTableJobAction + DBDefs.COMMON_FIELD_ACTION_REFERENCE + "," +
                    dbTableJobDetail + DBDefs.COMMON_FIELD_JOB_ITEM_ID + "," +
                    dbTableJobItem + DBDefs.COMMON_FIELD_DESCRIPTION +
                    " FROM JTJobActions" +
                    " INNER JOIN JTJobDetails ON " + dbTableJobAction + DBDefs.COMMON_FIELD_JOB_DETAIL_ID + " = " + dbTableJobDetail + DBDefs.COMMON_FIELD_ID +
                    " INNER JOIN JTJobItems ON " + dbTableJobDetail + DBDefs.COMMON_FIELD_JOB_ITEM_ID + " = " + dbTableJobItem + DBDefs.COMMON_FIELD_JOB_ITEM_ID +
                    // Note the following command works even if the action has no nonconformancecode
                    " LEFT OUTER JOIN (SELECT JTBasicListItems.Code, JTBasicListItems.Value FROM JTBasicListItems INNER JOIN JTBasicListTypes ON JTBasicListItems.BasicListTypeID = JTBasicListTypes.ID WHERE JTBasicListTypes.BasicListType = '" + DBDefs.strBasicListTypes[(int)Model.BasicList.BasicListType.NonConfPriority] + "') " +
                    " AS  Priority ON JTJobActions.NonConfPriorityCode = Priority.Code WHERE " + dbTableJobAction + DBDefs.COMMON_FIELD_JOB_ID + " = " + jobID.ToString() +
                    " ORDER BY " + dbTableJobDetail + DBDefs.COMMON_FIELD_ID
                    ;

                // jobID and the basic list type name are written straight into the SQL text, so
                // nothing is bound. DISTINCT merges identical rows, but an action whose code
                // matched two priority items with different values would appear once for each
                // value. Rows come ordered by detail id.
                rowCursor = _iJobHelper.ReadableDatabase.RawQuery(sqlStatement, null);

                return true;
            }
            catch (Exception ev)
            {
                return Failure("LoadJobActionSummary", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool LoadPresetCategory(string presetCategoryCode, ref ICursor rowCursor)
        {
            try
            {
                ReconnectInternal();

                // Define which row to load
                string whereClause = DBDefs.COMMON_FIELD_CODE + "=?";
                // Loads a preset category by its Code, the same value LoadPresetListItems binds to
                // choose a category.
                string[] whereArgs = { presetCategoryCode };

                rowCursor = _iJobHelper.ReadableDatabase.Query(DBDefs.DBTable.DBTablePresetCategory, null, whereClause, whereArgs, null, null, null);

                return true;
            }
            catch (Exception ev)
            {
                return Failure("LoadPresetCategory", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool LoadCacheType(string cacheTypeCode, ref ICursor rowCursor)
        {
            try
            {
                ReconnectInternal();

                // Define which row to load
                string whereClause = "CacheType=?";
                // Matches the CacheType column with the code as text; DeleteCacheData later works
                // with a numeric cache type id instead.
                string[] whereArgs = { cacheTypeCode };

                rowCursor = _iJobHelper.ReadableDatabase.Query(DBDefs.DBTable.DBTableCacheTypes, null, whereClause, whereArgs, null, null, null);

                return true;
            }
            catch (Exception ev)
            {
                return Failure("LoadCacheType", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool LoadBasicListType(string basicListType, ref ICursor rowCursor)
        {
            try
            {
                ReconnectInternal();

                string whereClause = DBDefs.COMMON_FIELD_BASIC_LIST_TYPE + "=?";
                // Loads the basic list type whose BasicListType column equals the given name.
                string[] whereArgs = { basicListType };

                rowCursor = _iJobHelper.ReadableDatabase.Query(DBDefs.DBTable.DBTableBasicListTypes, null, whereClause, whereArgs, null, null, null);

                return true;
            }
            catch (Exception ev)
            {
                return Failure("LoadBasicListType", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool LoadBasicListItem(string basicListTypeCode, string basicListItemCode, ref ICursor rowCursor)
        {
            try
            {
                ReconnectInternal();

                // Finds an item by its type's code rather than its type id: items join types where
                // the item's type id equals the type's ID, then the type's BasicListType and the
                // item's Code must both match. The two codes are bound in that order, type first.
                string sqlStatement = string.Format("SELECT {0}.* FROM {1} INNER JOIN {2} ON {3}.{4}={5}.{6} WHERE {7}.{8}=? AND {9}.{10}=?", 
                        DBDefs.DBTable.DBTableBasicListItems, DBDefs.DBTable.DBTableBasicListItems, DBDefs.DBTable.DBTableBasicListTypes, DBDefs.DBTable.DBTableBasicListItems,
                            DBDefs.COMMON_FIELD_BASIC_LIST_TYPE_ID, DBDefs.DBTable.DBTableBasicListTypes, DBDefs.COMMON_FIELD_ID, DBDefs.DBTable.DBTableBasicListTypes,
                            DBDefs.COMMON_FIELD_BASIC_LIST_TYPE, DBDefs.DBTable.DBTableBasicListItems, DBDefs.COMMON_FIELD_CODE);

                rowCursor = _iJobHelper.ReadableDatabase.RawQuery(sqlStatement, new string[] { basicListTypeCode, basicListItemCode });

                return true;
            }
            catch (Exception ev)
            {
                return Failure("LoadBasicListItem", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool LoadBasicListItems(string basicListTypeCode, int enabled, ref ICursor rowCursor)
        {
            try
            {
                ReconnectInternal();

                // Define which rows to load

                string sqlStatement = string.Format("SELECT {0}.* FROM {1} INNER JOIN {2} ON {3}.{4}={5}.{6} " +
                    "WHERE {7}.{8}=? AND {9}.{10}={11} ORDER BY {12}.{13}", 
                        DBDefs.DBTable.DBTableBasicListItems, DBDefs.DBTable.DBTableBasicListItems, DBDefs.DBTable.DBTableBasicListTypes, DBDefs.DBTable.DBTableBasicListItems,
                            DBDefs.COMMON_FIELD_BASIC_LIST_TYPE_ID, DBDefs.DBTable.DBTableBasicListTypes, DBDefs.COMMON_FIELD_ID, DBDefs.DBTable.DBTableBasicListTypes,
                            DBDefs.COMMON_FIELD_BASIC_LIST_TYPE, DBDefs.DBTable.DBTableBasicListItems, DBDefs.COMMON_FIELD_ENABLED, enabled.ToString(),
                            DBDefs.DBTable.DBTableBasicListItems, DBDefs.COMMON_FIELD_ORDER_NO);

                // Only the type code is bound; enabled is formatted into the text as an integer,
                // so passing 1 returns items whose Enabled column is 1, ordered by OrderNo.
                rowCursor = _iJobHelper.ReadableDatabase.RawQuery(sqlStatement, new string[] { basicListTypeCode });

                return true;
            }
            catch (Exception ev)
            {
                return Failure("LoadBasicListItems", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool LoadBasicListItems(string basicListTypeCode, int enabled, int isDefault, ref ICursor rowCursor)
        {
            try
            {
                ReconnectInternal();

                // Define which rows to load

                string sqlStatement = string.Format("SELECT {0}.* FROM {1} INNER JOIN {2} ON {3}.{4}={5}.{6} " +
                    "WHERE {7}.{8}=? AND {9}.{10}={11} AND {12}.{13}={14} ORDER BY {15}.{16}", 
                        DBDefs.DBTable.DBTableBasicListItems, DBDefs.DBTable.DBTableBasicListItems, DBDefs.DBTable.DBTableBasicListTypes, DBDefs.DBTable.DBTableBasicListItems,
                        DBDefs.COMMON_FIELD_BASIC_LIST_TYPE_ID, DBDefs.DBTable.DBTableBasicListTypes, DBDefs.COMMON_FIELD_ID, DBDefs.DBTable.DBTableBasicListTypes,
                        DBDefs.COMMON_FIELD_BASIC_LIST_TYPE, DBDefs.DBTable.DBTableBasicListItems, DBDefs.COMMON_FIELD_ENABLED, enabled.ToString(),
                        DBDefs.DBTable.DBTableBasicListItems, DBDefs.COMMON_FIELD_IS_DEFAULT, isDefault.ToString(),
                        DBDefs.DBTable.DBTableBasicListItems, DBDefs.COMMON_FIELD_ORDER_NO);

                // Adds an IsDefault test, also formatted in as an integer, on top of the same
                // join, type code and enabled conditions as the three-argument overload.
                rowCursor = _iJobHelper.ReadableDatabase.RawQuery(sqlStatement, new string[] { basicListTypeCode });

                return true;
            }
            catch (Exception ev)
            {
                return Failure("LoadBasicListItems", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool LoadPresetListItems(string presetCategoryCode, int enabled, int jobItemID, ref ICursor rowCursor)
        {
            try
            {
                ReconnectInternal();

                // Define which rows to load

                string sqlStatement = string.Format("SELECT {0}.{1}, {2}.* FROM {3} " +
                    "INNER JOIN {4} ON {5}.{6}={7}.{8} " +
                    "INNER JOIN {9} ON {10}.{11}={12}.{13} " +
                    "WHERE {14}.{15}={16} AND {17}.{18}=? AND {19}.{20}={21} " +
                    "ORDER BY {22}.{23}", 
                        DBDefs.DBTable.DBTablePresetCategory, DBDefs.COMMON_FIELD_CODE, DBDefs.DBTable.DBTableListItem, 
                        DBDefs.DBTable.DBTableListItem, DBDefs.DBTable.DBTableJobItemPreset, DBDefs.DBTable.DBTableListItem, 
                        DBDefs.COMMON_FIELD_LIST_ID, DBDefs.DBTable.DBTableJobItemPreset, DBDefs.COMMON_FIELD_PRESET_LIST_ID,
                        DBDefs.DBTable.DBTablePresetCategory, DBDefs.DBTable.DBTableJobItemPreset, DBDefs.COMMON_FIELD_CATEGORY_ID,
                        DBDefs.DBTable.DBTablePresetCategory, DBDefs.COMMON_FIELD_ID, DBDefs.DBTable.DBTableJobItemPreset, 
                        DBDefs.COMMON_FIELD_JOB_ITEM_ID, jobItemID.ToString(), DBDefs.DBTable.DBTablePresetCategory, DBDefs.COMMON_FIELD_CODE, 
                        DBDefs.DBTable.DBTableListItem, DBDefs.COMMON_FIELD_ENABLED, enabled.ToString(),
                        DBDefs.DBTable.DBTableListItem, DBDefs.COMMON_FIELD_ORDER_NO);


                // List items come from the list named by a preset link's PresetListID; the link
                // must belong to jobItemID and its category's Code must equal the bound
                // presetCategoryCode. jobItemID and enabled are formatted in as integers; each row
                // carries the category code first, then all list item columns, ordered by the
                // items' OrderNo.
                rowCursor = _iJobHelper.ReadableDatabase.RawQuery(sqlStatement, new string[] { presetCategoryCode });

                return true;
            }
            catch (Exception ev)
            {
                return Failure("LoadPresetListItems", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool LoadJobAbortInfo(int jobID, ref ICursor rowCursor)
        {
            try
            {
                ReconnectInternal();

                // Define which row to load
                string whereClause = DBDefs.COMMON_FIELD_JOB_ID + "=?";
                // Abort info rows are read per job id, the same key InsertAbortInfo rows are
                // expected to carry.
                string[] whereArgs = { jobID.ToString() };

                rowCursor = _iJobHelper.ReadableDatabase.Query(DBDefs.DBTable.DBTableJobAbortInfo, null, whereClause, whereArgs, null, null, null);

                return true;
            }
            catch (Exception ev)
            {
                return Failure("LoadJobAbortInfo", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool LoadUsedJobItems(ref ICursor rowCursor)
        {
            try
            {
                ReconnectInternal();

                // Returns each job item referenced by at least one job detail, once, in JobItemID
                // order; the inner join drops items no detail uses, and DISTINCT merges the one
                // row per detail the join would otherwise produce.
                string sqlStatement = "SELECT DISTINCT JTJobItems.JobItemID,JTJobItems.JobItemCode,JTJobItems.Type,JTJobItems.Description,JTJobItems.ListID " +
                    "FROM JTJobItems INNER JOIN JTJobDetails ON " +
                    "JTJobItems.JobItemID = JTJobDetails.JobItemID " +
                    "ORDER BY JTJobItems.JobItemID";

                rowCursor = _iJobHelper.ReadableDatabase.RawQuery(sqlStatement, null);

                return true;
            }
            catch (Exception ev)
            {
                return Failure("LoadUsedJobItems", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool LoadUsedLists(ref ICursor rowCursor)
        {
            try
            {
                ReconnectInternal();

                // Follows details to their job items and those items to lists, so a list appears
                // only when some detail uses an item that points at it; lists reached only through
                // unused items are left out.
                string sqlStatement = "SELECT DISTINCT JTLists.ListID,JTLists.ListCode " +
                    "FROM JTLists INNER JOIN JTJobItems ON " +
                    "JTLists.ListID = JTJobItems.ListID " +
                    "INNER JOIN JTJobDetails ON " +
                    "JTJobDetails.JobItemID = JTJobItems.JobItemID " +
                    "ORDER BY JTLists.ListID";

                rowCursor = _iJobHelper.ReadableDatabase.RawQuery(sqlStatement, null);

                return true;
            }
            catch (Exception ev)
            {
                return Failure("LoadUsedLists", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool LoadUsedGroups(ref ICursor rowCursor)
        {
            try
            {
                ReconnectInternal();

                // The correlated EXISTS tests each group once for any detail carrying its ID, so
                // no DISTINCT is needed and all group columns can be selected.
                string sqlStatement = "SELECT * FROM JTGroups WHERE EXISTS (SELECT GroupID FROM JTJobDetails WHERE GroupID = JTGroups.ID) " +
                    "ORDER BY JTGroups.ID";

                rowCursor = _iJobHelper.ReadableDatabase.RawQuery(sqlStatement, null);

                return true;
            }
            catch (Exception ev)
            {
                return Failure("LoadUsedGroups", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool ExampleJoin()
        {
            try
            {
                ReconnectInternal();

                return true;
            }
            catch (Exception ev)
            {
                return Failure("ExampleJoin", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool LoadVersion(ref decimal dbVersion)
        {
            try
            {
                ReconnectInternal();

                return true;
            }
            catch (Exception ev)
            {
                return Failure("LoadVersion", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool LoadiJob2Settings(ref ICursor rowCursor)
        {
            try
            {
                ReconnectInternal();

                // Returns every row of the main settings table; UpdateMainSetting addresses these
                // rows individually by Name.
                rowCursor = _iJobHelper.ReadableDatabase.Query(DBDefs.DBTable.DBTableSTSettings, null, null, null, null, null, null);

                return true;
            }
            catch (Exception ev)
            {
                return Failure("LoadiJob2Settings", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool LoadAutoNumber(ref ICursor rowCursor)
        {
            try
            {
                ReconnectInternal();

                // Whole-table read of the job auto number settings, the same rows
                // UpdateJobRefAutoNumber changes all at once.
                rowCursor = _iJobHelper.ReadableDatabase.Query(DBDefs.DBTable.DBTableJTAutoNumber, null, null, null, null, null, null);

                return true;
            }
            catch (Exception ev)
            {
                return Failure("LoadAutoNumber", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool LoadActionAutoNumber(ref ICursor rowCursor)
        {
            try
            {
                ReconnectInternal();

                // Whole-table read of the action auto number settings, the counterpart of
                // LoadAutoNumber.
                rowCursor = _iJobHelper.ReadableDatabase.Query(DBDefs.DBTable.DBTableJTActionAutoNumber, null, null, null, null, null, null);

                return true;
            }
            catch (Exception ev)
            {
                return Failure("LoadActionAutoNumber", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool LoadPortalSettings(ref ICursor rowCursor)
        {
            try
            {
                ReconnectInternal();

                // Whole-table read of the portal settings; UpdatePortalSettings writes to every
                // row of the same table.
                rowCursor = _iJobHelper.ReadableDatabase.Query(DBDefs.DBTable.DBTablePTSettings, null, null, null, null, null, null);

                return true;
            }
            catch (Exception ev)
            {
                return Failure("LoadPortalSettings", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool LoadDCISSettings(ref ICursor rowCursor)
        {
            try
            {
                ReconnectInternal();

                return true;
            }
            catch (Exception ev)
            {
                return Failure("LoadDCISSettings", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool DoesOutboxMessageExist(string sendReference, ref ICursor rowCursor)
        {
            try
            {
                ReconnectInternal();

                // Define which row to load
                string whereClause = DBDefs.COMMON_FIELD_SEND_REFERENCE + "=?";
                string[] whereArgs = { sendReference };

                // Unlike the other Does... methods this hands back a cursor of matching message
                // ids instead of a bool, so the caller decides existence from its Count and must
                // close it.
                rowCursor = _iJobHelper.ReadableDatabase.Query(DBDefs.DBTable.DBTablePortalOutbox, new string[] { DBDefs.COMMON_FIELD_MESSAGE_ID }, whereClause, whereArgs, null, null, null);

                return true;
            }
            catch (Exception ev)
            {
                return Failure("DoesOutboxMessageExist", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool LoadPortalInboxMessages(ref ICursor rowCursor)
        {
            try
            {
                ReconnectInternal();

                // All inbox rows and columns, oldest first: the messaging client processes the first
                // row and, when that row cannot be read, deletes the first row.
                rowCursor = _iJobHelper.ReadableDatabase.Query(DBDefs.DBTable.DBTablePortalInbox, null, null, null, null, null, DBDefs.COMMON_FIELD_ID);

                return true;
            }
            catch (Exception ev)
            {
                return Failure("LoadPortalInboxMessages", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool UpdatePortalMessageID(ContentValues contentValues)
        {
            try
            {
                ReconnectInternal();

                // Set matching conditions
                string whereClause = "name =?";
                // Targets the sqlite_sequence row whose name is the outbox table; SQLite keeps
                // that table's AUTOINCREMENT counter there.
                string[] whereArgs = { DBDefs.DBTable.DBTablePortalOutbox };

                // Delete the previously stored ID count to avoid a new row being inserted
                _iJobHelper.WritableDatabase.Delete(DBDefs.PRIVATE_DBTABLE_SQLITE_SEQUENCE, whereClause, whereArgs);

                // update the ContentValues object for SQLite table sqlite_sequence table to move the row counter
                _iJobHelper.WritableDatabase.Insert(DBDefs.PRIVATE_DBTABLE_SQLITE_SEQUENCE, null, contentValues);


                // The caller's ContentValues must give the name and seq columns; SQLite then
                // issues the next outbox id as one more than the larger of seq and the highest id
                // in the table. Example: seq 500 with ids up to 12 makes the next id 501. Delete
                // and insert are separate statements, so a failed insert leaves no counter row
                // unless the caller wrapped this in a transaction.
                return true;
            }
            catch (Exception ev)
            {
                return Failure("UpdateMessageID", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool UpdateJobHeader(int jobID, ContentValues contentValues)
        {
            try
            {
                ReconnectInternal();

                // Define which row to update
                string whereClause = DBDefs.COMMON_FIELD_JOB_ID + "=?";
                // Update's affected-row count is not checked, so an id that matches nothing still
                // returns true; only the columns present in contentValues change.
                string[] whereArgs = { jobID.ToString() };

                _iJobHelper.WritableDatabase.Update(DBDefs.DBTable.DBTableJobHeader, contentValues, whereClause, whereArgs);

                return true;
            }
            catch (Exception ev)
            {
                return Failure("UpdateJobHeader", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool UpdateJobHeader(string jobCode, ContentValues contentValues)
        {
            try
            {
                ReconnectInternal();

                string whereClause = "JobCode=?";
                // Every header carrying this job code is updated, so if codes were ever duplicated
                // all of those rows would change together.
                string[] whereArgs = { jobCode };

                _iJobHelper.WritableDatabase.Update(DBDefs.DBTable.DBTableJobHeader, contentValues, whereClause, whereArgs);

                return true;
            }
            catch (Exception ev)
            {
                return Failure("UpdateJobHeader", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool UpdateJobTemplateHeader(int jobTemplateID, ContentValues contentValues)
        {
            try
            {
                ReconnectInternal();

                // Define which row to update
                string whereClause = DBDefs.COMMON_FIELD_ID + "=?";
                // Template headers are updated by their ID column, the id returned by
                // InsertJobTemplateHeader.
                string[] whereArgs = { jobTemplateID.ToString() };

                _iJobHelper.WritableDatabase.Update(DBDefs.DBTable.DBTableJobTemplates, contentValues, whereClause, whereArgs);

                return true;
            }
            catch (Exception ev)
            {
                return Failure("UpdateJobTemplateHeader", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool UpdateDocument(string filename, ContentValues contentValues)
        {
            try
            {
                ReconnectInternal();

                // Define which row to update
                string whereClause = "Name=?";
                // Documents are updated by Name, so a rename means putting the new Name in
                // contentValues while matching on the old filename.
                string[] whereArgs = { filename };

                _iJobHelper.WritableDatabase.Update(DBDefs.DBTable.DBTableDocuments, contentValues, whereClause, whereArgs);

                return true;
            }
            catch (Exception ev)
            {
                return Failure("UpdateDocument", ev);
            }
        }
        //---------------------------------------------------------------------------
        // This is not set up to update durectly on the unique ID - to implement it will be necessary to create a settingID within the column passed
        public bool UpdateMainSetting(string settingName, ContentValues contentValues)
        {
            try
            {
                ReconnectInternal();

                // Define which row to update
                string whereClause = "Name=?";
                // Rows are chosen by setting Name, so one call changes every row that shares that
                // name; a name with no row updates nothing and still returns true.
                string[] whereArgs = { settingName };

                _iJobHelper.WritableDatabase.Update(DBDefs.DBTable.DBTableSTSettings, contentValues, whereClause, whereArgs);

                return true;
            }
            catch (Exception ev)
            {
                return Failure("UpdateMainSetting", ev);
            }
        }
        //---------------------------------------------------------------------------
        // This is not set up to update durectly on the unique ID - to implement it will be necessary to create a settingID within the column passed
        public bool UpdatePortalSettings(ContentValues contentValues)
        {
            try
            {
                ReconnectInternal();

                // No WHERE clause: the values are written to every row of the portal settings
                // table, and an empty table is left empty.
                _iJobHelper.WritableDatabase.Update(DBDefs.DBTable.DBTablePTSettings, contentValues, null, null);

                return true;
            }
            catch (Exception ev)
            {
                return Failure("UpdatePortalSettings", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool UpdateJobDetail(int jobDetailID, ContentValues contentValues)
        {
            try
            {
                ReconnectInternal();

                // Define which row to update
                string whereClause = DBDefs.COMMON_FIELD_ID + "=?";
                // Updates a single detail by its ID column, the same key LoadJobDetail reads.
                string[] whereArgs = { jobDetailID.ToString() };

                _iJobHelper.WritableDatabase.Update(DBDefs.DBTable.DBTableJobDetail, contentValues, whereClause, whereArgs);

                return true;
            }
            catch (Exception ev)
            {
                return Failure("UpdateJobDetail", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool UpdateJobRefAutoNumber(ContentValues contentValues)
        {
            try
            {
                ReconnectInternal();

                // Every row of the job auto number table is updated; with no row present nothing
                // changes and true is still returned, so DoAutoNumberSettingsExist and
                // InsertAutoNumberSettings come first.
                _iJobHelper.WritableDatabase.Update(DBDefs.DBTable.DBTableJTAutoNumber, contentValues, null, null);

                return true;
            }
            catch (Exception ev)
            {
                return Failure("UpdateJobRefAutoNumber", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool UpdateJobActionRefAutoNumber(ContentValues contentValues)
        {
            try
            {
                ReconnectInternal();

                // Every row of the action auto number table is updated; as with the job counter,
                // the row must already exist or the change is lost silently.
                _iJobHelper.WritableDatabase.Update(DBDefs.DBTable.DBTableJTActionAutoNumber, contentValues, null, null);

                return true;
            }
            catch (Exception ev)
            {
                return Failure("UpdateJobActionRefAutoNumber", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool UpdateJobItem(int jobItemID, ContentValues contentValues)
        {
            try
            {
                ReconnectInternal();

                // Define which row to update
                string whereClause = DBDefs.COMMON_FIELD_JOB_ITEM_ID + "=?";
                // Job items are keyed here by JobItemID, while the detail, group, basic list item
                // and action tables are updated by their ID column.
                string[] whereArgs = { jobItemID.ToString() };

                _iJobHelper.WritableDatabase.Update(DBDefs.DBTable.DBTableJobItems, contentValues, whereClause, whereArgs);

                return true;
            }
            catch (Exception ev)
            {
                return Failure("UpdateJobItem", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool UpdateListItem()
        {
            try
            {
                ReconnectInternal();

                return true;
            }
            catch (Exception ev)
            {
                return Failure("UpdateListItem", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool UpdateGroup(int GroupID, ContentValues contentValues)
        {
            try
            {
                ReconnectInternal();

                // Define which row to update
                string whereClause = DBDefs.COMMON_FIELD_ID + "=?";
                // Updates one group by its ID column; callers holding only a code load the group
                // first to get its ID.
                string[] whereArgs = { GroupID.ToString() };

                _iJobHelper.WritableDatabase.Update(DBDefs.DBTable.DBTableGroups, contentValues, whereClause, whereArgs);

                return true;
            }
            catch (Exception ev)
            {
                return Failure("UpdateGroup", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool UpdateBasicListItem(int basicListItemID, ContentValues contentValues)
        {
            try
            {
                ReconnectInternal();

                // Define which row to update
                string whereClause = DBDefs.COMMON_FIELD_ID + "=?";
                // Updates one basic list item by its ID column, as found in rows from
                // LoadBasicListItem.
                string[] whereArgs = { basicListItemID.ToString() };

                _iJobHelper.WritableDatabase.Update(DBDefs.DBTable.DBTableBasicListItems, contentValues, whereClause, whereArgs);

                return true;
            }
            catch (Exception ev)
            {
                return Failure("UpdateBasicListItem", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool UpdateJobAction(int jobActionID, ContentValues contentValues)
        {
            try
            {
                ReconnectInternal();

                // Define which row to update
                string whereClause = DBDefs.COMMON_FIELD_ID + "=?";
                // Updates one action by its ID column, as returned by InsertJobAction.
                string[] whereArgs = { jobActionID.ToString() };

                _iJobHelper.WritableDatabase.Update(DBDefs.DBTable.DBTableJobAction, contentValues, whereClause, whereArgs);

                return true;
            }
            catch (Exception ev)
            {
                return Failure("UpdateJobAction", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool UpdateJobActionsForJob(int jobID, ContentValues contentValues)
        {
            try
            {
                ReconnectInternal();

                // Define which row to update
                string whereClause = DBDefs.COMMON_FIELD_JOB_ID + "=?";
                // Applies the same values to every action of the job at once, matched on the job
                // id column.
                string[] whereArgs = { jobID.ToString() };

                _iJobHelper.WritableDatabase.Update(DBDefs.DBTable.DBTableJobAction, contentValues, whereClause, whereArgs);

                return true;
            }
            catch (Exception ev)
            {
                return Failure("UpdateJobActionsForJob", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool InsertJobHeader(ContentValues values, ref int newjobID)
        {
            try
            {
                ReconnectInternal();

                // Insert the new row, returning the primary key value of the new row
                newjobID = (int)_iJobHelper.WritableDatabase.InsertOrThrow(DBDefs.DBTable.DBTableJobHeader, null, values);
                // InsertOrThrow returns the new row id as a long and reports errors by throwing,
                // which the catch turns into Failure; the cast to int keeps only the low 32 bits,
                // so ids above int.MaxValue would not come through intact.
                if (newjobID == -1)
                {
                    return Failure("InsertJobHeader", "Failed to insert job header.  Error message not available");
                }

                return true;
            }
            catch (Exception ev)
            {
                return Failure("InsertJobHeader", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool InsertJobDetail(ContentValues values)
        {
            try
            {
                // The new detail's row id is not passed back; callers that need it have to read
                // the detail again.
                ReconnectInternal();

                // Insert the new row, returning the primary key value of the new row
                if (_iJobHelper.WritableDatabase.InsertOrThrow(DBDefs.DBTable.DBTableJobDetail, null, values) == -1)
                {
                    return Failure("InsertJobDetail", "Failed to insert job detail.  Error message not available");
                }

                return true;
            }
            catch (Exception ev)
            {
                return Failure("InsertJobDetail", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool InsertJobTemplateHeader(ContentValues values, ref int newJobTemplateID)
        {
            try
            {
                ReconnectInternal();

                // Insert the new row, returning the primary key value of the new row
                newJobTemplateID = (int)_iJobHelper.WritableDatabase.InsertOrThrow(DBDefs.DBTable.DBTableJobTemplates, null, values);
                // The returned id is the key UpdateJobTemplateHeader and
                // LoadJobTemplateHeader(int) take.
                if (newJobTemplateID == -1)
                {
                    return Failure("InsertJobTemplateHeader", "Failed to insert job template header.  Error message not available");
                }

                return true;
            }
            catch (Exception ev)
            {
                return Failure("InsertJobTemplateHeader", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool InsertJobTemplateDetail(ContentValues values)
        {
            try
            {
                ReconnectInternal();

                // Insert the new row, returning the primary key value of the new row
                if (_iJobHelper.WritableDatabase.InsertOrThrow(DBDefs.DBTable.DBTableJobTemplateDetail, null, values) == -1)
                {
                    return Failure("InsertJobTemplateDetail", "Failed to insert job template detail.  Error message not available");
                }

                return true;
            }
            catch (Exception ev)
            {
                return Failure("InsertJobTemplateDetail", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool InsertDocument(ContentValues values, ref int newDocumentID)
        {
            try
            {
                ReconnectInternal();

                // Insert the new row, returning the primary key value of the new row
                newDocumentID = (int)_iJobHelper.WritableDatabase.InsertOrThrow(DBDefs.DBTable.DBTableDocuments, null, values);
                // The returned id is the document's row key, although documents are otherwise
                // found and updated by Name.
                if (newDocumentID == -1)
                {
                    return Failure("InsertDocument", "Failed to insert document.  Error message not available");
                }

                return true;
            }
            catch (Exception ev)
            {
                return Failure("InsertDocument", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool InsertJobDocumentLink(ContentValues values)
        {
            try
            {
                // Adds a row to the job documents table that LoadJobDocuments reads and
                // DeleteJobDocumentLinks clears per job.
                ReconnectInternal();

                // Insert the new row, returning the primary key value of the new row
                if (_iJobHelper.WritableDatabase.InsertOrThrow(DBDefs.DBTable.DBTableJobDocuments, null, values) == -1)
                {
                    return Failure("InsertJobDocumentLink", "Failed to insert job document link.  Error message not available");
                }

                return true;
            }
            catch (Exception ev)
            {
                return Failure("InsertJobDocumentLink", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool InsertJobTemplateDocumentLink(ContentValues values)
        {
            try
            {
                // Adds a row to the template documents table that LoadJobTemplateDocuments reads
                // and DeleteJobTemplateDocumentLinks clears per template.
                ReconnectInternal();

                // Insert the new row, returning the primary key value of the new row
                if (_iJobHelper.WritableDatabase.InsertOrThrow(DBDefs.DBTable.DBTableJobTemplateDocuments, null, values) == -1)
                {
                    return Failure("InsertJobTemplateDocumentLink", "Failed to insert job template document link.  Error message not available");
                }

                return true;
            }
            catch (Exception ev)
            {
                return Failure("InsertJobTemplateDocumentLink", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool InsertJobItem(ContentValues values, ref int newJobItemID)
        {
            try
            {
                ReconnectInternal();

                // Insert the new row, returning the primary key value of the new row
                newJobItemID = (int)_iJobHelper.WritableDatabase.InsertOrThrow(DBDefs.DBTable.DBTableJobItems, null, values);
                // The new job item's row id is passed back through newJobItemID, using the same
                // int cast as the other inserts.
                if (newJobItemID == -1)
                {
                    return Failure("InsertJobItem", "Failed to insert job item.  Error message not available");
                }

                return true;
            }
            catch (Exception ev)
            {
                return Failure("InsertJobItem", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool InsertListHeader(ContentValues values, ref int newListID)
        {
            try
            {
                ReconnectInternal();

                // Insert the new row, returning the primary key value of the new row
                newListID = (int)_iJobHelper.WritableDatabase.InsertOrThrow(DBDefs.DBTable.DBTableLists, null, values);
                // The new list's row id is passed back; LoadListHeader(int), LoadListItems and
                // DeleteListItems all take a list id.
                if (newListID == -1)
                {
                    return Failure("InsertListHeader", "Failed to insert list header.  Error message not available");
                }

                return true;
            }
            catch (Exception ev)
            {
                return Failure("InsertListHeader", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool InsertListItem(ContentValues values)
        {
            try
            {
                // Adds one item to the list item table, which LoadListItems reads in OrderNo
                // order.
                ReconnectInternal();

                // Insert the new row, returning the primary key value of the new row
                if (_iJobHelper.WritableDatabase.InsertOrThrow(DBDefs.DBTable.DBTableListItem, null, values) == -1)
                {
                    return Failure("InsertListItem", "Failed to insert list item.  Error message not available");
                }

                return true;
            }
            catch (Exception ev)
            {
                return Failure("InsertListItem", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool InsertGroup(ContentValues values)
        {
            try
            {
                // Adds a group without passing back its id; LoadGroup by code retrieves it.
                ReconnectInternal();

                // Insert the new row, returning the primary key value of the new row
                if (_iJobHelper.WritableDatabase.InsertOrThrow(DBDefs.DBTable.DBTableGroups, null, values) == -1)
                {
                    return Failure("InsertGroup", "Failed to insert group.  Error message not available");
                }

                return true;
            }
            catch (Exception ev)
            {
                return Failure("InsertGroup", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool InsertBasicListItem(ContentValues values)
        {
            try
            {
                // Adds an item that LoadBasicListItem and LoadBasicListItems reach through its
                // basic list type id.
                ReconnectInternal();

                // Insert the new row, returning the primary key value of the new row
                if (_iJobHelper.WritableDatabase.InsertOrThrow(DBDefs.DBTable.DBTableBasicListItems, null, values) == -1)
                {
                    return Failure("InsertBasicListItem", "Failed to insert basic list item.  Error message not available");
                }

                return true;
            }
            catch (Exception ev)
            {
                return Failure("InsertBasicListItem", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool InsertJobAction(ContentValues values, ref int newJobActionID)
        {
            try
            {
                ReconnectInternal();

                // Insert the new row, returning the primary key value of the new row
                newJobActionID = (int)_iJobHelper.WritableDatabase.InsertOrThrow(DBDefs.DBTable.DBTableJobAction, null, values);
                // The returned id is the key UpdateJobAction and DeleteJobAction take.
                if (newJobActionID == -1)
                {
                    return Failure("InsertJobAction", "Failed to insert job action.  Error message not available");
                }


                return true;
            }
            catch (Exception ev)
            {
                return Failure("InsertJobAction", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool InsertCacheData(ContentValues values)
        {
            try
            {
                // Cache rows are inserted one at a time and removed in bulk per cache type id by
                // DeleteCacheData.
                ReconnectInternal();

                // Insert the new row, returning the primary key value of the new row
                if (_iJobHelper.WritableDatabase.InsertOrThrow(DBDefs.DBTable.DBTableCacheData, null, values) == -1)
                {
                    return Failure("InsertCacheData", "Failed to insert cache data.  Error message not available");
                }

                return true;
            }
            catch (Exception ev)
            {
                return Failure("InsertCacheData", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool InsertMainSetting(ContentValues values)
        {
            try
            {
                // Nothing here prevents a second row with the same Name, and UpdateMainSetting
                // would then change both together.
                ReconnectInternal();

                // Insert the new row, returning the primary key value of the new row
                if (_iJobHelper.WritableDatabase.InsertOrThrow(DBDefs.DBTable.DBTableSTSettings, null, values) == -1)
                {
                    return Failure("InsertMainSetting", "Failed to insert main setting.  Error message not available");
                }

                return true;
            }
            catch (Exception ev)
            {
                return Failure("InsertMainSetting", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool InsertAutoNumberSettings(ContentValues values)
        {
            try
            {
                // UpdateJobRefAutoNumber touches every row of this table, so a second insert here
                // would be updated along with the first.
                ReconnectInternal();

                // Insert the new row, returning the primary key value of the new row
                if (_iJobHelper.WritableDatabase.InsertOrThrow(DBDefs.DBTable.DBTableJTAutoNumber, null, values) == -1)
                {
                    return Failure("InsertAutoNumberSettings", "Failed to insert job autonumber setting.  Error message not available");
                }

                return true;
            }
            catch (Exception ev)
            {
                return Failure("InsertAutoNumberSettings", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool InsertActionAutoNumberSettings(ContentValues values)
        {
            try
            {
                // Counterpart for the action counter; UpdateJobActionRefAutoNumber likewise
                // updates every row of this table.
                ReconnectInternal();

                // Insert the new row, returning the primary key value of the new row
                if (_iJobHelper.WritableDatabase.InsertOrThrow(DBDefs.DBTable.DBTableJTActionAutoNumber, null, values) == -1)
                {
                    return Failure("InsertActionAutoNumberSettings", "Failed to insert action autonumber setting.  Error message not available");
                }

                return true;
            }
            catch (Exception ev)
            {
                return Failure("InsertActionAutoNumberSettings", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool InsertPresetLink(ContentValues values)
        {
            try
            {
                // Preset links are what LoadPresetListItems joins through, and DeletePresetLinks
                // removes them per job item.
                ReconnectInternal();

                // Insert the new row, returning the primary key value of the new row
                if (_iJobHelper.WritableDatabase.InsertOrThrow(DBDefs.DBTable.DBTableJobItemPreset, null, values) == -1)
                {
                    return Failure("InsertPresetLink", "Failed to insert preset link.  Error message not available");
                }

                return true;
            }
            catch (Exception ev)
            {
                return Failure("InsertPresetLink", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool InsertAbortInfo(ContentValues values)
        {
            try
            {
                // Abort info rows are read back per job by LoadJobAbortInfo.
                ReconnectInternal();

                // Insert the new row, returning the primary key value of the new row
                if (_iJobHelper.WritableDatabase.InsertOrThrow(DBDefs.DBTable.DBTableJobAbortInfo, null, values) == -1)
                {
                    return Failure("InsertAbortInfo", "Failed to insert abort info.  Error message not available");
                }

                return true;
            }
            catch (Exception ev)
            {
                return Failure("InsertAbortInfo", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool DeletePortalInboxMessage(int ID)
        {
            try
            {
                ReconnectInternal();

                // Define which rows to delete
                string whereClause = DBDefs.COMMON_FIELD_ID + "=?";
                // Deletes one inbox row by ID; an id that matches nothing deletes nothing and
                // still returns true.
                string[] whereArgs = { ID.ToString() };

                _iJobHelper.WritableDatabase.Delete(DBDefs.DBTable.DBTablePortalInbox, whereClause, whereArgs);

                return true;
            }
            catch (Exception ev)
            {
                return Failure("DeletePortalInboxMessage", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool DeletePortalInboxMessages()
        {
            try
            {
                ReconnectInternal();

                // Delete all from the table
                _iJobHelper.WritableDatabase.Delete(DBDefs.DBTable.DBTablePortalInbox, null, null);

                return true;
            }
            catch (Exception ev)
            {
                return Failure("DeletePortalInboxMessages", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool DeleteListItem(int listItemID)
        {
            try
            {
                ReconnectInternal();

                return true;
            }
            catch (Exception ev)
            {
                return Failure("DeleteListItem", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool DeleteJobHeader(int jobID)
        {
            try
            {
                ReconnectInternal();

                // Define which rows to delete
                string whereClause = DBDefs.COMMON_FIELD_JOB_ID + "=?";
                // Deletes only from the header table; details, document links and actions of the
                // job sit in other tables handled by DeleteJobDetails, DeleteJobDocumentLinks and
                // DeleteJobActions, and wrapping all four between BeginTransaction and
                // CommitTransaction keeps them together.
                string[] whereArgs = { jobID.ToString() };

                _iJobHelper.WritableDatabase.Delete(DBDefs.DBTable.DBTableJobHeader, whereClause, whereArgs);

                return true;
            }
            catch (Exception ev)
            {
                return Failure("DeleteJobHeader", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool DeleteJobDetails(int jobID)
        {
            try
            {
                ReconnectInternal();

                // Define which rows to delete
                string whereClause = DBDefs.COMMON_FIELD_JOB_ID + "=?";
                // Removes every detail row carrying this job id.
                string[] whereArgs = { jobID.ToString() };

                _iJobHelper.WritableDatabase.Delete(DBDefs.DBTable.DBTableJobDetail, whereClause, whereArgs);

                return true;
            }
            catch (Exception ev)
            {
                return Failure("DeleteJobDetails", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool DeleteJobTemplateDetails(int jobTemplateID)
        {
            try
            {
                ReconnectInternal();

                // Define which rows to delete
                string whereClause = DBDefs.COMMON_FIELD_JOB_TEMPLATE_ID + "=?";
                // Removes every template detail row for the template id, the rows
                // LoadJobTemplateDetails returns.
                string[] whereArgs = { jobTemplateID.ToString() };

                _iJobHelper.WritableDatabase.Delete(DBDefs.DBTable.DBTableJobTemplateDetail, whereClause, whereArgs);

                return true;
            }
            catch (Exception ev)
            {
                return Failure("DeleteJobTemplateDetails", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool DeleteJobDocumentLinks(int jobID)
        {
            try
            {
                ReconnectInternal();

                // Define which rows to delete
                string whereClause = DBDefs.COMMON_FIELD_JOB_ID + "=?";
                // Removes every job document link for the job id; the document rows themselves are
                // left in place.
                string[] whereArgs = { jobID.ToString() };

                _iJobHelper.WritableDatabase.Delete(DBDefs.DBTable.DBTableJobDocuments, whereClause, whereArgs);

                return true;
            }
            catch (Exception ev)
            {
                return Failure("DeleteJobDocumentLinks", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool DeleteJobTemplateDocumentLinks(int jobTemplateID)
        {
            try
            {
                ReconnectInternal();

                // Define which rows to delete
                string whereClause = DBDefs.COMMON_FIELD_JOB_TEMPLATE_ID + "=?";
                // Removes every template document link for the template id; the documents
                // themselves stay.
                string[] whereArgs = { jobTemplateID.ToString() };

                _iJobHelper.WritableDatabase.Delete(DBDefs.DBTable.DBTableJobTemplateDocuments, whereClause, whereArgs);

                return true;
            }
            catch (Exception ev)
            {
                return Failure("DeleteJobTemplateDocumentLinks", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool DeleteWorkflowObjects(string streamName, int objectID)
        {
            try
            {
                ReconnectInternal();

                // Define which rows to delete
                string whereClause = DBDefs.COMMON_FIELD_STREAM + "=? AND " + DBDefs.COMMON_FIELD_OBJECT_ID + "=?";
                // The table name is written as a literal here rather than taken from DBDefs; rows
                // must match both the stream name and the object id.
                string[] whereArgs = { streamName, objectID.ToString() };

                _iJobHelper.WritableDatabase.Delete("JTObjectWorkflowEvents", whereClause, whereArgs);

                return true;
            }
            catch (Exception ev)
            {
                return Failure("DeleteWorkflowObjects", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool DeleteJobAction(int actionID)
        {
            try
            {
                ReconnectInternal();

                // Define which rows to delete
                string whereClause = DBDefs.COMMON_FIELD_ID + "=?";
                // Deletes one action by its ID column.
                string[] whereArgs = { actionID.ToString() };

                _iJobHelper.WritableDatabase.Delete(DBDefs.DBTable.DBTableJobAction, whereClause, whereArgs);

                return true;
            }
            catch (Exception ev)
            {
                return Failure("DeleteJobAction", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool DeleteJobActions(int jobID)
        {
            try
            {
                ReconnectInternal();

                // Define which rows to delete
                string whereClause = DBDefs.COMMON_FIELD_JOB_ID + "=?";
                // Deletes every action of the job, matched on the job id column.
                string[] whereArgs = { jobID.ToString() };

                _iJobHelper.WritableDatabase.Delete(DBDefs.DBTable.DBTableJobAction, whereClause, whereArgs);

                return true;
            }
            catch (Exception ev)
            {
                return Failure("DeleteJobActions", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool DeleteListItems(int listID)
        {
            try
            {
                ReconnectInternal();

                // Define which rows to delete
                string whereClause = DBDefs.COMMON_FIELD_LIST_ID + "=?";
                // Deletes every item of the list, leaving the list header row in place.
                string[] whereArgs = { listID.ToString() };

                _iJobHelper.WritableDatabase.Delete(DBDefs.DBTable.DBTableListItem, whereClause, whereArgs);

                return true;
            }
            catch (Exception ev)
            {
                return Failure("DeleteListItems", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool DeleteJobActionsForDetail(int jobDetailID)
        {
            try
            {
                ReconnectInternal();

                // Define which rows to delete
                string whereClause = DBDefs.COMMON_FIELD_JOB_DETAIL_ID + "=?";
                // Deletes the actions of one job detail, the same set LoadJobActionsFromJobDetail
                // returns.
                string[] whereArgs = { jobDetailID.ToString() };

                _iJobHelper.WritableDatabase.Delete(DBDefs.DBTable.DBTableJobAction, whereClause, whereArgs);

                return true;
            }
            catch (Exception ev)
            {
                return Failure("DeleteJobActionsForDetail", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool DeleteCacheData(int cacheTypeID)
        {
            try
            {
                ReconnectInternal();

                // Define which rows to delete
                string whereClause = DBDefs.COMMON_FIELD_CACHE_TYPE_ID + "=?";
                // Clears all cache rows of one cache type id in a single statement.
                string[] whereArgs = { cacheTypeID.ToString() };

                _iJobHelper.WritableDatabase.Delete(DBDefs.DBTable.DBTableCacheData, whereClause, whereArgs);

                return true;
            }
            catch (Exception ev)
            {
                return Failure("DeleteCacheData", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool DeletePresetLinks(int jobItemID)
        {
            try
            {
                ReconnectInternal();

                // Define which rows to delete
                string whereClause = DBDefs.COMMON_FIELD_JOB_ITEM_ID + "=?";
                // Removes every preset link of one job item, the links LoadPresetListItems joins
                // through.
                string[] whereArgs = { jobItemID.ToString() };

                _iJobHelper.WritableDatabase.Delete(DBDefs.DBTable.DBTableJobItemPreset, whereClause, whereArgs);

                return true;
            }
            catch (Exception ev)
            {
                return Failure("DeletePresetLinks", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool InsertPortalOutboxRow(ContentValues values)
        {
            try
            {
                // The new row's id follows the outbox table's sqlite_sequence counter, the one
                // UpdatePortalMessageID rewrites.
                ReconnectInternal();

                // Insert the new row, returning the primary key value of the new row
                if (_iJobHelper.WritableDatabase.InsertOrThrow(DBDefs.DBTable.DBTablePortalOutbox, null, values) == -1)
                {
                    return Failure("InsertPortalOutboxRow", "Failed to insert portal outbox data.  Error message not available");
                }

                return true;
            }
            catch (Exception ev)
            {
                return Failure("InsertPortalOutboxRow", ev);
            }
        }
        //---------------------------------------------------------------------------
        public bool GetLatestMessageID(ref int messageID)
        {
            try
            {
                ReconnectInternal();

                return true;
            }
            catch (Exception ev)
            {
                return Failure("GetLatestMessageID", ev);
            }
        }
        //---------------------------------------------------------------------------
        public iJobDBOpenHelper DBHelper { get { return _iJobHelper; } }
        //---------------------------------------------------------------------------
        private void CloseRowCursor(ICursor rowCursor)
        {
            // Accepts a null or already closed cursor, so catch blocks can call it whether or not
            // the query ran. Dispose after Close also releases the .NET wrapper around the Java
            // cursor object.
            if (rowCursor != null && !rowCursor.IsClosed)
            {
                rowCursor.Close();
                rowCursor.Dispose();
            }
        }
        //---------------------------------------------------------------------------
        private bool GetWhereClauseForPossibleNullValues(string whereClauseTemplate, string[] columnNames, string[] columnValues, ref string whereClause, ref string[] whereArgs)
        {
            // Supplies = as the operator for every column, then defers to the full overload below.
            return GetWhereClauseForPossibleNullValues(whereClauseTemplate, columnNames, Enumerable.Repeat("=", columnNames.Length).ToArray(), columnValues, ref whereClause, ref whereArgs);
        }
        //---------------------------------------------------------------------------
        private bool GetWhereClauseForPossibleNullValues(string whereClauseTemplate, string[] columnNames, string[] operators, string[] columnValues, ref string whereClause, ref string[] whereArgs)
        {
            try
            {
                // Counts are checked first so that the loop can index all three arrays with the
                // same i.
                if (columnNames.Length != columnValues.Length)
                    return Failure("GetWhereClauseForPossibleNullValues", "Number of Columns (" + columnNames.Length + ") does not match number of column values (" + columnValues.Length + ")");

                if (columnNames.Length != operators.Length)
                    return Failure("GetWhereClauseForPossibleNullValues", "Number of Columns (" + columnNames.Length + ") does not match number of operators (" + operators.Length + ")");

                List<string> columnConditions = new List<string>(columnNames.Length);
                List<string> nonNullColumnValues = new List<string>();
                for (int i = 0; i < columnNames.Length; i++)
                {
                    // SQL equality with NULL is never true and Android refuses null selection
                    // arguments, so a null value becomes IS NULL and adds no argument; its
                    // operator is ignored, so a != paired with null still yields IS NULL.
                    if (columnValues[i] == null)
                        columnConditions.Add(columnNames[i] + " IS NULL");
                    else
                    {
                        // Column, operator and ? are joined with no spaces, so a != operator gives
                        // a condition in the form column!=?.
                        columnConditions.Add(columnNames[i] + operators[i] + "?");
                        nonNullColumnValues.Add(columnValues[i]);
                    }
                }
                // Each condition fills the template slot with its index, and arguments stay
                // aligned only while the template uses its slots in ascending order. Example:
                // template {0} AND {1} with a date value and null gives the date condition, AND,
                // the second column IS NULL, and one argument. A slot beyond the condition count
                // throws FormatException, caught below.
                whereClause = string.Format(whereClauseTemplate, columnConditions.ToArray());
                whereArgs = nonNullColumnValues.ToArray();

                return true;
            }
            catch (Exception ev)
            {
                return Failure("GetWhereClauseForPossibleNullValues", ev);
            }
        }
        //---------------------------------------------------------------------------
        private bool Failure(string funcName, string message)
        {
            // Hands the name and text to ErrorMessage and returns the bool it gives, so every
            // return Failure(...) in this class passes that value to its caller.
            return ErrorMessage.Failure(funcName, message);
        }
        //---------------------------------------------------------------------------
        private bool Failure(string funcName, Exception ev)
        {
            // Exception overload; the exception itself goes to ErrorMessage, which decides what
            // text is kept.
            return ErrorMessage.Failure(funcName, ev);
        }
        //---------------------------------------------------------------------------
        public string GetLastError()
        {
            // Reads the latest error kept by ErrorMessage; the Does... methods call it after a
            // nested failure so that text is reported again under the outer method's name.
            return ErrorMessage.GetLastError();
        }
    }
}
