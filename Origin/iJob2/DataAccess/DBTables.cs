namespace Origin.iJob2.DataAccess
{
    /// <summary>
    /// Object that contains all the structures needed for the iJob2 tables.  This
    /// class can be passed to any native language and it should still be accessible.
    /// </summary>
    public struct DBTables
    {
        /// <summary>
        /// This is what the table is actually called inside the database - used in all table access classes.
        /// </summary>
        public struct ActionAutoNumber
        {
            /// <summary>
            /// This is what can be passed to the Query ById function to get access to the table within C#
            /// </summary>
            public const string Name = "JTActionAutoNumber";

            /// <summary>
            /// These object properties are specific to each table and the string values represent the actual 
            /// field names in the database table.  Can be passed to ObjectById, ObjectsOrderedByColumn, 
            /// GetSelectionByField and GetSubSelectionByField functions
            /// </summary>
            public struct Fields
            {
                /// <summary>
                /// These column names are the same as in AutoNumber; only the table name differs.
                /// </summary>
                public const string ID = "ID";
                public const string Prefix = "Prefix";
                public const string NumPadding = "NumPadding";
                public const string NextNum = "NextNum";
            }
        }
        /// <summary>
        /// This is what the table is actually called inside the database - used in all table access classes.
        /// </summary>
        public struct AutoNumber
        {
            /// <summary>
            /// This is what can be passed to the Query ById function to get access to the table within C#
            /// </summary>
            public const string Name = "JTAutoNumber";

            /// <summary>
            /// These object properties are specific to each table and the string values represent the actual 
            /// field names in the database table.  Can be passed to ObjectById, ObjectsOrderedByColumn, 
            /// GetSelectionByField and GetSubSelectionByField functions
            /// </summary>
            public struct Fields
            {
                public const string ID = "ID";
                public const string Prefix = "Prefix";
                public const string NumPadding = "NumPadding";
                public const string NextNum = "NextNum";
            }
        }
        /// <summary>
        /// This is what the table is actually called inside the database - used in all table access classes.
        /// </summary>
        public struct BasicListItems
        {
            /// <summary>
            /// This is what can be passed to the Query ById function to get access to the table within C#
            /// </summary>
            public const string Name = "JTBasicListItems";

            /// <summary>
            /// These object properties are specific to each table and the string values represent the actual 
            /// field names in the database table.  Can be passed to ObjectById, ObjectsOrderedByColumn, 
            /// GetSelectionByField and GetSubSelectionByField functions
            /// </summary>
            public struct Fields
            {
                public const string ID = "ID";
                public const string BasicListTypeID = "BasicListTypeID";
                public const string Code = "Code";
                public const string Value = "Value";
                public const string OrderNo = "OrderNo";
                public const string Enabled = "Enabled";
                public const string IsDefault = "IsDefault";
            }

        }
        /// <summary>
        /// This is what the table is actually called inside the database - used in all table access classes.
        /// </summary>
        public struct BasicListTypes
        {
            /// <summary>
            /// This is what can be passed to the Query ById function to get access to the table within C#
            /// </summary>
            public const string Name = "JTBasicListTypes";

            /// <summary>
            /// These object properties are specific to each table and the string values represent the actual 
            /// field names in the database table.  Can be passed to ObjectById, ObjectsOrderedByColumn, 
            /// GetSelectionByField and GetSubSelectionByField functions
            /// </summary>
            public struct Fields
            {
                public const string ID = "ID";
                public const string BasicListType = "BasicListType";
            }
        }
        /// <summary>
        /// This is what the table is actually called inside the database - used in all table access classes.
        /// </summary>
        public struct CacheData
        {
            /// <summary>
            /// This is what can be passed to the Query ById function to get access to the table within C#
            /// </summary>
            public const string Name = "JTCacheData";

            /// <summary>
            /// These object properties are specific to each table and the string values represent the actual 
            /// field names in the database table.  Can be passed to ObjectById, ObjectsOrderedByColumn, 
            /// GetSelectionByField and GetSubSelectionByField functions
            /// </summary>
            public struct Fields
            {
                public const string ID = "ID";
                public const string CacheTypeID = "CacheTypeID";
                public const string CacheData = "CacheData";
                public const string CacheTime = "CacheTime";
            }

        }
        /// <summary>
        /// This is what the table is actually called inside the database - used in all table access classes.
        /// </summary>
        public struct CacheTypes
        {
            /// <summary>
            /// This is what can be passed to the Query ById function to get access to the table within C#
            /// </summary>
            public const string Name = "JTCacheTypes";

            /// <summary>
            /// These object properties are specific to each table and the string values represent the actual 
            /// field names in the database table.  Can be passed to ObjectById, ObjectsOrderedByColumn, 
            /// GetSelectionByField and GetSubSelectionByField functions
            /// </summary>
            public struct Fields
            {
                public const string ID = "ID";
                public const string CacheType = "CacheType";
            }
        }
        /// <summary>
        /// This is what the table is actually called inside the database - used in all table access classes.
        /// </summary>
        public struct Documents
        {
            /// <summary>
            /// This is what can be passed to the Query ById function to get access to the table within C#
            /// </summary>
            public const string Name = "JTDocuments";

            /// <summary>
            /// These object properties are specific to each table and the string values represent the actual 
            /// field names in the database table.  Can be passed to ObjectById, ObjectsOrderedByColumn, 
            /// GetSelectionByField and GetSubSelectionByField functions
            /// </summary>
            public struct Fields
            {
                public const string ID = "ID";
                public const string Name = "Name";
                public const string Description = "Description";
                public const string DocumentType = "DocumentType";
                public const string RetrievalMethod = "RetrievalMethod";
                public const string RetrievalDetails = "RetrievalDetails";
                public const string RetrievalStatus = "RetrievalStatus";
                public const string FilePath = "FilePath";
                public const string LastViewed = "LastViewed";
            }
        }
        /// <summary>
        /// This is what the table is actually called inside the database - used in all table access classes.
        /// </summary>
        public struct Groups
        {
            /// <summary>
            /// This is what can be passed to the Query ById function to get access to the table within C#
            /// </summary>
            public const string Name = "JTGroups";

            /// <summary>
            /// These object properties are specific to each table and the string values represent the actual 
            /// field names in the database table.  Can be passed to ObjectById, ObjectsOrderedByColumn, 
            /// GetSelectionByField and GetSubSelectionByField functions
            /// </summary>
            public struct Fields
            {
                public const string ID = "ID";
                public const string Code = "Code";
                /// <summary>
                /// The constant is named Value, but the column it maps to is Description.
                /// </summary>
                public const string Value = "Description";
                public const string OrderNo = "OrderNo";
                public const string Enabled = "Enabled";
                public const string DefaultValue = "DefaultValue";
            }
        }
        /// <summary>
        /// This is what the table is actually called inside the database - used in all table access classes.
        /// </summary>
        public struct JobAbortInfo
        {
            /// <summary>
            /// This is what can be passed to the Query ById function to get access to the table within C#
            /// </summary>
            public const string Name = "JTJobAbortInfo";

            /// <summary>
            /// These object properties are specific to each table and the string values represent the actual 
            /// field names in the database table.  Can be passed to ObjectById, ObjectsOrderedByColumn, 
            /// GetSelectionByField and GetSubSelectionByField functions
            /// </summary>
            public struct Fields
            {
                public const string ID = "ID";
                public const string JobID = "JobID";
                public const string AbortReasonCode = "AbortReasonCode";
                public const string AbortNotes = "AbortNotes";
            }
        }
        /// <summary>
        /// This is what the table is actually called inside the database - used in all table access classes.
        /// </summary>
        public struct JobActions
        {
            /// <summary>
            /// This is what can be passed to the Query ById function to get access to the table within C#
            /// </summary>
            public const string Name = "JTJobActions";

            /// <summary>
            /// These object properties are specific to each table and the string values represent the actual 
            /// field names in the database table.  Can be passed to ObjectById, ObjectsOrderedByColumn, 
            /// GetSelectionByField and GetSubSelectionByField functions
            /// </summary>
            public struct Fields
            {
                public const string ID = "ID";
                public const string ActionReference = "ActionReference";        // have to call it something
                public const string VersionID = "VersionID";

                public const string JobID = "JobID";
                public const string JobDetailID = "JobDetailID";
                public const string NonConfPriorityCode = "NonConfPriorityCode";

                public const string ActionReason = "ActionReason";              // Debug note string
                public const string DateRaised = "DateRaised";

                public const string ActionRequired = "ActionRequired";          // notes
                /// <summary>
                /// The constant is named ReasonPhotograph, but the column is just Photograph.
                /// </summary>
                public const string ReasonPhotograph = "Photograph";

                public const string ClosureDetails = "ClosureDetails";          // Debug note string
                public const string DateClosed = "DateClosed";

                public const string Signature = "Signature";                    // Debug picture
                public const string ClosurePhotograph = "ClosurePhotograph";

                public const string Status = "Status";
                public const string RaisedTransmitStatus = "RaisedTransmitStatus";
                public const string ClosedTransmitStatus = "ClosedTransmitStatus";

                public const string NonConfCauseCode = "NonConfCauseCode";
                public const string NonConfResponsibilityCode = "NonConfResponsibilityCode";
                public const string NonConfDateRequired = "NonConfDateRequired";
                public const string WhenToClose = "WhenToClose";

            }
        }
        /// <summary>
        /// This is what the table is actually called inside the database - used in all table access classes.
        /// </summary>
        public struct JobDetails
        {
            /// <summary>
            /// This is what can be passed to the Query ById function to get access to the table within C#
            /// </summary>
            public const string Name = "JTJobDetails";

            /// <summary>
            /// These object properties are specific to each table and the string values represent the actual 
            /// field names in the database table.  Can be passed to ObjectById, ObjectsOrderedByColumn, 
            /// GetSelectionByField and GetSubSelectionByField functions
            /// </summary>
            public struct Fields
            {
                public const string ID = "ID";
                public const string JobID = "JobID";
                public const string JobItemID = "JobItemID";
                public const string GroupID = "GroupID";
                public const string Mandatory = "Mandatory";
                public const string MinValue = "MinValue";
                public const string MaxValue = "MaxValue";
                public const string DetailDependancy = "DetailDependancy";
                public const string DependancyValue = "DependancyValue";
                public const string ItemValue = "ItemValue";
                public const string Notes = "Notes";
                public const string JobActionValues = "JobActionValues";
                public const string MinLength = "MinLength";
                public const string MaxLength = "MaxLength";
                public const string FormatExpression = "FormatExpression";
                public const string FormatHelper = "FormatHelper";
                public const string ValueLastChanged = "ValueLastChanged";
                public const string DataInputSource = "DataInputSource";
            }

        }
        /// <summary>
        /// This is what the table is actually called inside the database - used in all table access classes.
        /// </summary>
        public struct JobDocuments
        {
            /// <summary>
            /// This is what can be passed to the Query ById function to get access to the table within C#
            /// </summary>
            public const string Name = "JTJobDocuments";

            /// <summary>
            /// These object properties are specific to each table and the string values represent the actual 
            /// field names in the database table.  Can be passed to ObjectById, ObjectsOrderedByColumn, 
            /// GetSelectionByField and GetSubSelectionByField functions
            /// </summary>
            public struct Fields
            {
                public const string ID = "ID";
                public const string JobID = "JobID";
                public const string DocumentID = "DocumentID";
                public const string DetailIndex = "DetailIndex";
                public const string UserMustView = "UserMustView";
            }
        }
        /// <summary>
        /// This is what the table is actually called inside the database - used in all table access classes.
        /// </summary>
        public struct JobFieldSettings
        {
            /// <summary>
            /// This is what can be passed to the Query ById function to get access to the table within C#
            /// </summary>
            public const string Name = "JTFieldSettings";

            /// <summary>
            /// These object properties are specific to each table and the string values represent the actual 
            /// field names in the database table.  Can be passed to ObjectById, ObjectsOrderedByColumn, 
            /// GetSelectionByField and GetSubSelectionByField functions
            /// </summary>
            public struct Fields
            {
                public const string ID = "ID";
                public const string FieldName = "FieldName";
                public const string UserFieldName = "UserFieldName";
                public const string Required = "Required";
                public const string AlwaysRequired = "AlwaysRequired";
                public const string Editable = "Editable";
            }
        }
        /// <summary>
        /// This is what the table is actually called inside the database - used in all table access classes.
        /// </summary>
        public struct JobForms
        {
            /// <summary>
            /// This is what can be passed to the Query ById function to get access to the table within C#
            /// </summary>
            public const string Name = "JTJobForms";

            /// <summary>
            /// These object properties are specific to each table and the string values represent the actual 
            /// field names in the database table.  Can be passed to ObjectById, ObjectsOrderedByColumn, 
            /// GetSelectionByField and GetSubSelectionByField functions
            /// </summary>
            public struct Fields
            {
                public const string ID = "ID";
                public const string JobTemplateID = "JobTemplateID";
                public const string FormDefinition = "FormDefinition";
                public const string Description = "Description";
                public const string Code = "Code";
            }
        }
        /// <summary>
        /// This is what the table is actually called inside the database - used in all table access classes.
        /// </summary>
        public struct JobHeader
        {
            /// <summary>
            /// This is what can be passed to the Query ById function to get access to the table within C#
            /// </summary>
            public const string Name = "JTJobHeader";

            /// <summary>
            /// These object properties are specific to each table and the string values represent the actual 
            /// field names in the database table.  Can be passed to ObjectById, ObjectsOrderedByColumn, 
            /// GetSelectionByField and GetSubSelectionByField functions
            /// </summary>
            public struct Fields
            {
                /// <summary>
                /// The constant is named ID, but the column is JobID; SQL text must use the
                /// constant, not the name.
                /// </summary>
                public const string ID = "JobID";

                /// <summary>
                /// The column is called JobCode, not Code.
                /// </summary>
                public const string Code = "JobCode";

                public const string StatusCode = "StatusCode";
                public const string StatusNotes = "StatusNotes";
                public const string WorkType = "WorkType";
                public const string FilledInJob = "FilledInJob";
                public const string ProposedDate = "ProposedDate";
                public const string TimeOfDay = "TimeOfDay";

                public const string ProjectNo = "ProjectNo";
                public const string SubProjectNo = "SubProjectNo";
                public const string DeveloperName = "DeveloperName";
                public const string SiteAddress1 = "SiteAddress1";
                public const string SiteAddress2 = "SiteAddress2";
                public const string HouseName = "HouseName";
                public const string Address1 = "Address1";
                public const string Address2 = "Address2";

                public const string Notes = "Notes";
                public const string UserField1 = "UserField1";

                public const string VersionID = "VersionID";
                public const string StartTime = "StartTime";
                public const string FinishTime = "FinishTime";

                public const string TransmitStatus = "TransmitStatus";
                public const string RaisedByUs = "RaisedByUs";
                public const string FinishGPS = "FinishGPS";
            }
        }
        /// <summary>
        /// This is what the table is actually called inside the database - used in all table access classes.
        /// </summary>
        public struct JobItemPresets
        {
            /// <summary>
            /// This is what can be passed to the Query ById function to get access to the table within C#
            /// </summary>
            public const string Name = "JTJobItemPresets";

            /// <summary>
            /// These object properties are specific to each table and the string values represent the actual 
            /// field names in the database table.  Can be passed to ObjectById, ObjectsOrderedByColumn, 
            /// GetSelectionByField and GetSubSelectionByField functions
            /// </summary>
            public struct Fields
            {
                public const string ID = "ID";
                public const string JobItemID = "JobItemID";
                public const string PresetListID = "PresetListID";
                public const string CategoryID = "CategoryID";
            }
        }
        /// <summary>
        /// This is what the table is actually called inside the database - used in all table access classes.
        /// </summary>
        public struct JobItems
        {
            /// <summary>
            /// This is what can be passed to the Query ById function to get access to the table within C#
            /// </summary>
            public const string Name = "JTJobItems";

            /// <summary>
            /// These object properties are specific to each table and the string values represent the actual 
            /// field names in the database table.  Can be passed to ObjectById, ObjectsOrderedByColumn, 
            /// GetSelectionByField and GetSubSelectionByField functions
            /// </summary>
            public struct Fields
            {
                /// <summary>
                /// The column is called JobItemID, not ID.
                /// </summary>
                public const string ID = "JobItemID";
                /// <summary>
                /// The column is called JobItemCode.
                /// </summary>
                public const string Code = "JobItemCode";
                public const string Type = "Type";
                public const string Description = "Description";
                public const string ListID = "ListID";
            }
        }
        /// <summary>
        /// This is what the table is actually called inside the database - used in all table access classes.
        /// </summary>
        public struct JobTemplateDetails
        {
            /// <summary>
            /// This is what can be passed to the Query ById function to get access to the table within C#
            /// </summary>
            public const string Name = "JTJobTemplateDetails";

            /// <summary>
            /// These object properties are specific to each table and the string values represent the actual 
            /// field names in the database table.  Can be passed to ObjectById, ObjectsOrderedByColumn, 
            /// GetSelectionByField and GetSubSelectionByField functions
            /// </summary>
            public struct Fields
            {
                public const string ID = "ID";
                public const string JobTemplateID = "JobTemplateID";
                public const string JobItemID = "JobItemID";
                public const string GroupID = "GroupID";
                public const string Mandatory = "Mandatory";
                public const string MinValue = "MinValue";
                public const string MaxValue = "MaxValue";
                public const string DetailDependancy = "DetailDependancy";
                public const string DependancyValue = "DependancyValue";
                public const string DefaultValue = "DefaultValue";
                public const string Notes = "Notes";
                public const string JobActionValues = "JobActionValues";
                public const string MinLength = "MinLength";
                public const string MaxLength = "MaxLength";
                public const string FormatExpression = "FormatExpression";
                public const string FormatHelper = "FormatHelper";
            }
        }
        /// <summary>
        /// This is what the table is actually called inside the database - used in all table access classes.
        /// </summary>
        public struct JobTemplateDocuments
        {
            /// <summary>
            /// This is what can be passed to the Query ById function to get access to the table within C#
            /// </summary>
            public const string Name = "JTJobTemplateDocuments";

            /// <summary>
            /// These object properties are specific to each table and the string values represent the actual 
            /// field names in the database table.  Can be passed to ObjectById, ObjectsOrderedByColumn, 
            /// GetSelectionByField and GetSubSelectionByField functions
            /// </summary>
            public struct Fields
            {
                public const string ID = "ID";
                public const string JobTemplateID = "JobTemplateID";
                public const string DocumentID = "DocumentID";
                public const string DetailIndex = "DetailIndex";
                public const string UserMustView = "UserMustView";
            }
        }
        /// <summary>
        /// This is what the table is actually called inside the database - used in all table access classes.
        /// </summary>
        public struct JobTemplates
        {
            /// <summary>
            /// This is what can be passed to the Query ById function to get access to the table within C#
            /// </summary>
            public const string Name = "JTJobTemplates";

            /// <summary>
            /// These object properties are specific to each table and the string values represent the actual 
            /// field names in the database table.  Can be passed to ObjectById, ObjectsOrderedByColumn, 
            /// GetSelectionByField and GetSubSelectionByField functions
            /// </summary>
            public struct Fields
            {
                public const string ID = "ID";
                public const string VersionID = "VersionID";
                public const string Code = "Code";
                public const string Value = "Value";
                /// <summary>
                /// The constant is named Order, but the column is OrderNo.
                /// </summary>
                public const string Order = "OrderNo";
                public const string Enabled = "Enabled";
            }
        }
        /// <summary>
        /// This is what the table is actually called inside the database - used in all table access classes.
        /// </summary>
        public struct ListItems
        {
            /// <summary>
            /// This is what can be passed to the Query ById function to get access to the table within C#
            /// </summary>
            public const string Name = "JTListItems";

            /// <summary>
            /// These object properties are specific to each table and the string values represent the actual 
            /// field names in the database table.  Can be passed to ObjectById, ObjectsOrderedByColumn, 
            /// GetSelectionByField and GetSubSelectionByField functions
            /// </summary>
            public struct Fields
            {
                /// <summary>
                /// The column is called ListItemID.
                /// </summary>
                public const string ID = "ListItemID";
                /// <summary>
                /// The column is called ListItemCode. GetSublistIDFromCodeAndListID matches on this
                /// column.
                /// </summary>
                public const string Code = "ListItemCode";
                public const string ListID = "ListID";
                public const string Name = "Name";
                public const string OrderNo = "OrderNo";
                public const string Enabled = "Enabled";
                /// <summary>
                /// This column can hold NULL, and the lookup turns NULL into 0.
                /// </summary>
                public const string SublistID = "SublistID";
            }
        }
        /// <summary>
        /// This is what the table is actually called inside the database - used in all table access classes.
        /// </summary>
        public struct Lists
        {
            /// <summary>
            /// This is what can be passed to the Query ById function to get access to the table within C#
            /// </summary>
            public const string Name = "JTLists";

            /// <summary>
            /// These object properties are specific to each table and the string values represent the actual 
            /// field names in the database table.  Can be passed to ObjectById, ObjectsOrderedByColumn, 
            /// GetSelectionByField and GetSubSelectionByField functions
            /// </summary>
            public struct Fields
            {
                /// <summary>
                /// The column is called ListID, the same name as ListItems.Fields.ListID, which
                /// refers to this table.
                /// </summary>
                public const string ID = "ListID";
                /// <summary>
                /// The column is called ListCode.
                /// </summary>
                public const string Code = "ListCode";
            }
        }
        /// <summary>
        /// This is what the table is actually called inside the database - used in all table access classes.
        /// </summary>
        public struct ObjectWorkflowEvents
        {
            /// <summary>
            /// This is what can be passed to the Query ById function to get access to the table within C#
            /// </summary>
            public const string Name = "JTObjectWorkflowEvents";

            /// <summary>
            /// These object properties are specific to each table and the string values represent the actual 
            /// field names in the database table.  Can be passed to ObjectById, ObjectsOrderedByColumn, 
            /// GetSelectionByField and GetSubSelectionByField functions
            /// </summary>
            public struct Fields
            {
                public const string ID = "ID";
                public const string Stream = "Stream";
                public const string ObjectID = "ObjectID";
                public const string EventID = "EventID";
            }
        }
        /// <summary>
        /// This is what the table is actually called inside the database - used in all table access classes.
        /// </summary>
        public struct PTInbox
        {
            /// <summary>
            /// This is what can be passed to the Query ById function to get access to the table within C#
            /// </summary>
            public const string Name = "PTInbox";

            /// <summary>
            /// These object properties are specific to each table and the string values represent the actual 
            /// field names in the database table.  Can be passed to ObjectById, ObjectsOrderedByColumn, 
            /// GetSelectionByField and GetSubSelectionByField functions
            /// </summary>
            public struct Fields
            {
                public const string ID = "ID";
                public const string MessageID = "MessageID";
                public const string Source = "Source";
                public const string MessageData = "MessageData";
            }
        }
        /// <summary>
        /// This is what the table is actually called inside the database - used in all table access classes.
        /// </summary>
        public struct PTIncomingTransfers
        {
            /// <summary>
            /// This is what can be passed to the Query ById function to get access to the table within C#
            /// </summary>
            public const string Name = "PTIncomingTransfers";

            /// <summary>
            /// These object properties are specific to each table and the string values represent the actual 
            /// field names in the database table.  Can be passed to ObjectById, ObjectsOrderedByColumn, 
            /// GetSelectionByField and GetSubSelectionByField functions
            /// </summary>
            public struct Fields
            {
                /// <summary>
                /// This table has no ID column; TableID is used instead.
                /// </summary>
                public const string TableID = "TableID";
                public const string Source = "Source";
                public const string MessageID = "MessageID";
                public const string MessageData = "MessageData";
                public const string TransactionID = "TransactionID";
                public const string RecordNo = "RecordNo";
            }
        }
        /// <summary>
        /// This is what the table is actually called inside the database - used in all table access classes.
        /// </summary>
        public struct PTOutbox
        {
            /// <summary>
            /// This is what can be passed to the Query ById function to get access to the table within C#
            /// </summary>
            public const string Name = "PTOutbox";

            /// <summary>
            /// These object properties are specific to each table and the string values represent the actual 
            /// field names in the database table.  Can be passed to ObjectById, ObjectsOrderedByColumn, 
            /// GetSelectionByField and GetSubSelectionByField functions
            /// </summary>
            public struct Fields
            {
                /// <summary>
                /// This table has no ID column; MessageID is its key field.
                /// </summary>
                public const string MessageID = "MessageID";
                public const string Destination = "Destination";
                public const string MessageData = "MessageData";
                public const string SendReference = "SendReference";
            }
        }
        /// <summary>
        /// This is what the table is actually called inside the database - used in all table access classes.
        /// </summary>
        public struct PTOutgoingTransfers
        {
            /// <summary>
            /// This is what can be passed to the Query ById function to get access to the table within C#
            /// </summary>
            public const string Name = "PTOutgoingTransfers";

            /// <summary>
            /// These object properties are specific to each table and the string values represent the actual 
            /// field names in the database table.  Can be passed to ObjectById, ObjectsOrderedByColumn, 
            /// GetSelectionByField and GetSubSelectionByField functions
            /// </summary>
            public struct Fields
            {
                /// <summary>
                /// Like PTIncomingTransfers, this table uses TableID instead of ID.
                /// </summary>
                public const string TableID = "TableID";
                public const string MessageID = "MessageID";
                public const string Destination = "Destination";
                public const string MessageData = "MessageData";
                public const string RecordNo = "RecordNo";
                public const string TransactionID = "TransactionID";
                public const string Sent = "Sent";
            }
        }
        /// <summary>
        /// This is what the table is actually called inside the database - used in all table access classes.
        /// </summary>
        public struct PTSettings
        {
            /// <summary>
            /// This is what can be passed to the Query ById function to get access to the table within C#
            /// </summary>
            public const string Name = "PTSettings";

            /// <summary>
            /// These object properties are specific to each table and the string values represent the actual 
            /// field names in the database table.  Can be passed to ObjectById, ObjectsOrderedByColumn, 
            /// GetSelectionByField and GetSubSelectionByField functions
            /// </summary>
            public struct Fields
            {
                public const string ID = "ID";
                public const string Company = "Company";
                public const string Username = "Username";
                public const string Password = "Password";
                public const string IPAddress = "IPAddress";
                public const string RecordSizeLimit = "RecordSizeLimit";
                public const string Timeout = "Timeout";
                public const string LogFileLocation = "LogFileLocation";
                public const string GetTransactionState = "GetTransactionState";
                public const string GetTransactionID = "GetTransactionID";
                public const string SendTransactionState = "SendTransactionState";
                public const string SendTransactionID = "SendTransactionID";
                public const string DebugRequired = "DebugRequired";
                public const string UseSimpleHTTPConnector = "UseSimpleHTTPConnector";
                public const string NoOfRetries = "NoOfRetries";
                public const string LastGetResult = "LastGetResult";
                public const string LastSendResult = "LastSendResult";
                public const string LastPortalRun = "LastPortalRun";
            }
        }
        /// <summary>
        /// This is what the table is actually called inside the database - used in all table access classes.
        /// </summary>
        public struct PTVersion
        {
            /// <summary>
            /// This is what can be passed to the Query ById function to get access to the table within C#
            /// </summary>
            public const string Name = "PTVersion";

            /// <summary>
            /// These object properties are specific to each table and the string values represent the actual 
            /// field names in the database table.  Can be passed to ObjectById, ObjectsOrderedByColumn, 
            /// GetSelectionByField and GetSubSelectionByField functions
            /// </summary>
            public struct Fields
            {
                public const string ID = "ID";
                public const string Version = "Version";
            }
        }
        /// <summary>
        /// This is what the table is actually called inside the database - used in all table access classes.
        /// </summary>
        public struct PresetCategories
        {
            /// <summary>
            /// This is what can be passed to the Query ById function to get access to the table within C#
            /// </summary>
            public const string Name = "JTPresetCategories";

            /// <summary>
            /// These object properties are specific to each table and the string values represent the actual 
            /// field names in the database table.  Can be passed to ObjectById, ObjectsOrderedByColumn, 
            /// GetSelectionByField and GetSubSelectionByField functions
            /// </summary>
            public struct Fields
            {
                public const string ID = "ID";
                public const string Code = "Code";
                public const string Value = "Value";
            }
        }
        /// <summary>
        /// This is what the table is actually called inside the database - used in all table access classes.
        /// </summary>
        public struct Settings
        {
            /// <summary>
            /// This is what can be passed to the Query ById function to get access to the table within C#
            /// </summary>
            public const string Name = "STSettings";

            /// <summary>
            /// These object properties are specific to each table and the string values represent the actual 
            /// field names in the database table.  Can be passed to ObjectById, ObjectsOrderedByColumn, 
            /// GetSelectionByField and GetSubSelectionByField functions
            /// </summary>
            public struct Fields
            {
                public const string ID = "ID";
                public const string Name = "Name";
                public const string Value = "Value";
                public const string Category = "Category";
            }
        }
        /// <summary>
        /// This is what the table is actually called inside the database - used in all table access classes.
        /// </summary>
        public struct Version
        {
            /// <summary>
            /// This is what can be passed to the Query ById function to get access to the table within C#
            /// </summary>
            public const string Name = "Version";

            /// <summary>
            /// These object properties are specific to each table and the string values represent the actual 
            /// field names in the database table.  Can be passed to ObjectById, ObjectsOrderedByColumn, 
            /// GetSelectionByField and GetSubSelectionByField functions
            /// </summary>
            public struct Fields
            {
                public const string Version = "Version";
                public const string ID = "ID";
            }
        }
        /// <summary>
        /// This is what the table is actually called inside the database - used in all table access classes.
        /// </summary>
        public struct WorkflowEvents
        {
            /// <summary>
            /// This is what can be passed to the Query ById function to get access to the table within C#
            /// </summary>
            public const string Name = "JTWorkflowEvents";

            /// <summary>
            /// These object properties are specific to each table and the string values represent the actual 
            /// field names in the database table.  Can be passed to ObjectById, ObjectsOrderedByColumn, 
            /// GetSelectionByField and GetSubSelectionByField functions
            /// </summary>
            public struct Fields
            {
                public const string ID = "ID";
                public const string Stream = "Stream";
                public const string Code = "Code";
                public const string Description = "Description";
                public const string Instruction = "Instruction";
                public const string ExtraInfo = "ExtraInfo";
            }
        }
        /// <summary>
        /// This is what the table is actually called inside the database - used in all table access classes.
        /// </summary>
        public struct Workflows
        {
            /// <summary>
            /// This is what can be passed to the Query ById function to get access to the table within C#
            /// </summary>
            public const string Name = "JTWorkflows";

            /// <summary>
            /// These object properties are specific to each table and the string values represent the actual 
            /// field names in the database table.  Can be passed to ObjectById, ObjectsOrderedByColumn, 
            /// GetSelectionByField and GetSubSelectionByField functions
            /// </summary>
            public struct Fields
            {
                public const string ID = "ID";
                public const string FromEventID = "FromEventID";
                public const string ToEventID = "ToEventID";
                public const string OrderNo = "OrderNo";
                public const string Method = "Method";
                public const string ShowInList = "ShowInList";
            }
        }
    }
}
