/*
 * Turns inbound setup messages into stored reference data and builds acknowledgements for them.
 * Each Process method reads fields by position from numbered records of a Message, using the
 * field-index enums below, builds a domain object and hands it to _busLogic. Single items are
 * looked up by code and then inserted or updated. Job templates are parsed in full and saved in
 * one InsertOrUpdateJobTemplate call. Multi-record messages carry the header at record 1, an 'E'
 * record holding a count at record 2, and data from record 3. Errors go through Failure, and
 * callers read the reason with GetLastError.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using Origin.GenLib;
using Origin.iSite.Messaging;

#endregion //Using directives

namespace Origin.iJob2.Model
   {
   // ***************
   // CLASS Messaging
   // ***************
   
   public partial class Messaging
   {
      #region Types

      // ********************
      // ENUM ClientType
      // ********************
      
      public enum ClientType
      {
         /// <summary>
         /// Values are pinned explicitly, so adding or reordering members does not renumber the
         /// existing ones.
         /// </summary>
         Inbound = 0,
         Outbound = 1
      }
      
      #region Message numbers

      /// <summary>
      /// Each format revision has its own number, so List (1), ListV01 (8) and ListV02 (16) are
      /// distinct message types. Changing an existing value changes which type a given number maps
      /// to.
      /// </summary>
      public enum IMNumbers
      {
         JobItem = 0,
         List = 1,
         Job = 2,
         Group = 3,
         AbortReason = 4,
         JobTemplate = 5,
         CloseJobAction = 6,
         RemoveJobTemplate = 7,
         ListV01 = 8,
         JobV01 = 9,
         JobTemplateV01 = 10,
         UpdateSettings = 11,
         JobForm = 12,
         NonconfCause = 13,
         NonconfResp = 14,
         ActionPriorities = 15,
         ListV02 = 16,
         JobV02 = 17,
         JobTemplateV02 = 18,
         JobV03 = 19,
         JobTemplateV03 = 20,
         BasicListItem = 21,
         JobItemV01 = 22,
         BasicListItemV01 = 23,
         JobTemplateV04 = 24
      }

      /// <summary>
      /// Ready and sent states come in pairs with consecutive values, e.g. JobActionRaisedReady 2
      /// and JobActionRaisedSent 3, with the versioned job pair at 6 and 7.
      /// </summary>
      public enum DIMNumbers
      {
          JobReady = 0,
          JobSent = 1,
          JobActionRaisedReady = 2,
          JobActionRaisedSent = 3,
          JobActionClosedReady = 4,
          JobActionClosedSent = 5,
          JobReadyV01 = 6,
          JobSentV01 = 7
      }

      public enum DOMNumbers
      {
         ConnectNow = 0
      }

      /// <summary>
      /// The two members line up by position with the two entries of acknowledgementTypeStrings at
      /// the end of the class. CreateAcknowledgement writes the text for the chosen type through
      /// GetAcknowledgementTypeString.
      /// </summary>
      public enum AcknowledgementTypes
      {
         Success = 0,
         Error = 1
      }

      public enum JobMessageVersion
      {
         Initial = 0,
         V01 = 1,
         V02 = 2,
         V03 = 3
      }

      public enum JobItemMessageVersion
      {
         Initial = 0,
         V01 = 1
      }

      /// <summary>
      /// The job template parsers compare versions with &lt;, &gt; and &gt;=, so the numeric order
      /// matters. Anything above Initial reads length and format fields. V01 and V02 are handled
      /// alike in this class. From V03, data records are split by type into details and documents.
      /// </summary>
      public enum JobTemplateMessageVersion
      {
         Initial = 0,
         V01 = 1,
         V02 = 2,
         V03 = 3,  // Adds Document Link Information at end of header record and document information records
         V04 = 4   // Adds Notes to message
      }

      /// <summary>
      /// ProcessBasicListItemMessage reads IsDefault, at index 7 of InBasicListItemIndices, only
      /// when the version is above Initial.
      /// </summary>
      public enum BasicListItemMessageVersion
      {
         Initial = 0,
         V01 = 1  // Includes IsDefault field
      }

      /// <summary>
      /// Positions within record 1 of an abort reason message: RecType and MsgID come before the
      /// data fields, as in most layouts here.
      /// </summary>
      public enum InAbortFieldIndices
      {
         RecType = 0,
         MsgID = 1,
         AbortCode = 2,
         Description = 3,
         OrderNo = 4,
         Enabled = 5
      }

      /// <summary>
      /// Action priority data records carry no MsgID, so Code sits at 1. These positions apply to
      /// each data record from position 3 onward.
      /// </summary>
      public enum InActionPrioritiesIndicies
      {
         RecType = 0,
         Code = 1,
         Value = 2,
         OrderNo = 3,
         Enabled = 4
      }

      /// <summary>
      /// Used against record 1 of a basic list item message. ListName is turned into the target
      /// list type by BasicList.BasicListTypeParse.
      /// </summary>
      public enum InBasicListItemIndices
      {
         RecType = 0,
         MsgID = 1,
         ListName = 2,
         Code = 3,
         Value = 4,
         OrderNo = 5,
         Enabled = 6,
         IsDefault = 7 // V01
      }

      public enum InCloseJobActionFieldIndices
      {
         RecType = 0,
         MsgID = 1,
         JobActionCode = 2,
         ClosureDetails = 3,
         ClosureDate = 4
      }

      /// <summary>
      /// Positions in record 1 of a group message. DefaultValue is read as a byte array, not as a
      /// string.
      /// </summary>
      public enum InGroupFieldIndices
      {
         RecType = 0,
         MsgID = 1,
         GroupCode = 2,
         GroupName = 3,
         OrderNo = 4,
         Enabled = 5,
         DefaultValue = 6
      }

      /// <summary>
      /// Not interchangeable with InJobTemplateDetailsFieldIndices: here Notes sits at 10, before
      /// JobActionValues, while in the template layout it is last, at 16.
      /// </summary>
      public enum InJobDetailsFieldIndices
      {
         RecType = 0,
         JobCode = 1,
         JobItemCode = 2,
         GroupCode = 3,
         Mandatory = 4,
         MinValue = 5,
         MaxValue = 6,
         ItemDependancy = 7,
         DependancyValue = 8,
         ItemValue = 9,
         Notes = 10,
         JobActionValues = 11,
         MinLength = 12,
         MaxLength = 13,
         FormatExpression = 14,
         FormatHelper = 15,
         DocumentLink = 16
      }

      /// <summary>
      /// Layout of a document record inside a V03 or later job template message, read by
      /// ProcessJobDocumentRecord for data records whose type does not start with 'A'.
      /// </summary>
      public enum InJobDocumentsFieldIndices
      {
         RecType = 0,
         JobCode = 1,
         Filename = 2,
         Description = 3,
         RetrievalMethod = 4,
         RetrievalDetails = 5
      }

      public enum InJobFormFieldIndices
      {
         RecType = 0,
         MsgID = 1,
         Code = 2,
         JobTemplateCode = 3,
         FormDefinition = 4,
         Description = 5
      }

      /// <summary>
      /// Fields 11 to 14 are read only above Initial, 15 only from V03 and 16 only from V04.
      /// Records of earlier versions are not indexed at those positions.
      /// </summary>
      public enum InJobTemplateDetailsFieldIndices
      {
         RecType = 0,
         TemplateCode = 1,
         JobItemCode = 2,
         GroupCode = 3,
         Mandatory = 4,
         MinValue = 5,
         MaxValue = 6,
         ItemDependancy = 7,
         DependancyValue = 8,
         ItemValue = 9,
         JobActionValues = 10,
         MinLength = 11,
         MaxLength = 12,
         FormatExpression = 13,
         FormatHelper = 14,
         DocumentLink = 15,
         Notes = 16
      }

      /// <summary>
      /// DocumentLink at 6 is read by ProcessJobTemplateMessage only for V03 and later.
      /// </summary>
      public enum InJobTemplateFieldIndices
      {
         RecType = 0,
         MsgID = 1,
         TemplateCode = 2,
         Description = 3,
         OrderNo = 4,
         Enabled = 5,
         DocumentLink = 6
      }

      public enum InListDetailsFieldIndices
      {
         RecType = 0,
         ListCode = 1,
         Code = 2,
         Value = 3,
         Order = 4,
         SublistCode = 5
      }

      public enum InNewJobFieldIndices
      {
         RecType = 0,
         MsgID = 1,
         JobCode = 2,
         StatusCode = 3,
         StatusNotes = 4,
         WorkType = 5,
         FilledJobFlag = 6,
         ProposedDate = 7,
         TimeOfDay = 8,
         ProjectNo = 9,
         SubProjectNo = 10,
         DeveloperName = 11,
         SiteAddress1 = 12,
         SiteAddress2 = 13,
         PlotNo = 14,
         MeterPointReference = 15,
         TASAddress1 = 16,
         TASAddress2 = 17,
         ExtraInfo = 18,
         DocumentLink = 19
      }

      /// <summary>
      /// ProcessJobTemplateMessage reads each data record's type through this enum's RecType, which
      /// is 0 as in every other layout here.
      /// </summary>
      public enum InNewJobItemFieldIndices
      {
         RecType = 0,
         MsgID = 1,
         JobItemCode = 2,
         JobItemName = 3,
         DataType = 4,
         ListCode = 5,
         PresetCodes = 6
      }

      public enum InNewJobItemV01FieldIndices
      {
         RecType = 0,
         MsgID = 1,
         JobItemCode = 2,
         JobItemName = 3,
         DataType = 4,
         ListCode = 5,
         PresetListCodes = 6
      }

      public enum InNewListFieldIndices
      {
         RecType = 0,
         MsgID = 1,
         ListCode = 2
      }

      /// <summary>
      /// Layout of the 'E' record at position 2 of multi-record messages. NoOfRecords is parsed
      /// with int.Parse, so non-numeric text throws and ends in the caller's catch.
      /// </summary>
      public enum InNoOfRecordsFieldIndices
      {
         RecType = 0,
         NoOfRecords = 1
      }

      /// <summary>
      /// Same positions as InNonconfRespIndices; ProcessNonconfMessage still picks between the two
      /// by message type.
      /// </summary>
      public enum InNonconfCauseIndices
      {
         RecType = 0,
         Code = 1,
         Value = 2,
         OrderNo = 3,
         Enabled = 4
      }

      public enum InNonconfRespIndices
      {
         RecType = 0,
         Code = 1,
         Value = 2,
         OrderNo = 3,
         Enabled = 4
      }

      public enum InRemoveJobTemplateFieldIndices
      {
         RecType = 0,
         MsgID = 1,
         JobTemplateRef = 2
      }

      public enum InUpdateSettingsFieldIndices
      {
         RecType = 0,
         MsgID = 1
      }

      public enum InUpdateSettingsItemFieldIndices
      {
         RecType = 0,
         SettingName = 1,
         SettingValue = 2
      }

      #endregion //Messaging numbers

      #endregion //Types

      #region Methods

      /// <summary>
      /// Upserts one job detail group from a message of exactly two records, with the group data in
      /// record 1. The group is built with ID -1 and looked up by code. It is then inserted, or
      /// given the stored ID and updated. Returns true on success and the Failure result otherwise,
      /// including for caught exceptions.
      /// </summary>
      private bool ProcessGroupMessage(
         Message
            messageToProcess)
      {
         try
         { 
            int
               recCount;

            // Get the 2 records from the message & do some basic error checking
            recCount = messageToProcess.GetRecordCount();
            // Any count other than two fails. Extra records are rejected here, whereas the abort
            // reason and basic list item messages accept and ignore them.
            if (recCount != 2)
            {
               return Failure("ProcessGroupMessage", "Message has " + recCount.ToString() + " records, but should have 2.");
            }
            Record
               recordList = messageToProcess.GetRecord(1);
            // If OrderNo or Enabled cannot be cast to int, the exception is caught below and
            // reported through Failure.
            Origin.GenLib.Field
               fldGroupCode = recordList.GetField((int)InGroupFieldIndices.GroupCode),
               fldGroupName = recordList.GetField((int)InGroupFieldIndices.GroupName),
               fldOrderNo = recordList.GetField((int)InGroupFieldIndices.OrderNo),
               fldEnabled = recordList.GetField((int)InGroupFieldIndices.Enabled),
               fldDefaultValue = recordList.GetField((int)InGroupFieldIndices.DefaultValue);

            // Create group
            JobDetailGroup
               jobDetailGroup = new JobDetailGroup(-1, // table ID -1 = dont know
                  fldGroupCode.GetFieldValue().ToString(),
                  fldGroupName.GetFieldValue().ToString(),
                  (int)fldOrderNo.GetFieldValue(),
                  MiscFunc.IntToBool((int)fldEnabled.GetFieldValue()),
                  fldDefaultValue.GetFieldValueAsByteArray()
               );

            // Starts at -1 so that, together with the -1 check below, a code with no stored group
            // leads to an insert.
            int
               actualGroupID = -1;
            // So far so good - check if the group already exists.
            if (!
               _busLogic.GetGroupIDOrMinus1FromCode(
                  jobDetailGroup.GetCode(),
                  ref actualGroupID))
            {
               return Failure("ProcessGroupMessage", "Failed to retrieve Group ID from code '" + jobDetailGroup.GetCode() + "' with error: " + _busLogic.GetLastError());
            }

            // After a successful lookup, -1 means no group has this code; any other value is the
            // existing group's ID.
            if (actualGroupID == -1)
            {
               // Group doesnt exist in the database add a new one
               if (!
                  _busLogic.InsertGroup(jobDetailGroup)
                  )
               {
                  return Failure("ProcessGroupMessage", "Failed to insert group '" + jobDetailGroup.GetCode() + "' with error: " + _busLogic.GetLastError());
               }
            }
            else
            {
               // Group exist update the exist - first set the ID in groupRecord                                    
               jobDetailGroup.SetID(actualGroupID);
               // Now update the current group
               if (!
                  _busLogic.UpdateGroup(jobDetailGroup)
                  )
               {
                  return Failure("ProcessGroupMessage", "Failed to update group '" + jobDetailGroup.GetCode() + "' with error: " + _busLogic.GetLastError());
               }
            }

            return true;
         }
         catch (Exception ex)
         {
            return Failure("ProcessGroupMessage", ex);
         }
      }

      /// <summary>
      /// Upserts one abort reason, taken from record 1, as a SimpleListItem in the AbortReason
      /// basic list. At least two records are required, and records after record 1 are not read.
      /// </summary>
      private bool ProcessAbortReasonMessage(Message messageToProcess)
      {
         try
         {
            int recCount = messageToProcess.GetRecordCount();
            if (recCount < 2)
            {
               return Failure("ProcessAbortReasonMessage", "Message has only " + recCount.ToString() + " records.");
            }

            // Get the record out of the message & parse out the field values
            Record record = messageToProcess.GetRecord(1);
            SimpleListItem
               abortReasonItem;

            Origin.GenLib.Field
               fldAbortCode = record.GetField((int)InAbortFieldIndices.AbortCode),
               fldDescription = record.GetField((int)InAbortFieldIndices.Description),
               fldOrderNo = record.GetField((int)InAbortFieldIndices.OrderNo),
               fldEnabled = record.GetField((int)InAbortFieldIndices.Enabled);

            // The ID 1 is a placeholder. ProcessBasicListItem overwrites it with the stored ID
            // when the code already exists, and otherwise passes the item as is to
            // InsertBasicListItem.
            abortReasonItem = new SimpleListItem(
               1,
               fldAbortCode.GetFieldValue().ToString(),
               fldDescription.GetFieldValue().ToString(),
               (int)fldOrderNo.GetFieldValue(),
               MiscFunc.IntToBool((int)fldEnabled.GetFieldValue()));

            // ProcessBasicListItem has already reported the reason through Failure, so false is
            // returned without a second message.
            if (!ProcessBasicListItem(BasicList.BasicListType.AbortReason, abortReasonItem))
            {
               return false;
            }

            return true;
         }
         catch (Exception ex)
         {
#pragma warning disable HAA0101 // Array allocation for params parameter
            return Failure("ProcessAbortReasonMessage", ex);
#pragma warning restore HAA0101 // Array allocation for params parameter
         }
      }

      /// <summary>
      /// Parses a whole job template message and saves header, details, documents and document
      /// links together. Record 1 is the template header. Record 2 is an 'E' record whose count is
      /// the number of detail records, and data starts at record 3. From V03, data records whose
      /// type starts with 'A' are details and the rest are documents; before V03 all are details.
      /// The save call is made only after every record has parsed and the detail count matches.
      /// </summary>
      private bool ProcessJobTemplateMessage(Message messageToProcess, Messaging.JobTemplateMessageVersion jobTemplateMsgVers)
      {
         int
            recCount,
            i;
         Record
            record;

         // Job Template
         JobTemplateHeader
            jobTemplateHeader;

         Origin.GenLib.Field
            fldMsgID = null,
            fldJobTemplateCode = null,
            fldDescription,
            fldOrderNo,
            fldEnabled;

         string
            strJobTemplateCode,
            strFlag;

         // Job Template Details
         JobDetail
            jobDetail = null;

         int
            totalNoOfJobTemplateDetails;

         // docLink variables
         string
            docLinkString = null;
         // docLinkList and filenameList collect links from the header, under index 0, and from
         // each detail, under index detail + 1. They are passed by ref into ParseDocumentLinkInfo.
         List<JobDocument>
            jobDocumentList = new List<JobDocument>();
         List<DocumentLinkInfo>
            docLinkList = new List<DocumentLinkInfo>();
         
         List<string>
            filenameList = new List<string>();
         List<JobDetail>
            jobDetailList = new List<JobDetail>();

         try
         {
            recCount = messageToProcess.GetRecordCount();

            // Basic Check
            if (recCount < 2)
            {
               return Failure("ProcessJobTemplateMessage", "Message has only " + recCount.ToString() + " records.");
            }

            // Parse Template Header
            record = messageToProcess.GetRecord(1);

            Origin.GenLib.Field
               fldMsgID1 = record.GetField((int)InJobTemplateFieldIndices.MsgID),
               fldJobTemplateCode1 = record.GetField((int)InJobTemplateFieldIndices.TemplateCode),
               fldDescription1 = record.GetField((int)InJobTemplateFieldIndices.Description),
               fldOrderNo1 = record.GetField((int)InJobTemplateFieldIndices.OrderNo),
               fldEnabled1 = record.GetField((int)InJobTemplateFieldIndices.Enabled);
            fldMsgID = fldMsgID1;
            fldJobTemplateCode = fldJobTemplateCode1;
            fldDescription = fldDescription1;
            fldOrderNo = fldOrderNo1;
            fldEnabled = fldEnabled1;

            // Try to parse document link
            if (jobTemplateMsgVers >= JobTemplateMessageVersion.V03)
            {
               // A null link string skips parsing. A non-null one is parsed under index 0, the
               // slot kept for the header's own link.
               docLinkString = record.GetField((int)InJobTemplateFieldIndices.DocumentLink).GetFieldValueAsString();
               if (docLinkString != null)
               {
                  // On failure, the message from GetLastError is re-reported under this method's
                  // name.
                  if (!ParseDocumentLinkInfo(docLinkString, 0, ref docLinkList, ref filenameList))
                  {
                     return Failure("ProcessJobTemplateMessage", GetLastError());
                  }
               }
            }

            // Now parse out into the job code template
            strJobTemplateCode = (string)fldJobTemplateCode.GetFieldValueAsString();

            // We should have at least 2 records at this point and then some..
            if (recCount < 3)
            {
               return Failure("ProcessJobTemplateMessage", "Update Job Template Message is missing an 'E' record");
            }

            // Check the 3rd record is the E record..
            record = messageToProcess.GetRecord(2);
            strFlag = record.GetField((int)InNoOfRecordsFieldIndices.RecType).GetFieldValueAsString();
            if (strFlag != "E")
            {
               return Failure("ProcessJobTemplateMessage", "Update Job Template Message's third record has record type '" + strFlag + "'.  Expected 'E'");
            }

            // Do a last parse test to see if there is any Job Template Details to process
            if (recCount <= 3)
            {
               // With exactly three records there is an 'E' record but no data, so an empty
               // template is rejected before its count is parsed.
               return Failure("ProcessJobTemplateMessage", "Update Job Template Message must contain at least one job template detail");
            }

            // Get the Number of job template details
            totalNoOfJobTemplateDetails = int.Parse(record.GetField((int)InNoOfRecordsFieldIndices.NoOfRecords).GetFieldValueAsString());

            // make sure things match up
            int
               orderNoChecker = -1;
            // A null OrderNo becomes -1 in the header. Enabled has no null check, so it must hold
            // an integer string or int.Parse throws into the catch.
            if (!fldOrderNo.IsNull())
            {
               orderNoChecker = int.Parse(fldOrderNo.GetFieldValueAsString());
            }

            // create the job template header struct
            jobTemplateHeader = new JobTemplateHeader(
               fldMsgID.GetFieldValueAsString(),
               strJobTemplateCode,
               fldDescription.GetFieldValueAsString(),
               orderNoChecker,
               MiscFunc.IntToBool(int.Parse(fldEnabled.GetFieldValueAsString()))
            );

            // Starts at -1 and is incremented before use, so the first document gets index 0 and
            // is reported as document #1.
            int docIndex = -1;
            JobDocument jobDocument = null;

            // Parse in the job template details records.
            for (i = 3; i < recCount; i++)
            {
               // Data records start at position 3. The i - 3 passed to
               // ProcessJobTemplateDetailRecord is the zero-based position among all data records;
               // it numbers that detail's error messages and its document link index.
               record = messageToProcess.GetRecord(i);

               // Get type of record
               strFlag = record.GetField((int)InNewJobItemFieldIndices.RecType).GetFieldValueAsString();

               // The || short-circuits, so before V03 the type string is not indexed at all. From
               // V03, an empty type string throws on strFlag[0] and is reported by the catch.
               if (jobTemplateMsgVers < JobTemplateMessageVersion.V03 || strFlag[0] == 'A')
               {
                  // We are at version <= V02 OR we are V03 and have detail

                  // Create a new job template detail
                  if (!ProcessJobTemplateDetailRecord(
                         record,
                         jobTemplateMsgVers,
                         0,
                         strJobTemplateCode,
                         i - 3,
                         totalNoOfJobTemplateDetails,
                         ref jobDetail,
                         ref docLinkList,
                         ref filenameList))
                  {
                     return Failure("ProcessJobTemplateMessage", GetLastError());
                  }

                  // Now store the parsed record in jobTemplateDetailList
                  jobDetailList.Add(jobDetail);
               }
               else
               {
                  // We are V03 and have job documents
                  docIndex++;
                  if (!ProcessJobDocumentRecord(record, docIndex, ref jobDocument))
                  {
                     return Failure("ProcessJobTemplateMessage", "Failed to process document #" + (docIndex + 1).ToString() + " with error: " + GetLastError());
                  }
                  // Each successful call assigns a new object to jobDocument, as it does to
                  // jobDetail, so every list entry is distinct.
                  jobDocumentList.Add(jobDocument);
               }
            }

            // now check the number of details
            if (totalNoOfJobTemplateDetails != jobDetailList.Count)
            {
               // Only detail records count toward the 'E' total. For example, a count of 4 with
               // four 'A' records and two documents passes, while three 'A' records fail.
               return Failure("ProcessJobTemplateMessage", jobDetailList.Count.ToString() + " job template detail records found.  Expected " + totalNoOfJobTemplateDetails.ToString());
            }

            // Great so far so good.. Now insert or update job template 
            if (!_busLogic.InsertOrUpdateJobTemplate(
                  jobTemplateHeader,
                  jobDetailList,
                  jobDocumentList,
                  docLinkList))
            {
               return Failure("ProcessJobTemplateMessage", _busLogic.GetLastError());
            }

            return true;
         }
         catch (Exception exc)
         {
            return Failure("ProcessJobTemplateMessage", exc);
         }
      }

      /// <summary>
      /// Builds one JobDetail from a template detail record and returns it through templateDetail,
      /// adding any document link on the record to documentLinkArray and filenameList. It checks
      /// the mandatory state, the dependency index, the template code, the job item and the group
      /// against stored data. Version-dependent fields are read only when messageVersion includes
      /// them. templateDetail is assigned only when every check passes.
      /// </summary>
      private bool ProcessJobTemplateDetailRecord(
         Record
            record,
         Messaging.JobTemplateMessageVersion
            messageVersion,
         int
            templateID,
         string
            strTemplateCode,
         int
            detailIndex,
         int
            totalNoOfJobTemplateDetails,
         ref JobDetail
            templateDetail,
         ref List<DocumentLinkInfo>
            documentLinkArray,
         ref List<string>
            filenameList)
      {
         // Fields
         Origin.GenLib.Field
            fldTemplateCode = null,
            fldJobItemCode = null,
            fldGroupCode = null,
            fldMandatory = null,
            fldMinValue = null,
            fldMaxValue = null,
            fldItemDependancy = null,
            fldDependancyValue = null,
            fldItemValue = null,
            fldJobActionValues = null,
            fldMinLength = null,
            fldMaxLength = null,
            fldFormatExpression = null,
            fldFormatHelper = null;

         // Creation
         string
            strTemplateNameCategory,
            strJobItemCode,
            strGroupCode,
            strMandatory,
            strErrHead,
            strDocLink = null,
            notes = null;
         MandatoryState
            mandatoryState;

         JobDetail.DependancyInfo
            dependancyInfo;

         List<string>
            jobActionValuesArray;
         int
            actualJobItemID = 0,
            actualGroupID = 0,
            minLength = -1,
            maxLength = -1;

         // Misc
         JobItem
            jobItemErrChk;

         // For example, code 'T1' with detailIndex 0 gives "Error in template (code 'T1'),
         // template detail #1: ", which prefixes every error this method reports.
         strErrHead = "Error in template (code '" + strTemplateCode +
            "'), template detail #" + ((int)(detailIndex + 1)).ToString() + ": ";

         try
         {
            Origin.GenLib.Field
               fldTemplateCode1 = record.GetField((int)InJobTemplateDetailsFieldIndices.TemplateCode),
               fldJobItemCode1 = record.GetField((int)InJobTemplateDetailsFieldIndices.JobItemCode),
               fldGroupCode1 = record.GetField((int)InJobTemplateDetailsFieldIndices.GroupCode),
               fldMandatory1 = record.GetField((int)InJobTemplateDetailsFieldIndices.Mandatory),
               fldMinValue1 = record.GetField((int)InJobTemplateDetailsFieldIndices.MinValue),
               fldMaxValue1 = record.GetField((int)InJobTemplateDetailsFieldIndices.MaxValue),
               fldItemDependancy1 = record.GetField((int)InJobTemplateDetailsFieldIndices.ItemDependancy),
               fldDependancyValue1 = record.GetField((int)InJobTemplateDetailsFieldIndices.DependancyValue),
               fldItemValue1 = record.GetField((int)InJobTemplateDetailsFieldIndices.ItemValue),
               fldJobActionValues1 = record.GetField((int)InJobTemplateDetailsFieldIndices.JobActionValues);
            // For Initial records the length and format fields stay null. Later code guards them
            // by the version test and by null checks.
            if (messageVersion > JobTemplateMessageVersion.Initial)
            {
               fldMinLength = record.GetField((int)InJobTemplateDetailsFieldIndices.MinLength);
               fldMaxLength = record.GetField((int)InJobTemplateDetailsFieldIndices.MaxLength);
               fldFormatExpression = record.GetField((int)InJobTemplateDetailsFieldIndices.FormatExpression);
               fldFormatHelper = record.GetField((int)InJobTemplateDetailsFieldIndices.FormatHelper);
            }
            else
            {
               fldMinLength = null;
               fldMaxLength = null;
               fldFormatExpression = null;
               fldFormatHelper = null;
            }
            // The document link and notes stay null unless the version carries them, so notes
            // reaches JobDetail as null before V04.
            if (messageVersion >= JobTemplateMessageVersion.V03)
            {
               strDocLink = record.GetField((int)InJobTemplateDetailsFieldIndices.DocumentLink).GetFieldValueAsString();
            }
            if (messageVersion >= JobTemplateMessageVersion.V04)
            {
               notes = record.GetField((int)InJobTemplateDetailsFieldIndices.Notes).GetFieldValueAsString();
            }
            fldTemplateCode = fldTemplateCode1;
            fldJobItemCode = fldJobItemCode1;
            fldGroupCode = fldGroupCode1;
            fldMandatory = fldMandatory1;
            fldMinValue = fldMinValue1;
            fldMaxValue = fldMaxValue1;
            fldItemDependancy = fldItemDependancy1;
            fldDependancyValue = fldDependancyValue1;
            fldItemValue = fldItemValue1;
            fldJobActionValues = fldJobActionValues1;

            // Parse mandatory string
            strMandatory = fldMandatory.GetFieldValue().ToString();

            // A starting value is needed because the state is passed by ref; a failed parse
            // returns before the value is used.
            mandatoryState = (MandatoryState)1;
            if (!JobDetail.GetMandatoryStateFromString(strMandatory, ref mandatoryState))
            {
               return Failure("ProcessJobTemplateDetailRecord", strErrHead + "The mandatory state '" +
                              strMandatory + "' is unrecognised. Cannot update job");
            }

            // Create dependancy info
            int detailDependancy = -1;
            // The dependency index is encoded as follows: null means none, 0 means Multiple, and
            // 1..N is a one-based detail number turned into a zero-based index. With 5 details, 3
            // becomes index 2, while 6 or -1 fails the range check.
            if (fldItemDependancy.IsNull())
            {
               dependancyInfo = new JobDetail.DependancyInfo(
                  JobDetail.DependancyType.None,
                  fldDependancyValue.GetFieldValueAsString());
            }
            else
            {
               detailDependancy = (int)fldItemDependancy.GetFieldValue();
               if (detailDependancy < 0 || detailDependancy > totalNoOfJobTemplateDetails)
               {
                  return Failure("ProcessJobTemplateDetailRecord", strErrHead + "detailDependancy '" + detailDependancy.ToString() + "' should be between 0 and " + totalNoOfJobTemplateDetails.ToString() + ".");
               }
               if (detailDependancy == 0)
               {
                  dependancyInfo = new JobDetail.DependancyInfo(
                     JobDetail.DependancyType.Multiple,
                     fldDependancyValue.GetFieldValueAsString());
               }
               else
               {
                  dependancyInfo = new JobDetail.DependancyInfo(
                     detailDependancy - 1,
                     fldDependancyValue.GetFieldValueAsString());
               }
            }

            strTemplateNameCategory = fldTemplateCode.GetFieldValueAsString();

            // Every detail record must carry the same template code as the header it belongs to; a
            // mismatch rejects the detail and so the whole message.
            if (strTemplateCode != strTemplateNameCategory)
            {
               return Failure("ProcessJobTemplateDetailRecord", strErrHead +
                              "Header job code '" + strTemplateNameCategory +
                              "' different from Details job code '" + strTemplateCode + "'");
            }

            strJobItemCode = fldJobItemCode.GetFieldValueAsString();

            jobItemErrChk = null;
            // The job item must already be stored. Its ID goes into the detail, and its type
            // decides the SubList check below.
            if (!_busLogic.LoadJobItem(strJobItemCode, ref jobItemErrChk))
            {
               return Failure("ProcessJobTemplateDetailRecord", strErrHead +
                              "Failed to retrieve job item with code '" + strJobItemCode +
                              "' with error " + _busLogic.GetLastError());
            }
            actualJobItemID = jobItemErrChk.GetID();
            // A SubList item must name both the detail it depends on and the dependency value; a
            // null in either is rejected.
            if (jobItemErrChk.GetItemType() == JobItem.ItemType.SubList)
            {
               if (fldItemDependancy.IsNull())
               {
                  return Failure("ProcessJobTemplateDetailRecord", strErrHead +
                                 "Item type is SubList, but dependancy index is null");
               }
               if (fldDependancyValue.IsNull())
               {
                  return Failure("ProcessJobTemplateDetailRecord", strErrHead +
                                 "Item type is SubList, but dependancy value is null");
               }
            }

            // Set group code
            strGroupCode = fldGroupCode.GetFieldValueAsString();
            // The group code is optional. When it is null, actualGroupID stays 0. When present, it
            // must resolve to a stored group, and -1 from the lookup means it does not.
            if (!fldGroupCode.IsNull())
            {
               if (!_busLogic.GetGroupIDOrMinus1FromCode(
                  strGroupCode,
                  ref actualGroupID
                  )
                  )
               {
                  return Failure("ProcessJobTemplateDetailRecord", strErrHead + "Failed to get GroupID From Group Code '" + strGroupCode + "' with error " + _busLogic.GetLastError());
               }
               if (actualGroupID == -1)
               {
                  return Failure("ProcessJobTemplateDetailRecord", strErrHead + "The Group Code '" + strGroupCode + "' does not exist.");
               }
            }


            // The list stays empty when the field is null. Otherwise the field is split as
            // text-qualified CSV, and a malformed string fails with the CSV reader's error.
            jobActionValuesArray = new List<string>();

            // Convert answer string to a validated StringArray
            if (!fldJobActionValues.IsNull())
            {
               CSV
                  csv = new CSV(CSVTextType.TextQualified);
               if (!csv.ReadFieldsFromString(fldJobActionValues.GetFieldValueAsString(), ref jobActionValuesArray))
               {
                  return Failure("ProcessJobTemplateDetailRecord", strErrHead + csv.GetLastError());
               }
            }

            // Interpret length fields
            minLength = -1;
            // -1 marks an absent length. A null MinLength or MaxLength field leaves it at -1.
            maxLength = -1;
            // The version guard keeps the null length fields of Initial records from being
            // dereferenced.
            if(messageVersion != JobTemplateMessageVersion.Initial) {
               if (!fldMinLength.IsNull())
               {
                  minLength = (int)fldMinLength.GetFieldValue();
               }
               if (!fldMaxLength.IsNull())
               {
                  maxLength = (int)fldMaxLength.GetFieldValue();
               }
            }

            string formatExpression = null;
            string formatHelper = null;
            // The format fields are left null for Initial records, so these null checks give null
            // expression and helper strings there.
            if(fldFormatExpression != null) {
               formatExpression = fldFormatExpression.GetFieldValueAsString();
            }
            if(fldFormatHelper != null) {
               formatHelper = fldFormatHelper.GetFieldValueAsString();
            }

            // Handle Document Link
            if (strDocLink != null)
            {
               // The detail's link is stored under detailIndex + 1, leaving index 0 for the
               // template header's link.
               if (!ParseDocumentLinkInfo(strDocLink, detailIndex + 1, ref documentLinkArray, ref filenameList))
               {
                  return Failure("ProcessJobTemplateDetailRecord", strErrHead + GetLastError());
               }
            }

            // Invoke the constructor and you output the resulting job template detail               
            templateDetail = new JobDetail(
               0,
               templateID,
               actualJobItemID,
               actualGroupID,
               mandatoryState,
               fldMinValue.GetFieldValueAsString(),
               fldMaxValue.GetFieldValueAsString(),
               dependancyInfo,
               fldItemValue.GetFieldValueAsByteArray(),
               notes,
               jobActionValuesArray,
               minLength,
               maxLength,
               formatExpression,
               formatHelper
            );

            return true;
         }
         catch (Exception exc)
         {
            // The exception text is added after the detail's error prefix, so the failing template
            // and detail remain identifiable.
            return Failure("ProcessJobTemplateDetailRecord", strErrHead + "Exception: " + exc.ToString());
         }
      }

      /// <summary>
      /// Builds a JobDocument from a document record and assigns jobDocument only on success.
      /// documentIndex is zero-based and shown one-based in errors.
      /// </summary>
      private bool ProcessJobDocumentRecord(
         Origin.iSite.Messaging.Record
            record,
         int
            documentIndex,
         ref JobDocument
            jobDocument)
      {
         string
            errHead = "";

         try
         {
            errHead = "Error with document #" + (documentIndex + 1).ToString() + ": ";
            string
               filename = record.GetField((int)InJobDocumentsFieldIndices.Filename).GetFieldValueAsString(),
               description = record.GetField((int)InJobDocumentsFieldIndices.Description).GetFieldValueAsString(),
               retrievalMethodStr = record.GetField((int)InJobDocumentsFieldIndices.RetrievalMethod).GetFieldValueAsString(),
               retrievalDetails = record.GetField((int)InJobDocumentsFieldIndices.RetrievalDetails).GetFieldValueAsString();

            JobDocument.JobDocRetrievalMethod
               retrievalMethod;
            try
            {
               // RetrievalMethodParse signals an unknown method by throwing. The inner catch turns
               // that into a message naming the method text, instead of the generic exception
               // report.
               retrievalMethod = JobDocument.RetrievalMethodParse(retrievalMethodStr);
            }
            catch
            {
               return Failure("ProcessJobDocumentRecord", errHead + "Unknown retrieval method '" + retrievalMethodStr + "'");
            }

            jobDocument = new JobDocument(
               filename,
               description,
               retrievalMethod,
               retrievalDetails
            );

            return true;
         }
         catch (Exception exc)
         {
            return Failure("ProcessJobDocumentRecord", errHead + (exc == null ? null : exc.ToString()));
         }
      }

      /// <summary>
      /// Upserts non-conformance causes or responsibilities. Record 2 is an 'E' record with the
      /// data count N, and the message must have exactly 3 + N records. NonconfCause selects the
      /// NonConfCause list; any other messType selects NonConfResponsibility.
      /// </summary>
      private bool ProcessNonconfMessage(Origin.iSite.Messaging.Message messageToProcess, Messaging.IMNumbers messType)
      {
         try
         {
            SimpleListItem
               basicListItem;
            Origin.GenLib.Field
               fldCode,
               fldValue,
               fldOrderNo,
               fldEnabled;
            Record
               record;
            int
               dataStart,
               dataEnd,
               noOfRecords;
            BasicList.BasicListType
               listType;

            // The index set is chosen by message type. Both enums hold the same positions, so
            // either choice reads fields 1 to 4.
            int
               iField_Code = (int)(messType == Messaging.IMNumbers.NonconfCause ? (int)InNonconfCauseIndices.Code : (int)InNonconfRespIndices.Code),
               iField_Value = (int)(messType == Messaging.IMNumbers.NonconfCause ? (int)InNonconfCauseIndices.Value : (int)InNonconfRespIndices.Value),
               iField_OrderNo = (int)(messType == Messaging.IMNumbers.NonconfCause ? (int)InNonconfCauseIndices.OrderNo : (int)InNonconfRespIndices.OrderNo),
               iField_Enabled = (int)(messType == Messaging.IMNumbers.NonconfCause ? (int)InNonconfCauseIndices.Enabled : (int)InNonconfRespIndices.Enabled);

            // Read the metadata records
            record = messageToProcess.GetRecord(2);
            // Record 2 must be the 'E' count record, and its type is compared as an exact string.
            if (record.GetField((int)InNoOfRecordsFieldIndices.RecType).GetFieldValueAsString() != "E")
            {
               return Failure("ProcessNonconfMessage", "Failed to process " + messType.ToString() + " message.  Third record type should be 'E'");
            }

            // Determine data boundaries
            noOfRecords = messageToProcess.GetRecordCount();
            // int.Parse throws for a non-numeric count, and the catch reports it.
            dataEnd = int.Parse(record.GetField((int)InNoOfRecordsFieldIndices.NoOfRecords).GetFieldValueAsString());
            dataStart = 3;
            // For example, an 'E' count of 4 needs 7 records, with data at positions 3 to 6. A
            // mismatch in either direction fails before any item is saved.
            if (noOfRecords != dataStart + dataEnd)
            {
               return Failure("ProcessNonconfMessage", "Failed to process " + messType.ToString() +
                  String.Format("message .  Incorrect number of header and data records: {0} + {1} != {2}",
                  dataStart,
                  dataEnd,
                  noOfRecords)
               );
            }

            // Read the data records - parsing them as SimpleListItems
            for (int i = dataStart; i < noOfRecords; i++)
            {
               record = messageToProcess.GetRecord(i);
               fldCode = record.GetField(iField_Code);
               fldValue = record.GetField(iField_Value);
               fldOrderNo = record.GetField(iField_OrderNo);
               fldEnabled = record.GetField(iField_Enabled);
               listType = BasicList.BasicListType.NonConfResponsibility;
               if (messType == Messaging.IMNumbers.NonconfCause)
               {
                  listType = BasicList.BasicListType.NonConfCause;
               }

               basicListItem = new SimpleListItem(
                  1,
                  fldCode.GetFieldValue().ToString(),
                  fldValue.GetFieldValue().ToString(),
                  (int)fldOrderNo.GetFieldValue(),
                  MiscFunc.IntToBool((int)fldEnabled.GetFieldValue()));

               // Each item is saved as soon as it is read, so a failure on a later record leaves
               // earlier items already inserted or updated.
               if (!ProcessBasicListItem(listType, basicListItem))
               {
#pragma warning disable HAA0101 // Array allocation for params parameter
                  return Failure("ProcessNonconfMessage", GetLastError());
#pragma warning restore HAA0101 // Array allocation for params parameter
               }
            }

            return true;
         }
         catch (Exception ex)
         {
#pragma warning disable HAA0101 // Array allocation for params parameter
            return Failure("ProcessNonconfMessage", ex);
#pragma warning restore HAA0101 // Array allocation for params parameter
         }
      }

      /// <summary>
      /// Same structure as ProcessNonconfMessage: an 'E' count at record 2, an exact total of 3 +
      /// count records, and every data record upserted into the NonConfPriority list.
      /// </summary>
      private bool ProcessActionPrioritiesMessage(Origin.iSite.Messaging.Message messageToProcess)
      {
         try
         {
            SimpleListItem
               basicListItem;
            Origin.GenLib.Field
               fldCode,
               fldValue,
               fldOrderNo,
               fldEnabled;
            Record
               record;
            int
               dataStart,
               dataEnd,
               noOfRecords;

            // Read the metadata records
            record = messageToProcess.GetRecord(2);
            if (record.GetField((int)InNoOfRecordsFieldIndices.RecType).GetFieldValueAsString() != "E")
            {
               return Failure("ProcessActionPrioritiesMessage", "Failed to process action priorities message.  Third record type should be 'E'");
            }

            // Determine data boundaries
            noOfRecords = messageToProcess.GetRecordCount();
            dataEnd = int.Parse(record.GetField((int)InNoOfRecordsFieldIndices.NoOfRecords).GetFieldValueAsString());
            dataStart = 3;
            // The total must be exactly 3 + count; more or fewer records fail before any item is
            // saved.
            if (noOfRecords != dataStart + dataEnd)
            {
               return Failure("ProcessActionPrioritiesMessage", String.Format("Failed to process action priorities message.  Incorrect number of header and data records: {0} + {1} != {2}",
                  dataStart,
                  dataEnd,
                  noOfRecords)
               );
            }

            // Read the data records - parsing them as SimpleListItems
            for (int i = dataStart; i < noOfRecords; i++)
            {
               record = messageToProcess.GetRecord(i);
               fldCode = record.GetField((int)InActionPrioritiesIndicies.Code);
               fldValue = record.GetField((int)InActionPrioritiesIndicies.Value);
               fldOrderNo = record.GetField((int)InActionPrioritiesIndicies.OrderNo);
               fldEnabled = record.GetField((int)InActionPrioritiesIndicies.Enabled);

               basicListItem = new SimpleListItem(
                  1,
                  fldCode.GetFieldValue().ToString(),
                  fldValue.GetFieldValue().ToString(),
                  (int)fldOrderNo.GetFieldValue(),
                  MiscFunc.IntToBool((int)fldEnabled.GetFieldValue()));

               // Items saved from earlier records remain saved when a later one fails.
               if (!ProcessBasicListItem(BasicList.BasicListType.NonConfPriority, basicListItem))
               {
                  return Failure("ProcessActionPrioritiesMessage", GetLastError());
               }
            }

            return true;
         }
         catch (Exception ex)
         {
#pragma warning disable HAA0101 // Array allocation for params parameter
            return Failure("ProcessActionPrioritiesMessage", ex);
#pragma warning restore HAA0101 // Array allocation for params parameter
         }
      }

      /// <summary>
      /// Upserts one item into the basic list named by the ListName field of record 1. At least two
      /// records are required, and IsDefault is read when the version is above Initial.
      /// </summary>
      private bool ProcessBasicListItemMessage(Origin.iSite.Messaging.Message messageToProcess, Messaging.BasicListItemMessageVersion messageVersion)
      {
         try
         {
            int recCount = messageToProcess.GetRecordCount();
            if (recCount < 2)
            {
               return Failure("ProcessBasicListItemMessage", "Message has only " + recCount.ToString() + " records.");
            }

            // Get the record out of the message & parse out the field values
            Record record = messageToProcess.GetRecord(1);
            SimpleListItem
               subListItem;

            Origin.GenLib.Field
               fldListName = record.GetField((int)InBasicListItemIndices.ListName),
               fldCode = record.GetField((int)InBasicListItemIndices.Code),
               fldValue = record.GetField((int)InBasicListItemIndices.Value),
               fldOrderNo = record.GetField((int)InBasicListItemIndices.OrderNo),
               fldEnabled = record.GetField((int)InBasicListItemIndices.Enabled);

            // The item is built before the list name is checked. A cast error here is reported by
            // the outer catch, and an unknown name by the inner one.
            subListItem = new SimpleListItem(
               1,
               fldCode.GetFieldValue().ToString(),
               fldValue.GetFieldValue().ToString(),
               (int)fldOrderNo.GetFieldValue(),
               MiscFunc.IntToBool((int)fldEnabled.GetFieldValue()));

            // IsDefault at index 7 is read only for V01 and later, so an Initial record is not
            // indexed there.
            if (messageVersion > BasicListItemMessageVersion.Initial)
            {
               Origin.GenLib.Field
                  fldIsDefault = record.GetField((int)InBasicListItemIndices.IsDefault);
               subListItem.SetIsDefault(MiscFunc.IntToBool((int)fldIsDefault.GetFieldValue()));
            }

            BasicList.BasicListType
               listType;

            try
            {
               // BasicListTypeParse throws for an unrecognised name. The inner catch reports the
               // name itself instead of the exception.
               listType = BasicList.BasicListTypeParse(fldListName.GetFieldValue().ToString());
            }
            catch
            {
#pragma warning disable HAA0101 // Array allocation for params parameter
               return Failure("ProcessBasicListItemMessage", "Message has incorrect list name '" + fldListName.GetFieldValue().ToString() + "'");
#pragma warning restore HAA0101 // Array allocation for params parameter
            }

            if (!ProcessBasicListItem(listType, subListItem))
            {
#pragma warning disable HAA0101 // Array allocation for params parameter
               return Failure("ProcessBasicListItemMessage", GetLastError());
#pragma warning restore HAA0101 // Array allocation for params parameter
            }

            return true;
         }
         catch (Exception ex)
         {
#pragma warning disable HAA0101 // Array allocation for params parameter
            return Failure("ProcessBasicListItemMessage", ex);
#pragma warning restore HAA0101 // Array allocation for params parameter
         }
      }

      /// <summary>
      /// Public upsert for one list item, keyed by list type and code. A lookup result of -1 leads
      /// to InsertBasicListItem. Any other ID is written into simpleListItem before
      /// UpdateBasicListItem, so the caller's item is changed on update. Every list message
      /// processor in this class goes through here.
      /// </summary>
      public bool ProcessBasicListItem(BasicList.BasicListType listType, SimpleListItem simpleListItem)
      {
         try
         {
            int
               id = 0;
            // For example, code "X1" in the AbortReason list gives "Basic List Item (code X1 -
            // type AbortReason)", used in each error below.
            string
               errHead = string.Format("Basic List Item (code {0} - type {1})",
                  simpleListItem.Code,
                  listType.ToString());

            // The lookup is scoped by listType as well as by code.
            if (!_busLogic.GetBasicListItemIDOrMinus1FromCode(listType, simpleListItem.Code, ref id))
            {
#pragma warning disable HAA0101 // Array allocation for params parameter
               return Failure("ProcessBasicListItem", "Failed to see if " + errHead + " exists with error: " + _busLogic.GetLastError());
#pragma warning restore HAA0101 // Array allocation for params parameter
            }

            // UpdateBasicListItem receives no list type, so the ID set from the lookup is what
            // identifies the stored item.
            if (id == -1)
            {
               // List item doesnt exist in the database add a new one
               if (!_busLogic.InsertBasicListItem(listType, simpleListItem))
               {
#pragma warning disable HAA0101 // Array allocation for params parameter
                  return Failure("ProcessBasicListItem", "Failed to insert " + errHead + " from message with error: " + _busLogic.GetLastError());
#pragma warning restore HAA0101 // Array allocation for params parameter
               }
            }
            else
            {
               // List item exists in database update it instead - first set the ID in the simpleListItem
               simpleListItem.SetID(id);

               // Now update the current list
               if (!_busLogic.UpdateBasicListItem(simpleListItem))
               {
#pragma warning disable HAA0101 // Array allocation for params parameter
                  return Failure("ProcessBasicListItem", "Failed to update " + errHead + " from message with error: " + _busLogic.GetLastError());
#pragma warning restore HAA0101 // Array allocation for params parameter
               }
            }

            return true;
         }
         catch (Exception ex)
         {
            return Failure("ProcessBasicListItem", ex);
         }
      }

      /// <summary>
      /// Builds an acknowledgement for MessageToAcknowledge from the outbound holding client's
      /// template for outgoingMessageType, and queues a clone on that client's inbound queue.
      /// Identifying fields are copied from record 1 of the acknowledged message. The positions of
      /// the ack type and notes shift with extraFields.
      /// </summary>
      private bool CreateAcknowledgement(
         Messaging.OMNumbers
            outgoingMessageType,
         Messaging.AcknowledgementTypes
            ackType,
         string
            AcknowledgeNotes,
         Message
            MessageToAcknowledge)
      {
         // Ends at -1, 0 or 1. The ack type then goes to field 3 + extraFields and the notes to
         // field 4 + extraFields.
         int
            extraFields = 0; // This is just used to make the code for sending back the indices one less ugly, avoids having 3 indices for the V3 version in the message

         try
         {
            // Get a new acknowledgement message
            int
               messNo = GetMessageNoFromMessageType(outgoingMessageType);
            // The template returned here is filled in place and cloned before it is queued.
            Message
               acknowledgementMessage = _clientList[OutboundHoldingAreaClientIndex].GetMessageTemplate(messNo);

            // Set the iSiteOut user name to THE portal user we're sending to..

            acknowledgementMessage.SetUserName(_busLogic.iJob2Settings.portalDestination);

            // Header records
            acknowledgementMessage.GetRecord(0).GetField(0).SetFieldValueToDefault();
            // Header fields 0 and 1 and detail field 0 are reset to their defaults rather than
            // copied from the acknowledged message.
            acknowledgementMessage.GetRecord(0).GetField(1).SetFieldValueToDefault();

            // Details records
            acknowledgementMessage.GetRecord(1).GetField(0).SetFieldValueToDefault();
            // Field 1 is copied from the same position in the acknowledged message, which is MsgID
            // in the inbound layouts that have one.
            if (!acknowledgementMessage.GetRecord(1).SetFieldValueFromString(1, MessageToAcknowledge.GetRecord(1).GetField(1).GetFieldValue().ToString()))
            {
               return Failure("CreateAcknowledgement", acknowledgementMessage.GetLastError());
            }

            // Adjust fields on the basis of the outgoing message
            // Update settings and list acknowledgements have no description field, all others have one
            if (outgoingMessageType == Messaging.OMNumbers.AckUpdateSettings ||
                  (outgoingMessageType >= Messaging.OMNumbers.AckNonconfCause &&
                  outgoingMessageType <= Messaging.OMNumbers.AckActionPriorities))
            {
               // The range test relies on the declared numeric order of OMNumbers, so any
               // acknowledgement type declared between AckNonconfCause and AckActionPriorities
               // also drops the description field.
               extraFields--;
            }
            else
            {
               // Otherwise the field at position 2 of the acknowledged message, for example a
               // group or template code, is copied across.
               if (!acknowledgementMessage.GetRecord(1).SetFieldValueFromString(2, MessageToAcknowledge.GetRecord(1).GetField(2).GetFieldValue().ToString()))
               {
#pragma warning disable HAA0101 // Array allocation for params parameter
                  return Failure("CreateAcknowledgement", acknowledgementMessage.GetRecord(1).GetLastError());
#pragma warning restore HAA0101 // Array allocation for params parameter
               }
            }

            // Job and basic list item messages have an additional column
            switch (outgoingMessageType)
            {
               // AckJob and AckBasicListItem also copy field 3, for example a basic list item's
               // code, which pushes the ack type and notes one place further.
               case Messaging.OMNumbers.AckJob:
               case Messaging.OMNumbers.AckBasicListItem:
               {
                  if (!acknowledgementMessage.GetRecord(1).SetFieldValueFromString(3, MessageToAcknowledge.GetRecord(1).GetField(3).GetFieldValue().ToString()))
                  {
#pragma warning disable HAA0101 // Array allocation for params parameter
                     return Failure("CreateAcknowledgement", acknowledgementMessage.GetLastError());
#pragma warning restore HAA0101 // Array allocation for params parameter
                  }
                  extraFields++;
                  break;
               }
            }

            // Now the standard acks
            if (!acknowledgementMessage.GetRecord(1).SetFieldValueFromString(3 + extraFields, GetAcknowledgementTypeString(ackType)))
            {
#pragma warning disable HAA0101 // Array allocation for params parameter
               return Failure("CreateAcknowledgement", acknowledgementMessage.GetLastError());
#pragma warning restore HAA0101 // Array allocation for params parameter
            }

            // Only send the notes if they are not an empty string - strip out EOL and limit to length
            if (AcknowledgeNotes != null && AcknowledgeNotes != "")
            {
               // Line breaks become spaces and the text is cut to maxAcknowledgeNotesLength
               // characters. Null or empty notes skip this and are written as given.
               AcknowledgeNotes = AcknowledgeNotes.Replace('\r', ' ');
               AcknowledgeNotes = AcknowledgeNotes.Replace('\n', ' ');
               if (AcknowledgeNotes.Length > maxAcknowledgeNotesLength)
               {
                  AcknowledgeNotes = AcknowledgeNotes.Substring(0, maxAcknowledgeNotesLength);
               }
            }
            // With extraFields 1 the notes go to field 5, with 0 to field 4, and with -1 to field
            // 3.
            if (!acknowledgementMessage.GetRecord(1).SetFieldValueFromString(4 + extraFields, AcknowledgeNotes))
            {
#pragma warning disable HAA0101 // Array allocation for params parameter
               return Failure("CreateAcknowledgement", acknowledgementMessage.GetLastError());
#pragma warning restore HAA0101 // Array allocation for params parameter
            }

            // Clone the message & put it into the transport (outbound) client's INBOUND message queue that will be processed..
            if (!_clientList[OutboundHoldingAreaClientIndex].AddInboundMessage(acknowledgementMessage.Clone())) // GenLib, need to copy / clone as the messages internal client pointer needs changing
            {
#pragma warning disable HAA0101 // Array allocation for params parameter
               // The failure text includes the outbound client's own last error.
               return Failure("CreateAcknowledgement", "Cannot add Acknowledgement messages to inbound queue for outbound client with error: " + _clientList[OutboundHoldingAreaClientIndex].GetLastError());
#pragma warning restore HAA0101 // Array allocation for params parameter
            }

            return true;
         }
         catch (Exception ex)
         {
#pragma warning disable HAA0101 // Array allocation for params parameter
            return Failure("CreateAcknowledgement", ex);
#pragma warning restore HAA0101 // Array allocation for params parameter
         }
      }

      #region Error Message Interface

      /// <summary>
      /// The Failure overloads delegate to the shared ErrorMessage object, whose last message
      /// GetLastError returns. Callers return the Failure result directly.
      /// </summary>
      private bool Failure(String funcName, string message)
      {
         return ErrorMessage.Failure(funcName, message);
      }

      private bool Failure(String funcName, Exception ev)
      {
         return ErrorMessage.Failure(funcName, ev);
      }

      private bool Failure(String funcName, string preamble, Exception ev)
      {
         return ErrorMessage.Failure(funcName, preamble, ev);
      }

      /// <summary>
      /// Public so callers of ProcessBasicListItem can read the reason after a failed call.
      /// </summary>
      public string GetLastError()
      {
         return ErrorMessage.GetLastError();
      }

      #endregion // Error Message Interface

      #endregion //Methods

      /// <summary>
      /// Two codes in the same order as the AcknowledgementTypes members. The array is static, so
      /// all instances share it.
      /// </summary>
      private static string[] acknowledgementTypeStrings = { "ACKN", "ERRO" };
   }

}
