using System;
using Origin.iSite.Messaging;
using static Origin.iJob2.Model.iJob2Settings;
using Origin.GenLib;

namespace Origin.iJob2.Model
{
	public partial class Messaging
    {
        #region Private Functions

        /// <summary>
        /// Appends one filled job action record per entry in jobActions to recordBuffer, using
        /// record 3 of completeMessageTemplate as the blank pattern each time. A null jobActions
        /// adds nothing and returns true. Processing stops at the first action that cannot be
        /// filled, and records already appended for earlier actions stay in recordBuffer.
        /// </summary>
        public bool AddCompleteJobActionRecords(Message completeMessageTemplate, string jobCode, System.Collections.Generic.List<JobAction> jobActions,
            ref RecordArray recordBuffer, CompleteJobMessageVersion msgVer)
        {
            try
            {
                if (jobActions != null)
                {
                    for (int i = 0, n = jobActions.Count; i < n; i++)
                    {
                        // A fresh clone for every action keeps each action's values from landing
                        // in the template or in the record built for the previous action.
                        Record currentRecord = completeMessageTemplate.GetRecord(3).Clone();
                        if(!GetJobActionRaisedRecord(jobActions[i], msgVer, ref currentRecord))
                        {
                            return Failure("AddCompleteJobActionRecords", GetLastError());
                        }
                        // The filled record is cloned again as it is added, so the buffer holds
                        // its own copy rather than the working record.
                        recordBuffer.Add(currentRecord.Clone());
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                return Failure("AddCompleteJobActionRecords", e);
            }
        }

        /// <summary>
        /// Builds one Abort Job message for jobHeader from the header record plus a single record
        /// carrying version ID, job code, abort reason code and abort notes in fields 1 to 4, then
        /// queues it on the outbound holding area client.
        /// </summary>
        public bool CreateAbortJobMessage(JobHeader jobHeader, JobAbortInfo jobAbortInfo, AbortJobMessageVersion abortJobMessageVersion, ref System.Collections.Generic.List<PPIItem> sendReferences)
        {
            string jobCode;
            Message message;
            Record currentRecord = null;
            RecordArray resultingRecords = null;

            try
            {
                // The version is checked before anything else, so an unsupported version fails
                // without building a record or touching sendReferences.
                if (abortJobMessageVersion >= AbortJobMessageVersion.V01)
                {
                    return Failure("CreateAbortJobMessage", "Creation of Abort Job V01 Message (or above) is not yet supported");
                }
                jobCode = jobHeader.GetCode();

                // sendReferences is replaced, not appended to, and this happens before the record
                // is built, so the caller holds this one-item JobAbort list even if a later step
                // fails.
                sendReferences = new System.Collections.Generic.List<PPIItem> ();
                sendReferences.Add(new PPIItem(PPIType.JobAbort, jobCode));

                // GetPreFilledRecordBuffer puts the header into resultingRecords and hands back a
                // blank second record in currentRecord; that record is filled below and must be
                // added after the header.
                if (!GetPreFilledRecordBuffer(GetAbortJobOMNumber(abortJobMessageVersion), ref resultingRecords, ref currentRecord))
                {
                    return Failure("CreateAbortJobMessage", GetLastError());
                }

                // Fill In Character Set Default
                currentRecord.GetField(0).SetFieldValueToDefault();
                if (!currentRecord.SetFieldValueFromString(1, jobHeader.GetVersionID()))
                {
                    return Failure("CreateAbortJobMessage", currentRecord.GetLastError());
                }
                if (!currentRecord.SetFieldValueFromString(2, jobCode))
                {
                    return Failure("CreateAbortJobMessage", currentRecord.GetLastError());
                }
                if (!currentRecord.SetFieldValueFromString(3, jobAbortInfo.AbortReasonCode))
                {
                    return Failure("CreateAbortJobMessage", currentRecord.GetLastError());
                }
                if (!currentRecord.SetFieldValueFromString(4, jobAbortInfo.AbortNotes))
                {
                    return Failure("CreateAbortJobMessage", currentRecord.GetLastError());
                }
                // The record is added only after every field was set; any failing field returns
                // earlier, so no half-filled message is ever queued.
                resultingRecords.Add(currentRecord);
                // GetAbortJobOMNumber is called three times with the same version; an unknown
                // version makes it throw, and the catch below turns that into a false result.
                message = new Message(GetMessageNoFromMessageType(GetAbortJobOMNumber(abortJobMessageVersion)),
                    GetModuleAndMessageNo(GetAbortJobOMNumber(abortJobMessageVersion)),
                        "Abort Job", 1, 1, resultingRecords);
                message.SetUserName(_busLogic.iJob2Settings.portalDestination);
                // Queuing is the last step, so a false return from here means the message was
                // fully built but not placed in the queue.
                if (!_clientList[OutboundHoldingAreaClientIndex].AddInboundMessage(message))
                {
                    return Failure("CreateAbortJobMessage", "Cannot add Abort Job message to inbound queue for Client[" + _clientList[OutboundHoldingAreaClientIndex].GetName() + "] with error [" + _clientList[OutboundHoldingAreaClientIndex].GetLastError());
                }
                return true;
            }
            catch (Exception e)
            {
                return Failure("CreateAbortJobMessage", e);
            }
        }

        /// <summary>
        /// Fills currentRecord, which must already be a blank clone of the job action raised record
        /// layout, from jobAction. The job code and the detail's index are looked up through
        /// _busLogic first, and either lookup failing ends the method before any field is written.
        /// A failure in a later field leaves the record partly filled; the callers here drop it
        /// without adding it on a false result.
        /// </summary>
        public bool GetJobActionRaisedRecord(JobAction jobAction, CompleteJobMessageVersion msgVer, ref Record currentRecord)
        {
            try
            {
                string jobCode = "";
                int jobID = jobAction.GetJobID();
                if (!_busLogic.GetJobCodeFromID(jobID, ref jobCode))
                {
                    return Failure("GetJobActionRaisedRecord", "Couldn't get job code from ID " + jobID
                        + " with error: " + _busLogic.GetLastError());
                }

                int detailSequence = 0;

                if (!_busLogic.GetDetailIndex(jobID, jobAction.GetJobDetailID(), ref detailSequence))
                {
                    return Failure("GetJobActionRaisedRecord", _busLogic.GetLastError());
                }
                // The index from GetDetailIndex is written plus one, so an index of 0 is sent as
                // "1" and an index of 4 as "5".
                detailSequence++;

                // Fill In Character Set Default
                currentRecord.GetField(0).SetFieldValueToDefault();
                if (!currentRecord.SetFieldValueFromString(1, jobAction.GetVersionID()))
                {
                    return Failure("GetJobActionRaisedRecord", currentRecord.GetLastError());
                }
                if (!currentRecord.SetFieldValueFromString(2, jobAction.GetReference()))
                {
                    return Failure("GetJobActionRaisedRecord", currentRecord.GetLastError());
                }
                if (!currentRecord.SetFieldValueFromString(3, jobCode))
                {
                    return Failure("GetJobActionRaisedRecord", currentRecord.GetLastError());
                }
                if (!currentRecord.SetFieldValueFromString(4, detailSequence.ToString()))
                {
                    return Failure("GetJobActionRaisedRecord", currentRecord.GetLastError());
                }
                // Field 5 is written only when a priority code exists; a null or empty code leaves
                // the field as cloned and is not an error.
                if (!string.IsNullOrEmpty(jobAction.GetNonconfPriorityCode()) && !currentRecord.SetFieldValueFromString(5, jobAction.GetNonconfPriorityCode()))
                {
                    return Failure("GetJobActionRaisedRecord", currentRecord.GetLastError());
                }
                if (!currentRecord.SetFieldValueFromString(6, jobAction.GetNonConformanceDetails()))
                {
                    return Failure("GetJobActionRaisedRecord", currentRecord.GetLastError());
                }
                // The fixed pattern puts the day before the month with two digits each, a
                // four-digit year and hours from 00 to 23.
                if (!currentRecord.SetFieldValueFromString(7, jobAction.GetRaisedDate().ToString("dd/MM/yyyy HH:mm:ss")))
                {
                    return Failure("GetJobActionRaisedRecord", currentRecord.GetLastError());
                }
                if (!currentRecord.SetFieldValueFromString(8, jobAction.GetCorrectiveActionDetails()))
                {
                    return Failure("GetJobActionRaisedRecord", currentRecord.GetLastError());
                }
                // The reason photograph goes into field 9 through the byte setter rather than the
                // string setter used for the other fields.
                byte[] photoData = jobAction.GetPhotograph(JobAction.PhotoType.Reason);

                Field field = currentRecord.GetField(9);
                if (!field.SetFieldValueFromByte(photoData))
                {
                    return Failure("GetJobActionRaisedRecord", field.GetLastError());
                }

                // Fields 10 to 12 are filled only for V02 and later layouts, and each only when it
                // has a value. CreateJobActionRaisedMessage passes Initial, so its standalone
                // messages never carry these three fields.
                if(msgVer >= CompleteJobMessageVersion.V02)
                {
                    if((jobAction.GetNonconfCauseCode() != null) && (jobAction.GetNonconfCauseCode() != ""))
                    {
                        if (!currentRecord.SetFieldValueFromString(10, jobAction.GetNonconfCauseCode()))
                        {
                            return Failure("GetJobActionRaisedRecord", currentRecord.GetLastError());
                        }
                    }
                    if ((jobAction.GetNonconfRespCode() != null) && (jobAction.GetNonconfRespCode() != ""))
                    {
                        if (!currentRecord.SetFieldValueFromString(11, jobAction.GetNonconfRespCode()))
                        {
                            return Failure("GetJobActionRaisedRecord", currentRecord.GetLastError());
                        }
                    }
                    // A required date equal to MiscFunc.GetNullDate() stands for no date and
                    // leaves field 12 unset.
                    if(jobAction.GetNonconfReqdDate() != MiscFunc.GetNullDate())
                    {
                        if (!currentRecord.SetFieldValueFromString(12, jobAction.GetNonconfReqdDate().ToString("dd/MM/yyyy HH:mm:ss")))
                        {
                            return Failure("GetJobActionRaisedRecord", currentRecord.GetLastError());
                        }
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                return Failure("GetJobActionRaisedRecord", e);
            }
        }

        /// <summary>
        /// Fills currentRecord, a blank clone of the job action closed record layout, with version
        /// ID, reference, closure details, closure date, closure signature and closure photograph
        /// in fields 1 to 6. Unlike the raised record it needs no job lookups. A false return
        /// leaves the record partly filled.
        /// </summary>
        public bool GetJobActionClosedRecord(JobAction jobAction, JobActionClosedMessageVersion msgVersion, ref Record currentRecord)
        {
            try
            {
                // Fill In Character Set Default
                currentRecord.GetField(0).SetFieldValueToDefault();
                if (!currentRecord.SetFieldValueFromString(1, jobAction.GetVersionID()))
                {
                    return Failure("GetJobActionClosedRecord", currentRecord.GetLastError());
                }
                if (!currentRecord.SetFieldValueFromString(2, jobAction.GetReference()))
                {
                    return Failure("GetJobActionClosedRecord", currentRecord.GetLastError());
                }
                if (!currentRecord.SetFieldValueFromString(3, jobAction.GetClosureDetails()))
                {
                    return Failure("GetJobActionClosedRecord", currentRecord.GetLastError());
                }
                if (!currentRecord.SetFieldValueFromString(4, jobAction.GetClosureDate().ToString("dd/MM/yyyy HH:mm:ss")))
                {
                    return Failure("GetJobActionClosedRecord", currentRecord.GetLastError());
                }
                // The closure signature is converted with GetDataAsOSF and stored as bytes in
                // field 5; the closure photograph follows as bytes in field 6.
                byte[] signatureData = jobAction.GetClosureSignature().GetDataAsOSF();
                Field field = currentRecord.GetField(5);
                if (!field.SetFieldValueFromByte(signatureData))
                {
                    return Failure("GetJobActionClosedRecord", field.GetLastError());
                }
                byte[] photoData = jobAction.GetPhotograph(JobAction.PhotoType.Closure);
                field = currentRecord.GetField(6);
                if (!field.SetFieldValueFromByte(photoData))
                {
                    return Failure("GetJobActionClosedRecord", field.GetLastError());
                }
                // Only layouts newer than Initial have field 7, and it is always set to the fixed
                // text "NoLogin" here.
                if (msgVersion > JobActionClosedMessageVersion.Initial)
                {
                    if (!currentRecord.SetFieldValueFromString(7, "NoLogin"))
                    {
                        return Failure("GetJobActionClosedRecord", currentRecord.GetLastError());
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                return Failure("GetJobActionClosedRecord", e);
            }
        }

        /// <summary>
        /// Creates and queues one Job Action Raised message per entry in jobActions, adding a
        /// JobActionRaised reference keyed by the action's reference to sendReferences after each
        /// message is queued. sendReferences must already be a list whenever jobActions has
        /// entries, and a null jobActions does nothing. On a failure the messages and references
        /// from earlier actions remain in place.
        /// </summary>
        private bool CreateRaiseJobActionMessages(Job job, System.Collections.Generic.List<JobAction> jobActions, ref System.Collections.Generic.List<PPIItem> sendReferences)
        {
            try
            {
                if (jobActions != null)
                {
                    for (int i = 0, n = jobActions.Count; i < n; i++)
                    {
                        JobAction jobAction = jobActions[i];
                        if (!CreateJobActionRaisedMessage(jobAction))
                        {
                            return Failure("CreateRaiseJobActionMessages", GetLastError());
                        }
                        // The reference is added only after its message was queued, so
                        // sendReferences never lists an action whose message failed.
                        sendReferences.Add(new PPIItem(PPIType.JobActionRaised, jobAction.GetReference()));
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                return Failure("CreateRaiseJobActionMessages", e);
            }
        }

        /// <summary>
        /// Builds and queues a standalone Job Action Raised message: the header record plus one job
        /// action record filled by GetJobActionRaisedRecord with the Initial layout, addressed to
        /// the portal destination.
        /// </summary>
        public bool CreateJobActionRaisedMessage(JobAction jobAction)
        {
            Record currentRecord = null;
            RecordArray resultingRecords = null;
            try
            {
                if(!GetPreFilledRecordBuffer(Messaging.OMNumbers.JobActionRaised, ref resultingRecords, ref currentRecord))
                {
                    return Failure("CreateJobActionRaisedMessage", GetLastError());
                }
                if (!GetJobActionRaisedRecord(jobAction, CompleteJobMessageVersion.Initial, ref currentRecord))
                {
                    return Failure("CreateJobActionRaisedMessage", GetLastError());
                }
                // The filled record is cloned as it goes into the buffer, matching how
                // AddCompleteJobActionRecords adds its records.
                resultingRecords.Add(currentRecord.Clone());

                Message message = new Message(GetMessageNoFromMessageType(Messaging.OMNumbers.JobActionRaised),
                    GetModuleAndMessageNo(Messaging.OMNumbers.JobActionRaised),
                        "Job Action Raised", 1, 1, resultingRecords);
                message.SetUserName(_busLogic.iJob2Settings.portalDestination);
                // A false return here means the message was built but could not be placed in the
                // outbound holding area client's queue.
                if (!_clientList[OutboundHoldingAreaClientIndex].AddInboundMessage(message))
                {
                    return Failure("CreateJobActionRaisedMessage", "Cannot add raise job action message to inbound queue for Client[" + _clientList[OutboundHoldingAreaClientIndex].GetName() + "] with error: " + _clientList[OutboundHoldingAreaClientIndex].GetLastError());
                }
                return true;
            }
            catch (Exception e)
            {
                return Failure("CreateJobActionRaisedMessage", e);
            }
        }

        /// <summary>
        /// Builds and queues a Job Action Closed message whose layout version comes from the iJob2
        /// settings rather than a parameter; that one value picks both the OM number and whether
        /// field 7 is written. The job code and detail index are looked up first, and either lookup
        /// failing stops the method before a record buffer is requested.
        /// </summary>
        public bool CreateJobActionClosedMessage(JobAction jobAction)
        {
            int jobID, detailSequence;
            string jobCode;
            RecordArray resultingRecords = null;
            Record currentRecord = null;
            try
            {
                JobActionClosedMessageVersion msgVersion = _busLogic.iJob2Settings.jobActionClosedMessageVersion;
                jobID = jobAction.GetJobID();
                jobCode = "";
                if (!_busLogic.GetJobCodeFromID(jobID, ref jobCode))
                {
                    return Failure("CreateJobActionClosedMessage", "Couldn't get job code from ID " + jobID
                        + " with error: " + _busLogic.GetLastError());
                }
                detailSequence = 0;
                if (!_busLogic.GetDetailIndex(jobID, jobAction.GetJobDetailID(), ref detailSequence))
                {
                    return Failure("CreateJobActionClosedMessage", _busLogic.GetLastError());
                }

                // A settings version with no mapping makes GetJobActionClosedOMNo throw, which the
                // catch turns into a false result before any message is queued.
                if (!GetPreFilledRecordBuffer(GetJobActionClosedOMNo(msgVersion), ref resultingRecords, ref currentRecord))
                {
                    return Failure("CreateJobActionClosedMessage", GetLastError());
                }
                if (!GetJobActionClosedRecord(jobAction, msgVersion, ref currentRecord))
                {
                    return Failure("CreateJobActionClosedMessage", GetLastError());
                }
                resultingRecords.Add(currentRecord.Clone());

                Message message = new Message(GetMessageNoFromMessageType(GetJobActionClosedOMNo(msgVersion)),
                    GetModuleAndMessageNo(GetJobActionClosedOMNo(msgVersion)),
                        "Job Action Closed", 1, 1, resultingRecords);
                message.SetUserName(_busLogic.iJob2Settings.portalDestination);
                if (!_clientList[OutboundHoldingAreaClientIndex].AddInboundMessage(message))
                {
                    return Failure("CreateJobActionClosedMessage", "Cannot add close job action message to inbound queue for Client[" + _clientList[OutboundHoldingAreaClientIndex].GetName() + "] with error: " + _clientList[OutboundHoldingAreaClientIndex].GetLastError());
                }
                return true;
            }
            catch (Exception e)
            {
                return Failure("CreateJobActionClosedMessage", e);
            }
        }

        /// <summary>
        /// Maps each complete job message version to its OM number. A version without a case throws
        /// instead of falling back to a default, so an unknown version cannot be sent under another
        /// version's number.
        /// </summary>
        private Messaging.OMNumbers GetCompleteJobOMNumber(CompleteJobMessageVersion msgVersion)
        {
            switch (msgVersion)
            {
                case CompleteJobMessageVersion.Initial:
                    return Messaging.OMNumbers.CompleteJob;
                case CompleteJobMessageVersion.V01:
                    return Messaging.OMNumbers.CompleteJobV01;
                case CompleteJobMessageVersion.V02:
                    return Messaging.OMNumbers.CompleteJobV02;
                case CompleteJobMessageVersion.V03:
                    return Messaging.OMNumbers.CompleteJobV03;
                default:
                    throw new System.Exception("GetCompleteJobOMNumber(): Unsupported complete job message version: " + msgVersion.ToString());
            }
        }

        /// <summary>
        /// Same mapping for abort job versions. CreateAbortJobMessage rejects V01 and above before
        /// calling this, so from there only versions below V01 reach the switch.
        /// </summary>
        private Messaging.OMNumbers GetAbortJobOMNumber(AbortJobMessageVersion msgVersion)
        {
            switch (msgVersion)
            {
                case AbortJobMessageVersion.Initial:
                    return Messaging.OMNumbers.AbortJob;
                case AbortJobMessageVersion.V01:
                    return Messaging.OMNumbers.AbortJobV01;

                default:
                    throw new System.Exception("GetAbortJobOMNumber(): Unsupported abort job message version: " + msgVersion.ToString());
            }
        }

        /// <summary>
        /// Same mapping for job action closed versions, covering Initial and V01; any other value
        /// throws.
        /// </summary>
        private Messaging.OMNumbers GetJobActionClosedOMNo(JobActionClosedMessageVersion msgVersion)
        {
            switch (msgVersion)
            {
                case JobActionClosedMessageVersion.Initial:
                    return Messaging.OMNumbers.JobActionClosed;
                case JobActionClosedMessageVersion.V01:
                    return Messaging.OMNumbers.JobActionClosedV01;
                default:
                    throw new System.Exception("GetJobActionClosedOMNo(): Unsupported job action closed message version: " + msgVersion.ToString());
            }
        }

        /// <summary>
        /// Starts an outgoing message of type msgNo from the template held by the outbound holding
        /// area client. recordBuffer is replaced by a new array holding a copy of the template's
        /// header record with character set and language code at their defaults. secondRecord
        /// receives a blank copy of the template's second record and is not added to the buffer, so
        /// the caller fills it and adds it after the header. Any exception from the template lookup
        /// or the cloning ends in a false result.
        /// </summary>
        public bool GetPreFilledRecordBuffer(Messaging.OMNumbers msgNo, ref RecordArray recordBuffer, ref Record secondRecord)
        {
            try
            {
                // get the actual message template (in order to clone it) - this is the message for which we want to return a complete record array.
                Message template = _clientList[OutboundHoldingAreaClientIndex].GetMessageTemplate(GetMessageNoFromMessageType(msgNo));
                recordBuffer = new RecordArray();

                // Add the header template and populate the mandatory fields
                Record headerRecord = template.GetRecord(0).Clone();
                headerRecord.GetField(0).SetFieldValueToDefault();	// Character Set
                headerRecord.GetField(1).SetFieldValueToDefault();	// Language Code
                // The header is cloned again as it goes in, so later changes to headerRecord do
                // not reach the buffer.
                recordBuffer.Add(headerRecord.Clone());

                // Clone the second record from the message - when we create messages or records within them, we will add this
                // record into the resulting array at the correct point.
                secondRecord = template.GetRecord(1).Clone();
                return true;
            }
            catch (Exception e)
            {
                return Failure("GetPreFilledRecordBuffer", e);
            }
        }

        /// <summary>
        /// Joins the current culture's short date and long time forms with a space, so the text
        /// follows the machine's regional settings.
        /// </summary>
        private string GetLongDateAndTimeString(DateTime dt)
        {
            return $"{dt.ToShortDateString()} {dt.ToLongTimeString()}";
        }

        #region Messaging

        /// <summary>
        /// Sends whatever waits in the outbound queue through ProcessOutboundMessages2. When
        /// OutboundMessageHandlingEnabled is off it does nothing and still returns true, so callers
        /// cannot tell a skipped send from a successful one.
        /// </summary>
        public bool ProcessOutboundMessages()
        {
            int count = 0;
            try
            {
                if (!OutboundMessageHandlingEnabled)
                {
                    return true;
                }
                // Option not to do an immediate call
                if (count > 0)
                {
                    System.Threading.Thread.Sleep(500);
                }
                return ProcessOutboundMessages2();
            }
            catch (Exception e)
            {
                return Failure("ProcessOutboundMessages", e);
            }
        }

        /// <summary>
        /// Works on client index 1 only. It asks how many items are waiting and, when there are
        /// none, returns true without calling ProcessSourceMessages; otherwise it processes them by
        /// calling ProcessSourceMessages with 0.
        /// </summary>
        private bool ProcessOutboundMessages2()
        {
            int noOfMessagesToProcess = 0;
            int outboundClientIndex = 1;
            try
            {
                if (!_clientList[outboundClientIndex].GetItemsAwaitingProcessing(
                    ref noOfMessagesToProcess
                    )
                   )
                {
                    return Failure("ProcessOutboundMessages2", "Cannot process source messages for Client [" + _clientList[outboundClientIndex].GetName() + "] with error [" + _clientList[outboundClientIndex].GetLastError() + "]");
                }
                if (noOfMessagesToProcess == 0)
                {
                    return true;
                }
                if (!_clientList[outboundClientIndex].ProcessSourceMessages(0))
                {
                    return Failure("ProcessOutboundMessages2", "Cannot process source messages for Outgoing Client with error: " + _clientList[outboundClientIndex].GetLastError());
                }
                return true;
            }
            catch (Exception e)
            {
                return Failure("ProcessOutboundMessages2", e);
            }
        }

        /// <summary>
        /// Stores in noOfMessagesToProcess the number of items waiting on the incoming client at
        /// index 0, or returns false if the client cannot report it.
        /// </summary>
        public bool GetNumberOfIncomingMessageSets(ref int noOfMessagesToProcess)
        {
            int incomingClientIndex = 0;
            try
            {
                if (!_clientList[incomingClientIndex].GetItemsAwaitingProcessing(ref noOfMessagesToProcess))
                {
                    return Failure("GetNumberOfIncomingMessageSets", "Cannot process source messages for Client [" + _clientList[incomingClientIndex].GetName() + "] with error: " + _clientList[incomingClientIndex].GetLastError());
                }
                return true;
            }
            catch (Exception e)
            {
                return Failure("GetNumberOfIncomingMessageSets", e);
            }

        }

        /// <summary>
        /// Makes the same call on the same client as GetNumberOfIncomingMessageSets, so both
        /// methods report the same number.
        /// </summary>
        public bool GetNumberOfIncomingMessages(ref int noOfMessagesToProcess)
        {
            int incomingClientIndex = 0;
            try
            {
                if (!_clientList[incomingClientIndex].GetItemsAwaitingProcessing(ref noOfMessagesToProcess))
                {
                    return Failure("GetNumberOfIncomingMessages", "Cannot process source messages for Client [" + _clientList[incomingClientIndex].GetName() + "] with error: " + _clientList[incomingClientIndex].GetLastError());
                }
                return true;
            }
            catch (Exception e)
            {
                return Failure("GetNumberOfIncomingMessages", e);
            }
        }

        /// <summary>
        /// Processes numMessageSetsToProcess inbound sets in turn, each through the same steps:
        /// load the source set, process its messages with retries, send queued outbound messages,
        /// then commit the portal source items and clear the incoming client's outbound queue. If
        /// any set handled a job message, the job space is reloaded once at the end.
        /// noOfMessageSetsProcessed is written only on success and then equals the requested count.
        /// </summary>
        public bool ProcessInboundMessageSets(int numMessageSetsToProcess, ref int noOfMessageSetsProcessed, ref bool atLeastOneJobMessage)
        {

            int setRetryLimit;
            int setRetry;
            int incomingClientIndex = 0;

            try
            {
                // With StopProcessingOnErrorIncoming set, each set gets a single attempt.
                setRetryLimit = 1;
                if (!StopProcessingOnErrorIncoming)
                {
                    setRetryLimit = 3;	// If we don't stop processing when there's an error, but we go and process the next set of messages then retry !
                }

                int i = 0;

                // The flag is cleared only here, before the loop, so once any set reports a job
                // message it stays true for the rest of the call.
                atLeastOneJobMessage = false;

                for (i = 0; i < numMessageSetsToProcess; i++)
                {
                    // Process Source Messages
                    if (!ProcessInboundSourceMessageSet())
                    {
                        return Failure("ProcessInboundMessageSets", GetLastError());
                    }

                    // Process All Messages
                    for (setRetry = 0; setRetry < setRetryLimit; setRetry++)
                    {
                        // Each failed attempt is reported and followed by a five second pause, the
                        // last attempt included. With a limit of 3, failures on attempts 1 and 2
                        // and success on attempt 3 break out with setRetry at 2; three failures
                        // leave setRetry at 3.
                        if (ProcessInboundMessageSet(i, numMessageSetsToProcess, ref atLeastOneJobMessage))
                        {
                            break;
                        }
                        else
                        {
                            ReportMessagingError("Failed to process message set #" + (i + 1) + " (on attempt " + (setRetry + 1) + " of " + setRetryLimit + ") with error: " + GetLastError());
                            // Pause before retrying
                            System.Threading.Thread.Sleep(5000);
                        }
                    }
                    // setRetry reaches the limit only when no attempt broke out of the loop. With
                    // StopProcessingOnErrorIncoming clear, a set that failed every attempt is
                    // passed over, and the steps below still send, commit and clear it.
                    if ((setRetry == setRetryLimit) && (StopProcessingOnErrorIncoming)) // ie failed
                    {
                        return Failure("ProcessInboundMessageSets", GetLastError());
                    }

                    // Now Process Any Immediates (send Aborts - 'Job Action Raise' messages - Retry if required and log the error) 
                    if (!ProcessOutboundMessages())
                    {
                        string errorMessage = "Failed to process outbound queue with error: " + GetLastError();
                        // An outbound failure ends the run only when StopProcessingOnErrorIncoming
                        // is set; otherwise it is reported and the set is still committed and
                        // cleared.
                        if (StopProcessingOnErrorIncoming)
                        {
                            return Failure("ProcessInboundMessageSets", errorMessage);
                        }
                        ReportMessagingError(errorMessage);
                    }

                    // Clear the set of messages from the messenger
                    if (!_clientList[incomingClientIndex].CommitPortalSourceItems())
                    {
                        // Committing the portal source items is required even in the lenient mode;
                        // a failure here ends the whole run whatever StopProcessingOnErrorIncoming
                        // says.
                        return Failure("ProcessInboundMessageSets", "Failed to delete Portal Inbox rows for Incoming Client with error: " + _busLogic.GetLastError());
                    }

                    // Clear The Outbound Queue
                    if (!_clientList[incomingClientIndex].ClearOutboundQueue())
                    {
                        // The incoming client's outbound queue is cleared after each set, so the
                        // next set's messages are not mixed with this one's.
                        return Failure("ProcessInboundMessageSets", "Cannot clear outbound queue after all processing for Incoming Client with error: " + _clientList[incomingClientIndex].GetLastError());
                    }
                }

                // Reload Job Space (Only if we've updated a Job/Template)
                if (atLeastOneJobMessage && !_busLogic.ReloadJobSpace())
                {
                    // The reload runs at most once per call, after every set, and its failure is
                    // treated like an outbound failure: fatal only when
                    // StopProcessingOnErrorIncoming is set.
                    string errorMessage = "Failed to reload job space after update job/template with error: " + _busLogic.GetLastError();
                    if (StopProcessingOnErrorIncoming)
                    {
                        return Failure("ProcessInboundMessageSets", errorMessage);
                    }
                    ReportMessagingError(errorMessage);
                }

                // Positive Result
                noOfMessageSetsProcessed = numMessageSetsToProcess;
                return true;
            }
            catch (Exception e)
            {
                return Failure("ProcessInboundMessageSets", e);
            }

        }

        /// <summary>
        /// Loads the next source message set into the incoming client at index 0 by calling
        /// ProcessSourceMessages with 1. When that fails, the error is reported and
        /// DeletePortalSourceItems(1) is called; the method still returns true in that case as long
        /// as the delete succeeds, so the caller carries on with whatever the client then holds.
        /// Only a failed delete or an exception gives false.
        /// </summary>
        public bool ProcessInboundSourceMessageSet()
        {
            int incomingClientIndex = 0;

            try
            {
                if (!_clientList[incomingClientIndex].ProcessSourceMessages(1))
                {
                    ReportMessagingError("Failed to process source messages for Incoming Client with error: " + _clientList[incomingClientIndex].GetLastError());

                    if (!_clientList[incomingClientIndex].DeletePortalSourceItems(1))
                    {
                        return Failure("ProcessInboundSourceMessageSet", _clientList[incomingClientIndex].GetLastError());
                    }
                }

                return true;

            }
            catch (Exception e)
            {
                return Failure("ProcessInboundSourceMessageSet", e);
            }

        }

        /// <summary>
        /// Runs every message of the current set, read from the incoming client's outbound message
        /// list, through ProcessReceivedMessage. With StopProcessingOnErrorIncoming set, one
        /// transaction covers the whole set, and the first failing message clears the queue, rolls
        /// everything back, sends queued outbound messages and returns false. With it clear, each
        /// message gets its own transaction, committed on success or rolled back and reported on
        /// failure, and the loop moves on. The set index and set count are used only for the
        /// progress report.
        /// </summary>
        public bool ProcessInboundMessageSet(int currentMessageSetIndex, int numMessageSetsToProcess, ref bool atLeastOneJobMessage)
        {
            int numMessages;
            int messageIndex;
            int incomingClientIndex = 0;
            bool jobMessage = false;
            string errorMessage = "";

            try
            {
                // Get the number of messages in the message set
                numMessages = _clientList[incomingClientIndex].GetNoOfOutboundMessages();
                // An empty set returns before any transaction is begun, so nothing is left to
                // commit or roll back.
                if (numMessages == 0)
                {
                    // No errors, & no messages to process
                    return true;
                }

                // Begin a messaging transaction
                if (StopProcessingOnErrorIncoming && !_busLogic.BeginMessageProcessingTransaction("ProcessInboundMessageSet"))
                {
                    // In whole-set mode the transaction is begun once, before the first message,
                    // and stays open until the commit after the loop.
                    return Failure("ProcessInboundMessageSet", "Failed to begin message processing transaction with error: " + _busLogic.GetLastError());
                }

                // Process All Messages
                for (messageIndex = 0; messageIndex < numMessages; messageIndex++)
                {
                    // Begin a messaging transaction
                    if (!StopProcessingOnErrorIncoming && !_busLogic.BeginMessageProcessingTransaction("ProcessInboundMessageSet"))
                    {
                        // In per-message mode a fresh transaction is begun for every message;
                        // failing to begin one ends the set with false.
                        return Failure("ProcessInboundMessageSet", "Failed to begin message processing transaction with error: " + _busLogic.GetLastError());
                    }

                    // jobMessage is reset for each message, and atLeastOneJobMessage is raised
                    // before the result is checked, so even a failed job message can trigger the
                    // job space reload.
                    jobMessage = false;
                    bool result = ProcessReceivedMessage(_clientList[incomingClientIndex].GetOutboundMessage(messageIndex), ref jobMessage);

                    // Progress uses one-based numbers: the third message of the second set is
                    // reported as message 3 of numMessages in set 2 of numMessageSetsToProcess.
                    ReportSingleMessageProcessed(currentMessageSetIndex + 1, numMessageSetsToProcess, messageIndex + 1, numMessages);

                    if (jobMessage)
                    {
                        atLeastOneJobMessage = true;
                    }

                    if (!result)
                    {
                        errorMessage = "Failed to process incoming message #" + (messageIndex + 1) + " with error: " + GetLastError();
                        // Cancel all messages that were (NOT YET) in the current message set
                        if (StopProcessingOnErrorIncoming == true)
                        {
                            // Each cleanup step appends to errorMessage when it fails but never
                            // stops the next one, so the rollback and the outbound send are still
                            // attempted after a failed queue clear.
                            if (!_clientList[incomingClientIndex].ClearOutboundQueue())
                            {
                                errorMessage += ", then failed to clear outbound queue with error: " + _clientList[incomingClientIndex].GetLastError();
                            }

                            // Rollback the service transactions
                            if (!_busLogic.RollbackMessageProcessingTransaction("ProcessInboundMessageSet"))
                            {
                                errorMessage += ", then failed to Rollback Message Processing Transaction with error: " + _busLogic.GetLastError();
                            }


                            // Raise any errors or messages that have been generated on failure - they will be inserted into the queue and ProcessOutboundMessages will start the sending
                            if (!ProcessOutboundMessages())
                            {
                                errorMessage += ", then failed to Process Outbound Messages with error: " + GetLastError();
                            }
                            // See if we can report the fatal error as well, or pass it back through the dll
                            return Failure("ProcessInboundMessageSet", errorMessage);

                        }
                        else
                        {
                            // We have ignored any errors in processing a single message and so carry on !
                            if (!_busLogic.RollbackMessageProcessingTransaction("ProcessInboundMessageSet"))
                            {
                                errorMessage += ", then failed to Rollback Message Processing Transaction with error: " + _busLogic.GetLastError();
                            }
                            // In per-message mode the failure, plus any rollback failure, is only
                            // reported; the loop continues with the next message and its own
                            // transaction.
                            ReportMessagingError(errorMessage);
                        }


                    }
                    else if (!StopProcessingOnErrorIncoming)
                    {
                        // Commit the service transactions
                        if (!_busLogic.CommitMessageProcessingTransaction("ProcessInboundMessageSet"))
                        {
                            // A failed commit ends the set with false even in per-message mode,
                            // where message failures do not; a rollback is tried first and its
                            // failure appended to the text.
                            errorMessage = "Failed to Commit Message Processing Transaction with error: " + _busLogic.GetLastError();
                            if (!_busLogic.RollbackMessageProcessingTransaction("ProcessInboundMessageSet"))
                            {
                                errorMessage += ", then failed to Rollback Message Processing Transaction with error: " + _busLogic.GetLastError();
                            }
                            // See if we can report the fatal error as well, or pass it back through the dll
                            return Failure("ProcessInboundMessageSet", errorMessage);

                        }
                    }
                } // for (messageIndex = 0; messageIndex < numMessages; messageIndex++)

                // The single whole-set transaction is committed only here, after every message
                // succeeded; a failed commit is rolled back and returned as a failure.
                if (StopProcessingOnErrorIncoming)
                {
                    // Commit the service transactions
                    if (!_busLogic.CommitMessageProcessingTransaction("ProcessInboundMessageSet"))
                    {
                        string commitErrorMessage = "Failed to Commit Message Processing Transaction with error: " + _busLogic.GetLastError();
                        if (!_busLogic.RollbackMessageProcessingTransaction("ProcessInboundMessageSet"))
                        {
                            commitErrorMessage += ", then failed to Rollback Message Processing Transaction with error: " + _busLogic.GetLastError();
                        }
                        // See if we can report the fatal error as well, or pass it back through the dll
                        return Failure("ProcessInboundMessageSet", commitErrorMessage);

                    }
                }
                // Everything was processed without error
                return true;
            }
            catch (Exception e)
            {
                return Failure("ProcessInboundMessageSet", e);
            }
        }

        /// <summary>
        /// Reads the module reference and message reference from the first two fields of the header
        /// record and passes them, with the message, to ProcessiJob2ServerMessage. A missing header
        /// or header field gives a named failure instead of an exception. jobMessage is cleared
        /// first and left for the handler to set.
        /// </summary>
        private bool ProcessReceivedMessage(Message messageToProcess, ref bool jobMessage)
        {
            try
            {
                jobMessage = false;

                Record header = messageToProcess.GetRecord(0);
                if (header == null)
                {
                    return Failure("ProcessReceivedMessage", "Header is missing");
                }
                Field headerField1 = header.GetField(0);
                if (headerField1 == null)
                {
                    return Failure("ProcessReceivedMessage", "Header is missing first field");
                }
                Field headerField2 = header.GetField(1);
                if (headerField2 == null)
                {
                    return Failure("ProcessReceivedMessage", "Header is missing second field");
                }

                // Both values are cast to string, so a field holding another type throws and ends
                // in a false result through the catch.
                string messageModuleRef = (string)headerField1.GetFieldValue();
                string messageRef = (string)headerField2.GetFieldValue();

                // The module number is the text after the first '-' up to any next one, parsed as
                // an integer: "AB-12" and "AB-12-3" both give 12. A reference without '-' throws
                // an index exception and a non-numeric part a format exception, and both are
                // caught below.
                int moduleNo = int.Parse(messageModuleRef.Split('-')[1]);

                if (!ProcessiJob2ServerMessage(moduleNo, messageRef, messageToProcess, ref jobMessage))
                {
                    // The failure text carries the whole module reference, so the error shows
                    // which message type could not be handled.
                    return Failure("ProcessReceivedMessage", "Failed to process '" + messageModuleRef + "' message with error: " + GetLastError());
                }

                return true;
            }
            catch (Exception e)
            {
                return Failure("ProcessReceivedMessage", e);
            }
        }
        #endregion

        #endregion
    }
}
