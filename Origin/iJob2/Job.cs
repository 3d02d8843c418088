using System.Collections.Generic;
using System;

namespace Origin.iJob2
{
    /// <summary>
    /// 
    /// A Job is defined principally by its JobHeader.
    /// 
    /// Also the items that make up the Job - ie. the actual values entered.  These are contained 
    /// in Job.jobDetails.
    /// </summary>
	public class Job
	{
		private JobHeader jobHeader;
		private List<JobDetail> jobDetails;

		public Job()
		{
			CommonConstructor();
		} // Job()

		public Job(JobHeader newJobHeader)
		{
			// The header is set before CommonConstructor; CommonConstructor only creates the
			// detail list, so the order does not matter.
			SetJobHeader(newJobHeader);
			CommonConstructor();
		} // Job(newJobHeader)

		public void CommonConstructor()
		{
			jobDetails = new List<JobDetail>();
		} // CommonConstructor()

		public JobHeader GetJobHeader()
		{
			return jobHeader;
		} // GetJobHeader()

		public JobDetail GetJobDetail(int jobDetailIndex)
		{
			// Out-of-range indices return null instead of throwing.
			if (jobDetailIndex < 0 ||
				jobDetailIndex >= jobDetails.Count)
			{
				return null;
			} // if

			return jobDetails[jobDetailIndex];
		} // GetJobDetail()

		public int GetJobDetailsCount()
		{
			return jobDetails.Count;
		} // GetJobDetailsCount()

		public void SetJobHeader(JobHeader newJobHeader)
		{
			jobHeader = newJobHeader;
		} // SetJobHeader()

		public void SetJobDetails(List<JobDetail> newJobDetails)
		{
			// The list is stored by reference, not copied, so later changes by the caller show in
			// this job.
			jobDetails = newJobDetails;
		} // SetJobDetails()

		public bool AddJobDetail(JobDetail newJobDetail)
		{
			try
			{
				jobDetails.Add(newJobDetail);
			} // try
			catch
			{
				return false;
			} // catch

			return true;
		} // AddJobDetail()

		/// <summary>
		/// True whenever the dependency index is non-negative, even if that index is past the end
		/// of the list and the guardian comes back null.
		/// </summary>
		public bool HasAGuardian(int detailIndex)
		{
			try
			{
				JobDetail dummy = null;
				return GetGuardianJobDetail(detailIndex, ref dummy);
			} // try
			catch
			{
				return false;
			} // catch
		} // HasAGuardian()

		public bool GetGuardianJobDetail(int detailIndex, ref JobDetail guardianJobDetail)
		{
			// Returns false if no Guardian
			try
			{
				JobDetail theDetail = GetJobDetail(detailIndex);
				return GetGuardianJobDetail(theDetail, ref guardianJobDetail);
			} // try
			catch
			{
				return false;
			} // catch
		} // GetGuardianJobDetail(JobDetail)

		public bool GetGuardianJobDetail(JobDetail jobDetail, ref JobDetail guardianJobDetail)
		{
			int guardianDetailIndex = 0;
			return GetGuardianJobDetail(jobDetail, ref guardianJobDetail, ref guardianDetailIndex);
		} // GetGuardianJobDetail(theDetail, ref guardianJobDetail)

		public bool GetGuardianJobDetail(JobDetail jobDetail, ref JobDetail guardianJobDetail, ref int guardianDetailIndex)
		{
			// Returns false and a null guardian if no Guardian
			try
			{
				// A null detail or null dependency info throws here, and the catch turns that into
				// false.
				guardianDetailIndex = jobDetail.GetDependancyInfo().DetailIndex;

				// Negative indices are the None (-2) and Multiple (-1) markers, neither of which
				// names a single guardian.
				if (guardianDetailIndex >= 0)
				{
					guardianJobDetail = GetJobDetail(guardianDetailIndex);
				} // if
				else
				{
					guardianJobDetail = null;
					return false;
				} // else

				return true;
			} // try
			catch
			{
				return false;
			} // catch
		} // GetGuardianJobDetail(JobDetail, ref guardianDetailIndex)
	} // Job
} // Origin.iJob2
