/*
 * Holds one record built from a template: its code, number, description, whether it may repeat or
 * be absent, and an ordered FieldArray of fields. Values enter through the setter methods, which
 * index the field list and hand strings or whole fields to each Field. On failure they keep the
 * error text in ErrorMsg, and once SetApplicationLog has run they also write it to the shared
 * ApplicationLog. Clone gives a copy with its own field list that still shares the log. String
 * setters count fields from zero, field setters from one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Origin.GenLib;

namespace Origin.iSite.Messaging
{
    /// <summary>
    /// Record.cs
    /// 
    /// The Record is an entity to represent a record of specific type which is defined in the XML file.
    /// 
    /// The instance of Record should have the same record code, and number of fields as defined in the XML.
    /// 
    /// </summary>
    public class Record
    {
        private int RecordTemplateID;
        private string RecordCode;
        private int RecordNo;
        private string RecordDescription;
        private FieldArray RecordFields;
        private bool AllowMultiple;
        private bool AllowZero;
        private ApplicationLog AppLog;
        /// <summary>
        /// Stays false until SetApplicationLog runs, so a record built without a log never touches
        /// AppLog.
        /// </summary>
        private Boolean UseAppLog = false;
        /// <summary>
        /// Null after the parameterless constructor and empty after the others, until a setter
        /// stores failure text here.
        /// </summary>
        private string? ErrorMsg;

        //=========================================================
        // Class constructors
        //=========================================================
        public Record()
        {
        }

        /// <summary>
        /// Works like the constructor below, then attaches the log so later field errors are also
        /// written there.
        /// </summary>
        public Record(int recordid, string recordcode, int recordNo, string recordDescription, bool allowMultiple, bool allowZero, FieldArray recordfields, ref ApplicationLog appLog)
        {
            CommonConstructor(recordid, recordcode, recordNo, recordDescription, allowMultiple, allowZero, recordfields);
            SetApplicationLog(ref appLog);

        }

        public Record(int recordid, string recordcode, int recordNo, string recordDescription, bool allowMultiple, bool allowZero, FieldArray recordfields)
        {
            CommonConstructor(recordid, recordcode, recordNo, recordDescription, allowMultiple, allowZero, recordfields);
        }

        private void CommonConstructor(int recordid, string recordcode, int recordNo, string recordDescription, bool allowMultiple, bool allowZero,
            FieldArray recordfields)
        {
            RecordTemplateID = recordid;
            RecordCode = recordcode;
            RecordNo = recordNo;
            RecordDescription = recordDescription;
            AllowMultiple = allowMultiple;
            AllowZero = allowZero;
            RecordFields = recordfields;
            // Starts empty, so GetLastError returns an empty string until a setter fails.
            ErrorMsg = "";
        }

        public Record Clone()
        {
            Record newrec;

            // MemberwiseClone copies value fields and shares references, so the copy points to the
            // same AppLog.
            newrec = (Record)this.MemberwiseClone();       // Shallow copy
            // Replacing the field list keeps value changes on the copy from reaching this record's
            // fields.
            newrec.RecordFields = RecordFields.Clone();     // Deep copy

            return newrec;
        }

        /// <summary>
        /// The log object is stored, not copied, and any later clones share it too.
        /// </summary>
        public bool SetApplicationLog(ref ApplicationLog applog)
        {
            AppLog = applog;
            UseAppLog = true;
            return true;
        }

        public string GetLastError()
        {
            return ErrorMsg;
        }

        public string GetRecordCode()
        {
            return RecordCode;
        }

        public int GetTemplateID()
        {
            return RecordTemplateID;
        }

        public int GetRecordNo()
        {
            return RecordNo;
        }

        public bool GetAllowMultiple()
        {
            return AllowMultiple;
        }

        public bool GetAllowZero()
        {
            return AllowZero;
        }

        public int GetFieldCount()
        {
            return RecordFields.Count;
        }

        public Field GetField(int FieldIndex)
        {
            return RecordFields[FieldIndex];
        }

        public string GetDescription()
        {
            return RecordDescription;
        }

        /// <summary>
        /// Folds the two failure signals of the overload below into one bool: false when the call
        /// fails or when result is left false, with resultMessage copied into ErrorMsg.
        /// </summary>
        public bool SetFieldValueFromString(int FieldIndex, string FieldValue)
        {
            bool result = false;
            string resultMessage = "";

            if (!SetFieldValueFromString(FieldIndex, FieldValue, ref result, ref resultMessage))
            {
                ErrorMsg = resultMessage;
                return false;
            }
            if (!result)
            {
                ErrorMsg = resultMessage;
                return false;
            }

            return true;
        }

        public bool SetFieldValueFromString(int FieldIndex, string FieldValue, ref bool result, ref string resultMessage)
        {
            // Indexes count from zero here, so an index equal to Count is already past the end.
            if (FieldIndex >= RecordFields.Count)
            {
                ErrorMsg = "SetFieldValueFromString(): attempt to set field array item [" + FieldIndex + "] that doesn't exist";
                if (UseAppLog) AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);
                return false;
            }

            // A false return takes its text from the field's GetLastError; otherwise result and
            // resultMessage carry the field's own verdict to the caller.
            if (!RecordFields[FieldIndex].SetFieldValueFromString(FieldValue, ref result, ref resultMessage))
            {
                ErrorMsg = RecordFields[FieldIndex].GetLastError();
                if (UseAppLog) AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);
                return false;
            }

            return true;
        }

        public bool SetFieldValuesFromString(List<string> FieldValues)
        {
            // The list must supply exactly one value per field, for example 4 strings for a
            // 4-field record.
            if (RecordFields.Count != FieldValues.Count)
            {
                ErrorMsg = "SetFieldValuesFromString(): Incorrect number of fields [" + FieldValues.Count + "] to set for record ";
                if (UseAppLog) AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);
                return false;
            }

            // Fields are set in order and the loop stops at the first failure, leaving the earlier
            // fields already updated.
            for (int i = 0; i < RecordFields.Count; i++)
            {
                if (!SetFieldValueFromString(i, FieldValues[i]))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Returns false if the overload below fails or leaves result false.
        /// </summary>
        public bool SetFieldValueFromField(int FieldNo, Field NewField)
        {
            bool result = false;
            string resultMessage = "";


            if (!SetFieldValueFromField(FieldNo, NewField, ref result, ref resultMessage))
                return false;
            if (!result)
                return false;

            return true;
        }

        public bool SetFieldValueFromField(int FieldNo, Field NewField, ref bool result, ref string resultMessage)
        {
            // Cleared first so that each early exit reports failure through result, even though
            // the method returns true.
            result = false;


            // FieldNo counts from one: with 3 fields, FieldNo 3 passes and maps to
            // RecordFields[2], while FieldNo 4 is refused.
            if (FieldNo > RecordFields.Count)
            {
                resultMessage = "Attempt to set field [" + FieldNo + "] that doesn't exist";
                ErrorMsg = "SetFieldValueFromField(): " + resultMessage;
                if (UseAppLog) AppLog.LogMessage(ApplicationLog.LMT.Error, ErrorMsg);
                // An out-of-range number is reported through result staying false, not through the
                // return value.
                return true;
            }


            if (!RecordFields[FieldNo - 1].SetFieldValueFromField(NewField, ref result, ref resultMessage))
            {
                ErrorMsg = RecordFields[FieldNo - 1].GetLastError();
                // The field's error text is kept, and result as the field left it decides what the
                // wrapper above returns.
                return true;
            }

            // Success
            return true;
        }

    }

}
