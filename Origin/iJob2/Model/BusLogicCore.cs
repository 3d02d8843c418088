using System;

#if!WindowsCE
    using System.Collections.Generic;

#endif
using System.Text;
using System.Xml.Serialization;
using System.Globalization;
using System.Text.RegularExpressions;
using OriginFileSystem = System.IO.File;

using Origin.GenLib;
using Origin.iJob2.DataAccess;

using Origin.iSite.Portal;

#if MONOTOUCH
    using MonoTouch.CoreLocation;
    using MonoTouch.MapKit;
#endif

namespace Origin.iJob2.Model
{
    public class BusLogicCore
	{
		#region Constructors

		public BusLogicCore() {}

		public BusLogicCore(BusLogicCoreSettings busLogicCoreSettings)
		{
			if (!this.Initialise(busLogicCoreSettings))
				throw new Exception(this.GetLastError());
		}

		private bool Failure(string funcName, string message)
		{
			return ErrorMessage.Failure(funcName, message);
		}

		private bool Failure(string funcName, Exception ev)
		{
			return ErrorMessage.Failure(funcName, ev);
		}

		private bool Failure(string funcName, string preamble, Exception ev)
		{
			return ErrorMessage.Failure(funcName, preamble, ev);
		}

		public string GetLastError()
		{
			return ErrorMessage.GetLastError();
		}



		#endregion //Constructors

		#region Initialise

		public bool Initialise(BusLogicCoreSettings busLogicCoreSettings)
		{
			try
			{
				_blda = busLogicCoreSettings.BLDA;
				if (!_blda.Initialise(busLogicCoreSettings.BLDAArgs))
					return Failure("Initialise", "Initialise BLDA failed with error: " + _blda.GetLastError());

				if (!CheckDBVersion())
					return Failure("Initialise", GetLastError());

				if (!SetDBOptions())
					return Failure("Initialise", GetLastError());

				if (!LoadiJob2Settings())
					return Failure("Initialise", "LoadiJob2Settings failed with error: " + GetLastError());

				if (!InitialiseJobSpace(ref _jobSpace))
					return Failure("Initialise", "Initialise Job Space failed with error: " + GetLastError());

				if (!_blda.InitialiseJobLogic(_jobSpace, ref _jobLogic))
					return Failure("Initialise", "Initialise Job Logic failed with error: " + _blda.GetLastError());

				if (!InitialiseJDI(ref _JDI))
					return Failure("Initialise", "Initialise JDI failed with error: " + GetLastError());

				if (!InitialiseIMS(busLogicCoreSettings.IMSBLDA, busLogicCoreSettings.IMSBLDAArgs, ref _ims))
					return Failure("Initialise", "Initialise IMS failed with error: " + GetLastError());

                if (!InitialiseCAD(ref _cad))
                    return Failure("Initialise", "Initialise JDI failed with error: " + GetLastError());


				return true;
			}
			catch (Exception ev)
			{
				return Failure("Initialise", ev);
			}
		}

		#region Functionality instantiation

		private bool SetDBOptions()
		{
			try
			{
				if (!_blda.SetDBOptions())
					return Failure("SetDBOptions", GetLastError());

				return true;
			}
			catch (Exception ev)
			{
				return Failure("SetDBOptions", ev);
			}
		}

		private bool CheckDBVersion()
		{
			try
			{
				if (!GetDatabaseVersionInfo(ref DBVersionInfo))
					return Failure("CheckDBVersion", GetLastError());

				if (DBVersionInfo.VersionStatus == DBVersionStatus.DatabaseIsNewer)
					return Failure("CheckDBVersion", "Database is at version " + DBVersionInfo.OriginalDBVersion + " which is not supported.  This application requires a database version of " + DBVersionInfo.SupportedDBVersion + " or less");

				return true;
			}
			catch (Exception e)
			{
				return Failure("CheckDBVersion", e);
			}
		}

		private bool InitialiseJobSpace(ref JobSpace jobSpace)
		{
			try
			{
				jobSpace = new JobSpace();
				if (!LoadJobSpaceWithUsedThings(ref jobSpace))
					return Failure("InitialiseJobSpace", GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("InitialiseJobSpace", e);
			}
		}

	
		private bool InitialiseJDI(ref JDI jdi)
		{
			try
			{
				jdi = new JDI(this);
				return true;
			}
			catch (Exception e)
			{
				return Failure("InitialiseJDI", e);
			}
		}

		private bool InitialiseIMS(IBusLogicDataAccess BLDA, object BLDAArgs, ref IMS ims)
		{
			try
			{
				ims = new IMS(this, BLDA, BLDAArgs);
				ims.IMSDataChangedEventHandler += IMSDataChanged;
				return true;
			}
			catch (Exception e)
			{
				return Failure("InitialiseIMS", e);
			}
		}

        private bool InitialiseCAD(ref CAD cad)
        {
            try
            {
                cad = new CAD(this);
                return true;
            }
            catch (Exception e)
            {
                return Failure("InitialiseCAD", e);
            }
        }

		#endregion //Functionality instantiation

		#endregion //Initialise

		#region Public Methods

		#region Non-database-specific

		/// <summary>
		/// Loads up the jobspace with all the items, lists and groups currently used by all jobs
		/// </summary>
		/// <returns></returns>
		public bool ReloadJobSpace()
		{
			try
			{
				if (!LoadJobSpaceWithUsedThings(ref _jobSpace))
					return Failure("ReloadJobSpace", GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("ReloadJobSpace", e);
			}
		}

		#endregion //Non-database-specific

		#region Database-specific

		public bool AddTestData()
		{
			string funcName = "AddTestData";
			if (!_blda.AddTestData())
				return Failure(funcName, GetLastError());

			return true;
		}

		public bool GetDatabaseVersionInfo(ref	DBVersionInfo	dbVersionInfo)
		{
			try
			{
				if (!_blda.GetDatabaseVersionInfo(ref	dbVersionInfo))
					return Failure("GetDatabaseVersion", _blda.GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("GetDatabaseVersion", e);
			}
		}

		/// <summary>
		/// Get the item description from a listItems specifying list ID and item code.
		/// </summary>
		/// <param name="listID"></param>
		/// <param name="listItemCode"></param>
		/// <param name="listItemValue"></param>
		/// <returns></returns>
		public bool GetListItemValueFromListIDAndCode(int listID, string listItemCode, ref string listItemValue)
		{
			try
			{
				if (!_blda.GetListItemValueFromListIDAndCode(listID, listItemCode, ref listItemValue))
					return Failure("GetListItemValueFromListIDAndCode", _blda.GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("GetListItemValueFromListIDAndCode", e);
			}
		}

		public bool GetJobIDFromCode(string jobCode, ref int jobID)
		{
			try
			{
				if (!_blda.GetJobIDFromCode(jobCode, ref jobID))
					return Failure("GetJobIDFromCode", _blda.GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("GetJobIDFromCode", e);
			}
		}

		public bool GetActionIDFromRef(string actionRef, ref int ActionID)
		{
			try
            {
                if (!_blda.GetActionIDFromRef(actionRef, ref ActionID))
					return Failure("GetActionIDFromRef", _blda.GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("GetActionIDFromRef", e);
			}
		}

		public bool GetJobIDOrMinus1FromCode(string jobCode, ref int jobID)
		{
			try
			{
				//A failure must always return false and cause a message
				//in all other places where the jobCode isn't valid, it should just return minus 1

				bool jobExists = false;
				if (!_blda.DoesJobExist(jobCode, ref jobExists))
					return Failure("GetJobIDOrMinus1FromCode", _blda.GetLastError());

				if (!jobExists)
				{
					jobID = -1;
					return true;
				}

				if (!_blda.GetJobIDFromCode(jobCode, ref jobID))
					return Failure("GetJobIDOrMinus1FromCode", _blda.GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("GetJobIDOrMinus1FromCode", e);
			}
		}

		public bool GetJobCodeFromID(int jobID, ref string jobCode)
		{
			try
			{
				if (!_blda.GetJobCodeFromID(jobID, ref jobCode))
					return Failure("GetJobCodeFromID", _blda.GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("GetJobCodeFromID", e);
			}
		}

		public bool GetJobTemplateIDFromCode(string jobTemplateCode, ref int jobTemplateID)
		{
			try
			{
				if (!_blda.GetJobTemplateIDFromCode(jobTemplateCode, ref jobTemplateID))
					return Failure("GetJobTemplateIDFromCode", _blda.GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("GetJobTemplateIDFromCode", e);
			}
		}

		public bool GetJobTemplateIDOrMinus1FromCode(string jobTemplateCode, ref int jobTemplateID)
		{
			try
			{
				//A failure must always return false and cause a message
				//in all other places where the jobCode isn't valid, it should just return minus 1

				bool jobTemplateExists = false;
				if (!_blda.DoesJobTemplateExist(jobTemplateCode, ref jobTemplateExists))
					return Failure("GetJobTemplateIDOrMinus1FromCode", _blda.GetLastError());

				if (!jobTemplateExists)
				{
					jobTemplateID = -1;
					return true;
				}

				if (!_blda.GetJobTemplateIDFromCode(jobTemplateCode, ref jobTemplateID))
					return Failure("GetJobTemplateIDOrMinus1FromCode", _blda.GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("GetJobTemplateIDOrMinus1FromCode", e);
			}
		}

		public bool GetListIDFromCode(string listCode, ref int listID)
		{
			try
			{
				if (!_blda.GetListIDFromCode(listCode, ref listID))
					return Failure("GetListIDFromCode", _blda.GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("GetListIDFromCode", e);
			}
		}

		public bool GetListIDOrMinus1FromCode(string listCode, ref int listID)
		{
			try
			{
				//A failure must always return false and cause a message
				//in all other places where the jobCode isn't valid, it should just return minus 1

				bool eListExists = false;
				if (!_blda.DoesListExist(listCode, ref eListExists))
					return Failure("GetListIDOrMinus1FromCode", _blda.GetLastError());

				if (!eListExists)
				{
					listID = -1;
					return true;
				}

				if (!_blda.GetListIDFromCode(listCode, ref listID))
					return Failure("GetListIDOrMinus1FromCode", _blda.GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("GetListIDOrMinus1FromCode", e);
			}
		}

		public bool GetJobItemIDFromCode(string jobItemCode, ref int jobItemID)
		{
			try
			{
				if (!_blda.GetJobItemIDFromCode(jobItemCode, ref jobItemID))
					return Failure("GetJobItemIDFromCode", _blda.GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("GetJobItemIDFromCode", e);
			}
		}

		public bool GetJobItemIDOrMinus1FromCode(string jobItemCode, ref int jobItemID)
		{
			try
			{
				//A failure must always return false and cause a message
				//in all other places where the item code isn't valid, it should just return minus 1

				bool jobItemExists = false;
				if (!_blda.DoesJobItemExist(jobItemCode, ref jobItemExists))
					return Failure("GetJobItemIDOrMinus1FromCode", _blda.GetLastError());

				if (!jobItemExists)
				{
					jobItemID = -1;
					return true;
				}

				if (!_blda.GetJobItemIDFromCode(jobItemCode, ref jobItemID))
					return Failure("GetJobItemIDOrMinus1FromCode", _blda.GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("GetJobItemIDOrMinus1FromCode", e);
			}
		}

		public bool GetGroupIDFromCode(string groupCode, ref int groupID)
		{
			try
			{
				if (!_blda.GetGroupIDFromCode(groupCode, ref groupID))
					return Failure("GetGroupIDFromCode", _blda.GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("GetGroupIDFromCode", e);
			}
		}

		public bool GetGroupIDOrMinus1FromCode(string groupCode, ref int groupID)
		{
			try
			{
				//A failure must always return false and cause a message
				//in all other places where the jobCode isn't valid, it should just return minus 1

				bool groupExists = false;
				if (!_blda.DoesGroupExist(groupCode, ref groupExists))
					return Failure("GetGroupIDOrMinus1FromCode", _blda.GetLastError());

				if (!groupExists)
				{
					groupID = -1;
					return true;
				}

				if (!_blda.GetGroupIDFromCode(groupCode, ref groupID))
					return Failure("GetGroupIDOrMinus1FromCode", _blda.GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("GetGroupIDOrMinus1FromCode", e);
			}
		}

		public bool GetPresetCategoryIDFromCode(string presetCategoryCode, ref int presetCategoryID)
		{
			try
			{
				if (!_blda.GetPresetCategoryIDFromCode(presetCategoryCode, ref presetCategoryID))
					return Failure("GetPresetCategoryIDFromCode", _blda.GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("GetPresetCategoryIDFromCode", e);
			}
		}

		public bool GetBasicListItemIDOrMinus1FromCode(BasicList.BasicListType listType, string basicListItemCode, ref int basicListItemID)
		{
			try
			{
				//A failure must always return false and cause a message
				//in all other places where the jobCode isn't valid, it should just return minus 1

				bool basicListItemExists = false;
				if (!_blda.DoesBasicListItemExist(listType, basicListItemCode, ref  basicListItemExists))
					return Failure("GetBasicListItemIDOrMinus1FromCode", _blda.GetLastError());

				if (!basicListItemExists)
				{
					basicListItemID = -1;
					return true;
				}

				if (!_blda.GetBasicListItemIDFromCode(listType, basicListItemCode, ref basicListItemID))
					return Failure("GetBasicListItemIDOrMinus1FromCode", _blda.GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("GetBasicListItemIDOrMinus1FromCode", e);
			}
		}

		public bool GetJobStatus(string jobCode, ref JobHeader.JobStatus jobStatus)
		{
			try
			{
				if (!_blda.GetJobStatus(jobCode, ref jobStatus))
					return Failure("GetJobStatus", _blda.GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("GetJobStatus", e);
			}
		}

		public bool GetNumberOfPortalOutboxMessages(ref int nMessages)
		{
			try
			{
				if (!_blda.GetNumberOfPortalOutboxMessages(ref nMessages))
					return Failure("GetNumberOfPortalOutboxMessages", _blda.GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("GetNumberOfPortalOutboxMessages", e);
			}
		}

		public bool GetNumberOfJobsAtTransmitStatus(TransmitStatus transmitStatus, ref int noOfJobs)
		{
			try
			{
				if (!_blda.GetNumberOfJobsAtTransmitStatus(transmitStatus, ref noOfJobs))
					return Failure("GetNumberOfJobsAtTransmitStatus", _blda.GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("GetNumberOfJobsAtTransmitStatus", e);
			}
		}

		public bool GetNumberOfUnsentJobs(ref int noOfUnsentJobs)
		{
			try
			{
				TransmitStatus[] transmitStatuses = { TransmitStatus.AwaitSending, TransmitStatus.Sending };
				DateTime endTime = DateTime.Now;
				DateTime startTime = endTime.AddMinutes(-MinUnsentThreshold);
				if (!_blda.GetNumberOfJobsAtTransmitStatusesAndFinishTimeWindow(transmitStatuses, startTime, endTime, ref noOfUnsentJobs))
					return Failure("GetNumberOfUnsentJobs", _blda.GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("GetNumberOfUnsentJobs", e);
			}
		}

		public bool GetUnsentJobReferences(JobHeader.JobStatus jobStatus, ref List<String> jobReferences)
		{
			try
			{
				if (!_blda.GetJobReferencesFromStatus(jobStatus, TransmitStatus.Sending, ref jobReferences))
					return Failure("GetUnsentJobReferences", _blda.GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("GetUnsentJobReferences", e);
			}
		}

		public bool GetUnsentActionReferences(ref List<String> ActionReferences)
		{
			try
			{
				if (!_blda.GetActionReferencesFromTransmitStatus(TransmitStatus.Sending, ref ActionReferences))
					return Failure("GetUnsentActionReferences", _blda.GetLastError());

				return true;
			}
			catch (Exception e)
			{
                return Failure("GetUnsentActionReferences", e);
			}
		}

		public bool DoesOutboxMessageExist(PPIType ppiType, string reference, ref bool outboxMsgExists)
		{
			try
			{
				string uniqueReference = PPIItem.GetUniqueReference(ppiType, reference);
				if (!_blda.DoesOutboxMessageExist(uniqueReference, ref outboxMsgExists))
					return Failure("DoesOutboxMessageExist", _blda.GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("DoesOutboxMessageExist", e);
			}
		}

		#endregion //Database-specific
		#region Load/fetch

		public bool LoadJob(string jobCode, ref Job job)
		{
			JobHeader jobHeader = null;
			List<JobDetail> jobDetails = null;

			try
			{
				//Get all the header info

				if (!LoadJobHeader(jobCode, ref jobHeader))
					return Failure("LoadJob", GetLastError());

				if (!LoadJobDetails(jobCode, ref jobDetails))
					return Failure("LoadJob", GetLastError());

				if (!CreateJobFromHeaderAndDetails(jobHeader, jobDetails, ref job))
					return Failure("LoadJob", GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("LoadJob", e);
			}
		}

		public bool CreateJobFromHeaderAndDetails(JobHeader jobHeader, List<JobDetail> jobDetails, ref Job job)
		{
			try
			{
				job = new Job(jobHeader);
				for (int i = 0; i < jobDetails.Count; i++)
				{
					if (!job.AddJobDetail(jobDetails[i]))
						return Failure("CreateJobFromHeaderAndDetails", "Failed to add job detail " + i + " (0 indexed) to job in memory");
				}


				return true;
			}
			catch (Exception e)
			{
				return Failure("CreateJobFromHeaderAndDetails", e);
			}
		}

		public bool LoadJobHeader(string jobCode, ref JobHeader resultjobHeader)
		{
			try
			{
				if (!_blda.LoadJobHeader(jobCode, ref resultjobHeader))
					return Failure("LoadJobHeader", _blda.GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("LoadJobHeader", e);
			}
		}

		public bool LoadJobHeaders(DateTime? includeJobsClosedOnDate, ref List<JobHeader> jobHeaders)
		{
			try
			{
				if (!_blda.LoadJobHeaders(includeJobsClosedOnDate, ref jobHeaders))
					return Failure("LoadJobHeaders", _blda.GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("LoadJobHeaders", e);
			}
		}

		public bool LoadJobHeadersForDate(DateTime forDate, DateTime? includeJobsClosedOnDate, ref List<JobHeader> jobHeaders)
		{
			try
			{
				if (!_blda.LoadJobHeadersForDate(forDate, includeJobsClosedOnDate, ref jobHeaders))
					return Failure("LoadJobHeadersForDate", _blda.GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("LoadJobHeadersForDate", e);
			}
		}

		public bool LoadJobHeadersForPN(string forProjectNo, DateTime? includeJobsClosedOnDate, ref List<JobHeader> jobHeaders)
		{
			try
			{
				if (!_blda.LoadJobHeadersForPN(forProjectNo, includeJobsClosedOnDate, ref jobHeaders))
					return Failure("LoadJobHeadersForPN", _blda.GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("LoadJobHeadersForPN", e);
			}
		}

		public bool LoadJobHeadersForDateAndPN(DateTime forDate, string forProjectNo, DateTime? includeJobsClosedOnDate, ref List<JobHeader> jobHeaders)
		{
			try
			{
				if (!_blda.LoadJobHeadersForDateAndPN(forDate, forProjectNo, includeJobsClosedOnDate, ref jobHeaders))
					return Failure("LoadJobHeadersForDateAndPN", _blda.GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("LoadJobHeadersForDateAndPN", e);
			}
		}

		public bool LoadJobHeadersForDateAndPNWT(DateTime forDate, string forProjectNo, string forWorkType, DateTime? includeJobsClosedOnDate, ref List<JobHeader> jobHeaders)
		{
			try
			{
				if (!_blda.LoadJobHeadersForDateAndPNWT(forDate, forProjectNo, forWorkType, includeJobsClosedOnDate, ref jobHeaders))
					return Failure("LoadJobHeadersForDateAndPNWT", _blda.GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("LoadJobHeadersForDateAndPNWT", e);
			}
		}

		public bool LoadJobHeadersByPN(DateTime? includeJobsClosedOnDate, ref List<JobHeader> jobHeaders)
		{
			try
			{
				if (!_blda.LoadJobHeadersByPN(includeJobsClosedOnDate, ref jobHeaders))
					return Failure("LoadJobHeadersByPN", _blda.GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("LoadJobHeadersByPN", e);
			}
		}

		public bool LoadJobHeadersForDateByPN(DateTime forDate, DateTime? includeJobsClosedOnDate, ref List<JobHeader> jobHeaders)
		{
			try
			{
				if (!_blda.LoadJobHeadersForDateByPN(forDate, includeJobsClosedOnDate, ref jobHeaders))
					return Failure("LoadJobHeadersForDateByPN", _blda.GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("LoadJobHeadersForDateByPN", e);
			}
		}

		public bool LoadJobHeadersForDateByPNWT(DateTime forDate, DateTime? includeJobsClosedOnDate, ref List<JobHeader> jobHeaders)
		{
			try
			{
				if (!_blda.LoadJobHeadersForDateByPNWT(forDate, includeJobsClosedOnDate, ref jobHeaders))
					return Failure("LoadJobHeadersForDateByPNWT", _blda.GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("LoadJobHeadersForDateByPNWT", e);
			}
		}

		public bool LoadJobHeadersForStatus(JobHeader.JobStatus jobStatus, TransmitStatus jobTransmitStatus, ref List<JobHeader> jobHeaders)
		{
			try
			{
				if (!_blda.LoadJobHeadersForStatus(jobStatus, jobTransmitStatus, ref jobHeaders))
					return Failure("LoadJobHeadersForStatus", _blda.GetLastError());

				return true;
			}
			catch (Exception ev)
			{
				return Failure("LoadJobHeadersForStatus", ev);
			}
		}

		public bool LoadFirstUnsentJobHeader(ref JobHeader resultjobHeader)
		{
			try
			{
				TransmitStatus[] transmitStatuses = { TransmitStatus.AwaitSending, TransmitStatus.Sending };
				DateTime endTime = System.DateTime.Now;
				DateTime startTime = endTime.AddMinutes(-MinUnsentThreshold);
				if (!_blda.LoadFirstJobHeaderForTransmitStatusesAndFinishTimeWindow(transmitStatuses, startTime, endTime, ref resultjobHeader))
					return Failure("LoadFirstUnsentJobHeader", _blda.GetLastError());

				return true;

			}
			catch (Exception ev)
			{
				return Failure("LoadFirstUnsentJobHeader", ev);
			}
		}

		public bool LoadJobDetail(int jobDetailID, ref JobDetail resultjobDetail)
		{
			try
			{
				if (!_blda.LoadJobDetail(jobDetailID, ref resultjobDetail))
					return Failure("LoadJobDetail", _blda.GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("LoadJobDetail", e);
			}
		}

		/// <summary>
		/// Loads all the job details of a job.
		/// </summary>
		/// <param name="jobCode"></param>
		/// <param name="resultjobDetails"></param>
		/// <returns></returns>
		public bool LoadJobDetails(string jobCode, ref List<JobDetail> resultjobDetails)
		{
			try
			{
				const JobItem.ItemType	photoItemType			= JobItem.ItemType.Photo;
				const byte				photoDeferLoadValue		= 33;
				JobDetailDeferLoadInfo	photoDeferLoadInfo		= new JobDetailDeferLoadInfo(photoItemType, photoDeferLoadValue);
				if (!_blda.LoadJobDetails(jobCode, photoDeferLoadInfo, ref resultjobDetails))
					return Failure("LoadJobDetails", _blda.GetLastError());

				//The dependant by indices are actually absolute, but we want them worked out as we go through.
				//This code converts them into absolute relative to the absolute created.
				JobDetail.DependancyType dependancyType;
				JobDetail jobDetail;
				for (int jobDetailIndex = 0; jobDetailIndex < resultjobDetails.Count; jobDetailIndex++)
				{
					jobDetail = resultjobDetails[jobDetailIndex];
					dependancyType = jobDetail.GetDependancyInfo().Type;

					switch (dependancyType)
					{
					case JobDetail.DependancyType.None:
						break;
                    case JobDetail.DependancyType.Multiple:
						break;
					case JobDetail.DependancyType.Single:
						int dependantOnJobDetailIndex = jobDetail.GetDependancyInfo().DetailIndex;
						if (dependantOnJobDetailIndex < 0 || dependantOnJobDetailIndex >= resultjobDetails.Count)
							return Failure("LoadJobDetails", "DetailDependancyIndex " + dependantOnJobDetailIndex + " out of range for detail[" + jobDetailIndex + "]");

                        resultjobDetails[dependantOnJobDetailIndex].AddDependantIndex(jobDetailIndex);
						break;
					default:
						return Failure("LoadJobDetails", "Unhandled Dependancy Type '" + dependancyType.ToString() + " for detail[" + jobDetailIndex + "]");
					}
				}

				return true;
			}
			catch (Exception e)
			{
				return Failure("LoadJobDetails", e);
			}
		}

		public bool LoadJobDetailsToView(string jobCode, ref List<JobDetailToView> jobDetails)
		{
			try
			{
				if (!_blda.LoadJobDetailsToView(jobCode, ref jobDetails))
					return Failure("LoadJobDetailsToView", _blda.GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("LoadJobDetailsToView", e);
			}
		}

		public bool LoadJobTemplate(int jobTemplateID, ref JobTemplate jobTemplate)
		{
			JobTemplateHeader	jobTemplateHeader	= null;
			List<JobDetail>		jobTemplateDetails	= null;

			try
			{
				//Get all the header info

				if (!LoadJobTemplateHeader(jobTemplateID, ref jobTemplateHeader))
					return Failure("LoadJobTemplate", GetLastError());

				if (!LoadJobTemplateDetails(jobTemplateID, ref jobTemplateDetails))
					return Failure("LoadJobTemplate", GetLastError());

				if (!CreateJobTemplateFromHeaderAndDetails(jobTemplateHeader, jobTemplateDetails, ref jobTemplate))
					return Failure("LoadJobTemplate", GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("LoadJobTemplate", e);
			}
		}

		public bool CreateJobTemplateFromHeaderAndDetails(JobTemplateHeader jobTemplateHeader, List<JobDetail> jobTemplateDetails, ref JobTemplate jobTemplate)
		{
			try
			{
				jobTemplate = new JobTemplate(jobTemplateHeader);
				for (int i = 0, n = jobTemplateDetails.Count; i < n; ++i)
				{
					JobDetail	jobTemplateDetail	= jobTemplateDetails[i];

					if (!jobTemplate.AddJobTemplateDetail(jobTemplateDetail))
						return Failure("CreateJobTemplateFromHeaderAndDetails", "Failed to add job template detail [" + i + "] to job template");
				}


				return true;
			}
			catch (Exception e)
			{
				return Failure("CreateJobTemplateFromHeaderAndDetails", e);
			}
		}
		public bool LoadJobTemplateHeaders(ref List<JobTemplateHeader> jobTemplateHeaders)
		{
			try
			{
				if (!_blda.LoadJobTemplateHeaders(ref jobTemplateHeaders))
					return Failure("LoadJobTemplateHeaders", _blda.GetLastError());
				
				return true;
			}
			catch (Exception e)
			{
				return Failure("LoadJobTemplateHeaders", e);
			}
		}


		public bool LoadJobTemplateHeader(int templateID, ref JobTemplateHeader jobTemplateHeader)
		{
			try
			{
				if (!_blda.LoadJobTemplateHeader(templateID, ref jobTemplateHeader))
					return Failure("LoadJobTemplateHeader", _blda.GetLastError());
				
				return true;
			}
			catch (Exception e)
			{
				return Failure("LoadJobTemplateHeader", e);
			}
		}
		public bool LoadJobTemplateHeader(string templateCode, ref JobTemplateHeader jobTemplateHeader)
		{
			try
			{
				if (!_blda.LoadJobTemplateHeader(templateCode, ref jobTemplateHeader))
					return Failure("LoadJobTemplateHeader", _blda.GetLastError());
				
				return true;
			}
			catch (Exception e)
			{
				return Failure("LoadJobTemplateHeader", e);
			}
		}
		public bool LoadJobTemplateDetails(int templateID, ref List<JobDetail> jobTemplateDetails)
		{
			try
			{
				if (!_blda.LoadJobTemplateDetails(templateID, ref jobTemplateDetails))
					return Failure("LoadJobTemplateDetails", _blda.GetLastError());
				
				return true;
			}
			catch (Exception e)
			{
				return Failure("LoadJobTemplateDetails", e);
			}
		}

		public bool LoadList(int listID, bool getDisabledItems, ref SimpleList simpleList)
		{
			try
			{
				if (!_blda.LoadList(listID, getDisabledItems, ref simpleList))
					return Failure("LoadList", _blda.GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("LoadList", e);
			}
		}

		public bool LoadListItems(int listID, bool getDisabledItems, ref List<ListItemToView> listItems)
		{
			try
			{
				if (!_blda.LoadListItems(listID, getDisabledItems, ref listItems))
					return Failure("LoadListItems", _blda.GetLastError());
				
				return true;
			}
			catch (Exception e)
			{
				return Failure("LoadListItems", e);
			}
		}

		public bool LoadJobItem(string jobItemCode, ref JobItem jobItem)
		{
			try
			{
				if (!_blda.LoadJobItem(jobItemCode, ref jobItem))
					return Failure("LoadJobItem", _blda.GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("LoadJobItem", e);
			}
		}

		public bool LoadJobDocumentLinks(int jobID, ref List<DocumentLinkInfo> resultDocumentLinks)
		{
			try
			{
				if (!_blda.LoadJobDocumentLinks(jobID, ref resultDocumentLinks))
					return Failure("LoadJobDocumentLinks",	_blda.GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("LoadJobDocumentLinks", e);
			}
		}

		public bool LoadJobTemplateDocumentLinks(int jobTemplateID, ref List<DocumentLinkInfo> resultDocumentLinks)
		{
			try
			{
				if (!_blda.LoadJobTemplateDocumentLinks(jobTemplateID, ref resultDocumentLinks))
					return Failure("LoadJobTemplateDocumentLinks", _blda.GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("LoadJobTemplateDocumentLinks", e);
			}
		}

		private bool LoadJobSpaceWithUsedThings(ref JobSpace jobSpace)
		{
			try
			{
				//Wipe it out
				jobSpace.ResetAll();

				if (!LoadJobSpaceWithUsedJobItems(ref jobSpace))
					return Failure("LoadJobSpaceWithUsedThings", "Used job items failed: '" + GetLastError() + "'");

				if (!LoadJobSpaceWithUsedLists(ref jobSpace))
					return Failure("LoadJobSpaceWithUsedThings", "Used lists failed: '" + GetLastError() + "'");

				if (!LoadJobSpaceWithUsedGroups(ref jobSpace))
					return Failure("LoadJobSpaceWithUsedThings", "Used job detail groups failed: '" + GetLastError() + "'");

				return true;
			}
			catch (Exception e)
			{
				return Failure("LoadJobSpaceWithUsedThings", e);
			}
		}

		private bool LoadJobSpaceWithUsedJobItems(ref JobSpace jobSpace)
		{
			try
			{
				if (!_blda.LoadJobSpaceWithUsedJobItems(ref jobSpace))
					return Failure("LoadJobSpaceWithUsedJobItems", _blda.GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("LoadJobSpaceWithUsedJobItems", e);
			}
		}

		private bool LoadJobSpaceWithUsedLists(ref JobSpace jobSpace)
		{
			try
			{
				if (!_blda.LoadJobSpaceWithUsedLists(ref jobSpace))
					return Failure("LoadJobSpaceWithUsedLists", _blda.GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("LoadJobSpaceWithUsedLists", e);
			}
		}

		private bool LoadJobSpaceWithUsedGroups(ref JobSpace jobSpace)
		{
			try
			{
				if (!_blda.LoadJobSpaceWithUsedGroups(ref jobSpace))
					return Failure("LoadJobSpaceWithUsedGroups", _blda.GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("LoadJobSpaceWithUsedGroups", e);
			}
		}

		public bool LoadClosedActionsByTransmitStatus(ref List<JobAction> jobActions, TransmitStatus transmitStatus)
		{
			try
			{
				if (!_blda.LoadClosedActionsByTransmitStatus(ref jobActions, transmitStatus))
					return Failure("LoadAllActions", _blda.GetLastError());
				
				return true;
			}
			catch (Exception e)
			{
				return Failure("LoadAllActions", e);
			}
		}

		public bool LoadJobActionSummaryList(string JobCode, ref List<JobActionSummary> jobActionSummaries)
		{
			try
			{
				//Load all the actions
				if (!_blda.LoadJobActionSummaryList(JobCode, ref jobActionSummaries))
					return Failure("LoadJobActions", _blda.GetLastError());

				var removeList = new List<JobActionSummary>();
				Job job = new Job();
				if (!this.LoadJob(JobCode, ref job))
                    return Failure("LoadJobActions", this.GetLastError());

				int jobID = -99;
				if (!this.GetJobIDFromCode(JobCode, ref jobID))
                    return Failure("LoadJobActions", this.GetLastError());

				//remove those actions that don't satisfy the dependancy criteria
				foreach (var action in jobActionSummaries)
				{
					int index = -99;
					if (!this.GetDetailIndex(jobID, action.JobDetailID, ref index))
						return Failure("LoadJobActions", this.GetLastError());

					bool isVisible = true;
					if (!this.JobDetailIsVisible(job, index, false, ref isVisible))
						return Failure("LoadJobActions", this.GetLastError());

					if (!isVisible)
					{
						removeList.Add(action);
					}
				}

				foreach (var action in removeList)
				{
					jobActionSummaries.Remove(action);
				}

				return true;
			}
			catch (Exception e)
			{
				return Failure("LoadJobActions", e);
			}
		}

		public bool LoadJobAction(string actionReference, ref JobAction jobAction)
		{
			try
			{
				if (!_blda.LoadJobAction(actionReference, ref jobAction))
					return Failure("LoadJobAction", _blda.GetLastError());
				
				return true;
			}
			catch (Exception e)
			{
				return Failure("LoadJobAction", e);
			}
		}

		public bool LoadJobActions(int ID, bool isJobID, ref List<JobAction> jobActions)
		{
			try
			{
				if (!_blda.LoadJobActions(ID, isJobID, ref jobActions))
					return Failure("LoadJobActions", _blda.GetLastError());
				
				return true;
			}
			catch (Exception e)
			{
				return Failure("LoadJobActions", e);
			}
		}

		public bool LoadBasicListItems(BasicList.BasicListType basicListType, ref List<SimpleListItem> listItems)
		{
			try
			{
				if (!_blda.LoadBasicListItems(basicListType, true, ref listItems))
					return Failure("LoadBasicListItems", _blda.GetLastError());
				
				return true;
			}
			catch (Exception e)
			{
				return Failure("LoadBasicListItems", e);
			}
		}

		public bool LoadPresetListItems(Preset.PresetCategory listType, int jobItemID, ref List<Preset> listItems)
		{
			try
			{
				if (!_blda.LoadPresetListItems(listType, true, jobItemID, ref listItems))
					return Failure("LoadPresetListItems", _blda.GetLastError());
				
				return true;
			}
			catch (Exception e)
			{
				return Failure("LoadPresetListItems", e);
			}
		}

        public bool LoadJobAbortInfo(int jobID, ref JobAbortInfo jobAbortInfo)
		{
			try
			{
				if (!_blda.LoadJobAbortInfo(jobID, ref jobAbortInfo))
					return Failure("LoadJobAbortInfo", _blda.GetLastError());
				
				return true;
			}
			catch (Exception e)
			{
				return Failure("LoadJobAbortInfo", e);
			}
		}

		public bool LoadVersion(ref decimal dbVersion)
		{
			try
			{
				if (!_blda.LoadVersion(ref dbVersion))
					return Failure("LoadVersion", _blda.GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("LoadVersion", e);
			}
		}


		public bool LoadiJob2Settings()
		{
			try
			{
				//Main
				if (!this.LoadMainSettings(ref _iJob2Settings))
					return Failure("LoadiJob2Settings", GetLastError());
				//JobRef
				if (!this.LoadAutoNumber(ref _iJob2Settings.jobRefSettings))
					return Failure("LoadiJob2Settings", "Load Job Ref failed: " + GetLastError());
				//JobActionRef
				if (!this.LoadActionAutoNumber(ref _iJob2Settings.jobActionRefSettings))
					return Failure("LoadiJob2Settings", "Load Job Action Ref failed: " + GetLastError());

				//Portal
				if (!this.LoadPortalSettings(ref _iJob2Settings.portalSettings))
					return Failure("LoadiJob2Settings", "Load Portal Settings failed: " + GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("LoadiJob2Settings", e);
			}
		}

		public bool LoadMainSettings(ref iJob2Settings iJob2Settings)
		{
			try
			{
				bool mainSettingsExist = false;
				if (!_blda.DoMainSettingsExist(ref mainSettingsExist))
					return Failure("LoadMainSettings", _blda.GetLastError());

				if (!mainSettingsExist)
				{
					if (!this.GetDefaultMainSettings(ref iJob2Settings))
						return Failure("LoadMainSettings", this.GetLastError());

					if (!_blda.InsertMainSettings(iJob2Settings))
						return Failure("LoadMainSettings", _blda.GetLastError());

					return true;
				}

				if (!this._blda.LoadMainSettings(ref iJob2Settings))
					return Failure("LoadMainSettings", _blda.GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("LoadMainSettings", e);
			}
		}

		public bool LoadAutoNumber(ref AutoNumber autoNumber)
		{
			try
			{
				bool autoNumberSettingsExist = false;
				if (!_blda.DoAutoNumberSettingsExist(ref autoNumberSettingsExist))
					return Failure("LoadAutoNumber", _blda.GetLastError());

				if (!autoNumberSettingsExist)
				{
					if (!this.GetDefaultAutoNumberSettings(ref autoNumber))
						return Failure("LoadAutoNumber", this.GetLastError());

					if (!_blda.InsertAutoNumberSettings(autoNumber))
						return Failure("LoadAutoNumber", _blda.GetLastError());

					return true;
				}


				if (!_blda.LoadAutoNumber(ref autoNumber))
					return Failure("LoadAutoNumber", _blda.GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("LoadAutoNumber", e);
			}
		}

		public bool LoadActionAutoNumber(ref AutoNumber autoNumber)
		{
			try
			{
				bool autoNumberSettingsExist = false;
				if (!_blda.DoActionAutoNumberSettingsExist(ref autoNumberSettingsExist))
					return Failure("LoadActionAutoNumber", _blda.GetLastError());

				if (!autoNumberSettingsExist)
				{
					if (!this.GetDefaultActionAutoNumberSettings(ref autoNumber))
						return Failure("LoadActionAutoNumber", this.GetLastError());

					if (!_blda.InsertActionAutoNumberSettings(autoNumber))
						return Failure("LoadActionAutoNumber", _blda.GetLastError());

					return true;
				}


				if (!_blda.LoadActionAutoNumber(ref autoNumber))
					return Failure("LoadActionAutoNumber", _blda.GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("LoadActionAutoNumber", e);
			}
		}

		public bool LoadPortalSettings(ref PortalSettings portalSettings)
		{
			try
			{
				if (!_blda.LoadPortalSettings(ref portalSettings))
					return Failure("LoadPortalSettings", _blda.GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("LoadPortalSettings", e);
			}
		}

		#endregion //Load/fetch

		#region Update

		public bool UpdateJobStatus(string jobCode, JobHeader.JobStatus jobStatus)
		{
			try
			{
				if (!_blda.UpdateJobStatus(jobCode, jobStatus))
					return Failure("UpdateJobStatus", _blda.GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("UpdateJobStatus", e);
			}
		}

		/// <summary>
		/// Due to being in multiple places, this function must update the transmit status for both job headers
		/// and job actions.
		/// </summary>
		/// <param name="jobCode"></param>
		/// <param name="jobTransmitStatus"></param>
		/// <returns></returns>
		public bool UpdateJobTransmitStatus(string jobCode, TransmitStatus jobTransmitStatus)
		{
			try
			{
				if (!_blda.UpdateJobTransmitStatus(jobCode, jobTransmitStatus))
					return Failure("UpdateJobTransmitStatus", _blda.GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("UpdateJobTransmitStatus", e);
			}
		}

        public bool UpdateActionTransmitStatus(int actionID, TransmitStatus actionTransmitStatus, JobAction.TransmitStatusType status)
        {
            try
            {
                if (!_blda.UpdateActionTransmitStatus(actionID, actionTransmitStatus, status))
                    return Failure("UpdateJobTransmitStatus", _blda.GetLastError());

                return true;
            }
            catch (Exception e)
            {
                return Failure("UpdateJobTransmitStatus", e);
            }
        }

		public bool UpdateJobTransmitStatusIfLater(string jobCode, TransmitStatus jobTransmitStatus)
		{
			try
			{
				TransmitStatus	currentTransmitStatus	= TransmitStatus.NotSet;
				if (!_blda.GetJobTransmitStatus(jobCode, ref currentTransmitStatus))
					return Failure("UpdateJobTransmitStatusIfLater", _blda.GetLastError());

				if (jobTransmitStatus <= currentTransmitStatus)
					return true;

				if (!UpdateJobTransmitStatus(jobCode, jobTransmitStatus))
					return Failure("UpdateJobTransmitStatusIfLater", GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("UpdateJobTransmitStatusIfLater", e);
			}
		}

        public bool UpdateActionTransmitStatusIfLater(string actionCode, TransmitStatus actionTransmitStatus, JobAction.TransmitStatusType status)
        {
            try
            {
                JobAction            jobAction = new JobAction();

                if (!_blda.LoadJobAction(actionCode, ref jobAction))
                    return Failure("UpdateActionTransmitStatusIfLater", _blda.GetLastError());

                if (actionTransmitStatus <= jobAction.GetTransmitStatus(status))
                    return true;

                if (!UpdateActionTransmitStatus(jobAction.GetID(), actionTransmitStatus, status))
                    return Failure("UpdateActionTransmitStatusIfLater", GetLastError());

                return true;
            }
            catch (Exception e)
            {
                return Failure("UpdateActionTransmitStatusIfLater", e);
            }
        }

        /// <summary>
        /// This updates the PortalSettings table, but as its intrinsic datapoint is part of iJob2Settings,
        /// I decided not to reload iJob2 settings immediately as it would involve lots of work and not
        /// be useful.  Subsequently the setting in memory and the setting in the db are out of sync.
        /// </summary>
        /// <param name="PortalMessageID"></param>
        /// <returns></returns>
        public bool SetPortalMessageID(int PortalMessageID)
        {
            return _blda.UpdatePortalMessageID(PortalMessageID);
        }


        public bool UpdateJobHeader(JobHeader jobHeader)
		{
			try
			{
				if (!_blda.UpdateJobHeader(jobHeader))
					return Failure("UpdateJobHeader", _blda.GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("UpdateJobHeader", e);
			}
		}

        /// <summary>
        /// This implements code in the blda extended classes and uses PreCommand to
        /// ensure the blda instance being used is ready ie that the connection isn't in the
        /// middle of work, or the type of work required by this function won't fail due
        /// to transaction types being different to what this function uses (ie global).
        /// </summary>
        /// <param name="jobDetail"></param>
        /// <returns></returns>
        public bool UpdateJobDetailValue(JobDetail jobDetail)
		{
			try
			{
				if (!_blda.UpdateJobDetailValue(jobDetail))
					return Failure("UpdateJobDetailValue", _blda.GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("UpdateJobDetailValue", e);
			}
		}

        public bool UpdateJobDetailValueAndNotes(JobDetail jobDetail)
        {
            try
            {
                if (!_blda.UpdateJobDetailValueAndNotes(jobDetail))
                    return Failure("UpdateJobDetailValueAndNotes", _blda.GetLastError());

                return true;
            }
            catch (Exception e)
            {
                return Failure("UpdateJobDetailValueAndNotes", e);
            }
        }

		public bool UpdateJobDetailValueLastChanged(JobDetail jobDetail)
		{
			try
			{
				if (!_blda.UpdateJobDetailValueLastChanged(jobDetail))
					return Failure("UpdateJobDetailValueLastChanged", _blda.GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("UpdateJobDetailValueLastChanged", e);
			}
		}

		public bool UpdateJobRefAutoNumber(int? newNextNumber, int? NumPadding, string Prefix)
		{
			try
			{
				if (!_blda.UpdateJobRefAutoNumber(newNextNumber, NumPadding, Prefix))
					return Failure("UpdateJobRefAutoNumber", _blda.GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("UpdateJobRefAutoNumber", e);
			}
		}
		public bool UpdateJobActionRefAutoNumber(int? newNextNumber, int? NumPadding, string Prefix)
		{
			try
			{
				if (!_blda.UpdateJobActionRefAutoNumber(newNextNumber, NumPadding, Prefix))
					return Failure("UpdateJobActionRefAutoNumber", _blda.GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("UpdateJobActionRefAutoNumber", e);
			}
		}

		public bool UpdateJobItem(JobItem jobItem, List<PresetLinkInfo> presetLinkArray)
		{
			try
			{
				if (!_blda.UpdateJobItem(jobItem, presetLinkArray))
					return Failure("UpdateJobItem", _blda.GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("UpdateJobItem", e);
			}
		}

		public bool UpdateList(int listID, List<JobDetailListItem> listItems)
		{
			try
			{
				if (!_blda.UpdateList(listID, listItems))
					return Failure("UpdateList", _blda.GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("UpdateList", e);
			}
		}

		public bool UpdateGroup(JobDetailGroup group)
		{
			try
			{
				if (!_blda.UpdateGroup(group))
					return Failure("UpdateGroup", _blda.GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("UpdateGroup", e);
			}
		}

		public bool UpdateBasicListItem(SimpleListItem basicListItem)
		{
			try
			{
				if (!_blda.UpdateBasicListItem(basicListItem))
					return Failure("UpdateBasicListItem", _blda.GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("UpdateBasicListItem", e);
			}
		}

		public bool UpdateJobAction(JobAction action)
		{
			try
			{
				if (!_blda.UpdateJobAction(action))
					return Failure("UpdateJobAction", _blda.GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("UpdateJobAction", e);
			}
		}

		public bool UpdateMainSetting(string settingName, int intSettingValue)
		{
			try
			{
				if (!_blda.UpdateMainSetting(settingName, intSettingValue))
					return Failure("UpdateMainSetting", _blda.GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("UpdateMainSetting", e);
			}
		}

		public bool UpdateMainSetting(string settingName, bool boolSettingValue)
		{
			try
			{
				if (!_blda.UpdateMainSetting(settingName, boolSettingValue))
					return Failure("UpdateMainSetting", _blda.GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("UpdateMainSetting", e);
			}
		}

		public bool UpdateMainSetting(string settingName, DateTime dtSettingValue)
		{
			try
			{
				if (!_blda.UpdateMainSetting(settingName, dtSettingValue))
					return Failure("UpdateMainSetting", _blda.GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("UpdateMainSetting", e);
			}
		}
		public bool UpdateMainSetting(string settingName, string strSettingValue)
		{
			try
			{
				if (!_blda.UpdateMainSetting(settingName, strSettingValue))
					return Failure("UpdateMainSetting", _blda.GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("UpdateMainSetting", e);
			}
		}

		public bool UpdatePortalSettings(PortalSettings portalSettings)
		{
			try
			{
				if (!_blda.UpdatePortalSettings(portalSettings))
					return Failure("UpdatePortalSettings", _blda.GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("UpdatePortalSettings", e);
			}
		}

		#endregion //Update

		#region Insert

		public bool InsertJobItem( JobItem jobItem, List<PresetLinkInfo> presetLinkArray)
		{
			try
			{
				if (!_blda.InsertJobItem(jobItem, presetLinkArray))
					return Failure("InsertJobItem", _blda.GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("InsertJobItem", e);
			}
		}

		public bool InsertList(JobDetailList list, List<JobDetailListItem> listItems)
		{
			try
			{
				if (!_blda.InsertList(list, listItems))
					return Failure("InsertList", _blda.GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("InsertList", e);
			}
		}

		public bool InsertGroup(JobDetailGroup group)
		{
			try
			{
				if (!_blda.InsertGroup(group))
					return Failure("InsertGroup", _blda.GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("InsertGroup", e);
			}
		}

		public bool InsertBasicListItem(BasicList.BasicListType listType, SimpleListItem simpleListItem)
		{
			try
			{
				if (!_blda.InsertBasicListItem(listType, simpleListItem))
					return Failure("InsertBasicListItem", _blda.GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("InsertBasicListItem", e);
			}
		}

		public bool InsertJobAction(JobAction jobAction)
		{
			try
			{
				//Get the next reference to use
				string actionRef = null;
				if (!GetAutoNumberString(iJob2Settings.jobActionRefSettings, ref actionRef))
					return Failure("InsertJobAction", GetLastError());

				jobAction.SetReference(actionRef);

				if (!_blda.TransactionBegin("InsertJobAction"))
					return Failure("InsertJobAction", GetLastError());

				if (!_blda.InsertJobAction(ref jobAction))
				{
					string error = _blda.GetLastError();
					if (!_blda.TransactionRollback("InsertJobAction"))
						error = error + ", then failed to rollback with error: " + _blda.GetLastError();

					return Failure("InsertJobAction", error);
				}

				//Increment the autonumber in the database
				iJob2Settings.jobActionRefSettings.nextNum++;
				if (!UpdateJobActionRefAutoNumber(iJob2Settings.jobActionRefSettings.nextNum, null, null))
				{
					_blda.TransactionRollback("InsertJobAction");
					return Failure("InsertJobAction", GetLastError());
				}

				if (!_blda.TransactionCommit("InsertJobAction"))
				{
					_blda.TransactionRollback("InsertJobAction");
					return Failure("InsertJobAction", GetLastError());
				}

				return true;
			}
			catch (Exception e)
			{
				return Failure("InsertJobAction", e);
			}
		}

        public bool InsertSublistCacheData(SublistCache sublistCache)
        {
            try
            {
                if (!_blda.InsertSublistCacheData(sublistCache))
                    return Failure("InsertSublistCacheData", _blda.GetLastError());

                return true;
            }
            catch (Exception e)
            {
                return Failure("InsertSublistCacheData", e);
            }
        }

		public bool InsertAbortInfo(JobAbortInfo job)
		{
			try
			{
				if (!_blda.InsertAbortInfo(job))
					return Failure("InsertAbortInfo", _blda.GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("InsertAbortInfo", e);
			}
		}

		#endregion //Insert
		#region Delete

		public bool DeletePortalInboxMessages()
		{
			try
			{
				if (!_blda.DeletePortalInboxMessages())
					return Failure("DeletePortalInboxMessages", _blda.GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("DeletePortalInboxMessages", e);
			}
		}

		public bool DeleteJobDetails(int jobID)
		{
			try
			{
				if (!_blda.DeleteJobDetails(jobID))
					return Failure("DeleteJobDetails", _blda.GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("DeleteJobDetails", e);
			}
		}

		public bool DeleteJobTemplateDetails(int jobTemplateID)
		{
			try
			{
				if (!_blda.DeleteJobTemplateDetails(jobTemplateID))
					return Failure("DeleteJobTemplateDetails", _blda.GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("DeleteJobTemplateDetails", e);
			}
		}

		public bool DeleteListItems(int listID)
		{
			try
			{
				if (!_blda.DeleteListItems(listID))
					return Failure("DeleteListItems", _blda.GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("DeleteListItems", e);
			}
		}

		public bool DeleteJobActionsForDetail(int jobDetailID)
		{
			try
			{
				if (!_blda.DeleteJobActionsForDetail(jobDetailID))
					return Failure("DeleteJobActionsForDetail", _blda.GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("DeleteJobActionsForDetail", e);
			}
		}

		public bool DeleteJobActions(List<JobAction> jobActions)
		{
			try
			{
				foreach (JobAction action in jobActions)
				{
					if (!_blda.DeleteJobAction(action.GetID()))
						return Failure("DeleteJobActions", _blda.GetLastError());
				}

				return true;
			}
			catch (Exception e)
			{
				return Failure("DeleteJobActions", e);
			}
		}

        public bool DeleteCacheData(CacheType cacheType)
        {
            try
            {
                if (!_blda.DeleteCacheData(cacheType))
                    return Failure("DeleteCacheData", _blda.GetLastError());

                return true;
            }
            catch (Exception e)
            {
                return Failure("DeleteCacheData", e);
            }
        }

		#endregion //Delete
		#region DeleteDatabase

		public bool DeleteDatabase()
		{
			try
			{
				if (!_blda.DeleteDatabase())
					return Failure("DeleteDatabase", _blda.GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("DeleteDatabase", e);
			}
		}

		public void ReconnectToDataSource()
		{
			_blda.Reconnect();
		}

		#endregion //DeleteDatabase
		#region Defaults

		public bool GetDefaultMainSettings(ref iJob2Settings mainSettings)
		{
			try
			{
				mainSettings = new iJob2Settings();

				mainSettings.logFile = @"\Program Files\iJob2\iJob2log.txt";
				mainSettings.abortSigRequired = iJob2Settings.AbortStepRequired.Off;
				mainSettings.forceMandatoryItems = false;
				mainSettings.createNewJobs = true;
				mainSettings.maxPhotoSize = 120000;
				mainSettings.caFunctionality = true;
				mainSettings.startJob = false;
				mainSettings.abortJob = true;
				mainSettings.deleteRaisedJobs = false;
				mainSettings.showJobInfoScreens = 7; //7=1+2+4 - ie all screens
				mainSettings.nextHousekeepingTime = GetDefaultHousekeepingTime();
				mainSettings.housekeepingInterval = 0.5;
				mainSettings.deleteOldJobsPeriod = 10; //10 days
				mainSettings.completeJobMsgIDPrefix = "$$TEMPLATE";
				mainSettings.delaySendJob = false;
				mainSettings.delaySendJobLimit = 0;
				mainSettings.completeJobMsgIDMethod = iJob2Settings.CompleteJobMsgIDMethod.ConstantString;
				mainSettings.completeJobMsgIDExpression = @"(.*)-.*";
				mainSettings.deleteOpenActions = true;
				mainSettings.completeJobMessageVersion = iJob2Settings.CompleteJobMessageVersion.V03;
				mainSettings.abortJobMessageVersion = iJob2Settings.AbortJobMessageVersion.Initial;
				mainSettings.jobActionClosedMessageVersion = iJob2Settings.JobActionClosedMessageVersion.Initial;
				mainSettings.gpsComPortNumber = 6;
				mainSettings.gpsComPortBaudRate = 4800;
				mainSettings.cancelledJobsMustExist = false;
				mainSettings.acknowledgeCJAs = true;
				mainSettings.userPreferences = iJob2Settings.UserPreferences.GetUserPrefsFromString("0,0,1");
				mainSettings.deleteOldPhotos = true;
				mainSettings.deleteOldPhotosThreshold = 100; //100 days
				mainSettings.usingNCCauses = false;
				mainSettings.usingNCResps = false;
				mainSettings.usingNCReqdDate = false;
				mainSettings.nuqEnabled = false;
				mainSettings.nuqShowMessage = true;
				mainSettings.nuqNavBehaviour = iJob2Settings.NUQNavBehaviour.CompleteJob;
				mainSettings.raiseJobActionMode = iJob2Settings.RaiseJobActionMode.Automatic;


				mainSettings.loginMode						= iJob2Settings.LoginMode.None;
				mainSettings.loginTimeout					= TimeSpan.Parse("1.00:00:00");
				mainSettings.securityWSURL					= "http://portal.example/CP/Origin.GenLib.WebService.Security/SecurityFacade.asmx";
				mainSettings.businessProcessWSURL			= "http://portal.example/CP/iJob2BPLCCompactWebService/iJob2BPLCCompact.asmx";
				mainSettings.portalINIFile					= @"Program Files\PortalWinCE\LauncherIni.txt";
				mainSettings.clientID						= "";
				mainSettings.timeSyncMode					= iJob2Settings.TimeSyncMode.None;
				mainSettings.timeWSURL						= "http://clock.example/Origin.GenLib.WebLib.TimeService/TimeService.asmx";
				mainSettings.timeWSPassword					= "<time-service-password>";
				mainSettings.enforcedTimeZone				= "GMT,British Summer Time,0,0,-60,5,0,1,0,0,3,0,0,5,0,2,0,0,10,0,0";
				mainSettings.abortPhotoRequired				= iJob2Settings.AbortStepRequired.Off;
				mainSettings.documentCacheFolder			= @"\Storage Card\iJob2Documents";
				mainSettings.documentCacheBackupFolder		= @"\Program Files\iJob2\iJob2Documents"; //should ensure no forward slash at end when set
				mainSettings.documentExpiryPeriod			= 30;
				mainSettings.ftpResponseDelay				= 0;
				mainSettings.jobStatusWorkflow				= false;
				mainSettings.allowBrowsePhotos				= true;
				mainSettings.gpsDataFile					= @"\Program Files\TaskScheduler\Output\data1.txt";
				mainSettings.gpsAgeThreshold				= TimeSpan.Parse("00:05:00");
				mainSettings.showPhotoPreview				= true;
				mainSettings.applyJSWorkflowToTemplateJobs	= true;
				mainSettings.systemsWSURL					= "http://device.example/DeviceLogin/SystemsFacade.asmx";
				mainSettings.abortNotesRequired				= iJob2Settings.AbortStepRequired.Optional;
				mainSettings.PhotoMaxWidth					= 1024;
				mainSettings.PhotoMaxHeight					= 768;
				mainSettings.photoResizeQuality				= 90;
				mainSettings.photoThumbnailWidth			= 640;
				mainSettings.photoThumbnailHeight			= 480;
				mainSettings.portalDestination				= "";
				mainSettings.mRegularConnectInterval		= 25.0f;
				mainSettings.sIMSWorkInterval				= 5;
				mainSettings.sPortalTimeoutBase				= 900;
				mainSettings.sPortalTimeoutPerRecord		= 60;
				mainSettings.showJobInfo					= false;
				mainSettings.mCheckForUnsentJobsInterval	= 10;
				mainSettings.deviceWSURL					= "https://device.example/DeviceService/DeviceService.asmx";
				mainSettings.deviceID						= new Guid("00000000-0000-0000-0000-000000000000");
				mainSettings.deviceConnectStatus			= iJob2Settings.DeviceConnectStatus.NotConnected;
				mainSettings.configureAutoNumbers			= false;
				mainSettings.onlyShowTodaysClosedJobs		= false;

				return true;
			}
			catch (Exception e)
			{
				return Failure("GetDefaultMainSettings", e);
			}
		}

		public bool GetDefaultAutoNumberSettings(ref AutoNumber autoNumber)
		{
			try
			{
				autoNumber = new AutoNumber();

				autoNumber.prefix		=	"";
				autoNumber.padding		=	6;
				autoNumber.nextNum		=	1;

				return true;
			}
			catch (Exception e)
			{
				return Failure("GetDefaultAutoNumberSettings", e);
			}
		}

		public bool GetDefaultActionAutoNumberSettings(ref AutoNumber autoNumber)
		{
			try
			{
				autoNumber = new AutoNumber();

				autoNumber.prefix		=	"";
				autoNumber.padding		=	6;
				autoNumber.nextNum		=	1;

				return true;
			}
			catch (Exception e)
			{
				return Failure("GetDefaultActionAutoNumberSettings", e);
			}
		}

		public DateTime GetDefaultHousekeepingTime()
		{
			return DateTime.Now.AddDays(0.5); //12 hours time time
		}

		#endregion //Defaults
		#region Functional Methods

		public bool ReadyToRunHousekeeping()
		{
			try
			{
				if (iJob2Settings.housekeepingInterval == 0)
					return false;

				//Current time is after housekeeping set time - forced immediately via iJob2Config or
				//app was left for over our normal interval
				if (DateTime.Now >= iJob2Settings.nextHousekeepingTime)
					return true;

				//Detect any attempt to alter system time, for example accidental setting of time forwards
				//to a mistaken date would from then on stop housekeeping from running until the date was reached
				//unless this iftest were present.
				//I don't think it's possible to detect date "backwards" as you'd have to compare with file date and there
				//is no guarantee they are synchronised necessarily i.e. the DB need not be on the iXChange filesystem
				//This check may not be needed in future when dates/times are centrally synchronised (server based).
				if (DateTime.Now < iJob2Settings.nextHousekeepingTime.AddDays(-iJob2Settings.housekeepingInterval))
					return true;

				return false;
			}
			catch (Exception e)
			{
				return Failure("ReadyToRunHousekeeping", e);
			}
		}

		public bool CycleDiaryViewMode()
		{
			try
			{
				switch (iJob2Settings.userPreferences.DiaryViewMode)
				{
				case DiaryViewMode.ByDate:
					iJob2Settings.userPreferences.DiaryViewMode = DiaryViewMode.ByDateAndProjectNo;
					break;
				case DiaryViewMode.ByDateAndProjectNo:
					iJob2Settings.userPreferences.DiaryViewMode = DiaryViewMode.ByDateProjectNoAndWorkType;
					break;
				case DiaryViewMode.ByDateProjectNoAndWorkType:
					iJob2Settings.userPreferences.DiaryViewMode = DiaryViewMode.ByProjectNo;
					break;
				case DiaryViewMode.ByProjectNo:
					iJob2Settings.userPreferences.DiaryViewMode = DiaryViewMode.ByDate;
					break;
				default:
					iJob2Settings.userPreferences.DiaryViewMode = DiaryViewMode.ByDate;
					break;
				}

				if (!_blda.UpdateMainSetting("UserPrefs", iJob2Settings.UserPreferences.GetUserPrefsAsString(iJob2Settings.userPreferences)))
					return Failure("CycleDiaryViewMode", _blda.GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("CycleDiaryViewMode", e);
			}
		}

		public bool InsertOrUpdateJob(	Job									job,
										List<JobDocument>					jobDocuments,
										List<DocumentLinkInfo>				documentLinkArray,
										ref bool							result,
										ref string							resultMessage)
		{
			int								jobID									= 0;
			JobHeader.JobStatus				incomingJobStatus						= JobHeader.JobStatus.NotStarted;
			JobHeader.JobStatus				currentJobStatus						= JobHeader.JobStatus.NotStarted;
			try
			{
				result = false;
				resultMessage = "";

				//Check if the job is already in the db.
				JobHeader		jobHeader;
				string			jobCode;
				WorkflowStatusInfo	wsi				= null;
				jobHeader	= job.GetJobHeader();
				jobCode		= jobHeader.GetCode();

				//Get the job ID, check for an existing job
				if (!GetJobIDOrMinus1FromCode(jobCode, ref jobID))
					return Failure("InsertOrUpdateJob", "Failed to get JobID From code '" + jobCode + "' with error: " + GetLastError());

				//Get the incoming job status, which will determine what
				//we should do with it, if it's in the db.
				incomingJobStatus = jobHeader.GetStatus();


				//Get the status of the pre-existing job (if job already exists).
				if (jobID != -1)
				{
					jobHeader.SetID(jobID);
					if (!GetJobStatus(jobCode, ref currentJobStatus))
						return Failure("InsertOrUpdateJob", "Failed to get status of existing job with code '" + jobCode + "' with error: " + GetLastError());
				}

				switch (incomingJobStatus)
				{
				case JobHeader.JobStatus.NotStarted:
					switch (currentJobStatus)
					{

					case JobHeader.JobStatus.NotStarted:
					case JobHeader.JobStatus.Cancelled:
						break;

					default:
						resultMessage = "Status of existing job [" + jobCode + "] is [" + currentJobStatus.ToString() + "] and cannot be updated";
						return true;
					}

					//Work out whether we are actually allowed to perform the update on this job
					//given its current status
					if (wsi != null && !wsi.UpdateJobAllowed)
					{
						resultMessage = "Job [" + jobCode + "] cannot be updated as it is at status [" + wsi.Description + "]";
						return true;
					}

					break;
				case JobHeader.JobStatus.Cancelled:

					//No record of this, so our resync code might well be generating these accidentally
					if (jobID == -1)
					{
						if (iJob2Settings.cancelledJobsMustExist)
							return Failure("InsertOrUpdateJob", "Request to cancel job [" + jobCode + "] but it does not exist (This error behaviour can be changed in iJob2Config).");

						resultMessage = "Job [" + jobCode + "] cannot be cancelled as it does not exist";
						return true;
					}

					switch (currentJobStatus)
					{
					case JobHeader.JobStatus.NotStarted:
						break;

					default:
						resultMessage = "Job [" + jobCode + "] cannot be cancelled as it is at status [" + currentJobStatus.ToString() + "]";
						return true;
					}


                    if (wsi != null && !wsi.CancelJobAllowed)
					{
						resultMessage = "Job [" + jobCode + "] cannot be cancelled as it is at status [" + wsi.Description + "]";
						return true;
					}
					break;
				default:
					return Failure("InsertOrUpdateJob", "Unexpected incoming job status '" + incomingJobStatus.ToString() + "'");
				}

				//Check to see if we have a job cancellation notification coming through
				if (incomingJobStatus == JobHeader.JobStatus.Cancelled)
				{
					if (!CancelJob(jobHeader))
						return Failure("InsertOrUpdateJob", "Failed to cancel job with code '" + jobCode + "' with error: " + GetLastError());

					result = true;
					return true;
				}

				//Otherwise, insert or update
				if (jobID == -1)
				{
					if (!_blda.InsertJob(job, jobDocuments, documentLinkArray))
						return Failure("InsertOrUpdateJob", _blda.GetLastError());
				}
				else
				{
					if (!_blda.UpdateJob(job, jobDocuments, documentLinkArray))
						return Failure("InsertOrUpdateJob", _blda.GetLastError());
				}

				result = true;
				return true;
			}
			catch (Exception e)
			{
				return Failure("InsertOrUpdateJob", e);
			}
		}

		public bool InsertOrUpdateJobTemplate(	JobTemplateHeader					jobTemplateHeader,
												List<JobDetail>						jobTemplateDetails,
												List<JobDocument>			 			jobDocuments, 
                        			            List<DocumentLinkInfo> 					documentLinkArray)
		{
			try
			{
				int	templateID					= 0;

				//Check if the job is already in the db.
				string templateCode		=	jobTemplateHeader.GetTemplateCode();
				//Get the job ID, check for an existing job
				if(!GetJobTemplateIDOrMinus1FromCode(templateCode, ref templateID))
					return Failure("InsertOrUpdateJobTemplate", "Failed to get TemplateID From code '" + templateCode + "' with error: " + GetLastError());

				//Otherwise, insert or update
				if (templateID == -1)
				{
					if (!_blda.InsertJobTemplate(jobTemplateHeader, jobTemplateDetails, jobDocuments, documentLinkArray))
						return Failure("InsertOrUpdateJobTemplate", _blda.GetLastError());
				}
				else
				{
					jobTemplateHeader.SetID(templateID);
					if (!_blda.UpdateJobTemplate(jobTemplateHeader, jobTemplateDetails, jobDocuments, documentLinkArray))
						return Failure("InsertOrUpdateJobTemplate", _blda.GetLastError());
				}

				return true;
			}
			catch (Exception e)
			{
				return Failure("InsertOrUpdateJobTemplate", e);
			}
		}

		public bool CreateNewJobFromTemplate(string jobTemplateCode, ref string newJobCode)
		{
			try
			{
				//Get the taskID using the nominated task type
				int jobTemplateID = -1;
				if (!GetJobTemplateIDFromCode(jobTemplateCode, ref jobTemplateID))
					return Failure("CreateNewJobFromTemplate", "Failed to get TemplateID From code '" + jobTemplateCode + "' with error: " + GetLastError());


				//Load the task and get all items
				JobTemplate jobTemplate = null;
				if (!LoadJobTemplate(jobTemplateID, ref jobTemplate))
					return Failure("CreateNewJobFromTemplate", GetLastError());


				//performing this not only saves a lot of table joins (or two distinct passes through
				//the data adapting), but improves performance slightly as we don't have to work out
				//dependencies (not that this is very SQLite intensive a process)
				List<DocumentLinkInfo> documentLinks = null;
				if (!LoadJobTemplateDocumentLinks(jobTemplateID, ref documentLinks))
					return Failure("CreateNewJobFromTemplate", GetLastError());

				Job newJob = null;
				if (!InsertJobFromTemplate(jobTemplate, documentLinks, ref newJob))
					return Failure("CreateNewJobFromTemplate", GetLastError());

				newJobCode = newJob.GetJobHeader().GetCode();


				//We have created a north and south brochan here.  This puts us out of sync with db
				//so reload it in its entirety and associate with our jobspace.
				if (!LoadJob(newJobCode, ref newJob))
					return Failure("CreateNewJobFromTemplate", GetLastError());

				//We must reload the job space because we may have just created an element relating to
				//a type or list that we haven't dealt with before, so indexing would blow up in a central
				//and difficult to spot manner
				if (!this.LoadJobSpaceWithUsedThings(ref _jobSpace))
					return Failure("CreateNewJobFromTemplate", GetLastError());

				this.IMS.JobSpaceNeedsReloading();

				//Load the job space with information for this job in particular (separately from the main 
				//load into jobspace held by bl) and force it to start immediately
				//Complete whichever subset of questions need it
				if (!StartJob(newJob, DateTime.Now))
					return Failure("CreateNewJobFromTemplate", GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("CreateNewJobFromTemplate", e);
			}
		}

		public bool InsertJobFromTemplate(JobTemplate jobTemplate, List<DocumentLinkInfo> documentLinks, ref Job newJob)
		{
			try
			{
				//Create a new jobHeader
				JobHeader				jobHeader		= null;
				List<JobDetail>			jobDetails		= null;
				JobTemplateHeader		jobTemplateHeader;
				int						newJobID;
				string					newJobCode		= "";

				//Give it a new code
				jobTemplateHeader = jobTemplate.GetJobTemplateHeader();

				//Job inherits its version ID of the template

				//Can't use Template Code -> this must be unique or the cancellation of jobs inserted from templates
				//will cause problems.

				//Check some of the template properties and limit them to the job
				string versionID = jobTemplateHeader.GetVersionID();
				if (versionID.Length > 20)
					versionID = versionID.Substring(0, 20);

				jobHeader = new JobHeader(
											"1", 
											 JobHeader.JobStatus.NotStarted, 
											 null, 
											 jobTemplateHeader.GetTemplateCode(), 
											 false, 
											 System.DateTime.Now.Date, 
											 JobHeader.TimeOfDay.NotSet, 
											 null, //use template default
											 null, //use template default
											 null, //use template default
											 null, //use template default
											 null, //use template default
											 null, //use template default
											 null, //use template default
											 null, //use template default
											 null, //use template default
											 null, //use template default
											 versionID, 
											 MiscFunc.GetNullDate(),
											 MiscFunc.GetNullDate(),
											 TransmitStatus.NotSet,
											 true);
				jobDetails = jobTemplate.GetJobTemplateDetails();
				if (!CreateJobFromHeaderAndDetails(jobHeader, jobDetails, ref newJob))
					return Failure("InsertJobFromTemplate", GetLastError());


				//Check the code id stuff before going into a transaction
				if (!GetAutoNumberString(iJob2Settings.jobRefSettings, ref newJobCode))
					return Failure("InsertJobFromTemplate", GetLastError());

				newJob.GetJobHeader().SetCode(newJobCode);


				//Start a transaction to ensure integrity of all database tables.  E.g. if we also update the jobrefautonumber
				if (!_blda.TransactionBegin("InsertJobFromTemplate"))
					return Failure("InsertJobFromTemplate", GetLastError());

				//Insert the job
				if (!_blda.InsertJob(newJob, null, documentLinks))
				{
					string error = _blda.GetLastError();
					if (!_blda.TransactionRollback("InsertJobFromTemplate"))
						error = error + ", then failed to rollback with error: " + _blda.GetLastError();

					return Failure("InsertJobFromTemplate", error);
				}

				//Get the job id for return - sloppy but efficient at this point I think (as we want
				//a light memory footprint at this moment - new jobs are not reloaded and resynchronised)
				newJobID = 0;
				if (!_blda.GetJobIDFromCode(newJobCode, ref newJobID))
				{
					string error = _blda.GetLastError();
					if (!_blda.TransactionRollback("InsertJobFromTemplate"))
						error = error + ", then failed to rollback with error: " + _blda.GetLastError();

					return Failure("InsertJobFromTemplate", error);
				}

				newJob.GetJobHeader().SetID(newJobID);

				//Increment the autonumber in the database
				iJob2Settings.jobRefSettings.nextNum = iJob2Settings.jobRefSettings.nextNum + 1;
				if (!UpdateJobRefAutoNumber(iJob2Settings.jobRefSettings.nextNum, null, null))
				{
					_blda.TransactionRollback("InsertJobFromTemplate");
					return Failure("InsertJobFromTemplate", GetLastError());
				}

				if (!_blda.TransactionCommit("InsertJobFromTemplate"))
				{
					_blda.TransactionRollback("InsertJobFromTemplate");
					return Failure("InsertJobFromTemplate", GetLastError());
				}

				return true;
			}
			catch (Exception e)
			{
				return Failure("InsertJobFromTemplate", e);
			}
		}

		public bool IsJobReadOnly(Job job, bool prelimScreens, ref bool readOnlyMode)
		{
			try
			{
                WorkflowStatusInfo wsi;
                JobHeader jobHeader = job.GetJobHeader();

                wsi = jobHeader.GetWorkflowStatusInfo();

				//Call the simpler version
                return IsJobReadOnly(jobHeader, wsi, prelimScreens, ref readOnlyMode);
			}
			catch (Exception e)
			{
				return Failure("IsJobReadOnly", e);
			}
		}

		public bool IsJobReadOnly(JobHeader jobHeader, WorkflowStatusInfo wsi, bool prelimScreens, ref bool readOnlyMode)
		{
			try
			{
				readOnlyMode = false;

				//Care with completed or cancelled jobs
				JobHeader.JobStatus status = jobHeader.GetStatus();
				switch (status)
				{
				case JobHeader.JobStatus.Completed:
				case JobHeader.JobStatus.Cancelled:
				case JobHeader.JobStatus.Aborted:
					readOnlyMode = true;
					return true;
				default:
					break;
				}

				//If this is a job launch for unstarted job, then only show prelim screens
				if (prelimScreens && jobHeader.GetFilledJobFlag())
				{
					readOnlyMode = true;
					return true;
				}

                //We specifically want to check for null not job started as job header may say job started but workflow says otherwise
                if (wsi != null && !wsi.JobIsEditable)
				{
					readOnlyMode = true;
					return true;
				}

				return true;
			}
			catch (Exception e)
			{
				return Failure("IsJobReadOnly", e);
			}
		}

		public bool GetCJMsgID(JobTemplateHeader jobTemplateHeader, ref string msgID)
		{
			try
			{
				string msgIDPrefix;
				msgID = msgIDPrefix = "";

				//Get salient info
				string templateCode = jobTemplateHeader.GetTemplateCode();

				//Get the msgID prefix
				switch (iJob2Settings.completeJobMsgIDMethod)
				{
				case iJob2Settings.CompleteJobMsgIDMethod.ConstantString:
					msgIDPrefix = iJob2Settings.completeJobMsgIDPrefix;
					break;
				case iJob2Settings.CompleteJobMsgIDMethod.VersionIDExpression:
					string tmpVersionID = jobTemplateHeader.GetVersionID();

					Match match;
					try
					{
						Regex regex = new Regex(iJob2Settings.completeJobMsgIDExpression);
						match = regex.Match(tmpVersionID);
					}
					catch (Exception e)
					{
						return Failure("GetCJMsgID", "GetCJMsgIDBad regexp '" + iJob2Settings.completeJobMsgIDExpression + "': " + e.ToString());
					}

					if (match.Success)
					{
						GroupCollection groups = match.Groups;
						//Msg Id prefix
						if (groups.Count > 1)
							msgIDPrefix = groups[1].Value;
					}
					break;
				default:
					return Failure("GetCJMsgID", "Unhandled case '" + iJob2Settings.completeJobMsgIDMethod.ToString() + "'");
				}

				//If msgIDPrefix has come back blank, then just return templatecode
				if(msgIDPrefix == null || msgIDPrefix == "")
					msgID = templateCode;
				else
					msgID = msgIDPrefix + msgIDSeparator + templateCode;


				return true;
			}
			catch (Exception e)
			{
				return Failure("GetCJMsgID", e);
			}
		}

		public bool GetAutoNumberString(AutoNumber autoNumberInfo, ref string autoNumberString)
		{
			try
			{
				//Verify no. No guarantee we have some kind of valid autonumber request e.g. someone has restarted the app after editing the database
				bool		result		= false;
				string		resultMessage	= "";
				if(!VerifyAutoNumber(autoNumberInfo, ref result, ref resultMessage))
					return Failure("GetAutoNumberString", GetLastError());

				if(!result)
					return Failure("GetAutoNumberString", resultMessage);

				//Passed the test, return the string
				autoNumberString = autoNumberInfo.prefix + autoNumberInfo.nextNum.ToString("D" + autoNumberInfo.padding);
				result = true;
				return true;
			}
			catch (Exception e)
			{
				return Failure("GetAutoNumberString", e);
			}
		}

		public bool VerifyAutoNumber(AutoNumber autoNumberInfo, ref bool result, ref string resultMessage)
		{
			try
			{
				result = false;

				//Check new value against autonumber - different checks, different return value to the function, but program
				//shouldn't be accepting controls that produce these effects in the first place
				if(autoNumberInfo.prefix.Length > 10)
				{
					resultMessage = "Autonumber Prefix must be less than the 20 character maximum allowed";
					return true;
				}

				if(autoNumberInfo.padding > 0 && autoNumberInfo.nextNum.ToString().Length > autoNumberInfo.padding) //forces a check where padding is 0
				{
					resultMessage = "Autonumber Next Num must be smaller than maximum padding value";
					return true;
				}

				if(autoNumberInfo.prefix.Length + autoNumberInfo.padding > 20)
				{
					resultMessage = "Autonumber string(s) created with these settings would be longer than the 20 character maximum allowed";
					return true;
				}

				result = true;
				return true;
			}
			catch (Exception e)
			{
				return Failure("VerifyAutoNumber", e);
			}
		}

		public bool CancelJob(JobHeader jobHeader)
		{
			try
			{
				jobHeader.SetStatus(JobHeader.JobStatus.Cancelled);
				jobHeader.SetTransmitStatus(TransmitStatus.Sent);

				if (!UpdateJobHeader(jobHeader))
					return Failure("CancelJob", GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("CancelJob", e);
			}
		}

		public bool StartJob(Job job, DateTime startTime)
		{
			try
			{
				//Evaluate any job details which are functions
				bool jobItemsUpdateRequired = false;
				int noOfDetails = job.GetJobDetailsCount();
				for (int i = 0; i < noOfDetails; i++)
				{
					JobDetail oneDetail = job.GetJobDetail(i);
					byte[] oneDetailValue = oneDetail.GetFieldValueAsByteArray();
					if (oneDetailValue != null)
					{
						string oneDetailValueAsString = MiscFunc.ByteArrayToString(oneDetailValue);
						if (Function.EvaluateFunction(ref oneDetailValueAsString))
						{
							jobItemsUpdateRequired = true;
							oneDetail.SetFieldValueFromByte(MiscFunc.StringToByteArray(oneDetailValueAsString));
						}
					}

					//Need to prepare the jobspace with function evaluation results
					//done before loading note that it just can't work on newly started job
					if (jobItemsUpdateRequired)
					{
						jobItemsUpdateRequired = false;
						if (!UpdateJobDetailValue(oneDetail))
							return Failure("StartJob", "Failed to update value of job detail #" + (i + 1) + " with function evaluation");
					}
				}


				//No more modifications required to the job value so proceed as normal
				//Start the job
				JobHeader jobHeader = job.GetJobHeader();
				jobHeader.SetStatus(JobHeader.JobStatus.Started);
				jobHeader.SetStartTime(startTime);
				if (!UpdateJobHeader(jobHeader))
					return Failure("StartJob", GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("StartJob", e);
			}
		}

		public bool CompleteJob(Job job, GPSInfo gpsInfo, ref CompleteJobFailureReason failureReason, ref string resultMessage, ref int idxErrorValue1, ref JobAction errorJobAction)
		{
			try
			{
				//Validate the job
				if (!ValidateJobBeforeCompletion(job, ref failureReason, ref resultMessage, ref idxErrorValue1))
					return Failure("CompleteJob", "Failed to complete job '" + job.GetJobHeader().GetCode() + "': " + GetLastError());

				if (failureReason != CompleteJobFailureReason.NoFailure)
					return true;

				//Remove any one-off-evaluated function values "$$xxx" from job details as they are not to be sent
				if (!RemoveFunctionValuesFromJob(ref job))
					return Failure("CompleteJob", "Failed to complete job '" + job.GetJobHeader().GetCode() + "': " + GetLastError());

				//Start by dealing with all the jobactions
				List<JobAction> jobActionsToDeleteLaterOn = new List<JobAction>();
				List<JobAction> jobActionsToClose = new List<JobAction>();
				if (!DoActionWorkBeforeCompletion(job, ref failureReason, ref resultMessage, ref idxErrorValue1, ref errorJobAction, ref jobActionsToClose, ref jobActionsToDeleteLaterOn))
					return Failure("CompleteJob", "Failed to complete job '" + job.GetJobHeader().GetCode() + "': " + GetLastError());

				if (failureReason != CompleteJobFailureReason.NoFailure)
					return true;

				//We're in no-errors-found territory here.
				//We know completing the job needs something put through with a DB transaction
				JobHeader.JobStatus currentStatus = job.GetJobHeader().GetStatus();
				job.GetJobHeader().SetStatus(JobHeader.JobStatus.Completed);
				job.GetJobHeader().SetTransmitStatus(TransmitStatus.AwaitSending);
				job.GetJobHeader().SetFinishTime(System.DateTime.Now);
				if(gpsInfo != null)
					job.GetJobHeader().SetFinishGPS(gpsInfo);

				//BEGIN TRANSACTION
				if (!_blda.TransactionBegin("CompleteJob"))
				{
					CompleteOrAbortJobRollback(job.GetJobHeader(), currentStatus);
					return Failure("CompleteJob", "Failed to complete job '" + job.GetJobHeader().GetCode() + "': " + _blda.GetLastError());
				}

				//Update the job summary
				if (!UpdateJobHeader(job.GetJobHeader()))
				{
					_blda.TransactionRollback("CompleteJob");
					CompleteOrAbortJobRollback(job.GetJobHeader(), currentStatus);
					return Failure("CompleteJob", "Failed to complete job '" + job.GetJobHeader().GetCode() + "': " + GetLastError());
				}

				//Remove All job actions that don't meet dependancy criteria (as re-calculated upon completion as immediately prior)
				if (!DeleteJobActions(jobActionsToDeleteLaterOn))
				{
					_blda.TransactionRollback("CompleteJob");
					CompleteOrAbortJobRollback(job.GetJobHeader(), currentStatus);
					return Failure("CompleteJob", "Failed to complete job '" + job.GetJobHeader().GetCode() + "': " + _blda.GetLastError());
				}

				//Update the raised and transmit status of all job actions that we raised at this time.
				if (!UpdateRaisedStatusOfJobActionsForJob(job.GetJobHeader().GetID()))
				{
					_blda.TransactionRollback("CompleteJob");
					CompleteOrAbortJobRollback(job.GetJobHeader(), currentStatus);
					return Failure("CompleteJob", "Failed to complete job '" + job.GetJobHeader().GetCode() + "': " + GetLastError());
				}


				//We need to now decide whether jobactions raised by the job should be considered closed at completion, 
				//and if so to update all status parts associated with the closure. 
				//However, the group we want isn't the same as PortalProcessInput who isn't guaranteed to be up to date.
				//Therefore we need to load the job actions here and go through them one by one.
				if (!_blda.LoadJobActions(job.GetJobHeader().GetID(), true, ref jobActionsToClose))
				{
					_blda.TransactionRollback("CompleteJob");
					CompleteOrAbortJobRollback(job.GetJobHeader(), currentStatus);
					return Failure("CompleteJob", "Failed to complete job '" + job.GetJobHeader().GetCode() + "': " + _blda.GetLastError());
				}

				//Close all the jobs that have a close-now status -done in own function as you need to go through list of actions
				if (!SetCloseNowJobActionsClosureInfoAndUpdate(jobActionsToClose))
				{
					_blda.TransactionRollback("CompleteJob");
					CompleteOrAbortJobRollback(job.GetJobHeader(), currentStatus);
					return Failure("CompleteJob", "Failed to complete job '" + job.GetJobHeader().GetCode() + "': " + GetLastError());
				}


				if (!_blda.TransactionCommit("CompleteJob"))
				{
					_blda.TransactionRollback("CompleteJob");
					CompleteOrAbortJobRollback(job.GetJobHeader(), currentStatus);
					return Failure("CompleteJob", _blda.GetLastError());
				}

				return true;
			}
			catch (Exception e)
			{
				return Failure("CompleteJob", e);
			}
		}

		private bool CompleteOrAbortJobRollback(JobHeader jobHeader, JobHeader.JobStatus originalJobStatus)
		{
			try
			{
				if (jobHeader != null)
				{
					jobHeader.SetStatus(originalJobStatus);
					jobHeader.SetTransmitStatus(TransmitStatus.NotSet);
					jobHeader.SetFinishTime(MiscFunc.GetNullDate());
				}

				return true;
			}
			catch (Exception e)
			{
				return Failure("CompleteOrAbortJobRollback", e);
			}
		}

		public bool SetCloseNowJobActionsClosureInfoAndUpdate(List<JobAction> jobActions)
		{
			try
			{
				for (int i = 0; i < jobActions.Count; ++i)
				{
					JobAction jobAction = jobActions[i];
					if (jobAction.GetWhenToClose() == JobAction.WhenToClose.CloseNow)
					{
						//Set the sla
						if (!SetJobActionClosureInfo(ref jobAction))
							return Failure("SetCloseNowJobActionsClosureInfoAndUpdate", GetLastError());

						//Update the job action in the db
						if (!_blda.UpdateJobAction(jobAction))
							return Failure("SetCloseNowJobActionsClosureInfoAndUpdate", _blda.GetLastError());
					}
				}
				return true;
			}
			catch (Exception e)
			{
				return Failure("SetCloseNowJobActionsClosureInfoAndUpdate", e);
			}
		}

		public bool SetJobActionClosureInfo(ref JobAction jobAction)
		{
			try
			{
				//Base job actions to be immediately closed at job completion need the following closure code
				//No other information apart from issue date can be set by us
				jobAction.SetClosureDate(System.DateTime.Now);
				jobAction.SetStatus(JobAction.RaisedStatus.Closed);
				jobAction.SetTransmitStatus(JobAction.TransmitStatusType.Closed, TransmitStatus.AwaitSending);

				return true;
			}
			catch (Exception e)
			{
				return Failure("SetJobActionClosureInfo", e);
			}
		}

		public bool ValidateJobBeforeCompletion(Job job, ref CompleteJobFailureReason failureReason, ref string resultMessage, ref int idxErrorValue1)
		{
			try
			{
				//Get the jobheader to see if we are in PI
				JobHeader jobHeader = job.GetJobHeader();

				//Validate pi fields first so we can return messages nicely
				if (!jobHeader.GetFilledJobFlag())
				{
					bool resultant = false;
					if (!ValidatePrelimInfoFields(jobHeader, ref resultant, ref resultMessage))
						return Failure("ValidateJobBeforeCompletion", GetLastError());

					if (!resultant)
					{
						failureReason = CompleteJobFailureReason.IncompleteHeader;
						return true;
					}
				}

				//NOW validate job details
				int noOfJobDetails = job.GetJobDetailsCount();
				for (int jobItemIndex = 0; jobItemIndex < noOfJobDetails; jobItemIndex++)
				{
					JobDetail jobDetail = job.GetJobDetail(jobItemIndex);

					bool dependancyMetResult = false;
					bool dependancyMetDone;
					if (jobItemIndex == 0)
					{
						dependancyMetDone = DependantCriteriaMet(job, jobItemIndex, ref dependancyMetResult);
					}
					else
					{
						dependancyMetDone = DependantCriteriaMetIterative(job, jobItemIndex, ref dependancyMetResult);
					}

					if (!dependancyMetDone)
						return Failure("ValidateJobBeforeCompletion", "DependantCriteriaMet() for detail #" + (jobItemIndex + 1) + " failed");

					jobDetail.SetTmpDependancyCriteriaMetResult(dependancyMetResult);
					if (dependancyMetResult)
					{
						JobItem jobItem = _jobSpace.GetJobItemFromJobDetail(jobDetail);
						string jobItemDescription = jobItem.GetDescription();

						//Check for photos that have lost attached data and are empty
						if (jobItem.GetItemType() == JobItem.ItemType.Photo)
						{
							bool emptyPhotoFound = false;
							if (!CheckForEmptyPhotograph(jobDetail, ref emptyPhotoFound))
								return Failure("ValidateJobBeforeCompletion", @"Error validating Job Detail [" + jobItemIndex + "](" + jobItemDescription + "): " + GetLastError());

							if (emptyPhotoFound)
							{
								failureReason = CompleteJobFailureReason.IncompleteDetail;
								resultMessage = "Photo [" + jobItemDescription + "] was not found.  Please attach it again.";
								idxErrorValue1 = jobItemIndex;
								return true;
							}
						}


						//Check the detail is answered if they are mandatory. Not being mandatory doesn't stop error based jobactions for being required,
						//and also of course those job actions that are auto raised due to jobitem configuration.
						if (jobDetail.GetMandatoryState() == MandatoryState.Mandatory)
						{
							bool answerGiven = false;
							if (!JobDetailIsAnswered(jobDetail, jobItem, ref answerGiven))
								return Failure("ValidateJobBeforeCompletion", @"Error validating Job Detail [" + jobItemIndex + "](" + jobItemDescription + "): " + GetLastError());

							if (!answerGiven)
							{
								failureReason = CompleteJobFailureReason.IncompleteDetail;
								resultMessage = "Job item [" + jobItemDescription + "] is mandatory and must be entered.";
								idxErrorValue1 = jobItemIndex;
								return true;
							}
						}
					}
				}

				failureReason = CompleteJobFailureReason.NoFailure;
				return true;
			}
			catch (Exception e)
			{
				return Failure("ValidateJobBeforeCompletion", e);
			}
		}

		private bool CheckForEmptyPhotograph(JobDetail jobDetail, ref bool emptyPhotoFound)
		{
			emptyPhotoFound = false;
			try
			{
				//The deferred load of photographs system means that if the job being checked has been loaded from the db or constructed
				//otherwise without loading the actual photo, there will be a singleton value in the fieldvalue.
				//Instead load the actual value from the db fresh on its own and test it.
				JobDetail foundJobDetail = null;
				if (!_blda.LoadJobDetail(jobDetail.GetID(), ref foundJobDetail))
					return Failure("CheckForEmptyPhotograph", GetLastError());

				byte[] photoValue = foundJobDetail.GetFieldValueAsByteArray();
				if (photoValue != null && photoValue.Length == 0)
					emptyPhotoFound = true;

				return true;
			}
			catch (Exception e)
			{
				return Failure("CheckForEmptyPhotograph", e);
			}
		}

		public bool RemoveFunctionValuesFromJob(ref Job job)
		{
			try
			{
				//Evaluate any job details which are functions
				int noOfDetails = job.GetJobDetailsCount();
				for (int i = 0; i < noOfDetails; i++)
				{
					JobDetail oneDetail = job.GetJobDetail(i);
					byte[] oneDetailValue		= oneDetail.GetFieldValueAsByteArray();
					byte[] searchPhrase			= System.Text.Encoding.UTF8.GetBytes("$");
					if (!oneDetail.IsNull() && oneDetailValue.Length > 1 && oneDetailValue[0] == searchPhrase[0] && oneDetailValue[1] == searchPhrase[0])
						oneDetail.SetFieldValueFromByte(null);
				}

				return true;
			}
			catch (Exception e)
			{
				return Failure("RemoveFunctionValuesFromJob", e);
			}
		}



		private bool DoActionWorkBeforeCompletion(Job job, ref CompleteJobFailureReason failureReason, ref string resultMessage, ref int idxErrorValue1, ref JobAction errorJobAction, ref List<JobAction> jobActions, ref List<JobAction> redundantJobActions)
		{
			try
			{
				int noOfJobDetails = job.GetJobDetailsCount();
				int jobID = job.GetJobHeader().GetID();

				
				jobActions = null;
				List<SimpleListItem> basicListItems = null;
				JobAction theAction = null;
				int noOfActions = 0;
				JobAction.DetailComponent detailWithError = JobAction.DetailComponent.NonConformance;

				//If CA is off, there is no action work to do
                if (!this.iJob2Settings.caFunctionality)
                    return true;
				

				//Copy info out of job settings
				bool usingNCCauses = this.iJob2Settings.usingNCCauses;
				bool usingNCResps = this.iJob2Settings.usingNCResps;
				bool usingNCReqdDate = this.iJob2Settings.usingNCReqdDate;

				//Verify that we are unable to turn on settings that are not OK with the db, e.g. no ncCause listitems exist at all
				if (usingNCCauses)
				{
					if (!_blda.LoadBasicListItems(BasicList.BasicListType.NonConfCause, true, ref basicListItems))
						return Failure("DoActionWorkBeforeCompletion", GetLastError());

					if (basicListItems.Count == 0)
						usingNCCauses = false;
				}

				if (usingNCResps)
				{
					if (!_blda.LoadBasicListItems(BasicList.BasicListType.NonConfResponsibility, true, ref basicListItems))
						return Failure("DoActionWorkBeforeCompletion", GetLastError());

					if (basicListItems.Count == 0)
						usingNCResps = false;
				}


				if (!LoadJobActions(jobID, true, ref jobActions))
					return Failure("DoActionWorkBeforeCompletion", GetLastError());

				int noOfJobActions = 0;
				int jobDetailIndex = 0;
				JobItem	jobItem	= null;
				noOfJobActions = jobActions.Count;
				for (int actionIndex = 0; actionIndex < noOfJobActions; actionIndex++)
				{
					theAction = jobActions[actionIndex];

					//Find the jobdetail that the action is referring to
					if (!GetDetailIndex(jobID, theAction.GetJobDetailID(), ref jobDetailIndex))
						return Failure("DoActionWorkBeforeCompletion", GetLastError());

					JobDetail dependantJobDetail = job.GetJobDetail(jobDetailIndex);
					if (dependantJobDetail == null)
						return Failure("DoActionWorkBeforeCompletion", "Failed to get job detail object from job id " + jobID + " and job detail id " + theAction.GetJobDetailID() + ".  DetailIndex returned is " + jobDetailIndex + "which is probably outside of the expected range (0-" + (noOfJobDetails - 1) + ")");

					if (!dependantJobDetail.GetTmpDependancyCriteriaMetResult())
					{
						jobItem = _jobSpace.GetJobItemFromJobDetail(dependantJobDetail);
						if (jobItem == null)
							return Failure("DoActionWorkBeforeCompletion", "Failed to retrieve job item for detail #" + (jobDetailIndex + 1) + " with error: " + _jobSpace.GetLastError());

						redundantJobActions.Add(theAction);
					}
				}


				//Now go through the job looking for job details that must have at least one action associated with it and doing so.
				for (int jobItemIndex = 0; jobItemIndex < noOfJobDetails; jobItemIndex++)
				{
					JobDetail jobDetail = job.GetJobDetail(jobItemIndex);
					if (jobDetail.GetTmpDependancyCriteriaMetResult())
					{
						jobItem = _jobSpace.GetJobItemFromJobDetail(jobDetail);
						if (jobItem == null)
							return Failure("DoActionWorkBeforeCompletion", "Failed to retrieve job item for detail #" + (jobItemIndex + 1) + " with error: " + _jobSpace.GetLastError());

						JobItem.ItemType jobItemType = jobItem.GetItemType();

						bool actionCreateRequired = false;
						CheckJobDetailAutoActionCriteria(jobItemType, jobDetail, ref actionCreateRequired);
						if (actionCreateRequired)
						{
							int detailID = jobDetail.GetID();
							if (!GetNumberOfActionsForJobDetail(detailID, ref noOfActions))
								return Failure("DoActionWorkBeforeCompletion", GetLastError());

							if (noOfActions == 0)
							{
								if (!CreateJobAction(jobID, detailID, job.GetJobHeader().GetVersionID(), ref theAction))
									return Failure("DoActionWorkBeforeCompletion", GetLastError());

								//Save the new job actions un the db and also into the jobactions list
								if (!SaveJobActionByStatus(theAction))
									return Failure("DoActionWorkBeforeCompletion", GetLastError());

								failureReason = CompleteJobFailureReason.IncompleteAction;
								idxErrorValue1 = 0;
								resultMessage = "Job Action must be filled out for question '" + jobItem.GetDescription() + "'";
								errorJobAction = theAction;
								return true;
							}
						}
					}
				}

				//Re-get all the actions - better to
				//use the top-down copy in cases where we didn't have to raise anything, in this case we'd have to
				//load anyway
				if (!LoadJobActions(jobID, true, ref jobActions))
					return Failure("DoActionWorkBeforeCompletion", GetLastError());

				
				bool checksDone = false;
				

				//Now go through the jobactions revising and checking all required missing components
				//(A job can be contain missing components if it was started and abort aborted etc
				//and the user wants to enter them in)
				noOfJobActions = jobActions.Count;
				for (int actionIndex = 0; actionIndex < noOfJobActions; actionIndex++)
				{
					theAction = jobActions[actionIndex];

					//Check the action is fine
					if (!theAction.DoChecksForRaising(ref checksDone, ref resultMessage, ref detailWithError, usingNCCauses, usingNCResps, usingNCReqdDate))
						return Failure("DoActionWorkBeforeCompletion", "DoChecksForRaising() failed");

					if (!checksDone)
					{
						failureReason = CompleteJobFailureReason.IncompleteAction;
						idxErrorValue1 = (int)detailWithError;
						resultMessage = "Job Action information is incomplete: " + resultMessage;
						errorJobAction = theAction;
						return true;
					}

					//Check where when to close is one, that closure components are present
					if (theAction.GetWhenToClose() == JobAction.WhenToClose.CloseNow)
					{
						//Check the action is fine
						if (!theAction.DoChecksForClosure(false, ref checksDone, ref resultMessage, ref detailWithError))
							return Failure("DoActionWorkBeforeCompletion", "DoChecksForClosure() failed");

						if (!checksDone)
						{
							//Check the action is fine
							failureReason = CompleteJobFailureReason.IncompleteAction;
							idxErrorValue1 = (int)detailWithError;
							resultMessage = "Job Action information is incomplete: " + resultMessage;
							errorJobAction = theAction;
							return true;
						}
					}
				}

				return true;
			}
			catch (Exception e)
			{
				return Failure("DoActionWorkBeforeCompletion", e);
			}
		}

		public bool ValidatePrelimInfoFields(JobHeader jobHeader, ref bool result, ref string resultMessage)
		{
			try
			{
				result = false;			//there will be info one day

				if (iJob2Settings.showJobInfo)
				{
					if (String.IsNullOrEmpty(jobHeader.GetProjectNo()))
					{
						resultMessage = "Project Ref is mandatory and must be entered.";
						return true;
					}

					if (String.IsNullOrEmpty(jobHeader.GetSiteAddress1()))
					{
						resultMessage = "Site is mandatory and must be entered.";
						return true;
					}

					if (String.IsNullOrEmpty(jobHeader.GetSiteAddress2()))
					{
						resultMessage = "Site Address is mandatory and must be entered.";
						return true;
					}
				}


				result = true;			//there will be info one day
				return true;
			}
			catch (Exception e)
			{
				return Failure("ValidatePrelimInfoFields", e);
			}
		}

		public bool AbortJob(Job job, JobAbortInfo jobAbortInfo)
		{
			try
			{
				//Set all the abort info into the appropriate JobData and JobLogic objects
				JobHeader jobHeader = job.GetJobHeader();
				string jobCode = jobHeader.GetCode();
				string resultMessage = "Failed to abort job '" + jobCode + "': ";
				jobAbortInfo.JobID = jobHeader.GetID();
				JobHeader.JobStatus currentStatus = jobHeader.GetStatus();
				jobHeader.SetStatus(JobHeader.JobStatus.Aborted);
				jobHeader.SetTransmitStatus(TransmitStatus.AwaitSending);
				jobHeader.SetFinishTime(System.DateTime.Now);


				//BEGIN TRANSACTION
				if (!_blda.TransactionBegin("AbortJob"))
					return Failure("AbortJob", resultMessage + _blda.GetLastError());


				if (!UpdateJobHeader(jobHeader))
				{
					_blda.TransactionRollback("AbortJob");
					CompleteOrAbortJobRollback(jobHeader, currentStatus);
					return Failure("AbortJob", resultMessage + GetLastError());
				}

				if (!InsertAbortInfo(jobAbortInfo))
				{
					_blda.TransactionRollback("AbortJob");
					CompleteOrAbortJobRollback(jobHeader, currentStatus);
					return Failure("AbortJob", resultMessage + GetLastError());
				}

				if (!_blda.TransactionCommit("AbortJob"))
				{
					_blda.TransactionRollback("AbortJob");
					CompleteOrAbortJobRollback(jobHeader, currentStatus);
					return Failure("AbortJob", resultMessage + _blda.GetLastError());
				}

				return true;
			}
			catch (Exception e)
			{
				return Failure("AbortJob", e);
			}
		}

		public bool GetJobDescription(JobHeader jobHeader, bool verboseDescription, ref string jobDescription)
		{
			try
			{
                jobDescription = jobHeader.GetVisualInfo(iJob2Settings.jobFieldSettings[0].UserFieldName, verboseDescription);
				return true;
			}
			catch (Exception e)
			{
				return Failure("GetJobDescription", e);
			}
		}

		/// <summary>
		/// whilst this seems no more than a wrapper for a function in _jobLogic, it is consistent with the
		/// implementation of user interfaces in caller and they still have to call relatively heavyweight routines
		/// in the JobLogic.
		/// </summary>
		public bool JobDetailIsVisible(Job job, int detailIndex, bool isIterative, ref bool isVisible)
		{
			try
			{
				//Initialise
				isVisible = false;

				bool dependanciesMet = false;
				bool dependancyMetDone;
				if (!isIterative)
				{
					dependancyMetDone = DependantCriteriaMet(job, detailIndex, ref dependanciesMet);
				}
				else
				{
					dependancyMetDone = DependantCriteriaMetIterative(job, detailIndex, ref dependanciesMet);
				}

				if (!dependancyMetDone)
					return Failure("JobDetailIsVisible", "DependantCriteriaMet() for detail [" + detailIndex + "] failed");

				if (!dependanciesMet)
					return true;

				isVisible = true;
				return true;
			}
			catch (Exception e)
			{
				return Failure("JobDetailIsVisible", e);
			}
		}

		public bool ClearJobDetailValueAndSave(Job job, int jobDetailIndex)
		{
			try
			{
				if (jobDetailIndex < 0 || jobDetailIndex >= job.GetJobDetailsCount())
					return Failure("ClearJobDetailValueAndSave", "Job detail index [" + jobDetailIndex + "] is outside the bounds of the array");

				JobDetail jobDetail = job.GetJobDetail(jobDetailIndex);
				jobDetail.SetFieldValueFromByte(null);
				if (!UpdateJobDetailValue(jobDetail))
					return Failure("ClearJobDetailValueAndSave", GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("ClearJobDetailValueAndSave", e);
			}
		}



		public bool JobDetailIsAnswered(JobDetail jobDetail, ref bool answerGiven)
		{
			try
			{
				JobItem jobItem = _jobSpace.GetJobItemFromJobDetail(jobDetail);
				if (jobItem == null)
					return Failure("JobDetailIsAnswered", "Failed to get job item from jobspace with ID " + jobDetail.GetID() + " with error: " + _jobSpace.GetLastError());

				return JobDetailIsAnswered(jobDetail, jobItem, ref answerGiven);
			}
			catch (Exception e)
			{
				return Failure("JobDetailIsAnswered", e);
			}
		}

		public bool JobDetailIsAnswered(JobDetail jobDetail, JobItem jobItem, ref bool answerGiven)
		{
			try
			{
				answerGiven = false;

				//If the question has no value at all, return immediately
				if (jobDetail.GetFieldValueAsByteArray() == null)
					return true;


				JobItem.ItemType jobItemType = jobItem.GetItemType();
				//need to get the table, view, info or not
				switch (jobItemType)
				{
				case JobItem.ItemType.Image:		//picture
				case JobItem.ItemType.Signature:	//signature
					if (jobDetail.GetBinLength() > 2)
						answerGiven = true;

					break;
				case JobItem.ItemType.GPS:
					GPSInfo gpsInfo = new GPSInfo(MiscFunc.ByteArrayToString(jobDetail.GetFieldValueAsByteArray()));
					if(gpsInfo.InfoEntered())
						answerGiven = true;

					break;
				case JobItem.ItemType.Text:			//text
				case JobItem.ItemType.Decimal:		//decimal
				case JobItem.ItemType.Barcode:		//barcode
				case JobItem.ItemType.Photo:		//photo
				case JobItem.ItemType.Integer:		//integer
				case JobItem.ItemType.List:			//list
				case JobItem.ItemType.Sublist:		//sublist
				case JobItem.ItemType.StackedList:	//stacked list
				case JobItem.ItemType.Date:			//date
				case JobItem.ItemType.DateTime:		//datetime
					if (jobDetail.GetBinLength() != 0)
						answerGiven = true;

					break;
				default:
					return Failure("JobDetailIsAnswered", "Unhandled job item type '" + jobItemType.ToString() + "'");
				}
				return true;
			}
			catch (Exception e)
			{
				return Failure("JobDetailIsAnswered", e);
			}
		}

		public bool GetDetailText(JobDetail jobDetail, ref string detailText)
		{
			try
			{
				JobItem jobItem = null;
				if (!this.GetJobItemFromJobDetail(jobDetail, ref jobItem))
					return Failure("GetDetailText", this.GetLastError());	

				detailText = jobItem.GetDescription();

				return true;
			}
			catch (Exception e)
			{
				return Failure("GetDetailText", e);
			}
		}

		public bool GetDetailValueAsString(JobDetail jobDetail, ref string valueAsString)
		{
			try
			{
				byte[] bytearray = jobDetail.GetFieldValueAsByteArray();
				if (bytearray == null)
				{
					valueAsString = null;
					return true;
				}

				if (bytearray.Length == 0)
				{
					valueAsString = "";
					return true;
				}

				valueAsString = MiscFunc.ByteArrayToString(jobDetail.GetFieldValueAsByteArray());

				return true;
			}
			catch (Exception e)
			{
				return Failure("GetDetailValueAsString", e);
			}
		}

		public bool GetDetailValueAsStringForUser(JobDetail jobDetail, ref string valueAsString)
		{
			try
			{
				//Picks up the detail text from the jobspace
				JobItem jobItem = _jobSpace.GetJobItemFromJobDetail(jobDetail);
				if (jobItem == null)
					return Failure("GetDetailValueAsStringForUser", "Failed to get job item from jobspace with ID " + jobDetail.GetID() + " with error: " + _jobSpace.GetLastError());

				string	valueString		= "";
				JobItem.ItemType	jobItemType			= jobItem.GetItemType();
				int					listID				= -1;
				int					byteLength			= jobDetail.GetBinLength();
				//need to get the table, view, info or not
				switch (jobItemType)
				{
				case JobItem.ItemType.Barcode:		//barcode
				case JobItem.ItemType.Text:			//text
				case JobItem.ItemType.Decimal:		//decimal
				case JobItem.ItemType.Integer:		//integer
				case JobItem.ItemType.Sublist:		//sublist
					valueString = MiscFunc.ByteArrayToString(jobDetail.GetFieldValueAsByteArray());
					break;
				case JobItem.ItemType.Date:			//date
				case JobItem.ItemType.DateTime:		//datetime
					System.Globalization.CultureInfo britishCulture = new System.Globalization.CultureInfo("en-GB");
					valueString = MiscFunc.ByteArrayToString(jobDetail.GetFieldValueAsByteArray());
					Function.EvaluateFunction(ref valueString);

					string dateTimeDisplayFormat = "d";
					if (jobItemType == JobItem.ItemType.DateTime)
						dateTimeDisplayFormat = "g";

					try
					{
						valueString = DateTime.Parse(valueString, britishCulture).ToString(dateTimeDisplayFormat);
					}
					catch (Exception ev)
					{
						return Failure("GetDetailValueAsStringForUser", "Failed to convert textvalue '" + valueString + "' to DateTime using GB culture", ev);
					}
					break;
				case JobItem.ItemType.List:			//list
				case JobItem.ItemType.StackedList:	//stacked list
					listID = jobItem.GetListID();
					valueAsString = MiscFunc.ByteArrayToString(jobDetail.GetFieldValueAsByteArray());
					valueString = "";
					if (!this.GetListItemValuesFromListIDAndCode(jobItemType, listID, valueAsString, ref valueString))
						return Failure("GetDetailValueAsStringForUser", GetLastError());
					
					break;
				case JobItem.ItemType.Photo:		//photo
					if (byteLength > 0)
						valueString = "<Photo Data>";
					break;
				case JobItem.ItemType.Image:		//picture
					if (byteLength > 2)
						valueString = "<Picture Data>";

					break;
				case JobItem.ItemType.Signature:	//signature
					if(byteLength > 2)
                        valueString = "<Signature Data>";
					break;
				case JobItem.ItemType.GPS:
					GPSInfo gpsInfo = new GPSInfo(MiscFunc.ByteArrayToString(jobDetail.GetFieldValueAsByteArray()));
					if(gpsInfo.InfoEntered())
						valueString = "<GPS Data>";

					break;
				default:
					return Failure("GetDetailValueAsStringForUser", "Unhandled job item type '" + jobItemType.ToString() + "'");
				}

				valueAsString = valueString;
				return true;
			}
			catch (Exception e)
			{
				return Failure("GetDetailValueAsStringForUser", e);
			}
		}

		public bool GetPhotographJobDetailValue(JobDetail jobDetail)
		{
			try
			{
				//Get the photograph value from deferred loading
				byte[] photoValue = jobDetail.GetFieldValueAsByteArray();
				if (photoValue != null && photoValue.Length == 1 && photoValue[0] == PhotoJobDetailDeferredLoadValue)
				{//Go and pull out the relevant photo.  This at least saves downstream code anybranch checks.

					//Normally we would create a jobdetail and then delete it, as we are
					//requesting by value rather than passing in an existing object.
					//However, BLDA must not instantiate BL classes t/his level of detail and prevent BL from holding an instance.
					//Therefore these load methods are in BL and not BLDA for this reason
					JobDetail photoDetail = null;
					if (!_blda.LoadJobDetail(jobDetail.GetID(), ref photoDetail))
						return Failure("GetPhotographJobDetailValue", GetLastError());

					photoValue = photoDetail.GetFieldValueAsByteArray();

					jobDetail.SetFieldValueFromByte(photoValue);
				}
				return true;
			}
			catch (Exception e)
			{
				return Failure("GetPhotographJobDetailValue", e);
			}
		}

		public bool UnloadPhotographJobDetailValue(JobDetail jobDetail)
		{
			try
			{
				if (jobDetail.GetFieldValueAsByteArray() != null)
				{
					//Most upstream code is coded to handle the presence of nulls.  However, there's no way to represent a
					//deferred load value as an empty string also because that is a legitimate value from the db.
					//Therefore we have to use single body size "empty zero" which is consistent with what our other code
					//expects and saves (upstream) branch code.
					byte[] byteArr = { PhotoJobDetailDeferredLoadValue };
					jobDetail.SetFieldValueFromByte(byteArr);
				}

				return true;
			}
			catch (Exception e)
			{
				return Failure("UnloadPhotographJobDetailValue", e);
			}
		}


		public bool GetDetailIndex(int jobID, int jobDetailID, ref int jobDetailIndex)
		{
			try
			{
				if (!_blda.GetDetailIndex(jobID, jobDetailID, ref jobDetailIndex))
					return Failure("GetDetailIndex", _blda.GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("GetDetailIndex", e);
			}
		}

		public bool GetNextUnansweredDetailIndex(Job job, bool loopBackToStart, ref int detailIndex, ref GDIResult gdiResult)
		{
			try
			{
				int stopDetailIndex = detailIndex;
				int nextDetailIndex = detailIndex;
				bool noMoreAllowed = false;

				bool answerGiven = false;
				bool detailIndexReturned = false;
				GDIResult gdiResultInternal = GDIResult.Success;
				while (detailIndexReturned == false)
				{
					//Get the next detail index (1 might be visible, 99 might not)
					if (!GetNextDetailIndex(job, true, ref nextDetailIndex, ref gdiResultInternal))
						return Failure("GetNextUnansweredDetailIndex", GetLastError());

					//end of walk
					if (gdiResultInternal == GDIResult.NoMore)
					{
						//if we're not allowed to do anything more then just bomb out
						if (!loopBackToStart)
						{
							gdiResult = GDIResult.NoMore;
							return true;
						}

						//if we're in "No more allowed" from the start, there are none to answer so disbud out
						if (noMoreAllowed)
						{
							gdiResult = GDIResult.NoMore;
							return true;
						}

						nextDetailIndex = -1;
						noMoreAllowed = true;
						continue;
					}

					//Really simple endless loop break - If we're back at the start and just got given the noMoreAllowed answer, then
					//we are in an endless loop
					if (noMoreAllowed && nextDetailIndex > stopDetailIndex)
					{
						gdiResult = GDIResult.NoMore;
						return true;
					}


					JobDetail jobDetail = job.GetJobDetail(nextDetailIndex);
					answerGiven = false;
					if (!JobDetailIsAnswered(jobDetail, ref answerGiven))
						return Failure("GetNextUnansweredDetailIndex", GetLastError());

					if (!answerGiven)
					{
						//We need to make sure we don't return read only details as the next unanswered detail.
						if (jobDetail.GetMandatoryState() != MandatoryState.ReadOnly)
						{
							detailIndexReturned = true;
						}
					}
				}

				detailIndex = nextDetailIndex;
				gdiResult = GDIResult.Success;
				return true;
			}
			catch (Exception e)
			{
				return Failure("GetNextUnansweredDetailIndex", e);
			}
		}

		public bool GetPreviousDetailIndex(Job job, bool checkForDependancies, ref int detailIndex, ref GDIResult gdiResult)
		{
			try
			{
				//Get the previous detail index (1 might be visible, 99 might not)
				int returnResult = _jobLogic.GetPreviousDetailIndex(job, checkForDependancies, ref detailIndex);
				switch (returnResult)
				{
				case -1:
					return Failure("GetPreviousDetailIndex", _jobLogic.GetLastError());
				case 0:
					gdiResult = GDIResult.NoMore;
					return true;
				default:
					break;
				}

				gdiResult = GDIResult.Success;
				return true;
			}
			catch (Exception e)
			{
				return Failure("GetPreviousDetailIndex", e);
			}
		}

		public bool GetNextDetailIndex(Job job, bool checkForDependancies, ref int detailIndex, ref GDIResult gdiResult)
		{
			try
			{
				//Get the next detail index (1 might be visible, 99 might not)
				int returnResult = _jobLogic.GetNextDetailIndex(job, checkForDependancies, ref detailIndex);
				switch (returnResult)
				{
				case -1:
					return Failure("GetNextDetailIndex", _jobLogic.GetLastError());
				case 0:
					gdiResult = GDIResult.NoMore;
					return true;
				default:
					break;
				}

				gdiResult = GDIResult.Success;
				return true;
			}
			catch (Exception e)
			{
				return Failure("GetNextDetailIndex", e);
			}
		}

		public bool SetJobDetailsToDefaultValue(Job job, List<int> jobDetailIndices, bool trialRun, ref MakeDefaultResultInfo resultInfo)
		{
			int					index;
			int					jobDetailIndex;
			JobDetail			jobDetail;
			JobDetail			guardianJobDetail				= null;
			byte[]				defaultValue					= null;

			try
			{
				resultInfo		=	new MakeDefaultResultInfo();

				resultInfo.Result = MakeDefaultResult.Success;

				bool dependantVisible;
				List<JobAction>	jobActions;
				bool			valueCanBeSet					= false;
				string			reasonForFailure				= "";
				

				//Stuff required for trial
				reasonForFailure		= "";
				if (trialRun)
					_actionsToBeDeleted = new List<JobAction>();


				//Do each detail
				for (index = 0; index < jobDetailIndices.Count; index++)
				{
					jobDetailIndex = jobDetailIndices[index];
					jobDetail = job.GetJobDetail(jobDetailIndex);

					//Get the default value off the first question.  There must be at least one to
					//ever reach here.
					if(index == 0)
					{
						defaultValue = _jobSpace.GetJobDetailGroupFromJobDetail(jobDetail).GetDefaultValue();
						if(defaultValue == null)
						{
							resultInfo.Result = MakeDefaultResult.NoDefaultValue;
							return true;
						}

						//Convert defaultvalue to user helpful string
						try
						{
							resultInfo.DefaultValue = MiscFunc.ByteArrayToString(defaultValue);
						}
						catch
						{
							resultInfo.DefaultValue = @"<Binary Data>";
						}
					}

					//check to see if there's a guardian - when entirely group related, always to guardian - CA's need to run across guardians.
					//when partially in and out of many groups, there'll be a detail with a different group guardian in the middle of set
					//having to check when a different group after a step back
					if (job.GetGuardianJobDetail(jobDetailIndex, ref guardianJobDetail) && guardianJobDetail.GetGroupID() != jobDetail.GetGroupID())
					{
						dependantVisible = false;
						if (!DependantCriteriaMet(job, jobDetailIndex, ref dependantVisible))
							return Failure("SetJobDetailsToDefaultValue", "DependantCriteriaMet() for detail[" + jobDetailIndex + "] failed");
						
						//If not meeting visible criteria, continue
						if (!dependantVisible)
							continue;
					}
					
					if (trialRun)
					{
						//Cannot set a readonly job detail. Collect details now for display purposes later if we have to
						JobItem jobItem = _jobSpace.GetJobItemFromJobDetail(jobDetail);
						if (jobItem == null)
							return Failure("SetJobDetailsToDefaultValue", "Failed to get job item from job detail with ID " + jobDetail.GetID() + " with error: " + _jobSpace.GetLastError());
						resultInfo.QuestionText = jobItem.GetDescription();
						if(jobDetail.GetMandatoryState() == MandatoryState.ReadOnly)
						{
							resultInfo.Result = MakeDefaultResult.ReadOnlyJobDetail;
							return true;
						}

						//Is the default value valid for this kind of question?
						if (!CanDetailValueBeSet(jobDetail, jobItem, defaultValue, ref valueCanBeSet, ref reasonForFailure))
							return Failure("SetJobDetailsToDefaultValue", GetLastError());

						if(!valueCanBeSet)
						{
							resultInfo.Result = MakeDefaultResult.InvalidDefaultValueForType;
							resultInfo.ReasonForFailure = reasonForFailure;
							return true;
						}
						
						//Check to see if the new detail will damage/remove jobactions as a result of being set
						if(iJob2Settings.caFunctionality && iJob2Settings.raiseJobActionMode == iJob2Settings.RaiseJobActionMode.Automatic)
						{
							jobActions = new List<JobAction>();
							if(!CheckForAutoActionRemoval(jobDetail, defaultValue, ref jobActions))
								return Failure("SetJobDetailsToDefaultValue", GetLastError());

							_actionsToBeDeleted.AddRange(jobActions);
						}
					}
					
					if(!trialRun)
					{
						jobDetail.SetFieldValueFromByte(defaultValue);

						//There is also a barcode input source which needs changing to cancelled
						JobItem testJobItem = _jobSpace.GetJobItemFromJobDetail(jobDetail);
						if (testJobItem == null)
						{
							resultInfo.QuestionText = @"<Failed to get job item from job detail>";
							return Failure("SetJobDetailsToDefaultValue", "Failed to get job item from job detail");
						}

						//Special barcode job detail state handling
						if (testJobItem.GetItemType() == JobItem.ItemType.Barcode)
						{
							jobDetail.SetDataInputSource(BarcodeInfo.GetStateString(BarcodeInfo.BarcodeJobDetailState.ScanFailed));
						}

						if (!UpdateJobDetailValue(jobDetail))
						{
							resultInfo.QuestionText = testJobItem.GetDescription();
							return Failure("SetJobDetailsToDefaultValue", GetLastError());
						}
					}
				}

				//If we're trialling, warn about any actions that would be deleted
				if (trialRun && _actionsToBeDeleted.Count > 0)
				{
					resultInfo.Result = MakeDefaultResult.AutoDeleteWarning;
					resultInfo.NoOfActionsToDelete = _actionsToBeDeleted.Count;
					return true;
				}


				//Now delete away if there's something to delete
				if (!trialRun && _actionsToBeDeleted != null)
				{
					if (!DeleteJobActions(_actionsToBeDeleted))
						return Failure("SetJobDetailsToDefaultValue", GetLastError());
				}


				return true;
			}
			catch (Exception e)
			{
				return Failure("SetJobDetailsToDefaultValue", e);
			}
		}

		private bool CheckForAutoActionRemoval(JobDetail jobDetail, byte[] newDetailValue, ref List<JobAction> actionsToBeDeleted)
		{
			try
			{
				JobItem jobItem = _jobSpace.GetJobItemFromJobDetail(jobDetail);
				if (jobItem == null)
					return Failure("CheckForAutoActionRemoval", "Failed to retrieve job item with error: " + _jobSpace.GetLastError());

				JobItem.ItemType jobItemType = jobItem.GetItemType();
				//Basically the same as in the CheckForAutoAction function except instead we are checking to see whether the value we would
				//be setting the detail to, would create an improper relationship.
				bool actionCreateRequired = false;
				if (!CheckJobDetailAutoActionCriteria(jobItemType, newDetailValue, jobDetail.GetJobActionValues(), ref actionCreateRequired))
					return Failure("CheckForAutoActionRemoval", GetLastError());

				if (actionCreateRequired)
					return true;

				//We need to retrieve any actions associated with the job, deleting them later if appropriate
				if (!LoadJobActions(jobDetail.GetID(), false, ref actionsToBeDeleted))
					return Failure("CheckForAutoActionRemoval", GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("CheckForAutoActionRemoval", e);
			}
		}
		
		public bool CanDetailValueBeSet(JobDetail jobDetail, byte[] theValue, ref bool result, ref string resultMessage)
		{
			try
			{
				JobItem jobItem = _jobSpace.GetJobItemFromJobDetail(jobDetail);
				if (jobItem == null)
					return Failure("CanDetailValueBeSet", "Failed to get job item from job detail with ID " + jobDetail.GetID() + " with error: " + _jobSpace.GetLastError());

				return this.CanDetailValueBeSet(jobDetail, jobItem, theValue, ref result, ref resultMessage);
			}
			catch (Exception e)
			{
				return Failure("CanDetailValueBeSet", e);
			}
		}

		/// <summary>
		/// Allows the caller to check if a value is valid for the given question without having to go through
		/// the process of actually setting it via a screen.  This allows us to check for defaults that will be set
		/// via iJob2Config.
		/// </summary>
		/// <param name="jobDetail"></param>
		/// <param name="jobItem"></param>
		/// <param name="theValue"></param>
		/// <param name="result"></param>
		/// <param name="resultMessage"></param>
		/// <returns></returns>
		public bool CanDetailValueBeSet(JobDetail jobDetail, JobItem jobItem, byte[] theValue, ref bool result, ref string resultMessage)
		{
			try
			{
				bool valueCanBeSet = false;
				result = false;
				resultMessage = "";

				//Check things that CanValueBeSet does
				JobItem.ItemType jobItemType = jobItem.GetItemType();
				if (!jobDetail.CanValueBeSet(jobItemType, theValue, ref valueCanBeSet, ref resultMessage))
					return Failure("CanDetailValueBeSet", "CanValueBeSet failed with error: " + resultMessage);

				if (!valueCanBeSet)
					return true;


				string theValueAsUserString;


				//Check the type of the new value
				switch (jobItemType)
				{
				case JobItem.ItemType.Date:			//date
				case JobItem.ItemType.DateTime:		//datetime
					theValueAsUserString = MiscFunc.ByteArrayToString(theValue);
					Function.EvaluateFunction(ref theValueAsUserString);
					if (MiscFunc.IsDate(theValueAsUserString))
						goto case JobItem.ItemType.Text;

					resultMessage = "'" + theValueAsUserString + "' is not a valid date";
					return true;
				case JobItem.ItemType.List:
				case JobItem.ItemType.StackedList:
					int listID = jobItem.GetListID();

					SimpleList simpleList = _jobSpace.GetSimpleList();
					if (simpleList == null || (simpleList != null && simpleList.GetName() != listID.ToString()))
					{
						if (!this.LoadList(listID, false, ref simpleList))
							return Failure("CanDetailValueBeSet", "Failed to load list with ID " + listID + ": " + this.GetLastError());

						simpleList.SetName(listID.ToString());
						_jobSpace.SetSimpleList(simpleList);
					}

					theValueAsUserString = MiscFunc.ByteArrayToString(theValue);
					if (simpleList.IndexOf(theValueAsUserString) != -1)
						goto case JobItem.ItemType.Text;

					resultMessage = "List Item Code '" + theValueAsUserString + "' does not exist";
					return true;
				case JobItem.ItemType.Decimal:
					theValueAsUserString = MiscFunc.ByteArrayToString(theValue);
					try
					{
						//Check that it's a valid string value for a decimal number type
						double testValue = double.Parse(theValueAsUserString);
						goto case JobItem.ItemType.Text;
					}
					catch
					{
						resultMessage = "'" + theValueAsUserString + "' is not a valid decimal";
						return true;
					}
				case JobItem.ItemType.Integer:
					theValueAsUserString = MiscFunc.ByteArrayToString(theValue);
					if (MiscFunc.IsInt(theValueAsUserString))
						goto case JobItem.ItemType.Text;

					resultMessage = "'" + theValueAsUserString + "' is not a valid integer";
					return true;
				case JobItem.ItemType.Photo:
					resultMessage = "Setting a Photograph detail to a value is not currently supported";
					return true;
				case JobItem.ItemType.Image:
					resultMessage = "Setting a Picture detail to a value is not currently supported";
					return true;
				case JobItem.ItemType.Signature:
					resultMessage = "Setting a Signature detail to a value is not currently supported";
					return true;
				case JobItem.ItemType.Sublist:
					resultMessage = "Setting a Sublist detail to a value is not currently supported";
					return true;
				case JobItem.ItemType.GPS:
					theValueAsUserString = MiscFunc.ByteArrayToString(theValue);
					try
					{
						//Check that it's a valid string value for a GPS type
						GPSInfo testValue = new GPSInfo(theValueAsUserString);
						goto case JobItem.ItemType.Text;
					}
					catch
					{
						resultMessage = "'" + theValueAsUserString + "' is not a valid GPS reading";
						return true;
					}
				case JobItem.ItemType.Text:
				case JobItem.ItemType.Barcode:
					result = true;
					return true;
				default:
					return Failure("CanDetailValueBeSet", "Unhandled Job Item type '" + jobItemType.ToString() + "'");
				}

			}
			catch (Exception e)
			{
				return Failure("CanDetailValueBeSet", e);
			}
		}

		public bool CreateJobAction(int jobID, int jobDetailID, string versionID, ref JobAction jobAction)
		{
			try
			{
				List<SimpleListItem> nonConfPriorityBasicListItems	= null;
				List<SimpleListItem> nonConfCauseBasicListItems		= null;
				List<SimpleListItem> nonConfRespBasicListItems		= null;
				//Create the basics of a new action
				jobAction = new JobAction(jobID, jobDetailID, versionID);

				//Set the date of the new action
				jobAction.SetRaisedDate(System.DateTime.Now);



				//Set the non conf priority - the above function also gets the first of these, we don't want to put it out to the user (they can override later)
				if (!_blda.LoadBasicListItems(BasicList.BasicListType.NonConfPriority, true, true, ref nonConfPriorityBasicListItems))
					return Failure("CreateJobAction", _blda.GetLastError());
				
				if (nonConfPriorityBasicListItems != null && nonConfPriorityBasicListItems.Count > 0)
					jobAction.SetNonconfPriorityCode(nonConfPriorityBasicListItems[0].Code);

				//Set the non conf cause
				if (!_blda.LoadBasicListItems(BasicList.BasicListType.NonConfCause, true, true, ref nonConfCauseBasicListItems))
					return Failure("CreateJobAction", _blda.GetLastError());
				
				if (nonConfCauseBasicListItems != null && nonConfCauseBasicListItems.Count > 0)
					jobAction.SetNonconfCauseCode(nonConfCauseBasicListItems[0].Code);

				//Set the non conf resp
				if (!_blda.LoadBasicListItems(BasicList.BasicListType.NonConfResponsibility, true, true, ref nonConfRespBasicListItems))
					return Failure("CreateJobAction", _blda.GetLastError());
				
				if (nonConfRespBasicListItems != null && nonConfRespBasicListItems.Count > 0)
					jobAction.SetNonconfRespCode(nonConfRespBasicListItems[0].Code);


				return true;
			}
			catch (Exception e)
			{
				return Failure("CreateJobAction", e);
			}
		}

		public bool SaveJobActionByStatus(JobAction jobAction)
		{
			try
			{
				bool resultant;
				//We're doing this because iJob2 doesn't and should never update an action from another system (iMD, OBER etc) in future
				//This is a lot easier to get details of if we check the id as stated in the class definition
				if (jobAction.GetReference() == "")
					resultant = InsertJobAction(jobAction);
				else
					resultant = UpdateJobAction(jobAction);

				if (!resultant)
					return Failure("SaveJobActionByStatus", GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("SaveJobActionByStatus", e);
			}
		}

		public bool GetNumberOfActionsForJobDetail(int jobDetailID, ref int noOfActions)
		{
			List<JobAction> jobActions = null;
			try
			{
				if (!LoadJobActions(jobDetailID, false, ref jobActions))
					return Failure("GetNumberOfActionsForJobDetail", GetLastError());

				noOfActions = jobActions.Count;
				return true;
			}
			catch (Exception e)
			{
				return Failure("GetNumberOfActionsForJobDetail", e);
			}
		}

		public bool CheckJobDetailAutoActionCriteria(JobItem.ItemType jobItemType, JobDetail jobDetail, ref bool actionToBeGenerated)
		{
			try
			{
				return this.CheckJobDetailAutoActionCriteria(jobItemType, jobDetail.GetFieldValueAsByteArray(), jobDetail.GetJobActionValues(), ref actionToBeGenerated);
			}
			catch (Exception e)
			{
				return Failure("CheckJobDetailAutoActionCriteria", e);
			}
		}

		public bool CheckJobDetailAutoActionCriteria(JobItem.ItemType jobItemType, byte[] detailValueAsByteArray, List<string>actionValues, ref bool actionToBeGenerated)
		{
			try
			{
				actionToBeGenerated = false;

				//Check CA mode is on
				if (!this.iJob2Settings.caFunctionality ||
					this.iJob2Settings.raiseJobActionMode == iJob2Settings.RaiseJobActionMode.Manual)
					return true;

				//Eliminate some items
				if (jobItemType == JobItem.ItemType.Photo ||
					jobItemType == JobItem.ItemType.Image ||
					jobItemType == JobItem.ItemType.Signature ||
					jobItemType == JobItem.ItemType.GPS)
					return true;

				int				actionCounter;
				int				noOfActions;
				string			actionValue;
				string			detailValueAsString = MiscFunc.ByteArrayToString(detailValueAsByteArray);
				noOfActions = actionValues.Count;
				for (actionCounter = 0; actionCounter < noOfActions; actionCounter++)
				{
					actionValue = actionValues[actionCounter];
					switch (jobItemType)
					{
					case JobItem.ItemType.List:
					case JobItem.ItemType.Text:
					case JobItem.ItemType.Barcode:
					case JobItem.ItemType.Integer:
					case JobItem.ItemType.Decimal:
						if (detailValueAsString == actionValue)
							actionToBeGenerated = true;

						break;
					case JobItem.ItemType.StackedList:
						if (!ListDetailValueContainsValue(detailValueAsString, actionValue, ref actionToBeGenerated))
							return Failure("CheckJobDetailAutoActionCriteria", "Failed to check if list item '" + detailValueAsString + "' contains autoaction value '" + actionValue + "'");
						break;
					case JobItem.ItemType.Date:
						System.DateTime detailDateTime;
						System.DateTime triggerDateTime;
						detailDateTime = System.DateTime.Parse(detailValueAsString);
						triggerDateTime = System.DateTime.Parse(actionValue);
						if (detailDateTime == triggerDateTime)
						{
							actionToBeGenerated = true;
							return true;
						}
						break;
					default:
						break;
					}
				}

				return true;
			}
			catch (Exception e)
			{
				return Failure("CheckJobDetailAutoActionCriteria", e);
			}
		}

		private bool ListDetailValueContainsValue(string detailValueAsString, string actionValue, ref bool containsValueResult)
		{
			List<string>    multiStringValues  = null;

			try
			{
				containsValueResult = false;
				if (detailValueAsString == null || detailValueAsString == "")
					return true;

				if (!GetListOfListItemCodesFromMultiString(detailValueAsString, ref multiStringValues))
					return Failure("ListDetailValueContainsValue", GetLastError());
				
				int multiStringIndex;
				for (multiStringIndex = 0; multiStringIndex < multiStringValues.Count; multiStringIndex++)
				{
					if (multiStringValues[multiStringIndex] == actionValue)
					{
						containsValueResult = true;
						return true;
					}
				}

				return true;
			}
			catch (Exception e)
			{
				return Failure("ListDetailValueContainsValue", e);
			}
		}

		private bool UpdateRaisedStatusOfJobActionsForJob(int jobID)
		{
			try
			{

				if (!_blda.UpdateRaisedStatusOfJobActionsForJob(jobID, JobAction.RaisedStatus.Raised))
					return Failure("UpdateRaisedStatusOfJobActionsForJob", _blda.GetLastError());

				if (!_blda.UpdateTransmitStatusOfJobActionsForJob(jobID, JobAction.TransmitStatusType.Raised, TransmitStatus.AwaitSending))
					return Failure("UpdateRaisedStatusOfJobActionsForJob", _blda.GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("UpdateRaisedStatusOfJobActionsForJob", e);
			}
		}



		/// <summary>
		/// This function supports user interface enabled/disabled states managed on per-job and per-jobaction basis, given
		/// that the jobaction internally contains all of its own status info, analogous to the jobheader's.
		/// </summary>
		/// <param name="jobHeader"></param>
		/// <param name="jobAction"></param>
		/// <returns></returns>
		public bool ActionRaiseInfoIsEditable(JobHeader jobHeader, JobAction jobAction)
		{
			try
			{
				//Port of AraColmInfoIsEditable
				JobHeader.JobStatus jobStatus = jobHeader.GetStatus();
				if (jobAction.GetStatus() == JobAction.RaisedStatus.Created)
				{
					if (jobStatus == JobHeader.JobStatus.NotStarted ||
						jobStatus == JobHeader.JobStatus.Started)
					{
						return true;
					}
				}

				return false;
			}
			catch (Exception e)
			{
				throw new Exception("ActionRaiseInfoIsEditable(): Exception: " + e.ToString());
			}
		}

		/// <summary>
		/// This function supports user interface enabled/disabled states managed on per-job and per-jobaction basis, given
		/// that the jobaction internally contains all of its own status info, analogous to the jobheader's.
		/// </summary>
		/// <param name="jobHeader"></param>
		/// <param name="jobAction"></param>
		/// <returns></returns>
		public bool ActionClosureInfoIsEditable(JobHeader jobHeader, JobAction jobAction)
		{
			try
			{
				//Port of AraColmInfoIsEditable
				JobHeader.JobStatus	jobStatus	= jobHeader.GetStatus();
				JobAction.RaisedStatus actionStatus = jobAction.GetStatus();
				if (actionStatus == JobAction.RaisedStatus.Created || 
					actionStatus == JobAction.RaisedStatus.Raised)
				{
					if (jobStatus == JobHeader.JobStatus.NotStarted ||
						jobStatus == JobHeader.JobStatus.Started ||
						jobStatus == JobHeader.JobStatus.Completed)
					{
						return true;
					}
				}

				return false;
			}
			catch (Exception e)
			{
				throw new Exception("ActionClosureInfoIsEditable(): Exception: " + e.ToString());
			}
		}

		/// <summary>
		/// This function supports user interface enabled/disabled states managed on per-job and per-jobaction basis, given
		/// that the jobaction internally contains all of its own status info, analogous to the jobheader's.
		/// By default we associate closure info definition with "marking a job action closed". However, this isn't always
		/// true -> switch appropriately if required!
		/// </summary>
		/// <param name="jobHeader"></param>
		/// <param name="jobAction"></param>
		/// <returns></returns>
		public bool ActionIsEditable(JobHeader jobHeader, JobAction jobAction)
		{
			//Return our "mark as closed" usable items are editable at any job status once they're raised
			return ActionClosureInfoIsEditable(jobHeader, jobAction);
		}

		#region Utilities


		private bool GetListItemValuesFromListIDAndCode(JobItem.ItemType itemType, int listID, string valueAsString, ref string textValue)
		{
			try
			{
				textValue = "";
				if (valueAsString == null || valueAsString == "")
					return true;

				List<string> listItemCodes = null;
				if (!GetListOfListItemCodesFromString(itemType, valueAsString, ref listItemCodes))
					return Failure("GetListItemValuesFromListIDAndCode", GetLastError());

				int listItemCodesIndex;
				string oneListItemValue;
				for (listItemCodesIndex = 0; listItemCodesIndex < listItemCodes.Count; listItemCodesIndex++)
				{
					if (listItemCodesIndex >= 2)
					{
						textValue = textValue + ",...";
						break;
					}

					oneListItemValue = "";
					if (!GetListItemValueFromListIDAndCode(listID, listItemCodes[listItemCodesIndex], ref oneListItemValue))
						return Failure("GetListItemValuesFromListIDAndCode", GetLastError());

					if (listItemCodesIndex != 0)
						textValue = textValue + ",";

					textValue = textValue + oneListItemValue;
				}

				return true;
			}
			catch (Exception e)
			{
				return Failure("GetListItemValuesFromListIDAndCode", e);
			}
		}

		public bool GetListOfListItemCodesFromString(JobItem.ItemType jobItemType, string listItemCodesAsString, ref List<string> listItemCodes)
		{
			try
			{
				listItemCodes = new List<string>();

				switch (jobItemType)
				{
				case JobItem.ItemType.List:
				case JobItem.ItemType.Sublist:
					listItemCodes.Add(listItemCodesAsString);
					break;
				case JobItem.ItemType.StackedList:
					if (!GetListOfListItemCodesFromMultiString(listItemCodesAsString, ref listItemCodes))
						return Failure("GetListItemValuesFromListIDAndCode", GetLastError());

					break;
				default:
					return Failure("GetListItemValuesFromListIDAndCode", "Unhandled job item type '" + jobItemType.ToString() + "'");
				}

				return true;
			}
			catch (Exception e)
			{
				return Failure("GetListItemValuesFromListIDAndCode", e);
			}
		}

		public bool GetListOfListItemCodesFromMultiString(string listItemCodesAsString, ref List<string> listItemCodes)
		{
			try
			{
				Origin.GenLib.CSV csv = new Origin.GenLib.CSV(CSVTextType.TextQualified);
				if (!csv.ReadFieldsFromString(listItemCodesAsString, ref listItemCodes))
					return Failure("GetListItemValuesFromListIDAndCode", "Failed to parse CSV string '" + listItemCodesAsString + "' with error: " + csv.GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("GetListItemValuesFromListIDAndCode", e);
			}
		}

		public bool GetListItemIndicesFromCodes(List<ListItemToView> listItems, List<string> listItemCodes, bool failIfCodeNotFound, ref int[] listItemIndices)
		{
			try
			{
				int listItemCodeIndex;
				int listItemIndex;
				int noOfIndicesFound = 0;
				listItemIndices = null;

				if (listItemCodes == null)
					return true;

				if (listItemCodes.Count == 0)
					return true;

				listItemIndices = new int[listItemCodes.Count];
				for (listItemCodeIndex = 0; listItemCodeIndex < listItemCodes.Count; listItemCodeIndex++)
				{
					listItemIndex = -1;
					if (!GetListItemIndexFromCode(listItems, listItemCodes[listItemCodeIndex], ref listItemIndex))
					{
						if (listItemIndex == -1)
						{
							if (failIfCodeNotFound)
							{
								return false;
							}

							continue;
						}
					}

					listItemIndices[noOfIndicesFound] = listItemIndex;
					noOfIndicesFound++;
				}

				if (!failIfCodeNotFound)
				{
					if (noOfIndicesFound == 0)
					{
						listItemIndices = null;
					}
					else
					{
						int[] tempIndices = new int[noOfIndicesFound];
						Array.Copy(listItemIndices, 0, tempIndices, 0, noOfIndicesFound);
						listItemIndices = tempIndices;
					}
				}

				return true;
			}
			catch (Exception e)
			{
				return Failure("GetListItemIndicesFromCodes", e);
			}
		}

		public bool GetListItemIndexFromCode(List<ListItemToView> listItems, string code, ref int index)
		{
			try
			{
				index = -1;

				if (listItems == null)
					return Failure("GetListItemIndexFromCode", "Listitems parameter is null");

				for (int idx = 0; idx < listItems.Count; idx++)
				{
					if (code == listItems[idx].ListItemCode)
					{
						index = idx;
						return true;
					}
				}

				return Failure("GetListItemIndexFromCode", "List item with code '" + code + "' not found");
			}
			catch (Exception e)
			{
				return Failure("GetListItemIndexFromCode", e);
			}
		}

		public bool GetListItemCodesAsCSVString(List<ListItemToView> listItems, int[] listItemIndices, bool singleCodeQualified, ref string csvString)
		{
			try
			{
				string listItemCode;
				string thisListItemCode;
				string tmpCsvString = "";

				if (listItemIndices == null)
				{
					csvString = tmpCsvString;
					return true;
				}


				if (listItemIndices.Length == 1)
				{
					listItemCode = listItems[listItemIndices[0]].ListItemCode;
					if (singleCodeQualified)
					{
						if (listItemCode.IndexOf(',') != -1)
							listItemCode = '"' + listItemCode + '"';
					}
					csvString = listItemCode;
					return true;
				}


				bool firstCode = true;

				for (int idx = 0; idx < listItemIndices.Length; idx++)
				{
					if (listItemIndices[idx] != -1)
					{
						thisListItemCode = listItems[listItemIndices[idx]].ListItemCode;
						if (thisListItemCode.IndexOf(',') != -1)
							thisListItemCode = '"' + thisListItemCode + '"';

						if (firstCode)
							firstCode = false;
						else
							tmpCsvString += ',';
						tmpCsvString += thisListItemCode;
					}
				}

				csvString = tmpCsvString;
				return true;
			}
			catch (Exception e)
			{
				return Failure("GetListItemCodesAsCSVString", e);
			}
		}
		#endregion //Utilities
        
		public bool UpdateSublistCacheData(SublistCache sublistCache)
		{
			bool reBeginTransaction = false;

			try
			{
				//Obviously need this function executed as a transaction, but if we are already in
				//one from a prior call, we don't need another (sqlite doesn't nest transactions and doesn't
				//allow this)
				if (!_blda.InTransaction())
				{
					if (!_blda.TransactionBegin("UpdateSublistCacheData"))
						return Failure("UpdateSublistCacheData", _blda.GetLastError());

					reBeginTransaction = true;
				}

                //Delete the current cache entries - esentially like delete shortlist caches
                //but in the sublist cache table also.
                if (!DeleteCacheData(CacheType.SublistDBLookup))
                {
                    string msg = GetLastError();
                    if (reBeginTransaction && !_blda.TransactionRollback("UpdateSublistCacheData"))
                        msg += ", then failed to rollback transaction with error: " + _blda.GetLastError();

                    return Failure("UpdateSublistCacheData", msg);
                }

				//Insert the cache entries
				if (!InsertSublistCacheData(sublistCache))
				{
					string msg = GetLastError();
					if (reBeginTransaction && !_blda.TransactionRollback("UpdateSublistCacheData"))
						msg += ", then failed to rollback transaction with error: " + _blda.GetLastError();

					return Failure("UpdateSublistCacheData", msg);
				}

				if (reBeginTransaction && !_blda.TransactionCommit("UpdateSublistCacheData"))
				{
					string msg = GetLastError();
					if (reBeginTransaction && !_blda.TransactionRollback("UpdateSublistCacheData"))
						msg += ", then failed to rollback transaction with error: " + _blda.GetLastError();

					return Failure("UpdateSublistCacheData", msg);
				}


				return true;
			}
			catch (Exception e)
			{
				string msg = e.ToString();
				if (reBeginTransaction && !_blda.TransactionRollback("UpdateSublistCacheData"))
					msg += ", then failed to rollback transaction with error: " + _blda.GetLastError();

				return Failure("UpdateSublistCacheData", msg);
			}
		}

		public bool GetGroupText(int groupID, ref string groupText)
		{
			try
			{
				JobDetailGroup jobGroup = _jobSpace.GetJobDetailGroupFromJobDetailGroupID(groupID);
				if (jobGroup == null)
					return Failure("GetGroupText", "Failed to get group from jobspace with ID " + groupID + " with error: " + _jobSpace.GetLastError());

				groupText = (string)jobGroup.GetValue();

				return true;
			}
			catch (Exception e)
			{
				return Failure("GetGroupText", e);
			}
		}

		/// <summary>
		/// Calculates whether the specified job detail meets its masking (v.simple group based)
		/// criteria.
		/// Just forwards call to jobLogic.
		/// </summary>
		/// <param name="job">Job being checked</param>
		/// <param name="detailIndex">index of the job detail to check</param>
		/// <param name="result">result of the check</param>
		/// <returns>True if the function succeeds, or false upon failure.</returns>
		public bool DependantCriteriaMet(Job job, int detailIndex, ref bool result)
		{
			return _jobLogic.DependantCriteriaMet(job, detailIndex, ref result);
		}
		public bool DependantCriteriaMetIterative(Job job, int detailIndex, ref bool result)
		{
			return _jobLogic.DependantCriteriaMetIterative(job, detailIndex, ref result);
		}

		public bool GetJobItemFromJobDetail(JobDetail jobDetail, ref JobItem jobItem)
		{
			try
			{
				jobItem = _jobSpace.GetJobItemFromJobDetail(jobDetail);
				if (jobItem == null)
					return Failure("GetJobItemFromJobDetail", "Failed to get job item from job detail with ID " + jobDetail.GetID() + " with error: " + _jobSpace.GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("GetJobItemFromJobDetail", e);
			}
		}

		public bool GetJobItemTypeFromJobDetail(JobDetail jobDetail, ref JobItem.ItemType jobItemType)
		{
			try
			{
				JobItem jobItem = _jobSpace.GetJobItemFromJobDetail(jobDetail);
				if (jobItem == null)
					return Failure("GetJobItemTypeFromJobDetail", "Failed to get job item from job detail with ID " + jobDetail.GetID() + " with error: " + _jobSpace.GetLastError());

				jobItemType = jobItem.GetItemType();

				return true;
			}
			catch (Exception e)
			{
				return Failure("GetJobItemTypeFromJobDetail", e);
			}
		}

		public bool GetListIDFromJobDetail(Job currentJob, JobItem.ItemType itemType, JobDetail jobDetail, ref int listID)
		{
			try
			{
				JobItem jobItem = _jobSpace.GetJobItemFromJobDetail(jobDetail);
				if (jobItem == null)
					return Failure("GetListIDFromJobDetail", "Failed to get job item from jobspace with ID " + jobDetail.GetID() + " with error: " + _jobSpace.GetLastError());


				switch (itemType)
				{
				case JobItem.ItemType.List:			//list
				case JobItem.ItemType.StackedList:		//stacked list
					listID = jobItem.GetListID();
					break;
				case JobItem.ItemType.Sublist:		//sublist
					bool sublistIDWasNull = false;
					if (!_jobLogic.GetListIDFromSublistJobDetail(currentJob, jobDetail, ref listID, ref sublistIDWasNull))
						return Failure("GetListIDFromJobDetail", "Failed to get sublistID from ListItems: " + _jobLogic.GetLastError());

					if (sublistIDWasNull)
						return Failure("GetListIDFromJobDetail", "Retrieved null sublistID from ListItems.");

					break;
				default:
					return Failure("GetListIDFromJobDetail", "Unhandled jobitem '" + itemType.ToString() + "'");
				}

				return true;
			}
			catch (Exception e)
			{
				return Failure("GetListIDFromJobDetail", e);
			}
		}

		public bool GetListIDFromJobDetail(JobDetail jobDetail, ref int listID)
		{
			try
			{
				JobItem jobItem = _jobSpace.GetJobItemFromJobDetail(jobDetail);
				if (jobItem == null)
					return Failure("GetJobItemTypeFromJobDetail", "Failed to get job item from jobspace with ID " + jobDetail.GetID() + " with error: " + _jobSpace.GetLastError());

				listID = jobItem.GetListID();

				return true;
			}
			catch (Exception e)
			{
				return Failure("GetJobItemTypeFromJobDetail", e);
			}
		}


		public bool PerformHousekeeping()
		{
			try
			{
				if (!DeleteOldJobs(iJob2Settings.deleteOldJobsPeriod))
					return Failure("PerformHousekeeping", GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("PerformHousekeeping", e);
			}
		}

		public bool DeleteOldJobs(int deleteOldJobsPeriod)
		{
			try
			{
				//If zero, it means never delete anything
				if (deleteOldJobsPeriod == 0)
					return true;

				//Create old date
				DateTime deleteJobsCriteria = DateTime.Now.AddDays(-deleteOldJobsPeriod);


				//Get headers of jobs that we need to look at conforming to the deletion criteria
				List<JobHeader> jobHeaders = null;
				if (!_blda.LoadJobHeaders(null, ref jobHeaders))
					return Failure("DeleteOldJobs", _blda.GetLastError());


				//Get headers of jobs that conform to the deletion criteria
				List<JobHeader> jobHeadersOfJobsToDelete = null;
				if (!GetListOfJobsMatchingCriteria(jobHeaders, DeleteJobCriteria.OldAndHKIncluded, deleteJobsCriteria, ref jobHeadersOfJobsToDelete))
					return Failure("DeleteOldJobs", GetLastError());


				//Delete - note that scripted workflow house-keeping only allows incomplete jobs to be
				//deleted, however it's important that the process of deletion and non-transmission
				//should place the job into walk readonly, so this is just a safety net.
				int		i;
				bool	result;
				string	resultMessage;
				if (jobHeadersOfJobsToDelete != null)
				{
					result = false;
					resultMessage = "";
					for (i = 0; i < jobHeadersOfJobsToDelete.Count; i++)
					{
						if (!DeleteJob(jobHeadersOfJobsToDelete[i], true, iJob2Settings.deleteOpenActions, ref result, ref resultMessage))
							return Failure("DeleteOldJobs", GetLastError());
					}
				}

				return true;
			}
			catch (Exception e)
			{
				return Failure("DeleteOldJobs", e);
			}
		}

		public bool GetListOfJobsMatchingCriteria(List<JobHeader> jobHeaders, DeleteJobCriteria criteriaMethod, object criteriaValue, ref List<JobHeader> jobHeadersOfJobsToDelete)
		{
			try
			{
				jobHeadersOfJobsToDelete = new List<JobHeader>();

				for (int i = 0; i < jobHeaders.Count; i++)
				{
					JobHeader header = jobHeaders[i];
					bool matches = false;
					switch (criteriaMethod)
					{
					case DeleteJobCriteria.ProposedDateExactMatch:
						if (header.GetProposedDate() == (DateTime)criteriaValue)
							matches = true;

						break;
					case DeleteJobCriteria.ProjectNoExactMatch:
						if (header.GetProjectNo().ToUpper() == ((string)criteriaValue).ToUpper())
							matches = true;

						break;
					case DeleteJobCriteria.ProjectNoWorkTypeExactMatch:
						if ((header.GetProjectNo() + "-" + header.GetWorkType()).ToUpper() == ((string)criteriaValue).ToUpper())
							matches = true;

						break;
					case DeleteJobCriteria.OldAndHKIncluded:
						if (!DoesJobMatchOldAndHKCriteria(header, (DateTime)criteriaValue, ref matches))
							return Failure("GetListOfJobsMatchingCriteria", GetLastError());

						break;
					default:
						return Failure("GetListOfJobsMatchingCriteria", "Unhandled case '" + criteriaMethod.ToString() + "'");
					}

					if (matches)
						jobHeadersOfJobsToDelete.Add(header);
				}

				return true;
			}
			catch (Exception e)
			{
				return Failure("GetListOfJobsMatchingCriteria", e);
			}
		}

		private bool DoesJobMatchOldAndHKCriteria(JobHeader jobHeader, DateTime cutOffTime, ref bool matches)
		{
			try
			{
				matches = false;
				switch (jobHeader.GetStatus())
				{
				case JobHeader.JobStatus.Completed:
					//If we've finished, it's possible to have a time of midnight 00:00 today
					//This is allowed through by as its the same time on both sides
					if (jobHeader.GetFinishTime() < cutOffTime)
						matches = true;

					break;
				case JobHeader.JobStatus.Cancelled:
				case JobHeader.JobStatus.Aborted:
					//If we've finished, it's possible to have a time of midnight 00:00 today
					//This is allowed through by as its the same time on both sides
					if (jobHeader.GetProposedDate() < cutOffTime)
						matches = true;

					break;
				default:
					//Scripted workflow only (HK included specified)
					if (jobHeader.GetWorkflowStatusInfo() != null)
					{
						if ((jobHeader.GetWorkflowStatusInfo().IncludeInHK && jobHeader.GetProposedDate() < cutOffTime))
							matches = true;
					}

					break;
				}

				return true;
			}
			catch (Exception e)
			{
				return Failure("DoesJobMatchOldAndFinishedCriteria", e);
			}
		}

		public bool DeleteJobs(List<JobHeader> jobHeaders, ref bool result, ref string resultMessage)
		{
			try
			{
				int i;
				bool localResult = true;
				bool localSuccess = true;
				string localResultMessage = "";
				result = true;
				for (i = 0; i < jobHeaders.Count; i++)
				{
					if (!DeleteJob(jobHeaders[i], iJob2Settings.deleteRaisedJobs, iJob2Settings.deleteOpenActions, ref localResult, ref localResultMessage))
					{
						localSuccess = Failure("DeleteJobs", GetLastError());
						break;
					}

					if (!localResult)
					{
						result = false;
						if (jobHeaders.Count == 1)
							resultMessage = localResultMessage;
						else
							resultMessage = "At least one job could not be deleted: " + localResultMessage;
					}
				}

				return localSuccess;
			}
			catch (Exception e)
			{
				return Failure("DeleteJobs", e);
			}
		}

		public bool DeleteJob(JobHeader jobHeader, bool canDeleteNonTemplateJobs, bool canDeleteOpenActions, ref bool result, ref string resultMessage)
		{
			List<JobAction> jobActions = null;
			JobAction jobAction;
			int noOfJobActions;
			int noOfJobActionCounter;
			string subComponentMessage = "";
			bool localResult = false;
			string failurePreamble = "";

			try
			{
				int jobID = jobHeader.GetID();

				//Guarantee default failure value
				result = false;
				failurePreamble = "Failed to delete job '" + jobHeader.GetCode() + "': ";

				//Can we delete this job?
				if (!CanJobBeDeleted(jobHeader, canDeleteNonTemplateJobs, ref localResult, ref resultMessage))
					return Failure("DeleteJob", failurePreamble + GetLastError());

				if (!localResult)
				{
					resultMessage = "Job '" + jobHeader.GetCode() + "' cannot be deleted: " + resultMessage;
					return true;
				}

				//If the job has existing job actions, see if it is OK to delete those
				//e.g. the job action may be raised or closed, and thus no longer deletable
				jobActions = null;
				noOfJobActions = 0;
				if (!LoadJobActions(jobID, true, ref jobActions))
					return Failure("DeleteJob", failurePreamble + GetLastError());

				if (jobActions.Count > 0)
				{
					noOfJobActions = jobActions.Count;
					localResult = false;
					resultMessage = subComponentMessage = "";
					for (noOfJobActionCounter = 0; noOfJobActionCounter < noOfJobActions; noOfJobActionCounter++)
					{
						jobAction = jobActions[noOfJobActionCounter];
						if (!jobAction.DoChecksForDeletion(canDeleteOpenActions, ref localResult, ref resultMessage, ref subComponentMessage))
							return Failure("DeleteJob", failurePreamble + subComponentMessage);

						if (!localResult)
						{
							resultMessage = "Job '" + jobHeader.GetCode() + "' has an action '" + jobAction.GetReference() + "' that cannot be deleted: " + resultMessage;
							return true;
						}
					}
				}

				//Delete
				if (!_blda.DeleteJob(jobID, JobStatusStreamName))
					return Failure("DeleteJob", failurePreamble + _blda.GetLastError());

				result = true;
				return true;
			}
			catch (Exception e)
			{
				return Failure("DeleteJob", failurePreamble + e.ToString());
			}
		}

		public bool CanJobBeDeleted(JobHeader jobHeader, bool canDeleteNonTemplateJobs, ref bool result, ref string resultMessage)
		{
			try
			{
				result = false;
				resultMessage = "";

				switch (jobHeader.GetTransmitStatus())
				{
				case TransmitStatus.AwaitSending:
				case TransmitStatus.Sending:
					resultMessage = "Job is in the process of being sent.  Only when it has been sent can it be deleted.";
					return true;
				case TransmitStatus.Sent:
					result = true;
					return true;
				default:
					break;
				}

				//CA mode will have been used to display any new actions we created - if we did, it delieberately
				//lets them out with a non-transmittable transmit status, and sets the job to sent.
				//Therefore we must let it through here
				if (jobHeader.GetRaisedByUsFlag())
				{
					result = true;
					return true;
				}


				//Scripted workflow affects the ability of a job to be deleted
				WorkflowStatusInfo wsi = jobHeader.GetWorkflowStatusInfo();
				if (wsi != null)
				{
					if (wsi.DeleteJobAllowed)
					{
						result = true;
						return true;
					}

					resultMessage = "Job is at workflow status '" + wsi.Description + "' and therefore cannot be deleted";
					return true;
				}


				//If we've come all this way and it's not in the workflow engine, it wasn't transmitted.
				//Generic iJob2 currently makes sense to require a transmitted job before you can delete it
				if (canDeleteNonTemplateJobs)
				{
					result = true;
					return true;
				}

				resultMessage = "Job must be completed and fully transmitted before it can be deleted";
				return true;
			}
			catch (Exception e)
			{
				return Failure("CanJobBeDeleted", e);
			}
		}

		public bool IsJobStatusChangeAllowed(string jobCode, JobHeader.JobStatus newJobStatus, ref bool changeIsAllowed, ref string userMessage)
		{
			try
			{
				JobHeader.JobStatus currentJobStatus = JobHeader.JobStatus.NotStarted;
				bool autoChangeNeeded = false;
				if (!_blda.GetJobStatus(jobCode, ref currentJobStatus))
					return Failure("IsJobStatusChangeAllowed", _blda.GetLastError());

				if (!IsJobStatusChangeAllowed(null, currentJobStatus, newJobStatus, ref changeIsAllowed, ref userMessage, ref autoChangeNeeded))
					return Failure("IsJobStatusChangeAllowed", GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("IsJobStatusChangeAllowed", e);
			}
		}

		private bool IsJobStatusChangeAllowed(WorkflowStatusInfo wsi, JobHeader.JobStatus currentJobStatus, JobHeader.JobStatus newJobStatus, ref bool changeIsAllowed, ref string userMessage, ref bool autoChangeNeeded)
		{
			try
			{
				switch (newJobStatus)
				{
				case JobHeader.JobStatus.NotStarted:
					if (!IsJobStatusRaiseAllowed(wsi, currentJobStatus, ref changeIsAllowed, ref userMessage))
						return false;

					break;
				case JobHeader.JobStatus.Started:
					if (!IsJobStatusStartAllowed(wsi, currentJobStatus, ref changeIsAllowed, ref userMessage))
						return false;

					break;
				case JobHeader.JobStatus.Aborted:
					if (!IsJobStatusAbortAllowed(wsi, currentJobStatus, ref changeIsAllowed, ref userMessage))
						return false;

					break;
				case JobHeader.JobStatus.Cancelled:
					if (!IsJobStatusCancelAllowed(wsi, currentJobStatus, ref changeIsAllowed, ref userMessage))
						return false;

					break;
				case JobHeader.JobStatus.Completed:
					if (!IsJobStatusCompleteAllowed(wsi, currentJobStatus, ref changeIsAllowed, ref userMessage, ref autoChangeNeeded))
						return false;

					break;
				default:
					return Failure("IsJobStatusChangeAllowed", "Unhandled new job status '" + newJobStatus.ToString() + "'");
				}

				return true;
			}
			catch (Exception e)
			{
				return Failure("IsJobStatusChangeAllowed", e);
			}
		}

		/// <summary>
		/// DO NOT USE THE USER MESSAGE RETURN TO MASK INTERNAL CIRCUMSTANCES THAT ARE FOR IJOB ONLY - IT MUST ONLY BE A FULLY READABLE HIGH
		/// LEVEL DESCRIPTION OF WHY THIS ACTION IS DENIED.
		/// </summary>
		/// <param name="wsi"></param>
		/// <param name="currentJobStatus"></param>
		/// <param name="changeIsAllowed"></param>
		/// <param name="userMessage"></param>
		/// <returns></returns>
		private bool IsJobStatusRaiseAllowed(WorkflowStatusInfo wsi, JobHeader.JobStatus currentJobStatus, ref bool changeIsAllowed, ref string userMessage)
		{
			try
			{
				changeIsAllowed = false;

				switch (currentJobStatus)
				{
				case JobHeader.JobStatus.Started:
				case JobHeader.JobStatus.Cancelled:
					changeIsAllowed = true;
					break;
				case JobHeader.JobStatus.NotStarted:
				case JobHeader.JobStatus.Completed:
				case JobHeader.JobStatus.Aborted:
					userMessage = GetProhibitingJobStatusMessage(currentJobStatus);
					break;
				default:
					return Failure("IsJobStatusRaiseAllowed", "Unhandled current job status '" + currentJobStatus.ToString() + "'");
				}

				return true;
			}
			catch (Exception e)
			{
				return Failure("IsJobStatusRaiseAllowed", e);
			}
		}

		private bool IsJobStatusStartAllowed(WorkflowStatusInfo wsi, JobHeader.JobStatus currentJobStatus, ref bool changeIsAllowed, ref string userMessage)
		{
			try
			{
				changeIsAllowed = false;
				switch (currentJobStatus)
				{
				case JobHeader.JobStatus.NotStarted:
					changeIsAllowed = true;
					break;
				case JobHeader.JobStatus.Started:
				case JobHeader.JobStatus.Completed:
				case JobHeader.JobStatus.Cancelled:
				case JobHeader.JobStatus.Aborted:
					userMessage = GetProhibitingJobStatusMessage(currentJobStatus);
					break;
				default:
					return Failure("IsJobStatusStartAllowed", "Unhandled current job status '" + currentJobStatus.ToString() + "'");
				}

				return true;
			}
			catch (Exception e)
			{
				return Failure("IsJobStatusStartAllowed", e);
			}
		}

		private bool IsJobStatusAbortAllowed(WorkflowStatusInfo wsi, JobHeader.JobStatus currentJobStatus, ref bool changeIsAllowed, ref string userMessage)
		{
			try
			{
				changeIsAllowed = false;
				switch (currentJobStatus)
				{
				case JobHeader.JobStatus.NotStarted:
				case JobHeader.JobStatus.Started:
					changeIsAllowed = true;
					break;
				case JobHeader.JobStatus.Cancelled:
				case JobHeader.JobStatus.Completed:
				case JobHeader.JobStatus.Aborted:
					userMessage = GetProhibitingJobStatusMessage(currentJobStatus);
					break;
				default:
					return Failure("IsJobStatusAbortAllowed", "Unhandled current job status '" + currentJobStatus.ToString() + "'");
				}

				return true;
			}
			catch (Exception e)
			{
				return Failure("IsJobStatusAbortAllowed", e);
			}
		}

		private bool IsJobStatusCancelAllowed(WorkflowStatusInfo wsi, JobHeader.JobStatus currentJobStatus, ref bool changeIsAllowed, ref string userMessage)
		{
			try
			{
				changeIsAllowed = false;
				switch (currentJobStatus)
				{
				case JobHeader.JobStatus.NotStarted:
					changeIsAllowed = true;
					break;
				case JobHeader.JobStatus.Started:
				case JobHeader.JobStatus.Completed:
				case JobHeader.JobStatus.Cancelled:
				case JobHeader.JobStatus.Aborted:
					userMessage = GetProhibitingJobStatusMessage(currentJobStatus);
					break;
				default:
					return Failure("IsJobStatusCancelAllowed", "Unhandled current job status '" + currentJobStatus.ToString() + "'");
				}

				return true;
			}
			catch (Exception e)
			{
				return Failure("IsJobStatusCancelAllowed", e);
			}
		}

		private bool IsJobStatusCompleteAllowed(WorkflowStatusInfo wsi, JobHeader.JobStatus currentJobStatus, ref bool changeIsAllowed, ref string userMessage, ref bool autoChangeNeeded)
		{
			try
			{
				//Completion only.  Because of the workings of jobs completed from screen (POST function) this will not work for the dynamic lists (or other things that require configured
				//jobs)
				changeIsAllowed = autoChangeNeeded = false;
				switch (currentJobStatus)
				{
				case JobHeader.JobStatus.NotStarted:
					autoChangeNeeded = true;
					bool canBeStarted = false;
					string resultMessage = "";

					if (!IsJobStatusStartAllowed(wsi, currentJobStatus, ref canBeStarted, ref resultMessage))
						return Failure("IsJobStatusCompleteAllowed", "Failed to tell if job can be started, prior to telling if job can be completed");

					if (!canBeStarted)
						userMessage = "Job must first be started before it can be completed and it cannot be started due to the following reason: " + resultMessage;
					else
						changeIsAllowed = true;

					break;
				case JobHeader.JobStatus.Started:
					changeIsAllowed = true;
					break;
				case JobHeader.JobStatus.Completed:
				case JobHeader.JobStatus.Cancelled:
				case JobHeader.JobStatus.Aborted:
					userMessage = GetProhibitingJobStatusMessage(currentJobStatus);
					break;
				default:
					return Failure("IsJobStatusCompleteAllowed", "Unhandled current job status '" + currentJobStatus.ToString() + "'");
				}

				return true;
			}
			catch (Exception e)
			{
				return Failure("IsJobStatusCompleteAllowed", e);
			}
		}

		private string GetProhibitingJobStatusMessage(JobHeader.JobStatus jobStatus)
		{
			//Lowercase status
			return "Job has already been " + jobStatus.ToString().ToLower() + ".";
		}

		public bool GetDateTimeFromString(string strDateTime, ref System.DateTime dateTimeValue)
		{
			try
			{
				Function.EvaluateFunction(ref strDateTime);

				if (strDateTime == "")
				{
					dateTimeValue = MiscFunc.GetNullDate();
					return true;
				}
	 
				//British
				System.Globalization.CultureInfo ukCulture = new System.Globalization.CultureInfo("en-GB");
				try
				{
					dateTimeValue = DateTime.Parse(strDateTime, ukCulture);
				}
				catch (Exception e)
				{
					return Failure("GetDateTimeFromString", "Failed to convert textvalue '" + strDateTime + "' to DateTime using GB culture", e);
				}
				
				return true;
			}
			catch (Exception e)
			{
				return Failure("GetDateTimeFromString", e);
			}
		}

		public bool GetDateFromDateTime(System.DateTime dateTime, ref System.DateTime date)
		{
			try
			{
				date = Convert.ToDateTime(dateTime.ToShortDateString());
				return true;
			}
			catch (Exception e)
			{
				return Failure("GetDateFromDateTime", e);
			}
		}

		private void IMSDataChanged(object sender, IMSDataChangedEventArgs e)
		{

			switch (e.TypeOfDataChanged)
			{
			case TypeOfDataChanged.NewJobsInserted:
				ReloadJobSpace();
				break;
			default:
				break;
			}
		}

		public bool DoRefresh()
		{
			try
			{
				_ims.DoRefresh = true;
				return true;
			}
			catch (Exception e)
			{
				return Failure("DoRefresh", e);
			}
		}

		#region Portal helper functions

		/// <summary>
		/// This function simply has its cargo of PPI's added to the ppi inbox table, for the async portal subsystem to handle.
		/// </summary>
		/// <param name="references"></param>
		/// <returns></returns>
		public bool SetPortalProcessingInput(List<PPIItem> references)
		{
			try
			{
				if (!_blda.SetPortalProcessingInput(references))
					return Failure("SetPortalProcessingInput",  _blda.GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("SetPortalProcessingInput", e);
			}
		}

		/// <summary>
		/// Simple delegation of instance creation to Portal BLDA.
		/// Forms part of the usual function pipeline BL-> BLDA/Portal calls.
		/// </summary>
		/// <param name="portal"></param>
		/// <returns></returns>
		public bool CreatePortalInstance(ref Portal portal)
		{
			try
			{
				if (!_blda.CreatePortalInstance(ref portal))
					return Failure("SetPortalProcessingInput",  _blda.GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("SetPortalProcessingInput", e);
			}
		}

		#endregion //Portal helper functions

		#endregion

		public bool BeginMessageProcessingTransaction(string callingFuncName)
		{
			try
			{
				if (!_blda.TransactionBegin(callingFuncName))
					return Failure("BeginMessageProcessingTransaction", _blda.GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("BeginMessageProcessingTransaction", e);
			}
		}
		public bool RollbackMessageProcessingTransaction(string callingFuncName)
		{
			try
			{
				if(!_blda.TransactionRollback(callingFuncName))
					return Failure("RollbackMessageProcessingTransaction", _blda.GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("RollbackMessageProcessingTransaction", e);
			}
		}
		public bool CommitMessageProcessingTransaction(string callingFuncName)
		{
			try
			{
				if(!_blda.TransactionCommit(callingFuncName))
					return Failure("CommitMessageProcessingTransaction", _blda.GetLastError());

				return true;
			}
			catch (Exception e)
			{
				return Failure("CommitMessageProcessingTransaction", e);
			}
		}
		#endregion // Public Methods

		#region Properties
		public iJob2Settings iJob2Settings
		{
			get
			{
				return _iJob2Settings;
			}
			set
			{
				_iJob2Settings = value;
			}
		}

		public JDI JDI
		{
			get
			{
				return _JDI;
			}
			set
			{
				_JDI = value;
			}
		}

		public IMS IMS
		{
			get
			{
				return _ims;
			}
		}

		public CAD CAD
		{
			get
			{
				return _cad;
			}
			set
			{
				_cad = value;
			}
		}

		public SublistCache SublistCacheData
		{
			get
			{
				return _jobLogic.SublistCacheData;
			}
			set
			{
				_jobLogic.SublistCacheData = value;
			}
		}

		#endregion //Properties
		#region Private Data

		private IBusLogicDataAccess _blda;
		private iJob2Settings _iJob2Settings;
		private JobSpace _jobSpace;
		private JobLogic _jobLogic;
		private static readonly string msgIDSeparator = "-";		//Some services need us to do this

		private JDI _JDI;
		private IMS _ims;
		private CAD _cad;

		public DBVersionInfo		DBVersionInfo;

		public List<JobAction> _actionsToBeDeleted;
		private const int MinUnsentThreshold = 30;
		private const string JobStatusStreamName = "JobStatus";

		private const byte PhotoJobDetailDeferredLoadValue = 33;

		#endregion //Private Data

	}
}
