/*
 * Holds the header record of a job: its code, status, schedule, site and postal address fields,
 * timing, transmit state, and optional workflow and finish-GPS data. Every constructor funnels
 * into CommonConstructor, which pushes each value through its setter. The string-code constructors
 * first translate status and time-of-day codes through lookup arrays whose order must mirror the
 * enums. Display helpers join the non-empty address parts with commas. CanJobBeDeleted checks
 * transmit status, then origin, then workflow info, then a caller flag, in that order, to decide
 * whether deletion is allowed.
 */
using System;
using Origin.GenLib;

namespace Origin.iJob2
{
    public class JobHeader
    {
        /// <summary>
        /// Raised through Aborted take the values 0 to 4 and index jobStatusCodes directly, so
        /// their order must match that array. The aliases reuse existing values and add no codes.
        /// Unknown (-1) is what an unmatched code maps to.
        /// </summary>
        public enum JobStatus { Unknown = -1, Raised, Started, Completed, Cancelled, Aborted,
            NotStarted = Raised, Complete = Completed, JobStatus_Closed = Completed };

        /// <summary>
        /// Only the longest constructor stores a caller value here; every other constructor passes
        /// null.
        /// </summary>
        public string SourceName { get; set; }

        /// <summary>
        /// Stays 0 unless the constructor taking newID, or SetID, supplies a value.
        /// </summary>
        private int ID;
        private string code;
        private JobStatus status;
        private string statusNotes;
        private string workType;
        private bool filledJobFlag;
        private DateTime proposedDate;
        public enum TimeOfDay { NotSet = -1, AM, PM};
        private TimeOfDay timeOfDay;
        private string projectNo;
        private string subProjectNo;
        private string developerName;
        private string siteAddress1;
        private string siteAddress2;
        private string houseName;
        /// <summary>
        /// Filled from the newMPR argument through SetMeterPointReference and read back through
        /// GetUserField1.
        /// </summary>
        private string userField1;
        private string address1;
        private string address2;
        private string extraInfo;
        private string versionID;
        private DateTime startTime;
        private DateTime finishTime;
        private TransmitStatus transmitStatus;
        private bool raisedByUs;
        /// <summary>
        /// CommonConstructor always resets this to null; only SetWorkflowStatusInfo fills it, and
        /// CanJobBeDeleted consults it when it is present.
        /// </summary>
        private WorkflowStatusInfo wsi;
        /// <summary>
        /// Also cleared to null by CommonConstructor and set only through SetFinishGPS.
        /// </summary>
        private GPSInfo finishGPS;

        /// <summary>
        /// Every public constructor sets these four to MiscFunc.GetNullDate() and null, so they
        /// only get values through their setters or a direct CommonConstructor call.
        /// </summary>
        public DateTime EnteredDateTime { get; set; }
        public string JobStatusCode { get; set; }
        public string Notes { get; set; }
        public string CompletedByUsername { get; set; }


        /// <summary>
        /// The three shorter constructors default these to ScheduleStatuses.NotSent, dates from
        /// MiscFunc.GetNullDate(), and 0. Only the two longest constructors take them from the
        /// caller.
        /// </summary>
        public ScheduleStatuses ScheduleStatus { get; set; }
        public DateTime DateTimeSent { get; set; }
        public DateTime DateTimeReceived { get; set; }
        public int AbortDetailsID { get; set; }

        /// <summary>
        /// Index i holds the code for JobStatus value i; for example, index 2, "COMP", is
        /// Completed. Both static conversion methods use it, one in each direction.
        /// </summary>
        private static string[] jobStatusCodes = new string[] { "RAIS", "STAR", "COMP", "CANC", "ABRT" };
        /// <summary>
        /// Per-instance array in which index 0 "AM" and index 1 "PM" match TimeOfDay. Field
        /// initializers run before constructor bodies, so the code-based constructors can already
        /// use it in GetTimeOfDayFromCode.
        /// </summary>
        private string[] timeOfDayCodes = new string[] { "AM", "PM" };


        /// <summary>
        /// Takes every value except ID and the four entry and notes fields. It is the only
        /// constructor that stores a SourceName.
        /// </summary>
        public JobHeader( string newJobCode, JobStatus newStatus, string newStatusNotes,
            string newWorkType, bool newFilledJobFlag,
            DateTime newProposedDate, TimeOfDay newTimeOfDay,
            string newProjectNo, string newSubProjectNo, string newDeveloperName, string newSiteAddress1, string newSiteAddress2,
            string newHouseName, string newMPR, string newAddress1, string newAddress2, string newExtraInfo, string newVersionID,
            DateTime newStartTime, DateTime newFinishTime, TransmitStatus newTransmitStatus, bool newRaisedByUs,
            ScheduleStatuses newSchedStatus, DateTime newDTSent, DateTime newDTRecvd, int newAbortDetailsID, string newSourceName )
        {
            CommonConstructor( 0, newJobCode, newStatus, newStatusNotes, newWorkType, newFilledJobFlag,
            newProposedDate, newTimeOfDay,
            newProjectNo, newSubProjectNo, newDeveloperName, newSiteAddress1, newSiteAddress2,
            newHouseName, newMPR, newAddress1, newAddress2, newExtraInfo, newVersionID,
            newStartTime,newFinishTime, newTransmitStatus, newRaisedByUs,
            newSchedStatus, newDTSent, newDTRecvd, newAbortDetailsID, newSourceName, MiscFunc.GetNullDate(), null, null, null );
        }

        /// <summary>
        /// Same as the constructor above, except that SourceName ends up null.
        /// </summary>
        public JobHeader(string newJobCode, JobStatus newStatus, string newStatusNotes,
            string newWorkType, bool newFilledJobFlag,
            DateTime newProposedDate, TimeOfDay newTimeOfDay,
            string newProjectNo, string newSubProjectNo, string newDeveloperName, string newSiteAddress1, string newSiteAddress2,
            string newHouseName, string newMPR, string newAddress1, string newAddress2, string newExtraInfo, string newVersionID,
            DateTime newStartTime, DateTime newFinishTime, TransmitStatus newTransmitStatus, bool newRaisedByUs,
            ScheduleStatuses newSchedStatus,DateTime newDTSent, DateTime newDTRecvd, int newAbortDetailsID)
        {
            CommonConstructor( 0, newJobCode, newStatus, newStatusNotes, newWorkType, newFilledJobFlag,
            newProposedDate, newTimeOfDay,
            newProjectNo, newSubProjectNo, newDeveloperName, newSiteAddress1, newSiteAddress2,
            newHouseName, newMPR, newAddress1, newAddress2, newExtraInfo, newVersionID,
            newStartTime,newFinishTime, newTransmitStatus, newRaisedByUs,
            newSchedStatus, newDTSent, newDTRecvd, newAbortDetailsID, null, MiscFunc.GetNullDate(), null, null, null );
        }
        
        /// <summary>
        /// Enum-based constructor for new jobs. It uses schedule status NotSent, sent and received
        /// dates from MiscFunc.GetNullDate(), and abort details ID 0.
        /// </summary>
        public JobHeader(string newJobCode, JobStatus newStatus, string newStatusNotes,
            string newWorkType, bool newFilledJobFlag,
            DateTime newProposedDate, TimeOfDay newTimeOfDay,
            string newProjectNo, string newSubProjectNo, string newDeveloperName, string newSiteAddress1, string newSiteAddress2,
            string newHouseName, string newMPR, string newAddress1, string newAddress2, string newExtraInfo, string newVersionID,
            DateTime newStartTime, DateTime newFinishTime, TransmitStatus newTransmitStatus, bool newRaisedByUs)
        {
            ScheduleStatuses newSchedStatus = ScheduleStatuses.NotSent;
            DateTime newDTSent = MiscFunc.GetNullDate();
            DateTime newDTRecvd = MiscFunc.GetNullDate();
            int newAbortDetailsID=0;
            CommonConstructor(0, newJobCode, newStatus, newStatusNotes, newWorkType, newFilledJobFlag,
            newProposedDate, newTimeOfDay,
            newProjectNo, newSubProjectNo, newDeveloperName, newSiteAddress1, newSiteAddress2,
            newHouseName, newMPR, newAddress1, newAddress2, newExtraInfo, newVersionID,
            newStartTime, newFinishTime, newTransmitStatus, newRaisedByUs,
            newSchedStatus, newDTSent,newDTRecvd,
            newAbortDetailsID, null, MiscFunc.GetNullDate(), null, null, null );
        }

        /// <summary>
        /// Accepts status and time of day as codes. An unknown or null code becomes Unknown or
        /// NotSet rather than failing; for example, "STAR" gives Started but "star" gives Unknown.
        /// </summary>
        public JobHeader(string newJobCode, string newStatusCode, string newStatusNotes,
            string newWorkType, bool newFilledJobFlag,
            DateTime newProposedDate, string newTimeOfDayCode,
            string newProjectNo, string newSubProjectNo, string newDeveloperName, string newSiteAddress1, string newSiteAddress2,
            string newHouseName, string newMPR, string newAddress1, string newAddress2, string newExtraInfo, string newVersionID,
            DateTime newStartTime, DateTime newFinishTime, TransmitStatus newTransmitStatus, bool newRaisedByUs)
        {
            JobStatus newStatus = GetJobStatusFromCode( newStatusCode );
            TimeOfDay newTimeOfDay = GetTimeOfDayFromCode(newTimeOfDayCode);
            ScheduleStatuses newSchedStatus = ScheduleStatuses.NotSent ;
            DateTime newDTSent = MiscFunc.GetNullDate();
            DateTime newDTRecvd = MiscFunc.GetNullDate();
            int newAbortDetailsID = 0;
            CommonConstructor(0, newJobCode, newStatus, newStatusNotes, newWorkType, newFilledJobFlag,
            newProposedDate, newTimeOfDay,
            newProjectNo, newSubProjectNo, newDeveloperName, newSiteAddress1, newSiteAddress2,
            newHouseName, newMPR, newAddress1, newAddress2, newExtraInfo, newVersionID,
            newStartTime, newFinishTime, newTransmitStatus, newRaisedByUs,
            newSchedStatus, newDTSent,newDTRecvd,
            newAbortDetailsID,null, MiscFunc.GetNullDate(), null, null, null );
        }

        /// <summary>
        /// Same as the code-based constructor above, but it keeps the given ID. It is the only
        /// public constructor that does not leave ID at 0.
        /// </summary>
        public JobHeader(int newID, string newJobCode, string newStatusCode, string newStatusNotes,
            string newWorkType, bool newFilledJobFlag,
            DateTime newProposedDate, string newTimeOfDayCode,
            string newProjectNo, string newSubProjectNo, string newDeveloperName, string newSiteAddress1, string newSiteAddress2,
            string newHouseName, string newMPR, string newAddress1, string newAddress2, string newExtraInfo, string newVersionID,
            DateTime newStartTime, DateTime newFinishTime, TransmitStatus newTransmitStatus, bool newRaisedByUs)
        {

            JobStatus newStatus = GetJobStatusFromCode(newStatusCode);
            TimeOfDay newTimeOfDay = GetTimeOfDayFromCode(newTimeOfDayCode);
            ScheduleStatuses newSchedStatus = ScheduleStatuses.NotSent;
            DateTime newDTSent = MiscFunc.GetNullDate();
            DateTime newDTRecvd = MiscFunc.GetNullDate();
            int newAbortDetailsID = 0;

            CommonConstructor(newID, newJobCode, newStatus, newStatusNotes, newWorkType, newFilledJobFlag,
            newProposedDate, newTimeOfDay,
            newProjectNo, newSubProjectNo, newDeveloperName, newSiteAddress1, newSiteAddress2,
            newHouseName, newMPR, newAddress1, newAddress2, newExtraInfo, newVersionID,
            newStartTime, newFinishTime, newTransmitStatus, newRaisedByUs,
            newSchedStatus, newDTSent, newDTRecvd,
            newAbortDetailsID,null, MiscFunc.GetNullDate(), null, null, null );
        }


        /// <summary>
        /// Assigns every field from its arguments through the setters. Calling it again on an
        /// existing header therefore overwrites all state, including clearing workflow info and
        /// finish GPS.
        /// </summary>
        public void CommonConstructor( int newID, string newJobCode, JobStatus newStatus, 
            string newStatusNotes, string newWorkType, bool newFilledJobFlag,
            DateTime newProposedDate, TimeOfDay newTimeOfDay,
            string newProjectNo, string newSubProjectNo, string newDeveloperName,
            string newSiteAddress1, string newSiteAddress2, string newHouseName,
            string newMPR, string newAddress1, string newAddress2, string newExtraInfo,
            string newVersionID,  DateTime newStartTime, DateTime newFinishTime,
            TransmitStatus newTransmitStatus, bool newRaisedByUs,
            ScheduleStatuses newSchedStatus, DateTime newDateTimeSent, DateTime newDateTimeRecvd,
            int newAbortDetailsID, string newSourceName, DateTime newEnteredDate, string newJobStatus,
            string  newNotes, string newCompletedByUsername)
        {
            SetID( newID );
            SetCode( newJobCode );
            SetStatus( newStatus );
            SetStatusNotes( newStatusNotes );
            SetWorkType( newWorkType );
            SetFilledJobFlag( newFilledJobFlag );
            SetProposedDate( newProposedDate );
            SetTimeOfDay( newTimeOfDay );
            SetProjectNo( newProjectNo );
            SetSubProjectNo( newSubProjectNo );
            SetDeveloperName( newDeveloperName );
            SetSiteAddress1( newSiteAddress1 );
            SetSiteAddress2( newSiteAddress2 );
            SetHouseName( newHouseName );
            // The meter point reference argument is kept in userField1, not in a field of its own.
            SetMeterPointReference( newMPR );
            SetAddress1( newAddress1 );
            SetAddress2( newAddress2 );
            SetExtraInfo( newExtraInfo );
            SetVersionID( newVersionID );
            SetStartTime( newStartTime );
            SetFinishTime( newFinishTime );
            SetTransmitStatus( newTransmitStatus );
            SetRaisedByUsFlag( newRaisedByUs );
	    // Workflow info and finish GPS have no constructor argument; they start null and must be
	    // attached afterwards. Without workflow info, CanJobBeDeleted falls back to the caller's
	    // flag for jobs not raised locally.
	    SetWorkflowStatusInfo(null);
	    SetFinishGPS(null);
            ScheduleStatus = newSchedStatus;
            DateTimeSent = newDateTimeSent;
            DateTimeReceived = newDateTimeRecvd;
            AbortDetailsID = newAbortDetailsID;
            SourceName = newSourceName;
            EnteredDateTime = newEnteredDate;
            JobStatusCode = newJobStatus;
            Notes = newNotes;
            CompletedByUsername = newCompletedByUsername;
        }


        public int GetID() { return ID; }
        public string GetVersionID() { return versionID; }
        public string GetCode() { return code; }
        public JobStatus GetStatus() { return status; }
        /// <summary>
        /// Unknown gives null; every other status gives its four-letter code.
        /// </summary>
        public string GetStatusCode() { return GetStatusCodeFromJobStatus( status ); }
        public string GetStatusNotes() { return statusNotes; }
        public string GetWorkType() { return workType; }
        public bool GetFilledJobFlag() { return filledJobFlag; }
        public DateTime GetProposedDate() { return proposedDate; }
        public TimeOfDay GetTimeOfDay() { return timeOfDay; }
        public string GetTimeOfDayCode()
        {
            // NotSet yields null instead of indexing the array with -1; AM gives "AM" and PM gives
            // "PM".
            if (timeOfDay == (TimeOfDay)(-1))
            {
                return null;
            }
            return timeOfDayCodes[(int)timeOfDay];
        }
        public string GetProjectNo() { return projectNo; }
        public string GetSubProjectNo() { return subProjectNo; }
        public string GetDeveloperName() { return developerName; }
        public string GetSiteAddress1() { return siteAddress1; }
        public string GetSiteAddress2() { return siteAddress2; }
        public string GetHouseName() { return houseName; }
        public string GetUserField1() { return userField1; }
        public string GetAddress1() { return address1; }
        public string GetAddress2() { return address2; }
        public string GetExtraInfo() { return extraInfo; }
        /// <summary>
        /// Builds a one-line label for the job. It prefers the site address and falls back to the
        /// job reference prefix plus the code. When verbose, it appends the code and developer name
        /// in brackets, or the developer alone in the fallback form.
        /// </summary>
        public string GetVisualInfo( string jobRefPrefix, bool verboseDescription )
        {
            string result = string.Empty;
            // Any non-empty house name or site address line selects the address form;
            // whitespace-only values count as present here.
            if (!string.IsNullOrEmpty(houseName) || !string.IsNullOrEmpty(siteAddress1) || !string.IsNullOrEmpty(siteAddress2) )
            {
                if (verboseDescription)
                {
                    result = GetCombinedSiteAddress();
                    result += " (" + code;
                    if (!string.IsNullOrEmpty(developerName) )
                    {
                        result += ", " + developerName;
                    }
                    result += ")";
                }
                else
                {
                    result = GetCombinedSiteAddress();
                }
            }
            else
            {
                if(verboseDescription)
                {
                    // Wrapping a single string in CommonGetCombinedFieldText returns it unchanged,
                    // since prefix plus space is never empty. For example, prefix "Job" and code
                    // "J1" give "Job J1", or "Job J1 (D)" when verbose with developer "D".
                    result = CommonGetCombinedFieldText(new string[] { jobRefPrefix + " " + code });
                    if(!string.IsNullOrEmpty(developerName) )
                    {
                        result += " (" + developerName + ")";
                    }
                }
                else
                {
                    result = CommonGetCombinedFieldText(new string[] { jobRefPrefix + " " + code });
                }
            }
            return result;
        }
        public string GetCombinedSiteAddress()
        {
            // House name comes first, then both site lines, each skipped when null or empty.
            return CommonGetCombinedFieldText( new string[] { houseName, siteAddress1, siteAddress2 } );
        }
        public string GetCombinedAddress()
        {
            return CommonGetCombinedFieldText( new string[] { address1, address2 } );
        }
        /// <summary>
        /// Joins the fields that are neither null nor empty with ", ", placing a separator only
        /// between kept values. For example, {"A", null, "", "B"} gives "A, B", and input with
        /// nothing kept gives an empty string.
        /// </summary>
        public string CommonGetCombinedFieldText( params string[] fields )
        {
            int i;
            string result = "";
            bool comma = false;
            for (i = 0; i < fields.Length; i++)
            {
                if( !string.IsNullOrEmpty(fields[i]) )
                {
                    if (comma)
                    {
                        result += ", ";
                    }
                    result += fields[i];
                    comma = true;
                }
            }
            return result;
        }

        public DateTime GetStartTime(){ return startTime; }
        public DateTime GetFinishTime(){ return finishTime; }
        public TransmitStatus GetTransmitStatus(){ return transmitStatus; }
        public bool GetRaisedByUsFlag(){ return raisedByUs; }
	public WorkflowStatusInfo GetWorkflowStatusInfo() { return wsi; }
	public GPSInfo GetFinishGPS() { return finishGPS; }


        public void SetID( int newID ){ ID = newID; }
        public void SetVersionID( string newVersionID ){ versionID = newVersionID; }
        public void SetCode( string newCode ){ code = newCode; }
        public void SetStatus( JobStatus newStatus ){ status = newStatus; }
        /// <summary>
        /// An unrecognised code sets the status to Unknown rather than throwing.
        /// </summary>
        public void SetStatus( string newStatus ) { status=GetJobStatusFromCode( newStatus ); }
        public void SetStatusNotes( string newStatusNotes ){ statusNotes = newStatusNotes; }
        public void SetWorkType( string newWorkType ){ workType = newWorkType; }
        public void SetFilledJobFlag( bool newFilledJobFlag ){ filledJobFlag = newFilledJobFlag; }
        public void SetProposedDate( DateTime newProposedDate ) { proposedDate = newProposedDate; }
        public void SetTimeOfDay( TimeOfDay newTimeOfDay ) { timeOfDay = newTimeOfDay; }
        /// <summary>
        /// An unrecognised code sets the time of day to NotSet.
        /// </summary>
        public void SetTimeOfDay( string newTimeOfDay ) { timeOfDay = GetTimeOfDayFromCode(newTimeOfDay); }
        public void SetProjectNo( string newProjectNo ){ projectNo = newProjectNo; }
        public void SetSubProjectNo( string newSubProjectNo ){ subProjectNo = newSubProjectNo; }
        public void SetDeveloperName( string newDeveloperName ){ developerName = newDeveloperName; }
        public void SetSiteAddress1( string newSiteAddress1 ){ siteAddress1 = newSiteAddress1; }
        public void SetSiteAddress2( string newSiteAddress2 ){ siteAddress2 = newSiteAddress2; }
        public void SetHouseName( string newHouseName ){ houseName = newHouseName; }
        public void SetMeterPointReference( string newUserField1 ){ userField1 = newUserField1; }
        public void SetAddress1( string newAddress1 ){ address1 = newAddress1; }
        public void SetAddress2( string newAddress2 ){ address2 = newAddress2; }
        public void SetExtraInfo( string newExtraInfo ){ extraInfo = newExtraInfo; }
        public void SetStartTime(DateTime newStartTime) { startTime = newStartTime; }
        public void SetFinishTime(DateTime newFinishTime) { finishTime = newFinishTime; }
        public void SetTransmitStatus(TransmitStatus newTransmitStatus) { transmitStatus = newTransmitStatus; }
        public void SetRaisedByUsFlag( bool newRaisedByUs ){ raisedByUs = newRaisedByUs; }
        public void SetWorkflowStatusInfo(WorkflowStatusInfo newWSI) { wsi = newWSI; }
        public void SetFinishGPS(GPSInfo newFinishGPS) { finishGPS = newFinishGPS; }

        /// <summary>
        /// Casting the enum to int gives its index in jobStatusCodes; Unknown (-1) returns null
        /// instead.
        /// </summary>
        public static string GetStatusCodeFromJobStatus( JobStatus status )
        {
            if ((int)status == -1)
            {
                return null;
            }
            return jobStatusCodes[(int)status];
        }

        /// <summary>
        /// Linear search with an exact, case-sensitive comparison. The loop position is cast back
        /// to JobStatus, so a null or unmatched code gives Unknown (-1).
        /// </summary>
        public static JobStatus GetJobStatusFromCode( string code )
        {
            int i;
            for (i = 0; i < jobStatusCodes.Length; i++)
            {
                if (code == jobStatusCodes[i])
                {
                    return (JobStatus)i;
                }
            }
            return (JobStatus)(-1);
        }
        /// <summary>
        /// Same positional lookup against timeOfDayCodes; a null, lower-case or unknown code gives
        /// NotSet (-1).
        /// </summary>
        public TimeOfDay GetTimeOfDayFromCode( string code )
        {
            int i;
            for (i = 0; i < timeOfDayCodes.Length; i++)
            {
                if (code == timeOfDayCodes[i])
                {
                    return (TimeOfDay)i;
                }
            }
            return (TimeOfDay)(-1);
        }

        /// <summary>
        /// The return value only says whether the check ran. True means the decision is in result,
        /// with an explanation in resultMessage when deletion is refused. False means an exception
        /// occurred and its text is in errorMsg. The rules are tried in order and the first match
        /// decides.
        /// </summary>
        public bool CanJobBeDeleted( bool canDeleteNonTemplateJobs, ref bool result, ref string resultMessage, ref string errorMsg )
        {
            // Answers the question "should we enable the Delete Job button with the following parameters:
            //  result; true if can delete, false otherwise
            //  resultMessage; text to accompany this

            try
            {
                // Outputs are reset first, so an allowed result carries an empty message and
                // values from earlier calls never come back to the caller.
                result = false;
                resultMessage = "";
                errorMsg = "";

                JobStatus js = GetStatus();
                TransmitStatus tms = GetTransmitStatus();

                // A job waiting to be sent counts as still in progress, so deleting it is blocked
                // the same way.
                if (tms == TransmitStatus.Sending || tms == TransmitStatus.AwaitSending)
                {
                    resultMessage = "Job is in the process of being sent.  Only when it has been sent can it be deleted.";
                    return true;
                }
                else if (tms == TransmitStatus.Sent)
                {
                    // A fully sent job may be deleted whatever its status or origin.
                    result = true;
                    return true;
                }
                else
                {
                    // Among jobs not being sent or awaiting sending, one raised locally can be
                    // deleted without further checks.
                    if (raisedByUs)
                    {
                        result = true;
                        return true;
                    }
                    else
                    {
                        // For other jobs, attached workflow info decides through its
                        // DeleteJobAllowed flag. A status whose flag is false refuses deletion and
                        // puts its Description into the message.
                        if (wsi != null)
                        {
                            if(!wsi.DeleteJobAllowed)
                            {
                                resultMessage = "Job is at workflow status '" + wsi.Description + "' and therefore cannot be deleted";
                                return true;
                            }
                            result = true;
                            return true;
                        }
                        else
                        {
                            // Without workflow info, the caller's canDeleteNonTemplateJobs flag
                            // has the last word.
                            if (canDeleteNonTemplateJobs)
                            {
                                result = true;
                                return true;
                            }
                            else
                            {
                                resultMessage = "Job must be completed and fully transmitted before it can be deleted";
                                return true;
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // The exception is appended through its ToString, so the message carries the
                // exception type, message and stack trace after the method name.
                errorMsg = "CanJobBeDeleted(): " + exc;
                return false;
            }
        }

    }
}
