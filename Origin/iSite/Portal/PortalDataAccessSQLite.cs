using System;
using System.Collections.Generic;
using Android.Content;
using Android.Database;
using Android.Database.Sqlite;
using Origin.GenLib;

namespace Origin.iSite.Portal
{

    /// <summary>
    /// Data access over a SQLite helper that is supplied by the caller. Every method reports
    /// failure by returning false through ErrorMessage and never throws to the caller.
    /// </summary>
    public class PortalDataAccessSQLite : IPortalDataAccess
    {

        private SQLiteOpenHelper _portalHelper;

        #region Constructors

        //*******************************************************************************
        //  Constructor
        //*******************************************************************************
        public PortalDataAccessSQLite(SQLiteOpenHelper existingDBOpenHelper)
        {
            // The helper stays owned by the caller. Open and Close therefore do nothing here, and
            // each call reaches the database through ReadableDatabase or WritableDatabase.
            _portalHelper = existingDBOpenHelper;

        }

        #endregion

        #region IPortalDataAccess implementation

        //*******************************************************************************
        //  Function: Initialise
        //  Inputs:   obj - Initialisation arguments
        //
        //  Purpose:  Implement a method for initialising the data access layer
        //
        //  Returns:  True for success
        //*******************************************************************************
        public bool Initialise(object objInitArgs)
        {
            try
            {
                //  Nothing to do at this level
                return true;
            }
            catch (Exception ev)
            {
                return Failure("Initialise", ev);
            }
        }

        //*******************************************************************************
        //  Function: DataStorageExists
        //
        //  Purpose:  Report whether the underlying data storage is present.
        //
        //  Inputs:   bool   exists
        //            string diagnosticInfo
        //  Returns:  True for success.
        //
        //  Notes:    The storage is always reported as present.
        //*******************************************************************************
        public bool DataStorageExists(ref bool exists, ref string diagnosticInfo)
        {
            try
            {
                // Always true here, because the database lives behind the supplied helper.
                exists = true;
                return true;
            }
            catch (Exception ev)
            {
                return Failure("DataStorageExists", ev);
            }
        }

        //*******************************************************************************
        //  Function: Open
        //
        //  Purpose:  Implement the open method of the data access layer
        //
        //  Inputs:   None
        //
        //  Returns:  True for success
        //*******************************************************************************

        public bool Open()
        {
            try
            {
                //  We can't re-create a connection that we don't have, so nothing to do
            }
            catch (Exception ev)
            {
                return Failure("Open", ev);
            }
            return true;
        }

        //*******************************************************************************
        //  Function: IsOpen
        //
        //  Purpose:  Implement the isOpen method of the data access layer
        //
        //  Inputs:   None
        //
        //  Returns:  True for open
        //*******************************************************************************

        public bool IsOpen()
        {
            // Always true, since the connection is not owned or tracked here.
            return true;
        }

        //*******************************************************************************
        //  Function: Close
        //
        //  Purpose:  Implement the close method of the data access layer
        //
        //  Inputs:   None
        //
        //  Returns:  True for success
        //*******************************************************************************

        public bool Close()
        {
            try
            {
                //  Don't do anything - this class doesn't create the connection so doesn't close it
            }
            catch (Exception ev)
            {
                return Failure("Close", ev);
            }
            return true;
        }

        //*******************************************************************************
        //  Function: DoSettingsExist
        //
        //  Purpose:  Implement the DoSettingsExist method of the data access layer
        //
        //  Inputs:   bool              settingsExist
        //
        //  Returns:  True for success
        //*******************************************************************************
        public bool DoSettingsExist(ref bool settingsExist)
        {
            ICursor settingsQueryResults = null;

            try
            {
                //  Initialise returned value
                settingsExist = false;

                //  Attempt to query the settings
                settingsQueryResults = _portalHelper.ReadableDatabase.Query("PTSettings", null, null, null, null, null, null);
                // The null path returns without closing, which is harmless because there is no
                // cursor to close.
                if (settingsQueryResults == null)
                {
                    return Failure("DoSettingsExist", "NULL RowCursor");
                }

                //  If there are no results, the settings don't exist so no more to do.
                if (settingsQueryResults.Count == 0)
                {
                    CloseRowCursor(settingsQueryResults);
                    return true;
                }

                //  Release the cursor
                CloseRowCursor(settingsQueryResults);

                //  Indicate that the returned values are valid.

                settingsExist = true;
            }
            catch (Exception ev)
            {
                CloseRowCursor(settingsQueryResults);
                return Failure("DoSettingsExist", ev);
            }

            return true;
        }

        //*******************************************************************************
        //  Function: LoadSettings
        //
        //  Purpose:  Implement the LoadSettings method of the data access layer
        //
        //  Inputs:   SettingsData   settingsData
        //
        //  Returns:  True for success
        //*******************************************************************************
        public bool LoadSettings(ref SettingsData settingsData)
        {
            ICursor settingsQueryResults = null;

            try
            {
                settingsQueryResults = _portalHelper.ReadableDatabase.Query("PTSettings", null, null, null, null, null, null);
                // Exactly one settings row is required. Zero rows or duplicate rows both fail, and
                // the method does not pick one of them.
                if (!ValidateSingleRowCursor(settingsQueryResults))
                {
                    CloseRowCursor(settingsQueryResults);
                    return Failure("LoadSettings", GetLastError());
                }

                // The caller's object is replaced only after validation, so on failure it is left
                // untouched.
                settingsData = new SettingsData();

                //  Retrieve values
                settingsData.ID = RetrieveIntValue(settingsQueryResults, "ID");
                settingsData.Company = RetrievePossiblyNullStringValue(settingsQueryResults, "Company");
                settingsData.Username = RetrievePossiblyNullStringValue(settingsQueryResults, "Username");
                settingsData.Password = RetrievePossiblyNullStringValue(settingsQueryResults, "Password");
                settingsData.IPAddress = RetrievePossiblyNullStringValue(settingsQueryResults, "IPAddress");
                settingsData.RecordSizeLimit = RetrieveIntValue(settingsQueryResults, "RecordSizeLimit");
                settingsData.Timeout = RetrieveIntValue(settingsQueryResults, "Timeout");
                settingsData.LogFileLocation = RetrievePossiblyNullStringValue(settingsQueryResults, "LogFileLocation");
                // The stored integer is cast straight to the enum with no range check, so unknown
                // values pass through unchanged.
                settingsData.GetTransactionState = (TransactionState)RetrieveIntValue(settingsQueryResults, "GetTransactionState");
                settingsData.GetTransactionID = RetrieveIntValue(settingsQueryResults, "GetTransactionID");
                settingsData.SendTransactionState = (TransactionState)RetrieveIntValue(settingsQueryResults, "SendTransactionState");
                settingsData.SendTransactionID = RetrieveIntValue(settingsQueryResults, "SendTransactionID");
                // DebugLogLevel is read from the DebugRequired column as a bool, matching the
                // column name used in InsertSettings.
                settingsData.DebugLogLevel = RetrieveBoolValue(settingsQueryResults, "DebugRequired");
                settingsData.UseSimpleHTTPConnector = RetrieveBoolValue(settingsQueryResults, "UseSimpleHTTPConnector");
                settingsData.NoOfRetries = RetrieveIntValue(settingsQueryResults, "NoOfRetries");
                // A NULL result reads as 0, so a cleared result looks the same as a stored 0.
                settingsData.LastGetResult = RetrievePossiblyNullIntValue(settingsQueryResults, "LastGetResult");
                settingsData.LastSendResult = RetrievePossiblyNullIntValue(settingsQueryResults, "LastSendResult");
                // A NULL LastPortalRun maps to MiscFunc.GetNullDate(). AddDateTimeContentValue
                // maps that date back to NULL, so the value survives a round trip.
                settingsData.LastPortalRun = RetrievePossiblyNullDateTimeValue(settingsQueryResults, "LastPortalRun");

                //  Release the cursor
                CloseRowCursor(settingsQueryResults);
            }
            catch (Exception ev)
            {
                CloseRowCursor(settingsQueryResults);
                return Failure("LoadSettings", ev);
            }

            return true;
        }

        //*******************************************************************************
        //  Function: LoadDistinctIncomingTransfers
        //
        //  Purpose:  Implement the LoadDistinctIncomingTransfers method of the data 
        //            access layer
        //
        //  Inputs:   List of IncomingTransfersData
        //
        //  Returns:  True for success
        //
        //*******************************************************************************
        public bool LoadDistinctIncomingTransfers(ref List<IncomingTransfersData> incomingTransfers)
        {
            ICursor incomingTransfersQueryResults = null;

            try
            {
                //  Create the SQL statement
                string sql = "SELECT DISTINCT Source, MessageID FROM PTIncomingTransfers ORDER BY Source, MessageID ASC";

                //  Attempt to query the incoming transfers
                incomingTransfersQueryResults = _portalHelper.ReadableDatabase.RawQuery(sql, null);
                if (!ValidateMultiRowCursor(incomingTransfersQueryResults))
                {
                    CloseRowCursor(incomingTransfersQueryResults);
                    return Failure("LoadDistinctIncomingTransfers", GetLastError());
                }

                // An empty table gives an empty list rather than a failure, because the multi-row
                // check does not require rows.
                incomingTransfers = new List<IncomingTransfersData>();

                //  Convert from query results to DataItemClass
                while (incomingTransfersQueryResults.MoveToNext())
                {
                    IncomingTransfersData incomingTransfersData = new IncomingTransfersData();

                    incomingTransfersData.Source = RetrieveStringValue(incomingTransfersQueryResults, "Source");
                    incomingTransfersData.MessageID = RetrieveIntValue(incomingTransfersQueryResults, "MessageID");

                    incomingTransfers.Add(incomingTransfersData);
                }

                //  Release the cursor
                CloseRowCursor(incomingTransfersQueryResults);
            }
            catch (Exception ev)
            {
                CloseRowCursor(incomingTransfersQueryResults);
                return Failure("LoadDistinctIncomingTransfers", ev);
            }
            return true;
        }

        //*******************************************************************************
        //  Function: LoadIncomingTransfers
        //
        //  Purpose:  Implement the LoadIncomingTransfers method of the data access layer
        //
        //  Inputs:   int                         messageID
        //            string                      source
        //            int                         transID
        //            List<IncomingTransfersData> incomingTransfers
        //
        //  Returns:  True for success
        //
        //*******************************************************************************
        public bool LoadIncomingTransfers(int messageID, string source, int transID, ref List<IncomingTransfersData> incomingTransfers)
        {
            ICursor incomingTransfersQueryResults = null;

            try
            {
                //  Create the SQL statement
                string sql = "SELECT MessageData, MessageID, RecordNo, Source, TableID, TransactionID" +
                                    " FROM PTIncomingTransfers WHERE Source = ? " +
                                                            "AND MessageID = " + messageID + " " +
                                                            "AND TransactionID = " + transID + " " +
                                                            "ORDER BY TableID ASC";	//ASC is Default but no harm in specifying it!
                //	Attempt to query the incoming transfers
                incomingTransfersQueryResults =  _portalHelper.ReadableDatabase.RawQuery(sql, new string[] { source });
                if (!ValidateMultiRowCursor(incomingTransfersQueryResults))
                {
                    CloseRowCursor(incomingTransfersQueryResults);
                    return Failure("LoadIncomingTransfers", GetLastError());
                }

                // TransactionID is selected but not copied into the items. Matching rows come back
                // in TableID order.
                incomingTransfers = new List<IncomingTransfersData>();

                //  Convert from query results to DataItemClass
                while (incomingTransfersQueryResults.MoveToNext())
                {
                    IncomingTransfersData incomingTransfersData = new IncomingTransfersData();

                    incomingTransfersData.MessageData = RetrieveBlobValue(incomingTransfersQueryResults, "MessageData");
                    incomingTransfersData.MessageID = RetrieveIntValue(incomingTransfersQueryResults, "MessageID");
                    incomingTransfersData.RecordNo = RetrieveIntValue(incomingTransfersQueryResults, "RecordNo");
                    incomingTransfersData.Source = RetrieveStringValue(incomingTransfersQueryResults, "Source");
                    incomingTransfersData.TableID = RetrieveIntValue(incomingTransfersQueryResults, "TableID");

                    incomingTransfers.Add(incomingTransfersData);
                }

                //  Release the cursor
                CloseRowCursor(incomingTransfersQueryResults);
            }
            catch (Exception ev)
            {
                CloseRowCursor(incomingTransfersQueryResults);
                return Failure("LoadIncomingTransfers", ev);
            }

            return true;
        }

        //*******************************************************************************
        //  Function: LoadMaxRecordNoFromIncomingTransfers
        //
        //  Purpose:  Implement the LoadMaxRecordNoFromIncomingTransfers method of the 
        //            data access layer
        //
        //  Inputs:   bool        valueFound
        //            int         maxRecordNo
        //
        //  Returns:  True for success
        //*******************************************************************************
        public bool LoadMaxRecordNoFromIncomingTransfers(ref bool valueFound, ref int maxRecordNo)
        {
            ICursor recordCountQueryResults = null;

            try
            {
                //  Create the SQL statement
                string sql = "SELECT MAX(RecordNo) AS MaxRecordNo FROM PTIncomingTransfers";

                //  Attempt to query the incoming transfers
                recordCountQueryResults = _portalHelper.ReadableDatabase.RawQuery(sql, null);
                if (recordCountQueryResults == null)
                {
                    return Failure("LoadMaxRecordNoFromIncomingTransfers", "NULL RowCursor");
                }

                //  Examine the query results
                if (recordCountQueryResults.Count == 0)
                {
                    CloseRowCursor(recordCountQueryResults);
                    valueFound = false;
                    return true;
                }

                //  Empty row?
                if (!recordCountQueryResults.MoveToFirst())
                {
                    return Failure("LoadMaxRecordNoFromIncomingTransfers", "Empty row cursor");
                }
                valueFound = true;
                // A NULL MAX (empty table) is read with GetInt and comes back as whatever the
                // cursor returns for NULL, while valueFound is still set to true.
                maxRecordNo = RetrieveIntValue(recordCountQueryResults, "MaxRecordNo");

                //  Release the cursor
                CloseRowCursor(recordCountQueryResults);
            }
            catch (Exception ev)
            {
                CloseRowCursor(recordCountQueryResults);
                return Failure("LoadMaxRecordNoFromIncomingTransfers", ev);
            }

            return true;

        }   //  LoadMaxRecordNoFromIncomingTransfers()

        //*******************************************************************************
        //  Function: LoadOutgoingTransfers
        //
        //  Purpose:  Implement the LoadOutgoingTransfers method of the data access layer
        //
        //  Inputs:   List of OutgoingTransfersData
        //
        //  Returns:  True for success
        //*******************************************************************************
        public bool LoadOutgoingTransfers(ref List<OutgoingTransfersData> resultOutgoingTransfers)
        {
            ICursor outgoingTransfersQueryResults = null;

            try
            {
                //  Attempt to query the outgoing transfers
                string outgoingDataQueryString = "SELECT MessageData, MessageID, RecordNo, Destination, TableID, TransactionID, Sent FROM PTOutgoingTransfers ORDER BY TableID ASC";
                outgoingTransfersQueryResults = _portalHelper.ReadableDatabase.RawQuery(outgoingDataQueryString, null);
                if (!ValidateMultiRowCursor(outgoingTransfersQueryResults))
                {
                    CloseRowCursor(outgoingTransfersQueryResults);
                    return Failure("LoadOutgoingTransfers", GetLastError());
                }

                resultOutgoingTransfers = new List<OutgoingTransfersData>();

                //  Convert from query results to DataItemClass
                while (outgoingTransfersQueryResults.MoveToNext())
                {
                    OutgoingTransfersData outgoingTransfersData = new OutgoingTransfersData();

                    outgoingTransfersData.MessageData = RetrieveBlobValue(outgoingTransfersQueryResults, "MessageData");
                    outgoingTransfersData.MessageID = RetrieveIntValue(outgoingTransfersQueryResults, "MessageID");
                    outgoingTransfersData.RecordNo = RetrieveIntValue(outgoingTransfersQueryResults, "RecordNo");
                    outgoingTransfersData.Destination = RetrieveStringValue(outgoingTransfersQueryResults, "Destination");
                    outgoingTransfersData.TableID = RetrieveIntValue(outgoingTransfersQueryResults, "TableID");
                    outgoingTransfersData.Sent = RetrieveBoolValue(outgoingTransfersQueryResults, "Sent");

                    resultOutgoingTransfers.Add(outgoingTransfersData);
                }

                //  Release the cursor
                CloseRowCursor(outgoingTransfersQueryResults);
            }
            catch (Exception ev)
            {
                CloseRowCursor(outgoingTransfersQueryResults);
                return Failure("LoadOutgoingTransfers", ev);
            }

            return true;

        }   //  LoadOutgoingTransfers()

        //*******************************************************************************
        //  Function: LoadOutgoingTransfers
        //
        //  Purpose:  Implement the LoadOutgoingTransfers method of the data access layer
        //
        //  Inputs:   int  recordNo
        //            List<OutgoingTransfersData>  resultOutgoingTransfers
        //
        //  Returns:  True for success
        //
        //*******************************************************************************
        public bool LoadOutgoingTransfers(int recordNo, ref List<OutgoingTransfersData> resultOutgoingTransfers)
        {
            ICursor outgoingTransfersQueryResults = null;

            try
            {
                //  Attempt to query the outgoing transfers
                string outgoingDataQueryString = "SELECT MessageData, MessageID, RecordNo, Destination, TableID, TransactionID, Sent " +
                                                 "FROM PTOutgoingTransfers " +
                                                 "WHERE RecordNo = " + recordNo;

                outgoingTransfersQueryResults = _portalHelper.ReadableDatabase.RawQuery(outgoingDataQueryString, null);
                if (!ValidateMultiRowCursor(outgoingTransfersQueryResults))
                {
                    CloseRowCursor(outgoingTransfersQueryResults);
                    return Failure("LoadOutgoingTransfers", GetLastError());
                }

                resultOutgoingTransfers = new List<OutgoingTransfersData>();

                //  Convert from query results to DataItemClass
                while (outgoingTransfersQueryResults.MoveToNext())
                {
                    OutgoingTransfersData outgoingTransfersData = new OutgoingTransfersData();

                    outgoingTransfersData.MessageData = RetrieveBlobValue(outgoingTransfersQueryResults, "MessageData");
                    outgoingTransfersData.MessageID = RetrieveIntValue(outgoingTransfersQueryResults, "MessageID");
                    outgoingTransfersData.RecordNo = RetrieveIntValue(outgoingTransfersQueryResults, "RecordNo");
                    outgoingTransfersData.Destination = RetrieveStringValue(outgoingTransfersQueryResults, "Destination");
                    outgoingTransfersData.TableID = RetrieveIntValue(outgoingTransfersQueryResults, "TableID");
                    outgoingTransfersData.Sent = RetrieveBoolValue(outgoingTransfersQueryResults, "Sent");

                    resultOutgoingTransfers.Add(outgoingTransfersData);
                }

                //  Release the cursor
                CloseRowCursor(outgoingTransfersQueryResults);
            }
            catch (Exception ev)
            {
                CloseRowCursor(outgoingTransfersQueryResults);
                return Failure("LoadOutgoingTransfers", ev);
            }

            return true;

        }   //  LoadOutgoingTransfers()

        //*******************************************************************************
        //  Function: LoadDistinctMessageIDsFromOutgoingTransfers
        //
        //  Purpose:  Implement the LoadDistinctMessageIDsFromOutgoingTransfers method of 
        //            the data access layer
        //
        //  Inputs:   int         transID
        //            List<int>   messageIDs
        //
        //  Returns:  True for success
        //*******************************************************************************
        public bool LoadDistinctMessageIDsFromOutgoingTransfers(int transID, ref List<int> messageIDs)
        {
            ICursor outgoingTransfersQueryResults = null;

            try
            {
                //  Attempt to query the outgoing transfers
                string outgoingDataQueryString = "SELECT DISTINCT MessageID FROM PTOutgoingTransfers WHERE TransactionID = " + transID;

                outgoingTransfersQueryResults = _portalHelper.ReadableDatabase.RawQuery(outgoingDataQueryString, null);
                if (!ValidateMultiRowCursor(outgoingTransfersQueryResults))
                {
                    CloseRowCursor(outgoingTransfersQueryResults);
                    return Failure("LoadDistinctMessageIDsFromOutgoingTransfers", GetLastError());
                }

                messageIDs = new List<int>();

                //  Convert from query results to DataItemClass
                while (outgoingTransfersQueryResults.MoveToNext())
                {
                    messageIDs.Add(RetrieveIntValue(outgoingTransfersQueryResults, "MessageID"));
                }

                //  Release the cursor
                CloseRowCursor(outgoingTransfersQueryResults);
            }
            catch (Exception ev)
            {
                CloseRowCursor(outgoingTransfersQueryResults);
                return Failure("LoadDistinctMessageIDsFromOutgoingTransfers", ev);
            }

            return true;

        }   //  LoadDistinctMessageIDsFromOutgoingTransfers()

        //*******************************************************************************
        //  Function: LoadOrphanedMessageIDsFromOutgoingTransfers
        //
        //  Purpose:  Implement the LoadOrphanedMessageIDsFromOutgoingTransfers method of 
        //            the data access layer
        //
        //  Inputs:   List<int>   messageIDs
        //
        //  Returns:  True for success
        //
        //*******************************************************************************
        public bool LoadOrphanedMessageIDsFromOutgoingTransfers(ref List<int> messageIDs)
        {
            ICursor outgoingTransfersQueryResults = null;

            try
            {
                //  Create the SQL statement
                string sql = String.Format(
                    "SELECT DISTINCT {0}.{1} " +
                    "FROM {2} LEFT OUTER JOIN {3} ON {4}.{5}={6}.{7} " +
                    "WHERE {8}.{9} IS NULL",
                    "PTOutgoingTransfers", "MessageID",
                    "PTOutgoingTransfers", "PTOutbox", "PTOutgoingTransfers", "MessageID", "PTOutbox", "MessageID",
                    "PTOutbox", "MessageID"
                    );

                //  Attempt to query the outgoing transfers
                outgoingTransfersQueryResults = _portalHelper.ReadableDatabase.RawQuery(sql, null);
                if (!ValidateMultiRowCursor(outgoingTransfersQueryResults))
                {
                    CloseRowCursor(outgoingTransfersQueryResults);
                    return Failure("LoadOrphanedMessageIDsFromOutgoingTransfers", GetLastError());
                }

                messageIDs = new List<int>();

                //  Convert from query results to DataItemClass
                while (outgoingTransfersQueryResults.MoveToNext())
                {
                    // The column is looked up as "MessageID". SQLite names the qualified select
                    // column without its table prefix here, so the lookup finds it.
                    messageIDs.Add(RetrieveIntValue(outgoingTransfersQueryResults, "MessageID"));
                }

                //  Release the cursor
                CloseRowCursor(outgoingTransfersQueryResults);
            }
            catch (Exception ev)
            {
                CloseRowCursor(outgoingTransfersQueryResults);
                return Failure("LoadOrphanedMessageIDsFromOutgoingTransfers", ev);
            }

            return true;
        }

        //*******************************************************************************
        //  Function: LoadFirstOutboxDataItem
        //
        //  Purpose:  Implement the LoadFirstOutboxDataItem method of the data access layer
        //
        //  Inputs:   OutboxData     resultOutboxData
        //
        //  Returns:  True for success
        //*******************************************************************************
        public bool LoadFirstOutboxDataItem(ref OutboxData resultOutboxData)
        {
            ICursor outboxDataQueryResults = null;

            try
            {
                //  We need to deal with the possibility of huge SendData values.
                string sendDataQueryString = "SELECT {0}, {1}, MessageID, Destination, SendReference "
                                           + "FROM PTOutbox "
                                           + "WHERE MessageID IN (SELECT MIN(MessageID) FROM PTOutbox)";

                byte[] sendData = null;

                if (!RunQueryWithResultContainingBlob(sendDataQueryString, "MessageData", ref outboxDataQueryResults, ref sendData))
                {
                    CloseRowCursor(outboxDataQueryResults);
                    return Failure("LoadFirstOutboxDataItem", GetLastError());
                }

                //  Create a new output outbox data object
                resultOutboxData = new OutboxData();

                // The cursor is still positioned on the row from the last chunk query, so the
                // other columns can be read directly.
                resultOutboxData.MessageID = RetrieveIntValue(outboxDataQueryResults, "MessageID");
                resultOutboxData.Destination = RetrieveStringValue(outboxDataQueryResults, "Destination");
                // SendReference is selected but not copied into the result.
                resultOutboxData.MessageData = sendData;

                //  Release the cursor
                CloseRowCursor(outboxDataQueryResults);
            }
            catch (Exception ev)
            {
                CloseRowCursor(outboxDataQueryResults);
                return Failure("LoadFirstOutboxDataItem", ev);
            }

            return true;

        }   // LoadFirstOutboxDataItem


        //*******************************************************************************
        //  Function: InsertSettings
        //
        //  Purpose:  Implement the InsertSettings method of the data access layer
        //
        //  Inputs:   SettingsData  settings
        //
        //  Returns:  True for success
        //*******************************************************************************
        public bool InsertSettings(SettingsData settings)
        {
            try
            {
                // ID is not written, so the database assigns it. Calling this again adds a second
                // row, after which LoadSettings fails its single-row check.
                ContentValues contentValues = new ContentValues();

                //  Company
                AddStringContentValue("Company", settings.Company, ref contentValues);

                //  Username
                AddStringContentValue("Username", settings.Username, ref contentValues);

                //  Password
                AddStringContentValue("Password", settings.Password, ref contentValues);

                //  IP Address
                AddStringContentValue("IPAddress", settings.IPAddress, ref contentValues);

                //  Record Size Limit
                AddIntContentValue("RecordSizeLimit", settings.RecordSizeLimit, ref contentValues);

                //  Timeout
                AddIntContentValue("Timeout", settings.Timeout, ref contentValues);

                //  Log Location
                AddStringContentValue("LogFileLocation", settings.LogFileLocation, ref contentValues);

                //  Get Transaction State
                AddIntContentValue("GetTransactionState", (int)settings.GetTransactionState, ref contentValues);

                //  Get Transaction ID
                AddIntContentValue("GetTransactionID", settings.GetTransactionID, ref contentValues);

                //  Send Transaction State
                AddIntContentValue("SendTransactionState", (int)settings.SendTransactionState, ref contentValues);

                //  Send Transaction ID
                AddIntContentValue("SendTransactionID", settings.SendTransactionID, ref contentValues);

                //  Debug Log Level
                AddBoolContentValue("DebugRequired", settings.DebugLogLevel, ref contentValues);

                //  Use Simple HTTP Connector
                AddBoolContentValue("UseSimpleHTTPConnector", settings.UseSimpleHTTPConnector, ref contentValues);

                //  No Of Retries
                AddIntContentValue("NoOfRetries", settings.NoOfRetries, ref contentValues);

                //  Last Get Result
                AddIntContentValue("LastGetResult", settings.LastGetResult, ref contentValues);

                //  Last Send Result
                AddIntContentValue("LastSendResult", settings.LastSendResult, ref contentValues);

                //  Last Portal Run
                AddDateTimeContentValue("LastPortalRun", settings.LastPortalRun, ref contentValues);

                //  Attempt to insert the settings
                _portalHelper.WritableDatabase.Insert("PTSettings", null, contentValues);
            }
            catch (Exception ev)
            {
                return Failure("InsertSettings", ev);
            }

            return true;
        }

        //*******************************************************************************
        //  Function: InsertInboxData
        //
        //  Purpose:  Implement the InsertInboxData method of the data access layer
        //
        //  Inputs:   List<InboxData>   inboxData
        //
        //  Returns:  True for success
        //*******************************************************************************
        public bool InsertInboxData(List<InboxData> inboxData)
        {
            try
            {
                // Each item is inserted on its own. If an item throws partway through, the earlier
                // rows stay unless the caller wraps the call in a transaction. A null list throws
                // and is reported as a failure.
                foreach (InboxData inboxDataItem in inboxData)
                {
                    ContentValues contentValues = new ContentValues();

                    //  MessageData
                    AddBlobContentValue("MessageData", inboxDataItem.MessageData, ref contentValues);

                    //  MessageID
                    AddIntContentValue("MessageID", inboxDataItem.MessageID, ref contentValues);

                    //  Source
                    AddStringContentValue("Source", inboxDataItem.Source, ref contentValues);

                    //  Attempt to insert the inbox data value
                    _portalHelper.WritableDatabase.Insert("PTInbox", null, contentValues);
                }
            }
            catch (Exception ev)
            {
                return Failure("InsertInboxData", ev);
            }

            return true;
        }

        //*******************************************************************************
        //  Function: InsertIncomingTransfersData
        //
        //  Purpose:  Implement the InsertIncomingTransfersData method of the data access 
        //            layer
        //
        //  Inputs:   IncomingTransfersData incomingTransfersDataItem
        //
        //  Returns:  True for success
        //*******************************************************************************
        public bool InsertIncomingTransfersData(IncomingTransfersData incomingTransfersDataItem)
        {
            try
            {
                ContentValues contentValues = new ContentValues();

                //  MessageData
                AddBlobContentValue("MessageData", incomingTransfersDataItem.MessageData, ref contentValues);

                //  MessageID
                AddIntContentValue("MessageID", incomingTransfersDataItem.MessageID, ref contentValues);

                //  Source
                AddStringContentValue("Source", incomingTransfersDataItem.Source, ref contentValues);

                //  Transaction ID
                AddIntContentValue("TransactionID", incomingTransfersDataItem.TransactionID, ref contentValues);

                //  Record Number
                AddIntContentValue("RecordNo", incomingTransfersDataItem.RecordNo, ref contentValues);

                //  Attempt to insert the incoming transfers
                _portalHelper.WritableDatabase.Insert("PTIncomingTransfers", null, contentValues);
            }
            catch (Exception ev)
            {
                return Failure("InsertIncomingTransfersData", ev);
            }

            return true;
        }

        //*******************************************************************************
        //  Function: InsertOutgoingTransfersData
        //
        //  Purpose:  Implement the InsertOutgoingTransfersData method of the data access 
        //            layer
        //
        //  Inputs:   OutgoingTransfersData  outgoingTransfersDataItem
        //
        //  Returns:  True for success
        //*******************************************************************************
        public bool InsertOutgoingTransfersData(OutgoingTransfersData outgoingTransfersDataItem)
        {
            try
            {
                ContentValues contentValues = new ContentValues();

                //  MessageData
                AddBlobContentValue("MessageData", outgoingTransfersDataItem.MessageData, ref contentValues);

                //  MessageID
                AddIntContentValue("MessageID", outgoingTransfersDataItem.MessageID, ref contentValues);

                //  Destination
                AddStringContentValue("Destination", outgoingTransfersDataItem.Destination, ref contentValues);

                //  Transaction ID
                AddIntContentValue("TransactionID", outgoingTransfersDataItem.TransactionID, ref contentValues);

                //  Record Number
                AddIntContentValue("RecordNo", outgoingTransfersDataItem.RecordNo, ref contentValues);

                //  Sent
                AddBoolContentValue("Sent", outgoingTransfersDataItem.Sent, ref contentValues);

                //  Attempt to insert the outgoing transfers
                _portalHelper.WritableDatabase.Insert("PTOutgoingTransfers", null, contentValues);
            }
            catch (Exception ev)
            {
                return Failure("InsertOutgoingTransfersData", ev);
            }

            return true;
        }

        //*******************************************************************************
        //  Function: UpdateGetTransactionSettings
        //
        //  Purpose:  Implement the UpdateGetTransactionSettings method of the data 
        //            access layer
        //
        //  Inputs:   int               transID
        //            TransactionState  transState
        //
        //  Returns:  True for success
        //*******************************************************************************
        public bool UpdateGetTransactionSettings(int transID, TransactionState transState)
        {
            try
            {
                ContentValues contentValues = new ContentValues();

                //  Get Transaction ID
                AddIntContentValue("GetTransactionID", transID, ref contentValues);

                //  Get Transaction State
                AddIntContentValue("GetTransactionState", (int) transState, ref contentValues);

                //  Update settings
                //  NULL, NULL = applies to all records
                _portalHelper.WritableDatabase.Update("PTSettings", contentValues, null, null);
            }
            catch (Exception ev)
            {
                return Failure("UpdateGetTransactionSettings", ev);
            }

            return true;
        }

        //*******************************************************************************
        //  Function: UpdateSendTransactionSettings
        //
        //  Purpose:  Implement the UpdateSendTransactionSettings method of the data 
        //            access layer
        //
        //  Inputs:   int               transID
        //            TransactionState  transState
        //
        //  Returns:  True for success
        //*******************************************************************************
        public bool UpdateSendTransactionSettings(int transID, TransactionState transState)
        {
            try
            {
                ContentValues contentValues = new ContentValues();

                //  Send Transaction ID
                AddIntContentValue("SendTransactionID", transID, ref contentValues);

                //  Send Transaction State
                AddIntContentValue("SendTransactionState", (int)transState, ref contentValues);

                //  Update settings
                //  NULL, NULL = applies to all records
                _portalHelper.WritableDatabase.Update("PTSettings", contentValues, null, null);
            }
            catch (Exception ev)
            {
                return Failure("UpdateSendTransactionSettings", ev);
            }

            return true;
        }

        //*******************************************************************************
        //  Function: ClearGetResultSettings
        //
        //  Purpose:  Implement the ClearGetResultSettings method of the data access layer
        //
        //  Inputs:   None
        //
        //  Returns:  True for success
        //*******************************************************************************
        public bool ClearGetResultSettings()
        {
            try
            {
                //  Clear the LastGetResult column - don't clear PortalLastRan column.

                ContentValues contentValues = new ContentValues();

                // Only LastGetResult is nulled. LastPortalRun is left unchanged.
                AddNullContentValue("LastGetResult", ref contentValues);

                //	Attempt to clear result        NULL, NULL = applies to all records
                _portalHelper.WritableDatabase.Update("PTSettings", contentValues, null, null);
            }
            catch (Exception ev)
            {
                return Failure("ClearGetResultSettings", ev);
            }

            return true;
        }

        //*******************************************************************************
        //  Function: UpdateGetResultSettings
        //
        //  Purpose:  Implement the UpdateGetResultSettings method of the data access layer
        //
        //  Inputs:   int       lastGetResult
        //            DateTime  portalLastRan
        //
        //  Returns:  True for success
        //*******************************************************************************
        public bool UpdateGetResultSettings(int lastGetResult, DateTime portalLastRan)
        {
            try
            {
                ContentValues contentValues = new ContentValues();

                //  Last Get Result
                AddIntContentValue("LastGetResult", lastGetResult, ref contentValues);

                //  Last Portal Run
                AddDateTimeContentValue("LastPortalRun", portalLastRan, ref contentValues);

                //  Update settings
                //  NULL, NULL = applies to all records
                _portalHelper.WritableDatabase.Update("PTSettings", contentValues, null, null);
            }
            catch (Exception ev)
            {
                return Failure("UpdateGetResultSettings", ev);
            }

            return true;
        }

        //*******************************************************************************
        //  Function: ClearSendResultSettings
        //
        //  Purpose:  Implement the ClearSendResultSettings method of the data access layer
        //
        //  Inputs:   None
        //
        //  Returns:  True for success
        //*******************************************************************************
        public bool ClearSendResultSettings()
        {
            try
            {
                ContentValues contentValues = new ContentValues();

                //  Last Send Result
                AddNullContentValue("LastSendResult", ref contentValues);

                //  Update settings
                //  NULL, NULL = applies to all records
                _portalHelper.WritableDatabase.Update("PTSettings", contentValues, null, null);
            }
            catch (Exception ev)
            {
                return Failure("ClearSendResultSettings", ev);
            }

            return true;
        }

        //*******************************************************************************
        //  Function: UpdateSendResultSettings
        //
        //  Purpose:  Implement the UpdateSendResultSettings method of the data access layer
        //
        //  Inputs:   int       lastSendResult
        //            DateTime  portalLastRan
        //
        //  Returns:  True for success
        //*******************************************************************************
        public bool UpdateSendResultSettings(int lastSendResult, DateTime portalLastRan)
        {
            try
            {
                ContentValues contentValues = new ContentValues();

                //  Last Send Result
                AddIntContentValue("LastSendResult", lastSendResult, ref contentValues);

                //  Last Portal Ran
                AddDateTimeContentValue("LastPortalRun", portalLastRan, ref contentValues);

                //  Update settings
                //  NULL, NULL = applies to all records
                _portalHelper.WritableDatabase.Update("PTSettings", contentValues, null, null);
            }
            catch (Exception ev)
            {
                return Failure("UpdateSendResultSettings", ev);
            }

            return true;
        }

        //*******************************************************************************
        //  Function: UpdateOutgoingTransfersSent
        //
        //  Purpose:  Implement the UpdateOutgoingTransfersSent method of the data access 
        //            layer
        //
        //  Inputs:   int         oldTransID
        //            int         recordNo
        //            int         newTransID
        //            bool        newSent
        //
        //  Returns:  True for success
        //*******************************************************************************
        public bool UpdateOutgoingTransfersSent(int oldTransID, int recordNo, int newTransID, bool newSent)
        {
            try
            {
                //  Update outgoing transfers
                string whereClause = "RecordNo=? AND TransactionID=?";
                // The values bind in order to RecordNo and then TransactionID. Only rows still
                // under oldTransID are moved to newTransID.
                string[] valueArray = new string[] { recordNo.ToString(), oldTransID.ToString() };
                       
                ContentValues contentValues = new ContentValues();

                //  Sent
                AddBoolContentValue("Sent", newSent, ref contentValues);

                //  Transaction ID
                AddIntContentValue("TransactionID", newTransID, ref contentValues);

                _portalHelper.WritableDatabase.Update("PTOutgoingTransfers", contentValues, whereClause, valueArray);
            }
            catch (Exception ev)
            {
                // The failure is reported under the name UpdateOutgoingTransfersToSent, which
                // differs from the method name.
                return Failure("UpdateOutgoingTransfersToSent", ev);
            }

            return true;
        }

        //*******************************************************************************
        //  Function: DeleteIncomingTransfers
        //
        //  Purpose:  Implement the DeleteIncomingTransfers method of the data access layer
        //
        //  Inputs:   None
        //
        //  Returns:  True for success
        //*******************************************************************************
        public bool DeleteIncomingTransfers()
        {
            try
            {
                //  Attempt to delete all incoming transfers
                _portalHelper.WritableDatabase.Delete("PTIncomingTransfers", null, null);
            }
            catch (Exception ev)
            {
                return Failure("DeleteIncomingTransfers", ev);
            }

            return true;
        }

        //*******************************************************************************
        //  Function: DeleteOutgoingTransfers
        //
        //  Purpose:  Implement the DeleteOutgoingTransfers method of the data access layer
        //
        //  Inputs:   None
        //
        //  Returns:  True for success
        //*******************************************************************************
        public bool DeleteOutgoingTransfers()
        {
            try
            {
                //  Attempt to delete all outgoing transfers
                _portalHelper.WritableDatabase.Delete("PTOutgoingTransfers", null, null);
            }
            catch (Exception ev)
            {
                return Failure("DeleteOutgoingTransfers", ev);
            }

            return true;
        }

        //*******************************************************************************
        //  Function: DeleteOutgoingTransfers
        //
        //  Purpose:  Implement the DeleteOutgoingTransfers method of the data access layer
        //
        //  Inputs:   transID1        Only transfers with this id will be deleted
        //            transID2        Only transfers with this id will be deleted
        //
        //  Returns:  True for success
        //*******************************************************************************
        public bool DeleteOutgoingTransfers(int transID1, int transID2)
        {
            try
            {
                // Rows matching either id are deleted. Passing the same id twice deletes just that
                // one set.
                string strWhere = "TransactionID=? OR TransactionID=?";
                string[] valueArray = new string[] { transID1.ToString(), transID2.ToString() };

                //  Attempt to delete the matching outgoing transfers
                _portalHelper.WritableDatabase.Delete("PTOutgoingTransfers", strWhere, valueArray);
            }
            catch (Exception ev)
            {
                return Failure("DeleteOutgoingTransfers", ev);
            }

            return true;
        }

        //*******************************************************************************
        //  Function: DeleteOutboxDataItem
        //
        //  Purpose:  Implement the DeleteOutboxDataItem method of the data access layer
        //
        //  Inputs:   int     messageID
        //
        //  Returns:  True for success
        //*******************************************************************************
        public bool DeleteOutboxDataItem(int messageID)
        {
            try
            {
                string strWhere = "MessageID=?";
                string[] valueArray = new string[] { messageID.ToString() };

                //  Attempt to delete the outbox item
                _portalHelper.WritableDatabase.Delete("PTOutbox", strWhere, valueArray);
            }
            catch (Exception ev)
            {
                return Failure("DeleteOutboxDataItem", ev);
            }

            return true;
        }

        //*******************************************************************************
        //  Function: OutboxDataExists
        //
        //  Purpose:  Implement the OutboxDataExists method of the data access layer
        //
        //  Inputs:   exists            Returns true if outbox data exists
        //
        //  Returns:  True for success
        //*******************************************************************************
        public bool OutboxDataExists(ref bool exists)
        {
            ICursor rows = null;

            try
            {
                string[] columns = new string[] { "MessageID" };

                //  Attempt to query the Outbox
                rows = _portalHelper.ReadableDatabase.Query("PTOutbox",
                    columns, null, null, null, null, null);

                // rows is not null-checked, so a null cursor would throw here. That lands in the
                // catch and is returned as a failure.
                if (rows.Count == 0)
                {
                    CloseRowCursor(rows);
                    exists = false;
                    return true;
                }

                //  Release the cursor
                CloseRowCursor(rows);

                //  Indicate that the returned values are valid.

                exists = true;
            }

            catch (Exception ev)
            {
                CloseRowCursor(rows);
                return Failure("OutboxDataExists", ev);
            }

            return true;
        }


        /// <summary>
        /// Reads one blob column of a single-row query in chunks of at most 1,000,000 bytes, so one
        /// huge value is never fetched in one cursor read. On success the caller owns the open
        /// cursor, which is left on the last chunk's row, and gets the assembled bytes in blobData.
        /// The query must return exactly one row on every pass, or the method fails.
        /// </summary>
        private bool RunQueryWithResultContainingBlob(string inputQueryFormat,
                                                      string blobColumnName,
                                                      ref ICursor rowCursor,
                                                      ref byte[] blobData)
        {
            try
            {
                //  We need to deal with the possibility of huge blob values.

                string sendDataQueryString;
                // Counts the bytes copied so far. It is both the write offset into blobData and,
                // plus one, the 1-based start position for substr on the next pass.
                int dataLoaded = 0;        // We have not received any of the blob data yet.
                int blobLength = 0;        // The length is not yet known.

                bool firstIteration = true;
                byte[] blobDataPart;

                while (true)
                {
                    sendDataQueryString = String.Format(inputQueryFormat,
                                                       "length({0}) AS BlobLength",
                                                       "substr({1}, {2}, {3}) AS BlobData");

                    // The format string is applied twice. The first pass drops the length and
                    // substr expressions into the caller's {0} and {1}. The second pass fills
                    // their own placeholders with the column name, the 1-based start offset and
                    // the chunk size. Example: with "MessageData" after 1,000,000 bytes are
                    // loaded, the select reads length(MessageData) AS BlobLength,
                    // substr(MessageData, 1000001, 1000000) AS BlobData. Because of this, the
                    // caller's query may use only {0} and {1} and no other braces.
                    sendDataQueryString = String.Format(sendDataQueryString,
                                                       blobColumnName,
                                                       blobColumnName,
                                                       dataLoaded + 1, 1000000);

                    rowCursor = _portalHelper.ReadableDatabase.RawQuery(sendDataQueryString, null);
                    if (!ValidateSingleRowCursor(rowCursor))
                    {
                        CloseRowCursor(rowCursor);
                        return Failure("RunQueryWithResultContainingBlob", GetLastError());
                    }

                    // Column 1 is BlobData and column 0 is BlobLength. This holds only while the
                    // caller's format string puts {0} and {1} first in the select list, in that
                    // order.
                    blobDataPart = rowCursor.GetBlob(1);

                    // The length is read and the buffer sized only on the first pass. Later passes
                    // trust that the row and its length have not changed between queries. A
                    // shorter later chunk just ends the copy early, but a longer one would overrun
                    // the buffer.
                    if (firstIteration)
                    {
                        blobLength = rowCursor.GetInt(0);
                        blobData = new byte[blobLength];
                    }

                    // Copy what we just retrieved from the database to its final resting place.
                    System.Array.Copy(blobDataPart, 0, blobData, dataLoaded, blobDataPart.Length);
                    dataLoaded += blobDataPart.Length;

                    // For an empty blob, length is 0, so the buffer has zero bytes and this exits
                    // after the first pass. A NULL blob also reads as length 0.
                    if (dataLoaded >= blobLength)
                    {
                        // We've loaded all the blob data inside the database. This is the
                        // normal route out of the loop.
                        break;
                    }
                    // The cursor is closed only when looping again, because the normal exit hands
                    // the still-open cursor back to the caller.
                    firstIteration = false;

                    // The blob data is bigger than the biggest packet we can receive at
                    // once, so we need to get it from the database in pieces. Close this
                    // cursor and loop around to retrieve more.
                    CloseRowCursor(rowCursor);
                }
            }
            catch (Exception ev)
            {
                CloseRowCursor(rowCursor);
                return Failure("RunQueryWithResultContainingBlob", ev);
            }
            return true;
        }

        //*******************************************************************************
        //  Function: BeginTransaction
        //
        //  Purpose:  Implement the transaction start method of the data access layer
        //
        //  Inputs:   None
        //
        //  Returns:  True for success
        //*******************************************************************************

        public bool BeginTransaction(string uniqueTransactionID)
        {
            try
            {
                // BeginTransaction, CommitTransaction and RollbackTransaction ignore the
                // transaction id. Android SQLite transactions nest per connection, so each begin
                // must be paired with exactly one commit or rollback.
                _portalHelper.WritableDatabase.BeginTransaction();
                return true;
            }
            catch (Exception ev)
            {
                return Failure("BeginTransaction", ev);
            }
        }

        //*******************************************************************************
        //  Function: RollbackTransaction
        //
        //  Purpose:  Implement the TransactionRollback method of the data access layer
        //
        //  Inputs:   None
        //
        //  Returns:  True for success
        //*******************************************************************************

        public bool RollbackTransaction(string uniqueTransactionID)
        {
            try
            {
                // Don't call setTransactionSuccessful before calling endTransaction and
                // the transaction will be cancelled.
                _portalHelper.WritableDatabase.EndTransaction();
                return true;
            }
            catch (Exception ev)
            {
                return Failure("RollbackTransaction", ev);
            }
        }

        //*******************************************************************************
        //  Function: TransactionCommit
        //
        //  Purpose:  Implement the CommitTransaction method of the data access layer
        //
        //  Inputs:   None
        //
        //  Returns:  True for success
        //*******************************************************************************

        public bool CommitTransaction(string uniqueTransactionID)
        {
            try
            {
                // This must come before EndTransaction. Calling it when no transaction is open
                // throws and is reported as a failure.
                _portalHelper.WritableDatabase.SetTransactionSuccessful();
                _portalHelper.WritableDatabase.EndTransaction();
                return true;
            }
            catch (Exception ev)
            {
                return Failure("CommitTransaction", ev);
            }
        }

        //*******************************************************************************
        //  Function: IsInTransaction
        //
        //  Purpose:  Implement the IsInTransaction method of the data access layer
        //
        //  Inputs:   None
        //
        //  Returns:  True for in transaction
        //
        //*******************************************************************************

        public bool IsInTransaction(string uniqueTransactionID)
        {
            return _portalHelper.WritableDatabase.InTransaction();
        }
        #endregion

        #region Cursor validation

        //*******************************************************************************
        //  Function: ValidateSingleRowCursor
        //
        //  Purpose:  Called to validate that the cursor from a query contains a single row 
        //  as required by a number of functions.
        //
        //  Inputs:   ICursor rowCursor - The cursor to be validated.
        //
        //  Returns:  True for success
        //*******************************************************************************

        private bool ValidateSingleRowCursor(ICursor rowCursor)
        {
            // Requires exactly one row and positions the cursor on it, which is ready to read.
            return ValidateRowCursor(rowCursor, 1, true);
        }

        //*******************************************************************************
        //  Function: ValidateMultiRowCursor
        //
        //  Purpose:  Called to validate that the cursor from a query is valid for 
        //  iteration as required by a number of functions.
        //
        //  Inputs:   ICursor rowCursor - The cursor to be validated.
        //
        //  Returns:  True for success
        //*******************************************************************************

        private bool ValidateMultiRowCursor(ICursor rowCursor)
        {
            // Any row count is accepted, including zero. The cursor is left before the first row
            // so that a MoveToNext loop reads every row.
            return ValidateRowCursor(rowCursor, -1, false);
        }

        //*******************************************************************************
        //  Function: ValidateRowCursor
        //
        //  Purpose:  Called to perform a common validation routine for row cursors
        //
        //  Inputs:   ICursor rowCursor - The cursor to be validated.
        //            int expectedNumberOfRows - expected number of rows
        //            bool moveToFirst
        //
        //  Returns:  True for success
        //*******************************************************************************

        private bool ValidateRowCursor(ICursor rowCursor, int expectedNumberOfRows, bool moveToFirst)
        {
            try
            {
                if (rowCursor == null)
                {
                    return Failure("ValidateRowCursor", "NULL RowCursor");
                }

                // A negative expected count disables the count check.
                if (expectedNumberOfRows >= 0 && rowCursor.Count != expectedNumberOfRows)
                {
                    return Failure("ValidateRowCursor",
                        rowCursor.Count.ToString() + " rows found.  Expected " + expectedNumberOfRows.ToString());
                }

                if (moveToFirst)
                {
                    if (!rowCursor.MoveToFirst())
                    {
                        return Failure("ValidateRowCursor", "Empty RowCursor");
                    }
                }
            }
            catch (Exception ev)
            {
                return Failure("ValidateRowCursor", ev);
            }

            return true;
        }

        //*******************************************************************************
        //  Function: CloseRowCursor
        //
        //  Purpose:  Close a DB row cursor
        //
        //  Inputs:   ICursor rowCursor - The cursor to be closed.
        //*******************************************************************************

        private void CloseRowCursor(ICursor rowCursor)
        {
            // Safe to call with null or an already closed cursor, so the catch blocks can call it
            // no matter how far the method got.
            if (rowCursor != null && !rowCursor.IsClosed)
            {
                rowCursor.Close();
                rowCursor.Dispose();
            }
        }

        #endregion

        #region Data retrievers

        public int RetrieveIntValue(ICursor rowCursor, string columnName)
        {
            return RetrieveIntValue(rowCursor, rowCursor.GetColumnIndexOrThrow(columnName));
        }
        public int RetrieveIntValue(ICursor rowCursor, int columnIndex)
        {
            return rowCursor.GetInt(columnIndex);
        }

        /// <summary>
        /// A NULL value reads as 0 unless a different default is passed.
        /// </summary>
        public int RetrievePossiblyNullIntValue(ICursor rowCursor, string columnName)
        {
            return RetrievePossiblyNullIntValue(rowCursor, columnName, 0);
        }

        public int RetrievePossiblyNullIntValue(ICursor rowCursor, string columnName, int valueIfNull)
        {
            int columnIndex = rowCursor.GetColumnIndexOrThrow(columnName);
            if (rowCursor.IsNull(columnIndex))
            {
                return valueIfNull;
            }
            
            return RetrieveIntValue(rowCursor, columnIndex);
        }

        public string RetrieveStringValue(ICursor rowCursor, string columnName)
        {
            return RetrieveStringValue(rowCursor, rowCursor.GetColumnIndexOrThrow(columnName));
        }
        public string RetrieveStringValue(ICursor rowCursor, int columnIndex)
        {
            // GetString is called with no null check. Use RetrievePossiblyNullStringValue for
            // columns that may be NULL.
            return rowCursor.GetString(columnIndex);
        }

        // Possibly Null
        public string RetrievePossiblyNullStringValue(ICursor rowCursor, string columnName)
        {
            int columnIndex = rowCursor.GetColumnIndexOrThrow(columnName);
            if (rowCursor.IsNull(columnIndex))
            {
                return null;
            }

            return RetrieveStringValue(rowCursor, columnIndex);
        }

        public System.DateTime RetrieveDateTimeValue(ICursor rowCursor, string columnName)
        {
            return RetrieveDateTimeValue(rowCursor, rowCursor.GetColumnIndexOrThrow(columnName));
        }
        public DateTime RetrieveDateTimeValue(ICursor rowCursor, int columnIndex)
        {
            return DBDefs.LongToDateTime(rowCursor.GetLong(columnIndex));
        }

        public System.DateTime RetrievePossiblyNullDateTimeValue(ICursor rowCursor, string columnName)
        {
            int columnIndex = rowCursor.GetColumnIndexOrThrow(columnName);
            if (rowCursor.IsNull(columnIndex))
            {
                return MiscFunc.GetNullDate();
            }

            return RetrieveDateTimeValue(rowCursor, columnIndex);
        }

        public bool RetrieveBoolValue(ICursor rowCursor, string columnName)
        {
            return RetrieveBoolValue(rowCursor, rowCursor.GetColumnIndexOrThrow(columnName));
        }
        public bool RetrieveBoolValue(ICursor rowCursor, int columnIndex)
        {
            // Any non-zero value is treated as true.
            int rawBool = rowCursor.GetInt(columnIndex);
            if (rawBool == 0)
                return false;     // False
            else
                return true;
        }

        public bool RetrievePossiblyNullBoolValue(ICursor rowCursor, string columnName)
        {
            return RetrievePossiblyNullBoolValue(rowCursor, columnName, false);
        }

        public bool RetrievePossiblyNullBoolValue(ICursor rowCursor, string columnName, bool valueIfNull)
        {
            int columnIndex = rowCursor.GetColumnIndexOrThrow(columnName);
            if (rowCursor.IsNull(columnIndex))
            {
                return valueIfNull;
            }

            return RetrieveBoolValue(rowCursor, columnIndex);
        }

        public byte[] RetrieveBlobValue(ICursor rowCursor, string columnName)
        {
            return RetrieveBlobValue(rowCursor, rowCursor.GetColumnIndexOrThrow(columnName));
        }
        public byte[] RetrieveBlobValue(ICursor rowCursor, int columnIndex)
        {
            return rowCursor.GetBlob(columnIndex);
        }        

        #endregion

        #region Content Value Methods

        //*******************************************************************************
        //  Function: AddIntContentValue
        //
        //  Purpose:  Called to add an integer database value to a table
        //
        //  Inputs:   string columnName
        //            int iValue - The number to be added
        //            ContentValues contentValues - The ContentValues table data will be 
        //                                          added to
        //*******************************************************************************

        private void AddIntContentValue(string columnName, int iValue, ref ContentValues contentValues)
        {
            // The value is taken from the int overload. contentValues is passed by ref but never
            // reassigned, so callers see their own instance updated.
            contentValues.Put(columnName, iValue);

        }   //  AddIntContentValue()

        //*******************************************************************************
        //  Function: AddStringContentValue
        //
        //  Purpose:  Called to add a string database value to a table
        //
        //  Inputs:   string - columnName
        //            string - strValue The string to be added
        //            ContentValues contentValues - The ContentValues table data will be added to
        //*******************************************************************************

        private void AddStringContentValue(string columnName, string strValue, ref ContentValues contentValues)
        {
            // A null string is stored as SQL NULL instead of being passed to Put.
            if (strValue == null)
            {
                contentValues.PutNull(columnName);
                return;
            }

            contentValues.Put(columnName, strValue);

        }   //  AddStringContentValue()

        private ContentValues GetStringContentValue(string columnName, string strValue)
        {
            ContentValues contentValues = new ContentValues();
            AddStringContentValue(columnName, strValue, ref contentValues);
            return contentValues;
        }

        //*******************************************************************************
        //  Function: AddBoolContentValue
        //
        //  Purpose:  Called to add a boolean value to a table
        //
        //  Inputs:   string columnName
        //            bool bValue - The boolean to be added
        //            ContentValues contentValues - The ContentValues table data will be added to
        //*******************************************************************************

        private void AddBoolContentValue(string columnName, bool bValue, ref ContentValues contentValues)
        {
            contentValues.Put(columnName, bValue);

        }   //  AddBoolContentValue()

        //*******************************************************************************
        //  Function: AddDateTimeContentValue
        //
        //  Purpose:  Called to add a date time into a database table
        //
        //  Inputs:   string columnName
        //            dtValue
        //            contentValues
        //*******************************************************************************

        private void AddDateTimeContentValue(string columnName, DateTime dtValue, ref ContentValues contentValues)
        {
            // The null-date sentinel is stored as SQL NULL. RetrievePossiblyNullDateTimeValue maps
            // it back on read.
            if (dtValue == MiscFunc.GetNullDate())
            {
                contentValues.PutNull(columnName);
                return;
            }
            // Dates are stored as longs through DBDefs. RetrieveDateTimeValue reverses this with
            // DBDefs.LongToDateTime.
            contentValues.Put(columnName, DBDefs.DateTimeToLong(dtValue));

        }   //  AddDateTimeContentValue()

        //*******************************************************************************
        //  Function: AddBlobContentValue
        //
        //  Purpose:  Called to add a blob in a database table
        //
        //  Inputs:   string - columnName
        //            byte[] - bValue
        //            ContentValues - contentValues
        //*******************************************************************************

        private void AddBlobContentValue(string columnName, byte[] bValue, ref ContentValues contentValues)
        {
            if (bValue == null)
            {
                contentValues.PutNull(columnName);
                return;
            }
            contentValues.Put(columnName, bValue);

        }   //  AddBlobContentValue()

        //*******************************************************************************
        //  Function: AddNullContentValue
        //
        //  Purpose:  Called to add a null into a database table
        //
        //  Inputs:   string - columnName
        //            ContentValues - contentValues
        //*******************************************************************************

        private void AddNullContentValue(string columnName, ref ContentValues contentValues)
        {

            contentValues.PutNull(columnName);
        }   //  AddNullContentValue()

        #endregion

        #region Error handling

        /// <summary>
        /// Both overloads pass straight to ErrorMessage.Failure, whose result each public method
        /// returns as its own. GetLastError then reads the message it recorded.
        /// </summary>
        private bool Failure(string funcName, string message)
        {
            return ErrorMessage.Failure(funcName, message);
        }
        private bool Failure(string funcName, Exception ev)
        {
            return ErrorMessage.Failure(funcName, ev);
        }

        public String GetLastError()
        {
            return ErrorMessage.GetLastError();
        }

        #endregion

    }
}
