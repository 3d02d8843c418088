/*
 * Builds the SQL statements that the job and portal SQLite databases need, as ordered lists of
 * strings for a caller to run one by one. It covers the schema, indexes and seed rows for a new
 * database, a block of sample data for testing, and one batch per version step for upgrading an
 * older database. Seed and test rows refer to each other by numeric IDs that hold only because
 * AUTOINCREMENT numbers rows in insertion order on empty tables, so the order of the statements
 * matters. The test job helpers share the static _testJobsJobID counter, and the list builders
 * report errors through Failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Util;

namespace Origin.iJob2.DataAccess
{
    /// <summary>
    /// Every statement here is built by string concatenation or string.Format, and no parameters
    /// are bound, so each value ends up inside the SQL text as a literal. The callers receive plain
    /// strings and decide how and when to execute them.
    /// </summary>
    public class DBDefs
    {
        #region Members

        /// <summary>
        /// A static field rather than a const, so its value is read at the moment
        /// GetDBCreationQueries runs and whatever it holds then is written into the Version table.
        /// </summary>
        public static int J2DBVersion = 1;

        /// <summary>
        /// The numeric values index strCacheTypes. Each one is one less than the JTCacheTypes row
        /// ID produced by GetDBCreationQueries.
        /// </summary>
        public enum CacheType
        {
            /// <summary>
            /// The members have explicit values because they double as array positions. A member
            /// added in the middle would shift every strCacheTypes lookup unless the array and the
            /// seed inserts change in the same way.
            /// </summary>
            SublistDBLookup=0,
            Credentials=1
        }


        /// <summary>
        /// Written into PTVersion, whose Version column is declared REAL. SQLite's REAL affinity
        /// stores this integer there as the floating value 1.0.
        /// </summary>
        public static int PortalDBVersion = 1;

        /// <summary>
        /// The JobID the next test job header will get. It only matches the real AUTOINCREMENT
        /// value when the test jobs are the first rows in JTJobHeader. The field is static, so a
        /// second call to CreateTestData in the same process keeps counting up from where the first
        /// one stopped.
        /// </summary>
        public static int _testJobsJobID = 1;

        /// <summary>
        /// Kept in the same order as the CacheType enum, which indexes this array.
        /// </summary>
        public static string[] strCacheTypes = new string[]
        {
            "SListDBLkp",
            "Credentials"
        };


        /// <summary>
        /// The order sets the JTBasicListTypes IDs: the entry at index i gets ID i + 1. Code
        /// elsewhere depends on cause being ID 4 and responsibility being ID 5.
        /// </summary>
        public static string[] strBasicListTypes = new string[]
        {
            "AbortReason",
            "RejectReason",
            "NonConfPriority",
            "NonConfCause",
            "NonConfResponsibility"
        };

        /// <summary>
        /// The enum's single member takes its number from iJobDBOpenHelper.SupportedDBVersion. That
        /// value must be a compile-time constant for the enum to compile, and the member follows it
        /// whenever it changes.
        /// </summary>
        public enum DBVersion
        {
            iJob2_17 = iJobDBOpenHelper.SupportedDBVersion
        }

        /// <summary>
        /// The transmit status a closed job has once its message has gone.
        /// </summary>
        public enum JobTransmitStatus
        {
            /// <summary>
            /// The member's number is exactly TransmitStatus.Sent, so a stored status compared with
            /// either name matches the same rows.
            /// </summary>
            JobTransmitStatus_NoConnection = TransmitStatus.Sent
        }

        /// <summary>
        /// SQLite's internal table, which keeps the highest AUTOINCREMENT value handed out for each
        /// table. Every table created below uses AUTOINCREMENT, so each one gets a row here after
        /// its first insert. Clearing or lowering that row changes the IDs that later inserts
        /// receive, and the seed and test data depend on those IDs.
        /// </summary>
        public const string PRIVATE_DBTABLE_SQLITE_SEQUENCE = "sqlite_sequence";

        /// <summary>
        /// Table names, as DBTables holds them.
        /// </summary>
        public static class DBTable
        {
            /// <summary>
            /// Each right-hand side must itself be a const for these declarations to compile. C#
            /// copies const values into every assembly that reads them, so a changed name in
            /// DBTables reaches those callers only when they are rebuilt.
            /// </summary>
            public const string DBTableJobHeader = DBTables.JobHeader.Name;
            public const string DBTableJobDetail = DBTables.JobDetails.Name;
            public const string DBTableJobAction = DBTables.JobActions.Name;
            public const string DBTableJobItems = DBTables.JobItems.Name;
            public const string DBTableJobItemPreset = DBTables.JobItemPresets.Name;
            public const string DBTableLists = DBTables.Lists.Name;
            public const string DBTableListItem = DBTables.ListItems.Name;
            public const string DBTableGroups = DBTables.Groups.Name;
            public const string DBTableJobTemplates = DBTables.JobTemplates.Name;
            public const string DBTableJobTemplateDetail = DBTables.JobTemplateDetails.Name;
            public const string DBTableDocuments = DBTables.Documents.Name;
            public const string DBTableJobDocuments = DBTables.JobDocuments.Name;
            public const string DBTableJobTemplateDocuments = DBTables.JobTemplateDocuments.Name;
            public const string DBTableBasicListTypes = DBTables.BasicListTypes.Name;
            public const string DBTableBasicListItems = DBTables.BasicListItems.Name;
            /// <summary>
            /// The cache tables pair up: each JTCacheData row holds a CacheTypeID that points into
            /// JTCacheTypes, whose two rows are seeded by GetDBCreationQueries.
            /// </summary>
            public const string DBTableCacheTypes = DBTables.CacheTypes.Name;
            public const string DBTableCacheData = DBTables.CacheData.Name;
            public const string DBTablePresetCategory = DBTables.PresetCategories.Name;
            public const string DBTableJobAbortInfo = DBTables.JobAbortInfo.Name;
            public const string DBTableJTAutoNumber = DBTables.AutoNumber.Name;
            public const string DBTableJTActionAutoNumber = DBTables.ActionAutoNumber.Name;
            /// <summary>
            /// Both settings tables are single-purpose. STSettings holds name/value text pairs,
            /// while PTSettings is one wide row of portal connection fields seeded at creation.
            /// </summary>
            public const string DBTableSTSettings = DBTables.Settings.Name;
            public const string DBTablePTSettings = DBTables.PTSettings.Name;
            public const string DBTablePortalInbox = DBTables.PTInbox.Name;
            public const string DBTablePortalOutbox = DBTables.PTOutbox.Name;
        }

        // Column names shared by several tables, as DBTables holds them.
        public const string COMMON_FIELD_ID = DBTables.BasicListItems.Fields.ID;
        /// <summary>
        /// Several of these names are taken from one particular table's Fields but used as column
        /// names that many tables share. A mismatch would only show up as a SQL error at run time,
        /// because the compiler sees nothing but strings.
        /// </summary>
        public const string COMMON_FIELD_CODE = DBTables.BasicListItems.Fields.Code;
        public const string COMMON_FIELD_VALUE = DBTables.BasicListItems.Fields.Value;
        public const string COMMON_FIELD_ORDER_NO = DBTables.BasicListItems.Fields.OrderNo;
        public const string COMMON_FIELD_ENABLED = DBTables.BasicListItems.Fields.Enabled;
        public const string COMMON_FIELD_IS_DEFAULT = DBTables.BasicListItems.Fields.IsDefault;
        public const string COMMON_FIELD_BASIC_LIST_TYPE_ID = DBTables.BasicListItems.Fields.BasicListTypeID;
        public const string COMMON_FIELD_BASIC_LIST_TYPE = DBTables.BasicListTypes.Fields.BasicListType;
        public const string COMMON_FIELD_CACHE_TYPE_ID = DBTables.CacheData.Fields.CacheTypeID;
        public const string COMMON_FIELD_CATEGORY_ID = DBTables.JobItemPresets.Fields.CategoryID;
        public const string COMMON_FIELD_PRESET_LIST_ID = DBTables.JobItemPresets.Fields.PresetListID;
        /// <summary>
        /// The header's key and the foreign keys that point to it in JTJobDetails, JTJobActions,
        /// JTJobDocuments and JTJobAbortInfo all use the column name JobID in the schema below.
        /// That shared name lets a single constant address either side of those joins.
        /// </summary>
        public const string COMMON_FIELD_JOB_ID = DBTables.JobHeader.Fields.ID;
        public const string COMMON_FIELD_JOB_CODE = DBTables.JobHeader.Fields.Code;
        public const string COMMON_FIELD_STATUS_CODE = DBTables.JobHeader.Fields.StatusCode;
        public const string COMMON_FIELD_WORK_TYPE = DBTables.JobHeader.Fields.WorkType;
        public const string COMMON_FIELD_PROPOSED_DATE = DBTables.JobHeader.Fields.ProposedDate;
        public const string COMMON_FIELD_PROJECT_NO = DBTables.JobHeader.Fields.ProjectNo;
        public const string COMMON_FIELD_FINISH_TIME = DBTables.JobHeader.Fields.FinishTime;
        public const string COMMON_FIELD_TRANSMIT_STATUS = DBTables.JobHeader.Fields.TransmitStatus;
        /// <summary>
        /// JobItemID is a column of both JTJobDetails and JTJobTemplateDetails, and both tables
        /// declare it as a foreign key to JTJobItems.
        /// </summary>
        public const string COMMON_FIELD_JOB_ITEM_ID = DBTables.JobDetails.Fields.JobItemID;
        public const string COMMON_FIELD_GROUP_ID = DBTables.JobDetails.Fields.GroupID;
        public const string COMMON_FIELD_MANDATORY = DBTables.JobDetails.Fields.Mandatory;
        public const string COMMON_FIELD_MIN_VALUE = DBTables.JobDetails.Fields.MinValue;
        public const string COMMON_FIELD_MAX_VALUE = DBTables.JobDetails.Fields.MaxValue;
        /// <summary>
        /// DetailDependancy holds the ID of another JTJobDetails row, but the schema declares no
        /// FOREIGN KEY for it. Nothing in the database checks that the target row exists.
        /// </summary>
        public const string COMMON_FIELD_DETAIL_DEPENDANCY = DBTables.JobDetails.Fields.DetailDependancy;
        public const string COMMON_FIELD_DEPENDANCY_VALUE = DBTables.JobDetails.Fields.DependancyValue;
        public const string COMMON_FIELD_ITEM_VALUE = DBTables.JobDetails.Fields.ItemValue;
        public const string COMMON_FIELD_NOTES = DBTables.JobDetails.Fields.Notes;
        public const string COMMON_FIELD_MIN_LENGTH = DBTables.JobDetails.Fields.MinLength;
        public const string COMMON_FIELD_MAX_LENGTH = DBTables.JobDetails.Fields.MaxLength;
        public const string COMMON_FIELD_FORMAT_EXPRESSION = DBTables.JobDetails.Fields.FormatExpression;
        public const string COMMON_FIELD_FORMAT_HELPER = DBTables.JobDetails.Fields.FormatHelper;
        public const string COMMON_FIELD_VALUE_LAST_CHANGED = DBTables.JobDetails.Fields.ValueLastChanged;
        public const string COMMON_FIELD_DATA_INPUT_SOURCE = DBTables.JobDetails.Fields.DataInputSource;
        public const string COMMON_FIELD_JOB_ITEM_CODE = DBTables.JobItems.Fields.Code;
        public const string COMMON_FIELD_TYPE = DBTables.JobItems.Fields.Type;
        public const string COMMON_FIELD_DESCRIPTION = DBTables.JobItems.Fields.Description;
        public const string COMMON_FIELD_LIST_ID = DBTables.JobItems.Fields.ListID;
        public const string COMMON_FIELD_LIST_ITEM_CODE = DBTables.ListItems.Fields.Code;
        public const string COMMON_FIELD_JOB_TEMPLATE_ID = DBTables.JobTemplateDetails.Fields.JobTemplateID;
        /// <summary>
        /// JTJobActions gets a unique index on ActionReference, so inserting a reference that
        /// already exists makes the insert fail.
        /// </summary>
        public const string COMMON_FIELD_ACTION_REFERENCE = DBTables.JobActions.Fields.ActionReference;
        public const string COMMON_FIELD_JOB_DETAIL_ID = DBTables.JobActions.Fields.JobDetailID;
        public const string COMMON_FIELD_DATE_RAISED = DBTables.JobActions.Fields.DateRaised;
        public const string COMMON_FIELD_STATUS = DBTables.JobActions.Fields.Status;
        public const string COMMON_FIELD_RAISED_TRANSMIT_STATUS = DBTables.JobActions.Fields.RaisedTransmitStatus;
        public const string COMMON_FIELD_CLOSED_TRANSMIT_STATUS = DBTables.JobActions.Fields.ClosedTransmitStatus;
        /// <summary>
        /// In PTInbox, MessageID is an ordinary required column. In PTOutbox it is the
        /// AUTOINCREMENT key, so the same name holds a value supplied by the caller on one side and
        /// a value generated by the database on the other.
        /// </summary>
        public const string COMMON_FIELD_MESSAGE_ID = DBTables.PTInbox.Fields.MessageID;
        public const string COMMON_FIELD_SEND_REFERENCE = DBTables.PTOutbox.Fields.SendReference;
        /// <summary>
        /// JTObjectWorkflowEvents has a unique index on Stream, ObjectID and EventID together, so
        /// one object can record a given event only once per stream.
        /// </summary>
        public const string COMMON_FIELD_OBJECT_ID = DBTables.ObjectWorkflowEvents.Fields.ObjectID;
        public const string COMMON_FIELD_STREAM = DBTables.ObjectWorkflowEvents.Fields.Stream;
        #endregion Members

        #region Constructor

        /// <summary>
        /// Has an empty body. All members are static, so an instance carries no state of its own.
        /// </summary>
        public DBDefs()
        {
        }
        #endregion Constructor

        /// <summary>
        /// Returns the full statement list for a new, empty database, in the order it must run.
        /// Tables come first, then indexes, then seed rows. The seed rows rely on AUTOINCREMENT
        /// handing out IDs 1, 2, 3 and so on, in the order they are inserted.
        /// </summary>
        public static List<string> GetDBCreationQueries()
        {
            // Filled through the ref argument of GetBasicListTypeQueries. It holds the 1-based
            // position of the priority type, which is then passed to GetPriorityListQueries.
            int priorityListTypeID = 0;
            List<string> queryList = new List<string>();
            // Every table starts with an INTEGER PRIMARY KEY AUTOINCREMENT column. SQLite
            // therefore never reuses an ID, even after rows are deleted, and numbering on an empty
            // table starts at 1.
            queryList.Add(@"CREATE TABLE JTLists (ListID INTEGER PRIMARY KEY AUTOINCREMENT,ListCode TEXT NOT NULL)");
            // SublistID is a second, nullable foreign key into JTLists, so one list item can point
            // at another whole list. SQLite checks these FOREIGN KEY clauses only when foreign key
            // enforcement is switched on for the connection.
            queryList.Add(@"CREATE TABLE JTListItems (ListItemID INTEGER PRIMARY KEY AUTOINCREMENT,ListItemCode TEXT NOT NULL,ListID INTEGER NOT NULL,Name TEXT NOT NULL,OrderNo INTEGER NOT NULL,Enabled INTEGER NOT NULL,SublistID INTEGER,FOREIGN KEY(ListID) REFERENCES JTLists(ListID),FOREIGN KEY(SublistID) REFERENCES JTLists(ListID) )");
            // ListID is nullable here, so items that are not list-based carry no list. The test
            // data inserts several items without one.
            queryList.Add(@"CREATE TABLE JTJobItems (JobItemID INTEGER PRIMARY KEY AUTOINCREMENT,JobItemCode TEXT NOT NULL,Type TEXT NOT NULL,Description TEXT NOT NULL,ListID INTEGER,FOREIGN KEY(ListID) REFERENCES JTLists(ListID) )");
            // DefaultValue is a BLOB. It is the only column besides the key, Code, Description,
            // OrderNo and Enabled, and it is the only one that may be left empty.
            queryList.Add(@"CREATE TABLE JTGroups (ID INTEGER PRIMARY KEY AUTOINCREMENT,Code TEXT NOT NULL,Description TEXT NOT NULL,OrderNo INTEGER NOT NULL,Enabled INTEGER NOT NULL,DefaultValue BLOB)");
            // ProposedDate, StartTime and FinishTime are INTEGER columns that hold DateTimeToLong
            // tick counts rather than SQLite date strings. TransmitStatus and FilledInJob are NOT
            // NULL, so every header insert must supply both of them.
            queryList.Add(@"CREATE TABLE JTJobHeader (JobID INTEGER PRIMARY KEY AUTOINCREMENT,JobCode TEXT NOT NULL,StatusCode TEXT NOT NULL,StatusNotes TEXT,WorkType TEXT,FilledInJob INTEGER NOT NULL,ProposedDate INTEGER,TimeOfDay TEXT,ProjectNo TEXT,SubProjectNo TEXT,DeveloperName TEXT,SiteAddress1 TEXT,SiteAddress2 TEXT,HouseName TEXT,Address1 TEXT,Address2 TEXT,Notes TEXT,UserField1 TEXT,VersionID TEXT,StartTime INTEGER,FinishTime INTEGER,TransmitStatus INTEGER NOT NULL,RaisedByUs INTEGER,FinishGPS TEXT)");

            // Each row ties one JTJobItems entry to one job, with an optional group. ItemValue is
            // a BLOB, so answers are stored as raw bytes, and ValueLastChanged is another integer
            // column in the same style as the header times.
            queryList.Add(@"CREATE TABLE JTJobDetails (ID INTEGER PRIMARY KEY AUTOINCREMENT,JobID INTEGER NOT NULL,JobItemID INTEGER NOT NULL,GroupID INTEGER,Mandatory INTEGER,MinValue TEXT,MaxValue TEXT,DetailDependancy INTEGER,DependancyValue TEXT,ItemValue BLOB,Notes TEXT,JobActionValues TEXT,MinLength INTEGER,MaxLength INTEGER,FormatExpression TEXT,FormatHelper TEXT,ValueLastChanged INTEGER,DataInputSource TEXT,FOREIGN KEY(JobID) REFERENCES JTJobHeader(JobID),FOREIGN KEY(JobItemID) REFERENCES JTJobItems(JobItemID),FOREIGN KEY(GroupID) REFERENCES JTGroups(ID) )");
            queryList.Add(@"CREATE TABLE JTJobTemplates (ID INTEGER PRIMARY KEY AUTOINCREMENT,VersionID TEXT,Code TEXT NOT NULL,Value TEXT NOT NULL,OrderNo INTEGER NOT NULL,Enabled INTEGER NOT NULL)");
            // Mirrors JTJobDetails but hangs off a template instead of a job. It has DefaultValue
            // where the job table has ItemValue, and it lacks ValueLastChanged and
            // DataInputSource.
            queryList.Add(@"CREATE TABLE JTJobTemplateDetails (ID INTEGER PRIMARY KEY AUTOINCREMENT,JobTemplateID INTEGER NOT NULL,JobItemID INTEGER NOT NULL,GroupID INTEGER,Mandatory INTEGER,MinValue TEXT,MaxValue TEXT,DetailDependancy INTEGER,DependancyValue TEXT,DefaultValue BLOB,Notes TEXT,JobActionValues TEXT,MinLength INTEGER,MaxLength INTEGER,FormatExpression TEXT,FormatHelper TEXT,FOREIGN KEY(JobTemplateID) REFERENCES JTJobTemplates(ID),FOREIGN KEY(JobItemID) REFERENCES JTJobItems(JobItemID),FOREIGN KEY(GroupID) REFERENCES JTGroups(ID) )");
            // JobID and JobDetailID are both nullable, so an action row may exist without a job.
            // The three NonConf code columns and NonConfPriorityCode hold JTBasicListItems codes
            // as plain text, with no foreign key.
            queryList.Add(@"CREATE TABLE JTJobActions (ID INTEGER PRIMARY KEY AUTOINCREMENT,ActionReference TEXT NOT NULL,VersionID TEXT,JobID INTEGER,JobDetailID INTEGER,ActionReason TEXT NOT NULL,DateRaised INTEGER NOT NULL,ActionRequired TEXT NOT NULL,Photograph BLOB,ClosureDetails TEXT,DateClosed INTEGER,Signature BLOB,ClosurePhotograph BLOB,Status INTEGER NOT NULL,RaisedTransmitStatus INTEGER,ClosedTransmitStatus INTEGER,NonConfCauseCode TEXT,NonConfResponsibilityCode TEXT,NonConfDateRequired INTEGER,WhenToClose INTEGER,NonConfPriorityCode TEXT,FOREIGN KEY(JobID) REFERENCES JTJobHeader(JobID),FOREIGN KEY(JobDetailID) REFERENCES JTJobDetails(ID) )");
            // Holds the database version. GetDBCreationQueries inserts exactly one row into it.
            queryList.Add(@"CREATE TABLE Version (ID INTEGER PRIMARY KEY AUTOINCREMENT ,Version INTEGER NOT NULL)");
            // Settings are name/value text pairs with an optional Category. No index constrains
            // Name, so nothing in the schema stops two rows from having the same name.
            queryList.Add(@"CREATE TABLE STSettings (ID INTEGER PRIMARY KEY AUTOINCREMENT,Name TEXT NOT NULL,Value TEXT,Category TEXT)");
            // JTAutoNumber and JTActionAutoNumber have identical columns. Only NextNum is
            // required, and GetDBCreationQueries seeds no rows into either table.
            queryList.Add(@"CREATE TABLE JTAutoNumber (ID INTEGER PRIMARY KEY AUTOINCREMENT,Prefix TEXT,NumPadding INTEGER,NextNum INTEGER NOT NULL)");
            queryList.Add(@"CREATE TABLE JTActionAutoNumber (ID INTEGER PRIMARY KEY AUTOINCREMENT,Prefix TEXT,NumPadding INTEGER,NextNum INTEGER NOT NULL)");
            // FieldName gets a unique index below, so there can be at most one settings row per
            // field.
            queryList.Add(@"CREATE TABLE JTFieldSettings (ID INTEGER PRIMARY KEY AUTOINCREMENT,FieldName TEXT NOT NULL,UserFieldName TEXT NOT NULL,Required INTEGER NOT NULL,AlwaysRequired INTEGER NOT NULL,Editable INTEGER NOT NULL)");
            queryList.Add(@"CREATE TABLE JTCacheTypes (ID INTEGER PRIMARY KEY AUTOINCREMENT,CacheType TEXT NOT NULL)");
            queryList.Add(@"CREATE TABLE JTCacheData (ID INTEGER PRIMARY KEY AUTOINCREMENT,CacheTypeID INTEGER NOT NULL,CacheData TEXT,CacheTime INTEGER NOT NULL,FOREIGN KEY(CacheTypeID) REFERENCES JTCacheTypes(ID) )");
            // Each form belongs to a template through JobTemplateID. All four of its other columns
            // are required text.
            queryList.Add(@"CREATE TABLE JTJobForms (ID INTEGER PRIMARY KEY AUTOINCREMENT,JobTemplateID INTEGER NOT NULL,FormDefinition TEXT NOT NULL,Description TEXT NOT NULL,Code TEXT NOT NULL,FOREIGN KEY(JobTemplateID) REFERENCES JTJobTemplates(ID) )");
            // Name is unique via IX_JTDocuments. DocumentType, RetrievalMethod and RetrievalStatus
            // are required integers, while FilePath and LastViewed may stay empty.
            queryList.Add(@"CREATE TABLE JTDocuments (ID INTEGER PRIMARY KEY AUTOINCREMENT,Name TEXT NOT NULL,Description TEXT NOT NULL,DocumentType INTEGER NOT NULL,RetrievalMethod INTEGER NOT NULL,RetrievalDetails TEXT,RetrievalStatus INTEGER NOT NULL,FilePath TEXT,LastViewed INTEGER)");
            // JobID with DocumentID gets only a plain composite index below, not a unique one. The
            // same document can therefore be linked to a job more than once, for example at
            // different DetailIndex values.
            queryList.Add(@"CREATE TABLE JTJobDocuments (ID INTEGER PRIMARY KEY AUTOINCREMENT,JobID INTEGER NOT NULL,DocumentID INTEGER NOT NULL,DetailIndex INTEGER NOT NULL,UserMustView INTEGER NOT NULL,FOREIGN KEY(JobID) REFERENCES JTJobHeader(JobID),FOREIGN KEY(DocumentID) REFERENCES JTDocuments(ID) )");
            queryList.Add(@"CREATE TABLE JTJobTemplateDocuments (ID INTEGER PRIMARY KEY AUTOINCREMENT,JobTemplateID INTEGER NOT NULL,DocumentID INTEGER NOT NULL,DetailIndex INTEGER NOT NULL,UserMustView INTEGER NOT NULL,FOREIGN KEY(JobTemplateID) REFERENCES JTJobTemplates(ID),FOREIGN KEY(DocumentID) REFERENCES JTDocuments(ID) )");
            queryList.Add(@"CREATE TABLE JTWorkflowEvents (ID INTEGER PRIMARY KEY AUTOINCREMENT,Stream TEXT NOT NULL,Code TEXT NOT NULL,Description TEXT NOT NULL,Instruction TEXT NOT NULL,ExtraInfo TEXT)");
            // FromEventID and ToEventID both reference JTWorkflowEvents, so each row is one
            // directed step between two events. OrderNo and ShowInList are required.
            queryList.Add(@"CREATE TABLE JTWorkflows (ID INTEGER PRIMARY KEY AUTOINCREMENT,FromEventID INTEGER NOT NULL,ToEventID INTEGER NOT NULL,OrderNo INTEGER NOT NULL,Method TEXT,ShowInList INTEGER NOT NULL,FOREIGN KEY(FromEventID) REFERENCES JTWorkflowEvents(ID),FOREIGN KEY(ToEventID) REFERENCES JTWorkflowEvents(ID) )");
            queryList.Add(@"CREATE TABLE JTObjectWorkflowEvents (ID INTEGER PRIMARY KEY AUTOINCREMENT,Stream TEXT NOT NULL,ObjectID INTEGER NOT NULL,EventID INTEGER NOT NULL,FOREIGN KEY(EventID) REFERENCES JTWorkflowEvents(ID) )");
            queryList.Add(@"CREATE TABLE JTPresetCategories (ID INTEGER PRIMARY KEY AUTOINCREMENT,Code TEXT NOT NULL,Value TEXT NOT NULL)");
            // The unique index on JobItemID with CategoryID allows at most one preset list per job
            // item in each category.
            queryList.Add(@"CREATE TABLE JTJobItemPresets (ID INTEGER PRIMARY KEY AUTOINCREMENT,JobItemID INTEGER NOT NULL,PresetListID INTEGER NOT NULL,CategoryID INTEGER NOT NULL,FOREIGN KEY(JobItemID) REFERENCES JTJobItems(JobItemID),FOREIGN KEY(PresetListID) REFERENCES JTLists(ListID),FOREIGN KEY(CategoryID) REFERENCES JTPresetCategories(ID) )");
            queryList.Add(@"CREATE TABLE JTBasicListTypes (ID INTEGER PRIMARY KEY AUTOINCREMENT,BasicListType TEXT NOT NULL)");
            // Code is unique only within one BasicListTypeID, so the same code could appear under
            // two different types without breaking IX_JTBasicListItems.
            queryList.Add(@"CREATE TABLE JTBasicListItems (ID INTEGER PRIMARY KEY AUTOINCREMENT,BasicListTypeID INTEGER NOT NULL,Code TEXT NOT NULL,Value TEXT NOT NULL,OrderNo INTEGER NOT NULL,Enabled INTEGER NOT NULL,IsDefault INTEGER NOT NULL,FOREIGN KEY(BasicListTypeID) REFERENCES JTBasicListTypes(ID) )");

            queryList.Add(@"CREATE TABLE JTJobAbortInfo (ID INTEGER PRIMARY KEY AUTOINCREMENT,JobID INTEGER NOT NULL,AbortReasonCode TEXT,AbortNotes TEXT,FOREIGN KEY(JobID) REFERENCES JTJobHeader(JobID) )");

            // Holds one wide row of portal settings. The transaction state and ID pairs, the
            // limits and the retry count are required, while the three Last columns are nullable.
            queryList.Add(@"CREATE TABLE PTSettings (ID INTEGER PRIMARY KEY AUTOINCREMENT,Company TEXT,Username TEXT,Password TEXT,IPAddress TEXT,RecordSizeLimit INTEGER NOT NULL,Timeout INTEGER NOT NULL,LogFileLocation TEXT,GetTransactionState INTEGER NOT NULL,GetTransactionID INTEGER NOT NULL,SendTransactionState INTEGER NOT NULL,SendTransactionID INTEGER NOT NULL,DebugRequired INTEGER NOT NULL,UseSimpleHTTPConnector INTEGER NOT NULL,NoOfRetries INTEGER NOT NULL,LastGetResult INTEGER,LastSendResult INTEGER,LastPortalRun INTEGER)");
            queryList.Add(@"CREATE TABLE PTInbox (ID INTEGER PRIMARY KEY AUTOINCREMENT,MessageID INTEGER NOT NULL,Source TEXT,MessageData BLOB)");
            // The incoming and outgoing transfer tables use TableID as their key and carry
            // MessageID, RecordNo and TransactionID as ordinary required columns.
            queryList.Add(@"CREATE TABLE PTIncomingTransfers (TableID INTEGER PRIMARY KEY AUTOINCREMENT,Source TEXT,MessageID INTEGER NOT NULL,MessageData BLOB NOT NULL,TransactionID INTEGER NOT NULL,RecordNo INTEGER NOT NULL)");
            // Here MessageID is the generated key, so outgoing messages are numbered by the
            // database in the order they are inserted.
            queryList.Add(@"CREATE TABLE PTOutbox (MessageID INTEGER PRIMARY KEY AUTOINCREMENT,Destination TEXT,MessageData BLOB,SendReference TEXT)");
            // Sent is a required integer. Because of the unique index further down, RecordNo must
            // be unique across the whole table, not just per message.
            queryList.Add(@"CREATE TABLE PTOutgoingTransfers (TableID INTEGER PRIMARY KEY AUTOINCREMENT,MessageID INTEGER NOT NULL,Destination TEXT,MessageData BLOB NOT NULL,RecordNo INTEGER NOT NULL,TransactionID INTEGER NOT NULL,Sent INTEGER NOT NULL)");
            // Version is REAL here but INTEGER in the job database's own Version table.
            queryList.Add(@"CREATE TABLE PTVersion (ID INTEGER PRIMARY KEY AUTOINCREMENT,Version REAL NOT NULL)");

            // Uniqueness is per list, so the same ListItemCode may appear in different lists but
            // not twice in one list.
            queryList.Add(@"CREATE UNIQUE INDEX IX_JTListItems ON JTListItems(ListID, ListItemCode)");
            // The remaining unique indexes each make one business code unique within its table, so
            // an insert that repeats a code fails instead of creating a second row.
            queryList.Add(@"CREATE UNIQUE INDEX IX_JTLists ON JTLists(ListCode)");
            queryList.Add(@"CREATE UNIQUE INDEX IX_JTJobItems ON JTJobItems(JobItemCode)");
            // JobCode is unique, so each test job needs its own reference. CreateTestData passes
            // four different codes for that reason.
            queryList.Add(@"CREATE UNIQUE INDEX IX_JTJobHeader ON JTJobHeader(JobCode)");
            queryList.Add(@"CREATE UNIQUE INDEX IX_JTJobTemplates ON JTJobTemplates(Code)");
            queryList.Add(@"CREATE UNIQUE INDEX IX_JTFieldSettings ON JTFieldSettings(FieldName)");
            queryList.Add(@"CREATE UNIQUE INDEX IX_JTGroups ON JTGroups(Code)");
            queryList.Add(@"CREATE UNIQUE INDEX IX_JTJobActions ON JTJobActions(ActionReference)");
            queryList.Add(@"CREATE UNIQUE INDEX IX_JTCacheTypes ON JTCacheTypes(CacheType)");
            queryList.Add(@"CREATE UNIQUE INDEX IX_JTDocuments ON JTDocuments(Name)");
            // The key is three columns wide: the same event for the same object may appear under
            // two different streams, but not twice under one.
            queryList.Add(@"CREATE UNIQUE INDEX IX_JTObjectWorkflowEvents ON JTObjectWorkflowEvents(Stream,ObjectID,EventID)");
            queryList.Add(@"CREATE UNIQUE INDEX IX_JTPresetCategories ON JTPresetCategories(Code)");
            queryList.Add(@"CREATE UNIQUE INDEX IX_JTJobItemPresets ON JTJobItemPresets(JobItemID,CategoryID)");
            queryList.Add(@"CREATE UNIQUE INDEX IX_JTBasicListTypes ON JTBasicListTypes(BasicListType)");
            // The uniqueness is per type, which matches the code-within-type rule described on the
            // table.
            queryList.Add(@"CREATE UNIQUE INDEX IX_JTBasicListItems ON JTBasicListItems(BasicListTypeID,Code)");
            // A RecordNo can appear only once among incoming transfers. Inserting a repeated
            // RecordNo fails rather than duplicating the record.
            queryList.Add(@"CREATE UNIQUE INDEX IX_PTIncomingTransfers ON PTIncomingTransfers(RecordNo)");
            // Outgoing transfers follow the same one-RecordNo rule as incoming ones.
            queryList.Add(@"CREATE UNIQUE INDEX IX_PTOutgoingTransfers ON PTOutgoingTransfers(RecordNo)");
            // Allows at most one abort record per job.
            queryList.Add(@"CREATE UNIQUE INDEX IX_JTJobAbortInfo ON JTJobAbortInfo(JobID)");

            // The IX_{table}_{column} pattern expands here to IX_JTJobDetails_JobItemID ON
            // JTJobDetails(JobItemID). These are plain indexes, so duplicate values stay allowed.
            queryList.Add(string.Format(@"CREATE INDEX IX_{0}_{1} ON {2}({3})", "JTJobDetails", "JobItemID", "JTJobDetails", "JobItemID"));
            queryList.Add(string.Format(@"CREATE INDEX IX_{0}_{1} ON {2}({3})", "JTJobItems", "ListID", "JTJobItems", "ListID"));
            queryList.Add(string.Format(@"CREATE INDEX IX_{0}_{1} ON {2}({3})", "JTJobDetails", "GroupID", "JTJobDetails", "GroupID"));
            // The two-column form expands to IX_JTJobDocuments_JobID_DocumentID ON
            // JTJobDocuments(JobID,DocumentID). It covers lookups by JobID alone as well, since
            // JobID is the leading column.
            queryList.Add(string.Format(@"CREATE INDEX IX_{0}_{1}_{2} ON {3}({4},{5})", "JTJobDocuments", "JobID", "DocumentID", "JTJobDocuments", "JobID", "DocumentID"));
            queryList.Add(string.Format(@"CREATE INDEX IX_{0}_{1}_{2} ON {3}({4},{5})", "JTWorkflows", "FromEventID", "ToEventID", "JTWorkflows", "FromEventID", "ToEventID"));

            // These inserts follow the order of strCacheTypes and the CacheType enum. "SListDBLkp"
            // gets ID 1 and "Credentials" gets ID 2, so the JTCacheTypes ID is the enum value + 1.
            queryList.Add("INSERT INTO JTCacheTypes (CacheType) VALUES ('" + DBDefs.strCacheTypes[0] + "')");
            queryList.Add("INSERT INTO JTCacheTypes (CacheType) VALUES ('" + DBDefs.strCacheTypes[1] + "')");
          
            // Must run after the tables exist. It inserts the General category before the Job
            // category, so they get IDs 1 and 2 on a new database.
            GetPresetCategoryQueries(ref queryList);

            // Must run before GetPriorityListQueries, because it supplies the type ID those items
            // reference.
            GetBasicListTypeQueries(ref queryList, ref priorityListTypeID);
            
            // With the current strBasicListTypes the priority type is the third row, so this
            // writes PLI1 to PLI5 under BasicListTypeID 3. A new database gets no cause or
            // responsibility items from these calls.
            GetPriorityListQueries(priorityListTypeID, ref queryList);

            // The stored version is J2DBVersion, and the upgrade chain starts from whatever value
            // is stored here.
            queryList.Add("INSERT INTO Version (Version) VALUES (" + DBDefs.J2DBVersion.ToString() + ")");

            // Seeds the single portal settings row. Credentials and LogFileLocation start as empty
            // strings, the transaction states and IDs and the two flags start at 0, NoOfRetries is
            // 3, LastGetResult and LastSendResult are -99 and LastPortalRun is NULL.
            queryList.Add("INSERT INTO PTSettings (Company,Username,Password,IPAddress,RecordSizeLimit,Timeout,LogFileLocation,GetTransactionState,GetTransactionID,SendTransactionState,SendTransactionID,DebugRequired,UseSimpleHTTPConnector,NoOfRetries,LastGetResult,LastSendResult,LastPortalRun) VALUES ('','','','https://gateway1.vendorhub.example/GatewayWebService/GatewayWebService.asmx',100000,20000,'',0,0,0,0,0,0,3,-99,-99,NULL)");
            // The portal tables carry their own version number, kept apart from the job database
            // version written just above.
            queryList.Add("INSERT INTO PTVersion (Version) VALUES (" + DBDefs.PortalDBVersion.ToString() + ")");

            // The list has no transaction statements. Any all-or-nothing behaviour comes from how
            // the caller runs it.
            return queryList;
        }


        /// <summary>
        /// Test data only. Job items, job details and templates refer to list, group and item IDs
        /// by number, so those IDs depend on the exact insertion order below on an empty database.
        /// For example, List4 is the 4th JTLists insert and so gets ListID 4.
        /// </summary>
        public static List<string> CreateTestData()
        {
            // None of these statements create tables, so they can only run after
            // GetDBCreationQueries, and the predicted IDs hold only while the JT tables are still
            // empty.
            List<string> queryList = new List<string>();

            // List1 is the first JTLists insert and gets ListID 1, which its two items reference
            // directly.
            queryList.Add("INSERT INTO JTLists (ListCode) VALUES ('List1')");
            // SubListID 4 and 5 point to List4 and List5, which are inserted further down. This
            // works because the IDs are predicted from insertion order.
            queryList.Add("INSERT INTO JTListItems (ListItemCode, ListID, Name, OrderNo, Enabled, SubListID) VALUES ('ListItem1-1', 1, 'Azure', 1, 1, 4)");
            queryList.Add("INSERT INTO JTListItems (ListItemCode, ListID, Name, OrderNo, Enabled, SubListID) VALUES ('ListItem1-2', 1, 'Blue', 2, 1, 5)");
            queryList.Add("INSERT INTO JTLists (ListCode) VALUES ('List2')");
            queryList.Add("INSERT INTO JTListItems (ListItemCode, ListID, Name, OrderNo, Enabled) VALUES ('ListItem2-1', 2, 'Afghanistan', 1, 1)");
            queryList.Add("INSERT INTO JTListItems (ListItemCode, ListID, Name, OrderNo, Enabled) VALUES ('ListItem2-2', 2, 'Belize', 2, 1)");
            queryList.Add("INSERT INTO JTListItems (ListItemCode, ListID, Name, OrderNo, Enabled) VALUES ('ListItem2-3', 2, 'Comoros', 3, 1)");
            // List3 gets ListID 3. Its 25 items use OrderNo 1 to 25, matching the number at the
            // end of each ListItemCode.
            queryList.Add("INSERT INTO JTLists (ListCode) VALUES ('List3')");
            queryList.Add("INSERT INTO JTListItems (ListItemCode, ListID, Name, OrderNo, Enabled) VALUES ('ListItem3-1', 3, 'Meter Exchange', 1, 1)");
            queryList.Add("INSERT INTO JTListItems (ListItemCode, ListID, Name, OrderNo, Enabled) VALUES ('ListItem3-2', 3, 'Meter Removal', 2, 1)");
            queryList.Add("INSERT INTO JTListItems (ListItemCode, ListID, Name, OrderNo, Enabled) VALUES ('ListItem3-3', 3, 'Meter Install', 3, 1)");
            queryList.Add("INSERT INTO JTListItems (ListItemCode, ListID, Name, OrderNo, Enabled) VALUES ('ListItem3-4', 3, 'Meter Inspection', 4, 1)");
            queryList.Add("INSERT INTO JTListItems (ListItemCode, ListID, Name, OrderNo, Enabled) VALUES ('ListItem3-5', 3, 'Meter Audit', 5, 1)");
            queryList.Add("INSERT INTO JTListItems (ListItemCode, ListID, Name, OrderNo, Enabled) VALUES ('ListItem3-6', 3, 'Meter Clean', 6, 1)");
            queryList.Add("INSERT INTO JTListItems (ListItemCode, ListID, Name, OrderNo, Enabled) VALUES ('ListItem3-7', 3, 'Audit Task 1', 7, 1)");
            queryList.Add("INSERT INTO JTListItems (ListItemCode, ListID, Name, OrderNo, Enabled) VALUES ('ListItem3-8', 3, 'Audit Task 2', 8, 1)");
            queryList.Add("INSERT INTO JTListItems (ListItemCode, ListID, Name, OrderNo, Enabled) VALUES ('ListItem3-9', 3, 'Audit Task 3', 9, 1)");
            queryList.Add("INSERT INTO JTListItems (ListItemCode, ListID, Name, OrderNo, Enabled) VALUES ('ListItem3-10', 3, 'Audit Task 4', 10, 1)");
            queryList.Add("INSERT INTO JTListItems (ListItemCode, ListID, Name, OrderNo, Enabled) VALUES ('ListItem3-11', 3, 'Audit Task 5', 11, 1)");
            queryList.Add("INSERT INTO JTListItems (ListItemCode, ListID, Name, OrderNo, Enabled) VALUES ('ListItem3-12', 3, 'Audit Task 6', 12, 1)");
            queryList.Add("INSERT INTO JTListItems (ListItemCode, ListID, Name, OrderNo, Enabled) VALUES ('ListItem3-13', 3, 'Job Task 1', 13, 1)");
            queryList.Add("INSERT INTO JTListItems (ListItemCode, ListID, Name, OrderNo, Enabled) VALUES ('ListItem3-14', 3, 'Job Task 2', 14, 1)");
            queryList.Add("INSERT INTO JTListItems (ListItemCode, ListID, Name, OrderNo, Enabled) VALUES ('ListItem3-15', 3, 'Job Task 3', 15, 1)");
            queryList.Add("INSERT INTO JTListItems (ListItemCode, ListID, Name, OrderNo, Enabled) VALUES ('ListItem3-16', 3, 'Job Task 4', 16, 1)");
            queryList.Add("INSERT INTO JTListItems (ListItemCode, ListID, Name, OrderNo, Enabled) VALUES ('ListItem3-17', 3, 'Job Task 5', 17, 1)");
            queryList.Add("INSERT INTO JTListItems (ListItemCode, ListID, Name, OrderNo, Enabled) VALUES ('ListItem3-18', 3, 'Job Task 6', 18, 1)");
            queryList.Add("INSERT INTO JTListItems (ListItemCode, ListID, Name, OrderNo, Enabled) VALUES ('ListItem3-19', 3, 'Streetworks Audit', 19, 1)");
            queryList.Add("INSERT INTO JTListItems (ListItemCode, ListID, Name, OrderNo, Enabled) VALUES ('ListItem3-20', 3, 'Site Inspection', 20, 1)");
            queryList.Add("INSERT INTO JTListItems (ListItemCode, ListID, Name, OrderNo, Enabled) VALUES ('ListItem3-21', 3, 'Quality Assurance', 21, 1)");
            queryList.Add("INSERT INTO JTListItems (ListItemCode, ListID, Name, OrderNo, Enabled) VALUES ('ListItem3-22', 3, 'QSHE', 22, 1)");
            queryList.Add("INSERT INTO JTListItems (ListItemCode, ListID, Name, OrderNo, Enabled) VALUES ('ListItem3-23', 3, 'PPE', 23, 1)");
            queryList.Add("INSERT INTO JTListItems (ListItemCode, ListID, Name, OrderNo, Enabled) VALUES ('ListItem3-24', 3, '24', 24, 1)");
            queryList.Add("INSERT INTO JTListItems (ListItemCode, ListID, Name, OrderNo, Enabled) VALUES ('ListItem3-25', 3, '25', 25, 1)");
            // As the fourth JTLists insert, List4 receives ListID 4, which is the SubListID given
            // to ListItem1-1.
            queryList.Add("INSERT INTO JTLists (ListCode) VALUES ('List4')");
            queryList.Add("INSERT INTO JTListItems (ListItemCode, ListID, Name, OrderNo, Enabled) VALUES ('ListItem4-1', 4, 'Azure Light', 1, 1)");
            queryList.Add("INSERT INTO JTListItems (ListItemCode, ListID, Name, OrderNo, Enabled) VALUES ('ListItem4-2', 4, 'Azure Dark', 2, 1)");
            // List5 becomes ListID 5, the SubListID of ListItem1-2.
            queryList.Add("INSERT INTO JTLists (ListCode) VALUES ('List5')");
            queryList.Add("INSERT INTO JTListItems (ListItemCode, ListID, Name, OrderNo, Enabled) VALUES ('ListItem5-1', 5, 'Blue Light', 1, 1)");
            queryList.Add("INSERT INTO JTListItems (ListItemCode, ListID, Name, OrderNo, Enabled) VALUES ('ListItem5-2', 5, 'Blue Dark', 2, 1)");
            // The groups are inserted between lists, but JTGroups has its own AUTOINCREMENT
            // counter. Group1 and Group2 therefore get IDs 1 and 2 regardless of how many lists
            // came before them.
            queryList.Add("INSERT INTO JTGroups (Code, Description, OrderNo, Enabled) VALUES ('Group1', 'Preliminary Information', 1, 1)");
            queryList.Add("INSERT INTO JTGroups (Code, Description, OrderNo, Enabled) VALUES ('Group2', 'Questions', 2, 1)");
            // List6 gets ListID 6 and backs JobItem10.
            queryList.Add("INSERT INTO JTLists (ListCode) VALUES ('List6')");
            queryList.Add("INSERT INTO JTListItems (ListItemCode, ListID, Name, OrderNo, Enabled) VALUES ('ListItem6-1', 6, 'Scotland', 1, 1)");
            queryList.Add("INSERT INTO JTListItems (ListItemCode, ListID, Name, OrderNo, Enabled) VALUES ('ListItem6-2', 6, 'North East', 2, 1)");
            queryList.Add("INSERT INTO JTListItems (ListItemCode, ListID, Name, OrderNo, Enabled) VALUES ('ListItem6-3', 6, 'North West', 3, 1)");
            queryList.Add("INSERT INTO JTListItems (ListItemCode, ListID, Name, OrderNo, Enabled) VALUES ('ListItem6-4', 6, 'South', 4, 1)");
            queryList.Add("INSERT INTO JTListItems (ListItemCode, ListID, Name, OrderNo, Enabled) VALUES ('ListItem6-5', 6, 'London', 5, 1)");
            // List7 gets ListID 7 and backs JobItem11.
            queryList.Add("INSERT INTO JTLists (ListCode) VALUES ('List7')");
            queryList.Add("INSERT INTO JTListItems (ListItemCode, ListID, Name, OrderNo, Enabled) VALUES ('ListItem7-1', 7, 'Paul Ashby', 1, 1)");
            queryList.Add("INSERT INTO JTListItems (ListItemCode, ListID, Name, OrderNo, Enabled) VALUES ('ListItem7-2', 7, 'Mark Dunn', 2, 1)");
            queryList.Add("INSERT INTO JTListItems (ListItemCode, ListID, Name, OrderNo, Enabled) VALUES ('ListItem7-3', 7, 'Gary Wells', 3, 1)");
            queryList.Add("INSERT INTO JTListItems (ListItemCode, ListID, Name, OrderNo, Enabled) VALUES ('ListItem7-4', 7, 'Neil Forbes', 4, 1)");
            queryList.Add("INSERT INTO JTListItems (ListItemCode, ListID, Name, OrderNo, Enabled) VALUES ('ListItem7-5', 7, 'Ian Pratt', 5, 1)");
            queryList.Add("INSERT INTO JTListItems (ListItemCode, ListID, Name, OrderNo, Enabled) VALUES ('ListItem7-6', 7, 'Colin Shaw', 6, 1)");
            // List8 gets ListID 8 and is shared by JobItem12 to JobItem21.
            queryList.Add("INSERT INTO JTLists (ListCode) VALUES ('List8')");
            queryList.Add("INSERT INTO JTListItems (ListItemCode, ListID, Name, OrderNo, Enabled) VALUES ('ListItem8-1', 8, 'Satisfactory', 1, 1)");
            queryList.Add("INSERT INTO JTListItems (ListItemCode, ListID, Name, OrderNo, Enabled) VALUES ('ListItem8-2', 8, 'Not Satisfactory', 2, 1)");
            queryList.Add("INSERT INTO JTListItems (ListItemCode, ListID, Name, OrderNo, Enabled) VALUES ('ListItem8-3', 8, 'Not Applicable', 3, 1)");
            // List9 gets ListID 9 and backs JobItem30 and JobItem31. Its code ListItem9-2 is the
            // value several detail rows store in JobActionValues.
            queryList.Add("INSERT INTO JTLists (ListCode) VALUES ('List9')");
            queryList.Add("INSERT INTO JTListItems (ListItemCode, ListID, Name, OrderNo, Enabled) VALUES ('ListItem9-1', 9, 'Yes', 1, 1)");
            queryList.Add("INSERT INTO JTListItems (ListItemCode, ListID, Name, OrderNo, Enabled) VALUES ('ListItem9-2', 9, 'No', 2, 1)");
            queryList.Add("INSERT INTO JTListItems (ListItemCode, ListID, Name, OrderNo, Enabled) VALUES ('ListItem9-3', 9, 'N/A', 3, 1)");

            // These four groups get IDs 3 to 6. GetInsertJobDetailQueries2 and the templates use 3
            // to 6, while GetInsertJobDetailQueries uses 1, 2 and 6.
            queryList.Add("INSERT INTO JTGroups (Code, Description, OrderNo, Enabled) VALUES ('Prelim2', 'Preliminary Information', 3, 1)");
            queryList.Add("INSERT INTO JTGroups (Code, Description, OrderNo, Enabled) VALUES ('PPE', 'PPE', 4, 1)");
            queryList.Add("INSERT INTO JTGroups (Code, Description, OrderNo, Enabled) VALUES ('Safety', 'Safety Equipment', 5, 1)");
            queryList.Add("INSERT INTO JTGroups (Code, Description, OrderNo, Enabled) VALUES ('Sign-Off', 'Sign-Off', 6, 1)");

            // JobItemN receives JobItemID N, because the 31 items are inserted in numeric order.
            // Every detail and template row below names its item by that number.
            queryList.Add("INSERT INTO JTJobItems (JobItemCode, Type, Description, ListID) VALUES ('JobItem1', 'L', 'Colour', 1)");
            // Items with no ListID column in their insert get NULL there, which the nullable
            // ListID allows.
            queryList.Add("INSERT INTO JTJobItems (JobItemCode, Type, Description) VALUES ('JobItem2', 'SL', 'Sub-Colour')");
            queryList.Add("INSERT INTO JTJobItems (JobItemCode, Type, Description) VALUES ('JobItem3', 'C', 'Hue (This is meant to be a really long question.  Really really long CM Test)')");
            queryList.Add("INSERT INTO JTJobItems (JobItemCode, Type, Description, ListID) VALUES ('JobItem4', 'L', 'Country', 2)");
            queryList.Add("INSERT INTO JTJobItems (JobItemCode, Type, Description) VALUES ('JobItem5', 'C', 'Notes')");
            // JobItem6 is the only item bound to List3, so all 25 of that list's entries belong to
            // this one item.
            queryList.Add("INSERT INTO JTJobItems (JobItemCode, Type, Description, ListID) VALUES ('JobItem6', 'MSL', 'Activity', 3)");
            queryList.Add("INSERT INTO JTJobItems (JobItemCode, Type, Description) VALUES ('JobItem7', 'N', 'Number Question')");
            queryList.Add("INSERT INTO JTJobItems (JobItemCode, Type, Description) VALUES ('JobItem8', 'C', 'Characters Question')");
            queryList.Add("INSERT INTO JTJobItems (JobItemCode, Type, Description) VALUES ('JobItem9', 'I', 'Integer Question')");
            queryList.Add("INSERT INTO JTJobItems (JobItemCode, Type, Description, ListID) VALUES ('JobItem10', 'L', 'Area', 6)");
            queryList.Add("INSERT INTO JTJobItems (JobItemCode, Type, Description, ListID) VALUES ('JobItem11', 'L', 'Operative Name', 7)");
            queryList.Add("INSERT INTO JTJobItems (JobItemCode, Type, Description, ListID) VALUES ('JobItem12', 'L', 'Fire retardent overalls', 8)");
            queryList.Add("INSERT INTO JTJobItems (JobItemCode, Type, Description, ListID) VALUES ('JobItem13', 'L', 'Hi-visibility clothing', 8)");
            queryList.Add("INSERT INTO JTJobItems (JobItemCode, Type, Description, ListID) VALUES ('JobItem14', 'L', 'Protective Footwear', 8)");
            queryList.Add("INSERT INTO JTJobItems (JobItemCode, Type, Description, ListID) VALUES ('JobItem15', 'L', 'Safety Helmet', 8)");
            queryList.Add("INSERT INTO JTJobItems (JobItemCode, Type, Description, ListID) VALUES ('JobItem16', 'L', 'Protective gloves', 8)");
            queryList.Add("INSERT INTO JTJobItems (JobItemCode, Type, Description, ListID) VALUES ('JobItem17', 'L', 'Eye protection', 8)");
            queryList.Add("INSERT INTO JTJobItems (JobItemCode, Type, Description, ListID) VALUES ('JobItem18', 'L', 'Breathing Apparatus', 8)");
            queryList.Add("INSERT INTO JTJobItems (JobItemCode, Type, Description, ListID) VALUES ('JobItem19', 'L', 'Fire extinguishers pressurised and in date', 8)");
            queryList.Add("INSERT INTO JTJobItems (JobItemCode, Type, Description, ListID) VALUES ('JobItem20', 'L', 'First aid kit', 8)");
            queryList.Add("INSERT INTO JTJobItems (JobItemCode, Type, Description, ListID) VALUES ('JobItem21', 'L', 'Eye wash available and in date', 8)");
            // JobItem22 gets ID 22. It is used by each tiny job and by every template.
            queryList.Add("INSERT INTO JTJobItems (JobItemCode, Type, Description) VALUES ('JobItem22', 'I', 'Number of Operatives')");
            queryList.Add("INSERT INTO JTJobItems (JobItemCode, Type, Description) VALUES ('JobItem23', 'N', 'Average Depth (mm)')");
            queryList.Add("INSERT INTO JTJobItems (JobItemCode, Type, Description) VALUES ('JobItem24', 'D', 'Job start date')");
            queryList.Add("INSERT INTO JTJobItems (JobItemCode, Type, Description) VALUES ('JobItem25', 'T', 'Time arrived on site')");
            queryList.Add("INSERT INTO JTJobItems (JobItemCode, Type, Description) VALUES ('JobItem26', 'G', 'Streetworks photo')");
            queryList.Add("INSERT INTO JTJobItems (JobItemCode, Type, Description) VALUES ('JobItem27', 'GPS', 'Works Location')");
            queryList.Add("INSERT INTO JTJobItems (JobItemCode, Type, Description) VALUES ('JobItem28', 'S', 'Signature Question')");
            queryList.Add("INSERT INTO JTJobItems (JobItemCode, Type, Description) VALUES ('JobItem29', 'P', 'Sketch Question')");
            // JobItem30 and JobItem31 both use List9, so two different questions share one set of
            // answers.
            queryList.Add("INSERT INTO JTJobItems (JobItemCode, Type, Description, ListID) VALUES ('JobItem30', 'L', 'Is everything OK aapa a fafhaf a fahf ap hfa f sgja g a agj a[g ajg a ga[gj ag This is the end?', 9)");
            queryList.Add("INSERT INTO JTJobItems (JobItemCode, Type, Description, ListID) VALUES ('JobItem31', 'L', 'Is everything acceptable?', 9)");

            // Each helper uses _testJobsJobID as the new header's ID and then increments it, so
            // these calls give JobIDs 1 to 4.
            GetInsertJobQueries(ref queryList, "0099000001", "Project No. 01", "WType", new DateTime(2012, 5, 31));
            // The three tiny jobs share their project number, work type and date. Only their job
            // codes differ, which is all the unique index on JobCode requires.
            GetInsertTinyJobQueries(ref queryList, "0099000002", "Project No. 02", "WType", new DateTime(2012, 6, 30));
            GetInsertTinyJobQueries(ref queryList, "0099000003", "Project No. 02", "WType", new DateTime(2012, 6, 30));
            GetInsertTinyJobQueries(ref queryList, "0099000004", "Project No. 02", "WType", new DateTime(2012, 6, 30));

            // Runs after the jobs, but the templates rely only on item IDs 10, 11 and 22 and group
            // 3, not on any job ID.
            GetInsertJobTemplateQueries(ref queryList);

            return queryList;
        }

        /// <summary>
        /// The arguments are placed inside quoted SQL literals without escaping, so they must not
        /// contain a single quote.
        /// </summary>
        private static void GetInsertJobQueries(ref List<string> queryList, string jobReference, string projectNo, string workType, DateTime proposedDate)
        {
            // ProposedDate goes into the SQL as an unquoted tick number, so the INTEGER column
            // receives a number. Every header from this helper has StatusCode 'RAIS', VersionID
            // '28', FilledInJob 0, RaisedByUs 0 and TransmitStatus 0.
            queryList.Add(string.Format(@"INSERT INTO JTJobHeader (JobCode, StatusCode, StatusNotes, ProjectNo, WorkType, VersionID, FilledInJob, ProposedDate, RaisedByUs, TransmitStatus) VALUES ('{0}', 'RAIS', 'SNotes', '{1}', '{2}', '28', 0, {3}, 0, 0)", jobReference, projectNo, workType, DBDefs.DateTimeToLong(proposedDate).ToString()));

            // The detail rows must be generated before the counter is incremented, so they carry
            // this header's JobID.
            GetInsertJobDetailQueries(DBDefs._testJobsJobID, ref queryList);

            // After the first call in CreateTestData the counter moves from 1 to 2, ready for the
            // first tiny job.
            DBDefs._testJobsJobID++;
        }

        /// <summary>
        /// Works like the short GetInsertJobQueries but writes StatusCode 'COMP' with
        /// TransmitStatus 1. StartTime is 40 minutes before now and FinishTime 39 minutes before
        /// now, a one-minute job. Because DateTime.Now is read at call time, the generated
        /// statements differ on each call.
        /// </summary>
        private static void GetInsertCompletedUnsentJobQueries(ref List<string> queryList, string jobReference, string projectNo, string workType, DateTime proposedDate)
        {
            queryList.Add(string.Format(@"INSERT INTO JTJobHeader (JobCode, StatusCode, StatusNotes, ProjectNo, WorkType, VersionID, FilledInJob, ProposedDate, RaisedByUs, TransmitStatus, StartTime, FinishTime) VALUES ('{0}', 'COMP', 'SNotes', '{1}', '{2}', '28', 0, {3}, 0, 1, {4}, {5})", jobReference, projectNo, workType, DBDefs.DateTimeToLong(proposedDate).ToString(), DBDefs.DateTimeToLong(DateTime.Now.AddMinutes(-40)).ToString(), DBDefs.DateTimeToLong(DateTime.Now.AddMinutes(-39)).ToString()));

            // Uses the same detail set as the short header helper, keyed to the counter's value
            // before it is incremented.
            GetInsertJobDetailQueries(DBDefs._testJobsJobID, ref queryList);

            DBDefs._testJobsJobID++;
        }

        /// <summary>
        /// Same as the shorter overload, except that it also fills in the site address fields and
        /// uses the second detail set.
        /// </summary>
        private static void GetInsertJobQueries(ref List<string> queryList, string jobReference, string projectNo, string workType, DateTime proposedDate, string siteAddress1, string siteAddress2, string houseName)
        {
            queryList.Add(string.Format(@"INSERT INTO JTJobHeader (JobCode, StatusCode, StatusNotes, ProjectNo, WorkType, VersionID, FilledInJob, ProposedDate, RaisedByUs, SiteAddress1, SiteAddress2, HouseName, TransmitStatus) VALUES ('{0}', 'RAIS', 'SNotes', '{1}', '{2}', '28', 0, {3}, 0, '{4}', '{5}', '{6}', 0)", jobReference, projectNo, workType, DBDefs.DateTimeToLong(proposedDate).ToString(), siteAddress1, siteAddress2, houseName));

            // The detail rows come from GetInsertJobDetailQueries2, which uses groups 3 to 6
            // instead of 1 and 2.
            GetInsertJobDetailQueries2(DBDefs._testJobsJobID, ref queryList);

            DBDefs._testJobsJobID++;
        }

        /// <summary>
        /// Writes a header plus four detail rows. The three identical JobItemID 31 rows are kept on
        /// purpose, because JTJobDetails has no unique index that would stop duplicates.
        /// </summary>
        private static void GetInsertTinyJobQueries(ref List<string> queryList, string jobReference, string projectNo, string workType, DateTime proposedDate)
        {
            queryList.Add(string.Format(@"INSERT INTO JTJobHeader (JobCode, StatusCode, StatusNotes, ProjectNo, WorkType, VersionID, FilledInJob, ProposedDate, RaisedByUs, TransmitStatus) VALUES ('{0}', 'RAIS', 'SNotes', '{1}', '{2}', '28', 0, {3}, 0, 0)", jobReference, projectNo, workType, DBDefs.DateTimeToLong(proposedDate).ToString()));

            // JobItemID 22 is JobItem22. With GroupID NULL, none of this job's four rows belongs
            // to a group.
            queryList.Add("INSERT INTO JTJobDetails (JobID, JobItemID, GroupID, Mandatory) VALUES (" + DBDefs._testJobsJobID.ToString() + ", 22, NULL, 1)");
            queryList.Add("INSERT INTO JTJobDetails (JobID, JobItemID, GroupID, Mandatory, JobActionValues) VALUES (" + DBDefs._testJobsJobID.ToString() + ", 31, NULL, 0, 'ListItem9-2')");
            queryList.Add("INSERT INTO JTJobDetails (JobID, JobItemID, GroupID, Mandatory, JobActionValues) VALUES (" + DBDefs._testJobsJobID.ToString() + ", 31, NULL, 0, 'ListItem9-2')");
            queryList.Add("INSERT INTO JTJobDetails (JobID, JobItemID, GroupID, Mandatory, JobActionValues) VALUES (" + DBDefs._testJobsJobID.ToString() + ", 31, NULL, 0, 'ListItem9-2')");

            // The counter must advance after the four detail inserts; otherwise they would carry
            // the next job's ID.
            DBDefs._testJobsJobID++;
        }

        /// <summary>
        /// JobItemID and GroupID are the row positions from the JTJobItems and JTGroups inserts in
        /// CreateTestData. Every group used here must already exist.
        /// </summary>
        private static void GetInsertJobDetailQueries(int jobID, ref List<string> queryList)
        {
            // JobItem30 appears three times, with Mandatory 0, 1 and 2. Several items below follow
            // the same pattern, so each Mandatory value is present for the same question.
            queryList.Add("INSERT INTO JTJobDetails (JobID, JobItemID, GroupID, Mandatory, JobActionValues, ItemValue) VALUES (" + jobID.ToString() + ", 30, NULL, 0, 'ListItem9-2', x'4C6973744974656D392D32')");
            queryList.Add("INSERT INTO JTJobDetails (JobID, JobItemID, GroupID, Mandatory, JobActionValues, ItemValue) VALUES (" + jobID.ToString() + ", 30, 1, 1, 'ListItem9-2', x'4C6973744974656D392D32')");
            queryList.Add("INSERT INTO JTJobDetails (JobID, JobItemID, GroupID, Mandatory, JobActionValues, ItemValue) VALUES (" + jobID.ToString() + ", 30, 1, 2, 'ListItem9-2', x'4C6973744974656D392D32')");
            queryList.Add("INSERT INTO JTJobDetails (JobID, JobItemID, GroupID, Mandatory, JobActionValues) VALUES (" + jobID.ToString() + ", 31, 1, 0, 'ListItem9-2')");
            queryList.Add("INSERT INTO JTJobDetails (JobID, JobItemID, GroupID, Mandatory, JobActionValues) VALUES (" + jobID.ToString() + ", 31, 1, 1, 'ListItem9-2')");
            queryList.Add("INSERT INTO JTJobDetails (JobID, JobItemID, GroupID, Mandatory, JobActionValues) VALUES (" + jobID.ToString() + ", 31, 1, 2, 'ListItem9-2')");
            // JobItem27 gets no ItemValue in any of its three rows, so all three start empty.
            queryList.Add("INSERT INTO JTJobDetails (JobID, JobItemID, GroupID, Mandatory) VALUES (" + jobID.ToString() + ", 27, 1, 1)");
            queryList.Add("INSERT INTO JTJobDetails (JobID, JobItemID, GroupID, Mandatory) VALUES (" + jobID.ToString() + ", 27, 1, 2)");
            queryList.Add("INSERT INTO JTJobDetails (JobID, JobItemID, GroupID, Mandatory) VALUES (" + jobID.ToString() + ", 27, 1, 0)");
            // For JobItem24 only the Mandatory 1 row and the Mandatory 0 row carry an ItemValue;
            // the Mandatory 2 row is left empty.
            queryList.Add("INSERT INTO JTJobDetails (JobID, JobItemID, GroupID, Mandatory, ItemValue) VALUES (" + jobID.ToString() + ", 24, 1, 1, x'32372F30332F32303132')");
            queryList.Add("INSERT INTO JTJobDetails (JobID, JobItemID, GroupID, Mandatory) VALUES (" + jobID.ToString() + ", 24, 1, 2)");
            // MinValue and MaxValue are stored as text. MaxValue here is the literal token
            // $$TODAY, the same token used as a DependancyValue further down.
            queryList.Add("INSERT INTO JTJobDetails (JobID, JobItemID, GroupID, Mandatory, ItemValue, MinValue, MaxValue) VALUES (" + jobID.ToString() + ", 24, 1, 0, x'2424544F444159', '02/01/2012', '$$TODAY')");

            queryList.Add("INSERT INTO JTJobDetails (JobID, JobItemID, GroupID, Mandatory, ItemValue) VALUES (" + jobID.ToString() + ", 25, 1, 1, x'32372F30332F32303132')");
            queryList.Add("INSERT INTO JTJobDetails (JobID, JobItemID, GroupID, Mandatory, ItemValue) VALUES (" + jobID.ToString() + ", 25, 1, 2, x'32372F30332F323031322031313A30303A3031')");
            queryList.Add("INSERT INTO JTJobDetails (JobID, JobItemID, GroupID, Mandatory, ItemValue, MinValue, MaxValue) VALUES (" + jobID.ToString() + ", 25, 1, 0, x'2424544F444159', '02/01/2012', '$$TODAY')");

            // DetailDependancy holds a JTJobDetails row ID, which depends on how many detail rows
            // were inserted before this one.
            queryList.Add("INSERT INTO JTJobDetails (JobID, JobItemID, GroupID, Mandatory, DetailDependancy, DependancyValue) VALUES (" + jobID.ToString() + ", 1, 1, 1, 13, '$$TODAY')");
            // For job 1 on an empty database, the rows above are detail IDs 1 to 16. So 13 is the
            // JobItem25 row with Mandatory 1, and 16 is the JobItem1 row just above. The numbers
            // are fixed, so another call writes rows that still point at IDs 13 and 16.
            queryList.Add("INSERT INTO JTJobDetails (JobID, JobItemID, GroupID, Mandatory, DetailDependancy, DependancyValue) VALUES (" + jobID.ToString() + ", 2, 1, 1, 16, '$$NOTNULL')");
            queryList.Add("INSERT INTO JTJobDetails (JobID, JobItemID, GroupID, Mandatory, ItemValue) VALUES (" + jobID.ToString() + ", 3, 1, 2, x'31323334352D36373839')");

            // The group 2 block alternates JobItem4 and JobItem5 through Mandatory 2, 0 and 1
            // before adding single rows for items 6, 3, 7, 8 and 9.
            queryList.Add("INSERT INTO JTJobDetails (JobID, JobItemID, GroupID, Mandatory) VALUES (" + jobID.ToString() + ", 4, 2, 2)");
            queryList.Add("INSERT INTO JTJobDetails (JobID, JobItemID, GroupID, Mandatory) VALUES (" + jobID.ToString() + ", 5, 2, 2)");
            queryList.Add("INSERT INTO JTJobDetails (JobID, JobItemID, GroupID, Mandatory) VALUES (" + jobID.ToString() + ", 4, 2, 0)");
            queryList.Add("INSERT INTO JTJobDetails (JobID, JobItemID, GroupID, Mandatory) VALUES (" + jobID.ToString() + ", 5, 2, 0)");
            queryList.Add("INSERT INTO JTJobDetails (JobID, JobItemID, GroupID, Mandatory) VALUES (" + jobID.ToString() + ", 4, 2, 1)");
            queryList.Add("INSERT INTO JTJobDetails (JobID, JobItemID, GroupID, Mandatory) VALUES (" + jobID.ToString() + ", 5, 2, 1)");
            queryList.Add("INSERT INTO JTJobDetails (JobID, JobItemID, GroupID, Mandatory) VALUES (" + jobID.ToString() + ", 6, 2, 1)");
            // JobItem3 is limited here to lengths 1 to 10 with bounds 'a' and 'b'. The next row
            // gives JobItem7 length 1 to 5 and the range '-3.5' to '3.5', both stored as text.
            queryList.Add("INSERT INTO JTJobDetails (JobID, JobItemID, GroupID, Mandatory, MinLength, MaxLength,MinValue, MaxValue) VALUES (" + jobID.ToString() + ", 3, 2, 1, 1, 10, 'a', 'b')");
            queryList.Add("INSERT INTO JTJobDetails (JobID, JobItemID, GroupID, Mandatory, MinLength, MaxLength, MinValue, MaxValue) VALUES (" + jobID.ToString() + ", 7, 2, 1, 1, 5, '-3.5', '3.5')");
            queryList.Add("INSERT INTO JTJobDetails (JobID, JobItemID, GroupID, Mandatory) VALUES (" + jobID.ToString() + ", 8, 2, 1)");
            queryList.Add("INSERT INTO JTJobDetails (JobID, JobItemID, GroupID, Mandatory) VALUES (" + jobID.ToString() + ", 9, 2, 1)");

            // The same item appears twice in group 6 with identical values. That is allowed
            // because JTJobDetails has no unique index on JobID and JobItemID.
            queryList.Add("INSERT INTO JTJobDetails (JobID, JobItemID, GroupID, Mandatory) VALUES (" + jobID.ToString() + ", 26, 6, 0)");
            queryList.Add("INSERT INTO JTJobDetails (JobID, JobItemID, GroupID, Mandatory) VALUES (" + jobID.ToString() + ", 26, 6, 0)");

            // Signature and sketch rows mix group 6 with NULL groups, so one job has both grouped
            // and ungrouped copies of each.
            queryList.Add("INSERT INTO JTJobDetails (JobID, JobItemID, GroupID, Mandatory) VALUES (" + jobID.ToString() + ", 28, NULL, 2)");
            queryList.Add("INSERT INTO JTJobDetails (JobID, JobItemID, GroupID, Mandatory) VALUES (" + jobID.ToString() + ", 28, 6, 1)");
            queryList.Add("INSERT INTO JTJobDetails (JobID, JobItemID, GroupID, Mandatory) VALUES (" + jobID.ToString() + ", 28, 6, 0)");

            queryList.Add("INSERT INTO JTJobDetails (JobID, JobItemID, GroupID, Mandatory) VALUES (" + jobID.ToString() + ", 29, 6, 0)");
            queryList.Add("INSERT INTO JTJobDetails (JobID, JobItemID, GroupID, Mandatory) VALUES (" + jobID.ToString() + ", 29, 6, 1)");
            queryList.Add("INSERT INTO JTJobDetails (JobID, JobItemID, GroupID, Mandatory) VALUES (" + jobID.ToString() + ", 29, NULL, 2)");
        }

        /// <summary>
        /// Writes 20 detail rows: six in group 3, six in group 4, four in group 5 and four in group
        /// 6. All are Mandatory 1 except the group 6 rows, which are 0.
        /// </summary>
        private static void GetInsertJobDetailQueries2(int jobID, ref List<string> queryList)
        {
            queryList.Add("INSERT INTO JTJobDetails (JobID, JobItemID, GroupID, Mandatory) VALUES (" + jobID.ToString() + ", 10, 3, 1)");
            queryList.Add("INSERT INTO JTJobDetails (JobID, JobItemID, GroupID, Mandatory) VALUES (" + jobID.ToString() + ", 11, 3, 1)");
            queryList.Add("INSERT INTO JTJobDetails (JobID, JobItemID, GroupID, Mandatory) VALUES (" + jobID.ToString() + ", 22, 3, 1)");
            queryList.Add("INSERT INTO JTJobDetails (JobID, JobItemID, GroupID, Mandatory) VALUES (" + jobID.ToString() + ", 23, 3, 1)");
            queryList.Add("INSERT INTO JTJobDetails (JobID, JobItemID, GroupID, Mandatory) VALUES (" + jobID.ToString() + ", 24, 3, 1)");
            queryList.Add("INSERT INTO JTJobDetails (JobID, JobItemID, GroupID, Mandatory) VALUES (" + jobID.ToString() + ", 25, 3, 1)");

            queryList.Add("INSERT INTO JTJobDetails (JobID, JobItemID, GroupID, Mandatory) VALUES (" + jobID.ToString() + ", 12, 4, 1)");
            queryList.Add("INSERT INTO JTJobDetails (JobID, JobItemID, GroupID, Mandatory) VALUES (" + jobID.ToString() + ", 13, 4, 1)");
            queryList.Add("INSERT INTO JTJobDetails (JobID, JobItemID, GroupID, Mandatory) VALUES (" + jobID.ToString() + ", 14, 4, 1)");
            queryList.Add("INSERT INTO JTJobDetails (JobID, JobItemID, GroupID, Mandatory) VALUES (" + jobID.ToString() + ", 15, 4, 1)");
            queryList.Add("INSERT INTO JTJobDetails (JobID, JobItemID, GroupID, Mandatory) VALUES (" + jobID.ToString() + ", 16, 4, 1)");
            queryList.Add("INSERT INTO JTJobDetails (JobID, JobItemID, GroupID, Mandatory) VALUES (" + jobID.ToString() + ", 17, 4, 1)");

            queryList.Add("INSERT INTO JTJobDetails (JobID, JobItemID, GroupID, Mandatory) VALUES (" + jobID.ToString() + ", 18, 5, 1)");
            queryList.Add("INSERT INTO JTJobDetails (JobID, JobItemID, GroupID, Mandatory) VALUES (" + jobID.ToString() + ", 19, 5, 1)");
            queryList.Add("INSERT INTO JTJobDetails (JobID, JobItemID, GroupID, Mandatory) VALUES (" + jobID.ToString() + ", 20, 5, 1)");
            queryList.Add("INSERT INTO JTJobDetails (JobID, JobItemID, GroupID, Mandatory) VALUES (" + jobID.ToString() + ", 21, 5, 1)");

            queryList.Add("INSERT INTO JTJobDetails (JobID, JobItemID, GroupID, Mandatory) VALUES (" + jobID.ToString() + ", 26, 6, 0)");
            queryList.Add("INSERT INTO JTJobDetails (JobID, JobItemID, GroupID, Mandatory) VALUES (" + jobID.ToString() + ", 27, 6, 0)");
            queryList.Add("INSERT INTO JTJobDetails (JobID, JobItemID, GroupID, Mandatory) VALUES (" + jobID.ToString() + ", 29, 6, 0)");
            queryList.Add("INSERT INTO JTJobDetails (JobID, JobItemID, GroupID, Mandatory) VALUES (" + jobID.ToString() + ", 28, 6, 0)");
        }


        /// <summary>
        /// Template IDs 1 to 17 are predicted from insertion order, so each details block has to
        /// follow its own template insert.
        /// </summary>
        private static void GetInsertJobTemplateQueries(ref List<string> queryList)
        {
            // Calling string.Format with no arguments returns the text unchanged, because it
            // contains no placeholders. Codes T01 to T17 must be distinct for IX_JTJobTemplates.
            queryList.Add(string.Format(@"INSERT INTO JTJobTemplates (VersionID, Code, Value, OrderNo, Enabled) VALUES ('1', 'T01', 'TestTemplate1', 1, 1)"));
            // Every template has the same three rows: items 10, 11 and 22 in group 3, all
            // Mandatory 1.
            queryList.Add("INSERT INTO JTJobTemplateDetails (JobTemplateID, JobItemID, GroupID, Mandatory) VALUES (1, 10, 3, 1)");
            queryList.Add("INSERT INTO JTJobTemplateDetails (JobTemplateID, JobItemID, GroupID, Mandatory) VALUES (1, 11, 3, 1)");
            queryList.Add("INSERT INTO JTJobTemplateDetails (JobTemplateID, JobItemID, GroupID, Mandatory) VALUES (1, 22, 3, 1)");

            queryList.Add(string.Format(@"INSERT INTO JTJobTemplates (VersionID, Code, Value, OrderNo, Enabled) VALUES ('1', 'T02', 'TestTemplate2', 2, 1)"));
            queryList.Add("INSERT INTO JTJobTemplateDetails (JobTemplateID, JobItemID, GroupID, Mandatory) VALUES (2, 10, 3, 1)");
            queryList.Add("INSERT INTO JTJobTemplateDetails (JobTemplateID, JobItemID, GroupID, Mandatory) VALUES (2, 11, 3, 1)");
            queryList.Add("INSERT INTO JTJobTemplateDetails (JobTemplateID, JobItemID, GroupID, Mandatory) VALUES (2, 22, 3, 1)");

            queryList.Add(string.Format(@"INSERT INTO JTJobTemplates (VersionID, Code, Value, OrderNo, Enabled) VALUES ('1', 'T03', 'TestTemplate3', 3, 1)"));
            queryList.Add("INSERT INTO JTJobTemplateDetails (JobTemplateID, JobItemID, GroupID, Mandatory) VALUES (3, 10, 3, 1)");
            queryList.Add("INSERT INTO JTJobTemplateDetails (JobTemplateID, JobItemID, GroupID, Mandatory) VALUES (3, 11, 3, 1)");
            queryList.Add("INSERT INTO JTJobTemplateDetails (JobTemplateID, JobItemID, GroupID, Mandatory) VALUES (3, 22, 3, 1)");

            queryList.Add(string.Format(@"INSERT INTO JTJobTemplates (VersionID, Code, Value, OrderNo, Enabled) VALUES ('1', 'T04', 'TestTemplate4', 4, 1)"));
            queryList.Add("INSERT INTO JTJobTemplateDetails (JobTemplateID, JobItemID, GroupID, Mandatory) VALUES (4, 10, 3, 1)");
            queryList.Add("INSERT INTO JTJobTemplateDetails (JobTemplateID, JobItemID, GroupID, Mandatory) VALUES (4, 11, 3, 1)");
            queryList.Add("INSERT INTO JTJobTemplateDetails (JobTemplateID, JobItemID, GroupID, Mandatory) VALUES (4, 22, 3, 1)");

            queryList.Add(string.Format(@"INSERT INTO JTJobTemplates (VersionID, Code, Value, OrderNo, Enabled) VALUES ('1', 'T05', 'TestTemplate5', 5, 1)"));
            queryList.Add("INSERT INTO JTJobTemplateDetails (JobTemplateID, JobItemID, GroupID, Mandatory) VALUES (5, 10, 3, 1)");
            queryList.Add("INSERT INTO JTJobTemplateDetails (JobTemplateID, JobItemID, GroupID, Mandatory) VALUES (5, 11, 3, 1)");
            queryList.Add("INSERT INTO JTJobTemplateDetails (JobTemplateID, JobItemID, GroupID, Mandatory) VALUES (5, 22, 3, 1)");

            queryList.Add(string.Format(@"INSERT INTO JTJobTemplates (VersionID, Code, Value, OrderNo, Enabled) VALUES ('1', 'T06', 'TestTemplate6', 6, 1)"));
            queryList.Add("INSERT INTO JTJobTemplateDetails (JobTemplateID, JobItemID, GroupID, Mandatory) VALUES (6, 10, 3, 1)");
            queryList.Add("INSERT INTO JTJobTemplateDetails (JobTemplateID, JobItemID, GroupID, Mandatory) VALUES (6, 11, 3, 1)");
            queryList.Add("INSERT INTO JTJobTemplateDetails (JobTemplateID, JobItemID, GroupID, Mandatory) VALUES (6, 22, 3, 1)");

            queryList.Add(string.Format(@"INSERT INTO JTJobTemplates (VersionID, Code, Value, OrderNo, Enabled) VALUES ('1', 'T07', 'TestTemplate7', 7, 1)"));
            queryList.Add("INSERT INTO JTJobTemplateDetails (JobTemplateID, JobItemID, GroupID, Mandatory) VALUES (7, 10, 3, 1)");
            queryList.Add("INSERT INTO JTJobTemplateDetails (JobTemplateID, JobItemID, GroupID, Mandatory) VALUES (7, 11, 3, 1)");
            queryList.Add("INSERT INTO JTJobTemplateDetails (JobTemplateID, JobItemID, GroupID, Mandatory) VALUES (7, 22, 3, 1)");

            queryList.Add(string.Format(@"INSERT INTO JTJobTemplates (VersionID, Code, Value, OrderNo, Enabled) VALUES ('1', 'T08', 'TestTemplate8', 8, 1)"));
            queryList.Add("INSERT INTO JTJobTemplateDetails (JobTemplateID, JobItemID, GroupID, Mandatory) VALUES (8, 10, 3, 1)");
            queryList.Add("INSERT INTO JTJobTemplateDetails (JobTemplateID, JobItemID, GroupID, Mandatory) VALUES (8, 11, 3, 1)");
            queryList.Add("INSERT INTO JTJobTemplateDetails (JobTemplateID, JobItemID, GroupID, Mandatory) VALUES (8, 22, 3, 1)");

            queryList.Add(string.Format(@"INSERT INTO JTJobTemplates (VersionID, Code, Value, OrderNo, Enabled) VALUES ('1', 'T09', 'TestTemplate9', 9, 1)"));
            queryList.Add("INSERT INTO JTJobTemplateDetails (JobTemplateID, JobItemID, GroupID, Mandatory) VALUES (9, 10, 3, 1)");
            queryList.Add("INSERT INTO JTJobTemplateDetails (JobTemplateID, JobItemID, GroupID, Mandatory) VALUES (9, 11, 3, 1)");
            queryList.Add("INSERT INTO JTJobTemplateDetails (JobTemplateID, JobItemID, GroupID, Mandatory) VALUES (9, 22, 3, 1)");

            queryList.Add(string.Format(@"INSERT INTO JTJobTemplates (VersionID, Code, Value, OrderNo, Enabled) VALUES ('1', 'T10', 'TestTemplate10', 10, 1)"));
            queryList.Add("INSERT INTO JTJobTemplateDetails (JobTemplateID, JobItemID, GroupID, Mandatory) VALUES (10, 10, 3, 1)");
            queryList.Add("INSERT INTO JTJobTemplateDetails (JobTemplateID, JobItemID, GroupID, Mandatory) VALUES (10, 11, 3, 1)");
            queryList.Add("INSERT INTO JTJobTemplateDetails (JobTemplateID, JobItemID, GroupID, Mandatory) VALUES (10, 22, 3, 1)");

            queryList.Add(string.Format(@"INSERT INTO JTJobTemplates (VersionID, Code, Value, OrderNo, Enabled) VALUES ('1', 'T11', 'TestTemplate11', 11, 1)"));
            queryList.Add("INSERT INTO JTJobTemplateDetails (JobTemplateID, JobItemID, GroupID, Mandatory) VALUES (11, 10, 3, 1)");
            queryList.Add("INSERT INTO JTJobTemplateDetails (JobTemplateID, JobItemID, GroupID, Mandatory) VALUES (11, 11, 3, 1)");
            queryList.Add("INSERT INTO JTJobTemplateDetails (JobTemplateID, JobItemID, GroupID, Mandatory) VALUES (11, 22, 3, 1)");

            queryList.Add(string.Format(@"INSERT INTO JTJobTemplates (VersionID, Code, Value, OrderNo, Enabled) VALUES ('1', 'T12', 'TestTemplate12', 12, 1)"));
            queryList.Add("INSERT INTO JTJobTemplateDetails (JobTemplateID, JobItemID, GroupID, Mandatory) VALUES (12, 10, 3, 1)");
            queryList.Add("INSERT INTO JTJobTemplateDetails (JobTemplateID, JobItemID, GroupID, Mandatory) VALUES (12, 11, 3, 1)");
            queryList.Add("INSERT INTO JTJobTemplateDetails (JobTemplateID, JobItemID, GroupID, Mandatory) VALUES (12, 22, 3, 1)");

            queryList.Add(string.Format(@"INSERT INTO JTJobTemplates (VersionID, Code, Value, OrderNo, Enabled) VALUES ('1', 'T13', 'TestTemplate13', 13, 1)"));
            queryList.Add("INSERT INTO JTJobTemplateDetails (JobTemplateID, JobItemID, GroupID, Mandatory) VALUES (13, 10, 3, 1)");
            queryList.Add("INSERT INTO JTJobTemplateDetails (JobTemplateID, JobItemID, GroupID, Mandatory) VALUES (13, 11, 3, 1)");
            queryList.Add("INSERT INTO JTJobTemplateDetails (JobTemplateID, JobItemID, GroupID, Mandatory) VALUES (13, 22, 3, 1)");

            queryList.Add(string.Format(@"INSERT INTO JTJobTemplates (VersionID, Code, Value, OrderNo, Enabled) VALUES ('1', 'T14', 'TestTemplate14', 14, 1)"));
            queryList.Add("INSERT INTO JTJobTemplateDetails (JobTemplateID, JobItemID, GroupID, Mandatory) VALUES (14, 10, 3, 1)");
            queryList.Add("INSERT INTO JTJobTemplateDetails (JobTemplateID, JobItemID, GroupID, Mandatory) VALUES (14, 11, 3, 1)");
            queryList.Add("INSERT INTO JTJobTemplateDetails (JobTemplateID, JobItemID, GroupID, Mandatory) VALUES (14, 22, 3, 1)");

            queryList.Add(string.Format(@"INSERT INTO JTJobTemplates (VersionID, Code, Value, OrderNo, Enabled) VALUES ('1', 'T15', 'TestTemplate15', 15, 1)"));
            queryList.Add("INSERT INTO JTJobTemplateDetails (JobTemplateID, JobItemID, GroupID, Mandatory) VALUES (15, 10, 3, 1)");
            queryList.Add("INSERT INTO JTJobTemplateDetails (JobTemplateID, JobItemID, GroupID, Mandatory) VALUES (15, 11, 3, 1)");
            queryList.Add("INSERT INTO JTJobTemplateDetails (JobTemplateID, JobItemID, GroupID, Mandatory) VALUES (15, 22, 3, 1)");

            queryList.Add(string.Format(@"INSERT INTO JTJobTemplates (VersionID, Code, Value, OrderNo, Enabled) VALUES ('1', 'T16', 'TestTemplate16', 16, 1)"));
            queryList.Add("INSERT INTO JTJobTemplateDetails (JobTemplateID, JobItemID, GroupID, Mandatory) VALUES (16, 10, 3, 1)");
            queryList.Add("INSERT INTO JTJobTemplateDetails (JobTemplateID, JobItemID, GroupID, Mandatory) VALUES (16, 11, 3, 1)");
            queryList.Add("INSERT INTO JTJobTemplateDetails (JobTemplateID, JobItemID, GroupID, Mandatory) VALUES (16, 22, 3, 1)");

            queryList.Add(string.Format(@"INSERT INTO JTJobTemplates (VersionID, Code, Value, OrderNo, Enabled) VALUES ('1', 'T17', 'TestTemplate17', 17, 1)"));
            queryList.Add("INSERT INTO JTJobTemplateDetails (JobTemplateID, JobItemID, GroupID, Mandatory) VALUES (17, 10, 3, 1)");
            queryList.Add("INSERT INTO JTJobTemplateDetails (JobTemplateID, JobItemID, GroupID, Mandatory) VALUES (17, 11, 3, 1)");
            queryList.Add("INSERT INTO JTJobTemplateDetails (JobTemplateID, JobItemID, GroupID, Mandatory) VALUES (17, 22, 3, 1)");
        }

        /// <summary>
        /// The action rows use JobID 1 and detail IDs 3 to 6, so they only line up with data from
        /// the first test job.
        /// </summary>
        private static bool GetActionQueries(ref List<string> queryList)
        {
            try
            {
                // Action 1 has Status 0 and RaisedTransmitStatus 1. Actions 2, 5 and 6 are Status
                // 2 with ClosureDetails and DateClosed set. NonConfPriorityCode names the PLI
                // codes that GetPriorityListQueries seeds.
                queryList.Add("INSERT INTO JTJobActions (ActionReference ,JobID ,JobDetailID ,ActionReason , DateRaised,ActionRequired, Status ,RaisedTransmitStatus ,ClosedTransmitStatus,WhenToClose ,NonConfPriorityCode) VALUES ('0000000001', 1, 3, 'Something broke'," + DBDefs.DateTimeToLong(new DateTime(2012, 6, 4)).ToString() + " ,'Fixing required',0, 1, 0, 1, 'PLI2')");
                queryList.Add("INSERT INTO JTJobActions (ActionReference ,JobID ,JobDetailID ,ActionReason , DateRaised,ActionRequired, ClosureDetails, DateClosed,Status ,RaisedTransmitStatus ,ClosedTransmitStatus,WhenToClose ,NonConfPriorityCode) VALUES ('0000000002', 1, 3, 'Something broke'," + DBDefs.DateTimeToLong(new DateTime(2012, 6, 5)).ToString() + " ,'Fixing required', 'Closed it'," + DBDefs.DateTimeToLong(new DateTime(2012, 7, 5)).ToString() + " ,2, 3, 0, 1, 'PLI2')");

                // Detail IDs 3 to 6 are, in job 1, the last JobItem30 row followed by the three
                // JobItem31 rows.
                queryList.Add("INSERT INTO JTJobActions (ActionReference ,JobID ,JobDetailID ,ActionReason , DateRaised,ActionRequired,Status ,RaisedTransmitStatus ,ClosedTransmitStatus,WhenToClose ,NonConfPriorityCode) VALUES ('0000000003', 1, 4, 'Something broke'," + DBDefs.DateTimeToLong(new DateTime(2012, 6, 7)).ToString() + " ,'Fixing required',0, 2, 0, 1, 'PLI2')");

                queryList.Add("INSERT INTO JTJobActions (ActionReference ,JobID ,JobDetailID ,ActionReason , DateRaised,ActionRequired,Status ,RaisedTransmitStatus ,ClosedTransmitStatus,WhenToClose ,NonConfPriorityCode) VALUES ('0000000004', 1, 5, 'Something broke'," + DBDefs.DateTimeToLong(new DateTime(2012, 6, 8)).ToString() + " ,'Fixing required',0, 0, 0, 1, 'PLI2')");

                // Action 5 was raised before actions 1 to 4 but has a later ActionReference, so
                // ordering by reference and ordering by DateRaised give different results.
                queryList.Add("INSERT INTO JTJobActions (ActionReference ,JobID ,JobDetailID ,ActionReason , DateRaised,ActionRequired, ClosureDetails, DateClosed,Status ,RaisedTransmitStatus ,ClosedTransmitStatus,WhenToClose ,NonConfPriorityCode) VALUES ('0000000005', 1, 6, 'Something broke'," + DBDefs.DateTimeToLong(new DateTime(2012, 6, 3)).ToString() + " ,'Fixing required', 'Closed it'," + DBDefs.DateTimeToLong(new DateTime(2012, 8, 5)).ToString() + " ,2, 3, 3, 1, 'PLI1')");

                queryList.Add("INSERT INTO JTJobActions (ActionReference ,JobID ,JobDetailID ,ActionReason , DateRaised,ActionRequired, ClosureDetails, DateClosed,Status ,RaisedTransmitStatus ,ClosedTransmitStatus,WhenToClose ,NonConfPriorityCode) VALUES ('0000000006', 1, 4, 'Something broke'," + DBDefs.DateTimeToLong(new DateTime(2012, 6, 9)).ToString() + " ,'Fixing required', 'Closed it'," + DBDefs.DateTimeToLong(new DateTime(2012, 7, 5)).ToString() + " ,2, 3, 2, 1, 'PLI3')");

                return true;
            }
            catch (Exception ev)
            {
                // On an exception the method name and the exception text go to the string overload
                // of Failure, and its result becomes this method's return value.
                return DBDefs.Failure("GetActionQueries", ev.ToString());
            }
        }

        private static bool GetPresetCategoryQueries(ref List<String> queryList)
        {
            try
            {
                // The code and value come from Preset's two arrays, both indexed by the
                // PresetCategory enum. NCReasons is inserted before NCRequiredActions, so on a new
                // database they get IDs 1 and 2 in that order.
                queryList.Add(string.Format(@"INSERT INTO {0} ({1},{2}) VALUES ('{3}','{4}')", "JTPresetCategories", "Code", "Value", Preset.StrPresetDBCategoryCodes[(int)Preset.PresetCategory.NCReasons], Preset.StrPresetDBCategoryValues[(int)Preset.PresetCategory.NCReasons]));

                queryList.Add(string.Format(@"INSERT INTO {0} ({1},{2}) VALUES ('{3}','{4}')", "JTPresetCategories", "Code", "Value", Preset.StrPresetDBCategoryCodes[(int)Preset.PresetCategory.NCRequiredActions], Preset.StrPresetDBCategoryValues[(int)Preset.PresetCategory.NCRequiredActions]));
                return true;
            }
            catch (Exception ev)
            {
                return DBDefs.Failure("GetPresetCategoryQueries", ev.ToString());
            }
        }

        /// <summary>
        /// Passes a local as the ref argument, so the priority type ID found by the longer overload
        /// is discarded; only its bool result is returned.
        /// </summary>
        private static bool GetBasicListTypeQueries(ref List<String> queryList)
        {
            int priorityListTypeID = 0;
            return GetBasicListTypeQueries(ref queryList, ref priorityListTypeID);
        }

        /// <summary>
        /// Adds one insert per entry of strBasicListTypes, in array order. priorityListTypeID is
        /// set to the 1-based position of the priority type, for example 3 for "NonConfPriority".
        /// That position equals the AUTOINCREMENT ID only when these rows are the first ones
        /// inserted into JTBasicListTypes, in this order.
        /// </summary>
        private static bool GetBasicListTypeQueries(ref List<String> queryList, ref int priorityListTypeID)
        {
            // Counts the entries written so far, which makes it the 1-based position of the last
            // one added.
            int count = 0;
            try
            {
                foreach (string basicListType in strBasicListTypes)
                {
                    queryList.Add(string.Format(@"INSERT INTO {0} ({1}) VALUES ('{2}')", "JTBasicListTypes", "BasicListType", basicListType));
                    // The count is incremented before the comparison, so at the match it already
                    // equals the entry's 1-based position; an entry at array index 2 yields 3. The
                    // loop continues after a match, so if the array held the same string twice,
                    // the later position would win.
                    count++;
                    // Matching is by string value against the entry at the BasicListType.Priority
                    // index, so a reordered array moves the returned ID along with it.
                    if (basicListType == strBasicListTypes[(int)Model.BasicList.BasicListType.NonConfPriority])
                        {
                            priorityListTypeID = count;
                        }
                }
                return true;
            }
            catch (Exception ev)
            {
                return DBDefs.Failure("GetBasicListTypeQueries", ev.ToString());
            }
        }

        private static bool GetPriorityListQueries(int listTypeID, ref List<String> queryList)
        {
            try
            {
                // Writes items PLI1 to PLI5, each with OrderNo equal to its number. None of them
                // is marked as the default.
                for (int count = 0; count < 5; count++)
                {
                    // count 0 gives code PLI1, value 'Priority 1' and OrderNo 1; count 4 gives
                    // PLI5 with OrderNo 5.
                    int priorityNo = count + 1;
                    string code = "PLI" + priorityNo.ToString();
	                string description = "Priority " + priorityNo.ToString();

                    // listTypeID goes into the SQL unquoted. A value of 0 would give rows pointing
                    // at a type ID that AUTOINCREMENT never assigns, and that foreign key is
                    // checked only when enforcement is on.
                    queryList.Add("INSERT INTO JTBasicListItems (BasicListTypeID,Code,Value,OrderNo,Enabled,IsDefault) VALUES (" + listTypeID.ToString() + ", '" + code + "', '" + description + "', " + priorityNo.ToString() + ", 1, 0)");
                }
                return true;
            }
            catch (Exception ev)
            {
                return DBDefs.Failure("GetPriorityListQueries", ev.ToString());
            }        
        }

        /// <summary>
        /// The cause and responsibility items are written to fixed type IDs 4 and 5, which are the
        /// 1-based positions of "NonConfCause" and "NonConfResponsibility" in strBasicListTypes.
        /// Reordering that array would attach these items to the wrong list types.
        /// </summary>
        private static bool GetPriorityCauseResponsibilityListQueries(int listTypeID, ref List<String> queryList)
        {
            try
            {
                for (int count = 0; count < 5; count++)
                {
                    // Each pass writes three rows, interleaved as PLI, CAU and RES, so the five
                    // passes give 15 rows in the order PLI1, CAU1, RES1, PLI2 and so on.
                    int priorityNo = count + 1;
                    string code = "PLI" + priorityNo.ToString();
                    string description = "Priority " + priorityNo.ToString();

                    queryList.Add("INSERT INTO JTBasicListItems (BasicListTypeID,Code,Value,OrderNo,Enabled,IsDefault) VALUES (" + listTypeID.ToString() + ", '" + code + "', '" + description + "', " + priorityNo.ToString() + ", 1, 0)");
                    code = "CAU" + priorityNo.ToString();
                    description = "Cause " + priorityNo.ToString();
                    // Only the priority rows use the passed-in ID; the cause and responsibility
                    // type IDs are written as the literals 4 and 5.
                    queryList.Add("INSERT INTO JTBasicListItems (BasicListTypeID,Code,Value,OrderNo,Enabled,IsDefault) VALUES (4, '" + code + "', '" + description + "', " + priorityNo.ToString() + ", 1, 0)");
                    code = "RES" + priorityNo.ToString();
                    description = "Responsibility " + priorityNo.ToString();
                    queryList.Add("INSERT INTO JTBasicListItems (BasicListTypeID,Code,Value,OrderNo,Enabled,IsDefault) VALUES (5, '" + code + "', '" + description + "', " + priorityNo.ToString() + ", 1, 0)");
                }
                return true;
            }
            catch (Exception ev)
            {
                return DBDefs.Failure("GetPriorityCauseResponsibilityListQueries", ev.ToString());
            }        
        }

        /// <summary>
        /// Returns only the single step that moves a database from existingVersion to
        /// existingVersion + 1, so the caller has to call this repeatedly, running each batch and
        /// bumping the stored version in between, until it reaches the current version. Any version
        /// without a case, including 0 and anything at or beyond 17, falls to the default and
        /// yields the Failure result.
        /// </summary>
        public static bool GetDBUpgradeQueries(int existingVersion, ref List<string> queries)
        {
            try
            {
                // The caller's list is always replaced, so queries left over from an earlier step
                // are never run twice.
                queries = new List<string>();
                // For example, a database at version 5 gets the ten DELETE statements of the
                // 5-to-6 step. Once the caller has stored 6, the next call returns the single
                // ALTER TABLE of the 6-to-7 step.
                switch (existingVersion)
                {
                    case 1:
                        return GetDBUpgradeQueriesForV1To2(ref queries);
                    case 2:
                        return GetDBUpgradeQueriesForV2To3(ref queries);
                    case 3:
                        return GetDBUpgradeQueriesForV3To4(ref queries);
                    case 4:
                        return GetDBUpgradeQueriesForV4To5(ref queries);
                    case 5:
                        return GetDBUpgradeQueriesForV5To6(ref queries);
                    case 6:
                        return GetDBUpgradeQueriesForV6To7(ref queries);
                    case 7:
                        return GetDBUpgradeQueriesForV7To8(ref queries);
                    case 8:
                        return GetDBUpgradeQueriesForV8To9(ref queries);
                    case 9:
                        return GetDBUpgradeQueriesForV9To10(ref queries);
                    case 10:
                        return GetDBUpgradeQueriesForV10To11(ref queries);
                    case 11:
                        return GetDBUpgradeQueriesForV11To12(ref queries);
                    case 12:
                        return GetDBUpgradeQueriesForV12To13(ref queries);
                    case 13:
                        return GetDBUpgradeQueriesForV13To14(ref queries);
                    case 14:
                        return GetDBUpgradeQueriesForV14To15(ref queries);
                    case 15:
                        return GetDBUpgradeQueriesForV15To16(ref queries);
                    case 16:
                        return GetDBUpgradeQueriesForV16To17(ref queries);
                    default:
                        // The unhandled version number goes into the message text, so a 0 or a
                        // version beyond the last step can be seen in the error.
                        return DBDefs.Failure("GetDBUpgradeQueries", "Unhandled version (" + existingVersion.ToString() + ") during upgrade query retrieval");
                }
            }
            catch (Exception ev)
            {
                // Exceptions from any step end up here only if the step lets them escape. Each
                // step also has its own try and catch.
                return DBDefs.Failure("GetDBUpgradeQueries", ev);
            }
        }

        /// <summary>
        /// Adds the non-conformance basic list types and their items, and seeds the action
        /// numbering from the job numbering. If an earlier step fails, the failure is returned and
        /// no later queries are added.
        /// </summary>
        public static bool GetDBUpgradeQueriesForV1To2(ref List<string> queries)
        {
            try
            {
                // Receives the 1-based position of the priority type. That position becomes the
                // BasicListTypeID for the PLI items written next.
                int priorityListTypeID = 0;
                // Create priority, cause & responsibility basic list types
                if (!GetBasicListTypeQueries(ref queries, ref priorityListTypeID))
                {
                    return DBDefs.Failure("GetDBUpgradeQueriesForV1To2", GetLastError());
                }
                // Create priority, cause & responsibility basic list items
                if(!GetPriorityCauseResponsibilityListQueries(priorityListTypeID, ref queries))
                {
                    return DBDefs.Failure("GetDBUpgradeQueriesForV1To2", GetLastError());
                }

                // Create action auto no from existing JT Auto no settings
                queries.Add("UPDATE JTActionAutoNumber SET Prefix=(SELECT Prefix FROM JTAutoNumber)");
                // Raise job action mode is now an stsetting so update the stsetting value
                queries.Add("UPDATE STSettings SET Value=2 WHERE Name = 'RaiseJobActionMode'");
                return true;
            }
            catch (Exception ev)
            {
                return DBDefs.Failure("GetDBUpgradeQueriesForV1To2", ev);
            }
        }

        public static bool GetDBUpgradeQueriesForV2To3(ref List<string> queries)
        {
            try
            {
                // A plain insert with no existence check. Since Name is not unique, running this
                // step twice would leave two ShowJobInfo rows.
                queries.Add(string.Format("INSERT INTO {0} ({1}, {2}) VALUES ('ShowJobInfo', 'False') ", "STSettings", "Name", "Value"));
                return true;
            }
            catch (Exception ev)
            {
                return DBDefs.Failure("GetDBUpgradeQueriesForV2To3", ev);
            }
        }

        /// <summary>
        /// Marks raised actions on jobs that are completed and have TransmitStatus 3 as
        /// RaisedTransmitStatus 3. The "&lt; 3" test means a status is only ever raised to 3 and
        /// never lowered.
        /// </summary>
        public static bool GetDBUpgradeQueriesForV3To4(ref List<string> queries)
        {
            try
            {
                // The subquery writes the table name as JTJobheader. SQLite matches identifiers
                // without regard to ASCII case, so it resolves to JTJobHeader.
                string sql = "UPDATE JTJobActions SET RaisedTransmitStatus = 3 " +
                           " WHERE RaisedTransmitStatus < 3 " +
                           " AND JobID IN " +
                           " (SELECT JobID FROM JTJobheader " +
                           " WHERE StatusCode = 'COMP' AND TransmitStatus = 3) ";
                queries.Add(sql);
                return true;
            }
            catch (Exception ev)
            {
                return DBDefs.Failure("GetDBUpgradeQueriesForV3To4", ev);
            }
        }

        public static bool GetDBUpgradeQueriesForV4To5(ref List<string> queries)
        {
            try
            {
	            // The UPDATE changes an existing row only, so a database without a
	            // RegularConnectInterval row gains none. The new interval setting is inserted as
	            // the text '10'.
	            queries.Add("UPDATE STSettings SET Value=25 WHERE Name = 'RegularConnectInterval'");
	            queries.Add(string.Format( "INSERT INTO {0} ({1}, {2}) VALUES ('CheckForUnsentJobsInterval', '10') " ,"STSettings", "Name", "Value"));
                return true;
            }
            catch (Exception ev)
            {
                return DBDefs.Failure("GetDBUpgradeQueriesForV4To5", ev);
            }
        }

        /// <summary>
        /// Removes only the cause and responsibility placeholders written by the 1-to-2 step. Both
        /// Code and Value must still match, for example 'CAU3' with 'Cause 3', so rows whose text
        /// was changed afterwards are kept.
        /// </summary>
        public static bool GetDBUpgradeQueriesForV5To6(ref List<string> queries)
        {
            try
            {
                // priorityNo runs from 1 to 5 and two deletes are added per number, ten statements
                // in all. The PLI priority rows are not touched.
                for (int priorityNo = 1; priorityNo <= 5; priorityNo++)
                {
                    queries.Add("DELETE FROM JTBasicListItems WHERE BasicListTypeID=4 AND Code='CAU" + priorityNo.ToString() + "' AND Value='Cause " + priorityNo.ToString() + "'");
                    queries.Add("DELETE FROM JTBasicListItems WHERE BasicListTypeID=5 AND Code='RES" + priorityNo.ToString() + "' AND Value='Responsibility " + priorityNo.ToString() + "'");
                }
                return true;
            }
            catch (Exception ev)
            {
                return DBDefs.Failure("GetDBUpgradeQueriesForV5To6", ev);
            }
        }

        /// <summary>
        /// SQLite fails ADD COLUMN when the column already exists. Databases built by
        /// GetDBCreationQueries already have DataInputSource, so this step must only run on
        /// databases older than version 7.
        /// </summary>
        public static bool GetDBUpgradeQueriesForV6To7(ref List<string> queries)
        {
            try
            {
                // Adds a nullable column, so existing detail rows get NULL in DataInputSource.
                queries.Add("ALTER TABLE JTJobDetails ADD COLUMN DataInputSource TEXT");
                return true;
            }
            catch (Exception ev)
            {
                return DBDefs.Failure("GetDBUpgradeQueriesForV6To7", ev);
            }
        }

        public static bool GetDBUpgradeQueriesForV7To8(ref List<string> queries)
        {
            try
            {
	            // Rows are matched by exact name; if no UncancelJobs row exists, the DELETE
	            // changes nothing.
	            queries.Add("DELETE FROM STSettings WHERE Name='UncancelJobs'");
                return true;
            }
            catch (Exception ev)
            {
                return DBDefs.Failure("GetDBUpgradeQueriesForV7To8", ev);
            }
        }

        /// <summary>
        /// The JTJobAbortInfo table and index match the ones in GetDBCreationQueries. Because
        /// CREATE TABLE fails when the table exists, this step must only run on databases created
        /// before version 9.
        /// </summary>
        public static bool GetDBUpgradeQueriesForV8To9(ref List<string> queries)
        {
            try
            {
	            // The three device settings are inserted first and the abort table after them. The
	            // index statement must follow the CREATE TABLE it refers to.
	            queries.Add("INSERT INTO STSettings (Name, Value) VALUES ('DeviceWSURL', 'http://login.vendorhub.example/DeviceService/DeviceService.asmx')");
	            queries.Add("INSERT INTO STSettings (Name, Value) VALUES ('DeviceID', '00000000-0000-0000-0000-000000000000')");
	            queries.Add("INSERT INTO STSettings (Name, Value) VALUES ('DeviceConnectStatus', '0')");
	            queries.Add("CREATE TABLE JTJobAbortInfo (ID INTEGER PRIMARY KEY AUTOINCREMENT, JobID INTEGER NOT NULL," +
					        "AbortReasonCode TEXT, AbortNotes TEXT," +
					        "FOREIGN KEY(JobID) REFERENCES JTJobHeader(JobID) )");
	            queries.Add("CREATE UNIQUE INDEX IX_JTJobAbortInfo ON JTJobAbortInfo(JobID)");
                return true;
            }
            catch (Exception ev)
            {
                return DBDefs.Failure("GetDBUpgradeQueriesForV8To9", ev);
            }
        }

        public static bool GetDBUpgradeQueriesForV9To10(ref List<string> queries)
        {
            try
            {
	            // Adds ConfigureAutoNumbers and then overwrites the two device settings added by
	            // the 8-to-9 step; DeviceConnectStatus changes from '0' to '1'.
	            queries.Add("INSERT INTO STSettings (Name, Value) VALUES ('ConfigureAutoNumbers', 'False')");
                queries.Add("UPDATE STSettings SET Value='http://login.vendorhub.example/DeviceService/DeviceService.asmx' WHERE Name='DeviceWSURL'");
	            queries.Add("UPDATE STSettings SET Value='1' WHERE Name='DeviceConnectStatus'");
                return true;
            }
            catch (Exception ev)
            {
                return DBDefs.Failure("GetDBUpgradeQueriesForV9To10", ev);
            }
        }

        public static bool GetDBUpgradeQueriesForV10To11(ref List<string> queries)
        {
            try
            {
                // Has no WHERE clause, so every PTSettings row gets the new address. The 11-to-12
                // and 12-to-13 steps each overwrite the same column again, so a database taken
                // through all three ends with the value from the 12-to-13 step.
                queries.Add("UPDATE PTSettings SET IPAddress = 'https://gateway1.vendorhub.example/GatewayWebService/GatewayWebService.asmx'");
                return true;
            }
            catch (Exception ev)
            {
                return DBDefs.Failure("GetDBUpgradeQueriesForV10To11", ev);
            }
        }

        public static bool GetDBUpgradeQueriesForV11To12(ref List<string> queries)
        {
            try
            {
                // Like the step before, this rewrites IPAddress on every portal settings row; only
                // the stored text differs.
                queries.Add("UPDATE PTSettings SET IPAddress = 'http://gateway1.vendorhub.example/GatewayWebService/GatewayWebService.asmx'");
                return true;
            }
            catch (Exception ev)
            {
                return DBDefs.Failure("GetDBUpgradeQueriesForV11To12", ev);
            }
        }

        public static bool GetDBUpgradeQueriesForV12To13(ref List<string> queries)
        {
            try
            {
                // This is the last write to IPAddress in the upgrade chain, so it decides the
                // final value for any database upgraded through this step.
                queries.Add("UPDATE PTSettings SET IPAddress = 'https://gateway1.vendorhub.example/GatewayWebService/GatewayWebService.asmx'");
                return true;
            }
            catch (Exception ev)
            {
                return DBDefs.Failure("GetDBUpgradeQueriesForV12To13", ev);
            }
        }

        public static bool GetDBUpgradeQueriesForV13To14(ref List<string> queries)
        {
            try
            {
	            // Inserted as the text 'False', the same style as the other boolean settings added
	            // by these steps.
	            queries.Add("INSERT INTO STSettings (Name, Value) VALUES ('OnlyShowTodaysClosedJobs', 'False')");
                return true;
            }
            catch (Exception ev)
            {
                return DBDefs.Failure("GetDBUpgradeQueriesForV13To14", ev);
            }
        }

        /// <summary>
        /// STSettings.Name has no unique index, so the existing rows are deleted first. Without
        /// that, running the two inserts would leave duplicate PhotoResizeWidth and
        /// PhotoResizeHeight rows.
        /// </summary>
        public static bool GetDBUpgradeQueriesForV14To15(ref List<string> queries)
        {
            try
            {
	            queries.Add("DELETE FROM STSettings WHERE Name = 'PhotoResizeWidth' OR Name = 'PhotoResizeHeight'");
                // Any values previously stored for the two resize settings are replaced by these
                // defaults, stored as the text '1024' and '768'.
                queries.Add("INSERT INTO STSettings (Name, Value) VALUES ('PhotoResizeWidth', '1024')");
	            queries.Add("INSERT INTO STSettings (Name, Value) VALUES ('PhotoResizeHeight', '768')");
                return true;
            }
            catch (Exception ev)
            {
                return DBDefs.Failure("GetDBUpgradeQueriesForV14To15", ev);
            }
        }

        public static bool GetDBUpgradeQueriesForV15To16(ref List<string> queries)
        {
            try
            {
	            // The value is quoted, but RecordSizeLimit is an INTEGER column, so SQLite's
	            // INTEGER affinity stores it as the number 100000, the same figure a new database
	            // gets.
	            queries.Add("UPDATE PTSettings SET RecordSizeLimit = '100000'");
                return true;
            }
            catch (Exception ev)
            {
                return DBDefs.Failure("GetDBUpgradeQueriesForV15To16", ev);
            }
        }

        public static bool GetDBUpgradeQueriesForV16To17(ref List<string> queries)
        {
            try
            {
                // Only an existing DeviceWSURL row changes; a database without one stays without
                // it after this step.
                queries.Add("UPDATE STSettings SET Value='https://login.vendorhub.example/DeviceService/DeviceService.asmx' WHERE Name='DeviceWSURL'");
                return true;
            }
            catch (Exception ev)
            {
                return DBDefs.Failure("GetDBUpgradeQueriesForV16To17", ev);
            }
        }

        /// <summary>
        /// Stores a DateTime as its Ticks, which are 100-nanosecond steps counted from 0001-01-01.
        /// For example, one second after that start is 10,000,000. DateTimeKind is not stored.
        /// </summary>
        public static long DateTimeToLong(DateTime dt)
        {
            // Ticks grow with time and are never negative, so ORDER BY and range tests on these
            // columns follow date order, as long as every value was written with the same Kind.
            return dt.Ticks;
        }

        /// <summary>
        /// The reverse of DateTimeToLong. The DateTime it returns always has an Unspecified Kind.
        /// </summary>
        public static DateTime LongToDateTime(long longNum)
        {
            // The DateTime constructor throws ArgumentOutOfRangeException when longNum is negative
            // or larger than DateTime.MaxValue.Ticks, so a corrupt stored value surfaces as an
            // exception here.
            DateTime dt = new DateTime(longNum);
            return dt;
        }

        /// <summary>
        /// SQLite has no boolean type, so flags are stored as 0 and 1.
        /// </summary>
        public static int BoolToInt(bool boolValue)
        {
            // Columns such as Enabled and IsDefault take these 0 and 1 values. Mandatory in the
            // test data also uses 2, so not every integer flag column is limited to this pair.
            if (boolValue == false)
            {
                return 0;
            }
            else
            {
                return 1;
            }
        }

        /// <summary>
        /// Passes on whatever ErrorMessage.Failure returns, and every helper here returns that
        /// value to its own caller.
        /// </summary>
        private static bool Failure(string funcName, string message)
        {
            return ErrorMessage.Failure(funcName, message);
        }

        private static bool Failure(string funcName, Exception ev)
        {
            // The upgrade steps pass the Exception object to this overload, while the list
            // builders pass ev.ToString() to the string overload.
            return ErrorMessage.Failure(funcName, ev);
        }

        /// <summary>
        /// Used after a failed step so that the step's error text is passed into the caller's
        /// Failure message.
        /// </summary>
        public static string GetLastError()
        {
            // GetDBUpgradeQueriesForV1To2 calls this right after a helper fails, so the text it
            // returns should come from that helper's Failure call.
            return ErrorMessage.GetLastError();
        }
    }
}
