/*
 * Declares the storage contract a job business layer works through: existence checks, code-to-ID
 * lookups, loads, updates, inserts, deletes, settings, portal messaging and transactions, on one
 * interface that also inherits IWP7PortalAccess. Apart from Reconnect and GetLastError, every
 * member returns bool. Members that produce data hand it back through a ref parameter, so a caller
 * declares a variable, makes the call and then reads the variable. Jobs, lists, groups and items
 * are keyed both by string code and by int ID. The Get...FromCode lookups bridge the two for
 * members such as LoadJobActions, DeleteJob or UpdateList that take only IDs.
 */
namespace Origin.iJob2.Model
{
    using System;
    using System.Collections.Generic;
    using Android.Database;
    using Android.Content;
    using Origin.GenLib;
    using Origin.iSite.Messaging.DataAccess;

    // data access interface
    public interface IBusLogicDataAccess : IWP7PortalAccess
    {
        /// <summary>
        /// Arguments arrive as a plain object, so what must be passed is decided by the
        /// implementing class.
        /// </summary>
        bool Initialise(object objInitArgs);
        /// <summary>
        /// jobLogic is passed by ref, so the implementation may replace the caller's reference
        /// rather than only fill the existing object.
        /// </summary>
        bool InitialiseJobLogic(JobSpace jobSpace, ref JobLogic jobLogic);
        void Reconnect();

        /// <summary>
        /// The existence answer comes back in exists and is separate from the return value, so
        /// check both after each Does or Do call.
        /// </summary>
        bool DoesJobExist(string jobCode, ref bool exists);
        bool DoesJobTemplateExist(string jobTemplateCode, ref bool exists);
        bool DoesListExist(string listCode, ref bool exists);
        bool DoesJobItemExist(string jobItemCode, ref bool exists);
        /// <summary>
        /// List item codes are looked up within a given list ID, which a caller holding only a list
        /// code gets first from GetListIDFromCode.
        /// </summary>
        bool DoesListItemExist(int listID, string listItemCode, ref bool exists);
        bool DoesGroupExist(string groupCode, ref bool exists);
        /// <summary>
        /// Basic list items are keyed by the pair of list type and code, so the same code can be
        /// checked under different BasicListType values.
        /// </summary>
        bool DoesBasicListItemExist(BasicList.BasicListType basicListType, string basicListItemCode, ref bool exists);
        bool DoesOutboxMessageExist(string sendReference, ref bool exists);
        bool DoMainSettingsExist(ref bool exists);
        bool DoAutoNumberSettingsExist(ref bool exists);
        bool DoActionAutoNumberSettingsExist(ref bool exists);

        bool SetDBOptions();
        bool GetDatabaseVersionInfo(ref DBVersionInfo dbVersionInfo);

        /// <summary>
        /// Uses the same list ID and item code key as GetListItemIDFromListIDAndCode, but returns
        /// the item's value text instead of its ID.
        /// </summary>
        bool GetListItemValueFromListIDAndCode(int listID, string listItemCode, ref string listItemValue);
        bool GetActionIDFromRef(string actionCode, ref int actionID);
        bool GetJobIDFromCode(string jobCode, ref int jobID);
		bool GetJobCodeFromID(int jobID, ref string jobCode);
		bool GetJobTemplateIDFromCode(string jobCode, ref int jobID);
        bool GetListIDFromCode(string listCode, ref int listID);
        bool GetListItemIDFromListIDAndCode(int listID, string listItemCode, ref int listItemID);
        bool GetJobItemIDFromCode(string jobItemCode, ref int jobItemID);
        bool GetGroupIDFromCode(string groupCode, ref int groupID);
        bool GetBasicListItemIDFromCode(BasicList.BasicListType basicListType, string basicListItemCode, ref int basicListItemID);
        bool GetPresetCategoryIDFromCode(string presetCategoryCode, ref int presetCategoryID);
        bool GetJobStatus(string jobCode, ref JobHeader.JobStatus jobStatus);
        bool GetJobTransmitStatus(string jobCode, ref TransmitStatus jobTransmitStatus);
        bool GetNumberOfPortalOutboxMessages(ref int nMessages);
        bool GetNumberOfJobsAtTransmitStatus(TransmitStatus jobTransmitStatus, ref int nRecords);
        /// <summary>
        /// Counts across several transmit statuses at once, narrowed to the time window between
        /// dtFrom and dtTo.
        /// </summary>
        bool GetNumberOfJobsAtTransmitStatusesAndFinishTimeWindow(TransmitStatus[] jobTransmitStatuses, DateTime dtFrom, DateTime dtTo, ref int nRecords);
        bool GetJobReferencesFromStatus(JobHeader.JobStatus jobStatus, TransmitStatus jobTransmitStatus, ref List<string> jobReferences);
        bool GetActionReferencesFromTransmitStatus(TransmitStatus actionTransmitStatus, ref List<string> actionReferences);
        /// <summary>
        /// Maps a detail's ID within the given job to its index, so both the job ID and the detail
        /// ID are needed.
        /// </summary>
        bool GetDetailIndex(int jobID, int jobDetailID, ref int jobDetailIndex);

        bool LoadJobHeader(string jobCode, ref JobHeader resultjobHeader);
        /// <summary>
        /// The LoadJobHeaders variants down to ForDateByPNWT share a nullable
        /// includeJobsClosedOnDate, so a caller can pass null when it has no such date.
        /// </summary>
        bool LoadJobHeaders(DateTime? includeJobsClosedOnDate, ref List<JobHeader> resultJobHeaders);
        bool LoadJobHeadersForDate(DateTime forDate, DateTime? includeJobsClosedOnDate, ref List<JobHeader> resultJobHeaders);
        /// <summary>
        /// The For variants take the project number or work type to filter by. The By variants
        /// further down take no such filter value.
        /// </summary>
        bool LoadJobHeadersForPN(string forProjectNo, DateTime? includeJobsClosedOnDate, ref List<JobHeader> resultJobHeaders);
        bool LoadJobHeadersForDateAndPN(DateTime forDate, string forProjectNo, DateTime? includeJobsClosedOnDate, ref List<JobHeader> resultJobHeaders);
        bool LoadJobHeadersForDateAndPNWT(DateTime forDate, string forProjectNo, string forWorkType, DateTime? includeJobsClosedOnDate, ref List<JobHeader> resultJobHeaders);
        bool LoadJobHeadersByPN(DateTime? includeJobsClosedOnDate, ref List<JobHeader> resultJobHeaders);
        bool LoadJobHeadersForDateByPN(DateTime forDate, DateTime? includeJobsClosedOnDate, ref List<JobHeader> resultJobHeaders);
        bool LoadJobHeadersForDateByPNWT(DateTime forDate, DateTime? includeJobsClosedOnDate, ref List<JobHeader> resultJobHeaders);
        bool LoadJobHeadersForStatus(JobHeader.JobStatus jobStatus, TransmitStatus jobTransmitStatus, ref List<JobHeader> resultJobHeaders);
        /// <summary>
        /// Only a single header comes back, even when several jobs match the statuses and window.
        /// </summary>
        bool LoadFirstJobHeaderForTransmitStatusesAndFinishTimeWindow(TransmitStatus[] transmitStatuses, DateTime dtFrom, DateTime dtTo, ref JobHeader resultjobHeader);

        bool LoadJobDetail(int jobDetailID, ref JobDetail resultjobDetail);
        /// <summary>
        /// The JobDetailDeferLoadInfo argument travels with the job code into the load.
        /// </summary>
        bool LoadJobDetails(string jobCode, JobDetailDeferLoadInfo jobDetailDeferLoadInfo, ref List<JobDetail> resultjobDetails);
        bool LoadJobDetailsToView(string jobCode, ref List<JobDetailToView> jobDetails);

        /// <summary>
        /// Template headers can be loaded by int ID here or by string code in the next overload, so
        /// no code-to-ID lookup is needed first.
        /// </summary>
        bool LoadJobTemplateHeader(int templateID, ref JobTemplateHeader resultJobTemplateHeader);
        bool LoadJobTemplateHeader(string templateCode, ref JobTemplateHeader resultJobTemplateHeader);
        bool LoadJobTemplateHeaders(ref List<JobTemplateHeader> resultJobTemplateHeaders);
        bool LoadJobTemplateDetails(int templateID, ref List<JobDetail> resultJobTemplateDetails);

        /// <summary>
        /// getDisabledItems decides whether disabled items are part of the result. LoadListItems
        /// takes the same flag.
        /// </summary>
        bool LoadList(int listID, bool getDisabledItems, ref SimpleList resultList);
        bool LoadListItems(int listID, bool getDisabledItems, ref List<ListItemToView> resultListItems);

        bool LoadJobItem(string jobItemCode, ref JobItem jobItem);

        bool LoadJobDocumentLinks(int jobID, ref List<DocumentLinkInfo> resultDocumentLinks);
        bool LoadJobTemplateDocumentLinks(int jobTemplateID, ref List<DocumentLinkInfo> resultDocumentLinks);

        /// <summary>
        /// The three LoadJobSpaceWith members each take the same JobSpace by ref, so one instance
        /// can be passed through them in turn.
        /// </summary>
        bool LoadJobSpaceWithUsedJobItems(ref JobSpace jobSpace);
        bool LoadJobSpaceWithUsedLists(ref JobSpace jobSpace);
        bool LoadJobSpaceWithUsedGroups(ref JobSpace jobSpace);
        bool LoadJobAction(string actionReference, ref JobAction jobAction);
        /// <summary>
        /// isJobID tells the implementation whether ID is a job ID or an ID of another kind.
        /// </summary>
        bool LoadJobActions(int ID, bool isJobID, ref List<JobAction> jobActions);
        bool LoadJobActionSummaryList(string jobCode, ref List<JobActionSummary> jobActionSummaries);
        /// <summary>
        /// Unlike most members, the ref result comes first and the filter value last.
        /// </summary>
        bool LoadClosedActionsByTransmitStatus(ref List<JobAction> jobActions, TransmitStatus trasmitStatus);

        bool LoadBasicListItems(BasicList.BasicListType basicListType, bool enabled, ref List<SimpleListItem> simpleListItem);
        /// <summary>
        /// Adds an isDefault filter to the overload above.
        /// </summary>
        bool LoadBasicListItems(BasicList.BasicListType basicListType, bool enabled, bool isDefault, ref List<SimpleListItem> simpleListItem);

        bool LoadPresetListItems(Preset.PresetCategory listType, bool enabled, int jobItemID, ref List<Preset> listItems);

        bool LoadJobAbortInfo(int jobID, ref JobAbortInfo jobAbortInfo);

        /// <summary>
        /// Returns the version as a single decimal. GetDatabaseVersionInfo fills a DBVersionInfo
        /// object instead.
        /// </summary>
        bool LoadVersion(ref decimal dbVersion);
        bool LoadMainSettings(ref iJob2Settings iJob2Settings);
        bool LoadAutoNumber(ref AutoNumber autoNumber);
        bool LoadActionAutoNumber(ref AutoNumber autoNumber);
        bool LoadPortalSettings(ref PortalSettings iJob2Settings);
        bool LoadDCISSettings(ref iJob2Settings iJob2Settings);

        bool UpdateJobStatus(string jobCode, JobHeader.JobStatus jobStatus);
        bool UpdateJobTransmitStatus(string jobCode, TransmitStatus jobTransmitStatus);
        /// <summary>
        /// The TransmitStatusType argument selects which of the action's transmit statuses the new
        /// value is written to.
        /// </summary>
        bool UpdateActionTransmitStatus(int actionID, TransmitStatus actionTransmitStatus, JobAction.TransmitStatusType status);
        bool UpdateJobHeader(JobHeader jobHeader);
        bool UpdateJob(Job job, List<JobDocument> jobDocuments, List<DocumentLinkInfo> documentLinkArray);
        bool UpdateJobTemplate(JobTemplateHeader jobTemplateHeader, List<JobDetail> jobTemplateDetails, List<JobDocument> jobDocuments, List<DocumentLinkInfo> documentLinkArray);
        bool UpdateJobDetailValue(JobDetail jobDetail);
        bool UpdateJobDetailValueAndNotes(JobDetail jobDetail);
        bool UpdateJobDetailValueLastChanged(JobDetail jobDetail);
        /// <summary>
        /// Both numbers are nullable, so a caller can pass null for either one.
        /// </summary>
        bool UpdateJobRefAutoNumber(int? newNextNumber, int? NumPadding, string Prefix);
        bool UpdateJobActionRefAutoNumber(int? newNextNumber, int? NumPadding, string Prefix);
        bool UpdateJobItem(JobItem jobItem, List<PresetLinkInfo> presetLinkArray);
        bool UpdateList(int listID, List<JobDetailListItem> listItems);
        bool UpdateGroup(JobDetailGroup group);
        bool UpdateBasicListItem(SimpleListItem simpleListItem);
        bool UpdateJobAction(JobAction jobAction);
        bool UpdateRaisedStatusOfJobAction(int jobActionID, JobAction.RaisedStatus newRaisedStatus);
        bool UpdateRaisedStatusOfJobActionsForJob(int jobID, JobAction.RaisedStatus newRaisedStatus);
        bool UpdateTransmitStatusOfJobActionsForJob(int jobID, JobAction.TransmitStatusType transmitStatusType, TransmitStatus newTransmitStatus);

        /// <summary>
        /// The overload is picked by the static type of the value. For example,
        /// UpdateMainSetting(name, 5) binds here because the literal 5 is an int, and true binds to
        /// the bool overload below.
        /// </summary>
        bool UpdateMainSetting(string settingName, int intSettingValue);
        bool UpdateMainSetting(string settingName, bool boolSettingValue);
        bool UpdateMainSetting(string settingName, string strSettingValue);
        bool UpdateMainSetting( string settingName, DateTime strSettingValue );

        bool UpdatePortalSettings(PortalSettings portalSettings);

        /// <summary>
        /// Inserts the job together with its documents and document links in one call, mirroring
        /// UpdateJob above.
        /// </summary>
        bool InsertJob(Job job, List<JobDocument> jobDocuments, List<DocumentLinkInfo> documentLinkArray);
        bool InsertJobTemplate(JobTemplateHeader jobTemplateHeader, List<JobDetail> jobTemplateDetails, List<JobDocument> jobDocuments, List<DocumentLinkInfo> documentLinkArray);
        bool InsertJobItem(JobItem newJobItem, List<PresetLinkInfo> presetLinkArray);
        bool InsertList(JobDetailList list, List<JobDetailListItem> listItems);
        bool InsertGroup(JobDetailGroup group);
        bool InsertBasicListItem(BasicList.BasicListType listType, SimpleListItem simpleListItem);
        /// <summary>
        /// Alone among the Insert members, the action is passed by ref, so the implementation can
        /// replace the caller's reference after the insert.
        /// </summary>
        bool InsertJobAction(ref JobAction jobAction);
        bool InsertSublistCacheData(SublistCache sublistCache);

        bool InsertMainSettings(iJob2Settings settings);
        bool InsertAutoNumberSettings(AutoNumber autoNumber);
        bool InsertActionAutoNumberSettings(AutoNumber autoNumber);
        bool InsertAbortInfo(JobAbortInfo jobAbortInfo);

        /// <summary>
        /// The payload is raw bytes, addressed by a destination string.
        /// </summary>
        bool InsertOutgoingPortalData(string destination, byte[] messageData);

        bool DeletePortalInboxMessages();
        bool DeleteJobDetails(int jobID);
        bool DeleteJobTemplateDetails(int jobTemplateID);
        bool DeleteListItems(int listID);
        bool DeleteCacheData(CacheType cacheType);
        /// <summary>
        /// Besides the job ID, the delete needs a workflow stream name.
        /// </summary>
        bool DeleteJob(int jobID, string workflowStreamName);
        bool DeleteJobAction(int jobActionID);
        bool DeleteJobActionsForDetail(int jobDetailID);

        bool DeleteDatabase();

        /// <summary>
        /// Takes a list of PPIItem entries named references.
        /// </summary>
        bool SetPortalProcessingInput(List<PPIItem> references);

        bool CreatePortalInstance(ref Origin.iSite.Portal.Portal portal);
        bool UpdatePortalMessageID(int PortalMessageID);

        /// <summary>
        /// Begin, rollback and commit each take a caller name as a string. InTransaction reports
        /// whether a transaction is currently open.
        /// </summary>
        bool TransactionBegin(string funcName);
        bool TransactionRollback(string funcName);
        bool TransactionCommit(string funcName);
        bool InTransaction();
        /// <summary>
        /// This is the only member whose result is text.
        /// </summary>
        string GetLastError();

        bool AddTestData();


    }

}
