using System;
using System.Collections.Generic;
using Origin.GenLib;

namespace Origin.iSite.Messaging
{
    /// <summary>
    /// A message is a template, plus a Client, and the Records that the client has entered.
    /// </summary>
    public class Message
    {
        #region Private Members
        private int MessageTemplateID;
        /// <summary>
        /// Also used in error text so failures name the message.
        /// </summary>
        private string MessageCode;			// the users message code eg (AKMP = Aboriginal key match person)
        private string MessageDescription;	// used to describe the type of message - results in more descriptive error messages
        private RecordArray MessageRecords;
        private ApplicationLog      AppLog;
        private bool                UseAppLog;
        private string ErrorMsg;

        /// <summary>
        /// One-based record and field numbers for the user name slot; -1 means none is set.
        /// </summary>
        private int         UserNameRecordNo;
        private int         UserNameFieldNo;
        private string      UserName;
        #endregion
        // ---------------------------------------------------------------------------
        #region Constructors
        /// <summary>
        /// Basic Constructor.
        /// </summary>
        /// <param name="messageTemplateID">template ID of the message</param>
        /// <param name="messageCode">code description of message</param>
        /// <param name="messageDescription">message description</param>        
        /// <param name="userNameRecordNo">Specifies the field location of the Role/User name. i.e. which record.</param>
        /// <param name="userNameFieldNo">Specifies the field location of the Role/User name. i.e. which field.</param>        
        /// <param name="messageRecords">preconstructed <see cref="RecordArray" /></param>
        public Message(int messageTemplateID, string messageCode, string messageDescription,
                        int userNameRecordNo, int userNameFieldNo,
                        RecordArray messageRecords)
        {
            CommonConstructor(messageTemplateID, messageCode, messageDescription,
                                userNameRecordNo, userNameFieldNo,messageRecords);
        }
        // ..........................................................................
        public Message(int messageTemplateID, string messageCode, string messageDescription,
                RecordArray messageRecords)
        {
            // Passes -1 for the user name location, so the user name getter returns null and the
            // setter does nothing.
            CommonConstructor(messageTemplateID, messageCode, messageDescription,
                                -1, -1, messageRecords);
        }
        // ..........................................................................
        /// <summary>
        /// Advance Constructor.
        /// </summary>
        /// <param name="messageTemplateID">template ID of the message</param>
        /// <param name="messageCode">code description of message</param>
        /// <param name="messageDescription">message description</param>        
        /// <param name="messageRecords">preconstructed <see cref="RecordArray" /></param>
        /// <param name="appLog">User provided and persistent application message log</param>
        public Message(int messageTemplateID, string messageCode, string messageDescription, 
                        RecordArray messageRecords, ref ApplicationLog appLog)
        {
            CommonConstructor(messageTemplateID, messageCode, messageDescription 
                                , -1, -1
                                ,messageRecords);
            // Set after CommonConstructor; failures in the record getters are then also logged.
            this.SetApplicationLog(ref appLog);
        }
        // ..........................................................................
        /// <summary>
        /// Advance Constructor.
        /// </summary>
        /// <param name="messageTemplateID">template ID of the message</param>
        /// <param name="messageCode">code description of message</param>
        /// <param name="messageDescription">message description</param>        
        /// <param name="userNameRecordNo">Specifies the field location of the Role/User name. i.e. which record.</param>
        /// <param name="userNameFieldNo">Specifies the field location of the Role/User name. i.e. which field.</param>        
        /// <param name="messageRecords">preconstructed <see cref="RecordArray" /></param>
        /// <param name="appLog">User provided and persistent application message log</param>
        public Message(int messageTemplateID, string messageCode, string messageDescription,
                        int userNameRecordNo, int userNameFieldNo,
                        RecordArray messageRecords, ref ApplicationLog appLog)
        {
            CommonConstructor(messageTemplateID, messageCode, messageDescription
                                , userNameRecordNo, userNameFieldNo
                                , messageRecords);
            this.SetApplicationLog(ref appLog);
        }


        // ..........................................................................
        /// <summary>
        /// Common Constructor.
        /// </summary>
        /// <param name="messageTemplateID">template ID of the message</param>
        /// <param name="messageCode">code description of message</param>
        /// <param name="messageDescription">message description</param>        
        /// <param name="messageRecords">preconstructed <see cref="RecordArray" /></param>
        private void CommonConstructor(int messageTemplateID, string messageCode, string messageDescription,
                                        int userNameRecordNo, int userNameFieldNo,
                                        RecordArray messageRecords)
        {
            MessageTemplateID = messageTemplateID;
            MessageCode = messageCode;
            MessageDescription = messageDescription;
            // Keeps the caller's array, not a copy, so changes made outside show through this
            // message.
            MessageRecords = messageRecords;
            UserNameRecordNo = userNameRecordNo;
            UserNameFieldNo = userNameFieldNo;
            ErrorMsg = "";

        }
        #endregion
        // ---------------------------------------------------------------------------
        #region Public Methods
        // ..........................................................................
        /// <summary>
        /// Clone a message including its records and fields.
        /// </summary>
        /// <returns>New Message Copy.</returns>
        public Message Clone()
        {
            // The memberwise copy shares the log and strings; only the record array is replaced by
            // its own clone.
            Message NewClonedMessage = (Message)this.MemberwiseClone();
            NewClonedMessage.MessageRecords = this.MessageRecords.Clone();
            return NewClonedMessage;
        }
        // ..........................................................................
        /// <summary>
        /// Clone a message header only, sharing its records and fields.
        /// </summary>
        /// <returns>New Message Copy.</returns>
        public Message CloneHeader()
        {
            // Shares the record array, so field changes on either message are seen by both.
            return (Message)this.MemberwiseClone();
        }

        // ..........................................................................
        /// <summary>
        /// (Optional) Attach an application message and error log.
        /// </summary>
        public bool SetApplicationLog(ref ApplicationLog applog)
        {
            AppLog      = applog;
            UseAppLog   = true;
            return true;
        }
        // ..........................................................................
        /// <summary>
        /// Returns details of any error (if error occured). Assumes that method 
        /// calls will return a bool value to indicate success (error if 'false').
        /// </summary>
        public string GetLastError()
        {
            return ErrorMsg;
        }
        #endregion
        // ---------------------------------------------------------------------------
        #region Get and Set Methods
        // ..........................................................................

        //...........................................................................
        public int GetTemplateID()
        {
            return MessageTemplateID;
        }
        // ..........................................................................
        public string GetCode()
        {
            return MessageCode;
        }
        // ..........................................................................	
        public string GetDescription()
        {
            return MessageDescription;
        }
        // ..........................................................................

        // Returns null if not found or not set!
        public string GetUserNameFromMessage()
        {
            // Nasty guard here. A Role / User name may not be set in the Template definition.
            try
            {
                // The record number is one-based, so valid values run from 1 to the record count.
                if ( (UserNameRecordNo < 1 ) || (UserNameRecordNo > this.MessageRecords.Count))
                    return null;
                // Return the slot where the Role/User Name sits in the record/field hierarchy
                return MessageRecords[UserNameRecordNo - 1].GetField(UserNameFieldNo - 1).GetFieldValue().ToString();
            }
            catch 
            {
                return null;
            }
        }
        // ..........................................................................
        public void SetRecords(RecordArray NewRecords)
        {
            MessageRecords = NewRecords;
        }
        // ..........................................................................
        public bool SetUserNameInMessage(string userName)	
        {
            try
            {
                // A user name location outside the records leaves the message unchanged and still
                // returns true.
                if ( (UserNameRecordNo > 0 ) && (UserNameRecordNo <= this.MessageRecords.Count))
                {
                    // Both numbers are one-based, so subtract one for the zero-based record array
                    // and field index.
                    if (MessageRecords[UserNameRecordNo - 1].SetFieldValueFromString(UserNameFieldNo - 1, userName) == false)
                    {
                        ErrorMsg = MessageRecords[UserNameRecordNo - 1].GetLastError();
                        return false;	// couldn't set the field
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                ErrorMsg = "SetUserNameFromMessage(): " + ex.ToString();
                return false;
            }
        }
        // ..........................................................................
        public void SetUserName(string userName)
        {
            this.UserName = userName;
        }
        // ..........................................................................
        public string GetUserName()
        {
            return this.UserName;
        }
        
        // ..........................................................................
        /// <summary>
        /// Return the Record Code (e.g. 01A, 01B for the specified index of the MessageRecords
        /// array. Arguments: RecordIndex  - not 1 based - count for first item is 0.
        /// </summary>
        public string GetRecordCode(int RecordIndex)	// remember - 0 based index!! not 1
        {
            // Zero-based, unlike the user name location; out of range returns null and logs if a
            // log is attached.
            if ((RecordIndex < 0) || (RecordIndex >= MessageRecords.Count))
            {
                ErrorMsg = "GetRecordCode(): Attempt to Read Record at index [" + RecordIndex.ToString() +
                            "] that doesn't exist in Message [" + MessageCode + "]";
                if (UseAppLog == true)
                    AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);
                return null;
            }

            return (MessageRecords[RecordIndex].GetRecordCode());
        }
        // ..........................................................................
        /// <summary>
        /// Return whether the record can have multiple occurance - for the specified index of the MessageRecords
        /// array. Arguments: RecordIndex  - not 1 based - count for first item is 0.
        /// </summary>
        public bool GetAllowMultiple(int RecordIndex)	// remember - 0 based index!! not 1
        {
            // Out of range returns false, the same as a record that does not allow multiples;
            // check GetLastError to tell them apart.
            if ((RecordIndex < 0) || (RecordIndex >= MessageRecords.Count))
            {
                ErrorMsg = "SetFieldValues(): Attempt to Read Record [" + RecordIndex.ToString() +
                            "] that doesn't exist in Message [" + MessageCode + "]";
                if (UseAppLog == true)
                    AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);
                return false;
            }
            return MessageRecords[RecordIndex].GetAllowMultiple();
        }
        #endregion

        // ========================================================================
        #region Create and Retrieve Records
        // Functionality to create and add new records to the Messages Record Array.
        #region Create and Add Records
        // ------------------------------------------------------------------------
        // Return the number of records in the message
        public int GetRecordCount()
        {
            return MessageRecords.Count;
        }
        // ------------------------------------------------------------------------
        // Create a new record from Record Object
        public void AddRecord(Record NewRecord)
        {
            // Appends without any check on the record code or template.
            MessageRecords.Add(NewRecord);
        }
        #endregion
        // ------------------------------------------------------------------------
        // ========================================================================

        // ========================================================================
        // Interface with Record Loop!
        #region Handle Internal Record Array
        // ------------------------------------------------------------------------
        // Return the internal record array at specified index 0 based
        public Record GetRecord(int RecordIndex)
        {
            // Out of range returns null instead of throwing; callers must check for null.
            if ((RecordIndex < 0) || (RecordIndex >= MessageRecords.Count))
            {
                ErrorMsg = "GetRecord(): Record at index [" + RecordIndex.ToString() +
                            "] doesn't exist in Message [" + MessageCode + "]";
                if (UseAppLog == true)
                    AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);
                return null;
            }
            return MessageRecords[RecordIndex];
        }
        // ------------------------------------------------------------------------
        #endregion
        // ------------------------------------------------------------------------
        #region Handle Record Fields
        // ........................................................................
        // Sets record fields from record index and field values that must match
        // the number of fields in the record.
        public bool SetFieldValuesFromString(int RecordNo, List<string> FieldValues)
        {
            if ((RecordNo < 0) || (RecordNo >= MessageRecords.Count))
            {
                ErrorMsg = "SetFieldValuesFromString(): Arg1 - Record [" + RecordNo.ToString() +
                            "] doesn't exist in Message [" + MessageCode + "]";
                if (UseAppLog == true)
                    AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);
                return false;
            }

            // Test if number of fields to set matches the record
            int numFields = MessageRecords[RecordNo].GetFieldCount();

            // The number of values must equal the record's field count exactly; a partial list is
            // rejected before any field is set.
            if (numFields != FieldValues.Count)
            {
                ErrorMsg = "SetFieldValues(): Incorrect number of fields to set for record [" + RecordNo.ToString() + "]";
                if (UseAppLog == true)
                    AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);
                return false;
            }

            // Fields are set in order and the loop stops at the first failure, leaving earlier
            // fields already changed.
            for (int FieldCount = 0; FieldCount < numFields; FieldCount++)
            {
                string FieldValue = null;

                // null is a valid value for FieldValues[fieldno]
                if (FieldValues[FieldCount] != null)
                    FieldValue = FieldValues[FieldCount].ToString();

                // Now set the field that corresponds to the value
                if (!MessageRecords[RecordNo].SetFieldValueFromString(FieldCount, FieldValue))
                {
                    // On failure ErrorMsg is not updated, so GetLastError may show an older
                    // message.
                    if (UseAppLog == true)
                    AppLog.LogMessage(ApplicationLog.LMT.Error, "SetFieldValues(): Field [" + (FieldCount + 1).ToString() + "] value [" + FieldValue + "] cannot be added to record [" + (RecordNo + 1).ToString() + "]");
                    return false;
                }
                if (UseAppLog == true)
                    AppLog.LogMessage(ApplicationLog.LMT.Debug, "SetFieldValues(): Field [" + (FieldCount + 1).ToString() + "] value [" + FieldValue + "] added to record [" + (RecordNo + 1).ToString() + "]");
            }
            return true;
        }
        #endregion
        // ------------------------------------------------------------------------
        #endregion
        // ========================================================================		
        // ---------------------------------------------------------------------------
    }
}
