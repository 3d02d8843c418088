/*
 * Key names for the Intent extras that screens pass between each other. Each value equals its
 * field name. The sending and the receiving activity must use the same constant, or the extra is
 * not found.
 */
namespace Origin.iJob2
{
	public class IntentNames
	{
		// Intent data structure constants
		public const string JobCode = "JobCode";
		/// <summary>
		/// JobDetailIndex and NextJobDetailIndex are separate keys, so one intent can carry both
		/// positions.
		/// </summary>
		public const string JobDetailIndex = "JobDetailIndex";
		public const string JobSummaryMode = "JobSummaryMode";
		public const string CurrentListIndex = "CurrentListIndex";
		public const string SelectedGroupID = "SelectedGroupID";
		public const string SelectedGroupFirstVisibleDetailID = "SelectedGroupFirstVisibleDetailID";
		public const string SelectedGroupDescription = "SelectedGroupDescription";
		public const string SelectedDate = "SelectedDate";
		public const string SelectedProjectNo = "SelectedProjectNo";
		public const string SelectedWorkType = "SelectedWorkType";
		public const string SelectedJobCode = "SelectedJobCode";
		public const string JobActionCode = "JobActionCode";
		public const string NewJobAction = "NewJobAction";
		/// <summary>
		/// PreviousActivity and NextActivity carry UI.AppActivity values stored as ints.
		/// </summary>
		public const string PreviousActivity = "PreviousActivity";
		public const string NextActivity = "NextActivity";
		public const string NextJobDetailIndex = "NextJobDetailIndex";
		public const string EndOfDetails = "EndOfDetails";
		public const string ClearAnswer = "ClearAnswer";
		public const string JobActionSummaryMode = "JobActionSummaryMode";
		public const string PhotoTypePressed = "PhotoTypePressed";
		public const string SelectedPhotoFilename = "SelectedPhotoFilename";
		public const string DeviceConnectStatus = "DeviceConnectStatus";
	}
}
