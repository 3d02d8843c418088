using System;

namespace Origin.iJob2.Model
{
  /// <summary>
  /// Lightweight class to represent a summary of a Job Action.
  /// Usage of this class as a return type allows us to design queries that don't load the other (potentially patch) tables
  /// e.g. loading the Job Type on the Job Action photos (essentially a patch)
  /// This allows optimisation of queries where the Job Action photos are not required
  /// </summary>
  public class JobActionSummary
  {
    public enum JobActionStatus
    {
      Open,
      Closed
    }

    /// <summary>
    /// This nested enum only has the same member names as the TransmitStatus used by JobAction; the
    /// two types cannot be assigned to each other without a cast.
    /// </summary>
    public enum TransmitStatus
    {
      NotSent,
      Sending,
      Sent
    }

    public int JobID { get; set; }
    public int JobActionID { get; set; }
    public int JobDetailID { get; set; }
    public int JobItemID { get; set; }
    public string ActionReference { get; set; }
    public string Priority { get; set; }
    public string JobItemDescription { get; set; }
    public DateTime ActionCreatedDate { get; set; }
    public TransmitStatus SendingStatus { get; set; }
    public JobActionStatus ActionStatus { get; set; }

    public JobActionSummary(int JobID, int JobActionID, int JobDetailID, int JobItemID, string ActionReference, string Priority, string JobItemDescription, DateTime ActionCreatedDate, TransmitStatus SendingStatus, JobActionStatus ActionStatus)
    {
      this.JobID = JobID;
      this.JobActionID = JobActionID;
      this.JobDetailID = JobDetailID;
      this.JobItemID = JobItemID;
      this.ActionReference = ActionReference;
      this.Priority = Priority;
      this.JobItemDescription = JobItemDescription;
      this.ActionCreatedDate = ActionCreatedDate;
      this.SendingStatus = SendingStatus;
      this.ActionStatus = ActionStatus;
    }
  }
}
