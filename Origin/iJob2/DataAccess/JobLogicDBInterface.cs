using System;
using Android.Database;
using Android.Database.Sqlite;

namespace Origin.iJob2.DataAccess
{
    /// <summary>
    /// Android implementation of DBInterface. It reads through the shared open helper and reports
    /// failures through the static ErrorMessage.
    /// </summary>
    public class JobLogicDBInterface : DBInterface
    {
        private iJobDBOpenHelper _iJob2Helper;

        /// <summary>
        /// The helper is not opened here; the first query opens it, which can trigger OnCreate or
        /// OnUpgrade.
        /// </summary>
        public JobLogicDBInterface(iJobDBOpenHelper newHelper)
        {
            _iJob2Helper = newHelper;
        }

        /// <summary>
        /// Get sublist id from code
        /// </summary>
        /// <param name="currentDetailValue">code to look up in list</param>
        /// <param name="currentListID">id of list to lookup</param>
        /// <param name="sublistID">out: id of sublist</param>
        /// <returns>True if successful; false otherwise</returns>
        public override bool GetSublistIDFromCodeAndListID(string currentDetailValue, int currentListID, ref int sublistID)
        {
            // init values
            ICursor rowCursor = null;

            // Every exit path closes the cursor. Early returns inside try do not reach the catch
            // block, so each one closes the cursor itself.
            try
            {
                string[] columns = new string[]
                {
                    DBTables.ListItems.Fields.SublistID
                };

                // Parameter placeholders bind the list ID and code as arguments instead of
                // splicing them into the SQL text, so quotes in a code cannot break the statement.
                string selection = DBTables.ListItems.Fields.ListID + "=? AND " + DBTables.ListItems.Fields.Code + "=?";

                string[] selectionArgs = new string[]
                {
                    currentListID.ToString(),
                    currentDetailValue
                };

                // ReadableDatabase can open or migrate the database on first use; an exception
                // thrown there is caught below.
                rowCursor = _iJob2Helper.ReadableDatabase.Query(DBTables.ListItems.Name, columns, selection, selectionArgs,
                                                                null, null, null);
                if (rowCursor == null)
                    return Failure("GetSublistIDFromCodeAndListID", "NULL RowCursor");

                // Exactly one matching row is required. No rows and duplicate rows both fail, with
                // the actual count stated in the message.
                if (rowCursor.Count != 1)
                {
                    // The count is read before closing, because a closed cursor can no longer be
                    // queried.
                    int rowCount = rowCursor.Count;
                    CloseRowCursor(rowCursor);
                    return Failure("GetSublistIDFromCodeAndListID", "Number of List Items with ID "
                                    + currentListID.ToString() + " and Code '" + currentDetailValue + "' is "
                                    + rowCount.ToString() + ".  Expected 1");
                }
                // With Count already checked to be 1, this is a defensive check only.
                if (!rowCursor.MoveToFirst())
                {
                    CloseRowCursor(rowCursor);
                    return Failure("GetSublistIDFromCodeAndListID", "Failed to move to first row in RowCursor");
                }

                // A NULL SublistID is reported as 0, meaning no sublist, and still returns true.
                // Callers therefore cannot tell NULL apart from a stored 0.
                if (rowCursor.IsNull(0))
                    sublistID = 0;
                else
                    sublistID = rowCursor.GetInt(0);

                // On success sublistID has been assigned; on any failure path it is left
                // unchanged.
                CloseRowCursor(rowCursor);
                return true;
            }

            catch (Exception ev)
            {
                // rowCursor may still be null if the query itself threw; CloseRowCursor allows for
                // that.
                CloseRowCursor(rowCursor);
                return Failure("GetSublistIDFromCodeAndListID", ev);
            }
        }

        /// <summary>
        /// Safe to call more than once: null cursors and already-closed cursors are skipped.
        /// </summary>
        private void CloseRowCursor(ICursor rowCursor)
        {
            if ((rowCursor != null) && (!rowCursor.IsClosed))
            {
                rowCursor.Close();
                // Releases the managed wrapper of the Java cursor as well as closing it.
                rowCursor.Dispose();
            }
        }

        #region Functions: Private

        /// <summary>
        /// Failure handler that invokes Error Message to store last error in database interface
        /// </summary>
        /// <param name="funcName">function that is invoking the failure</param>
        /// <param name="message">new message to store in database interface error message</param>
        /// <returns>always returns false because it has failed</returns>
        private bool Failure(string funcName, string message)
        {
            // Records the message in the shared static store and returns false, so callers can
            // write return Failure(...).
            return (ErrorMessage.Failure(funcName, message));
        }

        /// <summary>
        /// Failure handler that invokes Error Message to store last error in database interface
        /// </summary>
        /// <param name="funcName">function that is invoking the failure</param>
        /// <param name="ev">exception to store in database interface error message</param>
        /// <returns>always returns false because it has failed</returns>
        private bool Failure(string funcName, Exception ev)
        {
            // Stores the full exception text, including the stack trace.
            return (ErrorMessage.Failure(funcName, ev));
        }

        #endregion

       

        /// <summary>
        /// Get last error string from database in ErrorMessage instance
        /// </summary>
        public override string GetLastError()
        {
            // Reads the shared static message, so it may hold an error recorded by some other
            // caller.
            return ErrorMessage.GetLastError();
        }

    }
}
