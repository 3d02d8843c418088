/*
 * Maps the business logic's data and portal calls onto an Android SQLite store reached through
 * DBAccess. Reads ask DBAccess for an ICursor, check its row count with ValidateSingleRowCursor or
 * ValidateMultiRowCursor, turn rows into domain objects with the Convert...DBToDO helpers, and
 * close the cursor on every exit. Writes build ContentValues with the Add...ContentValue and
 * Convert...DOToDB helpers, pass them to DBAccess and dispose them. Methods return bool and report
 * problems through Failure, so callers read the reason from GetLastError. InsertJob and DeleteJob
 * run their steps in a transaction, and SetPortalProcessingInput must come before the
 * InsertOutgoingPortalData calls that consume its references in order.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Database;
using Origin.GenLib;
using Origin.iJob2.Model;
using Origin.iJob2.DataAccess;
using Origin.iSite.Portal;
using Origin.iSite.Messaging.DataAccess;

namespace Origin.iJob2.ModelAndroid
{
    /// <summary>
    /// Summary description for BusLogicDASQLite.
    /// PP3 SQLite (Android) implementation.
    /// </summary>
    public class BusLogicDASQLiteCompact : IBusLogicDataAccess, IWP7PortalAccess
    {
        // Database and via that to SQLite F.C. methods
        private DBAccess _iJob2DB;

        // Interface we pass onto JobLogic class when an instance is created, to provide object with method accesses to our data, as it needs them.
        private JobLogicDBInterface _jobLogicDB;

        /// <summary>
        /// Holds only the most recent rollback failure. SetLastRollbackError writes it and
        /// GetLastRollbackError reads it. It stays null until a rollback fails, and a later
        /// successful rollback does not clear it, so callers should read it only right after
        /// TransactionRollback has returned false.
        /// </summary>
        private string _rollbackErrorString;

        // Portal Processing Input Info
        private List<PPIItem> _ppiReferences;
        /// <summary>
        /// Position in _ppiReferences of the reference the next InsertOutgoingPortalData call will
        /// use. SetPortalProcessingInput resets it to 0, and it moves forward only after an outbox
        /// row and its status updates have all succeeded. With three references, a fourth insert
        /// fails the bounds check because the index has reached 3.
        /// </summary>
        private int _ppiReferenceIndex;


        /// <summary>
        /// Opens the store from an Android context and a database path by creating a new DBAccess.
        /// It then builds the JobLogic interface on that DBAccess's helper, so this object and
        /// every JobLogic created later through InitialiseJobLogic read and write the same database
        /// connection.
        /// </summary>
        public BusLogicDASQLiteCompact(Context c, string DBPath)
        {
            _iJob2DB = new DBAccess(c, DBPath);
            // This must follow the DBAccess creation, because the interface takes its helper from
            // _iJob2DB.DBHelper, which only exists once DBAccess is built.
            _jobLogicDB = new JobLogicDBInterface(_iJob2DB.DBHelper);
        }

        /// <summary>
        /// Wraps an open helper that already exists instead of opening the database again, so
        /// several access objects can share one SQLite connection. As in the other constructor, the
        /// JobLogic interface is bound to the helper that DBAccess exposes, not to the argument
        /// directly.
        /// </summary>
        public BusLogicDASQLiteCompact(iJobDBOpenHelper existingDBOpenHelper)
        {
            _iJob2DB = new DBAccess(existingDBOpenHelper);

            // Built from _iJob2DB.DBHelper, so it shares whatever helper DBAccess chose to keep
            // from the one passed in.
            _jobLogicDB = new JobLogicDBInterface(_iJob2DB.DBHelper);
        }


        /// <summary>
        /// Perform general initialisation of BusLogic.
        /// </summary>
        /// <param name="objInitArgs">unused</param>
        public bool Initialise(object objInitArgs)
        {
            // The method does no setup and returns true for any argument, including null. All
            // state is prepared by the constructors, so the object is already usable before this
            // is called.
            try
            {
                return true;
            }
            catch (Exception ev)
            {
                return Failure("Initialise", ev);
            }
        }


        /// <summary>
        /// Create an (empty) JobSpace object for the caller, and create and initialise a Business Logic instance object for that JobSpace object.
        /// </summary>
        public bool InitialiseJobLogic(JobSpace jobSpace,       // object passed in and used internally
                                       ref JobLogic jobLogic)  // object passed by reference, initialised and returned by this method.
        {
            // Builds a new JobLogic over the shared _jobLogicDB interface and the caller's
            // JobSpace. The ref argument is only assigned after the constructor returns, so if the
            // constructor throws, the caller keeps the reference it passed in and the failure is
            // reported under InitialiseJobLogic.
            try
            {
                // Every JobLogic created here shares the same _jobLogicDB, so they all see the
                // same database through the same helper.
                jobLogic = new JobLogic(_jobLogicDB, jobSpace);

                return true;
            }
            catch (Exception ev)
            {
                return Failure("InitialiseJobLogic", ev);
            }
        }


        /// <summary>
        /// Exposes the helper held by DBAccess. GetDatabaseVersionInfo reads its DBVersionStatus to
        /// judge whether a failed table count came from a create or upgrade step.
        /// </summary>
        public iJobDBOpenHelper DBHelper             { get { return _iJob2DB.DBHelper; } }


        public void Reconnect()
        {
            // Not implemented
            throw new NotImplementedException("Reconnect() not implemented");
        }


        /// <summary>
        /// Hands the call straight to DBAccess.InsertTestData with no try block and no Failure
        /// call. An exception therefore reaches the caller, and a false result leaves no message
        /// from this class in GetLastError.
        /// </summary>
        public bool AddTestData()
        {
            return _iJob2DB.InsertTestData();
        }



        /// <summary>
        /// The Does...Exist wrappers that follow share one shape. DBAccess fills the ref flag. A
        /// false return from DBAccess becomes a Failure carrying DBAccess's own last error text,
        /// and an exception is reported under the method's name. The flag is not reset here, so on
        /// failure it holds whatever it held before or whatever DBAccess left in it.
        /// </summary>
        public bool DoesJobExist(string jobCode, ref bool exists)
        {
            try
            {
                if (!_iJob2DB.DoesJobExist(jobCode, ref exists))
                {
                    // DBAccess keeps its own error text, separate from the one Failure records, so
                    // it is fetched from _iJob2DB rather than from this class's GetLastError.
                    return Failure("DoesJobExist", _iJob2DB.GetLastError());
                }

                return true;

            }
            catch (Exception ev)
            {
                // An exception from DBAccess, for example a closed database, is recorded with the
                // exception's details rather than rethrown, so callers only ever see a bool.
                return Failure("DoesJobExist", ev);
            }

        }


        /// <summary>
        /// Same pattern as DoesJobExist, but checks the template table by template code. The flag
        /// is only meaningful when the method returns true.
        /// </summary>
        public bool DoesJobTemplateExist(string jobTemplateCode, ref bool exists)
        {
            try
            {
                if (!_iJob2DB.DoesJobTemplateExist(jobTemplateCode, ref exists))
                {
                    return Failure("DoesJobTemplateExist", _iJob2DB.GetLastError());
                }

                return true;

            }
            catch (Exception ev)
            {
                return Failure("DoesJobTemplateExist", ev);
            }

        }


        /// <summary>
        /// Checks the list header table by list code, in the same way as the other existence
        /// checks. A failed query is not the same as a missing list, so callers must test the
        /// return value before the flag.
        /// </summary>
        public bool DoesListExist(string listCode, ref bool exists)
        {
            try
            {
                if (!_iJob2DB.DoesListExist(listCode, ref exists))
                {
                    return Failure("DoesListExist", _iJob2DB.GetLastError());
                }

                return true;

            }
            catch (Exception ev)
            {
                return Failure("DoesListExist", ev);
            }

        }


        /// <summary>
        /// Item codes are only checked within one list, so the same code can exist in two lists.
        /// listID must be the numeric list ID, which GetListIDFromCode can supply from a code.
        /// </summary>
        public bool DoesListItemExist(int listID, string listItemCode, ref bool exists)
        {
            try
            {
                if (!_iJob2DB.DoesListItemExist(listID, listItemCode, ref exists))
                {
                    return Failure("DoesListItemExist", _iJob2DB.GetLastError());
                }

                return true;

            }
            catch (Exception ev)
            {
                return Failure("DoesListItemExist", ev);
            }

        }


        /// <summary>
        /// Existence check for a job item by its code, with the same failure reporting as the
        /// others above.
        /// </summary>
        public bool DoesJobItemExist(string jobItemCode, ref bool exists)
        {
            try
            {
                if (!_iJob2DB.DoesJobItemExist(jobItemCode, ref exists))
                {
                    return Failure("DoesJobItemExist", _iJob2DB.GetLastError());
                }

                return true;

            }

            catch (Exception ev)
            {
                return Failure("DoesJobItemExist", ev);
            }

        }


        /// <summary>
        /// Checks the group table by group code. The flag is written by DBAccess and is not cleared
        /// beforehand.
        /// </summary>
        public bool DoesGroupExist(string groupCode, ref bool exists)
        {
            try
            {
                if (!_iJob2DB.DoesGroupExist(groupCode, ref exists))
                {
                    return Failure("DoesGroupExist", _iJob2DB.GetLastError());
                }

                return true;

            }
            catch (Exception ev)
            {
                return Failure("DoesGroupExist", ev);
            }

        }


        // Basic List methods...

        public bool DoesBasicListItemExist(BasicList.BasicListType basicListType, string basicListItemCode, ref bool exists)
        {
            // This needs two lookups. The enum is turned into its type code, the code into the
            // type's row ID, and only then is the item checked under that ID. A type code missing
            // from the type table fails here, before any item lookup is made.
            try
            {
                // Convert BasicListType enum into its CSV code.
                string basicListTypeCode;
                // Starts at 0 and is filled by GetBasicListTypeIDFromCode; it is only used if that
                // lookup succeeds.
                int basicListTypeID = 0;
                // The enum value indexes Strings.StrBasicListTypes, so the enum order must match
                // that array.
                basicListTypeCode = Strings.StrBasicListTypes[(int)basicListType];


                // Get Basic List Type ID...
                if (!GetBasicListTypeIDFromCode(basicListTypeCode, ref basicListTypeID))
                {
                    // GetLastError is used rather than DBAccess's error because the failing call
                    // is this class's own lookup, which has already recorded its message through
                    // Failure.
                    return Failure("DoesBasicListItemExist", GetLastError());
                }


                // Look up database and return result...
                if (!_iJob2DB.DoesBasicListItemExist(basicListTypeID, basicListItemCode, ref exists))
                {
                    // This failure comes from the item query itself, so DBAccess's error text is
                    // the one passed on.
                    return Failure("DoesBasicListItemExist", _iJob2DB.GetLastError());
                }

                return true;
            }
            catch (Exception ev)
            {
                return Failure("DoesBasicListItemExist", ev);
            }
        }



        /// <summary>
        /// Documents are identified by filename here, the same key GetDocumentIDFromFilename and
        /// UpdateDocument use. The existence result decides in the document-and-link inserters
        /// whether a document is inserted or updated.
        /// </summary>
        public bool DoesDocumentExist(string filename, ref bool exists)
        {
            try
            {
                if (!_iJob2DB.DoesDocumentExist(filename, ref exists))
                {
                    return Failure("DoesDocumentExist", _iJob2DB.GetLastError());
                }

                return true;

            }
            catch (Exception ev)
            {
                return Failure("DoesDocumentExist", ev);
            }

        }


        /// <summary>
        /// DBAccess returns every outbox row tagged with the reference, and the flag is set only
        /// from whether the cursor has any row. The rows themselves are never read. The flag is
        /// cleared first, so any failure after that point leaves it false.
        /// </summary>
        public bool DoesOutboxMessageExist(string reference, ref bool outboxMsgExists)
        {
            // Declared outside the try so the catch block can still close a cursor that was opened
            // before the exception was thrown.
            ICursor multiRowCursor = null;

            try
            {
                // Cleared before the query, so the caller never gets a true from an earlier call
                // when this one fails.
                outboxMsgExists = false;

                if (!_iJob2DB.DoesOutboxMessageExist(reference, ref multiRowCursor))
                {
                    CloseRowCursor(multiRowCursor);
                    // The cursor is closed before returning, even though DBAccess reported
                    // failure, so no cursor outlives the call on this path.
                    return Failure("DoesOutboxMessageExist", _iJob2DB.GetLastError());
                }

                // Validate returned Row Cursor...
                if (!ValidateMultiRowCursor(multiRowCursor))
                {
                    CloseRowCursor(multiRowCursor);
                    // The reason comes from ValidateRowCursor through Failure, which is why
                    // GetLastError is read here instead of DBAccess's error.
                    return Failure("DoesOutboxMessageExist", GetLastError());
                }


                // Did we find any outbox messages for the supplied reference...
                if (multiRowCursor.Count > 0)
                {
                    // One row is enough. Several rows with the same reference, as
                    // InsertOutgoingPortalData produces when one reference's batch writes more
                    // than one message, also give true.
                    outboxMsgExists = true;
                }

                // Closed on the success path too; after this the cursor must not be used.
                CloseRowCursor(multiRowCursor);

                return true;

            }

            catch (Exception ev)
            {
                // CloseRowCursor checks IsClosed, so calling it here after a close in the try is
                // harmless.
                CloseRowCursor(multiRowCursor);

                return Failure("DoesOutboxMessageExist", ev);
            }
        }



        /// <summary>
        /// Reports whether the main settings table has rows, so callers can decide between
        /// InsertMainSettings and the UpdateMainSetting overloads.
        /// </summary>
        public bool DoMainSettingsExist(ref bool settingsExist)
        {
            try
            {
                // Cleared before the query so a failure that happens before DBAccess writes the
                // flag leaves it false, not at an earlier true.
                settingsExist = false;

                if (!_iJob2DB.DoMainSettingsExist(ref settingsExist))
                {
                    return Failure("DoMainSettingsExist", _iJob2DB.GetLastError());
                }

                return true;

            }
            catch (Exception ev)
            {
                return Failure("DoMainSettingsExist", ev);
            }

        }


        /// <summary>
        /// Same check for the job reference auto number table; InsertAutoNumberSettings and
        /// UpdateJobRefAutoNumber work on that table.
        /// </summary>
        public bool DoAutoNumberSettingsExist(ref bool settingsExist)
        {
            try
            {
                settingsExist = false;

                if (!_iJob2DB.DoAutoNumberSettingsExist(ref settingsExist))
                {
                    return Failure("DoAutoNumberSettingsExist", _iJob2DB.GetLastError());
                }

                return true;


            }
            catch (Exception ev)
            {
                return Failure("DoAutoNumberSettingsExist", ev);
            }

        }


        /// <summary>
        /// Same check for the action reference auto number table used by LoadActionAutoNumber and
        /// UpdateJobActionRefAutoNumber.
        /// </summary>
        public bool DoActionAutoNumberSettingsExist(ref bool settingsExist)
        {
            try
            {
                settingsExist = false;

                if (!_iJob2DB.DoActionAutoNumberSettingsExist(ref settingsExist))
                {
                    return Failure("DoActionAutoNumberSettingsExist", _iJob2DB.GetLastError());
                }

                return true;


            }
            catch (Exception ev)
            {
                return Failure("DoActionAutoNumberSettingsExist", ev);
            }

        }




        /// <summary>
        /// Only relays DBAccess.SetDBOptions; which options are applied is decided there, and this
        /// method adds just the Failure reporting.
        /// </summary>
        public bool SetDBOptions()
        {
            try
            {
                if (!_iJob2DB.SetDBOptions())
                {
                    return Failure("SetDBOptions", _iJob2DB.GetLastError());
                }

                return true;

            }
            catch (Exception ev)
            {
                return Failure("SetDBOptions", ev);
            }

        }


        /// <summary>
        /// Returns the supported and original schema versions and whether the store was created,
        /// upgraded, current or newer. A table count runs first. If it fails while the helper
        /// reports a status other than DatabaseIsMostRecent, the failure is blamed on the create or
        /// upgrade step. If the helper reports the database as current, the count failure is
        /// ignored and the version query still runs.
        /// </summary>
        public bool GetDatabaseVersionInfo(ref DBVersionInfo dbVersionInfo)
        {
            try
            {
                // Get table count to deal with transactions that have been left open at the end of current database DataAccess calls (e.g. open DataReader from a SELECT)...

                if (!_iJob2DB.GetTableCount())
                {
                    // A count failure alone is not fatal. It stops the method only when the
                    // helper's status shows that a create, upgrade or newer-database path was
                    // taken, that is, any status other than DatabaseIsMostRecent.
                    if (DBHelper.DBVersionStatus != DataAccess.DBVersionStatus.DatabaseIsMostRecent)
                    {
                        // The message names OnCreate() and OnUpgrade() because the helper's status
                        // points to one of them, and DBAccess's error text is appended so the real
                        // cause is kept.
                        return Failure("GetDatabaseVersion", "Failure during OnCreate() or OnUpgrade(): " + _iJob2DB.GetLastError());

                    }
                }

                // Both versions start at 0 and are passed by ref for DBAccess to fill.
                int supportedDBVersion, originalDBVersion;
                supportedDBVersion = originalDBVersion = 0;
                Origin.iJob2.DataAccess.DBVersionStatus dbVersionStatus = DataAccess.DBVersionStatus.DatabaseIsMostRecent;


                // The status starts at DatabaseIsMostRecent and is overwritten by DBAccess through
                // the ref argument.
                if (!_iJob2DB.GetDatabaseVersionInfo(ref supportedDBVersion, ref originalDBVersion, ref dbVersionStatus))
                {
                    return Failure("GetDatabaseVersion", _iJob2DB.GetLastError());
                }

                // The caller's object is written field by field rather than replaced, so the two
                // version numbers are already set if the status conversion below fails.
                dbVersionInfo.SupportedDBVersion = supportedDBVersion;
                dbVersionInfo.OriginalDBVersion = originalDBVersion;

                // Convert database status enum...
                switch (dbVersionStatus)
                {
                    // The DataAccess and Model status enums are separate types, so each value is
                    // mapped case by case rather than by an integer cast. A new DataAccess value
                    // needs its own case here, or it falls into the default failure.
                    case DataAccess.DBVersionStatus.DatabaseUpgraded:
                        dbVersionInfo.VersionStatus = Model.DBVersionStatus.DatabaseUpgraded;
                        break;
                    case DataAccess.DBVersionStatus.DatabaseCreated:
                        dbVersionInfo.VersionStatus = Model.DBVersionStatus.DatabaseCreated;
                        break;
                    case DataAccess.DBVersionStatus.DatabaseIsMostRecent:
                        dbVersionInfo.VersionStatus = Model.DBVersionStatus.DatabaseIsMostRecent;
                        break;
                    case DataAccess.DBVersionStatus.DatabaseIsNewer:
                        dbVersionInfo.VersionStatus = Model.DBVersionStatus.DatabaseIsNewer;
                        break;
                    default:
                        // An unmapped status fails with its name in the message. By then the
                        // version numbers have already been copied into the caller's object.
                        return Failure("GetDatabaseVersion", "Unhandled case '" + dbVersionStatus.ToString() + "'");
                }

                return true;

            }
            catch (Exception ev)
            {
                return Failure("GetDatabaseVersion", ev);
            }

        }



        /// <summary>
        /// Reads the StatusCode text from the job's header row and maps it to the enum through
        /// JobHeader.GetJobStatusFromCode. The cursor is closed before the mapping, so an exception
        /// thrown by the mapping still reaches the catch, where the second close does nothing.
        /// </summary>
        public bool GetJobStatus(string jobCode, ref JobHeader.JobStatus jobStatus)
        {
            ICursor singleRowCursor = null;

            try
            {
                string jobStatusCode = "";

                if (!_iJob2DB.LoadJobHeader(jobCode, ref singleRowCursor))
                {
                    CloseRowCursor(singleRowCursor);
                    return Failure("GetJobStatus", "Failed to load Job Header with code '" + jobCode + "' with error: " + _iJob2DB.GetLastError());
                }


                // Validate returned Row Cursor and extract single row of data...
                if (!ValidateSingleRowCursor(singleRowCursor))
                {
                    CloseRowCursor(singleRowCursor);
                    return Failure("GetJobStatus", GetLastError());
                }

                // Read while the cursor sits on the row where ValidateSingleRowCursor placed it,
                // so no MoveToNext is needed first.
                jobStatusCode = RetrieveStringValue(singleRowCursor, "StatusCode");


                // Closed before the conversion so the cursor is released even if the code-to-enum
                // mapping throws.
                CloseRowCursor(singleRowCursor);

                // The enum is only assigned after the text was read successfully, so on failure
                // the caller's jobStatus is left as it was.
                jobStatus = JobHeader.GetJobStatusFromCode(jobStatusCode);

                return true;
            }
            catch (Exception ev)
            {
                CloseRowCursor(singleRowCursor);
                return Failure("GetJobStatus", ev);
            }

        }



        /// <summary>
        /// Reads the integer TransmitStatus column from the job's header row. As in GetJobStatus, a
        /// missing or duplicated job code fails the single-row check and the caller's value is not
        /// changed.
        /// </summary>
        public bool GetJobTransmitStatus(string jobCode, ref TransmitStatus jobTransmitStatus)
        {
            ICursor singleRowCursor = null;

            try
            {
                if (!_iJob2DB.LoadJobHeader(jobCode, ref singleRowCursor))
                {
                    CloseRowCursor(singleRowCursor);
                    return Failure("GetJobTransmitStatus", "Failed to load Job Header with code '" + jobCode + "' with error: " + _iJob2DB.GetLastError());
                }


                // Validate returned Row Cursor and extract single row of data...
                if (!ValidateSingleRowCursor(singleRowCursor))
                {
                    CloseRowCursor(singleRowCursor);
                    return Failure("GetJobTransmitStatus", GetLastError());
                }

                // The stored integer is cast straight to the enum, so a stored value with no
                // matching member still comes back as that number instead of failing.
                jobTransmitStatus = (TransmitStatus)RetrieveIntValue(singleRowCursor, "TransmitStatus");


                CloseRowCursor(singleRowCursor);

                return true;
            }
            catch (Exception ev)
            {
                CloseRowCursor(singleRowCursor);
                return Failure("GetJobTransmitStatus", ev);
            }

        }


        /// <summary>
        /// Looks up one item by list ID plus item code and returns its display text. A missing item
        /// and a duplicated code both fail in ValidateSingleRowCursor, and that count message is
        /// wrapped with the list ID and code so the offending pair shows in the error.
        /// </summary>
        public bool GetListItemValueFromListIDAndCode(int listID, string listItemCode, ref string listItemValue)
        {
            string strListItemValue;
            ICursor singleRowCursor = null;

            try
            {

                // Look up ListItemValue...
                if (!_iJob2DB.LoadListItem(listID, listItemCode, ref singleRowCursor))
                {
                    CloseRowCursor(singleRowCursor);
                    return Failure("GetListItemValueFromListIDAndCode", _iJob2DB.GetLastError());
                }

                // Validate returned Row Cursor and extract single row of data...
                if (!ValidateSingleRowCursor(singleRowCursor))
                {
                    CloseRowCursor(singleRowCursor);
                    // This wraps the validator's "N rows found" text; for example, two items
                    // sharing a code in list 5 reports list 5, the code and "2 rows found".
                    return Failure("GetListItemValueFromListIDAndCode", "Failed to look up list item value from List ID " + listID.ToString() + " and List Item Code '" + listItemCode + "' with error: " + GetLastError());
                }


                // Extract data from row cursor...
                strListItemValue = RetrieveStringValue(singleRowCursor, "Name");  // N.B. Column "Name" is the Value in a List Item


                // Tidy up...
                CloseRowCursor(singleRowCursor);

                // The ref argument is only assigned once the cursor is closed, so on any failure
                // the caller's earlier value is kept. The ID and code lookups below follow the
                // same order.
                listItemValue = strListItemValue;

                return true;




            }
            catch (Exception ev)
            {
                CloseRowCursor(singleRowCursor);
                return Failure("GetListItemValueFromListIDAndCode", ev);
            }

        }


        /// <summary>
        /// Resolves an action reference to its row ID through DBAccess.LoadJobAction, the same
        /// query LoadJobAction uses to load the whole action. InsertOutgoingPortalData depends on
        /// it to find the action whose raised or closed transmit status it changes.
        /// </summary>
        public bool GetActionIDFromRef(string actionCode, ref int actionID)
        {
            int actionIDTemp;
            ICursor singleRowCursor = null;

            try
            {

                // Look up Action ID...
                if (!_iJob2DB.LoadJobAction(actionCode, ref singleRowCursor))
                {
                    CloseRowCursor(singleRowCursor);
                    return Failure("GetActionIDFromRef", _iJob2DB.GetLastError());
                }

                // Validate returned Row Cursor and extract single row of data...
                if (!ValidateSingleRowCursor(singleRowCursor))
                {
                    CloseRowCursor(singleRowCursor);
                    return Failure("GetActionIDFromRef", "Failed to look up Action ID from Action Code '" + actionCode + "' with error: " + GetLastError());
                }


                // Extract data from row cursor...
                actionIDTemp = RetrieveIntValue(singleRowCursor, "ID");

                // Tidy up...
                CloseRowCursor(singleRowCursor);

                // Assigned last, after the cursor is closed, so a failed lookup leaves actionID
                // untouched.
                actionID = actionIDTemp;

                return true;
            }
            catch (Exception ev)
            {
                CloseRowCursor(singleRowCursor);
                return Failure("GetActionIDFromRef", ev);
            }

        }


        /// <summary>
        /// Job header rows keep their key in the JobID column rather than ID, which is why the
        /// column name differs from the action and template lookups. LoadJobActionSummaryList and
        /// InsertOutgoingPortalData both call this to turn a job code into the ID their queries
        /// need.
        /// </summary>
        public bool GetJobIDFromCode(string jobCode, ref int jobID)
        {
            int jobIDTemp;
            ICursor singleRowCursor = null;

            try
            {

                // Look up Job ID...
                if (!_iJob2DB.LoadJobHeader(jobCode, ref singleRowCursor))
                {
                    CloseRowCursor(singleRowCursor);
                    return Failure("GetJobIDFromCode", _iJob2DB.GetLastError());
                }

                // Validate returned Row Cursor and extract single row of data...
                if (!ValidateSingleRowCursor(singleRowCursor))
                {
                    CloseRowCursor(singleRowCursor);
                    return Failure("GetJobIDFromCode", "Failed to look up Job ID from Job Code '" + jobCode + "' with error: " + GetLastError());
                }


                // Extract data from row cursor...
                jobIDTemp = RetrieveIntValue(singleRowCursor, "JobID");

                // Tidy up...
                CloseRowCursor(singleRowCursor);

                jobID = jobIDTemp;

                return true;
            }
            catch (Exception ev)
            {
                CloseRowCursor(singleRowCursor);
                return Failure("GetJobIDFromCode", ev);
            }

        }


        /// <summary>
        /// The reverse of GetJobIDFromCode. It uses the integer overload of DBAccess.LoadJobHeader
        /// and reads the JobCode column from the single matching row.
        /// </summary>
        public bool GetJobCodeFromID(int jobID, ref string jobCode)
        {
            string jobCodeTemp;
            ICursor singleRowCursor = null;

            try
            {

                // Look up Job Code...
                if (!_iJob2DB.LoadJobHeader(jobID, ref singleRowCursor))
                {
                    CloseRowCursor(singleRowCursor);
                    return Failure("GetJobCodeFromID", _iJob2DB.GetLastError());
                }

                // Validate returned Row Cursor and extract single row of data...
                if (!ValidateSingleRowCursor(singleRowCursor))
                {
                    CloseRowCursor(singleRowCursor);
                    return Failure("GetJobCodeFromID", "Failed to look up Job Code from Job ID " + jobID.ToString() + " with error: " + GetLastError());
                }


                // Extract data from row cursor...
                jobCodeTemp = RetrieveStringValue(singleRowCursor, "JobCode");

                // Tidy up...
                CloseRowCursor(singleRowCursor);

                jobCode = jobCodeTemp;

                return true;
            }
            catch (Exception ev)
            {
                CloseRowCursor(singleRowCursor);
                return Failure("GetJobCodeFromID", ev);
            }
        }


        /// <summary>
        /// Resolves a template code through the template header table, whose key column is ID.
        /// Duplicated template codes fail the single-row check rather than returning the first
        /// match.
        /// </summary>
        public bool GetJobTemplateIDFromCode(string jobTemplateCode, ref int jobTemplateID)
        {
            int jobTemplateIDTemp;
            ICursor singleRowCursor = null;

            try
            {

                // Look up Job Template ID...
                if (!_iJob2DB.LoadJobTemplateHeader(jobTemplateCode, ref singleRowCursor))
                {
                    CloseRowCursor(singleRowCursor);
                    return Failure("GetJobTemplateIDFromCode", _iJob2DB.GetLastError());
                }

                // Validate returned Row Cursor and extract single row of data...
                if (!ValidateSingleRowCursor(singleRowCursor))
                {
                    CloseRowCursor(singleRowCursor);
                    return Failure("GetJobTemplateIDFromCode", "Failed to look up Job Template ID from Job Template Code '" + jobTemplateCode + "' with error: " + GetLastError());
                }


                // Extract data from row cursor...
                jobTemplateIDTemp = RetrieveIntValue(singleRowCursor, "ID");

                // Tidy up...
                CloseRowCursor(singleRowCursor);

                jobTemplateID = jobTemplateIDTemp;

                return true;
            }
            catch (Exception ev)
            {
                CloseRowCursor(singleRowCursor);
                return Failure("GetJobTemplateIDFromCode", ev);
            }

        }


        /// <summary>
        /// Documents are keyed by filename. The document-and-link inserters call this to find the
        /// row ID a link must point to, so a filename with no document row makes that link step
        /// fail.
        /// </summary>
        public bool GetDocumentIDFromFilename(string filename, ref int documentID)
        {
            int documentIDTemp;
            ICursor singleRowCursor = null;

            try
            {
                if (!_iJob2DB.LoadDocument(filename, ref singleRowCursor))
                {
                    CloseRowCursor(singleRowCursor);
                    return Failure("GetDocumentIDFromFilename", "Failed to get Document ID From filename '" + filename + "' with error: " + _iJob2DB.GetLastError());
                }

                // Validate returned Row Cursor and extract single row of data...
                if (!ValidateSingleRowCursor(singleRowCursor))
                {
                    CloseRowCursor(singleRowCursor);
                    return Failure("GetDocumentIDFromFilename", GetLastError());
                }


                // Extract data from row cursor...
                documentIDTemp = RetrieveIntValue(singleRowCursor, "ID");

                // Tidy up...
                CloseRowCursor(singleRowCursor);

                documentID = documentIDTemp;

                return true;
            }
            catch (Exception ev)
            {
                CloseRowCursor(singleRowCursor);
                return Failure("GetDocumentIDFromFilename", ev);
            }

        }

        /// <summary>
        /// Reads the ListID column of the list header with the given code; the result feeds
        /// item-level methods such as DoesListItemExist and LoadListItems.
        /// </summary>
        public bool GetListIDFromCode(string listCode, ref int listID)
        {
            int listIDTemp;
            ICursor singleRowCursor = null;

            try
            {
                if (!_iJob2DB.LoadListHeader(listCode, ref singleRowCursor))
                {
                    CloseRowCursor(singleRowCursor);
                    return Failure("GetListIDFromCode", "Failed to get List ID From code '" + listCode + "' with error: " + _iJob2DB.GetLastError());
                }

                // Validate returned Row Cursor and extract single row of data...
                if (!ValidateSingleRowCursor(singleRowCursor))
                {
                    CloseRowCursor(singleRowCursor);
                    return Failure("GetListIDFromCode", GetLastError());
                }


                // Extract data from row cursor...
                listIDTemp = RetrieveIntValue(singleRowCursor, "ListID");

                // Tidy up...
                CloseRowCursor(singleRowCursor);

                listID = listIDTemp;

                return true;
            }
            catch (Exception ev)
            {
                CloseRowCursor(singleRowCursor);
                return Failure("GetListIDFromCode", ev);
            }

        }





        /// <summary>
        /// Resolves an item inside one list to its ListItemID. The same code in a different list is
        /// not matched, because the query is scoped by listID.
        /// </summary>
        public bool GetListItemIDFromListIDAndCode(int listID, string listItemCode, ref int listItemID)
        {
            int listItemIDTemp;
            ICursor singleRowCursor = null;

            try
            {
                if (!_iJob2DB.LoadListItem(listID, listItemCode, ref singleRowCursor))
                {
                    CloseRowCursor(singleRowCursor);
                    // String.Format fills the list ID, the code and DBAccess's error into the
                    // message in that order.
                    return Failure("GetListItemIDFromListIDAndCode", String.Format("Failed to get List Item ID From List Item (ListID {0}, Code '{1}' with error: {2}", listID.ToString(), listItemCode, _iJob2DB.GetLastError()));
                }


                // Validate returned Row Cursor and extract single row of data...
                if (!ValidateSingleRowCursor(singleRowCursor))
                {
                    CloseRowCursor(singleRowCursor);
                    return Failure("GetListItemIDFromListIDAndCode", GetLastError());
                }


                // Extract data from row cursor...
                listItemIDTemp = RetrieveIntValue(singleRowCursor, "ListItemID");

                // Tidy up...
                CloseRowCursor(singleRowCursor);

                listItemID = listItemIDTemp;

                return true;
            }
            catch (Exception ev)
            {
                CloseRowCursor(singleRowCursor);
                return Failure("GetListItemIDFromListIDAndCode", ev);
            }

        }



        /// <summary>
        /// Job item rows use JobItemID as their key column, so that is the column read here.
        /// </summary>
        public bool GetJobItemIDFromCode(string jobItemCode, ref int jobItemID)
        {
            int jobItemIDTemp;
            ICursor singleRowCursor = null;

            try
            {
                if (!_iJob2DB.LoadJobItem(jobItemCode, ref singleRowCursor))
                {
                    CloseRowCursor(singleRowCursor);
                    return Failure("GetJobItemIDFromCode", "Failed to get Job Item ID From code '" + jobItemCode + "' with error: " + _iJob2DB.GetLastError());
                }


                // Validate returned Row Cursor and extract single row of data...
                if (!ValidateSingleRowCursor(singleRowCursor))
                {
                    CloseRowCursor(singleRowCursor);
                    return Failure("GetJobItemIDFromCode", GetLastError());
                }


                // Extract data from row cursor...
                jobItemIDTemp = RetrieveIntValue(singleRowCursor, "JobItemID");

                // Tidy up...
                CloseRowCursor(singleRowCursor);

                jobItemID = jobItemIDTemp;

                return true;
            }
            catch (Exception ev)
            {
                CloseRowCursor(singleRowCursor);
                return Failure("GetJobItemIDFromCode", ev);
            }

        }



        /// <summary>
        /// Group rows are keyed by ID; a group code that appears twice fails the single-row check.
        /// </summary>
        public bool GetGroupIDFromCode(string groupCode, ref int groupID)
        {
            int groupIDTemp;
            ICursor singleRowCursor = null;

            try
            {
                if (!_iJob2DB.LoadGroup(groupCode, ref singleRowCursor))
                {
                    CloseRowCursor(singleRowCursor);
                    return Failure("GetGroupIDFromCode", "Failed to get Group ID From code '" + groupCode + "' with error: " + _iJob2DB.GetLastError());
                }


                // Validate returned Row Cursor and extract single row of data...
                if (!ValidateSingleRowCursor(singleRowCursor))
                {
                    CloseRowCursor(singleRowCursor);
                    return Failure("GetGroupIDFromCode", GetLastError());
                }


                // Extract data from row cursor...
                groupIDTemp = RetrieveIntValue(singleRowCursor, "ID");

                // Tidy up...
                CloseRowCursor(singleRowCursor);

                groupID = groupIDTemp;

                return true;
            }
            catch (Exception ev)
            {
                CloseRowCursor(singleRowCursor);
                return Failure("GetGroupIDFromCode", ev);
            }

        }



        /// <summary>
        /// Unlike DoesBasicListItemExist, this passes the type code straight to
        /// DBAccess.LoadBasicListItem, so no separate type-ID lookup is made before the item query.
        /// </summary>
        public bool GetBasicListItemIDFromCode(BasicList.BasicListType basicListType, string basicListItemCode, ref int basicListItemID)
        {
            int basicListItemIDTemp;
            ICursor singleRowCursor = null;

            try
            {
                // Convert BasicListType enum into its CSV code.
                string basicListTypeCode;
                // The enum's integer value indexes Strings.StrBasicListTypes. A value past the end
                // of the array throws IndexOutOfRangeException, which the catch reports.
                basicListTypeCode = Strings.StrBasicListTypes[(int)basicListType];


                // Get ID of item from DB...
                if (!_iJob2DB.LoadBasicListItem(basicListTypeCode, basicListItemCode, ref singleRowCursor))
                {
                    CloseRowCursor(singleRowCursor);
                    return Failure("GetBasicListItemIDFromCode", "Failed to get Basic List Item ID From code '" + basicListItemCode + "' with error: " + _iJob2DB.GetLastError());
                }


                // Validate returned Row Cursor and extract single row of data...
                if (!ValidateSingleRowCursor(singleRowCursor))
                {
                    CloseRowCursor(singleRowCursor);
                    return Failure("GetBasicListItemIDFromCode", GetLastError());
                }


                // Extract data from row cursor...
                basicListItemIDTemp = RetrieveIntValue(singleRowCursor, "ID");

                // Tidy up...
                CloseRowCursor(singleRowCursor);

                basicListItemID = basicListItemIDTemp;

                return true;
            }
            catch (Exception ev)
            {
                CloseRowCursor(singleRowCursor);
                return Failure("GetBasicListItemIDFromCode", ev);
            }

        }


        /// <summary>
        /// Resolves a preset category code to its row ID from the ID column, with the same
        /// single-row rule as the other code lookups.
        /// </summary>
        public bool GetPresetCategoryIDFromCode(string presetCategoryCode, ref int presetCategoryID)
        {
            int presetCategoryIDTemp;
            ICursor singleRowCursor = null;

            try
            {
                if (!_iJob2DB.LoadPresetCategory(presetCategoryCode, ref singleRowCursor))
                {
                    CloseRowCursor(singleRowCursor);
                    return Failure("GetPresetCategoryIDFromCode", "Failed to get Preset Category ID From code '" + presetCategoryCode + "' with error: " + _iJob2DB.GetLastError());
                }


                // Validate returned Row Cursor and extract single row of data...
                if (!ValidateSingleRowCursor(singleRowCursor))
                {
                    CloseRowCursor(singleRowCursor);
                    return Failure("GetPresetCategoryIDFromCode", GetLastError());
                }
                // Extract data from row cursor...
                presetCategoryIDTemp = RetrieveIntValue(singleRowCursor, "ID");

                // Tidy up...
                CloseRowCursor(singleRowCursor);

                presetCategoryID = presetCategoryIDTemp;

                return true;
            }
            catch (Exception ev)
            {
                CloseRowCursor(singleRowCursor);
                return Failure("GetPresetCategoryIDFromCode", ev);
            }
        }


        /// <summary>
        /// Maps a basic list type code to its row ID. DoesBasicListItemExist and
        /// InsertBasicListItem both need this ID before they can touch item rows, because items
        /// store BasicListTypeID, not the code.
        /// </summary>
        public bool GetBasicListTypeIDFromCode(string basicListTypeCode, ref int basicListTypeID)
        {
            int basicListTypeIDTemp;
            ICursor singleRowCursor = null;

            try
            {
                if (!_iJob2DB.LoadBasicListType(basicListTypeCode, ref singleRowCursor))
                {
                    CloseRowCursor(singleRowCursor);
                    return Failure("GetBasicListTypeIDFromCode", "Failed to get Basic List Type ID From code '" + basicListTypeCode + "' with error: " + _iJob2DB.GetLastError());
                }


                // Validate returned Row Cursor and extract single row of data...
                if (!ValidateSingleRowCursor(singleRowCursor))
                {
                    CloseRowCursor(singleRowCursor);
                    return Failure("GetBasicListTypeIDFromCode", GetLastError());
                }
                // Extract data from row cursor...
                basicListTypeIDTemp = RetrieveIntValue(singleRowCursor, "ID");

                // Tidy up...
                CloseRowCursor(singleRowCursor);

                basicListTypeID = basicListTypeIDTemp;

                return true;
            }
            catch (Exception ev)
            {
                CloseRowCursor(singleRowCursor);
                return Failure("GetBasicListTypeIDFromCode", ev);
            }
        }



        /// <summary>
        /// InsertCacheEntry uses this to turn a code from Strings.StrCacheTypes into the value
        /// written to the CacheTypeID column.
        /// </summary>
        public bool GetCacheTypeIDFromCode(string cacheTypeCode, ref int cacheTypeID)
        {
            int cacheTypeIDTemp;
            ICursor singleRowCursor = null;

            try
            {
                if (!_iJob2DB.LoadCacheType(cacheTypeCode, ref singleRowCursor))
                {
                    CloseRowCursor(singleRowCursor);
                    return Failure("GetCacheTypeIDFromCode", "Failed to get Group ID From code '" + cacheTypeCode + "' with error: " + _iJob2DB.GetLastError());
                }


                // Validate returned Row Cursor and extract single row of data...
                if (!ValidateSingleRowCursor(singleRowCursor))
                {
                    CloseRowCursor(singleRowCursor);
                    return Failure("GetCacheTypeIDFromCode", GetLastError());
                }


                // Extract data from row cursor...
                cacheTypeIDTemp = RetrieveIntValue(singleRowCursor, "ID");

                // Tidy up...
                CloseRowCursor(singleRowCursor);

                cacheTypeID = cacheTypeIDTemp;

                return true;
            }
            catch (Exception ev)
            {
                CloseRowCursor(singleRowCursor);
                return Failure("GetCacheTypeIDFromCode", ev);
            }

        }


        /// <summary>
        /// Counts headers by loading every matching row and taking the cursor's Count; no column is
        /// read. An empty result is valid and gives 0, because the multi-row check does not require
        /// any rows.
        /// </summary>
        public bool GetNumberOfJobsAtTransmitStatus(TransmitStatus transmitStatus, ref int noOfUnsentJobs)
        {
            int noOfUnsentJobsTemp;
            ICursor multiRowCursor = null;

            try
            {

                // Look up stuff...
                if (!_iJob2DB.LoadJobHeadersForTransmitStatus((int)transmitStatus, ref multiRowCursor))
                {
                    CloseRowCursor(multiRowCursor);
                    return Failure("GetNumberOfJobsAtTransmitStatus", _iJob2DB.GetLastError());
                }

                // Validate returned Row Cursor...
                if (!ValidateMultiRowCursor(multiRowCursor))
                {
                    CloseRowCursor(multiRowCursor);
                    return Failure("GetNumberOfJobsAtTransmitStatus", GetLastError());
                }


                // Extract data from MultiRowCursor...
                noOfUnsentJobsTemp = multiRowCursor.Count;


                // Tidy up...
                CloseRowCursor(multiRowCursor);

                // Assigned only after the cursor is closed, so a failure leaves the caller's count
                // unchanged.
                noOfUnsentJobs = noOfUnsentJobsTemp;

                return true;
            }

            catch (Exception ev)
            {
                CloseRowCursor(multiRowCursor);
                return Failure("GetNumberOfJobsAtTransmitStatus", ev);
            }
        }


        /// <summary>
        /// Counts headers as the single-status version does, but over several transmit statuses and
        /// a finish-time window. A null status array throws on Length and is reported by the catch.
        /// An empty array is passed on as an empty int array, and DBAccess decides what that
        /// matches.
        /// </summary>
        public bool GetNumberOfJobsAtTransmitStatusesAndFinishTimeWindow(TransmitStatus[] transmitStatuses, DateTime dtFrom, DateTime dtTo, ref int noOfUnsentJobs)
        {
            int noOfUnsentJobsTemp;
            ICursor multiRowCursor = null;

            try
            {
 
                // Convert TransmitStatus[] to an int[] ...
                int[] intTransmitStatuses = new int[transmitStatuses.Length];
                // Each enum value is cast to its integer form, because DBAccess works with plain
                // integers; for example, an array of two statuses gives an int array of length 2
                // in the same order.
                for (int i = 0; i < transmitStatuses.Length; i++)
                {
                    intTransmitStatuses[i] = (int)transmitStatuses[i];
                }


                // Do query...
                if (!_iJob2DB.LoadJobHeadersForTransmitStatusesAndFinishTimeWindow(intTransmitStatuses, dtFrom, dtTo, ref multiRowCursor))
                {
                    CloseRowCursor(multiRowCursor);
                    return Failure("GetNumberOfJobsAtTransmitStatusesAndFinishTimeWindow", _iJob2DB.GetLastError());
                }

                // Validate returned Row Cursor...
                if (!ValidateMultiRowCursor(multiRowCursor))
                {
                    CloseRowCursor(multiRowCursor);
                    return Failure("GetNumberOfJobsAtTransmitStatusesAndFinishTimeWindow", GetLastError());
                }


                // Extract data from MultiRowCursor...
                noOfUnsentJobsTemp = multiRowCursor.Count;


                // Tidy up...
                CloseRowCursor(multiRowCursor);

                noOfUnsentJobs = noOfUnsentJobsTemp;

                return true;

            }

            catch (Exception ev)
            {
                CloseRowCursor(multiRowCursor);
                return Failure("GetNumberOfJobsAtTransmitStatusesAndFinishTimeWindow", ev);
            }
        }


        /// <summary>
        /// Collects the JobCode of every header that matches both the job status, converted to its
        /// stored code text, and the transmit status, in the order the cursor returns them. The new
        /// list reaches the caller only after the cursor is closed, so a failure leaves the
        /// caller's list as it was.
        /// </summary>
        public bool GetJobReferencesFromStatus(JobHeader.JobStatus jobStatus, TransmitStatus transmitStatus, ref List<string> jobReferences)
        {
            List<string> jobReferencesTemp;
            ICursor multiRowCursor = null;

            try
            {

                // Look up stuff...
                if (!_iJob2DB.LoadJobHeadersForStatus(JobHeader.GetStatusCodeFromJobStatus(jobStatus), (int)transmitStatus, ref multiRowCursor))
                {
                    CloseRowCursor(multiRowCursor);
                    return Failure("GetJobReferencesFromStatus", _iJob2DB.GetLastError());
                }

                // Validate returned Row Cursor...
                if (!ValidateMultiRowCursor(multiRowCursor))
                {
                    CloseRowCursor(multiRowCursor);
                    return Failure("GetJobReferencesFromStatus", GetLastError());
                }


                // Extract data from MultiRowCursor...
                jobReferencesTemp = new List<string>();
                while (multiRowCursor.MoveToNext() == true)
                {
                    jobReferencesTemp.Add(RetrieveStringValue(multiRowCursor, "JobCode"));
                }


                // Tidy up...
                CloseRowCursor(multiRowCursor);

                jobReferences = jobReferencesTemp;

                return true;
            }

            catch (Exception ev)
            {
                CloseRowCursor(multiRowCursor);
                return Failure("GetJobReferencesFromStatus", ev);
            }

        }


        /// <summary>
        /// DBAccess.LoadJobActionsByTransmmitStatus selects actions by one transmit status, given
        /// as its integer value. The ActionReference of each row is collected into a new list that
        /// replaces the caller's only on success.
        /// </summary>
        public bool GetActionReferencesFromTransmitStatus(TransmitStatus transmitStatus, ref List<string> actionReferences)
        {
            List<string> actionReferencesTemp;
            ICursor multiRowCursor = null;

            try
            {

                // Look up stuff...
                if (!_iJob2DB.LoadJobActionsByTransmmitStatus((int)transmitStatus, ref multiRowCursor))
                {
                    CloseRowCursor(multiRowCursor);
                    return Failure("GetActionReferencesFromTransmitStatus", _iJob2DB.GetLastError());
                }

                // Validate returned Row Cursor...
                if (!ValidateMultiRowCursor(multiRowCursor))
                {
                    CloseRowCursor(multiRowCursor);
                    return Failure("GetActionReferencesFromTransmitStatus", GetLastError());
                }


                // Extract data from MultiRowCursor...
                actionReferencesTemp = new List<string>();
                while (multiRowCursor.MoveToNext() == true)
                {
                    // References are read in cursor order; no row is skipped, so duplicate
                    // references would appear twice in the list.
                    actionReferencesTemp.Add(RetrieveStringValue(multiRowCursor, "ActionReference"));        // N.B. We send action reference when sending Job Actions
                }

                // Tidy up...
                CloseRowCursor(multiRowCursor);

                actionReferences = actionReferencesTemp;

                return true;
            }

            catch (Exception ev)
            {
                CloseRowCursor(multiRowCursor);
                return Failure("GetActionReferencesFromTransmitStatus", ev);
            }

        }



        /// <summary>
        /// Finds the position of one detail among its job's details by asking DBAccess for a row
        /// number over JTJobDetails. The rows are filtered by JobID and ordered by ID, and the
        /// number is then turned into a zero-based index.
        /// </summary>
        public bool GetDetailIndex(int jobID, int jobDetailID, ref int jobDetailIndex)
        {
            int jobDetailIndexTemp;
            ICursor singleRowCursor = null;

            try
            {

                // Look up index...
                if (!_iJob2DB.GetRowNumber("JTJobDetails", "ID", jobDetailID, "JobID", jobID, "ID", ref singleRowCursor))
                {
                    CloseRowCursor(singleRowCursor);
                    return Failure("GetDetailIndex", _iJob2DB.GetLastError());
                }

                // Validate returned Row Cursor and extract single row of data...
                if (!ValidateSingleRowCursor(singleRowCursor))
                {
                    CloseRowCursor(singleRowCursor);
                    return Failure("GetDetailIndex", GetLastError());
                }

                // Extract data from row cursor...
                jobDetailIndexTemp = RetrieveIntValue(singleRowCursor, 0);     // N.B. We will get returned a column called Row_Num, which will be the row number within the JTJobDetails table
                                                                               //      Getting the column name for this value can be tricky (the SQLiteCursor ColumnName delegate may need setup code to work)
                                                                               //      So we use column zero

                // Tidy up...
                CloseRowCursor(singleRowCursor);

                // SQLite's row number counts from 1, and the stored detail index counts from 0.
                // For example, Row_Num 3 gives jobDetailIndex 2.
                jobDetailIndex = jobDetailIndexTemp - 1;       // Decrement so that the base of Job Detail Index is zero.  N.B. Iris Job Logic compensates for this by adding 1 when necessary (e.g. for dependency lookup)

                // Success is only reported after the decrement, so the index handed back is always
                // the zero-based form.
                return true;
            }
            catch (Exception ev)
            {
                CloseRowCursor(singleRowCursor);
                return Failure("GetDetailIndex", ev);
            }

        }


        /// <summary>
        /// Passes true for the flag that LoadListItems calls getDisabledItems, so disabled items
        /// are included in the ID list as well as enabled ones.
        /// </summary>
        public bool GetListItemIDsForList(int listID, ref List<int> listItemIDs)
        {
            List<int> listItemIDsTemp;
            ICursor multiRowCursor = null;

            try
            {
                // Load list items...
                if (!_iJob2DB.LoadListItems(listID, true, ref multiRowCursor))
                {
                    CloseRowCursor(multiRowCursor);
                    return Failure("GetListItemIDsForList", _iJob2DB.GetLastError());
                }

                // Validate returned Row Cursor...
                if (!ValidateMultiRowCursor(multiRowCursor))
                {
                    CloseRowCursor(multiRowCursor);
                    return Failure("GetListItemIDsForList", GetLastError());
                }

                // Extract data from MultiRowCursor...
                listItemIDsTemp = new List<int>();
                while (multiRowCursor.MoveToNext() == true)
                {
                    // IDs are taken in cursor order. Nothing is added beyond the rows returned, so
                    // a list with no items gives an empty list, not a failure.
                    listItemIDsTemp.Add(RetrieveIntValue(multiRowCursor, "ListItemID"));
                }


                // Tidy up...
                CloseRowCursor(multiRowCursor);

                listItemIDs = listItemIDsTemp;

                return true;
            }

            catch (Exception ev)
            {
                CloseRowCursor(multiRowCursor);
                return Failure("GetListItemIDsForList", ev);
            }
        }


        /// <summary>
        /// Builds a full JobHeader from the single header row for the code through
        /// ConvertJobHeaderDBToDO. The caller's reference is replaced only after conversion and
        /// close have both succeeded.
        /// </summary>
        public bool LoadJobHeader(string jobCode, ref JobHeader resultjobHeader)
        {
            JobHeader jobHeader;
            ICursor singleRowCursor = null;

            try
            {
                if (!_iJob2DB.LoadJobHeader(jobCode, ref singleRowCursor))
                {
                    CloseRowCursor(singleRowCursor);
                    return Failure("LoadJobHeader", _iJob2DB.GetLastError());
                }


                // Validate returned Row Cursor and extract single row of data...
                if (!ValidateSingleRowCursor(singleRowCursor))
                {
                    CloseRowCursor(singleRowCursor);
                    // The job code is put before the validator's message, so a missing or
                    // duplicated code can be traced from the text.
                    return Failure("LoadJobHeader", "Job Code " + jobCode + ": " + GetLastError());
                }

                jobHeader = ConvertJobHeaderDBToDO(singleRowCursor);


                CloseRowCursor(singleRowCursor);

                resultjobHeader = jobHeader;

                return true;
            }
            catch (Exception ev)
            {
                CloseRowCursor(singleRowCursor);
                return Failure("LoadJobHeader", ev);
            }

        }


        /// <summary>
        /// This and the header loaders after it differ only in which DBAccess query they call; each
        /// maps every row through ConvertJobHeaderDBToDO. includeJobsClosedOnDate is passed through
        /// unchanged as a nullable date, so DBAccess decides what null and a date mean.
        /// </summary>
        public bool LoadJobHeaders(DateTime? includeJobsClosedOnDate, ref List<JobHeader> resultJobHeaders)
        {
            ICursor multiRowCursor = null;

            try
            {
                List<JobHeader> jobHeaders;

                // On success the caller's list is replaced by a new one; on failure it is left as
                // passed in.
                if (!_iJob2DB.LoadJobHeaders(includeJobsClosedOnDate, ref multiRowCursor))
                {
                    CloseRowCursor(multiRowCursor);
                    return Failure("LoadJobHeaders", _iJob2DB.GetLastError());
                }

                // Validate returned Row Cursor...
                if (!ValidateMultiRowCursor(multiRowCursor))
                {
                    CloseRowCursor(multiRowCursor);
                    return Failure("LoadJobHeaders", GetLastError());
                }


                // Extract data from MultiRowCursor...
                jobHeaders = new List<JobHeader>();
                while (multiRowCursor.MoveToNext() == true)
                {
                    jobHeaders.Add(ConvertJobHeaderDBToDO(multiRowCursor));
                }


                // Tidy up...
                CloseRowCursor(multiRowCursor);

                resultJobHeaders = jobHeaders;

                return true;
            }

            catch (Exception ev)
            {
                CloseRowCursor(multiRowCursor);
                return Failure("LoadJobHeaders", ev);
            }

        }



        /// <summary>
        /// Same as LoadJobHeaders, with an extra date filter handed to
        /// DBAccess.LoadJobHeadersForDate.
        /// </summary>
        public bool LoadJobHeadersForDate(DateTime forDate, DateTime? includeJobsClosedOnDate, ref List<JobHeader> resultJobHeaders)
        {
            ICursor multiRowCursor = null;

            try
            {
                List<JobHeader> jobHeaders;

                if (!_iJob2DB.LoadJobHeadersForDate(forDate, includeJobsClosedOnDate, ref multiRowCursor))
                {
                    CloseRowCursor(multiRowCursor);
                    return Failure("LoadJobHeadersForDate", _iJob2DB.GetLastError());
                }

                // Validate returned Row Cursor...
                if (!ValidateMultiRowCursor(multiRowCursor))
                {
                    CloseRowCursor(multiRowCursor);
                    return Failure("LoadJobHeadersForDate", GetLastError());
                }


                // Extract data from MultiRowCursor...
                jobHeaders = new List<JobHeader>();
                while (multiRowCursor.MoveToNext() == true)
                {
                    jobHeaders.Add(ConvertJobHeaderDBToDO(multiRowCursor));
                }


                // Tidy up...
                CloseRowCursor(multiRowCursor);

                resultJobHeaders = jobHeaders;

                return true;
            }

            catch (Exception ev)
            {
                CloseRowCursor(multiRowCursor);
                return Failure("LoadJobHeadersForDate", ev);
            }

        }
        /// <summary>
        /// Filters headers by project number through DBAccess.LoadJobHeadersForPN; the closed-jobs
        /// date is forwarded as in the other loaders.
        /// </summary>
        public bool LoadJobHeadersForPN(string forProjectNo, DateTime? includeJobsClosedOnDate, ref List<JobHeader> resultJobHeaders)
        {
            ICursor multiRowCursor = null;

            try
            {
                List<JobHeader> jobHeaders;

                if (!_iJob2DB.LoadJobHeadersForPN(forProjectNo, includeJobsClosedOnDate,  ref multiRowCursor))
                {
                    CloseRowCursor(multiRowCursor);
                    return Failure("LoadJobHeadersForPN", _iJob2DB.GetLastError());
                }

                // Validate returned Row Cursor...
                if (!ValidateMultiRowCursor(multiRowCursor))
                {
                    CloseRowCursor(multiRowCursor);
                    return Failure("LoadJobHeadersForPN", GetLastError());
                }


                // Extract data from MultiRowCursor...
                jobHeaders = new List<JobHeader>();
                while (multiRowCursor.MoveToNext() == true)
                {
                    jobHeaders.Add(ConvertJobHeaderDBToDO(multiRowCursor));
                }


                // Tidy up...
                CloseRowCursor(multiRowCursor);

                resultJobHeaders = jobHeaders;

                return true;
            }

            catch (Exception ev)
            {
                CloseRowCursor(multiRowCursor);
                return Failure("LoadJobHeadersForPN", ev);
            }

        }

        /// <summary>
        /// Combines the date and project number filters in one DBAccess query; the mapping and
        /// failure handling match the other header loaders.
        /// </summary>
        public bool LoadJobHeadersForDateAndPN(DateTime forDate, string forProjectNo, DateTime? includeJobsClosedOnDate, ref List<JobHeader> resultJobHeaders)
        {
            ICursor multiRowCursor = null;

            try
            {
                List<JobHeader> jobHeaders;

                if (!_iJob2DB.LoadJobHeadersForDateAndPN(forDate, forProjectNo, includeJobsClosedOnDate, ref multiRowCursor))
                {
                    CloseRowCursor(multiRowCursor);
                    return Failure("LoadJobHeadersForDateAndPN", _iJob2DB.GetLastError());
                }

                // Validate returned Row Cursor...
                if (!ValidateMultiRowCursor(multiRowCursor))
                {
                    CloseRowCursor(multiRowCursor);
                    return Failure("LoadJobHeadersForDateAndPN", GetLastError());
                }


                // Extract data from MultiRowCursor...
                jobHeaders = new List<JobHeader>();
                while (multiRowCursor.MoveToNext() == true)
                {
                    jobHeaders.Add(ConvertJobHeaderDBToDO(multiRowCursor));
                }


                // Tidy up...
                CloseRowCursor(multiRowCursor);

                resultJobHeaders = jobHeaders;

                return true;
            }

            catch (Exception ev)
            {
                CloseRowCursor(multiRowCursor);
                return Failure("LoadJobHeadersForDateAndPN", ev);
            }

        }

        /// <summary>
        /// Adds a work type filter to the date and project number query; all three values are
        /// forwarded unchanged.
        /// </summary>
        public bool LoadJobHeadersForDateAndPNWT(DateTime forDate, string forProjectNo, string forWorkType, DateTime? includeJobsClosedOnDate, ref List<JobHeader> resultJobHeaders)
        {
            ICursor multiRowCursor = null;

            try
            {
                List<JobHeader> jobHeaders;

                if (!_iJob2DB.LoadJobHeadersForDateAndPNWT(forDate, forProjectNo, forWorkType, includeJobsClosedOnDate, ref multiRowCursor))
                {
                    CloseRowCursor(multiRowCursor);
                    return Failure("LoadJobHeadersForDateAndPNWT", _iJob2DB.GetLastError());
                }

                // Validate returned Row Cursor...
                if (!ValidateMultiRowCursor(multiRowCursor))
                {
                    CloseRowCursor(multiRowCursor);
                    return Failure("LoadJobHeadersForDateAndPNWT", GetLastError());
                }


                // Extract data from MultiRowCursor...
                jobHeaders = new List<JobHeader>();
                while (multiRowCursor.MoveToNext() == true)
                {
                    jobHeaders.Add(ConvertJobHeaderDBToDO(multiRowCursor));
                }


                // Tidy up...
                CloseRowCursor(multiRowCursor);

                resultJobHeaders = jobHeaders;

                return true;
            }

            catch (Exception ev)
            {
                CloseRowCursor(multiRowCursor);
                return Failure("LoadJobHeadersForDateAndPNWT", ev);
            }

        }


        /// <summary>
        /// Loads headers through DBAccess.LoadJobHeadersByPN, whose grouping or ordering by project
        /// number is set by that query, not here.
        /// </summary>
        public bool LoadJobHeadersByPN(DateTime? includeJobsClosedOnDate, ref List<JobHeader> resultJobHeaders)
        {
            ICursor multiRowCursor = null;

            try
            {
                List<JobHeader> jobHeaders;

                if (!_iJob2DB.LoadJobHeadersByPN(includeJobsClosedOnDate, ref multiRowCursor))
                {
                    CloseRowCursor(multiRowCursor);
                    return Failure("LoadJobHeadersByPN", _iJob2DB.GetLastError());
                }

                // Validate returned Row Cursor...
                if (!ValidateMultiRowCursor(multiRowCursor))
                {
                    CloseRowCursor(multiRowCursor);
                    return Failure("LoadJobHeadersByPN", GetLastError());
                }


                // Extract data from MultiRowCursor...
                jobHeaders = new List<JobHeader>();
                while (multiRowCursor.MoveToNext() == true)
                {
                    jobHeaders.Add(ConvertJobHeaderDBToDO(multiRowCursor));
                }


                // Tidy up...
                CloseRowCursor(multiRowCursor);

                resultJobHeaders = jobHeaders;

                return true;
            }

            catch (Exception ev)
            {
                CloseRowCursor(multiRowCursor);
                return Failure("LoadJobHeadersByPN", ev);
            }

        }


        /// <summary>
        /// Date-filtered variant of LoadJobHeadersByPN; the row order produced by DBAccess is kept
        /// in the returned list.
        /// </summary>
        public bool LoadJobHeadersForDateByPN(DateTime forDate, DateTime? includeJobsClosedOnDate, ref List<JobHeader> resultJobHeaders)
        {
            ICursor multiRowCursor = null;

            try
            {
                List<JobHeader> jobHeaders;

                if (!_iJob2DB.LoadJobHeadersForDateByPN(forDate, includeJobsClosedOnDate, ref multiRowCursor))
                {
                    CloseRowCursor(multiRowCursor);
                    return Failure("LoadJobHeadersForDateByPN", _iJob2DB.GetLastError());
                }

                // Validate returned Row Cursor...
                if (!ValidateMultiRowCursor(multiRowCursor))
                {
                    CloseRowCursor(multiRowCursor);
                    return Failure("LoadJobHeadersForDateByPN", GetLastError());
                }


                // Extract data from MultiRowCursor...
                jobHeaders = new List<JobHeader>();
                while (multiRowCursor.MoveToNext() == true)
                {
                    jobHeaders.Add(ConvertJobHeaderDBToDO(multiRowCursor));
                }


                // Tidy up...
                CloseRowCursor(multiRowCursor);

                resultJobHeaders = jobHeaders;

                return true;
            }

            catch (Exception ev)
            {
                CloseRowCursor(multiRowCursor);
                return Failure("LoadJobHeadersForDateByPN", ev);
            }

        }


        /// <summary>
        /// Date-filtered query from DBAccess.LoadJobHeadersForDateByPNWT; rows are mapped in the
        /// order DBAccess returns them.
        /// </summary>
        public bool LoadJobHeadersForDateByPNWT(DateTime forDate, DateTime? includeJobsClosedOnDate, ref List<JobHeader> resultJobHeaders)
        {
            ICursor multiRowCursor = null;

            try
            {
                List<JobHeader> jobHeaders;

                if (!_iJob2DB.LoadJobHeadersForDateByPNWT(forDate, includeJobsClosedOnDate, ref multiRowCursor))
                {
                    CloseRowCursor(multiRowCursor);
                    return Failure("LoadJobHeadersForDateByPNWT", _iJob2DB.GetLastError());
                }

                // Validate returned Row Cursor...
                if (!ValidateMultiRowCursor(multiRowCursor))
                {
                    CloseRowCursor(multiRowCursor);
                    return Failure("LoadJobHeadersForDateByPNWT", GetLastError());
                }


                // Extract data from MultiRowCursor...
                jobHeaders = new List<JobHeader>();
                while (multiRowCursor.MoveToNext() == true)
                {
                    jobHeaders.Add(ConvertJobHeaderDBToDO(multiRowCursor));
                }


                // Tidy up...
                CloseRowCursor(multiRowCursor);

                resultJobHeaders = jobHeaders;

                return true;
            }

            catch (Exception ev)
            {
                CloseRowCursor(multiRowCursor);
                return Failure("LoadJobHeadersForDateByPNWT", ev);
            }

        }

        /// <summary>
        /// Selects headers by both job status and transmit status, converting the job status to its
        /// stored code text exactly as GetJobReferencesFromStatus does, but returning full headers
        /// instead of codes.
        /// </summary>
        public bool LoadJobHeadersForStatus(JobHeader.JobStatus jobStatus, TransmitStatus jobTransmitStatus, ref List<JobHeader> resultJobHeaders)
        {
            ICursor multiRowCursor = null;

            try
            {
                List<JobHeader> jobHeaders;

                // The same status-code conversion is used in UpdateJobStatus, so headers written
                // there are found here.
                if (!_iJob2DB.LoadJobHeadersForStatus(JobHeader.GetStatusCodeFromJobStatus(jobStatus), (int)jobTransmitStatus, ref multiRowCursor))
                {
                    CloseRowCursor(multiRowCursor);
                    return Failure("LoadJobHeadersForStatus", _iJob2DB.GetLastError());
                }


                // Validate returned Row Cursor...
                if (!ValidateMultiRowCursor(multiRowCursor))
                {
                    CloseRowCursor(multiRowCursor);
                    return Failure("LoadJobHeadersForStatus", GetLastError());
                }


                // Extract data from MultiRowCursor...
                jobHeaders = new List<JobHeader>();
                while (multiRowCursor.MoveToNext() == true)
                {
                    jobHeaders.Add(ConvertJobHeaderDBToDO(multiRowCursor));
                }

                // Tidy up...
                CloseRowCursor(multiRowCursor);

                resultJobHeaders = jobHeaders;

                return true;
            }

            catch (Exception ev)
            {
                CloseRowCursor(multiRowCursor);
                return Failure("LoadJobHeadersForStatus", ev);
            }

        }


        /// <summary>
        /// Returns only the first header from the same query used by
        /// GetNumberOfJobsAtTransmitStatusesAndFinishTimeWindow. With no matching rows it returns
        /// true and leaves resultjobHeader as the caller passed it, so callers must tell "none"
        /// from "found" by their own prior value.
        /// </summary>
        public bool LoadFirstJobHeaderForTransmitStatusesAndFinishTimeWindow(TransmitStatus[] transmitStatuses, DateTime dtFrom, DateTime dtTo, ref JobHeader resultjobHeader)
        {
            JobHeader jobHeader;
            ICursor multiRowCursor = null;

            try
            {

                // Convert TransmitStatus[] to an int[] ...
                int[] intTransmitStatuses = new int[transmitStatuses.Length];
                for (int i = 0; i < transmitStatuses.Length; i++)
                {
                    intTransmitStatuses[i] = (int)transmitStatuses[i];
                }


                // Do query...
                if (!_iJob2DB.LoadJobHeadersForTransmitStatusesAndFinishTimeWindow(intTransmitStatuses, dtFrom, dtTo, ref multiRowCursor))
                {
                    CloseRowCursor(multiRowCursor);
                    return Failure("LoadFirstJobHeaderForTransmitStatusesAndFinishTimeWindow", _iJob2DB.GetLastError());
                }

                // Validate returned Row Cursor...
                if (!ValidateMultiRowCursor(multiRowCursor))
                {
                    CloseRowCursor(multiRowCursor);
                    return Failure("LoadFirstJobHeaderForTransmitStatusesAndFinishTimeWindow", GetLastError());
                }

                // Extract first row of header data from MultiRowCursor...
                if (multiRowCursor.Count == 0)
                {
                    // Success with no header: the ref argument is not touched, and the cursor is
                    // still closed.
                    CloseRowCursor(multiRowCursor);
                    return true;
                }

                // The multi-row validator leaves the cursor before the first row. This move is
                // what lands on it.
                if (!multiRowCursor.MoveToNext())
                {
                    CloseRowCursor(multiRowCursor);
                    return Failure("LoadFirstJobHeaderForTransmitStatusesAndFinishTimeWindow", "Failed to move to first row");
                }

                // Only the first row is converted; any further rows are discarded when the cursor
                // is closed.
                jobHeader = ConvertJobHeaderDBToDO(multiRowCursor);


                // Tidy up...
                CloseRowCursor(multiRowCursor);

                resultjobHeader = jobHeader;

                return true;

            }

            catch (Exception ev)
            {
                CloseRowCursor(multiRowCursor);
                return Failure("LoadFirstJobHeaderForTransmitStatusesAndFinishTimeWindow", ev);
            }
        }


        /// <summary>
        /// Loads one detail row by its ID through ConvertJobDetailDBToDO. That call goes through
        /// CreateNewJobDetail and can throw on bad action-value text, which the catch reports.
        /// </summary>
        public bool LoadJobDetail(int jobDetailID, ref JobDetail resultjobDetail)
        {
            JobDetail jobDetail;
            ICursor singleRowCursor = null;

            try
            {
                if (!_iJob2DB.LoadJobDetail(jobDetailID, ref singleRowCursor))
                {
                    CloseRowCursor(singleRowCursor);
                    return Failure("LoadJobDetail", _iJob2DB.GetLastError());
                }


                // Validate returned Row Cursor and extract single row of data...
                if (!ValidateSingleRowCursor(singleRowCursor))
                {
                    CloseRowCursor(singleRowCursor);
                    // This message replaces the validator's own text and reports the row count, so
                    // 0 means no detail with that ID and 2 or more means duplicates.
                    return Failure("LoadJobDetail", string.Format("{0} job details found with a Job Detail ID of {1}.", singleRowCursor.Count.ToString(), jobDetailID.ToString()));
                }


                jobDetail = ConvertJobDetailDBToDO(singleRowCursor);


                CloseRowCursor(singleRowCursor);

                resultjobDetail = jobDetail;

                return true;
            }

            catch (Exception ev)
            {
                CloseRowCursor(singleRowCursor);
                return Failure("LoadJobDetail", ev);
            }

        }


        /// <summary>
        /// Loads every detail row for a job code. When defer info is given, it supplies an item
        /// type and a placeholder byte that DBAccess uses in its query; how they shape the result
        /// is decided there.
        /// </summary>
        public bool LoadJobDetails(string jobCode, JobDetailDeferLoadInfo jobDetailDeferLoadInfo, ref List<JobDetail> resultJobDetails)
        {
            ICursor multiRowCursor = null;

            try
            {
                // Without defer info, a null type and a zero placeholder byte are passed to the
                // query.
                string jobItemTypeAsString = null;      // N.B. Only need to edit these are caller has supplied deferred load info
                // The default placeholder is the zero byte, the value passed whenever no defer
                // info is given.
                byte placeHolderByte = (byte)0x00;

                // Only a non-null defer object overrides the null type and the zero byte.
                if (jobDetailDeferLoadInfo != null)
                {
                    jobItemTypeAsString = jobDetailDeferLoadInfo.JobItemTypeAsString;
                    placeHolderByte = jobDetailDeferLoadInfo.PlaceHolderByte;
                }


                // Query...
                if (!_iJob2DB.LoadJobDetails(jobCode, jobItemTypeAsString, placeHolderByte, ref multiRowCursor))
                {
                    CloseRowCursor(multiRowCursor);
                    return Failure("LoadJobDetails", _iJob2DB.GetLastError());
                }


                // Validate returned Row Cursor...
                if (!ValidateMultiRowCursor(multiRowCursor))
                {
                    CloseRowCursor(multiRowCursor);
                    return Failure("LoadJobDetails", GetLastError());
                }


                // Extract data...
                List<JobDetail> jobDetails = new List<JobDetail>();
                while (multiRowCursor.MoveToNext() == true)
                {
                    jobDetails.Add(ConvertJobDetailDBToDO(multiRowCursor));
                }


                // Tidy up...
                CloseRowCursor(multiRowCursor);

                resultJobDetails = jobDetails;

                return true;
            }

            catch (Exception ev)
            {
                CloseRowCursor(multiRowCursor);
                return Failure("LoadJobDetails", ev);
            }
        }


        /// <summary>
        /// Produces lightweight JobDetailToView entries instead of full JobDetail objects, through
        /// ConvertJobDetailViewDBToDO, so no dependency or action-value parsing happens on this
        /// path.
        /// </summary>
        public bool LoadJobDetailsToView(string jobCode, ref List<JobDetailToView> resultJobDetails)
        {
            ICursor multiRowCursor = null;

            try
            {
                List<JobDetailToView> jobDetails;

                if (!_iJob2DB.LoadJobDetailsToView(jobCode, ref multiRowCursor))
                {
                    CloseRowCursor(multiRowCursor);
                    return Failure("LoadJobDetailsToView", _iJob2DB.GetLastError());
                }


                // Validate returned Row Cursor...
                if (!ValidateMultiRowCursor(multiRowCursor))
                {
                    CloseRowCursor(multiRowCursor);
                    return Failure("LoadJobDetailsToView", GetLastError());
                }

                jobDetails = new List<JobDetailToView>();
                while (multiRowCursor.MoveToNext() == true)
                {
                    // Each row yields its detail ID, the ItemValue as text when stored as text,
                    // and the raw ItemValue bytes.
                    jobDetails.Add(ConvertJobDetailViewDBToDO(multiRowCursor));
                }


                CloseRowCursor(multiRowCursor);

                resultJobDetails = jobDetails;

                return true;
            }

            catch (Exception ev)
            {
                CloseRowCursor(multiRowCursor);
                return Failure("LoadJobDetailsToView", ev);
            }

        }


        /// <summary>
        /// Loads one template header by numeric ID. The failure message reports the row count, so 0
        /// means no such template and more than 1 means duplicates.
        /// </summary>
        public bool LoadJobTemplateHeader(int templateID, ref JobTemplateHeader resultJobTemplateHeader)
        {
            JobTemplateHeader jobTemplateHeader;
            ICursor singleRowCursor = null;

            try
            {
                if (!_iJob2DB.LoadJobTemplateHeader(templateID, ref singleRowCursor))
                {
                    CloseRowCursor(singleRowCursor);
                    return Failure("LoadJobTemplateHeader", _iJob2DB.GetLastError());
                }


                // Validate returned Row Cursor and extract single row of data...
                if (!ValidateSingleRowCursor(singleRowCursor))
                {
                    CloseRowCursor(singleRowCursor);
                    return Failure("LoadJobTemplateHeader", string.Format("{0} templates found with a template ID of {1}.", singleRowCursor.Count.ToString(), templateID.ToString()));
                }

                jobTemplateHeader = ConvertJobTemplateHeaderDBToDO(singleRowCursor);


                CloseRowCursor(singleRowCursor);

                resultJobTemplateHeader = jobTemplateHeader;

                return true;
            }

            catch (Exception ev)
            {
                CloseRowCursor(singleRowCursor);
                return Failure("LoadJobTemplateHeader", ev);
            }
        }


        /// <summary>
        /// Same as the ID overload but keyed by template code; duplicate codes fail with the count
        /// rather than returning the first row.
        /// </summary>
        public bool LoadJobTemplateHeader(string templateCode, ref JobTemplateHeader resultJobTemplateHeader)
        {
            JobTemplateHeader jobTemplateHeader;
            ICursor singleRowCursor = null;

            try
            {
                if (!_iJob2DB.LoadJobTemplateHeader(templateCode, ref singleRowCursor))
                {
                    CloseRowCursor(singleRowCursor);
                    return Failure("LoadJobTemplateHeader", _iJob2DB.GetLastError());
                }


                // Validate returned Row Cursor and extract single row of data...
                if (!ValidateSingleRowCursor(singleRowCursor))
                {
                    CloseRowCursor(singleRowCursor);
                    return Failure("LoadJobTemplateHeader", string.Format("{0} templates found with a template Code of {1}.", singleRowCursor.Count.ToString(), templateCode));
                }

                jobTemplateHeader = ConvertJobTemplateHeaderDBToDO(singleRowCursor);


                CloseRowCursor(singleRowCursor);

                resultJobTemplateHeader = jobTemplateHeader;

                return true;
            }

            catch (Exception ev)
            {
                CloseRowCursor(singleRowCursor);
                return Failure("LoadJobTemplateHeader", ev);
            }
        }


        /// <summary>
        /// Appends to the list the caller passes instead of creating a new one, so the caller must
        /// supply a non-null list. Entries already in it stay, and if an exception happens partway
        /// through, the rows read so far remain appended.
        /// </summary>
        public bool LoadJobTemplateHeaders(ref List<JobTemplateHeader> resultJobTemplateHeaders)
        {
            ICursor multiRowCursor = null;

            try
            {
                if (!_iJob2DB.LoadJobTemplateHeaders(ref multiRowCursor))
                {
                    CloseRowCursor(multiRowCursor);
                    return Failure("LoadJobTemplateHeaders", _iJob2DB.GetLastError());
                }


                // Validate returned Row Cursor...
                if (!ValidateMultiRowCursor(multiRowCursor))
                {
                    CloseRowCursor(multiRowCursor);
                    return Failure("LoadJobTemplateHeaders", string.Format("{0} templates found", multiRowCursor.Count.ToString()));
                }


                // Extract data...
                while (multiRowCursor.MoveToNext() == true)
                {
                    // Each header is added straight to the caller's list as it is read, not
                    // gathered and assigned at the end.
                    resultJobTemplateHeaders.Add(ConvertJobTemplateHeaderDBToDO(multiRowCursor));
                }


                // Tidy up...
                CloseRowCursor(multiRowCursor);

                return true;
            }

            catch (Exception ev)
            {
                CloseRowCursor(multiRowCursor);
                return Failure("LoadJobTemplateHeaders", ev);
            }
        }


        /// <summary>
        /// Template details are read into JobDetail objects through ConvertJobTemplateDetailDBToDO,
        /// with the template ID in the JobID slot and the default value in the item value slot.
        /// </summary>
        public bool LoadJobTemplateDetails(int templateID, ref List<JobDetail> resultJobTemplateDetails)
        {
            ICursor multiRowCursor = null;

            try
            {
                List<JobDetail> jobTemplateDetails;

                if (!_iJob2DB.LoadJobTemplateDetails(templateID, ref multiRowCursor))
                {
                    CloseRowCursor(multiRowCursor);
                    return Failure("LoadJobTemplateHeader", _iJob2DB.GetLastError());
                }


                // Validate returned Row Cursor...
                if (!ValidateMultiRowCursor(multiRowCursor))
                {
                    CloseRowCursor(multiRowCursor);
                    return Failure("LoadJobTemplateHeader", string.Format("{0} template details found with a template ID of {1}.",
                                            multiRowCursor.Count.ToString(), templateID));
                }


                // Extract data...
                jobTemplateDetails = new List<JobDetail>();
                while (multiRowCursor.MoveToNext() == true)
                {
                    // Each conversion goes through CreateNewJobDetail, so a row with unreadable
                    // action-value text throws, and the catch reports it.
                    jobTemplateDetails.Add(ConvertJobTemplateDetailDBToDO(multiRowCursor));
                }


                // Tidy up...
                CloseRowCursor(multiRowCursor);

                resultJobTemplateDetails =  jobTemplateDetails;

                return true;

            }

            catch (Exception ev)
            {
                CloseRowCursor(multiRowCursor);
                return Failure("LoadJobTemplateHeader", ev);
            }

        }


        /// <summary>
        /// Returns view objects for the items of one list; getDisabledItems is passed to DBAccess
        /// unchanged to decide whether disabled items are included.
        /// </summary>
        public bool LoadListItems(int listID, bool getDisabledItems, ref List<ListItemToView> resultListItems)
        {
            ICursor multiRowCursor = null;

            try
            {
                List<ListItemToView> listItems;

                if (!_iJob2DB.LoadListItems(listID, getDisabledItems, ref multiRowCursor))
                {
                    CloseRowCursor(multiRowCursor);
                    return Failure("LoadListItems", _iJob2DB.GetLastError());
                }

                // Validate returned Row Cursor...
                if (!ValidateMultiRowCursor(multiRowCursor))
                {
                    CloseRowCursor(multiRowCursor);
                    return Failure("LoadListItems", GetLastError());
                }

                // Extract data...
                listItems = new List<ListItemToView>();
                while (multiRowCursor.MoveToNext() == true)
                {
                    listItems.Add(ConvertListItemDBToDO(multiRowCursor));
                }


                // Tidy up...
                CloseRowCursor(multiRowCursor);

                resultListItems = listItems;

                return true;
            }

            catch (Exception ev)
            {
                CloseRowCursor(multiRowCursor);
                return Failure("LoadListItems", ev);
            }
        }


        /// <summary>
        /// Builds a SimpleList constructed with the list ID as text and fills it with
        /// SimpleListItem rows through ConvertListItemDBToDO2. Unlike LoadListItems, the items
        /// carry no ListID or SublistID.
        /// </summary>
        public bool LoadList(int listID, bool getDisabledItems, ref SimpleList resultList)
        {
            ICursor multiRowCursor = null;

            try
            {
                SimpleList list;

                if (!_iJob2DB.LoadListItems(listID, getDisabledItems, ref multiRowCursor))
                {
                    CloseRowCursor(multiRowCursor);
                    return Failure("LoadList", _iJob2DB.GetLastError());
                }

                // Validate returned Row Cursor...
                if (!ValidateMultiRowCursor(multiRowCursor))
                {
                    CloseRowCursor(multiRowCursor);
                    return Failure("LoadList", GetLastError());
                }

                // Extract data...
                list = new SimpleList(listID.ToString());
                while (multiRowCursor.MoveToNext() == true)
                {
                    // Items are added in cursor order, which is the order the DBAccess query
                    // returns them.
                    list.AddItem(ConvertListItemDBToDO2(multiRowCursor));
                }


                // Tidy up...
                CloseRowCursor(multiRowCursor);

                resultList = list;

                return true;

            }
            catch (Exception ev)
            {
                CloseRowCursor(multiRowCursor);
                return Failure("LoadList", ev);
            }
        }



        /// <summary>
        /// Loads one job item by its code through ConvertJobItemDBToDO; a NULL ListID comes back as
        /// 0.
        /// </summary>
        public bool LoadJobItem(string jobItemCode, ref JobItem resultJobItem)
        {
            JobItem jobItem;
            ICursor singleRowCursor = null;

            try
            {
                if (!_iJob2DB.LoadJobItem(jobItemCode, ref singleRowCursor))
                {
                    CloseRowCursor(singleRowCursor);
                    return Failure("LoadJobItem", _iJob2DB.GetLastError());
                }


                // Validate returned Row Cursor and extract single row of data...
                if (!ValidateSingleRowCursor(singleRowCursor))
                {
                    CloseRowCursor(singleRowCursor);
                    return Failure("LoadJobItem", GetLastError());
                }

                jobItem = ConvertJobItemDBToDO(singleRowCursor);


                CloseRowCursor(singleRowCursor);

                resultJobItem = jobItem;

                return true;
            }

            catch (Exception ev)
            {
                CloseRowCursor(singleRowCursor);
                return Failure("LoadJobItem", ev);
            }

        }




        public bool LoadJobDocumentLinks(int jobID, ref List<DocumentLinkInfo> resultDocumentLinks)
        {
            ICursor multiRowCursor = null;

            try
            {
                List<DocumentLinkInfo> documentLinks;


                if (!_iJob2DB.LoadJobDocuments(jobID, ref multiRowCursor))
                {
                    CloseRowCursor(multiRowCursor);
                    return Failure("LoadJobDocumentLinks", _iJob2DB.GetLastError());
                }


                // Validate returned Row Cursor...
                if (!ValidateMultiRowCursor(multiRowCursor))
                {
                    CloseRowCursor(multiRowCursor);
                    return Failure("LoadJobDocumentLinks", GetLastError());
                }


                documentLinks = new List<DocumentLinkInfo>();
                while (multiRowCursor.MoveToNext() == true)
                {
                }


                // Tidy up...
                CloseRowCursor(multiRowCursor);

                resultDocumentLinks = documentLinks;

                return true;
            }

            catch (Exception ev)
            {
                CloseRowCursor(multiRowCursor);
                return Failure("LoadJobDocumentLinks", ev);
            }
        }


        public bool LoadJobTemplateDocumentLinks(int jobTemplateID, ref List<DocumentLinkInfo> resultTemplateDocumentLinks)
        {
            ICursor multiRowCursor = null;

            try
            {
                List<DocumentLinkInfo> templateDocumentLinks;

                if (!_iJob2DB.LoadJobTemplateDocuments(jobTemplateID, ref multiRowCursor))
                {
                    CloseRowCursor(multiRowCursor);
                    return Failure("LoadJobTemplateDocumentLinks", _iJob2DB.GetLastError());
                }


                // Validate returned Row Cursor...
                if (!ValidateMultiRowCursor(multiRowCursor))
                {
                    CloseRowCursor(multiRowCursor);
                    return Failure("LoadJobTemplateDocumentLinks", GetLastError());
                }



                templateDocumentLinks = new List<DocumentLinkInfo>();
                while (multiRowCursor.MoveToNext() == true)
                {
                }


                // Tidy up...
                CloseRowCursor(multiRowCursor);

                resultTemplateDocumentLinks = templateDocumentLinks;
                return true;
            }

            catch (Exception ev)
            {
                CloseRowCursor(multiRowCursor);
                return Failure("LoadJobTemplateDocumentLinks", ev);
            }
        }




        /// <summary>
        /// Adds each job item returned by DBAccess.LoadUsedJobItems to the caller's JobSpace in
        /// cursor order. The JobSpace is changed in place and not cleared first, so items added
        /// before a failure stay in it.
        /// </summary>
        public bool LoadJobSpaceWithUsedJobItems(ref JobSpace jobSpace)
        {
            ICursor multiRowCursor = null;

            try
            {
                if (!_iJob2DB.LoadUsedJobItems(ref multiRowCursor))
                {
                    CloseRowCursor(multiRowCursor);
                    return Failure("LoadJobSpaceWithUsedJobItems", _iJob2DB.GetLastError());
                }

                // Validate returned Row Cursor...
                if (!ValidateMultiRowCursor(multiRowCursor))
                {
                    CloseRowCursor(multiRowCursor);
                    return Failure("LoadJobSpaceWithUsedJobItems", GetLastError());
                }

                while (multiRowCursor.MoveToNext() == true)
                {
                    // AddJobItem receives each converted item at once, so a conversion exception
                    // partway leaves earlier items in the JobSpace.
                    jobSpace.AddJobItem(ConvertJobItemDBToDO(multiRowCursor));
                }


                // Tidy up...
                CloseRowCursor(multiRowCursor);

                return true;
            }

            catch (Exception ev)
            {
                CloseRowCursor(multiRowCursor);
                return Failure("LoadJobSpaceWithUsedJobItems", ev);
            }

        }


        /// <summary>
        /// Same in-place filling as the job item loader, but adds list headers (ID and code only)
        /// from DBAccess.LoadUsedLists.
        /// </summary>
        public bool LoadJobSpaceWithUsedLists(ref JobSpace jobSpace)
        {
            ICursor multiRowCursor = null;

            try
            {
                if (!_iJob2DB.LoadUsedLists(ref multiRowCursor))
                {
                    CloseRowCursor(multiRowCursor);
                    return Failure("LoadJobSpaceWithUsedLists", _iJob2DB.GetLastError());
                }

                // Validate returned Row Cursor...
                if (!ValidateMultiRowCursor(multiRowCursor))
                {
                    CloseRowCursor(multiRowCursor);
                    return Failure("LoadJobSpaceWithUsedLists", GetLastError());
                }


                while (multiRowCursor.MoveToNext() == true)
                {
                    jobSpace.AddListHeader(ConvertListDBToDO(multiRowCursor));
                }


                // Tidy up...
                CloseRowCursor(multiRowCursor);

                return true;
            }

            catch (Exception ev)
            {
                CloseRowCursor(multiRowCursor);
                return Failure("LoadJobSpaceWithUsedLists", ev);
            }

        }


        /// <summary>
        /// Adds the groups returned by DBAccess.LoadUsedGroups to the JobSpace, each with its
        /// default value blob.
        /// </summary>
        public bool LoadJobSpaceWithUsedGroups(ref JobSpace jobSpace)
        {
            ICursor multiRowCursor = null;

            try
            {
                if (!_iJob2DB.LoadUsedGroups(ref multiRowCursor))
                {
                    CloseRowCursor(multiRowCursor);
                    return Failure("LoadJobSpaceWithUsedGroups", _iJob2DB.GetLastError());
                }

                // Validate returned Row Cursor...
                if (!ValidateMultiRowCursor(multiRowCursor))
                {
                    CloseRowCursor(multiRowCursor);
                    return Failure("LoadJobSpaceWithUsedGroups", GetLastError());
                }

                while (multiRowCursor.MoveToNext() == true)
                {
                    jobSpace.AddJobDetailGroup(ConvertGroupDBToDO(multiRowCursor));
                }


                // Tidy up...
                CloseRowCursor(multiRowCursor);

                return true;
            }

            catch (Exception ev)
            {
                CloseRowCursor(multiRowCursor);
                return Failure("LoadJobSpaceWithUsedGroups", ev);
            }

        }



        /// <summary>
        /// Loads the actions DBAccess.LoadClosedActionsByTransmitStatus selects for the given
        /// transmit status and converts each through ConvertJobActionDBToDO. The caller's list is
        /// replaced only on success.
        /// </summary>
        public bool LoadClosedActionsByTransmitStatus(ref List<JobAction> jobActions, TransmitStatus transmitStatus)
        {
            ICursor multiRowCursor = null;

            try
            {
                List<JobAction> jobActionsTemp;

                if (!_iJob2DB.LoadClosedActionsByTransmitStatus(ref multiRowCursor, transmitStatus))
                {
                    CloseRowCursor(multiRowCursor);
                    return Failure("LoadClosedActionsByTransmitStatus", _iJob2DB.GetLastError());
                }


                // Validate returned Row Cursor...
                if (!ValidateMultiRowCursor(multiRowCursor))
                {
                    CloseRowCursor(multiRowCursor);
                    return Failure("LoadClosedActionsByTransmitStatus", GetLastError());
                }


                // Extract data...
                jobActionsTemp = new List<JobAction>();
                while (multiRowCursor.MoveToNext() == true)
                {
                    jobActionsTemp.Add(ConvertJobActionDBToDO(multiRowCursor));
                }


                // Tidy up...
                CloseRowCursor(multiRowCursor);

                jobActions = jobActionsTemp;

                return true;
            }

            catch (Exception ev)
            {
                CloseRowCursor(multiRowCursor);
                return Failure("LoadClosedActionsByTransmitStatus", ev);
            }

        }



        /// <summary>
        /// Loads one action by its reference. The same DBAccess query backs GetActionIDFromRef, so
        /// a reference that passes there also loads here.
        /// </summary>
        public bool LoadJobAction(string actionReference, ref JobAction jobAction)
        {
            JobAction jobActionTemp;
            ICursor singleRowCursor = null;

            try
            {
                if (!_iJob2DB.LoadJobAction(actionReference, ref singleRowCursor))
                {
                    CloseRowCursor(singleRowCursor);
                    return Failure("LoadJobAction", _iJob2DB.GetLastError());
                }

                // Validate returned Row Cursor and extract single row of data...
                if (!ValidateSingleRowCursor(singleRowCursor))
                {
                    CloseRowCursor(singleRowCursor);
                    return Failure("LoadJobAction", GetLastError());
                }

                jobActionTemp = ConvertJobActionDBToDO(singleRowCursor);

                // Tidy up...
                CloseRowCursor(singleRowCursor);

                jobAction = jobActionTemp;

                return true;
            }

            catch (Exception ev)
            {
                CloseRowCursor(singleRowCursor);
                return Failure("LoadJobAction", ev);
            }

        }


        /// <summary>
        /// isJobID tells DBAccess whether ID is a job ID or a job detail ID.
        /// InsertOutgoingPortalData passes true to gather every action of a job before raising
        /// their transmit status.
        /// </summary>
        public bool LoadJobActions(int ID, bool isJobID, ref List<JobAction> jobActions)
        {
            List<JobAction> jobActionsTemp;
            ICursor multiRowCursor = null;

            try
            {
                // Load all actions for supplied Job/JobDetail and load data into a multiRowCursor...
                if (!_iJob2DB.LoadJobActions(ID, isJobID, ref multiRowCursor))
                {
                    CloseRowCursor(multiRowCursor);
                    return Failure("LoadJobActions", _iJob2DB.GetLastError());
                }

                // Validate returned Row Cursor...
                if (!ValidateMultiRowCursor(multiRowCursor))
                {
                    CloseRowCursor(multiRowCursor);
                    return Failure("LoadJobActions", GetLastError());
                }

                // Extract data from MultiRowCursor...
                jobActionsTemp = new List<JobAction>();
                while (multiRowCursor.MoveToNext() == true)
                {
                    jobActionsTemp.Add(ConvertJobActionDBToDO(multiRowCursor));
                }


                // Tidy up...
                CloseRowCursor(multiRowCursor);

                jobActions = jobActionsTemp;

                return true;
            }

            catch (Exception ev)
            {
                CloseRowCursor(multiRowCursor);
                return Failure("LoadJobActions", ev);
            }
        }


        /// <summary>
        /// Resolves the job code to an ID first, then loads summary rows and maps each through
        /// ConvertJobActionSummaryDBToDO, which works out the open or closed state and the send
        /// state in code. All failures are reported under the name LoadJobActions. summaryList is
        /// replaced before the loop, so a failure while reading rows leaves the caller with a
        /// partly filled list.
        /// </summary>
        public bool LoadJobActionSummaryList(string JobCode, ref List<JobActionSummary> summaryList)
        {
            ICursor multiRowCursor = null;

            try
            {
                int jobID = 0;

                // Load all actions for supplied Job and load data into a multiRowCursor...
                if (!GetJobIDFromCode(JobCode, ref jobID))
                {
                    // No cursor exists yet on this path, so there is nothing to close.
                    return Failure("LoadJobActions", GetLastError());
                }


                // The summary query is keyed by job ID, which is why the code had to be resolved
                // first.
                if (!_iJob2DB.LoadJobActionSummary(jobID, ref multiRowCursor))
                {
                    CloseRowCursor(multiRowCursor);
                    return Failure("LoadJobActions", _iJob2DB.GetLastError());
                }

                // Validate returned Row Cursor...
                if (!ValidateMultiRowCursor(multiRowCursor))
                {
                    CloseRowCursor(multiRowCursor);
                    return Failure("LoadJobActions", GetLastError());
                }

                // Extract data from MultiRowCursor...
                summaryList = new List<JobActionSummary>();
                while (multiRowCursor.MoveToNext() == true)
                {
                    // Rows are converted one by one straight into the caller's new list.
                    summaryList.Add(ConvertJobActionSummaryDBToDO(multiRowCursor));
                }


                // Tidy up...
                CloseRowCursor(multiRowCursor);

                return true;
            }
            catch (Exception ev)
            {
                CloseRowCursor(multiRowCursor);
                return Failure("LoadJobActions", ev);
            }
        }



        /// <summary>
        /// Converts the enum to its type code through Strings.StrBasicListTypes and the enabled
        /// flag to an integer through DBDefs.BoolToInt. The filtering on that flag is applied by
        /// DBAccess.
        /// </summary>
        public bool LoadBasicListItems(BasicList.BasicListType basicListType, bool enabled, ref List<SimpleListItem> simpleListItems)
        {
            ICursor multiRowCursor = null;

            try
            {
                List<SimpleListItem> result;

                // Load all the records for the basic list type...
                string basicListTypeCode;
                basicListTypeCode = Strings.StrBasicListTypes[(int)basicListType];


                // The flag is sent as the integer form DBDefs.BoolToInt gives, the form DBAccess
                // expects for its integer column filters.
                if (!_iJob2DB.LoadBasicListItems(basicListTypeCode, Origin.iJob2.DataAccess.DBDefs.BoolToInt(enabled), ref multiRowCursor))
                {
                    CloseRowCursor(multiRowCursor);
                    return Failure("LoadBasicListItems", _iJob2DB.GetLastError());
                }


                // Validate returned Row Cursor...
                if (!ValidateMultiRowCursor(multiRowCursor))
                {
                    CloseRowCursor(multiRowCursor);
                    return Failure("LoadBasicListItems", GetLastError());
                }


                result = new List<SimpleListItem>();
                while (multiRowCursor.MoveToNext() == true)
                {
                    result.Add(ConvertBasicListItemDBToDO(multiRowCursor));
                }


                CloseRowCursor(multiRowCursor);

                simpleListItems = result;

                return true;
            }

            catch (Exception ev)
            {
                CloseRowCursor(multiRowCursor);
                return Failure("LoadBasicListItems", ev);
            }

        }

        /// <summary>
        /// Adds an isDefault filter, also converted with BoolToInt, to the query of the overload
        /// above; both flags go to DBAccess in the order enabled, then isDefault.
        /// </summary>
        public bool LoadBasicListItems(BasicList.BasicListType basicListType, bool enabled, bool isDefault, ref List<SimpleListItem> simpleListItems)
        {
            ICursor multiRowCursor = null;

            try
            {
                List<SimpleListItem> result;

                // Load all the records for the basic list type...
                string basicListTypeCode;
                basicListTypeCode = Strings.StrBasicListTypes[(int)basicListType];


                if (!_iJob2DB.LoadBasicListItems(basicListTypeCode, Origin.iJob2.DataAccess.DBDefs.BoolToInt(enabled), Origin.iJob2.DataAccess.DBDefs.BoolToInt(isDefault), ref multiRowCursor))
                {
                    CloseRowCursor(multiRowCursor);
                    return Failure("LoadBasicListItems", _iJob2DB.GetLastError());
                }


                // Validate returned Row Cursor...
                if (!ValidateMultiRowCursor(multiRowCursor))
                {
                    CloseRowCursor(multiRowCursor);
                    return Failure("LoadBasicListItems", GetLastError());
                }


                result = new List<SimpleListItem>();
                while (multiRowCursor.MoveToNext() == true)
                {
                    result.Add(ConvertBasicListItemDBToDO(multiRowCursor));
                }


                CloseRowCursor(multiRowCursor);

                simpleListItems = result;

                return true;
            }

            catch (Exception ev)
            {
                CloseRowCursor(multiRowCursor);
                return Failure("LoadBasicListItems", ev);
            }
        }

        /// <summary>
        /// Looks up the category's stored code from Preset.StrPresetDBCategoryCodes and loads the
        /// presets of that category for one job item, passing enabled as an integer.
        /// </summary>
        public bool LoadPresetListItems(Preset.PresetCategory listType, bool enabled, int jobItemID, ref List<Preset> listItems)
        {
            ICursor multiRowCursor = null;

            try
            {
                // The enum value indexes StrPresetDBCategoryCodes, so their orders must match.
                string presetCategoryCode = Preset.StrPresetDBCategoryCodes[(int)listType];

                if (!_iJob2DB.LoadPresetListItems(presetCategoryCode, Origin.iJob2.DataAccess.DBDefs.BoolToInt(enabled), jobItemID, ref multiRowCursor))
                {
                    CloseRowCursor(multiRowCursor);
                    return Failure("LoadPresetListItems", _iJob2DB.GetLastError());
                }


                // Validate returned Row Cursor...
                if (!ValidateMultiRowCursor(multiRowCursor))
                {
                    CloseRowCursor(multiRowCursor);
                    return Failure("LoadPresetListItems", GetLastError());
                }


                // listItems is replaced with a new list before rows are read, unlike most loaders
                // here, which assign at the end; a failure while reading rows leaves the caller
                // with a partial list.
                listItems = new List<Preset>();
                while (multiRowCursor.MoveToNext() == true)
                {
                    listItems.Add(ConvertPresetCategoryListItemDBToDO(multiRowCursor));
                }


                CloseRowCursor(multiRowCursor);
               
                return true;
            }

            catch (Exception ev)
            {
                CloseRowCursor(multiRowCursor);
                return Failure("LoadPresetListItems", ev);
            }
        }


        /// <summary>
        /// Loads the abort reason and notes stored for one job. Exactly one abort row per job is
        /// required; none or several fail the single-row check.
        /// </summary>
        public bool LoadJobAbortInfo(int jobID, ref JobAbortInfo jobAbortInfo)
        {
            ICursor singleRowCursor = null;

            try
            {
                if (!_iJob2DB.LoadJobAbortInfo(jobID, ref singleRowCursor))
                {
                    CloseRowCursor(singleRowCursor);
                    return Failure("LoadJobAbortInfo", _iJob2DB.GetLastError());
                }

                // Validate returned Row Cursor and extract single row of data...
                if (!ValidateSingleRowCursor(singleRowCursor))
                {
                    CloseRowCursor(singleRowCursor);
                    return Failure("LoadJobAbortInfo", GetLastError());
                }

                // Assigned before the cursor is closed, straight into the caller's reference.
                jobAbortInfo = ConvertJobAbortInfoDBToDO(singleRowCursor);

                CloseRowCursor(singleRowCursor);

                return true;
            }


            catch (Exception ev)
            {
                CloseRowCursor(singleRowCursor);
                return Failure("LoadJobAbortInfo", ev);
            }

        }


        public bool LoadVersion(ref decimal dbVersion)
        {
            try
            {


                return true;
            }
            catch (Exception ev)
            {
                return Failure("LoadVersion", ev);
            }

        }



        /// <summary>
        /// Settings are stored as name and value text rows. Each row is applied to a fresh
        /// iJob2Settings through DoSettingAction with UpdateValue, so settings missing from the
        /// table keep whatever a new iJob2Settings starts with.
        /// </summary>
        public bool LoadMainSettings(ref iJob2Settings iJob2Settings)
        {
            ICursor multiRowCursor = null;

            try
            {
                if (!_iJob2DB.LoadiJob2Settings(ref multiRowCursor))
                {
                    CloseRowCursor(multiRowCursor);
                    return Failure("LoadMainSettings", _iJob2DB.GetLastError());
                }

                // Validate returned Row Cursor...
                if (!ValidateMultiRowCursor(multiRowCursor))
                {
                    CloseRowCursor(multiRowCursor);
                    return Failure("LoadMainSettings", GetLastError());
                }


                string settingName, settingValue;

                // found and errStr are filled by DoSettingAction; their values are not checked
                // here, only its return value.
                bool found = false;
                string errStr = "";

                // Setting values are parsed with en-GB culture, matching how the
                // AddMainSettingContentValue overloads format doubles and dates when writing.
                System.Globalization.CultureInfo cult = new System.Globalization.CultureInfo("en-GB");

                // The caller's reference is switched to this new object before any row is read,
                // not at the end.
                iJob2Settings = new iJob2Settings();
                while (multiRowCursor.MoveToNext() == true)
                {
                    // Both Name and Value are read as non-null text for each row.
                    settingName = RetrieveStringValue(multiRowCursor, "Name");
                    settingValue = RetrieveStringValue(multiRowCursor, "Value");

                    // One failing setting stops the whole load, and the settings object keeps only
                    // what was added before it.
                    if (!iJob2Settings.DoSettingAction(iJob2Settings.SettingAction.UpdateValue, settingName, settingValue, cult, ref found, ref errStr))
                    {
                        CloseRowCursor(multiRowCursor);
                        return Failure("LoadMainSettings", "Failed to update setting '" + settingName + "' with value '" + settingValue + "' with error: " + iJob2Settings.GetLastError());
                    }

                }


                CloseRowCursor(multiRowCursor);

                return true;
            }

            catch (Exception ev)
            {
                CloseRowCursor(multiRowCursor);
                return Failure("LoadMainSettings", ev);
            }

        }

        /// <summary>
        /// Writes prefix, padding and next number into the caller's AutoNumber rather than creating
        /// a new one, reading from the single row of the job reference auto number table.
        /// </summary>
        public bool LoadAutoNumber(ref AutoNumber autoNumber)
        {
            ICursor singleRowCursor = null;

            try
            {
                if (!_iJob2DB.LoadAutoNumber(ref singleRowCursor))
                {
                    CloseRowCursor(singleRowCursor);
                    return Failure("LoadAutoNumber", _iJob2DB.GetLastError());
                }


                if (!ValidateSingleRowCursor(singleRowCursor))
                {
                    CloseRowCursor(singleRowCursor);
                    return Failure("LoadAutoNumber", GetLastError());
                }


                // The three fields are set in turn, so a failure partway through leaves the
                // earlier ones already written.
                autoNumber.prefix = RetrieveStringValue(singleRowCursor, "Prefix");
                autoNumber.padding = RetrieveIntValue(singleRowCursor, "NumPadding");
                autoNumber.nextNum = RetrieveIntValue(singleRowCursor, "NextNum");

                CloseRowCursor(singleRowCursor);

                return true;
            }

            catch (Exception ev)
            {
                CloseRowCursor(singleRowCursor);
                return Failure("LoadAutoNumber", ev);
            }

        }

        /// <summary>
        /// Same columns and steps as LoadAutoNumber, but read through
        /// DBAccess.LoadActionAutoNumber, the table UpdateJobActionRefAutoNumber writes.
        /// </summary>
        public bool LoadActionAutoNumber(ref AutoNumber autoNumber)
        {
            ICursor singleRowCursor = null;

            try
            {
                if (!_iJob2DB.LoadActionAutoNumber(ref singleRowCursor))
                {
                    CloseRowCursor(singleRowCursor);
                    return Failure("LoadActionAutoNumber", _iJob2DB.GetLastError());
                }


                if (!ValidateSingleRowCursor(singleRowCursor))
                {
                    CloseRowCursor(singleRowCursor);
                    return Failure("LoadActionAutoNumber", GetLastError());
                }


                autoNumber.prefix = RetrieveStringValue(singleRowCursor, "Prefix");
                autoNumber.padding = RetrieveIntValue(singleRowCursor, "NumPadding");
                autoNumber.nextNum = RetrieveIntValue(singleRowCursor, "NextNum");

                CloseRowCursor(singleRowCursor);

                return true;
            }

            catch (Exception ev)
            {
                CloseRowCursor(singleRowCursor);
                return Failure("LoadActionAutoNumber", ev);
            }

        }



        /// <summary>
        /// Copies the four portal fields into the caller's PortalSettings from the single settings
        /// row; more or fewer rows fail the single-row check.
        /// </summary>
        public bool LoadPortalSettings(ref PortalSettings portalSettings)
        {
            ICursor singleRowCursor = null;

            try
            {
                if (!_iJob2DB.LoadPortalSettings(ref singleRowCursor))
                {
                    CloseRowCursor(singleRowCursor);
                    return Failure("LoadPortalSettings", _iJob2DB.GetLastError());
                }


                if (!ValidateSingleRowCursor(singleRowCursor))
                {
                    CloseRowCursor(singleRowCursor);
                    return Failure("LoadPortalSettings", GetLastError());
                }


                // The IPAddress column feeds GatewayServerIP, the same pairing
                // ConvertPortalSettingsDOToDB uses when writing.
                portalSettings.Username = RetrieveStringValue(singleRowCursor, "Username");
                portalSettings.Password = RetrieveStringValue(singleRowCursor, "Password");
                portalSettings.Company = RetrieveStringValue(singleRowCursor, "Company");
                portalSettings.GatewayServerIP = RetrieveStringValue(singleRowCursor, "IPAddress");

                CloseRowCursor(singleRowCursor);

                return true;
            }

            catch (Exception ev)
            {
                CloseRowCursor(singleRowCursor);
                return Failure("LoadPortalSettings", ev);
            }

        }



        public bool LoadDCISSettings(ref iJob2Settings iJob2Settings)
        {
            try
            {

                
                return true;
            }

            catch (Exception ev)
            {
                return Failure("LoadDCISSettings", ev);
            }

        }



        /// <summary>
        /// Check that the Row Cursor seems to be valid and contains a single row (with an optional move to first row - i.e. for row cursors that have data)
        /// </summary>
        private bool ValidateSingleRowCursor(ICursor rowCursor)
        {
            // Exactly one row is required: zero rows and duplicates both fail with a "N rows
            // found. Expected 1" message. The cursor is then placed on the first row, so column
            // reads work without a MoveToNext.
            return ValidateRowCursor(rowCursor, 1, true);
        }

        
        /// <summary>
        /// Check that the Row Cursor seems to be valid and contains zero or more rows (with the corresponding options to not check for a single row (expectedNumberOfRows below),
        /// and to move to the first row)
        /// </summary>
        private bool ValidateMultiRowCursor(ICursor rowCursor)
        {
            // -1 turns off the row-count check, so an empty cursor passes. The cursor is left
            // before the first row, which is why callers loop with MoveToNext, and the first call
            // lands on row 0.
            return ValidateRowCursor(rowCursor, -1, false);
        }


        /// <summary>
        /// Shared check behind both cursor validators. A null cursor always fails. A non-negative
        /// expectedNumberOfRows must match Count exactly, and -1 skips the count check. When
        /// moveToFirst is set, the cursor is left on row 0 so the caller can read columns straight
        /// away. Every failure goes through Failure, so callers read the reason from GetLastError.
        /// </summary>
        private bool ValidateRowCursor(ICursor rowCursor, int expectedNumberOfRows, bool moveToFirst)
        {
            try
            {
                if (rowCursor == null)
                {
                    return Failure("ValidateRowCursor", "NULL RowCursor");
                }

                if (expectedNumberOfRows >= 0)
                {
                    if (rowCursor.Count != expectedNumberOfRows)
                    {
                        return Failure("ValidateRowCursor", rowCursor.Count.ToString() + " rows found.  Expected " + expectedNumberOfRows.ToString());
                    }
                }


                // Move to first row (if requested)...
                if (moveToFirst)
                {
                    if (!rowCursor.MoveToFirst())
                    {
                        return Failure("ValidateRowCursor", "Empty RowCursor");
                    }
                }



                return true;
            }
            catch (Exception ev)
            {
                return Failure("ValidateRowCursor", ev);
            }
        }


        /// <summary>
        /// Builds the name and seq pair, storing the ID as text; for example, 42 is stored as "42".
        /// DBAccess's result is returned directly with no try block, so an exception reaches the
        /// caller and a false result records nothing here.
        /// </summary>
        public bool UpdatePortalMessageID(int PortalMessageID)
        {
            ContentValues cv = new ContentValues();
            // Sets the sequence stored for the row named PTOutbox to the given message ID.
            AddStringContentValue("name", "PTOutbox", ref cv);
            AddStringContentValue("seq", PortalMessageID.ToString(), ref cv);
            return _iJob2DB.UpdatePortalMessageID(cv);
        }



        /// <summary>
        /// Updates only the StatusCode column of the header with that job code, writing the text
        /// code for the enum, which GetJobStatus maps back.
        /// </summary>
        public bool UpdateJobStatus(string jobCode, JobHeader.JobStatus jobStatus)
        {
            ContentValues cv = null;

            try
            {
                cv = new ContentValues();
                // The enum is stored through its code text, not its integer value, unlike the
                // transmit status.
                AddStringContentValue("StatusCode", JobHeader.GetStatusCodeFromJobStatus(jobStatus), ref cv);

                if (!_iJob2DB.UpdateJobHeader(jobCode, cv))
                {
                    DisposeContentValues(cv);
                    return Failure("UpdateJobStatus", _iJob2DB.GetLastError());
                }

                DisposeContentValues(cv);
                return true;
            }
            catch (Exception ev)
            {
                DisposeContentValues(cv);
                return Failure("UpdateJobStatus", ev);
            }
        }



        /// <summary>
        /// Only the TransmitStatus column changes. The enum is stored as its integer value,
        /// matching the cast in GetJobTransmitStatus.
        /// </summary>
        public bool UpdateJobTransmitStatus(string jobCode, TransmitStatus jobTransmitStatus)
        {
            ContentValues cv = null;

            try
            {
                cv = new ContentValues();
                // Rows are picked by job code, so every header with that code is affected by
                // whatever DBAccess.UpdateJobHeader matches.
                AddIntContentValue("TransmitStatus", (int)jobTransmitStatus, ref cv);

                if (!_iJob2DB.UpdateJobHeader(jobCode, cv))
                {
                    DisposeContentValues(cv);
                    return Failure("UpdateJobTransmitStatus", _iJob2DB.GetLastError());
                }

                DisposeContentValues(cv);
                return true;
            }
            catch (Exception ev)
            {
                DisposeContentValues(cv);
                return Failure("UpdateJobTransmitStatus", ev);
            }
        }


        /// <summary>
        /// Targets one action row by ID and writes either its raised or its closed transmit status
        /// column, never both in one call.
        /// </summary>
        public bool UpdateActionTransmitStatus(int actionID, TransmitStatus actionTransmitStatus, JobAction.TransmitStatusType statusType)
        {
            ContentValues cv = null;

            try
            {
                cv = new ContentValues();

                // Only Raised and Closed are handled. Any other type returns false without going
                // through Failure, so GetLastError does not describe it.
                if (statusType == JobAction.TransmitStatusType.Raised)
                {
                    AddIntContentValue("RaisedTransmitStatus", (int)actionTransmitStatus, ref cv);
                }
                else if (statusType == JobAction.TransmitStatusType.Closed)
                {
                    AddIntContentValue("ClosedTransmitStatus", (int)actionTransmitStatus, ref cv);
                }
                else
                {
                    DisposeContentValues(cv);
                    return false;
                }


                if (!_iJob2DB.UpdateJobAction(actionID, cv))
                {
                    DisposeContentValues(cv);
                    return Failure("UpdateActionTransmitStatus", _iJob2DB.GetLastError());
                }

                DisposeContentValues(cv);
                return true;
            }
            catch (Exception ev)
            {
                DisposeContentValues(cv);
                return Failure("UpdateActionTransmitStatus", ev);
            }
        }


        /// <summary>
        /// Rewrites a stored job from an in-memory Job. The header row is updated first, then
        /// links, actions and details are deleted by job ID, then details and document links are
        /// inserted again. The steps open no transaction here, so if one fails the earlier ones
        /// stay applied unless the caller wrapped the call in TransactionBegin and
        /// TransactionCommit.
        /// </summary>
        public bool UpdateJob(
                        Job job,
                        List<JobDocument> documents,
                        List<DocumentLinkInfo> documentLinkArray
                     )
        {
            try
            {

                // The ID comes from the header object, not from a lookup by code, and every delete
                // and insert below is keyed on it.
                int jobID = job.GetJobHeader().GetID();


                // Do individual update/deleteion/insert operations...

                if (!UpdateJobHeader(job.GetJobHeader()))
                {
                    return Failure("UpdateJob", "Failed to update job header with ID " + jobID.ToString() + " with error: " + GetLastError());
                }

                // The existing links, actions and details are removed, and the details and links
                // are re-inserted from the job. The job carries no actions, and the old ones hang
                // on the removed detail rows. After an update, the rows match the supplied job
                // exactly, and the detail IDs are new.
                if (!DeleteJobDocumentLinks(jobID))
                {
                    return Failure("UpdateJob", "Failed to delete existing job document links when updating job with ID " + jobID.ToString() + " with error: " + GetLastError());
                }

                // N.B. We wont come across a situation where documents exist that contain a non-null local filepath, as all documents for this job
                //      will have been loaded (and cached locally) when Iris was told to ViewJob..
                //      Therefore we don't need to error-check / rollback on failure.
                if (!DeleteJobActions(jobID))
                {
                    return Failure("UpdateJob", "Failed to delete existing actions when updating job with ID " + jobID.ToString() + " with error: " + GetLastError());
                }

                if (!DeleteJobDetails(jobID))
                {
                    return Failure("UpdateJob", "Failed to delete existing job details when updating job with ID " + jobID.ToString() + " with error: " + GetLastError());
                }


                if (!InsertJobDetails(jobID, job))
                {
                    return Failure("UpdateJob", "Failed to insert new job details when updating job with ID " + jobID.ToString() + " with error: " + GetLastError());
                }

                if (!InsertJobDocumentsAndLinks(jobID, documents, documentLinkArray))
                {
                    return Failure("UpdateJob", "Failed to insert new job document links when updating job with ID " + jobID.ToString() + " with error: " + GetLastError());
                }


                return true;

            }

            catch (Exception ev)
            {
                return Failure("UpdateJob", ev);
            }

        }


        /// <summary>
        /// Writes every header column built by ConvertJobHeaderDOToDB to the row with the header's
        /// ID. Fields that are null in the object overwrite stored values with NULL.
        /// </summary>
        public bool UpdateJobHeader(JobHeader newJobHeader)
        {

            ContentValues cv = null;

            try
            {

                // Create ContentValues holder class...
                cv = ConvertJobHeaderDOToDB(newJobHeader);



                // The integer overload of DBAccess.UpdateJobHeader is used, so the row is chosen
                // by ID even if the code has changed.
                if (!_iJob2DB.UpdateJobHeader(newJobHeader.GetID(), cv))
                {
                    DisposeContentValues(cv);
                    return Failure("UpdateJobHeader", _iJob2DB.GetLastError());
                }


                DisposeContentValues(cv);

                return true;

            }

            catch (Exception ev)
            {
                DisposeContentValues(cv);
                return Failure("UpdateJobHeader", ev);
            }

        }


        /// <summary>
        /// Same update shape as UpdateJob, but for a template: header, then link and detail deletes
        /// by template ID, then fresh details and links. No action step is needed, and no
        /// transaction is opened here.
        /// </summary>
        public bool UpdateJobTemplate(JobTemplateHeader jobTemplateHeader, List<JobDetail> jobTemplateDetails,
                                      List<JobDocument> documents, List<DocumentLinkInfo> documentLinkArray)
        {
            try
            {

                int jobTemplateID = jobTemplateHeader.GetID();


                // Do individual update/deleteion/insert operations...

                if (!UpdateJobTemplateHeader(jobTemplateHeader))
                {
                    return Failure("UpdateJobTemplate", "Failed to update job template header with ID " + jobTemplateID.ToString() + " with error: " + GetLastError());
                }

                if (!DeleteJobTemplateDocumentLinks(jobTemplateID))
                {
                    return Failure("UpdateJobTemplate", "Failed to delete existing job template document links when updating job template with ID " + jobTemplateID.ToString() + " with error: " + GetLastError());
                }

                if (!DeleteJobTemplateDetails(jobTemplateID))
                {
                    return Failure("UpdateJobTemplate", "Failed to delete existing job template details when updating job template with ID " + jobTemplateID.ToString() + " with error: " + GetLastError());
                }


                if (!InsertJobTemplateDetails(jobTemplateID, jobTemplateDetails))
                {
                    return Failure("UpdateJobTemplate", "Failed to insert new job template details when updating job template with ID " + jobTemplateID.ToString() + " with error: " + GetLastError());
                }

                if (!InsertJobTemplateDocumentsAndLinks(jobTemplateID, documents, documentLinkArray))
                {
                    return Failure("UpdateJobTemplate", "Failed to insert new job template document links when updating job template with ID " + jobTemplateID.ToString() + " with error: " + GetLastError());
                }


                return true;

            }

            catch (Exception ev)
            {
                return Failure("UpdateJobTemplate", ev);
            }

        }


        /// <summary>
        /// The row is picked by the header's ID, and VersionID, Code, Value, OrderNo and Enabled
        /// are all rewritten from the object.
        /// </summary>
        public bool UpdateJobTemplateHeader(JobTemplateHeader newJobTemplateHeader)
        {

            ContentValues cv = null;

            try
            {

                // Create ContentValues holder class...
                cv = ConvertJobTemplateHeaderDOToDB(newJobTemplateHeader);



                if (!_iJob2DB.UpdateJobTemplateHeader(newJobTemplateHeader.GetID(), cv))
                {
                    DisposeContentValues(cv);
                    return Failure("UpdateJobTemplateHeader", _iJob2DB.GetLastError());
                }

                return true;

            }

            catch (Exception ev)
            {
                return Failure("UpdateJobTemplateHeader", ev);
            }

        }



        /// <summary>
        /// Matches the document row by filename and leaves out the Name column, because addName is
        /// false, so an update never changes the filename itself.
        /// </summary>
        public bool UpdateDocument(JobDocument newDocument)
        {

            ContentValues cv = null;

            try
            {

                // Create ContentValues holder class...
                cv = ConvertDocumentDOToDB(newDocument, false);



                // Every other document column is rewritten, including FilePath and LastViewed,
                // which become NULL when their values are null or the null date.
                if (!_iJob2DB.UpdateDocument(newDocument.Filename, cv))
                {
                    DisposeContentValues(cv);
                    return Failure("UpdateDocument", _iJob2DB.GetLastError());
                }

                return true;

            }

            catch (Exception ev)
            {
                return Failure("UpdateDocument", ev);
            }


        }

        /// <summary>
        /// Touches only ItemValue, taken as bytes from the detail viewed as a Field. A null byte
        /// array clears the stored value to NULL.
        /// </summary>
        public bool UpdateJobDetailValue(JobDetail jobDetail)
        {
            ContentValues cv = null;

            try
            {

                // Create ContentValues holder class...
                cv = new ContentValues();
                // The cast to Field gives the value-as-bytes conversion; the row is also chosen
                // through the Field's ID.
                AddBlobContentValue("ItemValue", ((Field)jobDetail).GetFieldValueAsByteArray(), ref cv);


                if (!_iJob2DB.UpdateJobDetail(((Field)jobDetail).GetID(), cv))
                {
                    DisposeContentValues(cv);
                    return Failure("UpdateJobDetailValue", _iJob2DB.GetLastError());
                }

                DisposeContentValues(cv);
                return true;

            }

            catch (Exception ev)
            {
                DisposeContentValues(cv);
                return Failure("UpdateJobDetailValue", ev);
            }

        }

        /// <summary>
        /// Writes value, notes and input source in one update, so the three columns change together
        /// or not at all.
        /// </summary>
        public bool UpdateJobDetailValueAndNotes(JobDetail jobDetail)
        {
            ContentValues cv = null;

            try
            {

                // Create ContentValues holder class...
                cv = new ContentValues();
                AddBlobContentValue("ItemValue", ((Field)jobDetail).GetFieldValueAsByteArray(), ref cv);
                AddStringContentValue("Notes", jobDetail.GetNotes(), ref cv);
                AddStringContentValue("DataInputSource", jobDetail.GetDataInputSource(), ref cv);


                if (!_iJob2DB.UpdateJobDetail(((Field)jobDetail).GetID(), cv))
                {
                    DisposeContentValues(cv);
                    return Failure("UpdateJobDetailValueAndNotes", _iJob2DB.GetLastError());
                }

                DisposeContentValues(cv);
                return true;

            }

            catch (Exception ev)
            {
                DisposeContentValues(cv);
                return Failure("UpdateJobDetailValueAndNotes", ev);
            }

        }


        /// <summary>
        /// Changes only ValueLastChanged. A detail carrying the null-date sentinel clears the
        /// column to NULL.
        /// </summary>
        public bool UpdateJobDetailValueLastChanged(JobDetail jobDetail)
        {
            ContentValues cv = null;

            try
            {
                // Create ContentValues holder class...
                cv = new ContentValues();
                // The date goes through DBDefs.DateTimeToLong, the form
                // RetrievePossiblyNullDateTimeValue reads back.
                AddDateTimeContentValue("ValueLastChanged", jobDetail.GetValueLastChanged(), ref cv);


                if (!_iJob2DB.UpdateJobDetail(((Field)jobDetail).GetID(), cv))
                {
                    DisposeContentValues(cv);
                    return Failure("UpdateJobDetailValueLastChanged", _iJob2DB.GetLastError());
                }

                DisposeContentValues(cv);
                return true;

            }

            catch (Exception ev)
            {
                DisposeContentValues(cv);
                return Failure("UpdateJobDetailValueLastChanged", ev);
            }

        }


        /// <summary>
        /// Each null argument leaves its column alone, so a caller can move NextNum on without
        /// resending prefix and padding. For example, (5, null, null) writes only NextNum = 5.
        /// </summary>
        public bool UpdateJobRefAutoNumber(int? newNextNumber, int? NumPadding, string Prefix)
        {
            ContentValues cv = null;

            try
            {
                cv = new ContentValues();

                // A nullable int is unwrapped with a cast only after the null check, so the cast
                // cannot throw.
                if (newNextNumber != null)
                {
                    AddIntContentValue("NextNum", (int)newNextNumber, ref cv);
                }

                if (NumPadding != null)
                {
                    AddIntContentValue("NumPadding", (int)NumPadding, ref cv);
                }

                if (Prefix != null)
                {
                    AddStringContentValue("Prefix", Prefix, ref cv);
                }


                // With all three arguments null, nothing is written and the call still succeeds.
                if (cv.Size() > 0)
                {
                    // Update the Auto Number Table...
                    if (!_iJob2DB.UpdateJobRefAutoNumber(cv))
                    {

                        return Failure("UpdateJobRefAutoNumber", _iJob2DB.GetLastError());
                    }
                }


                DisposeContentValues(cv);

                return true;

            }

            catch (Exception ev)
            {
                return Failure("UpdateJobRefAutoNumber", ev);
            }
        }


        /// <summary>
        /// Same rules as UpdateJobRefAutoNumber, applied to the action reference auto number table.
        /// </summary>
        public bool UpdateJobActionRefAutoNumber(int? newNextNumber, int? NumPadding, string Prefix)
        {
            ContentValues cv = null;

            try
            {
                cv = new ContentValues();

                if (newNextNumber != null)
                {
                    AddIntContentValue("NextNum", (int)newNextNumber, ref cv);
                }

                if (NumPadding != null)
                {
                    AddIntContentValue("NumPadding", (int)NumPadding, ref cv);
                }

                if (Prefix != null)
                {
                    AddStringContentValue("Prefix", Prefix, ref cv);
                }


                // With all three arguments null, nothing is written and the call still succeeds.
                if (cv.Size() > 0)
                {
                    // Update the Auto Number Table...
                    if (!_iJob2DB.UpdateJobActionRefAutoNumber(cv))
                    {

                        return Failure("UpdateJobActionRefAutoNumber", _iJob2DB.GetLastError());
                    }
                }


                DisposeContentValues(cv);

                return true;

            }

            catch (Exception ev)
            {
                return Failure("UpdateJobActionRefAutoNumber", ev);
            }
        }




        /// <summary>
        /// Updates the item row, then replaces its preset links. The link delete and inserts run
        /// after the row update and outside any transaction, so a failed link insert leaves the
        /// item updated with only some of its new links.
        /// </summary>
        public bool UpdateJobItem(JobItem newJobItem, List<PresetLinkInfo> presetLinkArray)
        {
            ContentValues cv = null;

            try
            {

                // Create ContentValues holder class...
                cv = ConvertJobItemDOToDB(newJobItem);


                // The item's ID picks the row; ListID is only written when it is 1 or more, so an
                // update with a smaller value keeps the stored ListID.
                if (!_iJob2DB.UpdateJobItem(newJobItem.GetID(), cv))
                {
                    DisposeContentValues(cv);
                    return Failure("UpdateJobItem", _iJob2DB.GetLastError());
                }

                DisposeContentValues(cv);

                // All preset links for the item are replaced. A null presetLinkArray leaves the
                // item with no links.
                if (!_iJob2DB.DeletePresetLinks(newJobItem.GetID()))        // Delete link(s) to Preset Lists
                {
                    return Failure("UpdateJobItem", _iJob2DB.GetLastError());
                }


                // Insert all preset link entries
                // N.B. this only applies to local Presets (i.e. we dont support Standing Data Presets any more)
                if (presetLinkArray == null)
                    return true;


                // InsertPresetLinks stamps this item ID on each link in the caller's list before
                // inserting it.
                if (!InsertPresetLinks(newJobItem.GetID(), presetLinkArray))
                {
                    return Failure("UpdateJobItem", "Failed to insert new preset links: " + GetLastError());
                }


                return true;
            }

            catch (Exception ev)
            {
                DisposeContentValues(cv);
                return Failure("UpdateJobItem", ev);
            }

        }


        /// <summary>
        /// This overload updates only the item row. Its preset links are left untouched.
        /// </summary>
        private bool UpdateJobItem(JobItem newJobItem)
        {
            // Writes the same item columns as the public overload above; the preset link table is
            // not touched by this one.
            ContentValues cv = null;

            try
            {

                // Create ContentValues holder class...
                cv = ConvertJobItemDOToDB(newJobItem);


                if (!_iJob2DB.UpdateJobItem(newJobItem.GetID(), cv))
                {
                    DisposeContentValues(cv);
                    return Failure("UpdateJobItem", _iJob2DB.GetLastError());
                }

                DisposeContentValues(cv);


                // Dont delete the preset links used by this item!

                return true;

            }

            catch (Exception ev)
            {
                DisposeContentValues(cv);
                return Failure("UpdateJobItem", ev);
            }

        }


        public bool UpdateList(int listID, List<JobDetailListItem> listItems)
        {
            try
            {
                // The list's items are removed first and then inserted from listItems. This is not
                // done in a transaction, so an insert failure leaves the list partly filled. The
                // items must already carry this listID, because it is not set here.
                if (!_iJob2DB.DeleteListItems(listID))
                {
                    // Failures are reported under the name UpdateListA1, so that is the name to
                    // search for in the error text.
                    return Failure("UpdateListA1", _iJob2DB.GetLastError());
                }


                // Items are inserted in list order and the loop stops at the first failure; items
                // already inserted stay.
                for (int i = 0; i < listItems.Count; i++)
                {
                    if (!InsertListItem(listItems[i]))
                    {
                        return Failure("UpdateListA1", String.Format("Failed to insert new list item (Code '{0}') with error: {1}", listItems[i].Code, GetLastError()));
                    }
                }


                return true;
            }

            catch (Exception ev)
            {
                return Failure("UpdateListA1", ev);
            }
        }


        /// <summary>
        /// Keyed on the group's ID property. Code, description, order, enabled flag and default
        /// value are all rewritten.
        /// </summary>
        public bool UpdateGroup(JobDetailGroup newGroup)
        {
            ContentValues cv = null;

            try
            {

                // Create ContentValues holder class...
                cv = ConvertGroupDOToDB(newGroup);


                if (!_iJob2DB.UpdateGroup(newGroup.ID, cv))
                {
                    DisposeContentValues(cv);
                    return Failure("UpdateGroup", _iJob2DB.GetLastError());
                }

                DisposeContentValues(cv);
                return true;
            }

            catch (Exception ev)
            {
                DisposeContentValues(cv);
                return Failure("UpdateGroup", ev);
            }

        }


        /// <summary>
        /// Uses the ConvertBasicListItemDOToDB overload without a type ID, so BasicListTypeID is
        /// left out of the update and the item keeps its list type.
        /// </summary>
        public bool UpdateBasicListItem(SimpleListItem newBasicListItem)
        {
            ContentValues cv = null;

            try
            {

                // Create ContentValues holder class...
                cv = ConvertBasicListItemDOToDB(newBasicListItem);


                if (!_iJob2DB.UpdateBasicListItem(newBasicListItem.ID, cv))
                {
                    DisposeContentValues(cv);
                    return Failure("UpdateBasicListItem", _iJob2DB.GetLastError());
                }


                DisposeContentValues(cv);
                return true;

            }

            catch (Exception ev)
            {
                DisposeContentValues(cv);
                return Failure("UpdateBasicListItem", ev);
            }

        }



        /// <summary>
        /// Rewrites every action column built by ConvertJobActionDOToDB on the row with the
        /// action's ID, including the photo and signature blobs; nulls clear those columns.
        /// </summary>
        public bool UpdateJobAction(JobAction newJobAction)
        {
            ContentValues cv = null;

            try
            {

                // Create ContentValues holder class...
                cv = ConvertJobActionDOToDB(newJobAction);


                if (!_iJob2DB.UpdateJobAction(newJobAction.GetID(), cv))
                {
                    DisposeContentValues(cv);
                    return Failure("UpdateJobAction", _iJob2DB.GetLastError());
                }


                DisposeContentValues(cv);
                return true;

            }

            catch (Exception ev)
            {
                DisposeContentValues(cv);
                return Failure("UpdateJobAction", ev);
            }

        }


        /// <summary>
        /// Changes only the Status column of one action, storing the enum's integer value.
        /// </summary>
        public bool UpdateRaisedStatusOfJobAction(int jobActionID, JobAction.RaisedStatus newRaisedStatus)
        {
            ContentValues cv = null;

            try
            {
                cv = new ContentValues();
                AddIntContentValue("Status", (int)newRaisedStatus, ref cv);

                if (!_iJob2DB.UpdateJobAction(jobActionID, cv))
                {
                    DisposeContentValues(cv);
                    return Failure("UpdateRaisedStatusOfJobAction", _iJob2DB.GetLastError());
                }

                DisposeContentValues(cv);
                return true;
            }
            catch (Exception ev)
            {
                DisposeContentValues(cv);
                return Failure("UpdateRaisedStatusOfJobAction", ev);
            }
        }


        /// <summary>
        /// Writes the same Status column as the single-action version, but DBAccess applies it to
        /// every action of the job in one call.
        /// </summary>
        public bool UpdateRaisedStatusOfJobActionsForJob(int jobID, JobAction.RaisedStatus newRaisedStatus)
        {
            ContentValues cv = null;

            try
            {
                cv = new ContentValues();
                AddIntContentValue("Status", (int)newRaisedStatus, ref cv);

                if (!_iJob2DB.UpdateJobActionsForJob(jobID, cv))           // Apply raised status change to all actions of the job
                {
                    DisposeContentValues(cv);
                    return Failure("UpdateRaisedStatusOfJobActionsForJob", _iJob2DB.GetLastError());
                }

                DisposeContentValues(cv);
                return true;
            }

            catch (Exception ev)
            {
                DisposeContentValues(cv);
                return Failure("UpdateRaisedStatusOfJobActionsForJob", ev);
            }
        }


        /// <summary>
        /// Applies one transmit status column to all actions of a job. Unlike
        /// UpdateActionTransmitStatus, an unknown type is not refused here.
        /// </summary>
        public bool UpdateTransmitStatusOfJobActionsForJob(int jobID, JobAction.TransmitStatusType transmitStatusType, TransmitStatus newTransmitStatus)
        {
            ContentValues cv = null;

            try
            {
                cv = new ContentValues();

                // Any type other than Raised writes the closed transmit status.
                if (transmitStatusType == JobAction.TransmitStatusType.Raised)
                {
                    AddIntContentValue("RaisedTransmitStatus", (int)newTransmitStatus, ref cv);
                }
                else
                {
                    AddIntContentValue("ClosedTransmitStatus", (int)newTransmitStatus, ref cv);
                }


                if (!_iJob2DB.UpdateJobActionsForJob(jobID, cv))           // Apply transmit status change to all actions of the job
                {
                    DisposeContentValues(cv);
                    return Failure("UpdateTransmitStatusOfJobActionsForJob", _iJob2DB.GetLastError());
                }

                DisposeContentValues(cv);
                return true;
            }

            catch (Exception ev)
            {
                DisposeContentValues(cv);
                return Failure("UpdateTransmitStatusOfJobActionsForJob", ev);
            }

        }
        /// <summary>
        /// The UpdateMainSetting overloads turn the value into text the same way
        /// ConvertMainSettingsDOToDB does, so LoadMainSettings can parse it back. For example, 30
        /// is written as "30". Both Name and Value go into the update, and the row is chosen by
        /// settingName.
        /// </summary>
        public bool UpdateMainSetting(string settingName, int intSettingValue)
        {
            ContentValues cv = null;

            try
            {
                cv = new ContentValues();

                AddMainSettingContentValue(settingName, intSettingValue, ref cv);

                if (!_iJob2DB.UpdateMainSetting(settingName, cv))
                {
                    DisposeContentValues(cv);
                    return Failure("UpdateMainSetting", _iJob2DB.GetLastError());
                }

                DisposeContentValues(cv);
                return true;
            }
            catch (Exception ev)
            {
                DisposeContentValues(cv);
                return Failure("UpdateMainSetting", ev);
            }

        }

        /// <summary>
        /// bool.ToString gives "True" or "False", so those are the texts stored.
        /// </summary>
        public bool UpdateMainSetting(string settingName, bool boolSettingValue)
        {
            ContentValues cv = null;

            try
            {
                cv = new ContentValues();

                AddMainSettingContentValue(settingName, boolSettingValue, ref cv);

                if (!_iJob2DB.UpdateMainSetting(settingName, cv))
                {
                    DisposeContentValues(cv);
                    return Failure("UpdateMainSetting", _iJob2DB.GetLastError());
                }

                DisposeContentValues(cv);
                return true;
            }
            catch (Exception ev)
            {
                DisposeContentValues(cv);
                return Failure("UpdateMainSetting", ev);
            }

        }

        /// <summary>
        /// The date is stored as en-GB text, day before month, and LoadMainSettings parses it with
        /// the same culture.
        /// </summary>
        public bool UpdateMainSetting(string settingName, DateTime dtSettingValue)
        {
            ContentValues cv = null;

            try
            {
                cv = new ContentValues();

                AddMainSettingContentValue(settingName, dtSettingValue, ref cv);


                if (!_iJob2DB.UpdateMainSetting(settingName, cv))
                {
                    DisposeContentValues(cv);
                    return Failure("UpdateMainSetting", _iJob2DB.GetLastError());
                }

                DisposeContentValues(cv);
                return true;
            }
            catch (Exception ev)
            {
                DisposeContentValues(cv);
                return Failure("UpdateMainSetting", ev);
            }

        }

        /// <summary>
        /// The text is stored as given; a null value becomes NULL.
        /// </summary>
        public bool UpdateMainSetting(string settingName, string strSettingValue)
        {
            ContentValues cv = null;

            try
            {
                cv = new ContentValues();

                AddMainSettingContentValue(settingName, strSettingValue, ref cv);


                if (!_iJob2DB.UpdateMainSetting(settingName, cv))
                {
                    DisposeContentValues(cv);
                    return Failure("UpdateMainSetting", _iJob2DB.GetLastError());
                }

                DisposeContentValues(cv);
                return true;
            }
            catch (Exception ev)
            {
                DisposeContentValues(cv);
                return Failure("UpdateMainSetting", ev);
            }

        }


        /// <summary>
        /// All four portal columns are rewritten; a null field in the object stores NULL.
        /// </summary>
        public bool UpdatePortalSettings(PortalSettings portalSettings)
        {
            ContentValues cv = null;

            try
            {
                cv = ConvertPortalSettingsDOToDB(portalSettings);

                if (!_iJob2DB.UpdatePortalSettings(cv))
                {
                    DisposeContentValues(cv);
                    return Failure("UpdatePortalSettings", _iJob2DB.GetLastError());
                }

                DisposeContentValues(cv);
                return true;
            }
            catch (Exception ev)
            {
                DisposeContentValues(cv);
                return Failure("UpdatePortalSettings", ev);
            }

        }


        /// <summary>
        /// Adds a new job in one transaction. The header is inserted first and yields the new job
        /// ID, then details stamped with that ID, then documents and links. Any failed step rolls
        /// back, and a rollback failure is appended to the original error from
        /// GetLastRollbackError, so the first cause is kept.
        /// </summary>
        public bool InsertJob(
                            Job job,
                            List<JobDocument> documents,
                            List<DocumentLinkInfo> documentLinkArray
                        )
        {
            string err;

            try
            {

                // Filled by InsertJobHeader with the row ID DBAccess assigns; every later step
                // uses it.
                int jobID = 0;


                // Perform db ops under a transaction, so that we can rollback on failure..
                if (!TransactionBegin("InsertJob"))
                {
                    return Failure("InsertJob", GetLastError());
                }


                // The header object's own ID is ignored; the database assigns the new one.
                if (!InsertJobHeader(job.GetJobHeader(), ref jobID))
                {
                    err = GetLastError();

                    if (!TransactionRollback("InsertJob"))
                    {
                        err = err + ", then failed to rollback transaction with error: " + GetLastRollbackError();
                    }

                    return Failure("InsertJob", err);
                }

                // InsertJobDetails changes each detail object in the Job in place by setting its
                // job ID, and this happens even if the transaction is later rolled back.
                if (!InsertJobDetails(jobID, job))
                {
                    err = GetLastError();

                    if (!TransactionRollback("InsertJob"))
                    {
                        err = err + ", then failed to rollback transaction with error: " + GetLastRollbackError();
                    }

                    return Failure("InsertJob", err);
                }

                // N.B. Iris wont send us documents that dont have a local filepath (i.e. ptgme documents are never sent to us)
                if (!InsertJobDocumentsAndLinks(jobID, documents, documentLinkArray))
                {
                    err = GetLastError();

                    if (!TransactionRollback("InsertJob"))
                    {
                        err = err + ", then failed to rollback transaction with error: " + GetLastRollbackError();
                    }

                    return Failure("InsertJob", err);
                }



                // Commit transaction..
                if (!TransactionCommit("InsertJob"))
                {
                    // A commit failure is reported without a rollback attempt here.
                    return Failure("InsertJob", GetLastError());
                }



                return true;

            }

            catch (Exception ev)
            {
                // The full exception text, stack included, is kept because it becomes the reported
                // error.
                err = "Exception: " + ev.ToString();

                // Only roll back if the exception happened after the transaction began. Otherwise
                // a begin failure would be followed by a rollback call with nothing open.
                if (InTransaction())
                {
                    if (!TransactionRollback("InsertJob"))
                    {
                        err = err + ", then failed to rollback transaction with error: " + GetLastRollbackError();
                    }
                }

                return Failure("InsertJob", err);
            }
        }


        /// <summary>
        /// ConvertJobHeaderDOToDB writes no ID column, so the database assigns one and returns it
        /// in newjobID.
        /// </summary>
        private bool InsertJobHeader(JobHeader newJobHeader, ref int newjobID)
        {
            ContentValues cv = null;

            try
            {

                //  Create ContentValues holder class...
                cv = ConvertJobHeaderDOToDB(newJobHeader);


                // newjobID is filled by DBAccess through the ref argument; on failure its value is
                // not used by InsertJob.
                if (!_iJob2DB.InsertJobHeader(cv, ref newjobID))
                {
                    DisposeContentValues(cv);
                    return Failure("InsertJobHeader", _iJob2DB.GetLastError());
                }

                DisposeContentValues(cv);
                return true;

            }

            catch (Exception ev)
            {
                DisposeContentValues(cv);
                return Failure("InsertJobHeader", ev);
            }

        }


        /// <summary>
        /// Details are inserted in the Job's own order, 0 to count minus 1, and the message numbers
        /// them from 1, so the detail at index 2 fails as "#3". The first failure stops the loop.
        /// </summary>
        private bool InsertJobDetails(int jobID, Job newJob)
        {
            try
            {
                // Create new job detail records...
                int jobDetailsCount = newJob.GetJobDetailsCount();
                // The count is read once before the loop.
                for (int jobDetailNo = 0; jobDetailNo < jobDetailsCount; jobDetailNo++)
                {
                    JobDetail newJobDetail = newJob.GetJobDetail(jobDetailNo);

                    // The new header ID is stamped on each detail before it is inserted, so the
                    // detail objects are changed in place.
                    newJobDetail.SetJobID(jobID);

                    if (!InsertJobDetail(newJobDetail))
                    {
                        // GetLastError here holds InsertJobDetail's message, which already carries
                        // DBAccess's error.
                        return Failure("InsertJobDetails", "Failed to insert job detail #" + (jobDetailNo + 1).ToString() + " with error: " + GetLastError());
                    }

                }


                return true;
            }

            catch (Exception ev)
            {
                return Failure("InsertJobDetails", ev);

            }
        }


        /// <summary>
        /// The detail's own ID is not among the columns written, so each insert gets a fresh row
        /// ID.
        /// </summary>
        private bool InsertJobDetail(JobDetail newJobDetail)
        {
            ContentValues cv = null;

            try
            {

                // Create ContentValues holder class...
                cv = ConvertJobDetailDOToDB(newJobDetail);


                if (!_iJob2DB.InsertJobDetail(cv))
                {
                    DisposeContentValues(cv);
                    return Failure("InsertJobDetail", _iJob2DB.GetLastError());
                }

                DisposeContentValues(cv);
                return true;

            }

            catch (Exception ev)
            {
                DisposeContentValues(cv);
                return Failure("InsertJobDetail", ev);
            }

        }


        /// <summary>
        /// Same three steps as InsertJob, but without a transaction, so a failed detail or link
        /// insert leaves the template header and any earlier rows in place.
        /// </summary>
        public bool InsertJobTemplate(JobTemplateHeader jobTemplateHeader, List<JobDetail> jobTemplateDetails,
                                       List<JobDocument> documents, List<DocumentLinkInfo> documentLinkArray)
        {
            try
            {

                int jobTemplateID = 0;


                // Do individual insertion operations...

                if (!InsertJobTemplateHeader(jobTemplateHeader, ref jobTemplateID))
                {
                    return Failure("InsertJobTemplate", GetLastError());
                }

                if (!InsertJobTemplateDetails(jobTemplateID, jobTemplateDetails))
                {
                    return Failure("InsertJobTemplate", GetLastError());
                }

                if (!InsertJobTemplateDocumentsAndLinks(jobTemplateID, documents, documentLinkArray))
                {
                    return Failure("InsertJobTemplate", GetLastError());
                }

                return true;

            }

            catch (Exception ev)
            {
                return Failure("InsertJobTemplate", ev);
            }

        }


        private bool InsertJobTemplateHeader(JobTemplateHeader newJobTemplateHeader, ref int newjobTemplateID)
        {
            ContentValues cv = null;

            try
            {

                //  Create ContentValues holder class...
                cv = ConvertJobTemplateHeaderDOToDB(newJobTemplateHeader);


                if (!_iJob2DB.InsertJobTemplateHeader(cv, ref newjobTemplateID))
                {
                    DisposeContentValues(cv);
                    return Failure("InsertJobTemplateHeader", _iJob2DB.GetLastError());
                }

                DisposeContentValues(cv);
                return true;

            }

            catch (Exception ev)
            {
                DisposeContentValues(cv);
                return Failure("InsertJobTemplateHeader", ev);
            }
        }


        /// <summary>
        /// Template details are inserted in list order, and the first failure stops the loop; a
        /// null list throws on Count and is reported by the catch.
        /// </summary>
        private bool InsertJobTemplateDetails(int jobTemplateHeaderID, List<JobDetail> jobTemplateDetails)
        {
            try
            {
                // Create new template detail records...
                for (int templateDetailNo = 0; templateDetailNo < jobTemplateDetails.Count; templateDetailNo++)
                {
                    // The template ID travels in the detail's JobID field.
                    // ConvertJobTemplateDetailDOToDB writes it as JobTemplateID.
                    jobTemplateDetails[templateDetailNo].SetJobID(jobTemplateHeaderID);
                    if (!InsertJobTemplateDetail(jobTemplateDetails[templateDetailNo]))
                    {
                        return Failure("InsertJobTemplateDetails", "Failed to insert job template detail #" + (templateDetailNo + 1).ToString() + " with error: " + GetLastError());
                    }
                }

                return true;
            }

            catch (Exception ev)
            {
                return Failure("InsertJobTemplateDetails", ev);
            }
        }


        /// <summary>
        /// Writes DefaultValue rather than ItemValue, using the same field bytes a job detail would
        /// store.
        /// </summary>
        private bool InsertJobTemplateDetail(JobDetail jobTemplateDetail)
        {
            ContentValues cv = null;

            try
            {

                // Create ContentValues holder class...
                cv = ConvertJobTemplateDetailDOToDB(jobTemplateDetail);


                if (!_iJob2DB.InsertJobTemplateDetail(cv))
                {
                    DisposeContentValues(cv);
                    return Failure("InsertJobTemplateDetail", _iJob2DB.GetLastError());
                }

                DisposeContentValues(cv);
                return true;

            }

            catch (Exception ev)
            {
                DisposeContentValues(cv);
                return Failure("InsertJobTemplateDetail", ev);
            }

        }


        /// <summary>
        /// Passes addName true so the filename goes into Name, the column later lookups by filename
        /// match against.
        /// </summary>
        private bool InsertDocument(JobDocument document, ref int newDocumentID)
        {
            ContentValues cv = null;

            try
            {

                // Create ContentValues holder class...
                cv = ConvertDocumentDOToDB(document, true);  // true: include 'Name' in generated cv



                if (!_iJob2DB.InsertDocument(cv, ref newDocumentID))
                {
                    DisposeContentValues(cv);
                    return Failure("InsertDocument", _iJob2DB.GetLastError());
                }

                DisposeContentValues(cv);

                return true;
            }

            catch (Exception ev)
            {
                DisposeContentValues(cv);
                return Failure("InsertDocument", ev);
            }

        }


        /// <summary>
        /// Runs in two passes. First each document is inserted if its filename is unknown, or
        /// updated in place if it already exists. Then each link is resolved to a document ID by
        /// filename, stamped with the job ID and inserted. Links are matched by filename, not by
        /// position, so a link can point at a document that was not in this call's list.
        /// </summary>
        private bool InsertJobDocumentsAndLinks(int jobID, List<JobDocument> documents, List<DocumentLinkInfo> documentLinkArray)
        {
            try
            {
                int newDocumentID = 0;


                // Reset by DoesDocumentExist for each document in turn.
                bool documentExists = false;

                // Create new job/template documents...
                // Deduce whether we should just add this new document, or have supplied
                // some details of a document already in the database
                // i.e. document is NOT NULL, but has blank details (i.e. no note, or filename)
                // in which case we suppose the caller wants us to update the document with new info (e.g. note), and wants us to link the job with this document
                if (documents != null)
                {
                    for (int i = 0; i < documents.Count; i++)
                    {
                        // A failed existence check stops the whole method; documents handled
                        // before it stay inserted or updated.
                        if (!DoesDocumentExist(documents[i].Filename, ref documentExists))
                        {
                            return Failure("InsertJobDocumentsAndLinks", GetLastError());
                        }

                        // A filename not yet stored becomes a new document row with all its
                        // fields.
                        if (!documentExists)  // New document
                        {
                            if (!InsertDocument(documents[i], ref newDocumentID))
                            {
                                return Failure("InsertJobDocumentsAndLinks", "Failed to insert document #" + (i + 1).ToString() + " (" + documents[i].Filename + ") with error: " + GetLastError());
                            }
                        }
                        else   // We were passed document details for a new document, but they're information, except for the actual filename, are blank.
                               // In this case we will presume that the caller just wishes to add this document to the job
                               // (e.g. if a local filepath stubnail is specified, we will link this job with the device hmtl doc
                               //       if a note is supplied then we assume the user has just added a note to the existing document, and we simply create the link to the given olderified document)
                               //       (descriptions will be edited at runtime by the user if wanted)
                        {
                            // An existing filename keeps its row and its ID, and only the non-name
                            // columns are overwritten.
                            if (!UpdateDocument(documents[i]))
                            {
                                return Failure("InsertJobDocumentsAndLinks", "Failed to update document #" + (i + 1).ToString() + " (" + documents[i].Filename + ") with error: " + GetLastError());
                            }

                            // obtain document id of the document we want to link to with our new job/template
                            if (!GetDocumentIDFromFilename(documents[i].Filename, ref newDocumentID))
                            {
                                return Failure("InsertJobDocumentsAndLinks", "Failed to get ID of existing document #" + (i + 1).ToString() + " (" + documents[i].Filename + ") with error: " + GetLastError());
                            }

                        }

                    }
                }


                // Create new job document links details...
                if (documentLinkArray != null)
                {
                    // A null link list is skipped, so documents can be stored without being
                    // linked.
                    for (int i = 0; i < documentLinkArray.Count; i++)
                    {
                        // Obtain the document ID...
                        if (!GetDocumentIDFromFilename(documentLinkArray[i].Filename, ref newDocumentID))
                        {
                            return Failure("InsertJobDocumentsAndLinks", "Failed to get ID of existing document (filename '" + documentLinkArray[i].Filename + "') from link #" + (i + 1).ToString() + ") with error: " + GetLastError());
                        }


                        // Contruct and populate the link...
                        // (N.B. 'Name' was passed down to the link from the doc via Iris logic - app code should ensure this
                        documentLinkArray[i].JobOrTemplateID = jobID;
                        // The link objects in the caller's list are changed in place with the job
                        // and document IDs.
                        documentLinkArray[i].DocumentID = newDocumentID;


                        if (!InsertJobDocumentLink(documentLinkArray[i]))
                        {
                            return Failure("InsertJobDocumentsAndLinks", "Failed to insert job document link #" + (i + 1).ToString() + " with error: " + GetLastError());
                        }

                    }
                }


                return true;

            }

            catch (Exception ev)
            {
                return Failure("InsertJobDocumentsAndLinks", ev);
            }

        }


        /// <summary>
        /// Link rows carry the job ID, document ID, detail index and the must-view flag as its
        /// integer value.
        /// </summary>
        private bool InsertJobDocumentLink(DocumentLinkInfo documentLinkInfo)
        {
            ContentValues cv = null;

            try
            {

                // Create ContentValues holder class...
                cv = ConvertJobDocumentLinkDOToDB(documentLinkInfo);


                if (!_iJob2DB.InsertJobDocumentLink(cv))
                {
                    DisposeContentValues(cv);
                    return Failure("InsertJobDocumentLink", _iJob2DB.GetLastError());
                }

                DisposeContentValues(cv);

                return true;

            }

            catch (Exception ev)
            {
                DisposeContentValues(cv);
                return Failure("InsertJobDocumentLink", ev);
            }

        }


        /// <summary>
        /// Template version of InsertJobDocumentsAndLinks, with the same two passes; only the link
        /// table and its owner column differ.
        /// </summary>
        private bool InsertJobTemplateDocumentsAndLinks(int jobTemplateHeaderID, List<JobDocument> documents, List<DocumentLinkInfo> documentLinkArray)
        {
            try
            {
                int newDocumentID = 0;


                bool documentExists = false;

                // Create new job/template documents...
                // Deduce whether we should just add this new document, or have supplied
                // some details of a document already in the database
                // i.e. document is NOT NULL, but has blank details (i.e. no note, or filename)
                // in which case we suppose the caller wants us to update the document with new info (e.g. note), and wants us to link the job with this document
                if (documents != null)
                {
                    for (int i = 0; i < documents.Count; i++)
                    {
                        if (!DoesDocumentExist(documents[i].Filename, ref documentExists))
                        {
                            return Failure("InsertJobTemplateDocumentsAndLinks", GetLastError());
                        }

                        if (!documentExists)  // New document
                        {
                            if (!InsertDocument(documents[i], ref newDocumentID))
                            {
                                return Failure("InsertJobTemplateDocumentsAndLinks", "Failed to insert document #" + (i + 1).ToString() + " (" + documents[i].Filename + ") with error: " + GetLastError());
                            }
                        }
                        else   // We were passed document details for a new document, but they're information, except for the actual filename, are blank.
                               // In this case we will presume that the caller just wishes to add this document to the job
                               // (e.g. if a local filepath stubnail is specified, we will link this job with the device hmtl doc
                               //       if a note is supplied then we assume the user has just added a note to the existing document, and we simply create the link to the given olderified document)
                               //       (descriptions will be edited at runtime by the user if wanted)
                        {
                            if (!UpdateDocument(documents[i]))
                            {
                                return Failure("InsertJobTemplateDocumentsAndLinks", "Failed to update document #" + (i + 1).ToString() + " (" + documents[i].Filename + ") with error: " + GetLastError());
                            }

                            // obtain document id of the document we want to link to with our new job/template
                            if (!GetDocumentIDFromFilename(documents[i].Filename, ref newDocumentID))
                            {
                                return Failure("InsertJobTemplateDocumentsAndLinks", "Failed to get ID of existing document #" + (i + 1).ToString() + " (" + documents[i].Filename + ") with error: " + GetLastError());
                            }
                        }

                    }
                }


                // Create new job document links details...
                if (documentLinkArray != null)
                {
                    for (int i = 0; i < documentLinkArray.Count; i++)
                    {
                        // Obtain the document ID...
                        if (!GetDocumentIDFromFilename(documentLinkArray[i].Filename, ref newDocumentID))
                        {
                            return Failure("InsertJobTemplateDocumentsAndLinks", "Failed to get ID of existing document (filename '" + documentLinkArray[i].Filename + "') from link #" + (i + 1).ToString() + ") with error: " + GetLastError());
                        }


                        // Contruct and populate the link...
                        // (N.B. 'Name' was passed down to the link from the doc via Iris logic - app code should ensure this
                        documentLinkArray[i].JobOrTemplateID = jobTemplateHeaderID;
                        documentLinkArray[i].DocumentID = newDocumentID;


                        if (!InsertJobTemplateDocumentLink(documentLinkArray[i]))
                        {
                            return Failure("InsertJobTemplateDocumentsAndLinks", "Failed to insert job template document link #" + (i + 1).ToString() + " with error: " + GetLastError());
                        }

                    }
                }


                return true;

            }

            catch (Exception ev)
            {
                return Failure("InsertJobTemplateDocumentsAndLinks", ev);
            }

        }


        /// <summary>
        /// Writes to the template link table, keyed by JobTemplateID instead of JobID; failures are
        /// reported under InsertDocument.
        /// </summary>
        private bool InsertJobTemplateDocumentLink(DocumentLinkInfo documentLinkInfo)
        {
            ContentValues cv = null;

            try
            {

                // Create ContentValues holder class...
                cv = ConvertJobTemplateDocumentLinkDOToDB(documentLinkInfo);


                if (!_iJob2DB.InsertJobTemplateDocumentLink(cv))
                {
                    DisposeContentValues(cv);
                    return Failure("InsertDocument", _iJob2DB.GetLastError());
                }

                DisposeContentValues(cv);
                return true;

            }

            catch (Exception ev)
            {
                DisposeContentValues(cv);
                return Failure("InsertDocument", ev);
            }

        }


        /// <summary>
        /// Inserts the item, then its preset links keyed on the new item ID. With a null link list
        /// the item is inserted with no links, because InsertPresetLinks treats null as nothing to
        /// do.
        /// </summary>
        public bool InsertJobItem(JobItem newJobItem, List<PresetLinkInfo> presetLinkArray)
        {
            try
            {
                int newJobItemID = 0;


                if (!InsertJobItem(newJobItem, ref newJobItemID))
                {
                    return Failure("InsertJobItem", GetLastError());
                }


                // The new ID from the row insert is what ties the links to this item.
                if (!InsertPresetLinks(newJobItemID, presetLinkArray))
                {
                    return Failure("InsertJobItem", GetLastError());
                }


                return true;

            }

            catch (Exception ev)
            {
                return Failure("InsertJobItem", ev);
            }

        }


        /// <summary>
        /// Public overload that inserts only the item row and returns its new ID. ListID is written
        /// only when it is 1 or more.
        /// </summary>
        public bool InsertJobItem(JobItem newJobItem, ref int newJobItemID)
        {
            ContentValues cv = null;

            try
            {

                // Create ContentValues holder class...
                cv = ConvertJobItemDOToDB(newJobItem);


                if (!_iJob2DB.InsertJobItem(cv, ref newJobItemID))
                {
                    DisposeContentValues(cv);
                    return Failure("InsertJobItem", _iJob2DB.GetLastError());
                }


                DisposeContentValues(cv);

                return true;

            }

            catch (Exception ev)
            {
                DisposeContentValues(cv);
                return Failure("InsertJobItem", ev);
            }

        }


        /// <summary>
        /// Inserts the header to get a new list ID, then the items with that ID. There is no
        /// transaction, so a failed item leaves the header and the earlier items stored.
        /// </summary>
        public bool InsertList(JobDetailList newListHeader, List<JobDetailListItem> listItems)
        {
            try
            {
                int newListID = 0;


                // Do individual insertion operations...

                if (!InsertListHeader(newListHeader, ref newListID))
                {
                    return Failure("InsertList", GetLastError());
                }


                if (!InsertListItems(newListID, listItems))
                {
                    return Failure("InsertList", GetLastError());
                }

                return true;

            }

            catch (Exception ev)
            {
                return Failure("InsertList", ev);
            }
        }


        /// <summary>
        /// Only the list code is written; the ID comes back from DBAccess through newListID.
        /// </summary>
        private bool InsertListHeader(JobDetailList newListHeader, ref int newListID)
        {
            ContentValues cv = null;

            try
            {

                // Create ContentValues holder class...
                cv = ConvertListHeaderDOToDB(newListHeader);


                if (!_iJob2DB.InsertListHeader(cv, ref newListID))
                {

                    DisposeContentValues(cv);
                    return Failure("InsertListHeader", _iJob2DB.GetLastError());
                }

                DisposeContentValues(cv);

                return true;

            }

            catch (Exception ev)
            {
                DisposeContentValues(cv);
                return Failure("InsertListHeader", ev);
            }

        }


        /// <summary>
        /// A null listItems throws on Count and is reported through the catch.
        /// </summary>
        private bool InsertListItems(int listID, List<JobDetailListItem> listItems)
        {
            try
            {

                for (int i = 0; i < listItems.Count; i++)
                {
                    // The list ID is stamped on each item, so the caller's items are changed in
                    // place.
                    listItems[i].SetListID(listID);

                    if (!InsertListItem(listItems[i]))
                    {
                        return Failure("InsertListItems", "Failed to insert list item #" + (i + 1).ToString() + " with error: " + GetLastError());
                    }
                }

                return true;
            }

            catch (Exception ev)
            {
                return Failure("InsertListItems", ev);
            }

        }


        /// <summary>
        /// The item must already carry its list ID; InsertListItems sets it, and UpdateList expects
        /// callers to have done so.
        /// </summary>
        private bool InsertListItem(JobDetailListItem newListItem)
        {

            ContentValues cv = null;

            try
            {

                // Create ContentValues holder class...
                cv = ConvertListItemDOToDB(newListItem);


                if (!_iJob2DB.InsertListItem(cv))
                {
                    DisposeContentValues(cv);
                    return Failure("InsertListItem", _iJob2DB.GetLastError());
                }

                DisposeContentValues(cv);

                return true;

            }

            catch (Exception ev)
            {
                DisposeContentValues(cv);
                return Failure("InsertListItem", ev);
            }

        }


        /// <summary>
        /// Unlike the other inserts, no new ID is returned to the caller.
        /// </summary>
        public bool InsertGroup(JobDetailGroup newGroup)
        {
            ContentValues cv = null;

            try
            {

                // Create ContentValues holder class...
                cv = ConvertGroupDOToDB(newGroup);


                if (!_iJob2DB.InsertGroup(cv))
                {
                    DisposeContentValues(cv);
                    return Failure("InsertGroup", _iJob2DB.GetLastError());
                }


                DisposeContentValues(cv);
                return true;

            }

            catch (Exception ev)
            {
                DisposeContentValues(cv);
                return Failure("InsertGroup", ev);
            }

        }


        /// <summary>
        /// Looks up the type's row ID from its code first, then writes it as BasicListTypeID along
        /// with the item fields.
        /// </summary>
        public bool InsertBasicListItem(BasicList.BasicListType basicListType, SimpleListItem newBasicListItem)
        {
            ContentValues cv = null;

            try
            {
                // Obtain ID of Basic List Type using supplied type...
                int basicListTypeID = 0;
                string basicListTypeCode;
                // The enum value indexes Strings.StrBasicListTypes, as in the other basic list
                // methods.
                basicListTypeCode = Strings.StrBasicListTypes[(int)basicListType];


                if (!GetBasicListTypeIDFromCode(basicListTypeCode, ref basicListTypeID))
                {
                    return Failure("InsertBasicListItem", GetLastError());
                }


                // Create ContentValues holder class...
                cv = ConvertBasicListItemDOToDB(basicListTypeID, newBasicListItem);


                if (!_iJob2DB.InsertBasicListItem(cv))
                {
                    DisposeContentValues(cv);
                    return Failure("InsertBasicListItem", _iJob2DB.GetLastError());
                }

                DisposeContentValues(cv);
                return true;
            }

            catch (Exception ev)
            {
                return Failure("InsertBasicListItem", ev);
            }

        }


        /// <summary>
        /// After the insert, the new row ID is written back into the caller's action through SetID,
        /// so the same object can be used in later updates by ID.
        /// </summary>
        public bool InsertJobAction(ref JobAction jobAction)
        {
            ContentValues cv = null;

            try
            {
                // Create ContentValues holder class...
                cv = ConvertJobActionDOToDB(jobAction);
                int newJobActionID = 0;

                if (!_iJob2DB.InsertJobAction(cv, ref newJobActionID))
                {
                    DisposeContentValues(cv);
                    return Failure("InsertJobAction", _iJob2DB.GetLastError());
                }

                // Set only after DBAccess succeeds, so a failed insert leaves the action's ID
                // unchanged.
                jobAction.SetID(newJobActionID);

                DisposeContentValues(cv);
                return true;

            }

            catch (Exception ev)
            {
                DisposeContentValues(cv);
                return Failure("InsertJobAction", ev);
            }

        }


        /// <summary>
        /// Walks every entry of the cache by index and stores each one as its own SublistDBLookup
        /// cache row with its lookup time. A failure stops the loop, and rows stored earlier stay.
        /// </summary>
        public bool InsertSublistCacheData(SublistCache newSublistCacheData)
        {
            try
            {
                SLLookupResult sublistCacheEntry = new SLLookupResult();

                // Insert new cache data...
                for (int i = 0; i < newSublistCacheData.Count; i++)
                {
                    // GetCacheEntry fills the same SLLookupResult on each pass, so its fields are
                    // read before the next entry overwrites them.
                    if (!newSublistCacheData.GetCacheEntry(i, ref sublistCacheEntry))
                    {
                        return Failure("InsertSublistCacheData", "Failed to get sublist lookup result for cache entry #" + i.ToString() + " with error: " + newSublistCacheData.GetLastError());
                    }


                    // The entry is stored as "SearchCriteria,SublistID". A comma inside the search
                    // criteria would be ambiguous when this is parsed back.
                    string cacheEntryData = sublistCacheEntry.SearchCriteria + "," + sublistCacheEntry.SublistID.ToString();

                    // Persist the sublist mapping cache entry as a comma-separated string
                    if (!InsertCacheEntry(CacheType.SublistDBLookup, cacheEntryData, sublistCacheEntry.TimeOfLookup))
                    {
                        return Failure("InsertSublistCacheData", "Failed to insert cache entry #" + (i + 1).ToString() + " ('" + cacheEntryData + "') with error: " + GetLastError());
                    }


                }

                return true;

            }

            catch (Exception ev)
            {
                return Failure("InsertSublistCacheData", ev);
            }

        }

        /// <summary>
        /// The cache type code is looked up in the table to find CacheTypeID, unlike
        /// DeleteCacheData, which works the ID out from the enum value. Data is stored as text and
        /// the time through the usual date conversion, where the null-date sentinel becomes NULL.
        /// </summary>
        public bool InsertCacheEntry(CacheType cacheType, string cacheEntryData, DateTime cacheTime)
        {
            int cacheTypeID;
            string cacheTypeCode;
            ContentValues cv = null;

            try
            {
                // Obtain type...
                cacheTypeCode = Strings.StrCacheTypes[(int)cacheType];

                cacheTypeID = 0;
                if (!GetCacheTypeIDFromCode(cacheTypeCode, ref cacheTypeID))
                {
                    return Failure("InsertCacheEntry", GetLastError());
                }


                // Create ContentValues holder class...
                cv = new ContentValues();

                // The ID found by code lookup goes into the row, so the enum order does not matter
                // on this path.
                AddIntContentValue("CacheTypeID", cacheTypeID, ref cv);
                AddStringContentValue("CacheData", cacheEntryData, ref cv);
                AddDateTimeContentValue("CacheTime", cacheTime, ref cv);


                // One call inserts one cache row; no duplicate check is made here.
                if (!_iJob2DB.InsertCacheData(cv))
                {
                    DisposeContentValues(cv);
                    return Failure("InsertCacheEntry", _iJob2DB.GetLastError());
                }

                DisposeContentValues(cv);
                return true;

            }

            catch (Exception ev)
            {
                DisposeContentValues(cv);
                return Failure("InsertCacheEntry", ev);
            }

        }


        /// <summary>
        /// One DBAccess insert for each setting row built by ConvertMainSettingsDOToDB, in the
        /// order that list is built.
        /// </summary>
        public bool InsertMainSettings(iJob2Settings newMainSettings)
        {
            try
            {
                // Each setting becomes its own row. A failed insert stops the loop, so earlier
                // rows stay inserted.
                foreach (ContentValues cv in ConvertMainSettingsDOToDB(newMainSettings))
                {
                    if (!_iJob2DB.InsertMainSetting(cv))
                    {
                        return Failure("InsertMainSettings", _iJob2DB.GetLastError());
                    }

                    DisposeContentValues(cv);
                }

                return true;

            }

            catch (Exception ev)
            {
                return Failure("InsertMainSettings", ev);
            }

        }



        /// <summary>
        /// Writes prefix, padding and next number as one new row of the job reference auto number
        /// table.
        /// </summary>
        public bool InsertAutoNumberSettings(AutoNumber newAutoNumber)
        {
            ContentValues cv = null;

            try
            {

                // Create ContentValues holder class...
                cv = ConvertAutoNumberSettingsDOToDB(newAutoNumber);


                if (!_iJob2DB.InsertAutoNumberSettings(cv))
                {
                    DisposeContentValues(cv);
                    return Failure("InsertAutoNumberSettings", _iJob2DB.GetLastError());
                }

                DisposeContentValues(cv);
                return true;

            }

            catch (Exception ev)
            {
                DisposeContentValues(cv);
                return Failure("InsertAutoNumberSettings", ev);
            }

        }


        /// <summary>
        /// Same columns as InsertAutoNumberSettings, sent to the action reference auto number
        /// table.
        /// </summary>
        public bool InsertActionAutoNumberSettings(AutoNumber newAutoNumber)
        {
            ContentValues cv = null;

            try
            {

                // Create ContentValues holder class...
                cv = ConvertActionAutoNumberSettingsDOToDB(newAutoNumber);


                if (!_iJob2DB.InsertActionAutoNumberSettings(cv))
                {
                    DisposeContentValues(cv);
                    return Failure("InsertActionAutoNumberSettings", _iJob2DB.GetLastError());
                }

                DisposeContentValues(cv);
                return true;

            }

            catch (Exception ev)
            {
                DisposeContentValues(cv);
                return Failure("InsertActionAutoNumberSettings", ev);
            }

        }



        /// <summary>
        /// Stamps the item ID on each link in the caller's list and inserts the links in order; the
        /// first failure stops the loop.
        /// </summary>
        private bool InsertPresetLinks(int jobItemID, List<PresetLinkInfo> presetLinkArray)
        {
            try
            {
                // N.B. this only applies to local Presets (i.e. we dont support Standing Data Presets any more)
                if (presetLinkArray == null)
                    return true;

                for (int i = 0; i < presetLinkArray.Count; i++)
                {
                    // The caller's link objects are changed in place.
                    presetLinkArray[i].JobItemID = jobItemID;

                    if (!InsertPresetLink(presetLinkArray[i]))
                    {
                        return Failure("InsertPresetLinks", "Failed to insert preset link #" + (i + 1).ToString() + " with error: " + GetLastError());

                    }

                }

                return true;
            }

            catch (Exception ev)
            {
                return Failure("InsertPresetLinks", ev);
            }

        }


        /// <summary>
        /// Writes the link's ListID into the PresetListID column, together with the item ID and
        /// category ID.
        /// </summary>
        public bool InsertPresetLink(PresetLinkInfo presetLink)
        {
            ContentValues cv = null;

            try
            {

                // Create ContentValues holder class...
                cv = ConvertPresetLinkDOToDB(presetLink);


                if (!_iJob2DB.InsertPresetLink(cv))
                {
                    DisposeContentValues(cv);
                    return Failure("InsertPresetLink", _iJob2DB.GetLastError());
                }

                DisposeContentValues(cv);
                return true;

            }

            catch (Exception ev)
            {
                DisposeContentValues(cv);
                return Failure("InsertPresetLink", ev);
            }

        }


        /// <summary>
        /// Writes the job ID, reason code and notes. A null code or notes are stored as NULL and
        /// come back as null through ConvertJobAbortInfoDBToDO.
        /// </summary>
        public bool InsertAbortInfo(JobAbortInfo jobAbortInfo)
        {
            ContentValues cv = null;

            try
            {

                // Create ContentValues holder class...
                cv = ConvertJobAbortInfoDOToDB(jobAbortInfo);


                if (!_iJob2DB.InsertAbortInfo(cv))
                {
                    DisposeContentValues(cv);
                    return Failure("InsertAbortInfo", _iJob2DB.GetLastError());
                }

                DisposeContentValues(cv);
                return true;

            }

            catch (Exception ev)
            {
                return Failure("InsertAbortInfo", ev);
            }

        }



        // Note:  references is a list of reference strings, and associated item types that are to be linked to the Portal Message persisted here to the portal outbox
        public bool SetPortalProcessingInput(List<PPIItem> references)
        {
            try
            {
                // Starts a new batch. Each later InsertOutgoingPortalData call uses the next
                // reference, in list order. Passing null switches the tagging and status updates
                // off.
                _ppiReferences = references;
                _ppiReferenceIndex = 0;

                return true;
            }
            catch (Exception ev)
            {
                return Failure("SetPortalProcessingInput", ev);
            }
        }


        /// <summary>
        /// The Portal gets this class's open helper, so it works on the same SQLite database as the
        /// job tables.
        /// </summary>
        public bool CreatePortalInstance(ref Portal portal)
        {
            try
            {
                PortalArgs pa = new PortalArgs();
                // Set on a fresh PortalArgs before the Portal is built.
                pa.SQLiteOpenHelper = _iJob2DB.DBHelper;

                portal = new Portal(pa);

                return true;
            }

            catch (Exception ev)
            {
                return Failure("CreatePortalInstance", ev);
            }

        }

        /// <summary>
        /// Queues one message in the portal outbox and, while a reference batch is set, marks the
        /// referenced job or action as Sending. JobComplete marks the header and raises every
        /// action of the job that is below Sending. JobAbort marks only the header. JobActionRaised
        /// and JobActionClosed mark the raised or closed status of the action found by reference.
        /// The row is written before the status updates and without a transaction, so a failed
        /// update leaves the row queued.
        /// </summary>
        public bool InsertOutgoingPortalData(string destination, byte[] messageData)
        {
            ContentValues cv = null;

            try
            {
                // While a reference list is set, each outbox row consumes one entry. The index has
                // to be in range before it is used below.
                if (_ppiReferences != null)
                {
                    // For example, with two references and the index at 2, the call fails before
                    // any row is written.
                    if (_ppiReferenceIndex < 0 || _ppiReferenceIndex >= _ppiReferences.Count)
                    {
                        return Failure("InsertOutgoingPortalData", String.Format("Internal Error: _ppiReferenceIndex member (value {0}) outside the bounds of the _ppiReferences array (count {1})", _ppiReferenceIndex.ToString(), _ppiReferences.Count.ToString()));
                    }
                }



                // Built only after the bounds check passes.
                cv = new ContentValues();

                AddStringContentValue("Destination", destination, ref cv);
                AddBlobContentValue("MessageData", messageData, ref cv);
                // Rows are tagged with the current reference's UniqueReference, so
                // DoesOutboxMessageExist can find them later.
                if (_ppiReferences != null && _ppiReferences[_ppiReferenceIndex] != null)
                {
                    AddStringContentValue("SendReference", _ppiReferences[_ppiReferenceIndex].UniqueReference, ref cv);
                }



                // The outbox insert comes before the status updates.
                if (!_iJob2DB.InsertPortalOutboxRow(cv))
                {
                    DisposeContentValues(cv);
                    return Failure("InsertOutgoingPortalData", _iJob2DB.GetLastError());
                }

                DisposeContentValues(cv);


                // Set the job header transmit status accordingly for all newly created portal messages...
                if (_ppiReferences != null)
                {
                    int actionID = 0, jobID = 0;
                    List<JobAction> jobActions;

                    // The switch is keyed on the reference's type, which decides which tables are
                    // touched.
                    switch (_ppiReferences[_ppiReferenceIndex].Type)
                    {
                        // Marks the job header by its code as Sending.
                        case PPIType.JobComplete:
                            if (!UpdateJobTransmitStatus(_ppiReferences[_ppiReferenceIndex].Reference, TransmitStatus.Sending))
                            {
                                return Failure("InsertOutgoingPortalData", GetLastError());
                            }
                            // Also update Action Job Headers too (but only if they are not already flagged as sending)
                            jobActions = new List<JobAction>();
                            // The header was updated by code, but actions are found by job ID, so
                            // the code is resolved first.
                            if (!GetJobIDFromCode(_ppiReferences[_ppiReferenceIndex].Reference, ref jobID))
                            {
                                return Failure("InsertOutgoingPortalData", GetLastError());
                            }

                            // true makes DBAccess read jobID as a job ID, so all actions of the
                            // job are loaded, not those of a single detail.
                            if (!LoadJobActions(jobID, true, ref jobActions))
                            {
                                return Failure("InsertOutgoingPortalData", GetLastError());
                            }

                            foreach (JobAction jobAction in jobActions)
                            {
                                // The raised status is only raised to Sending, never lowered.
                                // Actions already at Sending or beyond keep their status.
                                if (jobAction.GetTransmitStatus(JobAction.TransmitStatusType.Raised) < TransmitStatus.Sending)
                                {
                                    if (!UpdateActionTransmitStatus(jobAction.GetID(), TransmitStatus.Sending, JobAction.TransmitStatusType.Raised))
                                    {
                                        return Failure("InsertOutgoingPortalData", GetLastError());
                                    }
                                }
                            }
                            break;

                        // An abort changes only the header's transmit status; the job's actions
                        // are left as they are.
                        case PPIType.JobAbort:
                            if (!UpdateJobTransmitStatus(_ppiReferences[_ppiReferenceIndex].Reference, TransmitStatus.Sending))
                            {
                                return Failure("InsertOutgoingPortalData", GetLastError());
                            }
                            break;

                        // Resolves the action by its reference and marks only its raised transmit
                        // status.
                        case PPIType.JobActionRaised:
                            if (!GetActionIDFromRef(_ppiReferences[_ppiReferenceIndex].Reference, ref actionID))
                            {
                                return Failure("InsertOutgoingPortalData", GetLastError());
                            }

                            if (!UpdateActionTransmitStatus(actionID, TransmitStatus.Sending, JobAction.TransmitStatusType.Raised))
                            {
                                return Failure("InsertOutgoingPortalData", GetLastError());
                            }
                            break;

                        // Same lookup, but the closed transmit status is the one marked.
                        case PPIType.JobActionClosed:
                            if (!GetActionIDFromRef(_ppiReferences[_ppiReferenceIndex].Reference, ref actionID))
                            {
                                return Failure("InsertOutgoingPortalData", GetLastError());
                            }

                            if (!UpdateActionTransmitStatus(actionID, TransmitStatus.Sending, JobAction.TransmitStatusType.Closed))
                            {
                                return Failure("InsertOutgoingPortalData", GetLastError());
                            }
                            break;
                        // A type with no case fails after the outbox row is already written, and
                        // the index does not advance.
                        default:
                            return Failure("InsertOutgoingPortalData", "Unhandled case '" + _ppiReferences[_ppiReferenceIndex].Type.ToString() + "'");
                    }

                    // Moves on to the next reference only after the whole row and its status
                    // updates have succeeded. A failed call leaves the index where it was, so a
                    // retry reuses the same reference.
                    _ppiReferenceIndex++;
                }

                return true;

            }

            catch (Exception ev)
            {
                DisposeContentValues(cv);
                return Failure("InsertOutgoingPortalData", ev);
            }

        }


        /// <summary>
        /// Passes DBAccess's count of outbox rows through the ref argument.
        /// </summary>
        public bool GetNumberOfPortalOutboxMessages(ref int nMessages)
        {
            try
            {
                if (!_iJob2DB.GetNumberOfPortalOutboxMessages(ref nMessages))
                {
                    return Failure("GetNumberOfPortalOutboxMessages", _iJob2DB.GetLastError());
                }

                return true;
            }

            catch (Exception ev)
            {
                return Failure("GetNumberOfPortalOutboxMessages", ev);
            }
        }

        /// <summary>
        /// Passes DBAccess's count of inbox rows through the ref argument.
        /// </summary>
        public bool GetNumberOfPortalInboxMessages(ref int nMessages)
        {
            try
            {
                if (!_iJob2DB.GetNumberOfPortalInboxMessages(ref nMessages))
                {
                    return Failure("GetNumberOfPortalInboxMessages", _iJob2DB.GetLastError());
                }

                return true;
            }

            catch (Exception ev)
            {
                return Failure("GetNumberOfPortalInboxMessages", ev);
            }
        }


        /// <summary>
        /// Reads every inbox row into PortalInboxDataItem objects holding the row ID, the portal
        /// message ID, the source and the raw message bytes. The row ID is the value
        /// DeletePortalInboxMessage expects.
        /// </summary>
        public bool GetPortalInboxMessages(ref List<PortalInboxDataItem> inboxRecords)
        {
            ICursor inboxRowCursor = null;

            try
            {
                if (!_iJob2DB.LoadPortalInboxMessages(ref inboxRowCursor))
                {
                    return Failure("GetPortalInboxMessages", _iJob2DB.GetLastError());
                }

                // Validate returned Row Cursor...
                if (!ValidateMultiRowCursor(inboxRowCursor))
                {
                    CloseRowCursor(inboxRowCursor);
                    return Failure("GetPortalInboxMessages", GetLastError());
                }


                inboxRecords = new List<PortalInboxDataItem>();
                while (inboxRowCursor.MoveToNext() == true)
                {
                    PortalInboxDataItem inboxRecord = new PortalInboxDataItem();

                    // ID is the table's row key and MessageID the portal's own identifier; they
                    // are kept apart.
                    inboxRecord.ID = RetrieveIntValue(inboxRowCursor, "ID");
                    inboxRecord.MessageID = RetrieveIntValue(inboxRowCursor, "MessageID");
                    inboxRecord.Source = RetrieveStringValue(inboxRowCursor, "Source");
                    inboxRecord.MessageData = RetrieveBlobValue(inboxRowCursor, "MessageData");


                    inboxRecords.Add(inboxRecord);
                }

                // Tidy up...
                CloseRowCursor(inboxRowCursor);
                return true;
            }

            catch (Exception ev)
            {
                return Failure("GetPortalInboxMessages", ev);
            }
        }



        // Delete an incoming Portal message, identified by a row indetifier (N.B. not the portal message identifier)
        public bool DeletePortalInboxMessage(int ID)
        {
            try
            {
                if (!_iJob2DB.DeletePortalInboxMessage(ID))
                {
                    return Failure("DeletePortalInboxMessage", _iJob2DB.GetLastError());
                }

                return true;
            }

            catch (Exception ev)
            {
                return Failure("DeletePortalInboxMessage", ev);
            }
        }


        /// <summary>
        /// Removes all inbox rows in one DBAccess call.
        /// </summary>
        public bool DeletePortalInboxMessages()
        {
            try
            {
                if (!_iJob2DB.DeletePortalInboxMessages())
                {
                    return Failure("DeletePortalInboxMessages", _iJob2DB.GetLastError());
                }

                return true;
            }

            catch (Exception ev)
            {
                return Failure("DeletePortalInboxMessages", ev);
            }
        }


        /// <summary>
        /// Deletes one list item by its row ID.
        /// </summary>
        public bool DeleteListItem(int listItemID)
        {
            try
            {

                if (!_iJob2DB.DeleteListItem(listItemID))
                {
                    return Failure("DeleteListItem", _iJob2DB.GetLastError());
                }

                return true;
            }

            catch (Exception ev)
            {
                return Failure("DeleteListItem", ev);
            }
        }


        /// <summary>
        /// Removes only the header row; DeleteJob deletes the dependent rows first.
        /// </summary>
        public bool DeleteJobHeader(int jobID)
        {
            try
            {

                if (!_iJob2DB.DeleteJobHeader(jobID))
                {
                    return Failure("DeleteJobHeader", _iJob2DB.GetLastError());
                }

                return true;
            }

            catch (Exception ev)
            {
                return Failure("DeleteJobHeader", ev);
            }
        }


        /// <summary>
        /// Deletes every detail row of the job; UpdateJob and DeleteJob both call it after removing
        /// the job's actions.
        /// </summary>
        public bool DeleteJobDetails(int jobID)
        {
            try
            {

                if (!_iJob2DB.DeleteJobDetails(jobID))
                {
                    return Failure("DeleteJobDetails", _iJob2DB.GetLastError());
                }

                return true;
            }

            catch (Exception ev)
            {
                return Failure("DeleteJobDetails", ev);
            }
        }


        /// <summary>
        /// Deletes every detail row of a template before UpdateJobTemplate inserts the new ones.
        /// </summary>
        public bool DeleteJobTemplateDetails(int jobTemplateID)
        {
            try
            {

                if (!_iJob2DB.DeleteJobTemplateDetails(jobTemplateID))
                {
                    return Failure("DeleteJobTemplateDetails", _iJob2DB.GetLastError());
                }

                return true;
            }

            catch (Exception ev)
            {
                return Failure("DeleteJobTemplateDetails", ev);
            }
        }


        /// <summary>
        /// Deletes the job's link rows only; the documents they pointed to stay.
        /// </summary>
        public bool DeleteJobDocumentLinks(int jobID)
        {
            try
            {

                if (!_iJob2DB.DeleteJobDocumentLinks(jobID))
                {
                    return Failure("DeleteJobDocumentLinks", _iJob2DB.GetLastError());
                }

                return true;
            }

            catch (Exception ev)
            {
                return Failure("DeleteJobDocumentLinks", ev);
            }

        }


        /// <summary>
        /// Template counterpart of DeleteJobDocumentLinks; document rows stay.
        /// </summary>
        public bool DeleteJobTemplateDocumentLinks(int jobTemplateID)
        {
            try
            {

                if (!_iJob2DB.DeleteJobTemplateDocumentLinks(jobTemplateID))
                {
                    return Failure("DeleteJobTemplateDocumentLinks", _iJob2DB.GetLastError());
                }

                return true;
            }

            catch (Exception ev)
            {
                return Failure("DeleteJobTemplateDocumentLinks", ev);
            }

        }


        /// <summary>
        /// Deletes all items of one list; the list header stays.
        /// </summary>
        public bool DeleteListItems(int listID)
        {
            try
            {

                if (!_iJob2DB.DeleteListItems(listID))
                {
                    return Failure("DeleteListItems", _iJob2DB.GetLastError());
                }

                return true;
            }

            catch (Exception ev)
            {
                return Failure("DeleteListItems", ev);
            }
        }


        public bool DeleteCacheData(CacheType cacheType)
        {
            // For instance, the first enum member, value 0, deletes rows of cache type ID 1.
            try
            {

                // The cache type ID is taken as the enum value plus one. This relies on the
                // CacheType enum order matching the cache type table IDs, which start at 1.
                // InsertCacheEntry looks the ID up by code instead.
                if (!_iJob2DB.DeleteCacheData((int)cacheType + 1))
                {
                    return Failure("DeleteCacheData", _iJob2DB.GetLastError());
                }

                return true;
            }

            catch (Exception ev)
            {
                return Failure("DeleteCacheData", ev);
            }
        }


        /// <summary>
        /// Passes the stream name and object ID straight to DBAccess. DeleteJob calls it with the
        /// job status stream and the job ID.
        /// </summary>
        public bool DeleteWorkflowObjects(string streamName, int objectID)
        {
            try
            {
                if (!_iJob2DB.DeleteWorkflowObjects(streamName, objectID))
                {
                    return Failure("DeleteWorkflowObjects", _iJob2DB.GetLastError());
                }

                return true;
            }

            catch (Exception ev)
            {
                return Failure("DeleteWorkflowObjects", ev);
            }
        }


        /// <summary>
        /// Deletes one action by its row ID.
        /// </summary>
        public bool DeleteJobAction(int actionID)
        {
            try
            {
                if (!_iJob2DB.DeleteJobAction(actionID))
                {
                    return Failure("DeleteJobAction", _iJob2DB.GetLastError());
                }

                return true;
            }

            catch (Exception ev)
            {
                return Failure("DeleteJobAction", ev);
            }
        }


        /// <summary>
        /// Deletes every action of a job in one call.
        /// </summary>
        public bool DeleteJobActions(int jobID)
        {
            try
            {
                if (!_iJob2DB.DeleteJobActions(jobID))
                {
                    return Failure("DeleteJobActions", _iJob2DB.GetLastError());
                }

                return true;
            }

            catch (Exception ev)
            {
                return Failure("DeleteJobActions", ev);
            }
        }


        /// <summary>
        /// Deletes only the actions attached to one detail.
        /// </summary>
        public bool DeleteJobActionsForDetail(int jobDetailID)
        {
            try
            {
                if (!_iJob2DB.DeleteJobActionsForDetail(jobDetailID))
                {
                    return Failure("DeleteJobActionsForDetail", _iJob2DB.GetLastError());
                }

                return true;
            }

            catch (Exception ev)
            {
                return Failure("DeleteJobActionsForDetail", ev);
            }
        }



        /// <summary>
        /// Deletes a job in one transaction, children before parent: document links, workflow
        /// objects, actions, details, then the header. Any failing step rolls back, and the error
        /// text combines the step's error with the rollback result.
        /// </summary>
        public bool DeleteJob(int jobID, string jobStatusStreamName)
        {
            string err;

            try
            {

                // Perform db ops under a transaction, so that we can rollback on failure..
                if (!TransactionBegin("DeleteJob"))
                {
                    // The begin failure is reported with fixed text rather than the underlying
                    // error.
                    return Failure("DeleteJob", "Failed to begin transaction");
                }


                // Links go first, so no link row is left pointing at the job.
                if (!DeleteJobDocumentLinks(jobID))
                {
                    err = GetLastError();

                    if (!TransactionRollback("DeleteJob"))
                    {
                        err = err + ", then failed to rollback transaction with error: " + GetLastError();
                    }

                    return Failure("DeleteJob", err);
                }

                // Workflow objects for the job are removed under the stream name the caller
                // supplies.
                if (!DeleteWorkflowObjects(jobStatusStreamName, jobID))
                {
                    err = GetLastError();

                    if (!TransactionRollback("DeleteJob"))
                    {
                        err = err + ", then failed to rollback transaction with error: " + GetLastError();
                    }

                    return Failure("DeleteJob", err);
                }

                if (!DeleteJobActions(jobID))
                {
                    err = GetLastError();

                    if (!TransactionRollback("DeleteJob"))
                    {
                        err = err + ", then failed to rollback transaction with error: " + GetLastError();
                    }

                    return Failure("DeleteJob", err);
                }

                if (!DeleteJobDetails(jobID))
                {
                    err = GetLastError();

                    if (!TransactionRollback("DeleteJob"))
                    {
                        err = err + ", then failed to rollback transaction with error: " + GetLastError();
                    }

                    return Failure("DeleteJob", err);
                }

                // The header is removed last, once nothing else refers to it.
                if (!DeleteJobHeader(jobID))
                {
                    err = GetLastError();

                    if (!TransactionRollback("DeleteJob"))
                    {
                        err = err + ", then failed to rollback transaction with error: " + GetLastError();
                    }

                    return Failure("DeleteJob", err);
                }


                // Commit transaction..
                if (!TransactionCommit("DeleteJob"))
                {
                    // Here, unlike in InsertJob, a failed commit is followed by a rollback
                    // attempt.
                    err = GetLastError();

                    if (!TransactionRollback("DeleteJob"))
                    {
                        err = err + ", then failed to rollback transaction with error: " + GetLastError();
                    }

                    return Failure("DeleteJob", err);
                }


                return true;

            }

            catch (Exception ev)
            {
                // The exception text becomes the reported error, with any rollback failure
                // appended.
                err = "Exception: " + ev.ToString();

                if (InTransaction())
                {
                    if (!TransactionRollback("DeleteJob"))
                    {
                        err = err + ", then failed to rollback transaction with error: " + GetLastRollbackError();
                    }
                }

                return Failure("DeleteJob", err);
            }
        }


        /// <summary>
        /// Relays the delete to DBAccess.
        /// </summary>
        public bool DeleteDatabase()
        {
            try
            {

                if (!_iJob2DB.DeleteDatabase())
                {
                    return Failure("DeleteDatabase", _iJob2DB.GetLastError());
                }

                return true;
            }

            catch (Exception ev)
            {
                
                // The exception is passed as its ToString text through the string overload of
                // Failure.
                return Failure("DeleteDatabase", ev.ToString());
            }
        }


        /// <summary>
        /// Errors are reported under the name TransactionBegin, whatever callerFuncName holds.
        /// </summary>
        public bool TransactionBegin(string callerFuncName)
        {
            try
            {
                if (!_iJob2DB.BeginTransaction())
                {
                    return Failure("TransactionBegin", _iJob2DB.GetLastError());
                }

                return true;
            }

            catch (Exception ev)
            {
                return Failure("TransactionBegin", ev);
            }
        }


        /// <summary>
        /// A rollback failure is kept in a separate error string. The error of the step that failed
        /// is not overwritten, and callers read it with GetLastRollbackError.
        /// </summary>
        public bool TransactionRollback(string callerFuncName)
        {
            try
            {
                if (!_iJob2DB.RollbackTransaction())
                {
                    SetLastRollbackError("TransactionRollback", _iJob2DB.GetLastError());

                    return false;
                }

                return true;
            }

            catch (Exception ev)
            {
                SetLastRollbackError("TransactionRollback", ev);
                return false;
            }
        }


        /// <summary>
        /// Errors are reported under TransactionCommit; callerFuncName does not appear in the
        /// message.
        /// </summary>
        public bool TransactionCommit(string callerFuncName)
        {
            try
            {
                if (!_iJob2DB.CommitTransaction())
                {
                    return Failure("TransactionCommit", _iJob2DB.GetLastError());
                }

                return true;
            }

            catch (Exception ev)
            {
                return Failure("TransactionCommit", ev);
            }
        }


        /// <summary>
        /// Reads DBAccess's WithinTransaction flag. The catch blocks of InsertJob and DeleteJob use
        /// it to decide whether a rollback is needed.
        /// </summary>
        public bool InTransaction()
        {
            return _iJob2DB.WithinTransaction;
        }





        /// <summary>
        /// Retrieve an integer column value from a row in a row cursor (typically obtained through a DataBase Query)
        /// </summary>
        /// <param name="rowCursor">Row Cursor</param>
        /// <param name="columnName">Name of column holder returned integer value</param>
        public int RetrieveIntValue(ICursor rowCursor, string columnName)
        {
            // Get column index for column name
            return RetrieveIntValue(rowCursor, rowCursor.GetColumnIndexOrThrow(columnName));
        }


        /// <summary>
        /// No NULL check is made here; the PossiblyNull variants handle nullable columns.
        /// </summary>
        public int RetrieveIntValue(ICursor rowCursor, int columnIndex)
        {
            return rowCursor.GetInt(columnIndex);
        }

        /// <summary>
        /// Retrieve an integer column value from a row in a row cursor (typically obtained through a DataBase Query)
        /// </summary>
        /// <param name="rowCursor">Row Cursor</param>
        /// <param name="columnName">Name of column holder returned integer value</param>
        public int RetrievePossiblyNullIntValue(ICursor rowCursor, string columnName)
        {
            // A NULL column gives 0 with this overload.
            return RetrievePossiblyNullIntValue(rowCursor, columnName, 0);
        }
        /// <summary>
        /// A NULL column returns valueIfNull, so callers can use -1 or 0 to mean absent.
        /// </summary>
        public int RetrievePossiblyNullIntValue(ICursor rowCursor, string columnName, int valueIfNull)
        {
            // GetColumnIndexOrThrow throws when the name is not in the result set, so a misspelt
            // column fails when the value is read.
            int columnIndex = rowCursor.GetColumnIndexOrThrow(columnName);

            if (rowCursor.IsNull(columnIndex))
            {
                return valueIfNull;
            }


            return RetrieveIntValue(rowCursor, columnIndex);
        }


        /// <summary>
        /// Retrieve a (non-possibly-null) text column value from a row in a row cursor (typically obtained through a DataBase Query)
        /// </summary>
        /// <param name="rowCursor">Row Cursor</param>
        /// <param name="columnName">Name of column holding returned value</param>
        public string RetrieveStringValue(ICursor rowCursor, string columnName)
        {
            // Get column index for column name
            return RetrieveStringValue(rowCursor, rowCursor.GetColumnIndexOrThrow(columnName));
        }

        /// <summary>
        /// Reads the text at a known column index with no NULL handling.
        /// </summary>
        public string RetrieveStringValue(ICursor rowCursor, int columnIndex)
        {
            return rowCursor.GetString(columnIndex);
        }

        /// <summary>
        /// Retrieve a (possibly-null) text column value from a row in a row cursor (typically obtained through a DataBase Query)
        /// </summary>
        /// <param name="rowCursor">Row Cursor</param>
        /// <param name="columnName">Name of column holding returned value</param>
        public string RetrievePossiblyNullStringValue(ICursor rowCursor, string columnName)
        {
            // Only this variant maps NULL to a null string explicitly.
            int columnIndex = rowCursor.GetColumnIndexOrThrow(columnName);

            if (rowCursor.IsNull(columnIndex))
            {
                return null;
            }


            return RetrieveStringValue(rowCursor, columnIndex);
        }



        /// <summary>
        /// Retrieve a (non-possibly-null) DateTime column value from a row in a row cursor (typically obtained through a DataBase Query)
        /// </summary>
        /// <param name="rowCursor">Row Cursor</param>
        /// <param name="columnName">Name of column holding returned value</param>
        public DateTime RetrieveDateTimeValue(ICursor rowCursor, string columnName)
        {
            // Get column index for column name
            return RetrieveDateTimeValue(rowCursor, rowCursor.GetColumnIndexOrThrow(columnName));
        }

        /// <summary>
        /// Dates are stored as longs and converted back with DBDefs.LongToDateTime, the reverse of
        /// the DateTimeToLong used when writing.
        /// </summary>
        public DateTime RetrieveDateTimeValue(ICursor rowCursor, int columnIndex)
        {
            return DataAccess.DBDefs.LongToDateTime(rowCursor.GetLong(columnIndex));
        }

        /// <summary>
        /// Retrieve a (possibly-null) DateTime column value from a row in a row cursor (typically obtained through a DataBase Query)
        /// </summary>
        /// <param name="rowCursor">Row Cursor</param>
        /// <param name="columnName">Name of column holding returned value</param>
        public DateTime RetrievePossiblyNullDateTimeValue(ICursor rowCursor, string columnName)
        {
            // The column index is looked up once and used for both the NULL test and the read.
            int columnIndex = rowCursor.GetColumnIndexOrThrow(columnName);

            if (rowCursor.IsNull(columnIndex))
            {
                return MiscFunc.GetNullDate();
            }


            return (RetrieveDateTimeValue(rowCursor, columnIndex));
        }


        /// <summary>
        /// Looks up the index by name and reads the column as an integer flag.
        /// </summary>
        public bool RetrieveBoolValue(ICursor rowCursor, string columnName)
        {
            return RetrieveBoolValue(rowCursor, rowCursor.GetColumnIndexOrThrow(columnName));
        }
        /// <summary>
        /// Any non-zero value reads as true.
        /// </summary>
        public bool RetrieveBoolValue(ICursor rowCursor, int columnIndex)
        {
            // Only 0 reads as false; for example, 1 and 2 both read as true.
            if (rowCursor.GetInt(columnIndex) == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// With no default given, a NULL reads as false.
        /// </summary>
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
        /// <summary>
        /// GetBlob returns the column's bytes as stored.
        /// </summary>
        public byte[] RetrieveBlobValue(ICursor rowCursor, int columnIndex)
        {
            return rowCursor.GetBlob(columnIndex);
        }



        /// <summary>
        /// ContentValues.Put is chosen by argument type, so this stores an integer.
        /// </summary>
        private void AddIntContentValue(string columnName, int iValue, ref ContentValues contentValues)
        {
            contentValues.Put(columnName, iValue);
        }

        /// <summary>
        /// A null string is stored as SQL NULL, not as an empty string.
        /// </summary>
        private void AddStringContentValue(string columnName, string strValue, ref ContentValues contentValues)
        {
            // Convert null strings into null content values...
            if (strValue == null)
            {
                contentValues.PutNull(columnName);
                return;
            }


            contentValues.Put(columnName, strValue);
        }

        /// <summary>
        /// Android stores a Boolean put as 1 or 0 in SQLite, which RetrieveBoolValue reads back as
        /// an integer.
        /// </summary>
        private void AddBoolContentValue(string columnName, bool bValue, ref ContentValues contentValues)
        {
            contentValues.Put(columnName, bValue);
        }

        /// <summary>
        /// The sentinel returned by MiscFunc.GetNullDate is stored as NULL, and other dates go
        /// through DBDefs.DateTimeToLong. RetrievePossiblyNullDateTimeValue turns a NULL back into
        /// the same sentinel.
        /// </summary>
        private void AddDateTimeContentValue(string columnName, DateTime dtValue, ref ContentValues contentValues)
        {
            // Convert null Dates into null content values...
            if (dtValue == MiscFunc.GetNullDate())
            {
                contentValues.PutNull(columnName);
                return;
            }


            contentValues.Put(columnName, DataAccess.DBDefs.DateTimeToLong(dtValue));
        }


        /// <summary>
        /// The bytes are put as given; the ContentValues is filled in place.
        /// </summary>
        private void AddBlobContentValue(string columnName, byte[] bValue, ref ContentValues contentValues)
        {
            // Convert null byte[]s into null content values...
            if (bValue == null)
            {
                contentValues.PutNull(columnName);
                return;
            }


            contentValues.Put(columnName, bValue);
        }


        // Convert a set of DB values (from rowCursor) into a new JobHeader object
        private JobHeader ConvertJobHeaderDBToDO(ICursor rowCursor)
        {
            // Arguments must follow the JobHeader constructor's parameter order. JobID, JobCode,
            // StatusCode, FilledInJob and TransmitStatus are read without NULL handling.
            JobHeader convertedJobHeader;

            // Construct new JobHeader object
            convertedJobHeader = new JobHeader(
                                            RetrieveIntValue(rowCursor, "JobID"),
                                            RetrieveStringValue(rowCursor, "JobCode"),
                                            RetrieveStringValue(rowCursor, "StatusCode"),
                                            RetrievePossiblyNullStringValue(rowCursor, "StatusNotes"),
                                            RetrievePossiblyNullStringValue(rowCursor, "WorkType"),
                                            RetrieveBoolValue(rowCursor, "FilledInJob"),
                                            RetrievePossiblyNullDateTimeValue(rowCursor, "ProposedDate"),
                                            RetrievePossiblyNullStringValue(rowCursor, "TimeOfDay"),
                                            RetrievePossiblyNullStringValue(rowCursor, "ProjectNo"),
                                            RetrievePossiblyNullStringValue(rowCursor, "SubProjectNo"),
                                            RetrievePossiblyNullStringValue(rowCursor, "DeveloperName"),
                                            RetrievePossiblyNullStringValue(rowCursor, "SiteAddress1"),
                                            RetrievePossiblyNullStringValue(rowCursor, "SiteAddress2"),
                                            RetrievePossiblyNullStringValue(rowCursor, "HouseName"),
                                            RetrievePossiblyNullStringValue(rowCursor, "UserField1"),
                                            RetrievePossiblyNullStringValue(rowCursor, "Address1"),
                                            RetrievePossiblyNullStringValue(rowCursor, "Address2"),
                                            RetrievePossiblyNullStringValue(rowCursor, "Notes"),      // CV_50C1 - extra notes field...
                                            RetrievePossiblyNullStringValue(rowCursor, "VersionID"),  // CV_50C4 - VersionID...
                                            RetrievePossiblyNullDateTimeValue(rowCursor, "StartTime"),
                                            RetrievePossiblyNullDateTimeValue(rowCursor, "FinishTime"),
                                            (TransmitStatus)RetrieveIntValue(rowCursor, "TransmitStatus"),
                                            RetrievePossiblyNullBoolValue(rowCursor, "RaisedByUs", true)              // Asign default value = true -> only SBJI can be a 'remote' job header, so the default is to assume it is raised locally to assist with SBJI Job closure functionality (i.e. no Closure JH is produced for a Job Action if it belongs to a SBJI Raised Job.
                                           );    


            // CV_844B - GPS...
            string jobFinishGPSData = RetrievePossiblyNullStringValue(rowCursor, "FinishGPS");
            // A NULL FinishGPS leaves the header without GPS info.
            if (jobFinishGPSData != null)
            {
                // GPSInfo parses the stored text; GetDataAsString produces that text on the way
                // in.
                GPSInfo jobHeaderFinishGPS = new GPSInfo(jobFinishGPSData);
                convertedJobHeader.SetFinishGPS(jobHeaderFinishGPS);
            }


            return convertedJobHeader;
        }


        // Convert a JobHeader Data Object object into a ContentValues object for DataBase update/insert
        private ContentValues ConvertJobHeaderDOToDB(JobHeader jobHeader)
        {
            // Leaves out JobID, so the same values serve inserts, where the database assigns the
            // ID, and updates, where DBAccess picks the row by ID or code.
            ContentValues cv;


            // CV_844B - GPS...
            string finishGPSData = null;
            // The GPS data is only encoded when present. Otherwise FinishGPS is written as NULL.
            if (jobHeader.GetFinishGPS() != null)
            {
                // Encoded only when a GPS object exists.
                finishGPSData = jobHeader.GetFinishGPS().GetDataAsString();
            }




            cv = new ContentValues();

            AddStringContentValue("JobCode", jobHeader.GetCode(), ref cv);
            AddStringContentValue("StatusCode", jobHeader.GetStatusCode(), ref cv);
            AddStringContentValue("StatusNotes", jobHeader.GetStatusNotes(), ref cv);
            AddStringContentValue("WorkType", jobHeader.GetWorkType(), ref cv);
            // Stored through the Boolean put, and RetrieveBoolValue reads it back.
            AddBoolContentValue("FilledInJob", jobHeader.GetFilledJobFlag(), ref cv);
            AddStringContentValue("WorkType", jobHeader.GetWorkType(), ref cv);
            AddDateTimeContentValue("ProposedDate", jobHeader.GetProposedDate(), ref cv);
            AddStringContentValue("TimeOfDay", jobHeader.GetTimeOfDayCode(), ref cv);
            AddStringContentValue("ProjectNo", jobHeader.GetProjectNo(), ref cv);
            AddStringContentValue("SubProjectNo", jobHeader.GetSubProjectNo(), ref cv);
            AddStringContentValue("DeveloperName", jobHeader.GetDeveloperName(), ref cv);
            AddStringContentValue("SiteAddress1", jobHeader.GetSiteAddress1(), ref cv);
            AddStringContentValue("SiteAddress2", jobHeader.GetSiteAddress2(), ref cv);
            AddStringContentValue("HouseName", jobHeader.GetHouseName(), ref cv);
            AddStringContentValue("Address1", jobHeader.GetAddress1(), ref cv);
            AddStringContentValue("Address2", jobHeader.GetAddress2(), ref cv);
            AddStringContentValue("Notes", jobHeader.GetExtraInfo(), ref cv);   // CV_50C1...
            AddStringContentValue("UserField1", jobHeader.GetUserField1(), ref cv);
            AddStringContentValue("VersionID", jobHeader.GetVersionID(), ref cv);     // CV_50C4 - VersionID
            AddDateTimeContentValue("StartTime", jobHeader.GetStartTime(), ref cv);
            AddDateTimeContentValue("FinishTime", jobHeader.GetFinishTime(), ref cv);
            // The enum is stored as its integer value.
            AddIntContentValue("TransmitStatus", (int)jobHeader.GetTransmitStatus(), ref cv);
            AddBoolContentValue("RaisedByUs", jobHeader.GetRaisedByUsFlag(), ref cv);
            AddStringContentValue("FinishGPS", finishGPSData, ref cv);                    // CV_844B


            return cv;
        }


        // Convert a set of DB values (from rowCursor) into a new JobDetailToView...
        // This covers a simplified jobdetails view, where its easier to construct the data value using the job item type, and not construct a jobdetail object (e.g. it lacks mandatory/min/max, eetc. - only constructed for a single new job)
        private JobDetailToView ConvertJobDetailSimpleViewDBToDO(ICursor rowCursor)
        {
            JobDetailToView convertedJobDetailView;


            // Construct new JobDetailToView object
            convertedJobDetailView = new JobDetailToView(
                                            RetrieveIntValue(rowCursor, "JobItemID"),
                                            RetrieveStringValue(rowCursor, "jobDetailText"),
                                            RetrieveBlobValue(rowCursor, "jobDetail.DetailValue")
                                           );

            return convertedJobDetailView;
        }


        /// <summary>
        /// ItemValue can be stored as text or as a blob. Text is offered only when the column's
        /// type is String, while the blob read is passed in either case.
        /// </summary>
        private JobDetailToView ConvertJobDetailViewDBToDO(ICursor rowCursor)
        {
            JobDetailToView convertedJobDetailView;


            // Construct new JobDetailToView object
            convertedJobDetailView = new JobDetailToView(
                                            RetrieveIntValue(rowCursor, "ID"),
                                            rowCursor.GetType(rowCursor.GetColumnIndexOrThrow("ItemValue")) == Android.Database.FieldType.String ? RetrieveStringValue(rowCursor, "ItemValue") : null,
                                            RetrieveBlobValue(rowCursor, "ItemValue")
                                           );

            return convertedJobDetailView;
        }


        // Convert a set of DB values (from rowCursor) into a new JobDetail object
        private JobDetail ConvertJobDetailDBToDO(ICursor rowCursor)
        {
            // DetailDependancy NULL becomes -1 so CreateDependancyInfo takes its -1 branch;
            // MinLength and MaxLength NULL also become -1.
            return CreateNewJobDetail(
                                        RetrieveIntValue(rowCursor, "ID"),
                                        RetrieveIntValue(rowCursor, "JobID"),
                                        RetrieveIntValue(rowCursor, "JobItemID"),
                                        RetrieveIntValue(rowCursor, "GroupID"),
                                        RetrieveIntValue(rowCursor, "Mandatory"),
                                        RetrieveStringValue(rowCursor, "MinValue"),
                                        RetrieveStringValue(rowCursor, "MaxValue"),
                                        RetrievePossiblyNullIntValue(rowCursor, "DetailDependancy", -1),
                                        RetrieveStringValue(rowCursor, "DependancyValue"),
                                        RetrieveBlobValue(rowCursor, "ItemValue"),
                                        RetrieveStringValue(rowCursor, "Notes"),
                                        RetrieveStringValue(rowCursor, "JobActionValues"),
                                        RetrievePossiblyNullIntValue(rowCursor, "MinLength", -1),    // N.B. we don't use this field (related to IMS requirements)
                                        RetrievePossiblyNullIntValue(rowCursor, "MaxLength", -1),    // N.B. we don't use this field (related to IMS requirements)
                                        RetrievePossiblyNullStringValue(rowCursor, "FormatExpression"),
                                        RetrievePossiblyNullStringValue(rowCursor, "FormatHelper"),
                                        RetrievePossiblyNullDateTimeValue(rowCursor, "ValueLastChanged"),
                                        RetrievePossiblyNullStringValue(rowCursor, "DataInputSource")
                                    );
        }


        // Create new job detail object using set of 'primitive' type variables passed in
        private JobDetail CreateNewJobDetail(
                                                int inID,
                                                int inJobID,
                                                int inJobItemID,
                                                int inGroupID,
                                                int inMandatory,
                                                string inMinValue,
                                                string inMaxValue,
                                                int inDetailDependency,
                                                string inDependencyValue,
                                                byte[] inItemValue,
                                                string inNotes,
                                                string inJobActionValues,
                                                int inMinLength,
                                                int inMaxLength,
                                                string inFormatExpression,
                                                string inFormatHelper,
                                                DateTime inValueLastChanged,
                                                string dataInputSource
                                            )
        {

            // The action-value text is parsed with the single-quote CSV type, the same type
            // ConvertJobDetailDOToDB uses when writing it, so both sides quote the same way.
            try
            {
                // Convert Job Expression Values CSV into List<string>...
                List<string> jobActionValues = new List<string>();

                // Null or empty text gives an empty list, not a parse.
                if (!string.IsNullOrEmpty(inJobActionValues))
                {
                    CSV csvObj;
                    // A fresh CSV object is made for each detail, so no parse state carries over
                    // between rows.
                    csvObj = new CSV(CSVTextType.SingleQuotes);

                    if (!csvObj.ReadFieldsFromString(inJobActionValues, ref jobActionValues))
                    {
                        throw new Exception(
                                                String.Format(
                                                                "{0}(): Read of CSV Job Action Values '{1}' failed with error: {2}",
                                                                "CreateNewJobDetail",
                                                                inJobActionValues,
                                                                csvObj.GetLastError()
                                                            )
                                            );
                    }
                }


                // (MandatoryState)inMandatory casts the stored integer directly, so an integer
                // with no matching member still passes through.
                return new JobDetail(inID,
                                inJobID,
                                inJobItemID,
                                inGroupID,
                                (MandatoryState)inMandatory,
                                inMinValue,
                                inMaxValue,
                                CreateDependancyInfo(inDetailDependency, inDependencyValue),
                                inItemValue,
                                inNotes,
                                jobActionValues,
                                inMinLength,
                                inMaxLength,
                                inFormatExpression,
                                inFormatHelper,
                                inValueLastChanged,
                                dataInputSource
                           );
            }
            catch (Exception ev)
            {
                // The exception is wrapped with the detail ID, so a bad row can be found from the
                // message.
                throw new Exception(
                                    String.Format(
                                                   "{0}(): Exception occurred for job (or template) detail with ID {1}: {2}",
                                                   "CreateNewJobDetail",
                                                   inID.ToString(),
                                                   ev.ToString()
                                                 )
                                    );
            }
        }


        // Convert a JobDetail Data Object object into a ContentValues object for DataBase update/insert
        private ContentValues ConvertJobDetailDOToDB(JobDetail jobDetail)
        {
            // Builds the columns of a job detail row, with the action values flattened to one
            // single-quoted CSV string. The detail's own ID is not included.
            ContentValues cv = new ContentValues();
            string jobActionValuesCSV, errString;
            jobActionValuesCSV = errString = "";

            // With a null or empty action list, the column is written as an empty string, not
            // NULL.
            if (jobDetail.GetJobActionValues() != null)     // CV_75F0: Dont try to encode if there are no job actions...
            {
                if (jobDetail.GetJobActionValues().Count > 0)
                {
                    if (!CSV.CreateCSVString(jobDetail.GetJobActionValues(), CSVTextType.SingleQuotes, ref jobActionValuesCSV, ref errString))
                    {
                        throw new Exception("Failure to create job action values string with error: " + errString);
                    }
                }
            }


            // Create ContentValues holder class...
            AddIntContentValue("JobID", jobDetail.GetJobID(), ref cv);
            AddIntContentValue("JobItemID", jobDetail.GetJobItemID(), ref cv);
            AddIntContentValue("GroupID", jobDetail.GetGroupID(), ref cv);
            AddIntContentValue("Mandatory", (int)jobDetail.GetMandatoryState(), ref cv);
            AddStringContentValue("MinValue", ((Field)jobDetail).GetMinValue(), ref cv);
            AddStringContentValue("MaxValue", ((Field)jobDetail).GetMaxValue(), ref cv);
            // The dependency index is stored shifted by +1: index 4 is stored as 5. The read side
            // in CreateDependancyInfo reverses this. A stored value of 0 or -1 decodes as
            // PreviousField or Disabled rather than as an index.
            AddIntContentValue("DetailDependancy", jobDetail.GetDependancyInfo().DetailIndex + 1, ref cv);    // CV_74A0:  here is the workaround for nullability of basetype int through property types for class props in DependancyInfo -> -1 will be an eexception, as only used in empty constructor in iris
            AddStringContentValue("DependancyValue", jobDetail.GetDependancyInfo().Value, ref cv);
            // Taken from the Field view of the detail; null bytes store NULL.
            AddBlobContentValue("ItemValue", ((Field)jobDetail).GetFieldValueAsByteArray(), ref cv);
            AddStringContentValue("Notes", jobDetail.GetNotes(), ref cv);
            // An empty string is stored when there are no action values.
            AddStringContentValue("JobActionValues", jobActionValuesCSV, ref cv);
            AddIntContentValue("MinLength", jobDetail.GetMinimumLength(), ref cv);        // N.B. we don't use this field (related to IMS requirements)
            AddIntContentValue("MaxLength", jobDetail.GetMaximumLength(), ref cv);        // N.B. we don't use this field (related to IMS requirements)
            AddStringContentValue("FormatExpression", jobDetail.GetFormatExpression(), ref cv);
            AddStringContentValue("FormatHelper", jobDetail.GetFormatHelper(), ref cv);
            AddStringContentValue("DataInputSource", jobDetail.GetDataInputSource(), ref cv);


            return cv;
        }


        // Convert a JobTemplateHeader Data Object into a ContentValues object for DataBase update/insert
        private ContentValues ConvertJobTemplateHeaderDOToDB(JobTemplateHeader jobTemplateHeader)
        {
            // Description is stored in the Value column, and the ID is left out for both insert
            // and update.
            ContentValues cv = new ContentValues();


            // Create ContentValues holder class...
            // CV_50BE..
            AddStringContentValue("VersionID", jobTemplateHeader.GetVersionID(), ref cv);


            // Old enties...
            AddStringContentValue("Code", jobTemplateHeader.GetTemplateCode(), ref cv);
            // The description goes into Value, which ConvertJobTemplateHeaderDBToDO reads back as
            // the description.
            AddStringContentValue("Value", jobTemplateHeader.GetDescription(), ref cv);
            AddIntContentValue("OrderNo", jobTemplateHeader.GetOrderNo(), ref cv);
            AddBoolContentValue("Enabled", jobTemplateHeader.GetEnabled(), ref cv);


            return cv;
        }


        // Convert a set of DB values (from rowCursor) into a new JobTemplateHeader Data Object object
        private JobTemplateHeader ConvertJobTemplateHeaderDBToDO(ICursor rowCursor)
        {
            // All six arguments are read with the non-null retrievers.
            return new JobTemplateHeader(RetrieveIntValue(rowCursor, "ID"),
                                RetrieveStringValue(rowCursor, "VersionID"),    // CV_50BE: VersionID
                                RetrieveStringValue(rowCursor, "Code"),
                                RetrieveStringValue(rowCursor, "Value"),
                                RetrieveIntValue(rowCursor, "OrderNo"),
                                RetrieveBoolValue(rowCursor, "Enabled")
                           );
        }


        // Convert a set of DB values (from rowCursor) into a new JobDetail object
        // N.B.  Job Template Details convert from/to a JobDetail object (but not all fields areused by template details!)
        private JobDetail ConvertJobTemplateDetailDBToDO(ICursor rowCursor)
        {
            // Template rows have no ValueLastChanged or DataInputSource, so the null-date sentinel
            // and null are passed. DefaultValue fills the item value slot and JobTemplateID the
            // job ID slot.
            return CreateNewJobDetail(
                                        RetrieveIntValue(rowCursor, "ID"),
                                        RetrieveIntValue(rowCursor, "JobTemplateID"),
                                        RetrieveIntValue(rowCursor, "JobItemID"),
                                        RetrieveIntValue(rowCursor, "GroupID"),
                                        RetrieveIntValue(rowCursor, "Mandatory"),
                                        RetrieveStringValue(rowCursor, "MinValue"),
                                        RetrieveStringValue(rowCursor, "MaxValue"),
                                        RetrievePossiblyNullIntValue(rowCursor, "DetailDependancy", -1),
                                        RetrieveStringValue(rowCursor, "DependancyValue"),
                                        RetrieveBlobValue(rowCursor, "DefaultValue"),
                                        RetrieveStringValue(rowCursor, "Notes"),
                                        RetrieveStringValue(rowCursor, "JobActionValues"),
                                        RetrievePossiblyNullIntValue(rowCursor, "MinLength", -1),     // N.B. we don't use this field (related to IMS requirements)
                                        RetrievePossiblyNullIntValue(rowCursor, "MaxLength", -1),     // N.B. we don't use this field (related to IMS requirements)
                                        RetrievePossiblyNullStringValue(rowCursor, "FormatExpression"),
                                        RetrievePossiblyNullStringValue(rowCursor, "FormatHelper"),
                                        MiscFunc.GetNullDate(),
                                        null
                                    );
        }


        // Convert a JobDetail Data Object object into a ContentValues object for DataBase update/insert
        private ContentValues ConvertJobTemplateDetailDOToDB(JobDetail jobDetail)
        {
            // Same CSV encoding as ConvertJobDetailDOToDB, so template and job rows parse alike.
            ContentValues cv = new ContentValues();
            string jobActionValuesCSV, errString;
            jobActionValuesCSV = errString = "";

            if (jobDetail.GetJobActionValues() != null)     // CV_75F0: Dont try to encode if there are no job actions...
            {
                if (jobDetail.GetJobActionValues().Count > 0)
                {
                    if (!CSV.CreateCSVString(jobDetail.GetJobActionValues(), CSVTextType.SingleQuotes, ref jobActionValuesCSV, ref errString))
                    {
                        throw new Exception("Failure to create job action values string with error: " + errString);
                    }
                }
            }


            // Create ContentValues holder class...
            AddIntContentValue("JobTemplateID", jobDetail.GetJobID(), ref cv);   // N.B. the template ID is held in the detail's Job ID
            AddIntContentValue("JobItemID", jobDetail.GetJobItemID(), ref cv);
            AddIntContentValue("GroupID", jobDetail.GetGroupID(), ref cv);
            AddIntContentValue("Mandatory", (int)jobDetail.GetMandatoryState(), ref cv);
            AddStringContentValue("MinValue", ((Field)jobDetail).GetMinValue(), ref cv);
            AddStringContentValue("MaxValue", ((Field)jobDetail).GetMaxValue(), ref cv);
            // Same +1 shift as job details, so template rows decode through the same
            // CreateDependancyInfo.
            AddIntContentValue("DetailDependancy", jobDetail.GetDependancyInfo().DetailIndex + 1, ref cv);    // CV_74A0
            AddStringContentValue("DependancyValue", jobDetail.GetDependancyInfo().Value, ref cv);
            // Written as DefaultValue, the column ConvertJobTemplateDetailDBToDO reads.
            AddBlobContentValue("DefaultValue", ((Field)jobDetail).GetFieldValueAsByteArray(), ref cv);
            AddStringContentValue("Notes", jobDetail.GetNotes(), ref cv);
            AddStringContentValue("JobActionValues", jobActionValuesCSV, ref cv);
            AddIntContentValue("MinLength", jobDetail.GetMinimumLength(), ref cv);        // N.B. we don't use this field (related to IMS requirements)
            AddIntContentValue("MaxLength", jobDetail.GetMaximumLength(), ref cv);        // N.B. we don't use this field (related to IMS requirements)
            AddStringContentValue("FormatExpression", jobDetail.GetFormatExpression(), ref cv);
            AddStringContentValue("FormatHelper", jobDetail.GetFormatHelper(), ref cv);


            return cv;
        }


        /// <summary>
        /// The enums DocumentType, RetrievalMethod and RetrievalStatus are stored as integers.
        /// </summary>
        private ContentValues ConvertDocumentDOToDB(JobDocument document, bool addName)
        {
            ContentValues cv = new ContentValues();

            // Only inserts set Name; updates match the row by filename and leave Name alone.
            if (addName)
            {
                AddStringContentValue("Name", document.Filename, ref cv);
            }

            AddStringContentValue("Description", document.Description, ref cv);
            AddIntContentValue("DocumentType", (int)document.DocumentType, ref cv);
            AddIntContentValue("RetrievalMethod", (int)document.RetrievalMethod, ref cv);
            AddStringContentValue("RetrievalDetails", document.RetrievalDetailsCSV, ref cv);
            AddIntContentValue("RetrievalStatus", (int)document.RetrievalStatus, ref cv);
            AddStringContentValue("FilePath", document.LocalFilePath, ref cv);
            // The null-date sentinel becomes NULL through AddDateTimeContentValue.
            AddDateTimeContentValue("LastViewed", document.LastViewedDate, ref cv);

            return cv;
        }


        /// <summary>
        /// Link row for the job link table, with the owner stored in JobID.
        /// </summary>
        private ContentValues ConvertJobDocumentLinkDOToDB(DocumentLinkInfo documentLinkInfo)
        {
            ContentValues cv = new ContentValues();

            AddIntContentValue("JobID", documentLinkInfo.JobOrTemplateID, ref cv);
            AddIntContentValue("DocumentID", documentLinkInfo.DocumentID, ref cv);
            AddIntContentValue("DetailIndex", documentLinkInfo.DetailIndex, ref cv);
            AddIntContentValue("UserMustView", (int)documentLinkInfo.UserMustView, ref cv);

            return cv;
        }


        /// <summary>
        /// Same columns, with the owner stored in JobTemplateID.
        /// </summary>
        private ContentValues ConvertJobTemplateDocumentLinkDOToDB(DocumentLinkInfo documentLinkInfo)
        {
            ContentValues cv = new ContentValues();

            AddIntContentValue("JobTemplateID", documentLinkInfo.JobOrTemplateID, ref cv);
            AddIntContentValue("DocumentID", documentLinkInfo.DocumentID, ref cv);
            AddIntContentValue("DetailIndex", documentLinkInfo.DetailIndex, ref cv);
            AddIntContentValue("UserMustView", (int)documentLinkInfo.UserMustView, ref cv);

            return cv;
        }


        // Convert a JobItem Data Object into a ContentValues object for DataBase update/insert
        private ContentValues ConvertJobItemDOToDB(JobItem jobItem)
        {
            // Code, type text and description are always written; the row ID never is.
            ContentValues cv = new ContentValues();

            AddStringContentValue("JobItemCode", jobItem.GetCode(), ref cv);
            AddStringContentValue("Type", jobItem.GetItemTypeAsString(), ref cv);
            AddStringContentValue("Description", jobItem.GetDescription(), ref cv);

            // Only add a list ID of 1 or more
            if (jobItem.GetListID() >= 1)
            {
                AddIntContentValue("ListID", jobItem.GetListID(), ref cv);
            }

            return cv;
        }


        // Convert a set of DB values (from rowCursor) into a new JobItem object
        private JobItem ConvertJobItemDBToDO(ICursor rowCursor)
        {
            // A NULL ListID reads as 0.
            return new JobItem(
                                RetrieveIntValue(rowCursor, "JobItemID"),
                                RetrieveStringValue(rowCursor, "JobItemCode"),
                                RetrieveStringValue(rowCursor, "Description"),
                                RetrieveStringValue(rowCursor, "Type"),
                                RetrievePossiblyNullIntValue(rowCursor, "ListID")
                            );
        }


        // Convert a set of DB values (from rowCursor) into a new JobDetailList object
        private JobDetailList ConvertListDBToDO(ICursor rowCursor)
        {
            // Only ID and code are read for a list header.
            return new JobDetailList(
                                            RetrieveIntValue(rowCursor, "ListID"),
                                            RetrieveStringValue(rowCursor, "ListCode")
                                        );
        }


        /// <summary>
        /// Only the list code is stored; the ID is assigned on insert.
        /// </summary>
        private ContentValues ConvertListHeaderDOToDB(JobDetailList list)
        {
            ContentValues cv = new ContentValues();
            AddStringContentValue("ListCode", list.GetCode(), ref cv);

            return cv;
        }


        /// <summary>
        /// Builds an item row with code, list ID, value, order, enabled flag and optionally a
        /// sublist ID.
        /// </summary>
        private ContentValues ConvertListItemDOToDB(JobDetailListItem listItem)
        {
            ContentValues cv = new ContentValues();

            AddStringContentValue("ListItemCode", listItem.GetCode(), ref cv);
            AddIntContentValue("ListID", listItem.GetListID(), ref cv);
            // GetValue is cast to string, so a non-string value throws InvalidCastException.
            AddStringContentValue("Name", (string)listItem.GetValue(), ref cv);
            AddIntContentValue("OrderNo", listItem.GetOrderNo(), ref cv);
            AddBoolContentValue("Enabled", listItem.GetEnabled(), ref cv);


            // CV_75F5: Only add a sublist ID of 1 or more
            int sublistIDTemp;
            sublistIDTemp = listItem.GetSublistID();

            // Only sublist IDs of 1 or more are written. Smaller values leave the column out.
            if (sublistIDTemp >= 1)
            {
                AddIntContentValue("SublistID", sublistIDTemp, ref cv);
            }


            return cv;
        }


        // Convert a set of DB values (from rowCursor) into a new ListItemToView object
        private ListItemToView ConvertListItemDBToDO(ICursor rowCursor)
        {
            // A NULL SublistID reads as 0 here, so 0 stands for no sublist.
            return new ListItemToView(
                                        RetrieveIntValue(rowCursor, "ListItemID"),
                                        RetrieveStringValue(rowCursor, "ListItemCode"),
                                        RetrieveIntValue(rowCursor, "ListID"),
                                        RetrieveStringValue(rowCursor, "Name"),
                                        RetrieveIntValue(rowCursor, "OrderNo"),
                                        RetrieveBoolValue(rowCursor, "Enabled"),
                                        RetrievePossiblyNullIntValue(rowCursor, "SublistID")    // CV_75F5: Getting value as POSSIBLY NULL value..
                                    );                                                          //          ...and populating to a type nullable data structure
        }


        // Convert a set of DB values (from rowCursor) into a new SimpleListItem object
        private SimpleListItem ConvertListItemDBToDO2(ICursor rowCursor)
        {
            // Same item columns as ConvertListItemDBToDO, but without ListID and SublistID.
            return new SimpleListItem(
                                        RetrieveIntValue(rowCursor, "ListItemID"),
                                        RetrieveStringValue(rowCursor, "ListItemCode"),
                                        RetrieveStringValue(rowCursor, "Name"),
                                        RetrieveIntValue(rowCursor, "OrderNo"),
                                        RetrieveBoolValue(rowCursor, "Enabled")
                                     );
        }


        /// <summary>
        /// Group row built from code, description, order, enabled flag and default bytes.
        /// </summary>
        private ContentValues ConvertGroupDOToDB(JobDetailGroup group)
        {
            ContentValues cv = new ContentValues();

            AddStringContentValue("Code", group.GetCode(), ref cv);
            // GetValue is cast to string before being stored as the description.
            AddStringContentValue("Description", (string)group.GetValue(), ref cv);
            AddIntContentValue("OrderNo", group.GetOrderNo(), ref cv);
            AddBoolContentValue("Enabled", group.GetEnabled(), ref cv);
            AddBlobContentValue("DefaultValue", group.GetDefaultValue(), ref cv);


            return cv;
        }

        /// <summary>
        /// Reads the same six columns ConvertGroupDOToDB writes.
        /// </summary>
        private JobDetailGroup ConvertGroupDBToDO(ICursor rowCursor)
        {
            return new JobDetailGroup(
                                        RetrieveIntValue(rowCursor, "ID"),
                                        RetrieveStringValue(rowCursor, "Code"),
                                        RetrieveStringValue(rowCursor, "Description"),
                                        RetrieveIntValue(rowCursor, "OrderNo"),
                                        RetrieveBoolValue(rowCursor, "Enabled"),
                                        RetrieveBlobValue(rowCursor, "DefaultValue")
                                    );
        }


        // Convert a JobAction Data Object into a ContentValues object for DataBase update/insert
        private ContentValues ConvertJobActionDOToDB(JobAction jobAction)
        {
            // The action's ID is left out, so InsertJobAction gets a fresh ID and UpdateJobAction
            // picks its row through GetID separately. Enums are stored as integers.
            ContentValues cv = new ContentValues();

            AddStringContentValue("ActionReference", jobAction.GetReference(), ref cv);             // AdHoc
            AddStringContentValue("VersionID", jobAction.GetVersionID(), ref cv);                   // CV_50D2: VersionID
            AddIntContentValue("JobID", jobAction.GetJobID(), ref cv);
            AddIntContentValue("JobDetailID", jobAction.GetJobDetailID(), ref cv);
            AddStringContentValue("ActionReason", jobAction.GetNonConformanceDetails(), ref cv);
            AddDateTimeContentValue("DateRaised", jobAction.GetRaisedDate(), ref cv);
            AddStringContentValue("ActionRequired", jobAction.GetCorrectiveActionDetails(), ref cv);
            AddBlobContentValue("Photograph", jobAction.GetPhotograph(JobAction.PhotoType.Reason), ref cv);
            AddStringContentValue("ClosureDetails", jobAction.GetClosureDetails(), ref cv);
            AddDateTimeContentValue("DateClosed", jobAction.GetClosureDate(), ref cv);


            // N.B. We must fake up an appropriate BLOB containing the signature in .OSF
            if (jobAction.GetClosureSignature() != null)
            {
                // A signature object is stored as its OSF bytes.
                AddBlobContentValue("Signature", jobAction.GetClosureSignature().GetDataAsOSF(), ref cv);
            }
            else
            {
                AddBlobContentValue("Signature", null, ref cv);
            }


            AddBlobContentValue("ClosurePhotograph", jobAction.GetPhotograph(JobAction.PhotoType.Closure), ref cv);
            AddIntContentValue("Status", (int)jobAction.GetStatus(), ref cv);
            AddIntContentValue("RaisedTransmitStatus", (int)jobAction.GetTransmitStatus(JobAction.TransmitStatusType.Raised), ref cv);
            AddIntContentValue("ClosedTransmitStatus", (int)jobAction.GetTransmitStatus(JobAction.TransmitStatusType.Closed), ref cv);

            // CV_7460
            AddStringContentValue("NonConfCauseCode", jobAction.GetNonconfCauseCode(), ref cv);
            AddStringContentValue("NonConfResponsibilityCode", jobAction.GetNonconfRespCode(), ref cv);
            AddDateTimeContentValue("NonConfDateRequired", jobAction.GetNonconfReqdDate(), ref cv);
            AddIntContentValue("WhenToClose", (int)jobAction.GetWhenToClose(), ref cv);
            AddStringContentValue("NonConfPriorityCode", jobAction.GetNonconfPriorityCode(), ref cv);

            return cv;
        }


        // Convert a set of DB values (from rowCursor) into a new JobAction Data Object object
        private JobAction ConvertJobActionDBToDO(ICursor rowCursor)
        {
            // Signature comes back as raw bytes, not as the signature object
            // ConvertJobActionDOToDB received; the JobAction constructor gets the bytes.
            return new JobAction(RetrieveIntValue(rowCursor, "ID"),
                                RetrieveStringValue(rowCursor, "ActionReference"),
                                RetrieveStringValue(rowCursor, "VersionID"),                  // CV_50D2: VersionID
                                RetrieveIntValue(rowCursor, "JobID"),
                                RetrieveIntValue(rowCursor, "JobDetailID"),
                                RetrieveStringValue(rowCursor, "NonConfPriorityCode"),
                                RetrieveStringValue(rowCursor, "ActionReason"),
                                RetrievePossiblyNullDateTimeValue(rowCursor, "DateRaised"),
                                RetrieveStringValue(rowCursor, "ActionRequired"),
                                RetrieveBlobValue(rowCursor, "Photograph"),
                                RetrieveStringValue(rowCursor, "ClosureDetails"),
                                RetrievePossiblyNullDateTimeValue(rowCursor, "DateClosed"),
                                RetrieveBlobValue(rowCursor, "Signature"),
                                RetrieveBlobValue(rowCursor, "ClosurePhotograph"),
                                (JobAction.RaisedStatus)RetrieveIntValue(rowCursor, "Status"),
                                (TransmitStatus)RetrieveIntValue(rowCursor, "RaisedTransmitStatus"),
                                (TransmitStatus)RetrieveIntValue(rowCursor, "ClosedTransmitStatus"),
                                RetrieveStringValue(rowCursor, "NonConfCauseCode"),         // CV_7460: Addtl actions fileds...
                                RetrieveStringValue(rowCursor, "NonConfResponsibilityCode"),
                                RetrievePossiblyNullDateTimeValue(rowCursor, "NonConfDateRequired"),
                                (JobAction.WhenToClose)RetrieveIntValue(rowCursor, "WhenToClose")
                            );    
        }

        // Convert a set of DB values (from rowCursor) into a new JobActionSummary Data Object
        private JobActionSummary ConvertJobActionSummaryDBToDO(ICursor rowCursor)
        {
            // Need to duplicate status calulation that was originally undertaken at SQL level...
            int transmitStatus = 0;
            JobActionSummary.JobActionStatus jobActionStatus = JobActionSummary.JobActionStatus.Open;
            // NotSent is kept when the chosen transmit status is 0 or negative.
            JobActionSummary.TransmitStatus jobActionTransmitStatus = JobActionSummary.TransmitStatus.NotSent;

            // Starts from the raised transmit status; for example, an open action with Status 1
            // and RaisedTransmitStatus 3 ends as Open and Sent.
            transmitStatus = RetrieveIntValue(rowCursor, "RaisedTransmitStatus");

            // Status 2 is treated as closed. In that case the closed transmit status decides the
            // summary, not the raised one.
            if (RetrieveIntValue(rowCursor, "Status") == 2)
            {
                // For example, Status 2 with ClosedTransmitStatus 1 gives Closed and Sending, even
                // if the raised status was 3.
                transmitStatus = RetrieveIntValue(rowCursor, "ClosedTransmitStatus");
                jobActionStatus = JobActionSummary.JobActionStatus.Closed;
            }

            // Transmit status values 1 and 2 map to ToBeSent, and 3 or more maps to Sent. Any
            // other value, such as 0, stays Unknown.
            if (transmitStatus == 1 || transmitStatus == 2)   // N.B. db value 1 is used for (RESENDING) and db value 2 is used for (RESUBMITTING) - both tehse values means this action is not transmitted/delivered
            {
                jobActionTransmitStatus = JobActionSummary.TransmitStatus.Sending;
            }
            else  if (transmitStatus >= 3)   // Delivered (received by back office) counts as transmitted/delivered for our purposes
            {
                jobActionTransmitStatus = JobActionSummary.TransmitStatus.Sent;
            }

            // DateRaised is read with the non-null date reader.
            return new JobActionSummary(
                                RetrieveIntValue(rowCursor, "ID"),
                                RetrieveIntValue(rowCursor, "JobID"),
                                RetrieveIntValue(rowCursor, "JobDetailID"),
                                RetrieveIntValue(rowCursor, "JobItemID"),
                                RetrieveStringValue(rowCursor, "ActionReference"),
                                RetrieveStringValue(rowCursor, "Value"),
                                RetrieveStringValue(rowCursor, "Description"),
                                RetrieveDateTimeValue(rowCursor, "DateRaised"),
                                jobActionTransmitStatus,
                                jobActionStatus
                            );
        }


        // Convert a set of DB values (from rowCursor) into a new SimpleListItem Data Object object
        private SimpleListItem ConvertBasicListItemDBToDO(ICursor rowCursor)
        {
            // The IsDefault flag is read along with the other basic item columns.
            return new SimpleListItem(
                                  RetrieveIntValue(rowCursor, "ID"),
                                  RetrieveStringValue(rowCursor, "Code"),
                                  RetrieveStringValue(rowCursor, "Value"),
                                  RetrieveIntValue(rowCursor, "OrderNo"),
                                  RetrieveBoolValue(rowCursor, "Enabled"),
                                  RetrieveBoolValue(rowCursor, "IsDefault")
                                );
        }

        // Convert a set of DB values (from rowCursor) into a new Preset Data Object object
        private Preset ConvertPresetCategoryListItemDBToDO(ICursor rowCursor)
        {
            // The category is parsed from the row's Code column, and the fourth constructor
            // argument is always null here.
            return new Preset(
                                  RetrieveStringValue(rowCursor, "ListItemCode"),
                                  RetrieveStringValue(rowCursor, "Name"),
                                  Preset.CategoryParseFromDB(RetrieveStringValue(rowCursor, "Code")),
                                  null,
                                  RetrieveBoolValue(rowCursor, "Enabled")
                            );
        }
        /// <summary>
        /// Used for inserts, where the item must be tied to its type.
        /// </summary>
        private ContentValues ConvertBasicListItemDOToDB(int basicListTypeID, SimpleListItem basicListItem)
        {
            ContentValues cv = new ContentValues();

            AddIntContentValue("BasicListTypeID", basicListTypeID, ref cv);


            // Write non-ID fields...
            ConvertBasicListItemDOToDBCommon(basicListItem, ref cv);

            return cv;
        }


        /// <summary>
        /// Used for updates, so the item's type is not changed.
        /// </summary>
        private ContentValues ConvertBasicListItemDOToDB(SimpleListItem basicListItem)
        {
            ContentValues cv = new ContentValues();

            // Write non-ID fields...
            ConvertBasicListItemDOToDBCommon(basicListItem, ref cv);

            return cv;
        }
        /// <summary>
        /// Returns the same cv it filled, so callers can return it directly.
        /// </summary>
        private ContentValues ConvertBasicListItemDOToDBCommon(SimpleListItem basicListItem, ref ContentValues cv)
        {

            // Write non-ID fields...
            AddStringContentValue("Code", basicListItem.Code, ref cv);
            AddStringContentValue("Value", basicListItem.ItemValue, ref cv);
            AddIntContentValue("OrderNo", basicListItem.OrderNo, ref cv);
            AddBoolContentValue("Enabled", basicListItem.Enabled, ref cv);
            AddBoolContentValue("IsDefault", basicListItem.IsDefault, ref cv);

            return cv;
        }


        
        /// <summary>
        /// Writes JobID, reason code and notes; ID is left to the database.
        /// </summary>
        private ContentValues ConvertJobAbortInfoDOToDB(JobAbortInfo jobAbortInfo)
        {
            ContentValues cv = new ContentValues();
            AddIntContentValue("JobID", jobAbortInfo.JobID, ref cv);
            AddStringContentValue("AbortReasonCode", jobAbortInfo.AbortReasonCode, ref cv);
            AddStringContentValue("AbortNotes", jobAbortInfo.AbortNotes, ref cv);
            return cv;
        }


        // Convert a set of DB values (from rowCursor) into a new JobAbortInfo Data Object object
        private JobAbortInfo ConvertJobAbortInfoDBToDO(ICursor rowCursor)
        {
            // Reason code and notes may be NULL and come back as null.
            return new JobAbortInfo
                                           {
                                               ID = RetrieveIntValue(rowCursor, "ID"),
                                               JobID = RetrieveIntValue(rowCursor, "JobID"),
                                               AbortReasonCode = RetrievePossiblyNullStringValue(rowCursor, "AbortReasonCode"),
                                               AbortNotes = RetrievePossiblyNullStringValue(rowCursor, "AbortNotes")
                                           };
        }



        /// <summary>
        /// Produces one Name and Value ContentValues for each setting in a fixed list, and every
        /// value is turned to text by the overload that matches its type. A new setting must be
        /// added here to be written at all.
        /// </summary>
        private List<ContentValues> ConvertMainSettingsDOToDB(iJob2Settings mainSettings)
        {
            List<ContentValues> cvList = new List<ContentValues>();

            // Each call appends one row to cvList, in the order listed.
            AddMainSettingContentValue("LogFile", mainSettings.logFile, ref cvList);                                               // 0
            AddMainSettingContentValue("AbortSigRequired", mainSettings.abortSigRequired.ToString(), ref cvList);    // 12
            AddMainSettingContentValue("ForceMandatoryItems", mainSettings.forceMandatoryItems, ref cvList);                       // 19
            AddMainSettingContentValue("CreateNewJobs", mainSettings.createNewJobs, ref cvList);                                   // 24
            AddMainSettingContentValue("MaxPhotoSize", mainSettings.maxPhotoSize, ref cvList);                                     // 26
            AddMainSettingContentValue("CAFunctionality", mainSettings.caFunctionality, ref cvList);                               // 30
            AddMainSettingContentValue("StartJob", mainSettings.startJob, ref cvList);                                             // 46
            AddMainSettingContentValue("AbortJob", mainSettings.abortJob, ref cvList);                                             // 47
            AddMainSettingContentValue("DeleteRaisedJobs", mainSettings.deleteRaisedJobs, ref cvList);                             // 50
            AddMainSettingContentValue("JobInfoScreensToShow", mainSettings.showJobInfoScreens, ref cvList);                       // 51
            AddMainSettingContentValue("HousekeepingInterval", mainSettings.housekeepingInterval, ref cvList);                     // 52
            AddMainSettingContentValue("DeleteOldJobsPeriod", mainSettings.deleteOldJobsPeriod, ref cvList);                       // 53
            AddMainSettingContentValue("NextHousekeepingTime", mainSettings.nextHousekeepingTime, ref cvList);                     // 54
            AddMainSettingContentValue("CompleteJobMsgIDPrefix", mainSettings.completeJobMsgIDPrefix, ref cvList);                 // 57
            AddMainSettingContentValue("DelaySendJob", mainSettings.delaySendJob, ref cvList);                                     // 58
            AddMainSettingContentValue("DelaySendJobLimit", mainSettings.delaySendJobLimit, ref cvList);                           // 60
            AddMainSettingContentValue("CompleteJobMsgIDMethod", (int)mainSettings.completeJobMsgIDMethod, ref cvList);            // 73
            AddMainSettingContentValue("CompleteJobMsgIDExpression", mainSettings.completeJobMsgIDExpression, ref cvList);         // 75
            AddMainSettingContentValue("DeleteOpenActions", mainSettings.deleteOpenActions, ref cvList);                           // 50_60
            AddMainSettingContentValue("CompleteJobMessageVersion", (int)mainSettings.completeJobMessageVersion, ref cvList);      // 50_6C
            AddMainSettingContentValue("GPSComPortNumber", mainSettings.gpsComPortNumber, ref cvList);                             // 53_20  -  N.B. This -> Created in 54A, but removed in GPS_5BA4
            AddMainSettingContentValue("GPSComPortBaudRate", (int)mainSettings.gpsComPortBaudRate, ref cvList);                    // 53_20       "     "                                                          " 
            AddMainSettingContentValue("CancelledJobsMustExist", mainSettings.cancelledJobsMustExist, ref cvList);                 // 53_1E
            AddMainSettingContentValue("AcknowledgeCJAs", mainSettings.acknowledgeCJAs, ref cvList);                               // 542C
            AddMainSettingContentValue("UserPrefs", mainSettings.userPreferences.GetUserPrefsAsString(), ref cvList);              // M283
            AddMainSettingContentValue("DeleteOldPhotos", mainSettings.deleteOldPhotos, ref cvList);                               // C695
            AddMainSettingContentValue("DeleteOldPhotosLimit", mainSettings.deleteOldPhotosThreshold, ref cvList);                 // C695
            AddMainSettingContentValue("UsingNCCauses", mainSettings.usingNCCauses, ref cvList);                                   // 7460
            AddMainSettingContentValue("UsingNCResps", mainSettings.usingNCResps, ref cvList);                                     // 7460
            AddMainSettingContentValue("UsingNCReqdDate", mainSettings.usingNCReqdDate, ref cvList);                               // 7460
            AddMainSettingContentValue("NUQEnabled", mainSettings.nuqEnabled, ref cvList);                                         // 8515 
            AddMainSettingContentValue("NUQShowMessage", mainSettings.nuqShowMessage, ref cvList);                                 // 8515 
            AddMainSettingContentValue("NUQNavBehaviour", (int)mainSettings.nuqNavBehaviour, ref cvList);                          // 8515 
            AddMainSettingContentValue("RaiseJobActionMode", (int)mainSettings.raiseJobActionMode, ref cvList);                    // 887E 
            AddMainSettingContentValue("LoginType", (int)mainSettings.loginMode, ref cvList);                                      // E27F 
            AddMainSettingContentValue("LoginTimeout", mainSettings.loginTimeout.ToString(), ref cvList);                          // E27F 
            AddMainSettingContentValue("SecurityWSURL", mainSettings.securityWSURL, ref cvList);                                   // E27F 
            AddMainSettingContentValue("BusinessProcessWSURL", mainSettings.businessProcessWSURL, ref cvList);                     // E27F 
            AddMainSettingContentValue("PortalINIFile", mainSettings.portalINIFile, ref cvList);                                   // E27F 
            AddMainSettingContentValue("ClientID", mainSettings.clientID, ref cvList);                                             // E27F 
            AddMainSettingContentValue("AbortJobMessageVersion", (int)mainSettings.abortJobMessageVersion, ref cvList);            // 50_74
            AddMainSettingContentValue("JobActionClosedMessageVersion", (int)mainSettings.jobActionClosedMessageVersion, ref cvList);// 50_7F
            AddMainSettingContentValue("TimeSyncMode", (int)mainSettings.timeSyncMode, ref cvList);                                // D38E
            AddMainSettingContentValue("TimeWSURL", mainSettings.timeWSURL, ref cvList);                                           // D38E
            AddMainSettingContentValue("TimeWSPassword", mainSettings.timeWSPassword, ref cvList);                                 // D38E
            AddMainSettingContentValue("EnforcedTimeZone", mainSettings.enforcedTimeZone, ref cvList);                             // D38E
            AddMainSettingContentValue("AbortPhotoRequired", (int)mainSettings.abortPhotoRequired, ref cvList);                    // E07F
            AddMainSettingContentValue("DocumentCacheFolder", mainSettings.documentCacheFolder, ref cvList);                       // ADHOC
            AddMainSettingContentValue("DocumentCacheBackupFolder", mainSettings.documentCacheBackupFolder, ref cvList);           // ADHOC
            AddMainSettingContentValue("DocumentExpiryPeriod", mainSettings.documentExpiryPeriod, ref cvList);                     // ADHOC
            AddMainSettingContentValue("FTPResponseDelay", mainSettings.ftpResponseDelay, ref cvList);                             // ADHOC
            AddMainSettingContentValue("JobStatusWorkflow", mainSettings.jobStatusWorkflow, ref cvList);                           // E27F 
            AddMainSettingContentValue("AllowBrowsePhotos", mainSettings.allowBrowsePhotos, ref cvList);                           // AC0B
            AddMainSettingContentValue("GPSDataFile", mainSettings.gpsDataFile, ref cvList);                                       // 542F
            AddMainSettingContentValue("GPSAgeThreshold", mainSettings.gpsAgeThreshold.ToString(), ref cvList);                    // 542F
            AddMainSettingContentValue("ShowPhotoPreview", mainSettings.showPhotoPreview, ref cvList);                             // ADHOC
            AddMainSettingContentValue("ApplyJSWorkflowToTemplateJobs", mainSettings.applyJSWorkflowToTemplateJobs, ref cvList);   // ADHOC
            AddMainSettingContentValue("SystemsWSURL", mainSettings.systemsWSURL, ref cvList);                                     // ADHOC
            AddMainSettingContentValue("AbortNotesRequired", (int)mainSettings.abortNotesRequired, ref cvList);                    // 2E9D
            AddMainSettingContentValue("PhotoResizeWidth", mainSettings.PhotoMaxWidth, ref cvList);                                // 542D
            AddMainSettingContentValue("PhotoResizeHeight", mainSettings.PhotoMaxHeight, ref cvList);                              // 542D
            AddMainSettingContentValue("PhotoResizeQuality", mainSettings.photoResizeQuality, ref cvList);                         // 542D
            AddMainSettingContentValue("PhotoThumbnailWidth", mainSettings.photoThumbnailWidth, ref cvList);                       // 542D
            AddMainSettingContentValue("PhotoThumbnailHeight", mainSettings.photoThumbnailHeight, ref cvList);                     // 542D
            AddMainSettingContentValue("PortalDestination", mainSettings.portalDestination, ref cvList);                           // 5431
            AddMainSettingContentValue("RegularConnectInterval", mainSettings.mRegularConnectInterval, ref cvList);                // 5431
            AddMainSettingContentValue("IMSWorkInterval", mainSettings.sIMSWorkInterval, ref cvList);                              // 5431
            AddMainSettingContentValue("PortalTimeoutBase", mainSettings.sPortalTimeoutBase, ref cvList);                          // 5431
            AddMainSettingContentValue("PortalTimeoutPerRecord", mainSettings.sPortalTimeoutPerRecord, ref cvList);                // 5431
            AddMainSettingContentValue("ShowJobInfo", mainSettings.showJobInfo, ref cvList);                                       // FC9A
            AddMainSettingContentValue("CheckForUnsentJobsInterval", mainSettings.mCheckForUnsentJobsInterval, ref cvList);        // 709B
            AddMainSettingContentValue("DeviceWSURL", mainSettings.deviceWSURL, ref cvList);                                       // CB63
            AddMainSettingContentValue("DeviceID", mainSettings.deviceID.ToString(), ref cvList);                                  // CB63
            AddMainSettingContentValue("DeviceConnectStatus", (int)mainSettings.deviceConnectStatus, ref cvList);                  // CB63
            AddMainSettingContentValue("ConfigureAutoNumbers", mainSettings.configureAutoNumbers, ref cvList);                     // ADHOC
            AddMainSettingContentValue("OnlyShowTodaysClosedJobs", mainSettings.onlyShowTodaysClosedJobs, ref cvList);             // ADHOC

            return cvList;
        }


        /// <summary>
        /// The list overloads wrap each setting in its own ContentValues so InsertMainSettings can
        /// insert one row per setting.
        /// </summary>
        private void AddMainSettingContentValue(string settingName, int settingValue, ref List<ContentValues> cvList)
        {
            ContentValues cvTemp = new ContentValues();

            AddMainSettingContentValue(settingName, settingValue, ref cvTemp);
            cvList.Add(cvTemp);
        }

        private void AddMainSettingContentValue(string settingName, double settingValue, ref List<ContentValues> cvList)
        {
            ContentValues cvTemp = new ContentValues();

            AddMainSettingContentValue(settingName, settingValue, ref cvTemp);
            cvList.Add(cvTemp);
        }

        private void AddMainSettingContentValue(string settingName, bool settingValue, ref List<ContentValues> cvList)
        {
            ContentValues cvTemp = new ContentValues();

            AddMainSettingContentValue(settingName, settingValue, ref cvTemp);
            cvList.Add(cvTemp);
        }

        private void AddMainSettingContentValue(string settingName, DateTime settingValue, ref List<ContentValues> cvList)
        {
            ContentValues cvTemp = new ContentValues();

            AddMainSettingContentValue(settingName, settingValue, ref cvTemp);
            cvList.Add(cvTemp);
        }

        private void AddMainSettingContentValue(string settingName, string settingValue, ref List<ContentValues> cvList)
        {
            ContentValues cvTemp = new ContentValues();

            AddMainSettingContentValue(settingName, settingValue, ref cvTemp);
            cvList.Add(cvTemp);
        }


        /// <summary>
        /// The integer is stored as its decimal text.
        /// </summary>
        private void AddMainSettingContentValue(string settingName, int settingValue, ref ContentValues cv)
        {
            AddMainSettingContentValue(settingName, settingValue.ToString(), ref cv);
        }

        private void AddMainSettingContentValue(string settingName, double settingValue, ref ContentValues cv)
        {
            // Formatted with en-GB culture, so the text is the same whatever culture the device
            // uses.
            AddMainSettingContentValue(settingName, settingValue.ToString(new System.Globalization.CultureInfo("en-GB")), ref cv);
        }

        /// <summary>
        /// bool.ToString gives "True" or "False".
        /// </summary>
        private void AddMainSettingContentValue(string settingName, bool settingValue, ref ContentValues cv)
        {
            AddMainSettingContentValue(settingName, settingValue.ToString(), ref cv);
        }

        private void AddMainSettingContentValue(string settingName, DateTime settingValue, ref ContentValues cv)
        {
            // Dates are stored as en-GB formatted text, not as a long like the other date columns.
            AddMainSettingContentValue(settingName, settingValue.ToString(new System.Globalization.CultureInfo("en-GB")), ref cv);
        }

        /// <summary>
        /// Every setting overload ends here, writing the Name and Value columns; a null value is
        /// stored as NULL.
        /// </summary>
        private void AddMainSettingContentValue(string settingName, string settingValue, ref ContentValues cv)
        {
            AddStringContentValue("Name", settingName, ref cv);
            AddStringContentValue("Value", settingValue, ref cv);
        }


        /// <summary>
        /// Prefix, padding and next number for the job reference table.
        /// </summary>
        private ContentValues ConvertAutoNumberSettingsDOToDB(AutoNumber autoNumber)
        {
            ContentValues cv = new ContentValues();

            AddStringContentValue("Prefix", autoNumber.prefix, ref cv);
            AddIntContentValue("NumPadding", autoNumber.padding, ref cv);
            AddIntContentValue("NextNum", autoNumber.nextNum, ref cv);

            return cv;
        }


        /// <summary>
        /// Same three columns as the job version; only the table DBAccess writes them to differs.
        /// </summary>
        private ContentValues ConvertActionAutoNumberSettingsDOToDB(AutoNumber autoNumber)
        {
            ContentValues cv = new ContentValues();

            AddStringContentValue("Prefix", autoNumber.prefix, ref cv);
            AddIntContentValue("NumPadding", autoNumber.padding, ref cv);
            AddIntContentValue("NextNum", autoNumber.nextNum, ref cv);


            return cv;
        }


        /// <summary>
        /// IPAddress is filled from GatewayServerIP.
        /// </summary>
        private ContentValues ConvertPortalSettingsDOToDB(PortalSettings portalSettings)
        {
            ContentValues cv = new ContentValues();

            AddStringContentValue("Username", portalSettings.Username, ref cv);
            AddStringContentValue("Password", portalSettings.Password, ref cv);
            AddStringContentValue("Company", portalSettings.Company, ref cv);
            AddStringContentValue("IPAddress", portalSettings.GatewayServerIP, ref cv);

            return cv;
        }


        /// <summary>
        /// One preset link row: item, preset list and category.
        /// </summary>
        private ContentValues ConvertPresetLinkDOToDB(PresetLinkInfo presetLink)
        {
            ContentValues cv = new ContentValues();

            AddIntContentValue("JobItemID", presetLink.JobItemID, ref cv);
            // ListID is stored under the column name PresetListID.
            AddIntContentValue("PresetListID", presetLink.ListID, ref cv);
            AddIntContentValue("CategoryID", presetLink.CategoryID, ref cv);

            return cv;
        }


        /// <summary>
        /// Decodes the stored DetailDependancy value. -1 (also the value used when the column is
        /// NULL) means Disabled, and 0 means PreviousField. Any other value is an index stored +1,
        /// so a stored 5 becomes index 4.
        /// </summary>
        private JobDetail.DependancyInfo CreateDependancyInfo(int inDetailDependency, string inDependancyValue)
        {
            JobDetail.DependancyInfo retVal;

            if (inDetailDependency == -1)
            {
                // A value of -1 gives DependancyType.None, keeping the stored value text.
                retVal = new JobDetail.DependancyInfo(JobDetail.DependancyType.None, inDependancyValue);

            }
            else if (inDetailDependency == 0)
            {
                // A value of 0 gives DependancyType.Multiple.
                retVal = new JobDetail.DependancyInfo(JobDetail.DependancyType.Multiple, inDependancyValue);

            }
            else
            {
                retVal = new JobDetail.DependancyInfo(inDetailDependency - 1, inDependancyValue);      // -1:  we subtract one to make the index base zero (because we added (+1 for undefined conversion) when storing this value
            }


            return retVal;
        }


        // Close a Row Cursor, and heedfully dispose of it
        private void CloseRowCursor(ICursor rowCursor)
        {
            // The IsClosed guard lets this be called more than once on the same cursor, and with
            // null. That is what makes it safe both on the failure paths and in the catch blocks
            // after an earlier close.
            if (rowCursor != null && !rowCursor.IsClosed)
            {
                // Close is called before Dispose, so the cursor is released explicitly first.
                rowCursor.Close();
                rowCursor.Dispose();
            }
        }


        // Heedfully dispose of ContentValues resource
        private void DisposeContentValues(ContentValues contentValues)
        {
            // Null is accepted so catch blocks can call this even when the exception happened
            // before the ContentValues was created.
            if (contentValues != null)
            {
                // Dispose releases the ContentValues wrapper once the insert or update is done.
                contentValues.Dispose();
            }
        }


        // Given a DateTime, return a nullable DateTime...
        private DateTime? GetNullableDateTime(DateTime dtInput)
        {
            // The null-date sentinel becomes null; any other date is returned unchanged as a
            // nullable value.
            if (MiscFunc.GetNullDate() == dtInput)
            {
                return null;
            }

            return dtInput;
        }



        // Boilerplate error handling code...
        protected bool Failure(string funcName, string message)
        {
            // Failure and GetLastError both go through ErrorMessage, so the last error is kept
            // there rather than in this object. The public methods return whatever Failure returns
            // on their error paths.
            return Model.ErrorMessage.Failure(funcName, message);
        }

        protected bool Failure(string funcName, Exception ev)
        {
            return Model.ErrorMessage.Failure(funcName, ev);
        }

        protected bool Failure(string funcName, string preamble, Exception ev)
        {
            return Model.ErrorMessage.Failure(funcName, preamble, ev);
        }


        private void SetLastRollbackError(string funcName, Exception ev)
        {
            // The exception text is prefixed with "Exception: " and then with the function name,
            // giving for example "TransactionRollback: Exception: ...".
            SetLastRollbackError(funcName, String.Format("Exception: {0}", ev.ToString()));
        }

        private void SetLastRollbackError(string funcName, string newErrorString)
        {
            // Each call replaces the previous rollback error rather than appending to it.
            _rollbackErrorString = String.Format("{0}: {1}", funcName, newErrorString);
        }



        public string GetLastError()
        {
            return Model.ErrorMessage.GetLastError();
        }


        public string GetLastRollbackError()
        {
            // Returns null if no rollback has failed yet.
            return _rollbackErrorString;
        }

    }
}
