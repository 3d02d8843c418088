/*
 * Handles messages that arrive from the server for iJob2. It checks each message's number and
 * version, hands it to a handler for that message type, and sends back a SUCCESS or ERROR
 * acknowledgement. The handlers read numbered records and fields from the message, resolve codes
 * to database IDs through _busLogic, and then insert or update items, lists or jobs. Every method
 * reports problems by returning Failure(...), which carries the text from GetLastError up the call
 * chain. Job messages flow through ProcessJobMessage into ProcessJobDetailRecord and
 * ProcessJobDocumentRecord. Document-link lists and filename lists are passed by ref through those
 * calls and filled from the job header and from each detail.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net.Sockets;
using Origin.GenLib;

namespace Origin.iJob2.Model
{
    public partial class Messaging
    {
        /// <summary>
        /// Processes all iJob2 messages received from the server
        /// </summary>
        /// <param name="messageNumber">The number of the message</param>
        /// <param name="version">The version of the message</param>
        /// <param name="messageToProcess">The message to process</param>
        /// <param name="jobProcessed">Set when one of the job messages was handled</param>
        /// <returns>True if the message was processed without error, false otherwise</returns>
        private bool ProcessiJob2ServerMessage(int messageNumber, string version, 
            Origin.iSite.Messaging.Message messageToProcess, ref bool jobProcessed)
        {
            // Highest zero-based message index that is accepted. After the shift by one below,
            // message numbers 1 to 25 are valid. incomingVersions is indexed with the same value,
            // so it needs an entry for every index up to this bound.
            const int highestMessageIndex = 24;
            bool retVal, requiresAcknowledgement;
            IMNumbers msgNumEnum;
            string messageDescription;
            OMNumbers ackMsgNumEnum;
            // Only the job branches change additionalDetail and requestCarriedOut. Every other
            // message type leaves requestCarriedOut true, so its SUCCESS acknowledgement goes out
            // with no text.
            string additionalDetail = "";

            bool requestCarriedOut = true;
            try
            {
                // Cleared before any early return, so the caller never sees a true left over from
                // an earlier message.
                jobProcessed = false;

                // Message numbers start at 1 and the enum starts at 0. Message number 1 maps to
                // index 0 and number 25 maps to index 24. A message number of 0 becomes -1 and is
                // rejected by the range check.
                msgNumEnum = (IMNumbers)(messageNumber - 1);
                if (msgNumEnum < 0 || (int)msgNumEnum > highestMessageIndex)
                    return Failure("ProcessiJob2ServerMessage", "Message number (" + messageNumber.ToString() +
                        ") outside the range of handled message numbers (0 - " + highestMessageIndex.ToString() + ")");

                // The version is an exact string comparison against the expected version for this
                // index. A mismatch is rejected before any record is read, so nothing is written
                // and no acknowledgement is sent.
                if (version != incomingVersions[(int)msgNumEnum])
                    return Failure("ProcessiJob2ServerMessage", "Message is version '" + version + "'.  Expected '" + incomingVersions[(int)msgNumEnum] + "'");

                retVal = true;
                // Each case sets three things: a description, used only in the ERROR
                // acknowledgement text; the acknowledgement number; and the handler result.
                // Several incoming numbers share one handler and one acknowledgement number and
                // differ only in the version enum passed. For example, List, ListV01 and ListV02
                // are all acknowledged with AckList.
                switch (msgNumEnum)
                {
                    case IMNumbers.JobItem:
                        messageDescription = "insert/update job item";
                        ackMsgNumEnum = OMNumbers.AckJobItem;
                        retVal = ProcessJobItemMessage(messageToProcess, JobItemMessageVersion.Initial);
                        break;
                    case IMNumbers.List:
                        messageDescription = "insert/update list";
                        ackMsgNumEnum = OMNumbers.AckList;
                        retVal = ProcessListMessage(messageToProcess, ListMessageVersion.Initial);
                        break;
                    case IMNumbers.Job:
                        messageDescription = "insert/update job";
                        ackMsgNumEnum = OMNumbers.AckJob;
                        // Only the job handler fills requestCarriedOut and additionalDetail, and
                        // these later decide the text of the SUCCESS acknowledgement.
                        retVal = ProcessJobMessage(messageToProcess, JobMessageVersion.Initial, out requestCarriedOut, out additionalDetail);
                        break;
                    case IMNumbers.Group:
                        messageDescription = "insert/update group";
                        ackMsgNumEnum = OMNumbers.AckGroup;
                        retVal = ProcessGroupMessage(messageToProcess);
                        break;
                    case IMNumbers.AbortReason:
                        messageDescription = "insert/update abort reason";
                        ackMsgNumEnum = OMNumbers.AckAbortReason;
                        retVal = ProcessAbortReasonMessage(messageToProcess);
                        break;
                    case IMNumbers.JobTemplate:
                        messageDescription = "insert/update job template";
                        ackMsgNumEnum = OMNumbers.AckJobTemplate;
                        retVal = ProcessJobTemplateMessage(messageToProcess, JobTemplateMessageVersion.Initial);
                        break;
                    case IMNumbers.ListV01:
                        messageDescription = "insert/update list V01";
                        ackMsgNumEnum = OMNumbers.AckList;
                        retVal = ProcessListMessage(messageToProcess, ListMessageVersion.V01);
                        break;
                    case IMNumbers.ListV02:
                        messageDescription = "insert/update list V02";
                        ackMsgNumEnum = OMNumbers.AckList;
                        retVal = ProcessListMessage(messageToProcess, ListMessageVersion.V02);
                        break;
                    case IMNumbers.JobV01:
                        messageDescription = "insert/update job V01";
                        ackMsgNumEnum = OMNumbers.AckJob;
                        retVal = ProcessJobMessage(messageToProcess, JobMessageVersion.V01, out requestCarriedOut, out additionalDetail);
                        break;
                    case IMNumbers.JobTemplateV01:
                        messageDescription = "insert/update job template V01";
                        ackMsgNumEnum = OMNumbers.AckJobTemplate;
                        retVal = ProcessJobTemplateMessage(messageToProcess, JobTemplateMessageVersion.V01);
                        break;
                    case IMNumbers.NonconfCause:
                        messageDescription = "update nonconformance causes";
                        ackMsgNumEnum = OMNumbers.AckNonconfCause;
                        // Both nonconformance messages share one handler, which receives
                        // msgNumEnum so it can tell causes from responsibilities.
                        retVal = ProcessNonconfMessage(messageToProcess, msgNumEnum);
                        break;
                    case IMNumbers.NonconfResp:
                        messageDescription = "update nonconformance responsibilities";
                        ackMsgNumEnum = OMNumbers.AckNonconfResp;
                        retVal = ProcessNonconfMessage(messageToProcess, msgNumEnum);
                        break;
                    case IMNumbers.ActionPriorities:
                        messageDescription = "update action priorities";
                        ackMsgNumEnum = OMNumbers.AckActionPriorities;
                        retVal = ProcessActionPrioritiesMessage(messageToProcess);
                        break;
                    case IMNumbers.JobV02:
                        messageDescription = "insert/update job V02";
                        ackMsgNumEnum = OMNumbers.AckJob;
                        retVal = ProcessJobMessage(messageToProcess, JobMessageVersion.V02, out requestCarriedOut, out additionalDetail);
                        break;
                    case IMNumbers.JobTemplateV02:
                        messageDescription = "insert/update job template V02";
                        ackMsgNumEnum = OMNumbers.AckJobTemplate;
                        retVal = ProcessJobTemplateMessage(messageToProcess, JobTemplateMessageVersion.V02);
                        break;
                    case IMNumbers.JobV03:
                        messageDescription = "insert/update job V03";
                        ackMsgNumEnum = OMNumbers.AckJob;
                        retVal = ProcessJobMessage(messageToProcess, JobMessageVersion.V03, out requestCarriedOut, out additionalDetail);
                        break;
                    case IMNumbers.JobTemplateV03:
                        messageDescription = "insert/update job template V03";
                        ackMsgNumEnum = OMNumbers.AckJobTemplate;
                        retVal = ProcessJobTemplateMessage(messageToProcess, JobTemplateMessageVersion.V03);
                        break;
                    case IMNumbers.BasicListItem:
                        messageDescription = "insert/update basic list item";
                        ackMsgNumEnum = OMNumbers.AckBasicListItem;
                        retVal = ProcessBasicListItemMessage(messageToProcess, BasicListItemMessageVersion.Initial);
                        break;
                    case IMNumbers.JobItemV01:
                        messageDescription = "insert/update job item V01";
                        ackMsgNumEnum = OMNumbers.AckJobItem;
                        retVal = ProcessJobItemMessage(messageToProcess, JobItemMessageVersion.V01);
                        break;
                    case IMNumbers.BasicListItemV01:
                        messageDescription = "insert/update basic list item V01";
                        ackMsgNumEnum = OMNumbers.AckBasicListItem;
                        retVal = ProcessBasicListItemMessage(messageToProcess, BasicListItemMessageVersion.V01);
                        break;
                    case IMNumbers.JobTemplateV04:
                        messageDescription = "insert/update job template V04";
                        ackMsgNumEnum = OMNumbers.AckJobTemplate;
                        retVal = ProcessJobTemplateMessage(messageToProcess, JobTemplateMessageVersion.V04);
                        break;
                    // A number inside the accepted range that has no case ends here. No
                    // acknowledgement is created for it.
                    default:
                        return Failure("ProcessiJob2ServerMessage", "Unhandled message number (" + messageNumber.ToString() + ")");
                }

                // On handler failure, an ERROR acknowledgement is sent with the handler's error
                // text. For example: "Failed to insert/update list V01 with error: ...".
                if (!retVal)
                {
                    string messageToAcknowledge = "Failed to " + messageDescription + " with error: " +
                        GetLastError();
                    // If the ERROR acknowledgement cannot be created, its error is appended, so
                    // the returned failure holds both messages.
                    if (!CreateAcknowledgement(ackMsgNumEnum, AcknowledgementTypes.Error, messageToAcknowledge, messageToProcess))
                        messageToAcknowledge += ", then failed to create ERROR Acknowledgement with error: " +
                            GetLastError();
                    return Failure("ProcessiJob2ServerMessage", messageToAcknowledge);
                }
                else
                {
                    requiresAcknowledgement = true;
                    if (msgNumEnum == IMNumbers.CloseJobAction)
                        requiresAcknowledgement = this._busLogic.iJob2Settings.acknowledgeCJAs;
                    if (requiresAcknowledgement)
                    {
                        string messageToAcknowledge = null;
                        // The request was handled without error but not carried out. The handler's
                        // resultMessage then becomes the text of the SUCCESS acknowledgement, so
                        // the server learns the outcome; otherwise the text is null.
                        if (!requestCarriedOut)
                            messageToAcknowledge = additionalDetail;
                        if (!CreateAcknowledgement(ackMsgNumEnum, AcknowledgementTypes.Success, messageToAcknowledge, messageToProcess))
                            return Failure("ProcessiJob2ServerMessage", "Failed to create SUCCESS Acknowledgement with error: " + GetLastError());
                    }
                    // jobProcessed is set only after any acknowledgement has been created, and
                    // only for the four job message variants. Job item and job template messages
                    // leave it false.
                    switch (msgNumEnum)
                    {
                        case IMNumbers.Job:
                        case IMNumbers.JobV01:
                        case IMNumbers.JobV02:
                        case IMNumbers.JobV03:
                            jobProcessed = true;
                            break;
                        default:
                            break;
                    }
                }
                return true;
            }
            catch (Exception exc)
            {
                // An exception from a handler or from acknowledgement creation is turned into a
                // failure here. No ERROR acknowledgement is sent on this path.
                return Failure("ProcessiJob2ServerMessage", exc);
            }
        }

        /// <summary>
        /// Processes a single job item message
        /// </summary>
        /// <param name="messageToProcess">The job item message</param>
        /// <returns>True if the message was processed without error, false otherwise</returns>
        private bool ProcessJobItemMessage(Origin.iSite.Messaging.Message messageToProcess, JobItemMessageVersion jobItemMsgVers)
        {
            int noOfRecords, itemListID, currJobItemID;
            string itemCode, itemListCode, presetCodes;
            Origin.iSite.Messaging.Record myRecord;
            JobItem jobItem;
            Field itemCodeField, itemDescField, itemTypeField, itemListField, presetListsField = null;
            List<PresetLinkInfo> presetLinkArray;
            presetLinkArray = null;

            try
            {
                // Record 0 is skipped. Each record from index 1 is one job item, so one message
                // can carry several items but must carry at least one.
                noOfRecords = messageToProcess.GetRecordCount();
                if (noOfRecords < 2)
                    return Failure("ProcessJobItemMessage", "Message has only " + noOfRecords.ToString() +
                        " records.  Expected 2 or more");
                // Processing stops at the first record that fails. Items already inserted or
                // updated from earlier records stay written.
                for (int i = 1; i < noOfRecords; i++)
                {
                    myRecord = messageToProcess.GetRecord(i);
                    // Field layout: 2 is the item code, 3 the description, 4 the type and 5 the
                    // list code. From V01, field 6 holds the preset list CSV.
                    itemCodeField = myRecord.GetField(2);
                    itemDescField = myRecord.GetField(3);
                    itemTypeField = myRecord.GetField(4);
                    itemListField = myRecord.GetField(5);
                    // This and later version checks use >=, so they depend on the version enum
                    // being declared in ascending order.
                    if (jobItemMsgVers >= JobItemMessageVersion.V01)
                        presetListsField = myRecord.GetField(6);
                    itemCode = itemCodeField.GetFieldValue().ToString();
                    itemListCode = itemListField.GetFieldValueAsString();
                    // Reset for each record, so IDs from the previous item do not carry over.
                    itemListID = 0;
                    currJobItemID = 0;

                    // A null list code leaves itemListID at 0, meaning the item is not linked to a
                    // list. A code that cannot be resolved aborts the whole message.
                    if (itemListCode != null)
                        if (!_busLogic.GetListIDFromCode(itemListCode, ref itemListID))
                            return Failure("ProcessJobItemMessage", "Failed to retrieve list ID from list code '" +
                                itemListCode + "' for job item with code '" + itemCode + "' with error: " + _busLogic.GetLastError());

                    // Reset for each record. Initial items, and V01 items with an empty preset
                    // field, pass a null preset list to insert or update.
                    presetLinkArray = null;
                    if (jobItemMsgVers >= JobItemMessageVersion.V01)
                    {
                        presetCodes = presetListsField.GetFieldValueAsString();
                        if (!string.IsNullOrEmpty(presetCodes))
                        {
                            presetLinkArray = new List<PresetLinkInfo>();
                            // currJobItemID is still 0 at this point because the ID lookup runs
                            // further down. Each PresetLinkInfo built here therefore gets
                            // JobItemID 0.
                            if (!ParsePresetCodes(presetCodes, currJobItemID, ref presetLinkArray))
                                return Failure("ProcessJobItemMessage", "Failed to parse preset codes for job item with code '" +
                                    itemCode + "' with error: " + GetLastError());
                        }
                    }

                    jobItem = new JobItem(itemCode,
                        itemDescField.GetFieldValue().ToString(), itemTypeField.GetFieldValue().ToString(),
                        itemListID);
                    // The lookup yields -1 when no job item has this code. A failed call is a
                    // separate error.
                    if (!_busLogic.GetJobItemIDOrMinus1FromCode(itemCode, ref currJobItemID))
                        return Failure("ProcessJobItemMessage", "Failed to retrieve job Item ID from code '" + itemCode +
                            "' with error: " + _busLogic.GetLastError());

                    // The item code is the key. Resending an existing code updates that item
                    // instead of adding a duplicate.
                    if (currJobItemID == -1)
                    {

                        if (!_busLogic.InsertJobItem(jobItem, presetLinkArray))
                            return Failure("ProcessJobItemMessage", "Failed to insert job item '" + itemCode +
                                "' with error: " + _busLogic.GetLastError());
                    }
                    else
                    {
                        // Setting the found ID makes UpdateJobItem target the existing row.
                        jobItem.SetID(currJobItemID);
                        if (!_busLogic.UpdateJobItem(jobItem, presetLinkArray))
                            return Failure("ProcessJobItemMessage", "Failed to update job item '" + itemCode + "' with error: "
                                + _busLogic.GetLastError());
                    }

                }
                return true;
            }
            catch (Exception exc)
            {
                return Failure("ProcessJobItemMessage", exc);
            }
        }

        /// <summary>
        /// Parses a CSV of alternating category code and list code into PresetLinkInfo entries
        /// appended to presetLinkArray. For example, "C1,L1,C2,L2" gives two links: C1 with L1 and
        /// C2 with L2. If it fails partway, pairs already added stay in the list, but the caller
        /// then fails the message.
        /// </summary>
        private bool ParsePresetCodes(string csvPresetCodes, int jobItemID,
        ref List<PresetLinkInfo> presetLinkArray)
        {
            List<string> parsedCodes;
            CSV codeReader;
            int categoryID, listID, i;
            PresetLinkInfo linkInfo;

            try
            {
                codeReader = new CSV(CSVTextType.TextQualified);
                parsedCodes = new List<string>();
                if (!codeReader.ReadFieldsFromString(csvPresetCodes, ref parsedCodes))
                    return Failure("ParsePresetCodes", codeReader.GetLastError());

                // A CSV string that yields no values is an error rather than an empty result.
                if (parsedCodes.Count < 1)
                    return Failure("ParsePresetCodes", "Empty or null Preset Codes");

                // Values must come in category/list pairs. Three values, for example, are rejected
                // before any lookup runs.
                if (parsedCodes.Count % 2 != 0)
                    return Failure("ParsePresetCodes", "Odd number of values in Preset Code list");

                // Steps by two: index i is the category code and i + 1 is its list code.
                for (i = 0; i < parsedCodes.Count; i = i + 2)
                {
                    categoryID = 0;
                    // A failed call and an unknown code are reported separately; an unknown code
                    // comes back as -1.
                    if (!_busLogic.GetPresetCategoryIDFromCode(parsedCodes[i], ref categoryID))
                        return Failure("ParsePresetCodes", "Failed to get CategoryID From Category Code '" +
                            parsedCodes[i] + "' with error: " + _busLogic.GetLastError());
                    if (categoryID == -1)
                        return Failure("ParsePresetCodes", "The Category Code '" +
                            parsedCodes[i] + "' does not exist");

                    listID = 0;
                    // Uses the -1 variant of the list lookup, so a missing list is reported as a
                    // missing code rather than as a call failure.
                    if (!_busLogic.GetListIDOrMinus1FromCode(parsedCodes[i + 1], ref listID))
                        return Failure("ParsePresetCodes", "Failed to get ListID From List Code '" +
                            parsedCodes[i + 1] + "' with error: " + _busLogic.GetLastError());
                    if (listID == -1)
                        return Failure("ParsePresetCodes", "The List Code '" +
                            parsedCodes[i + 1] + "' does not exist");

                    linkInfo = new PresetLinkInfo();
                    linkInfo.JobItemID = jobItemID;
                    linkInfo.ListID = listID;
                    linkInfo.CategoryID = categoryID;
                    presetLinkArray.Add(linkInfo);
                }
                return true;
            }
            catch (Exception exc)
            {
                return Failure("ParsePresetCodes", exc);
            }
        }


        /// <summary>
        /// Processes a single list message
        /// </summary>
        /// <param name="messageToProcess">The list message</param>
        /// <returns>True if the message was processed without error, false otherwise</returns>
        private bool ProcessListMessage(Origin.iSite.Messaging.Message messageToProcess, ListMessageVersion listMsgVers)
        {
            int noOfRecords, noOfItems;
            Origin.iSite.Messaging.Record myRecord;
            JobDetailList myList;
            JobDetailListItem myListItem;
            List<JobDetailListItem> myListItems;
            Field nameField, codeField, descField, numColumnsField, subListField;
            string recType, listCode, listDesc, listColCount, listItemCode, sublistCode;
            int listID, sublistID, numItemCols;

            try
            {
                // Layout: record 1 is the list header, record 2 is an 'E' record holding the item
                // count, and records from 3 on are the list items.
                noOfRecords = messageToProcess.GetRecordCount();
                if (noOfRecords < 2)
                    return Failure("ProcessListMessage", "Message has only " + noOfRecords.ToString() + " records.");

                myRecord = messageToProcess.GetRecord(1);
                // Header field 2 is the list code. It is also used as the description of the new
                // JobDetailList and in the tag that prefixes every error.
                nameField = myRecord.GetField(2);
                listDesc = nameField.GetFieldValueAsString();
                // The ID is 0 here; the real list ID is resolved separately below and this object
                // is only passed to InsertList.
                myList = new JobDetailList(0, listDesc);
                string tag = "ListCode(" + listDesc + "): ";

                // Get the list ID from the code
                listID = 0;
                // A listID of -1 means the list is new. The choice between insert and update is
                // made only after all items are built.
                if (!_busLogic.GetListIDOrMinus1FromCode(listDesc, ref listID))
                    return Failure("ProcessListMessage", string.Format(
                        "{0} Failed to get List ID from List Code with error: {1}", tag, _busLogic.GetLastError())); 

                // Check that the 'E' record is present and the number of items is correct
                if (noOfRecords < 3)
                    return Failure("ProcessListMessage", tag + "Update List message is missing an 'E' record");
                myRecord = messageToProcess.GetRecord(2);
                // Field 0 of each record holds the record type.
                recType = myRecord.GetField(0).GetFieldValueAsString();
                if (recType != "E")
                    return Failure("ProcessListMessage", string.Format(
                        "{0} Update List Message's third record has record type: '{1}'.  Expected 'E'", tag, recType));
                if (noOfRecords < 4)
                    return Failure("ProcessListMessage", tag + "Update List Message must contain at least one list item");
                // Int32.Parse throws on a non-numeric count; the catch below reports it. Example:
                // 6 records give 3 items, so the 'E' record must say 3.
                noOfItems = Int32.Parse(myRecord.GetField(1).GetFieldValueAsString());
                if (noOfItems != noOfRecords - 3)
                    return Failure("ProcessListMessage", string.Format(
                        "{0} {1} list item records found.  Expected {2}", tag, (noOfRecords - 3).ToString(), noOfItems.ToString()));

                // Now we have the number of records for the list, let's build an array of them...
                myListItems = new List<JobDetailListItem>();
                // Items start at record 3. The item number in error text is i - 2, so record 3 is
                // reported as item #1.
                for (int i = 3; i < noOfRecords; i++)
                {
                    myRecord = messageToProcess.GetRecord(i);
                    codeField = myRecord.GetField(1);
                    nameField = myRecord.GetField(2);
                    descField = myRecord.GetField(3);
                    numColumnsField = myRecord.GetField(4);
                    if (listMsgVers == ListMessageVersion.Initial)
                        subListField = null;
                    else
                        subListField = myRecord.GetField(5);

                    // A null column count means 0 columns. A non-numeric value throws and fails
                    // the message.
                    listColCount = numColumnsField.GetFieldValueAsString();
                    if (listColCount == null)
                        numItemCols = 0;
                    else
                        numItemCols = Int32.Parse(listColCount);
                    listCode = codeField.GetFieldValueAsString();
                    listItemCode = nameField.GetFieldValueAsString();

                    // Every item must repeat the header's list code in field 1, so items of
                    // another list are rejected.
                    if (listDesc != listCode)
                        return Failure("ProcessListMessage", string.Format(
                            "{0} List Item code '{1}' different from List Header code '{2}' for list item #{3}", tag, listCode, listDesc, (i - 2).ToString()));

                    sublistID = 0;
                    // subListField is only read for V01 and later, so the null set for Initial is
                    // never dereferenced.
                    if (listMsgVers >= ListMessageVersion.V01)
                    {
                        sublistCode = subListField.GetFieldValueAsString();
                        // A null sublist code leaves sublistID at 0. A code that cannot be
                        // resolved fails the message.
                        if ((sublistCode != null) && !_busLogic.GetListIDFromCode(sublistCode, ref sublistID))
                            return Failure("ProcessListMessage", string.Format(
                                "{0} Failed to get List ID From Sublist Code '{1}' for list item #{2} with error: {3}", tag, sublistCode, (i - 2).ToString(), _busLogic.GetLastError()));
                    }

                    // For a new list, listID is still -1 here. InsertList receives the items
                    // together with the header.
                    myListItem = new JobDetailListItem(listItemCode, listID,
                                                       descField.GetFieldValueAsString(), numItemCols, true, sublistID);
                    myListItems.Add(myListItem);
                }
                // Nothing is written until every item has been validated, so a bad item leaves the
                // stored list unchanged.
                if (listID == -1)
                {
                    // The list does not exist yet, so insert it
                    if (!_busLogic.InsertList(myList, myListItems))
                        return Failure("ProcessListMessage", string.Format(
                            "{0} Failed to insert list header with error: {1}", tag, _busLogic.GetLastError()));
                }
                else
                {
                    // The list already exists, so update it
                    if (!_busLogic.UpdateList(listID, myListItems))
                        return Failure("ProcessListMessage", string.Format(
                            "{0} Failed to update list with error: {1}", tag, _busLogic.GetLastError()));

                    // Only after an update, a non-empty sublist cache is cleared and then rebuilt
                    // by passing the cache object back to UpdateSublistCacheData. The insert path
                    // leaves the cache alone.
                    if (_busLogic.SublistCacheData.Count > 0)
                    {
                        if (!_busLogic.SublistCacheData.Clear())
                            return Failure("ProcessListMessage", string.Format(
                                "{0} Failed to clear sublist cache with error: {1}", tag, _busLogic.GetLastError()));
                        if (!_busLogic.UpdateSublistCacheData(_busLogic.SublistCacheData))
                            return Failure("ProcessListMessage", string.Format(
                                "{0} Failed to update sublist cache data with error: {1}", tag, _busLogic.GetLastError()));
                    }
                }
                return true;
            }
            catch (Exception exc)
            {
                return Failure("ProcessListMessage", exc);
            }
        }

        /// <summary>
        /// Processes a single job message from the server
        /// </summary>
        /// <param name="messageToProcess">The message of details to process</param>
        /// <returns>True if the message was processed without error, false otherwise</returns>
        private bool ProcessJobMessage(Origin.iSite.Messaging.Message messageToProcess,
            JobMessageVersion jobMsgVers, out bool requestCarriedOut, out string resultMessage)
        {
            int noOfRecords, noOfDetails;
            int currJobDocIndex;
            Origin.iSite.Messaging.Record myRecord;
            JobHeader jobHeader;
            JobHeader.JobStatus jobStatus;
            JobDetail jobDetail = null;
            // Details, documents and document links are gathered from all records and passed to
            // the business layer together at the end.
            List<JobDetail> jobDetails = new List<JobDetail>();
            List<DocumentLinkInfo> documentLinkArray = new List<DocumentLinkInfo>();
            List<JobDocument> jobDocuments = new List<JobDocument>();
            // Holds the unique filenames referenced by the job header and all details, kept sorted
            // by ParseDocumentLinkInfo.
            List<string> documentList = new List<string>();
            Field jobReferenceField, jobCodeField, jobStatusField, jobCustomerField, jobLocationField, jobFilledField,
                jobDueDateField, jobPersonnelField, jobPurchaseOrderField, jobNoteField, jobTally1Field, jobTally2Field,
                jobTally3Field, jobTally4Field, jobTally5Field, jobTally6Field, jobSigTypeField, jobSigLabelField;
            string csvJobDocLinks = null;
            string jobCode, jobStatusStr;
            string recType;
            bool filled;
            DateTime dueDate;

            JobDocument jobDocument = null;

            // The out parameters are assigned before the try, so they have values on every return
            // path, including exceptions.
            requestCarriedOut = false;
            resultMessage = "";
            try
            {
                Job newJob = null;

                noOfRecords = messageToProcess.GetRecordCount();
                if (noOfRecords < 2)
                    return Failure("ProcessJobMessage", "Message has only " + noOfRecords.ToString() + " records.  It should have at least 2.");
                // Record 1 is the job header. Fields 1 to 18 are the reference, code, status,
                // customer, location, filled flag, due date, personnel, purchase order, note, six
                // tallies, signature type and signature label.
                myRecord = messageToProcess.GetRecord(1);
                jobReferenceField = myRecord.GetField(1);
                jobCodeField = myRecord.GetField(2);
                jobStatusField = myRecord.GetField(3);
                jobCustomerField = myRecord.GetField(4);
                jobLocationField = myRecord.GetField(5);
                jobFilledField = myRecord.GetField(6);
                jobDueDateField = myRecord.GetField(7);
                jobPersonnelField = myRecord.GetField(8);
                jobPurchaseOrderField = myRecord.GetField(9);
                jobNoteField = myRecord.GetField(10);
                jobTally1Field = myRecord.GetField(11);
                jobTally2Field = myRecord.GetField(12);
                jobTally3Field = myRecord.GetField(13);
                jobTally4Field = myRecord.GetField(14);
                jobTally5Field = myRecord.GetField(15);
                jobTally6Field = myRecord.GetField(16);
                jobSigTypeField = myRecord.GetField(17);
                jobSigLabelField = myRecord.GetField(18);

                // From V03, header field 19 may hold job-level document links. These are parsed
                // with detail index 0, which marks them as belonging to the job rather than to a
                // detail.
                if (jobMsgVers >= JobMessageVersion.V03)
                {
                    csvJobDocLinks = myRecord.GetField(19).GetFieldValueAsString();
                    if (csvJobDocLinks != null)
                        if (!ParseDocumentLinkInfo(csvJobDocLinks, 0, ref documentLinkArray, ref documentList))
                            return Failure("ProcessJobMessage", GetLastError());
                }

                filled = false;
                // The filled flag must convert to a boolean; otherwise the message fails before
                // anything is written.
                if (!MiscFunc.StringToBool(jobFilledField.GetFieldValueAsString(), out filled))
                    return Failure("ProcessJobMessage", "Failed to insert job header from record [1]. " +
                        "Filled job flag is not a Bool");

                // DateTime.Parse uses the current culture. An unparseable or null date throws and
                // is reported by the catch.
                dueDate = DateTime.Parse(jobDueDateField.GetFieldValueAsString());

                jobCode = jobCodeField.GetFieldValueAsString();
                jobStatusStr = jobStatusField.GetFieldValueAsString();
                // A status code that maps to Unknown is rejected here. Of the known statuses, only
                // Raised and Cancelled are accepted below.
                jobStatus = JobHeader.GetJobStatusFromCode(jobStatusStr);
                if (jobStatus == JobHeader.JobStatus.Unknown)
                    return Failure("ProcessJobMessage", "Unrecognised job status code '" + jobStatusStr + "'");

                // Assume a null transmit status
                jobHeader = new JobHeader(jobCode, jobStatusStr, jobCustomerField.GetFieldValueAsString(),
                    jobLocationField.GetFieldValueAsString(), filled,
                    dueDate, jobPersonnelField.GetFieldValueAsString(), jobPurchaseOrderField.GetFieldValueAsString(),
                    jobNoteField.GetFieldValueAsString(), jobTally1Field.GetFieldValueAsString(),
                    jobTally2Field.GetFieldValueAsString(), jobTally3Field.GetFieldValueAsString(),
                    jobTally4Field.GetFieldValueAsString(), jobTally5Field.GetFieldValueAsString(),
                    jobTally6Field.GetFieldValueAsString(), jobSigTypeField.GetFieldValueAsString(), jobSigLabelField.GetFieldValueAsString(),
                    jobReferenceField.GetFieldValueAsString(), MiscFunc.GetNullDate(), MiscFunc.GetNullDate(), TransmitStatus.None, false);

                // A Raised job needs an 'E' record holding the detail count, followed by at least
                // one detail or document record.
                if (jobStatus == JobHeader.JobStatus.Raised)
                {
                    // Check that the 'E' record is present and the number of details is correct
                    if (noOfRecords < 3)
                        return Failure("ProcessJobMessage", "Update Job Message is missing an 'E' record");
                    myRecord = messageToProcess.GetRecord(2);
                    recType = myRecord.GetField(0).GetFieldValueAsString();
                    if (recType != "E")
                        return Failure("ProcessJobMessage", "Update Job Message's third record has record type '" + recType + "'.  Expected 'E'");
                    // Equivalent to fewer than 4 records: the header, the 'E' record and at least
                    // one more.
                    if (noOfRecords <= 3)
                        return Failure("ProcessJobMessage", "Update Job Message must contain at least one job detail");

                    // This count covers detail records only. Document records are not included, as
                    // the check after the loop shows.
                    noOfDetails = Int32.Parse(myRecord.GetField(1).GetFieldValueAsString());
                    currJobDocIndex = -1; // -1 is none found so far, 0 is first, etc.

                    // Records from index 3 follow the 'E' record.
                    for (int i = 3; i < noOfRecords; i++)
                    {

                        myRecord = messageToProcess.GetRecord(i);
                        recType = myRecord.GetField(0).GetFieldValueAsString();
                        // Before V03, every record is treated as a detail. From V03, records whose
                        // type starts with 'A' are details and all others are documents. i - 3 is
                        // the position among all records after 'E', documents included, and it is
                        // used as the detail index.
                        if (jobMsgVers < JobMessageVersion.V03 || recType[0] == 'A')
                        {
                            if (!ProcessJobDetailRecord(myRecord, jobMsgVers, jobCode, i - 3, noOfDetails, ref jobDetail, ref documentLinkArray, ref documentList))
                                return Failure("ProcessJobMessage", GetLastError());
                            jobDetails.Add(jobDetail);
                        }
                        else
                        {
                            // The document index counts document records only, from 0. Error text
                            // shows it from 1.
                            currJobDocIndex++;
                            if (!ProcessJobDocumentRecord(myRecord, currJobDocIndex, ref jobDocument))
                                return Failure("ProcessJobMessage", "Error processing document #"
                                    + (currJobDocIndex + 1).ToString() + ": " + GetLastError());
                            jobDocuments.Add(jobDocument);
                        }
                    }

                    // Checked after the loop so document records do not count. For example, 'E'
                    // saying 2 with three 'A' records fails.
                    if (noOfDetails != jobDetails.Count)
                        return Failure("ProcessJobMessage", jobDetails.Count.ToString() + " job detail records found.  Expected " + noOfDetails.ToString());
                }
                else if (jobStatus == JobHeader.JobStatus.Cancelled)
                {
                    // A cancelled job must consist of the header record alone, so jobDetails stays
                    // empty for it.
                    if (noOfRecords > 2)
                        return Failure("ProcessJobMessage", "Update Job Message (Cancel Job) contains " + noOfRecords.ToString() + " records.  Expected 2 (including iSite Header)");
                }
                else
                    return Failure("ProcessJobMessage", "Unsupported job status code '" + jobStatusStr + "'");

                // The header and details are combined into one Job first. InsertOrUpdateJob then
                // fills requestCarriedOut and resultMessage, which the caller turns into
                // acknowledgement text.
                if (!_busLogic.CreateJobFromHeaderAndDetails(jobHeader, jobDetails, ref newJob))
                    return Failure("ProcessJobMessage", _busLogic.GetLastError());
                if (!_busLogic.InsertOrUpdateJob(newJob, jobDocuments, documentLinkArray, ref requestCarriedOut, ref resultMessage))
                    return Failure("ProcessJobMessage", _busLogic.GetLastError());
                return true;
            }
            catch (Exception exc)
            {
                return Failure("ProcessJobMessage", exc);
            }
        }

        /// <summary>
        /// Parses one detail record into jobDetail and appends that detail's document links and
        /// filenames to the shared lists. Fields 1 to 11 are present in every version, 12 to 15
        /// from V01, and 16 only in V03.
        /// </summary>
        private bool ProcessJobDetailRecord(Origin.iSite.Messaging.Record record, JobMessageVersion messageVersion,
            string strJobCode, int detailIndex, int totalNoOfJobDetails,
            ref JobDetail jobDetail, ref List<DocumentLinkInfo> documentLinkArray, ref List<string> filenameList)
        {
            Field jobCodeField = null;
            Field jobItemCodeField = null;
            Field groupCodeField = null;
            Field mandStateField = null;
            Field itemCustomField = null;
            Field itemAcceptField = null;
            Field detailDependancyField = null;
            Field dependancyValueField = null;
            Field jobDetailPhotoField = null;
            Field jobDetailNotesField = null;
            Field jobDetailDataField = null;
            Field presetItemIDField = null;
            Field presetListIDField = null;
            Field jobDetailPresetField = null;
            Field groupNameField = null;

            string jobCode, jobItemCode, groupCode, mandState, detailItemPreset, groupName, linkedDocs;
            MandatoryState mandStateEnum;
            JobDetail.DependancyInfo depInfo;
            List<string> itemDetailData;
            int detailItemID = 0;
            int detailGroupID = 0;
            int detailDependancy = -1;
            int presetItemID = -1;
            int presetListID = -1;

            // Prefix for every error from this method, giving the job code and the 1-based detail
            // number.
            string err = "Error in job '" + strJobCode + "' with detail #" + (detailIndex + 1).ToString() + ": ";

            JobItem jobItem;
            try
            {
                jobCodeField = record.GetField(1);
                jobItemCodeField = record.GetField(2);
                groupCodeField = record.GetField(3);
                mandStateField = record.GetField(4);
                itemCustomField = record.GetField(5);
                itemAcceptField = record.GetField(6);
                detailDependancyField = record.GetField(7);
                dependancyValueField = record.GetField(8);
                jobDetailPhotoField = record.GetField(9);
                jobDetailNotesField = record.GetField(10);
                jobDetailDataField = record.GetField(11);
                // Initial records have only 11 fields, so the preset and group name fields are
                // nulled instead of read.
                if (messageVersion == JobMessageVersion.Initial)
                {
                    groupNameField = null;
                    jobDetailPresetField = null;
                    presetListIDField = null;
                    presetItemIDField = null;
                }
                else
                {
                    presetItemIDField = record.GetField(12);
                    presetListIDField = record.GetField(13);
                    jobDetailPresetField = record.GetField(14);
                    groupNameField = record.GetField(15);
                }
                // Linked documents are read only when the version is exactly V03.
                if (messageVersion == JobMessageVersion.V03)
                    linkedDocs = record.GetField(16).GetFieldValueAsString();
                else
                    linkedDocs = null;

                mandState = mandStateField.GetFieldValue().ToString();

                mandStateEnum = MandatoryState.Optional;
                // The default is overwritten by the lookup, and an unrecognised state fails the
                // detail.
                if (!(JobDetail.GetMandatoryStateFromString(mandState, ref mandStateEnum)))
                    return Failure("ProcessJobDetailRecord", err + "The mandatory state '" + mandState + "' is unrecognised. Cannot update job");

                //
                // Parse the dependancy data
                //
                if (detailDependancyField.IsNull())
                {
                    // A null dependency index means no dependency. The dependency value is still
                    // carried.
                    depInfo = new JobDetail.DependancyInfo(JobDetail.DependancyType.None,
                        dependancyValueField.GetFieldValueAsString());
                }
                else
                {
                    // The cast requires the field to hold an int; any other type throws and is
                    // reported by the catch.
                    detailDependancy = (int)detailDependancyField.GetFieldValue();
                    // Check the dependancy index range
                    if (detailDependancy < 0 || detailDependancy > totalNoOfJobDetails)
                        return Failure("ProcessJobDetailRecord", err + "detailDependancy '" + detailDependancy.ToString()
                            + "' should be between 0 and " + totalNoOfJobDetails.ToString() + ".");
                    // Determine what type of dependancy this is...
                    if (detailDependancy == 0)
                    {
                        depInfo = new JobDetail.DependancyInfo(JobDetail.DependancyType.Multiple,
                            dependancyValueField.GetFieldValueAsString());
                    }
                    else
                        depInfo = new JobDetail.DependancyInfo(detailDependancy - 1, dependancyValueField.GetFieldValueAsString());
                }

                jobCode = jobCodeField.GetFieldValueAsString();
                jobItemCode = jobItemCodeField.GetFieldValueAsString();
                // Each detail must repeat the header's job code, so a record from another job is
                // rejected.
                if (strJobCode != jobCode)
                    return Failure("ProcessJobDetailRecord", err + "Header job code '" + strJobCode + "' different from Details job code '" + jobCode + "'");
                jobItem = null;
                if (!_busLogic.LoadJobItem(jobItemCode, ref jobItem))
                    return Failure("ProcessJobDetailRecord", err + "Failed to retrieve job item with code '" + jobItemCode + "' with error " + _busLogic.GetLastError());
                // The ID is read right after loading and checked for -1 further down, after the
                // document links have been parsed.
                detailItemID = jobItem.GetID();
                // SubList items need both a dependency index and a dependency value.
                if (jobItem.GetItemType() == JobItem.ItemType.SubList)
                {
                    if (detailDependancyField.IsNull())
                        return Failure("ProcessJobDetailRecord", err + "Item type is SubList, but dependancy index is null");
                    if (dependancyValueField.IsNull())
                        return Failure("ProcessJobDetailRecord", err + "Item type is SubList, but dependancy value is null");
                }
                groupCode = groupCodeField.GetFieldValueAsString();
                // The group is optional. A null code leaves detailGroupID at 0, and an unknown
                // code (-1) fails the detail.
                if (!groupCodeField.IsNull())
                {
                    if (!_busLogic.GetGroupIDOrMinus1FromCode(groupCode, ref detailGroupID))
                        return Failure("ProcessJobDetailRecord", err + "Failed to get GroupID From Group Code '" +
                            groupCode + "' with error :" + _busLogic.GetLastError());
                    if (detailGroupID == -1)
                        return Failure("ProcessJobDetailRecord", err + "The Group Code '" +
                            groupCode + "' does not exist.");
                }


                itemDetailData = new List<string>();
                // A null data field gives an empty list rather than null.
                if (!jobDetailDataField.IsNull())
                {
                    CSV itemDataFields = new CSV(CSVTextType.TextQualified);
                    if (!itemDataFields.ReadFieldsFromString(jobDetailDataField.GetFieldValueAsString(), ref itemDetailData))
                        return Failure("ProcessJobDetailRecord", err + itemDataFields.GetLastError());
                }

                // -1 means no preset. Only versions after Initial carry the preset fields.
                presetItemID = -1;
                presetListID = -1;
                if (messageVersion != JobMessageVersion.Initial)
                {
                    if (!presetItemIDField.IsNull())
                        presetItemID = (int)presetItemIDField.GetFieldValue();
                    if (!presetListIDField.IsNull())
                        presetListID = (int)presetListIDField.GetFieldValue();
                }

                detailItemPreset = null;
                groupName = null;
                // These null checks match the Initial branch above, which leaves the preset and
                // group name fields null.
                if (jobDetailPresetField != null)
                    detailItemPreset = jobDetailPresetField.GetFieldValueAsString();
                if (groupNameField != null)
                    groupName = groupNameField.GetFieldValueAsString();


                // Links use detailIndex + 1, so detail links are numbered from 1 and 0 stays
                // reserved for job-level links.
                if (linkedDocs != null)
                    if (!ParseDocumentLinkInfo(linkedDocs, detailIndex + 1, ref documentLinkArray, ref filenameList))
                        return Failure("ProcessJobDetailRecord", err + GetLastError());

                // On this failure, links already appended remain in the shared lists, but
                // ProcessJobMessage then fails as well.
                if (detailItemID == -1)
                    return Failure("ProcessJobDetailRecord", err + "The job item code '" + jobItemCode +
                        "' does not exist.");

                jobDetail =  new JobDetail(0, 0, detailItemID, detailGroupID,
                    mandStateEnum, itemCustomField.GetFieldValueAsString(), itemAcceptField.GetFieldValueAsString(),
                    depInfo, jobDetailPhotoField.GetFieldValueAsByteArray(), jobDetailNotesField.GetFieldValueAsString(), itemDetailData, presetItemID, presetListID, detailItemPreset,groupName);

                return true;
            }
            catch (Exception exc)
            {
                // exc.ToString() puts the exception type, message and stack trace into the error
                // text.
                return Failure("ProcessJobDetailRecord", err + "Exception: " + exc.ToString());
            }
        }

        /// <summary>
        /// Takes a csv string of comma-separated values containing document link info, and the index of the job detail it pertains to and converts it to a DocumentLinkInfo array
        /// </summary>
        /// <param name="csvDocumentLink">The comma-separated document link info</param>
        /// <param name="documentLinkArray">An array of the resultant DocumentLinkInfo objects</param>
        /// <returns>True if the csv string was parsed OK, false otherwise</returns>
        private bool ParseDocumentLinkInfo(string csvDocumentLink, int detailIndex, ref List<DocumentLinkInfo> documentLinkArray, ref List<string> filenameList)
        {
            try
            {
                // Format: the first value is a version number and the remaining values are
                // filenames. "1,plan.pdf,spec.pdf" gives two links, both carrying the given
                // detailIndex.
                CSV docLinkReader = new CSV(CSVTextType.TextQualified);
                List<string> docLinkInfoArray = new List<string>();
                if (!docLinkReader.ReadFieldsFromString(csvDocumentLink, ref docLinkInfoArray))
                    return Failure("ParseDocumentLinkInfo", docLinkReader.GetLastError());
                // An empty string is an error. A version number with no filenames passes and adds
                // nothing.
                if (docLinkInfoArray.Count < 1)
                    return Failure("ParseDocumentLinkInfo", "Empty or null Document Link Info");

                int currDocLinkInfo;
                int docLinkVersionNo;
                try
                {
                    // A version value that is not an integer is reported as a failure instead of
                    // reaching the outer catch.
                    docLinkVersionNo = Int32.Parse(docLinkInfoArray[0]);
                }
                catch
                {
                    return Failure("ParseDocumentLinkInfo", "Failed to read document link version number: " +
                        docLinkReader.GetLastError());
                }

                // Only version 1 is understood; any other version fails the whole message.
                if (docLinkVersionNo == 1)
                {
                    for (currDocLinkInfo = 1; currDocLinkInfo < docLinkInfoArray.Count; currDocLinkInfo++)
                    {

                        // BinarySearch with a null comparer uses the default string comparer and
                        // needs a sorted list. Adding and then sorting keeps it sorted, so each
                        // filename is stored once: adding "b" to [a, c] gives [a, b, c].
                        if (filenameList.BinarySearch(0, filenameList.Count, docLinkInfoArray[currDocLinkInfo], null) < 0)
                        {
                            filenameList.Add(docLinkInfoArray[currDocLinkInfo]);
                            filenameList.Sort();
                        }

                        // A link is added for every filename, including names already in
                        // filenameList from the header or other details.
                        DocumentLinkInfo documentLink = new DocumentLinkInfo();
                        documentLink.Filename = docLinkInfoArray[currDocLinkInfo];
                        // Version 1 has no field for this, so every link is marked as not
                        // requiring the user to view it.
                        documentLink.UserMustView = DocumentLinkInfo.UserMustViewOptions.No;
                        documentLink.DetailIndex = detailIndex;
                        documentLinkArray.Add(documentLink);
                    }
                }
                else
                    return Failure("ParseDocumentLinkInfo", "Unhandled version number '" +
                        docLinkVersionNo.ToString() + "' in document link info '" + csvDocumentLink + "'");
                return true;
            }
            catch (Exception exc)
            {
                return Failure("ParseDocumentLinkInfo", exc);
            }
        }

    }
}
