/*
 * Holds one workflow status record in public fields, seven of which can be filled from a
 * comma-separated string. SetFlagsFromString checks that there are exactly seven fields, then
 * parses them in order; on any failure it records a message and returns false. GetLastError
 * returns the latest message, which later successes do not clear.
 */
using System;

namespace Origin.iJob2
{
    //*******************************************************************
    public class WorkflowStatusInfo
    {
        //-------------------------------------------------------------------
        public WorkflowStatusInfo()
        {
            // Starts the error text as an empty string, so GetLastError returns "" before any
            // failure.
            SetLastError("");
        }

        //-------------------------------------------------------------------
        public bool SetFlagsFromString(string inputString)
        {
            // split up
            string[] split = inputString.Split(',');
            // sanity check
            if (split.Length != 7)
            {
                // Reached for any field count other than seven; for example, "1,5,0" splits into
                // three fields. A null input has already thrown at Split, which sits outside the
                // try block.
                SetLastError("SetFlagsFromString", string.Format("Incorrect number of flag fields in input string '{0}'.  Expected {1}, found {2}",
                    inputString, 7.ToString(), split.Length.ToString()));
                return false;
            }

            // parse each thing into the correct place
            try
            {
                // Fields are assigned one by one, so if a later field fails to parse, the earlier
                // ones keep their new values even though false is returned. Example:
                // "1,3,0,1,1,0,1" sets JobIsEditable true, MaxNoOfJobs 3 and GenerateMessage
                // false.
                JobIsEditable = Parse01Bool(split[0]);
                // int.Parse accepts a sign and surrounding whitespace, and no range check follows,
                // so negative job limits pass.
                MaxNoOfJobs = int.Parse(split[1]);
                GenerateMessage = Parse01Bool(split[2]);
                UpdateJobAllowed = Parse01Bool(split[3]);
                CancelJobAllowed = Parse01Bool(split[4]);
                IncludeInHK = Parse01Bool(split[5]);
                DeleteJobAllowed = Parse01Bool(split[6]);
            }
            catch (Exception parseException)
            {
                SetLastError("SetFlagsFromString", string.Format("Flags fields in input string '{0}' are of incorrect format.  Exception: {1}",
                    inputString, parseException.ToString()));
                return false;
            }

            return true;
        }

        //-------------------------------------------------------------------
        bool Parse01Bool(string input)
        {
            // Only the exact strings "0" and "1" are accepted; inputs such as " 1", "true" or "01"
            // throw, and SetFlagsFromString turns that into a false return.
            if (string.IsNullOrEmpty(input))
                throw new Exception("Null or empty bool value");

            if (input == "0")
                return false;
            if( input == "1")
                return true;

            throw new Exception("Invalid bool value '" + input + "'.  Must be either 0 or 1");
        }

        //-------------------------------------------------------------------
        public string GetLastError()
        {
            return _errorMessage;
        }

        //-------------------------------------------------------------------
        void SetLastError(string funcName, string newErrorMessage)
        {
            // Example: ("SetFlagsFromString", "...") is stored as "SetFlagsFromString: ...".
            SetLastError(string.Format("{0}: {1}", funcName, newErrorMessage));
        }

        //-------------------------------------------------------------------
        void SetLastError(string newErrorMessage)
        {
            _errorMessage = newErrorMessage;
        }

        //-------------------------------------------------------------------
        string _errorMessage;

        //-------------------------------------------------------------------
        public int    ID;
        /// <summary>
        /// These descriptive fields are never set by this class; callers assign them directly.
        /// </summary>
        public string Stream;
        public string Code;
        public string Description;
        public string Instruction;
        /// <summary>
        /// This flag and the fields after it map to comma positions 0 through 6 of the
        /// SetFlagsFromString input, with MaxNoOfJobs at position 1.
        /// </summary>
        public bool   JobIsEditable;
        public int    MaxNoOfJobs;
        public bool   GenerateMessage;
        public bool   UpdateJobAllowed;
        public bool   CancelJobAllowed;
        public bool   IncludeInHK;
        public bool   DeleteJobAllowed;
    }
}
