/*
 * Pairs a template header with an ordered list of JobDetail entries. The list is created at
 * construction, so details can be added at once. The getters hand out the live list, and
 * SetJobTemplateDetails replaces it by reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Origin.iJob2.Model
{
  public class JobTemplate
  {
    #region Data Members
    private JobTemplateHeader jobTemplateHeader;
    private List<JobDetail> jobTemplateDetails;
    #endregion

    #region Initialisation
    public JobTemplate()
    {
      CommonConstructor();
    }

    public JobTemplate(JobTemplateHeader newJobTemplateHeader)
    {
      SetJobTemplateHeader(newJobTemplateHeader);
      CommonConstructor();
    }

    public void CommonConstructor()
    {
      jobTemplateDetails = new List<JobDetail>();
    }
    #endregion

    #region Access Methods
    public JobTemplateHeader GetJobTemplateHeader() { return (jobTemplateHeader); }
    /// <summary>
    /// An out-of-range index returns null instead of throwing.
    /// </summary>
    public JobDetail GetJobTemplateDetail(int jobTemplateDetailIndex)
    {
      if (jobTemplateDetailIndex < 0 || jobTemplateDetailIndex >= jobTemplateDetails.Count)
      {
        return (null);
      }
      return (jobTemplateDetails[jobTemplateDetailIndex]);
    }
    /// <summary>
    /// Returns the template's own list instance, so changes the caller makes also change the
    /// template.
    /// </summary>
    public List<JobDetail> GetJobTemplateDetails() { return (jobTemplateDetails); }
    public int GetJobTemplateDetailsCount() { return (jobTemplateDetails.Count); }

    public void SetJobTemplateHeader(JobTemplateHeader newJobTemplateHeader) { jobTemplateHeader = newJobTemplateHeader; }
    /// <summary>
    /// A List accepts null entries, so this returns false only when Add throws, for example after
    /// the list has been replaced by null.
    /// </summary>
    public bool AddJobTemplateDetail(JobDetail newJobTemplateDetail)
    {
      try
      {
        jobTemplateDetails.Add(newJobTemplateDetail);
      }
      catch
      {
        return (false);
      }

      return (true);
    }

    /// <summary>
    /// Stores the given reference without copying; passing null makes the count and index getters
    /// throw NullReferenceException.
    /// </summary>
    public void SetJobTemplateDetails(List<JobDetail> newJobTemplateDetails)
    {
      jobTemplateDetails = newJobTemplateDetails;
    }
    #endregion


  }
}
