/*
 * Models one non-conformance record attached to a job and job detail. It holds the non-conformance
 * and corrective-action text, two photographs, closure details with a signature, the raised and
 * closed transmit states, and priority, cause and responsibility codes. Every constructor funnels
 * into CommonConstructor, which allocates the photo and transmit arrays and then fills every field
 * through the setters. The DoChecks methods test whether the record may be raised, closed or
 * deleted. They report through ref parameters: the bool return only says the checks ran without an
 * exception, while `result` says whether the record passed.
 */
using System;
using Origin.GenLib;

namespace Origin.iJob2.Model
{
  public class JobAction
  {
    #region Related Types

    /// <summary>
    /// These are public static fields rather than constants, so they can be reassigned at run time;
    /// nothing in this class reads them.
    /// </summary>
    public static int MaxCAReasonLength = 255; // IPR265 - cannot be bigger than 255 due to new NC History details section. The printed length is reduced by ~35 chars in NCHistory i.e. 235
    public static int MaxCAActionLength = 255;  // IPR265 - cannot be bigger than 255 due to new NC History details section. The printed length is reduced by ~35 chars in NCHistory i.e. 200 (must always be less than reason)
    public static int MaxCAClosureInfoLength = 255; // IPR265 - cannot be bigger than 255 due to new NC History details section. The printed length is reduced by ~35 chars in NCHistory i.e. 200

    /// <summary>
    /// Tells a caller which input area a failed raise or closure check points at;
    /// DoChecksForRaising and DoChecksForClosure set it alongside the message.
    /// </summary>
    public enum DetailComponent
    {
      NonConformance,
      CorrectiveAction,
      Info,
      ClosureDetail,
      ClosureSignature,
      WhenToClose
    }

    /// <summary>
    /// The numeric values index the photograph array; General shares value 0 with Reason, so it
    /// reads and writes the same slot.
    /// </summary>
    public enum PhotoType
    {
      Reason,
      Closure,
      General = Reason
    }

    /// <summary>
    /// The status that drives DoChecksForDeletion's switch and DoChecksForClosure's already-closed
    /// test.
    /// </summary>
    public enum RaisedStatus
    {
      Created,
      Raised,
      Closed
    }

    /// <summary>
    /// The values index the transmitStatus array: Raised is slot 0 and Closed is slot 1.
    /// </summary>
    public enum TransmitStatusType
    {
      Raised,
      Closed
    }

    public enum WhenToClose
    {
      CloseNow,
      CloseLater
    }

    /// <summary>
    /// These counts size the arrays and bound the index checks in the photo and transmit accessors,
    /// so they must equal the number of distinct enum values (2 each); an enum value at or above
    /// the count is silently ignored by the setters.
    /// </summary>
    private const int noOfPhotoTypes = 2;
    private const int noOfTransmitStatusTypes = 2;
    /// <summary>
    /// With CloseLater, DoChecksForClosure skips the closure-details and signature checks, so a new
    /// record passes closure checks with no closure content.
    /// </summary>
    public const WhenToClose DefaultWhenToClose = JobAction.WhenToClose.CloseLater;
    #endregion

    #region Data Members

    private int ID;
    private string reference;
    private string versionID;
    private int jobID;
    private int jobDetailID;
    private string nonConformanceDetails;
    private string correctiveActionDetails;
    private string closureDetails;
    /// <summary>
    /// Unset dates hold MiscFunc.GetNullDate(), and DoChecksForRaising detects a missing required
    /// date by equality with that same value.
    /// </summary>
    private DateTime raisedDate;
    private DateTime closureDate;
    /// <summary>
    /// Built in CommonConstructor from raw signature bytes; it stays null when no bytes are given,
    /// which DoChecksForClosure treats as no signature.
    /// </summary>
    private Sketch closureSignature;

    private byte[][] photograph; // an array of byte arrays. Indexed on photoType.
    private RaisedStatus status;
    private TransmitStatus[] transmitStatus; // an array of TransmitStatus. index on transmitStatusType
    private string nonconfPriorityCode;    // IPR265 this code also identifies the estimated entry in the list at the time of raising
    private string nonconfCauseCode;      // IPR265
    private string nonconfResponsibilityCode; // IPR265
    private DateTime nonconfReqdDate; // IPR265
    private WhenToClose whenToClose;

    #endregion

    #region Initialisation Methods

    /// <summary>
    /// Passes 0 for both TransmitStatus arguments, which C# converts to that enum's zero value;
    /// codes start null, text starts empty and dates start at the null date.
    /// </summary>
    public JobAction()
    {
      CommonConstructor(0, "", "", 0, 0, null, "", MiscFunc.GetNullDate(), "", null, "", MiscFunc.GetNullDate(), null, null, RaisedStatus.Created, 0, 0, null, null, MiscFunc.GetNullDate(), DefaultWhenToClose);
    }

    /// <summary>
    /// Same defaults as the parameterless constructor, but linked to the given job, job detail and
    /// version.
    /// </summary>
    public JobAction(int newJobID, int newJobDetailID, string newVersionID)
    {
      CommonConstructor(0, "", newVersionID, newJobID, newJobDetailID, null, "", MiscFunc.GetNullDate(), "", null, "", MiscFunc.GetNullDate(), null, null, RaisedStatus.Created, 0, 0, null, null, MiscFunc.GetNullDate(), DefaultWhenToClose);
    }

    public JobAction(int newID, string newReference, string newVersionID, int newJobID, int newJobDetailID, string newPriorityCode, string newNonConformanceDetails, DateTime newDateRaised,
       string newCorrectiveActionDetails, byte[] newReasonPhotograph, string newClosureDetails, DateTime newDateClosed, byte[] newSignature, byte[] newClosurePhotograph, RaisedStatus newStatus, TransmitStatus newRaisedTransmitStatus, TransmitStatus newClosedTransmitStatus, WhenToClose newWhenToClose)
    { // with priority code but no nonconformance causecode, respcode and reqddate
      CommonConstructor(newID, newReference, newVersionID, newJobID, newJobDetailID, newPriorityCode, newNonConformanceDetails, newDateRaised, newCorrectiveActionDetails, newReasonPhotograph, newClosureDetails, newDateClosed, newSignature, newClosurePhotograph, newStatus, newRaisedTransmitStatus, newClosedTransmitStatus, null, null, MiscFunc.GetNullDate(), newWhenToClose);
    }

    public JobAction(int newID, string newReference, string newVersionID, int newJobID, int newJobDetailID, string newPriorityCode, string newNonConformanceDetails, DateTime newDateRaised,
       string newCorrectiveActionDetails, byte[] newReasonPhotograph, string newClosureDetails, DateTime newDateClosed, byte[] newSignature, byte[] newClosurePhotograph, RaisedStatus newStatus, TransmitStatus newRaisedTransmitStatus, TransmitStatus newClosedTransmitStatus,
       string newNonconfCauseCode, string newNonconfRespCode, DateTime newNonconfReqdDate, WhenToClose newWhenToClose)
    { // same as previous version but with nonconformance causecode, respcode and reqddate
      CommonConstructor(newID, newReference, newVersionID, newJobID, newJobDetailID, newPriorityCode, newNonConformanceDetails, newDateRaised, newCorrectiveActionDetails, newReasonPhotograph, newClosureDetails, newDateClosed, newSignature, newClosurePhotograph, newStatus, newRaisedTransmitStatus, newClosedTransmitStatus, newNonconfCauseCode, newNonconfRespCode, newNonconfReqdDate, newWhenToClose);
    }

    /// <summary>
    /// Public, so calling it again on a live object replaces both arrays and discards earlier
    /// photos and transmit states.
    /// </summary>
    public void CommonConstructor(int newID, string newReference, string newVersionID, int newJobID, int newJobDetailID, string newPriorityCode, string newNonConformanceDetails, DateTime newDateRaised,
    string newCorrectiveActionDetails, byte[] newReasonPhotograph, string newClosureDetails, DateTime newDateClosed, byte[] newSignature, byte[] newClosurePhotograph, RaisedStatus newStatus, TransmitStatus newRaisedTransmitStatus, TransmitStatus newClosedTransmitStatus,
    string newNonconfCauseCode, string newNonconfRespCode, DateTime newNonconfReqdDate, WhenToClose newWhenToClose)
    {
      Sketch newClosureSignature = null;

      // Only non-null bytes are wrapped in a Sketch; otherwise closureSignature is set to null.
      if (newSignature != null)
      {
        newClosureSignature = new Sketch(3000, newSignature);
      }

      // Both arrays must exist before SetPhotograph and SetTransmitStatus run below, because those
      // setters index into them.
      photograph = new byte[noOfPhotoTypes][]; // an array of byte arrays. indexed on photoType, a new array for each byte array
      transmitStatus = new TransmitStatus[noOfTransmitStatusTypes]; // an array of transmission status types

      SetID(newID);
      SetReference(newReference);
      SetVersionID(newVersionID);
      SetJobID(newJobID);
      SetJobDetailID(newJobDetailID);

      SetNonConformanceDetails(newNonConformanceDetails);
      SetRaisedDate(newDateRaised);

      SetCorrectiveActionDetails(newCorrectiveActionDetails);
      SetPhotograph(PhotoType.Reason, newReasonPhotograph);

      SetClosureDetails(newClosureDetails);
      SetClosureDate(newDateClosed);
      SetClosureSignature(newClosureSignature);
      SetPhotograph(PhotoType.Closure, newClosurePhotograph);

      SetStatus(newStatus);
      SetTransmitStatus(TransmitStatusType.Raised, newRaisedTransmitStatus);
      SetTransmitStatus(TransmitStatusType.Closed, newClosedTransmitStatus);

      SetNonconfPriorityCode(newPriorityCode);    // IPR265
      SetNonconfCauseCode(newNonconfCauseCode);   // IPR265
      SetNonconfRespCode(newNonconfRespCode);     // IPR265
      SetNonconfReqdDate(newNonconfReqdDate);     // IPR265
      SetWhenToClose(newWhenToClose);
    }
    #endregion

    #region Access Methods

    public void SetID(int newID) { ID = newID; }
    public void SetReference(string newReference) { reference = newReference; }
    public void SetVersionID(string newVersionID) { versionID = newVersionID; }
    public void SetJobID(int newJobID) { jobID = newJobID; }
    public void SetJobDetailID(int newJobDetailID) { jobDetailID = newJobDetailID; }
    public void SetNonConformanceDetails(string newNonConformanceDetails) { nonConformanceDetails = newNonConformanceDetails; }
    public void SetRaisedDate(DateTime newRaisedDate) { raisedDate = newRaisedDate; }
    public void SetCorrectiveActionDetails(string newCorrectiveActionDetails) { correctiveActionDetails = newCorrectiveActionDetails; }

    /// <summary>
    /// Accepts only indices 0 and 1; any other value cast to PhotoType returns without storing
    /// anything.
    /// </summary>
    public void SetPhotograph(PhotoType photoType, byte[] newReasonPhotgraph) // a method for setting each photograph
    {
      if ((int)photoType >= noOfPhotoTypes || (int)photoType < 0) return;
      photograph[(int)photoType] = newReasonPhotgraph;
    }

    public void SetClosureDetails(string newClosureDetails) { closureDetails = newClosureDetails; }
    public void SetClosureDate(DateTime newClosureDate) { closureDate = newClosureDate; }
    public void SetClosureSignature(Sketch newClosureSignature) { closureSignature = newClosureSignature; }
    public void SetStatus(RaisedStatus newStatus) { status = newStatus; }

    /// <summary>
    /// Out-of-range transmit types are ignored rather than throwing, like SetPhotograph.
    /// </summary>
    public void SetTransmitStatus(TransmitStatusType transmitType, TransmitStatus newTransmitStatus)
    {
      if ((int)transmitType >= noOfTransmitStatusTypes || (int)transmitType < 0) return;
      transmitStatus[(int)transmitType] = newTransmitStatus;
    }

    public void SetNonconfPriorityCode(string priorityCode) { nonconfPriorityCode = priorityCode; }       // IPR265
    public void SetNonconfCauseCode(string causeCode) { nonconfCauseCode = causeCode; }                    // IPR265
    public void SetNonconfRespCode(string respCode) { nonconfResponsibilityCode = respCode; }          // IPR265
    public void SetNonconfReqdDate(DateTime reqdDate) { nonconfReqdDate = reqdDate; }                   // IPR265
    public void SetWhenToClose(WhenToClose newWhenToClose) { whenToClose = newWhenToClose; }

    public int GetID() { return ID; }
    public string GetReference() { return reference; }
    public string GetVersionID() { return versionID; }
    public int GetJobID() { return jobID; }
    public int GetJobDetailID() { return jobDetailID; }
    public string GetNonConformanceDetails() { return nonConformanceDetails; }
    public DateTime GetRaisedDate() { return raisedDate; }
    public string GetCorrectiveActionDetails() { return correctiveActionDetails; }

    /// <summary>
    /// Returns null both for an out-of-range type and for a slot that was never given a photo.
    /// </summary>
    public byte[] GetPhotograph(PhotoType photoType)
    {
      if ((int)photoType >= noOfPhotoTypes || (int)photoType < 0) return null;
      return photograph[(int)photoType];
    }

    public string GetClosureDetails() { return closureDetails; }
    public DateTime GetClosureDate() { return closureDate; }
    public Sketch GetClosureSignature() { return closureSignature; }
    public RaisedStatus GetStatus() { return status; }

    /// <summary>
    /// An out-of-range type yields TransmitStatus.None; a valid slot returns whatever was last
    /// stored there.
    /// </summary>
    public TransmitStatus GetTransmitStatus(TransmitStatusType transmitType)
    {
      if ((int)transmitType >= noOfTransmitStatusTypes || (int)transmitType < 0) return TransmitStatus.None;
      return transmitStatus[(int)transmitType];
    }

    public string GetNonconfPriorityCode() { return nonconfPriorityCode; }        // IPR265
    public string GetNonconfCauseCode() { return nonconfCauseCode; }             // IPR265
    public string GetNonconfRespCode() { return nonconfResponsibilityCode; }     // IPR265
    public DateTime GetNonconfReqdDate() { return nonconfReqdDate; }              // IPR265
    public WhenToClose GetWhenToClose() { return whenToClose; }            // IPR265

    /// <summary>
    /// Clearing the priority to null makes the next DoChecksForRaising fail at its priority check.
    /// </summary>
    public void ClearNonconfPriorityCode() { SetNonconfPriorityCode(null); } // IPR265      
    public void ClearNonconfCauseCode() { SetNonconfCauseCode(null); }       // IPR265
    public void ClearNonconfRespCode() { SetNonconfRespCode(null); }      //IPR265

    #endregion

    #region Static Methods
    #region Checking & Validation Methods

    /// <summary>
    /// Resets the three outputs, then stops at the first failing check. Example: blank
    /// non-conformance text and no priority reports only the non-conformance message, with
    /// NonConformance as the component. Returns false only if an exception is thrown.
    /// </summary>
    public bool DoChecksForRaising(ref bool result, ref string resultMessage, ref DetailComponent detailComponent, bool ncCausesMandatory, bool ncRespsMandatory, bool ncReqdDateMandatory)
    {
      try
      {
        result = false;
        resultMessage = "";
        detailComponent = DetailComponent.NonConformance;

        // Only null or "" fail here; text made only of spaces passes.
        if (nonConformanceDetails == null || nonConformanceDetails == "")
        {
          resultMessage = "Non-conformance Details must be specified";
          detailComponent = DetailComponent.NonConformance;
          return (true);
        }

        if (correctiveActionDetails == null || correctiveActionDetails == "")
        {
          resultMessage = "Corrective Action Details must be specified";
          detailComponent = DetailComponent.CorrectiveAction;
          return (true);
        }

        // The priority is always required, while cause, responsibility and required date are
        // required only when their flags are set.
        if (string.IsNullOrEmpty(nonconfPriorityCode))
        {
          resultMessage = "A Priority must be specified";
          detailComponent = DetailComponent.CorrectiveAction; // on same screen as priority
          return (true);
        }

        if (ncCausesMandatory && string.IsNullOrEmpty(nonconfCauseCode))
        {
          resultMessage = "A Nonconformance Cause must be specified";
          detailComponent = DetailComponent.Info; // same screen as cause and resp
          return (true);
        }

        if (ncRespsMandatory && string.IsNullOrEmpty(nonconfResponsibilityCode))
        {
          resultMessage = "A Nonconformance Responsibility must be specified";
          detailComponent = DetailComponent.Info; // same screen as cause and resp
          return (true);
        }

        // A required date counts as missing only when it exactly equals the null-date value.
        if (ncReqdDateMandatory && nonconfReqdDate == MiscFunc.GetNullDate())
        {
          resultMessage = "A Nonconformance Required Date must be specified";
          detailComponent = DetailComponent.Info; 
          return (true);
        }

        result = true;
        return (true);
      }
      catch 
      {
        return (false);
      }  
    }
    
    /// <summary>
    /// Passing checkStatus as false lets an already closed record be checked again. Closure content
    /// is demanded only when WhenToClose is CloseNow.
    /// </summary>
    public bool DoChecksForClosure(bool checkStatus, ref bool result, ref string resultMessage, ref DetailComponent detailComponent)
    {
      try
      {
        result = false;
        resultMessage = "";
        detailComponent = DetailComponent.NonConformance;

        // This message leaves detailComponent at its reset value, NonConformance.
        if (checkStatus && status == RaisedStatus.Closed)
        {
          resultMessage = "This action has already been closed";
          return (true);
        }

        if(GetWhenToClose() == WhenToClose.CloseNow)
        {   
          if (String.IsNullOrEmpty(GetClosureDetails()))
          {
            resultMessage = "Closure Details must be specified";
            detailComponent = DetailComponent.ClosureDetail;
            return (true);
          }
          
          // A Sketch with zero points counts as missing, just like a null signature.
          if (closureSignature == null || closureSignature.NoOfPoints == 0)
          {
          resultMessage = "A Closure Signature must be specified";
          detailComponent = DetailComponent.ClosureSignature;
          return (true);
          }
        }
        
        result = true;
        return (true);
      }
      catch
      {
        return (false);
      }
    }

    /// <summary>
    /// Gathers this record's reference, status and both transmit states, then delegates to the
    /// static overload.
    /// </summary>
    public bool DoChecksForDeletion(bool deleteOpenActionsAllowed, ref bool result, ref string resultMessage, ref string errorMessage)
    {
      string actionRef = GetReference();
      RaisedStatus raisedStatus = GetStatus();
      TransmitStatus raisedTransmitStatus = GetTransmitStatus(TransmitStatusType.Raised);
      TransmitStatus closedTransmitStatus = GetTransmitStatus(TransmitStatusType.Closed);

      return (DoChecksForDeletion(actionRef, raisedStatus, raisedTransmitStatus, closedTransmitStatus, deleteOpenActionsAllowed, ref result, ref resultMessage, ref errorMessage));
    }

    /// <summary>
    /// Works from explicit values, so no JobAction instance is needed. Unlike the other checks, it
    /// does not reset resultMessage, so on success the caller's value is kept; errorMessage is
    /// written only when an exception is caught. Example: Closed with raised Sent and closed
    /// NotSent gives result false and the "closed but must be fully transmitted" message.
    /// </summary>
    public static bool DoChecksForDeletion(string actionRef, RaisedStatus raisedStatus, TransmitStatus raisedTransmitStatus, TransmitStatus closedTransmitStatus, bool deleteOpenActionsAllowed, ref bool result, ref string resultMessage, ref string errorMessage)
    {
      try
      {
        result = false;

        switch (raisedStatus)
        {
          case RaisedStatus.Raised:  // raised but not closed
            if (deleteOpenActionsAllowed)
            {
              if (raisedTransmitStatus == TransmitStatus.Sent)
              {
                // The jump to the Created case shares its success path, which sets result to true.
                goto case RaisedStatus.Created; // falls thru to the deletable case below
              }
              else
              {
                resultMessage = "Action '" + actionRef + "' is raised but must be fully transmitted";
                return (true);
              }  
            }
            else
            {
              resultMessage = "Action '" + actionRef + "' must first be closed";
              return (true);
            }

          case RaisedStatus.Closed: // raised and closed
            if (raisedTransmitStatus == TransmitStatus.Sent && closedTransmitStatus == TransmitStatus.Sent)
              goto case RaisedStatus.Created; // fall thru!
            else
            {
              resultMessage = "Action '" + actionRef + "' is closed but must be fully transmitted";
              return (true);
            }

          case RaisedStatus.Created: // never really raised, but must have been if deleting, so fall thru
            // shouldn't be here since the actions have already been removed outstanding actions for the job!
            // if it's a standalone action, we have to delete as well
            result = true;
            return (true);

          // A status value outside the enum throws; the catch below turns that into a false return
          // with the exception text in errorMessage.
          default:
            throw new Exception("Unhandled case '" + raisedStatus.ToString() + "'");
        }

      }
      catch (Exception e)
      {
        errorMessage = "DoChecksForDeletion(): " + e.ToString();
        return (false);
      }
    }

    #endregion
    #endregion
  }
}
