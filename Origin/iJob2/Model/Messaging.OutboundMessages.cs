/*
 * Builds the outbound side of the messaging layer: it sets up the inbound and outbound clients,
 * registers outbound template translations, and queues messages on the holding-area client. A
 * completed job flows from CreateAllCompleteJobMessages to CreateCompleteJobMessage, which gathers
 * header, detail and, from V02 on, action records into one RecordArray before wrapping them in a
 * Message and adding it with AddInboundMessage. Message numbers are enum values plus one, and
 * template names are a module ID joined to that number padded to three digits. Apart from the
 * constructor, which throws, failures go through Failure and come back as a bool, with the text
 * available from GetLastError.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Description;
using Origin.GenLib;
using Origin.iSite;
using Origin.iSite.Messaging;
using Origin.iSite.Messaging.DataAccess;

namespace Origin.iJob2.Model
{
    public partial class Messaging
    {
        /// <summary>
        /// Every entry in these version tables is the same "1-00" string.
        /// </summary>
        string[] incomingVersions = {"1-00","1-00","1-00","1-00","1-00","1-00","1-00","1-00","1-00","1-00","1-00","1-00","1-00","1-00","1-00","1-00","1-00","1-00","1-00","1-00","1-00","1-00","1-00","1-00","1-00"};
        string[] outgoingVersions = {"1-00","1-00","1-00","1-00","1-00","1-00","1-00","1-00","1-00","1-00","1-00","1-00","1-00","1-00","1-00","1-00","1-00","1-00","1-00","1-00","1-00","1-00","1-00","1-00","1-00","1-00"};
        string[] incomingLocalVersions = {"1-00","1-00","1-00","1-00","1-00","1-00","1-00","1-00"};
        string[] outgoingLocalVersions = {"1-00"};

        //The default value tells iSite to stop processing messages in the queue if one fails
        public bool StopProcessingOnErrorIncoming = true;

        //----------------------------------------------------------------------------------------------
        public Messaging(BusLogicCore newBusLogic, string SourcePath, string SourceProcessedFilesPath, IWP7PortalAccess portalAccess)
        {
            // The empty client list is built before either client is created, because every later
            // method here reaches a client by indexing _clientList with a ClientType or
            // OutboundHoldingAreaClientIndex.
            _busLogic = newBusLogic;
            _clientList = new ClientArray();

            //Create the clients
            if (!CreateInboundClient(SourcePath,SourceProcessedFilesPath, portalAccess))
            {
                // The inbound client is created first, so if it fails the outbound client is never
                // attempted; either failure aborts construction with a SystemException carrying
                // the last recorded error text.
                throw new System.SystemException("Cannot construct Inbound Client with error: " + GetLastError());
            }

            if (!CreateOutboundClient(portalAccess))
            {
                throw new System.SystemException("Cannot construct Outbound Client with error : " + GetLastError());
            }
        }

        //----------------------------------------------------------------------------------------------
        public MessagingErrorEventHandler MessagingErrorEventHandler
        {
            // A single delegate is stored, so the setter replaces any handler assigned before
            // rather than adding to it.
            get { return _messagingErrorHandler; }
            set { _messagingErrorHandler = value; }
        }//_________________________________________________________________________________

        //----------------------------------------------------------------------------------------------
        private void ReportMessagingError(string errorMessage)
        {
            //If there is a handler for this event then fire it.
            if (_messagingErrorHandler != null)
            {
                // With no handler assigned, the error text is dropped without any other report.
                _messagingErrorHandler(this, new IMSErrorEventArgs(errorMessage));
            }
        }//_________________________________________________________________________________

        //----------------------------------------------------------------------------------------------
        public SingleMessageProcessedEventHandler SingleMessageProcessedEventHandler
        {
            // Like the error handler, this holds one delegate and the setter overwrites it.
            get { return _singleMessageProcessedHandler; }
            set { _singleMessageProcessedHandler = value; }
        }//_________________________________________________________________________________

        //----------------------------------------------------------------------------------------------
        private void ReportSingleMessageProcessed(int currentMessageSet, int totalMessageSets, 
                                                    int currentMessageInSet, int totalMessagesInSet)
        {
            //If there is a handler for this event then fire it.
            if (_singleMessageProcessedHandler != null)
            {
                // The four counters go to the handler unchanged, so their base and ranges are
                // whatever the caller passes in.
                _singleMessageProcessedHandler(this, 
                                               new IMSSingleMessageProcessedEventArgs(currentMessageSet, 
                                                                                      totalMessageSets,
                                                                                      currentMessageInSet, 
                                                                                      totalMessagesInSet));
            }
        }//_________________________________________________________________________________

        //----------------------------------------------------------------------------------------------
        private bool CreateOutboundMessageTranslations(ClientType clientType)
        {
            // An exception from any AddOutboundTranslation call ends the sequence there, so
            // translations added before it stay registered on the client.
            try
            {
                // The enum value is used directly as the list index, so the ClientType order must
                // match the order in which the clients were put into _clientList.
                Client client = _clientList[(int)clientType];

                AddOutboundTranslation(client, GetMessageNoFromMessageType(OMNumbers.AckJobItem), "iJob2 Job Item Acknowledgement");
                AddOutboundTranslation(client, GetMessageNoFromMessageType(OMNumbers.AckList), "iJob2 List Acknowledgement");
                AddOutboundTranslation(client, GetMessageNoFromMessageType(OMNumbers.AckJob), "iJob2 Job Acknowledgement");
                AddOutboundTranslation(client, GetMessageNoFromMessageType(OMNumbers.AckCancelJob), "iJob2 Cancel Job Acknowledgement");
                AddOutboundTranslation(client, GetMessageNoFromMessageType(OMNumbers.AbortJob), "iJob2 Abort Job");
                AddOutboundTranslation(client, GetMessageNoFromMessageType(OMNumbers.CompleteJob), "iJob2 Complete Job");
                AddOutboundTranslation(client, GetMessageNoFromMessageType(OMNumbers.AckGroup), "iJob2 Acknowledge Update Group");
                AddOutboundTranslation(client, GetMessageNoFromMessageType(OMNumbers.AckAbortReason), "iJob2 Acknowledge Update Abort Reason");
                AddOutboundTranslation(client, GetMessageNoFromMessageType(OMNumbers.AckJobTemplate), "iJob2 Acknowledge Update Job Template");
                AddOutboundTranslation(client, GetMessageNoFromMessageType(OMNumbers.JobActionRaised), "iJob2 Job Action Raised");
                AddOutboundTranslation(client, GetMessageNoFromMessageType(OMNumbers.JobActionClosed), "iJob2 Job Action Closed");
                AddOutboundTranslation(client, GetMessageNoFromMessageType(OMNumbers.AckCloseJobAction), "iJob2 Acknowledge Close Job Action");
                AddOutboundTranslation(client, GetMessageNoFromMessageType(OMNumbers.AckRemoveJobTemplate), "iJob2 Acknowledge Remove Job Template");
                AddOutboundTranslation(client, GetMessageNoFromMessageType(OMNumbers.AckUpdateSettings), "iJob2 Acknowledge Update Settings");
                AddOutboundTranslation(client, GetMessageNoFromMessageType(OMNumbers.CompleteJobV01), "iJob2 Complete Job V01");
                AddOutboundTranslation(client, GetMessageNoFromMessageType(OMNumbers.AckJobForm), "iJob2 Acknowledge Job Form");
                AddOutboundTranslation(client, GetMessageNoFromMessageType(OMNumbers.AckNonconfCause), "iJob2 Acknowledge Nonconf Causes");
                AddOutboundTranslation(client, GetMessageNoFromMessageType(OMNumbers.AckNonconfResp), "iJob2 Acknowledge Nonconf Responsibilities");
                AddOutboundTranslation(client, GetMessageNoFromMessageType(OMNumbers.AckActionPriorities), "iJob2 Acknowledge Action Priorities");
                AddOutboundTranslation(client, GetMessageNoFromMessageType(OMNumbers.CompleteJobV02), "iJob2 Complete Job V02");
                AddOutboundTranslation(client, GetMessageNoFromMessageType(OMNumbers.CompleteJobV03), "iJob2 Complete Job V03");
                AddOutboundTranslation(client, GetMessageNoFromMessageType(OMNumbers.AbortJobV01), "iJob2 Abort Job V01");
                AddOutboundTranslation(client, GetMessageNoFromMessageType(OMNumbers.JobActionClosedV01), "iJob2 Job Action Closed V01");
                AddOutboundTranslation(client, GetMessageNoFromMessageType(OMNumbers.AckBasicListItem), "iJob2 Acknowledge Basic List Item");
                AddOutboundTranslation(client, GetMessageNoFromMessageType(OMNumbers.WorkflowStatusChange), "iJob2 Workflow Status Change");
                // This is the only translation taken from the DOMNumbers enum; all the others
                // above come from OMNumbers, and each number is one more than its enum value, so
                // an enum value of 0 maps to message number 1.
                AddOutboundTranslation(client, GetMessageNoFromMessageType(DOMNumbers.ConnectNow), "iJob2 Connect Now");

                return true;
            }
            catch (Exception e)
            {
                // Returns the result of Failure, which records the method name and the exception.
                return Failure("CreateOutboundMessageTranslations(): ", e);
            }
        }//_________________________________________________________________________________

        //----------------------------------------------------------------------------------------------
        private void AddOutboundTranslation(Client client, int messageNo, string description)
        {
            //Outbound messages keep the same message number
            client.AddTemplateTranslation(new TemplateTranslation(messageNo, description, messageNo, 0, TranslateAction.COPY));
        }//_________________________________________________________________________________

        //----------------------------------------------------------------------------------------------
        public bool ClearMessageQueue(ClientType clientType)
        {
            // The client type goes into the method name so that the error text shows which queue
            // could not be cleared.
            string methodName = "ClearMessageQueue(" + clientType.ToString() + "): ";
            try
            {
                int clientTypeAsInt = (int)clientType;
                if (!_clientList[clientTypeAsInt].ClearInboundQueue())
                {
                    // The client's own GetLastError text is passed on, so the caller sees the
                    // client-level reason through this class's GetLastError.
                    return Failure(methodName, _clientList[clientTypeAsInt].GetLastError());
                }
                return true; 
            }
            catch (Exception e)
            {
                return Failure(methodName, e);
            }
        }//_________________________________________________________________________________

        //----------------------------------------------------------------------------------------------
        public bool CreateConnectNowMessage()
        {
            try
            {
                // The template is looked up by name, and ConnectNow is a DOMNumbers value, so the
                // name uses the DCIS module ID; an enum value of 4, for example, gives
                // DCISModuleID + "-005".
                string templateName = GetModuleAndMessageNo(DOMNumbers.ConnectNow);
                Message template = _clientList[OutboundHoldingAreaClientIndex].GetMessageTemplate(templateName);
                if (template == null)
                {
                    // GetMessageTemplate returning null is reported as a failure here, instead of
                    // letting the field access below throw.
                    return Failure("CreateConnectNowMessage", "Cannot retrieve message template named '" + templateName + "' for outbound queue for Client[" + _clientList[OutboundHoldingAreaClientIndex].GetName() + "] with error [" + _clientList[OutboundHoldingAreaClientIndex].GetLastError());
                }

                // Fields 0 and 1 of the first record are reset on the template object returned by
                // the lookup, before the clone is taken from it.
                template.GetRecord(0).GetField(0).SetFieldValueToDefault();
                template.GetRecord(0).GetField(1).SetFieldValueToDefault();
                // A clone of the template is queued, not the template object that
                // GetMessageTemplate returned.
                if (!_clientList[OutboundHoldingAreaClientIndex].AddInboundMessage(template.Clone()))
                {
                    return Failure("CreateConnectNowMessage", "Cannot add connect message to inbound queue for Client[" + _clientList[OutboundHoldingAreaClientIndex].GetName() + "] with error [" + _clientList[OutboundHoldingAreaClientIndex].GetLastError());
                }

                return true;
            }
            catch(Exception e)
            {
                return Failure("CreateConnectNowMessage", e);
            }
        }//_________________________________________________________________________________

        //----------------------------------------------------------------------------------------------
        public bool CreateAllCompleteJobMessages(Job job, List<JobAction> jobActions, iJob2Settings.CompleteJobMessageVersion completeJobMessageVersion, ref List<PPIItem> sendReferences)
        {
            try
            {
                // The caller's list is always replaced by a new one, so references passed in are
                // discarded; on failure the list still holds the items added so far.
                sendReferences = new List<PPIItem>();
                // The job-complete reference is keyed by the job code and is added before any
                // message is built, so it is present even if building the message fails.
                sendReferences.Add(new PPIItem(PPIType.JobComplete, job.GetJobHeader().GetCode()));

                // The complete-job message is queued before any action messages, so it is already
                // on the holding-area client if a later step fails.
                if (!CreateCompleteJobMessage(job, jobActions, completeJobMessageVersion))
                {
                    return Failure("CreateAllCompleteJobMessages", GetLastError());
                }

                // Only V01 sends job actions as separate raise-action messages, because
                // CreateCompleteJobMessage leaves action records out of a V01 message; from V02
                // on, the actions travel inside the complete-job message.
                if (completeJobMessageVersion == iJob2Settings.CompleteJobMessageVersion.V01 
                    && !CreateRaiseJobActionMessages(job, jobActions, ref sendReferences))
                {
                    // The Outbound client's queue is cleared before the failure is reported, and
                    // the result of the clear is not checked.
                    ClearMessageQueue(ClientType.Outbound);
                    return Failure("CreateAllCompleteJobMessages", GetLastError());
                }

                return true;
            }
            catch(Exception e)
            {
                return Failure("CreateAllCompleteJobMessages", e);
            }
        }//_________________________________________________________________________________

        //----------------------------------------------------------------------------------------------
        public bool CreateCompleteJobMessage(Job job, List<JobAction> jobActions, iJob2Settings.CompleteJobMessageVersion msgVersion)
        {
            try
            {
                // The template is looked up by message number; the OMNumbers value comes from
                // GetCompleteJobOMNumber for the requested version, so each version reads its own
                // template layout.
                Message template = _clientList[OutboundHoldingAreaClientIndex].GetMessageTemplate(GetMessageNoFromMessageType(GetCompleteJobOMNumber(msgVersion)));
                
                // Records are gathered in order: message header, job header, one record per job
                // detail, then action records for V02 and later.
                RecordArray records = new RecordArray();
                // If the template lookup returned null, the record-building call throws inside its
                // own try block and reports through Failure, so a missing template ends up on this
                // failure path.
                if(!AddCompleteJobHeaderAndDetailRecords(template, job, msgVersion, ref records))
                {
                    return Failure("CreateCompleteJobMessage", GetLastError());
                }

                // V01 carries no action records here; CreateAllCompleteJobMessages sends them as
                // separate messages for that version.
                if (msgVersion != iJob2Settings.CompleteJobMessageVersion.V01)
                {
                    if (!AddCompleteJobActionRecords(template, job.GetJobHeader().GetCode(), jobActions, ref records, msgVersion))
                    {
                        return Failure("CreateCompleteJobMessage", GetLastError());
                    }
                }

                // The number, the module-and-number name and the template are all derived from the
                // same version-specific OMNumbers value, and the name uses the client module ID.
                Message msg = new Message(GetMessageNoFromMessageType(GetCompleteJobOMNumber(msgVersion)), GetModuleAndMessageNo(GetCompleteJobOMNumber(msgVersion)), "Completed Job", 1, 1, records);
                // The portal destination from the settings is set as the message's user name.
                msg.SetUserName(_busLogic.iJob2Settings.portalDestination);

                // The finished message goes onto the holding-area client with AddInboundMessage;
                // if adding fails, the records built so far are dropped with the local array.
                if (!_clientList[OutboundHoldingAreaClientIndex].AddInboundMessage(msg))
                {
                    return Failure("CreateCompleteJobMessage", "Cannot add Complete Job message to inbound queue for Client[" + _clientList[OutboundHoldingAreaClientIndex].GetName() + "] with error [" + _clientList[OutboundHoldingAreaClientIndex].GetLastError());
                }
                return true;
            }
            catch(Exception e)
            {
                return Failure("CreateCompleteJobMessage", e);
            }
        }//_________________________________________________________________________________

        //----------------------------------------------------------------------------------------------
        public bool AddCompleteJobHeaderAndDetailRecords(Message completeMessageTemplate, Job job, iJob2Settings.CompleteJobMessageVersion completeJobMessageVersion, ref RecordArray recordBuffer)
        {
            // Each failed field write returns at once through Failure with the record's error,
            // leaving recordBuffer holding only the records added before the failure.
            const string methodName = "AddCompleteJobHeaderAndDetailRecords";
            try
            {
                //Message header record
                Record record = completeMessageTemplate.GetRecord(0).Clone();
                // Record 0 of the template is the message header; only fields 0 and 1 are reset to
                // their defaults, and the rest keep the cloned template values.
                record.GetField(0).SetFieldValueToDefault();
                record.GetField(1).SetFieldValueToDefault();
                recordBuffer.Add(record.Clone());

                //Job header record
                record = completeMessageTemplate.GetRecord(1).Clone();
                // Record 1 is the job header, and field 0 is reset to its default while fields 1
                // to 20 are filled from the JobHeader in a fixed positional order.
                record.GetField(0).SetFieldValueToDefault();
                JobHeader header = job.GetJobHeader();
                string jobCode = header.GetCode();

                if (!record.SetFieldValueFromString(1, header.GetVersionID())) return Failure(methodName, record.GetLastError());
                if (!record.SetFieldValueFromString(2, jobCode)) return Failure(methodName, record.GetLastError());
                // The status is always written as Completed, whatever status the header currently
                // holds.
                if (!record.SetFieldValueFromString(3, JobHeader.GetStatusCodeFromJobStatus(JobHeader.JobStatus.Completed))) return Failure(methodName, record.GetLastError());
                if (!record.SetFieldValueFromString(4, header.GetStatusNotes())) return Failure(methodName, record.GetLastError());
                if (!record.SetFieldValueFromString(5, header.GetWorkType())) return Failure(methodName, record.GetLastError());

                // The boolean flag goes out as text, "1" or "0".
                int filledJobFlag = header.GetFilledJobFlag() ? 1 : 0;
                if (!record.SetFieldValueFromString(6, filledJobFlag.ToString())) return Failure(methodName, record.GetLastError());
                // ToShortDateString follows the current culture, so the text sent depends on the
                // machine's regional settings.
                if (!record.SetFieldValueFromString(7, header.GetProposedDate().ToShortDateString())) return Failure(methodName, record.GetLastError());

                string timeOfDayCode = header.GetTimeOfDayCode();
                // A missing time-of-day code is sent as an empty string.
                if (timeOfDayCode == null)
                {
                    timeOfDayCode = "";
                }
                if (!record.SetFieldValueFromString(8, timeOfDayCode)) return Failure(methodName, record.GetLastError());
                if (!record.SetFieldValueFromString(9, header.GetProjectNo())) return Failure(methodName, record.GetLastError());
                if (!record.SetFieldValueFromString(10, header.GetSubProjectNo())) return Failure(methodName, record.GetLastError());
                if (!record.SetFieldValueFromString(11, header.GetDeveloperName())) return Failure(methodName, record.GetLastError());
                if (!record.SetFieldValueFromString(12, header.GetSiteAddress1())) return Failure(methodName, record.GetLastError());
                if (!record.SetFieldValueFromString(13, header.GetSiteAddress2())) return Failure(methodName, record.GetLastError());
                if (!record.SetFieldValueFromString(14, header.GetHouseName())) return Failure(methodName, record.GetLastError());
                if (!record.SetFieldValueFromString(15, header.GetUserField1())) return Failure(methodName, record.GetLastError());
                if (!record.SetFieldValueFromString(16, header.GetAddress1())) return Failure(methodName, record.GetLastError());
                if (!record.SetFieldValueFromString(17, header.GetAddress2())) return Failure(methodName, record.GetLastError());
                if (!record.SetFieldValueFromString(18, header.GetExtraInfo())) return Failure(methodName, record.GetLastError());
                if (!record.SetFieldValueFromString(19, GetLongDateAndTimeString(header.GetStartTime()))) return Failure(methodName, record.GetLastError());
                if (!record.SetFieldValueFromString(20, GetLongDateAndTimeString(header.GetFinishTime()))) return Failure(methodName, record.GetLastError());

                // V01 does not write field 21, so it keeps the cloned template value; later
                // versions send the finish GPS text, or an empty string when no GPS is recorded.
                if (completeJobMessageVersion != iJob2Settings.CompleteJobMessageVersion.V01)
                {
                    string finishGPS = "";
                    if (header.GetFinishGPS() != null)
                    {
                        finishGPS = header.GetFinishGPS().GetDataAsString();
                    }
                    if (!record.SetFieldValueFromString(21, finishGPS)) return Failure(methodName, record.GetLastError());
                }

                // Field 22 is only written from V03 on; this relies on the version enum
                // being ordered from oldest to newest.
                if (completeJobMessageVersion >= iJob2Settings.CompleteJobMessageVersion.V03
                    && !record.SetFieldValueFromString(22, "NoLogin"))
                {
                    return Failure(methodName, record.GetLastError());
                }
                // The header is added as a clone, so the same record variable can take on a new
                // clone for each detail without touching the record already added.
                recordBuffer.Add(record.Clone());

                //Job detail records
                int detailCount = job.GetJobDetailsCount();
                // One jobItem variable is reused by reference for every detail; each lookup
                // overwrites it, and a failed lookup returns before the stale value could be used.
                JobItem jobItem = null;
                for (int detailIndex = 0; detailIndex < detailCount; detailIndex++)
                {
                    // Each detail gets a fresh clone of template record 2, so no values carry over
                    // from one detail record to the next.
                    record = completeMessageTemplate.GetRecord(2).Clone();
                    JobDetail detail = job.GetJobDetail(detailIndex);
                    if (!_busLogic.GetJobItemFromJobDetail(detail, ref jobItem))
                    {
                        // The detail number in the message is one-based, so the detail at index 0
                        // is reported as #1.
                        return Failure(methodName, "Failed to retrieve job item for Job Detail #" + (detailIndex + 1).ToString() + " with error: " + _busLogic.GetLastError());
                    }

                    if (!record.GetField(0).SetFieldValueToDefault()) return Failure(methodName, record.GetLastError());
                    if (!record.SetFieldValueFromString(1, jobCode)) return Failure(methodName, record.GetLastError());
                    if (!record.SetFieldValueFromString(2, jobItem.GetCode())) return Failure(methodName, record.GetLastError());
                    if (!record.SetFieldValueFromString(3, detail.GetMandatoryString())) return Failure(methodName, record.GetLastError());
                    if (!record.SetFieldValueFromString(4, detail.GetMinValue())) return Failure(methodName, record.GetLastError());
                    if (!record.SetFieldValueFromString(5, detail.GetMaxValue())) return Failure(methodName, record.GetLastError());
                    if (!record.SetFieldValueFromString(6, jobItem.GetItemTypeAsString())) return Failure(methodName, record.GetLastError());

                    //Only send a value if the detail's dependant criteria have been met
                    bool criteriaMet = false;
                    bool checkSucceeded;
                    // The first detail is checked with DependantCriteriaMet and every later one
                    // with DependantCriteriaMetIterative; both report their outcome through
                    // criteriaMet, and a false return from the check itself aborts the whole
                    // build.
                    if (detailIndex == 0)
                    {
                        checkSucceeded = _busLogic.DependantCriteriaMet(job, detailIndex, ref criteriaMet);
                    }
                    else
                    {
                        checkSucceeded = _busLogic.DependantCriteriaMetIterative(job, detailIndex, ref criteriaMet);
                    }
                    if (!checkSucceeded)
                    {
                        return Failure(methodName, "DependantCriteriaMet() for detail #" + (detailIndex + 1).ToString() + " failed");
                    }

                    // When the criteria are not met, valueBytes stays null and that null is handed
                    // to field 7, so the detail record is still sent but without a value.
                    byte[] valueBytes = null;
                    if (criteriaMet)
                    {
                        // Photograph details have their bytes loaded into the detail first, so
                        // that GetFieldValueAsByteArray below returns the image data.
                        if (jobItem.GetItemType() == JobItem.ItemType.Photograph)
                        {
                            if (!_busLogic.GetPhotographJobDetailValue(detail))
                            {
                                return Failure(methodName, "Failed to retrieve 'Photo' Job Detail bytes for Detail with ID " + detail.GetID().ToString() + ", with error: " + _busLogic.GetLastError());
                            }
                        }
                        valueBytes = detail.GetFieldValueAsByteArray();
                    }

                    Origin.GenLib.Field valueField = record.GetField(7);
                    // Field 7 takes raw bytes instead of a string, so it reports errors through
                    // the field object and not the record.
                    if (!valueField.SetFieldValueFromByte(valueBytes)) return Failure(methodName, valueField.GetLastError());
                    if (!record.SetFieldValueFromString(8, detail.GetNotes())) return Failure(methodName, record.GetLastError());

                    if (completeJobMessageVersion >= iJob2Settings.CompleteJobMessageVersion.V03 && !detail.ValueLastChangedIsNull())
                    {
                        // The change time is only sent from V03 on and only when a
                        // change time is recorded; otherwise field 9 keeps whatever value the
                        // cloned template record holds.
                        if (!record.SetFieldValueFromString(9, detail.GetValueLastChanged().ToString("dd/MM/yyyy HH:mm:ss"))) return Failure(methodName, record.GetLastError());
                    }

                    // The record is added directly, without a further clone, because a fresh clone
                    // is taken for each detail at the start of the loop.
                    recordBuffer.Add(record);
                }

                // Zero job details is not an error: the buffer then holds just the two header
                // records.
                return true;
            }
            catch (Exception e)
            {
                return Failure(methodName, e);
            }
        }//_________________________________________________________________________________

        #region Transformations

        //----------------------------------------------------------------------------------------------
        private int GetMessageNoFromMessageType(IMNumbers messageNumber)
        {
            // All four overloads share CommonGetMessageNoFromMessageType, so the enum type only
            // affects which module ID the GetModuleAndMessageNo overloads choose.
            return CommonGetMessageNoFromMessageType((int)messageNumber);
        }//_________________________________________________________________________________

        //----------------------------------------------------------------------------------------------
        private int GetMessageNoFromMessageType(OMNumbers messageNumber)
        {
            return CommonGetMessageNoFromMessageType((int)messageNumber);
        }//_________________________________________________________________________________

        //----------------------------------------------------------------------------------------------
        private int GetMessageNoFromMessageType(DIMNumbers messageNumber)
        {
            return CommonGetMessageNoFromMessageType((int)messageNumber);
        }//_________________________________________________________________________________

        //----------------------------------------------------------------------------------------------
        private int GetMessageNoFromMessageType(DOMNumbers messageNumber)
        {
            return CommonGetMessageNoFromMessageType((int)messageNumber);
        }//_________________________________________________________________________________

        //----------------------------------------------------------------------------------------------
        private int CommonGetMessageNoFromMessageType(int messageType)
        {
            //The 1 is because message numbers start at 1
            return messageType + 1;
        }//_________________________________________________________________________________

        //----------------------------------------------------------------------------------------------
        private int GetTemplateID(DOMNumbers messageNumber)
        {
            //DCIS reserves the first 24 template IDs and then we add one because 
            //message type numbers start at one
            return ((int)messageNumber) + 24 + 1;
        }//_________________________________________________________________________________

        //----------------------------------------------------------------------------------------------
        private string GetModuleAndMessageNo(IMNumbers messageType)
        {
            // IMNumbers use the server module ID, OMNumbers the client module ID, and both
            // DIMNumbers and DOMNumbers the DCIS module ID.
            return CommonGetModuleAndMessageNo(iJob2ServerModuleID, GetMessageNoFromMessageType(messageType));
        }//_________________________________________________________________________________

        //----------------------------------------------------------------------------------------------
        private string GetModuleAndMessageNo(OMNumbers messageType)
        {
            return CommonGetModuleAndMessageNo(iJob2ClientModuleID, GetMessageNoFromMessageType(messageType));
        }//_________________________________________________________________________________

        //----------------------------------------------------------------------------------------------
        private string GetModuleAndMessageNo(DIMNumbers messageType)
        {
            return CommonGetModuleAndMessageNo(DCISModuleID, GetMessageNoFromMessageType(messageType));
        }//_________________________________________________________________________________

        //----------------------------------------------------------------------------------------------
        private string GetModuleAndMessageNo(DOMNumbers messageType)
        {
            return CommonGetModuleAndMessageNo(DCISModuleID, GetMessageNoFromMessageType(messageType));
        }//_________________________________________________________________________________

        //----------------------------------------------------------------------------------------------
        private string CommonGetModuleAndMessageNo(string moduleID, int messageNumber)
        {
            // "D3" sets a minimum of three digits, so message number 7 becomes "-007", while 1234
            // stays "-1234" with no truncation.
            return moduleID + "-" + messageNumber.ToString("D3");
        }//_________________________________________________________________________________

        public static string GetAcknowledgementTypeString(AcknowledgementTypes ackType)
        {
            // The enum value indexes the static string array directly, so the array order must
            // match the enum order, and a value outside the array's range throws
            // IndexOutOfRangeException.
            return acknowledgementTypeStrings[(int)ackType];
        }//_________________________________________________________________________________

        #endregion

    }

}
