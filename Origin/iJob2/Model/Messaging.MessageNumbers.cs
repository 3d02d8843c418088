using System;
using System.IO;

namespace Origin.iJob2.Model
{
	/// <summary>
	/// Contains everything to do with incoming and outgoing Origin Messages.
	/// </summary>
	public partial class Messaging
	{
		/// <summary>
		/// Tells you whether a message is incoming or outgoing.
		/// </summary>
		public enum MessageDirection
		{
			Incoming = 0,
			Outgoing = 1
		}

		#region Incoming Definitions

		/// <summary>
		/// Lists all Origin Messages that can be output by the mobile devices.  These numbers are used in the codes at the beginning of each outgoing message.
		/// </summary>
		public enum OMNumbers
		{
			/// <summary>
			/// These numbers form the code at the start of each outgoing message, so an existing
			/// value must never be renumbered or reused. Later formats of a message get a new
			/// number, for example CompleteJob is 5 and CompleteJobV03 is 20.
			/// </summary>
			AckJobItem = 0,
			AckList = 1,
			AckJob = 2,
			AckCancelJob = 3,
			AbortJob = 4,
			CompleteJob = 5,
			AckGroup = 6,
			AckAbortReason = 7,
			AckJobTemplate = 8,
			JobActionRaised = 9,
			JobActionClosed = 10,
			AckCloseJobAction = 11,
			AckRemoveJobTemplate = 12,
			AckUpdateSettings = 13,
			CompleteJobV01 = 14,    // iJob 7.7, added photo capture
			AckJobForm = 15, // iJob 7.7, added new generic form feature
			AckNonconfCause = 16, // iJob 7.7, added non-conformance feature
			AckNonconfResp = 17,
			AckActionPriorities = 18,
			CompleteJobV02 = 19,    // iJob 7.9, added additional gps info
			CompleteJobV03 = 20,	// iJob 12.0, added footer infor for forms and photos
			AbortJobV01 = 21,   // iJob 12.0 added abort date/time
			JobActionClosedV01 = 22,	// iJob 12.0 added date/time closed
			AckBasicListItem = 23,  // iJob 12.0 added AckBasicListItem for removing Faults from the Faults list
			/// <summary>
			/// New message types take the next unused number after 24.
			/// </summary>
			WorkflowStatusChange = 24, // iJob 15.0
		}

		/// <summary>
		/// Indices of the fields of an Origin Message AbortJob
		/// </summary>
		public enum OutAbortJobFieldIndices
		{
			/// <summary>
			/// Each member's value is the field's position in the message, counted from RecType =
			/// 0, and only the first member is numbered explicitly. Inserting or reordering a
			/// member shifts every later position, for example Reserved3 is 11 here.
			/// </summary>
			RecType = 0,
			MsgID,
			JobCode,
			AbortReasonCode,
			AbortNotes,
			AbortSignature,
			Username,
			AbortPhoto,
			AbortGPS,
			/// <summary>
			/// The Reserved fields hold positions in the message without carrying data, so the
			/// field count stays fixed.
			/// </summary>
			Reserved1,
			Reserved2,
			Reserved3
		}

		/// <summary>
		/// Provides a list of the fields in the AckBLI type Origin Message.
		/// </summary>
		public enum OutAckBLIFieldIndices
		{
			/// <summary>
			/// AckNotes sits at position 6.
			/// </summary>
			RecType = 0,
			MsgID,
			ListType,
			ListItemCode,
			StatusCode,
			AckCode,
			AckNotes
		}

		/// <summary>
		/// Provides a list of the fields in the AckCancelJob type Origin Message.
		/// </summary>
		public enum OutAckCancelJobFieldIndices
		{
			/// <summary>
			/// This has the same layout as OutAckJobFieldIndices, so a change to one does not carry
			/// over to the other.
			/// </summary>
			RecType = 0,
			MsgID,
			ObjectID,
			StatusCode,
			AckCode,
			AckNotes
		}

		/// <summary>
		/// Provides a list of the fields in the AckJob type Origin Message.
		/// </summary>
		public enum OutAckJobFieldIndices
		{
			RecType = 0,
			MsgID,
			ObjectID,
			StatusCode,
			AckCode,
			AckNotes
		}

		/// <summary>
		/// Provides a list of fields in the CompleteJobDetails type Origin Message
		/// </summary>
		public enum OutCompleteJobDetailsFieldIndices
		{
			/// <summary>
			/// This record has no MsgID, so JobItemCode is at 2 and Reserved3 is at 12.
			/// </summary>
			RecType = 0,
			JobCode,
			JobItemCode,
			// NOTE: This next field is for tracking.  The Job (header) has one called " this.IAmFullyPopulated", but we need
			// a way of knowing if each job item was fully populated (depends on a ValidateRules option in jobstatus table).
			// Are they all 1? --> Header "IAmFullyPopulated" = 1, else "IAmFullyPopulated" = 0.
			Mandatory,
			MinValue,
			MaxValue,
			ValueType,
			TheValue,
			Notes,
			ValueChangedTime,
			Reserved1,
			Reserved2,
			Reserved3
		}

		/// <summary>
		/// Provides a list of fields for the CompleteJob type Origin Message.
		/// </summary>
		public enum OutCompleteJobFieldIndices
		{
			/// <summary>
			/// Positions run from 0 to 25, with ExtraInfo at 18, StartTime at 19 and Reserved3 at
			/// 25. Inserting a header field moves every later field.
			/// </summary>
			RecType = 0,
			MsgID,
			JobCode,
			StatusCode,
			StatusNotes,
			WorkType,			// header value (existing in 11.2.0, now optionally shown)
			FilledJobFlag,		// header value (existing in 11.2.0, now optionally shown)
			ProposedDate,		// header value (existing in 11.2.0, now optionally shown)
			TimeOfDay,			// header value (existing in 11.2.0, now optionally shown)
			ProjectNo,			// header value (existing in 11.2.0, now optionally shown)
			SubProjectNo,		// header value (existing in 11.2.0, now optionally shown)
			DeveloperName,		// header value (existing in 11.2.0, now optionally shown)
			SiteAddress1,		// header value (existing in 11.2.0, now optionally shown)
			SiteAddress2,		// header value (existing in 11.2.0, now optionally shown)
			PlotNo,				// header value (existing in 11.2.0, now optionally shown)
			MeterPointReference,// header value (existing in 11.2.0, now optionally shown)
			TASAddress1,		// header value (existing in 11.2.0, now optionally shown)
			TASAddress2,		// header value (existing in 11.2.0, now optionally shown)
			ExtraInfo,			// header value (existing in 11.2.0, now optionally shown)
			StartTime,
			FinishTime,
			GPSDetails,
			Username,
			Reserved1,
			Reserved2,
			Reserved3
		}

		/// <summary>
		/// Provides a list of the fields for the GenAck type Origin Message.
		/// </summary>
		public enum OutGenAckFieldIndices
		{
			/// <summary>
			/// ObjectID is at 2 and AckNotes is at 4, with no StatusCode field.
			/// </summary>
			RecType = 0,
			MsgID,
			ObjectID,
			AckCode,
			AckNotes
		}

		/// <summary>
		/// Provides a list of the fields for the JobActionClosed type Origin Message.
		/// </summary>
		public enum OutJobActionClosedFieldIndices
		{
			RecType = 0,
			MsgID,
			ActionReference,
			ClosureDetails,
			DateClosed,
			Signature,
			Photograph,
			Username,
			GPSDetails,
			Reserved1,
			Reserved2,
			Reserved3
		}

		/// <summary>
		/// Provides a list of the fields for the JobActionRaised type Origin Message.
		/// </summary>
		public enum OutJobActionRaisedFieldIndices
		{
			/// <summary>
			/// Unlike the other outgoing layouts, this one has no Username, GPSDetails or Reserved
			/// fields, and NonconfReqdDate is last at 12.
			/// </summary>
			RecType = 0,
			MsgID,
			ActionReference,
			JobReference,
			JobDetailNo,
			Priority,
			ActionReason,
			DateRaised,
			ActionRequired,
			Photograph,
			NonconfCause,
			NonconfResp,
			NonconfReqdDate 
		}

		/// <summary>
		/// Provides a list of the fields for the AckList/WorkflowStatusChange type Origin Message.
		/// </summary>
		public enum OutWorkflowStatusChangeFieldIndices
		{
			/// <summary>
			/// Reserved3 sits at position 12.
			/// </summary>
			RecType = 0,
			MsgID,
			ObjReference,
			Stream,
			OldStatus,
			NewStatus,
			ChangeTime,
			ExtraInfo,
			Username,
			GPSDetails,
			Reserved1,
			Reserved2,
			Reserved3 
		}

		#endregion


		public enum ListMessageVersion
		{
			/// <summary>
			/// The numbering runs Initial = 0, V01 = 1 and V02 = 2, so a new version goes at the
			/// end.
			/// </summary>
			Initial = 0,
			V01,
			V02
		}

	}
}
