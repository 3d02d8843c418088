/*
 * Holds the shared constants and small value types of the model layer. DefaultSettings gives
 * fallback values and SettingNames gives the text keys they are stored under; the two are mostly
 * paired by member name, though several pairs differ (StartJob and StartJobFunctionality,
 * LoginType and LoginMode, DeviceConnectStatus and DeviceConnectState). Some keys have no default,
 * and BarcodeScanner has a default but no key. Both structs hold only const members, so they carry
 * no instance state and act purely as named groups. Because C# inlines const values into every
 * assembly that reads them, changing a value here only takes effect in code that is recompiled.
 */
namespace Origin.iJob2.Model
{
    using System;

    /// <summary>
    /// Each constant here is the fallback used when no value is stored under the matching key in
    /// SettingNames.
    /// </summary>
    public struct DefaultSettings
    {
        /// <summary>
        /// An absolute path with a leading backslash, so it does not depend on the current
        /// directory.
        /// </summary>
        public const string LogFile = @"\Program Files\iJob2\iJob2log.txt";

        // iJobSettings
        public const iJob2Settings.AbortStepRequired AbortSigRequired = iJob2Settings.AbortStepRequired.Off;
        /// <summary>
        /// False means that, by default, mandatory items are not forced.
        /// </summary>
        public const bool ForceMandatoryItems = false;
        public const bool CreateNewJobs = true;
        /// <summary>
        /// Maximum photo size used when no MaxPhotoSize setting is stored.
        /// </summary>
        public const int MaxPhotoSize = 120000;
        public const bool CAFunctionality = true;
        public const bool StartJobFunctionality = false;
        public const bool AbortJobFunctionality = true;
        public const bool DeleteRaisedJobs = false;
        /// <summary>
        /// Changing this number changes the default for every device that has no
        /// JobInfoScreensToShow value stored.
        /// </summary>
        public const int JobInfoScreensToShow = 7;
        /// <summary>
        /// Fraction of a day: 0.5 gives a housekeeping run every 12 hours.
        /// </summary>
        public const double HousekeepingInterval = 0.5; // half day
        public const int DeleteOldJobsPeriod = 10; // days
        public const string CompleteJobMsgIDPrefix = "$$TEMPLATE";
        /// <summary>
        /// The matching key is spelled DelaySendJob, with the words in a different order.
        /// </summary>
        public const bool DelayJobSend = false;
        /// <summary>
        /// Pairs with DelayJobSend; its stored key is DelaySendJobLimit.
        /// </summary>
        public const int DelayJobSendLimit = 0;
        /// <summary>
        /// The default method is ConstantString, so CompleteJobMsgIDExpression only matters where
        /// the stored method has been changed.
        /// </summary>
        public const iJob2Settings.CompleteJobMsgIDMethod CompleteJobMsgIDMethod = iJob2Settings.CompleteJobMsgIDMethod.ConstantString;
        /// <summary>
        /// Used only with the expression method; the group captures everything before the last
        /// hyphen, e.g. "AB-12-3" gives "AB-12".
        /// </summary>
        public const string CompleteJobMsgIDExpression = @"(.*)-.*";
        /// <summary>
        /// This field name matches its key, DeleteOpenActions, exactly.
        /// </summary>
        public const bool DeleteOpenActions = true;
        public const iJob2Settings.CompleteJobMessageVersion CompleteJobMessageVersion = iJob2Settings.CompleteJobMessageVersion.V03;
        public const iJob2Settings.AbortJobMessageVersion AbortJobMessageVersion = iJob2Settings.AbortJobMessageVersion.Initial;
        public const iJob2Settings.JobActionClosedMessageVersion JobActionClosedMessageVersion = iJob2Settings.JobActionClosedMessageVersion.Initial;

        // iJob2Settings
        public const int BarcodeScanner = 1;
        public const int GPSComPortNumber = 6;
        /// <summary>
        /// Declared as long rather than int, so a reader that expects an int needs a cast.
        /// </summary>
        public const long GPSComPortBaudRate = 4800L;

        // PortalSettings
        public const bool CancelledJobsMustExist = false;
        /// <summary>
        /// This field name matches its key, AcknowledgeCJAs, exactly.
        /// </summary>
        public const bool AcknowledgeCJAs = true;
        public const string UserPrefs = "0,0,1";
        public const bool DeleteOldPhotos = true;
        public const int DeleteOldPhotosThreshold = 100;
        public const bool UsingNCCauses = false;
        public const bool UsingNCResps = false;
        public const bool UsingNCReqdDate = false;
        public const bool NUQEnabled = false;
        public const bool NUQShowMessage = true;
        /// <summary>
        /// Defaults to the CompleteJob member of iJob2Settings.NUQNavBehaviour, and NUQEnabled
        /// defaults to false.
        /// </summary>
        public const iJob2Settings.NUQNavBehaviour NUQNavBehaviour = iJob2Settings.NUQNavBehaviour.CompleteJob;
        public const iJob2Settings.RaiseJobActionMode RaiseJobActionMode = iJob2Settings.RaiseJobActionMode.Automatic;
        /// <summary>
        /// Its stored key is LoginType, not LoginMode.
        /// </summary>
        public const iJob2Settings.LoginMode LoginMode = iJob2Settings.LoginMode.None;
        /// <summary>
        /// TimeSpan format d.hh:mm:ss, so this is one day.
        /// </summary>
        public const string LoginTimeout = "1.00:00:00"; // d.hh:mm:ss
        public const string SecurityWSURL = @"http://apps.vendor.example/CP/Origin.GenLib.WebService.Security/SecurityFacade.asmx";
        public const string BusProcWSURL = @"http://apps.vendor.example/CP/iJob2BPLCCompactWebService/iJob2BPLCCompact.asmx";
        public const string PortalINIFile = @"Program Files\PortalWinCE\LauncherIni.txt";
        /// <summary>
        /// An empty ClientID means no client identifier is configured.
        /// </summary>
        public const string ClientID = ""; // used to uniquely identify client in WebService calls
        /// <summary>
        /// TimeWSURL and TimeWSPassword sit beside this setting.
        /// </summary>
        public const iJob2Settings.TimeSyncMode TimeSyncMode = iJob2Settings.TimeSyncMode.None;
        public const string TimeWSURL = @"http://clock.vendor.example/Origin.GenLib.WebLib.TimeService/TimeService.asmx";
        public const string TimeWSPassword = "<TIME_SERVICE_PASSWORD>";
        public const string EnforcedTimeZone = @"GMT,British Summer Time,0,0,-60,5,0,1,0,0,3,0,0,5,0,2,0,0,10,0,0";
        /// <summary>
        /// The abort photo defaults to Off, the same as the abort signature, while abort notes
        /// default to Optional.
        /// </summary>
        public const iJob2Settings.AbortStepRequired AbortPhotoRequired = iJob2Settings.AbortStepRequired.Off;
        public const string DocumentCacheFolder = @"\Storage Card\iJob2Documents";
        /// <summary>
        /// Used when the DocumentCacheFolder location cannot be used.
        /// </summary>
        public const string DocumentCacheBackupFolder = @"\Program Files\iJob2\iJob2Documents"; // if DocumentCacheFolder has problems then use this
        public const int DocumentExpiryPeriod = 30;                 // number of days
        /// <summary>
        /// A value of 0 means no delay is added by default.
        /// </summary>
        public const int FTPResponseDelay = 0;                      // seconds
        public const bool JobStatusWorkflow = false;
        public const bool AllowBrowsePhotos = true;
        public const string GPSDataFile = @"\Program Files\TaskScheduler\Output\data1.txt";
        /// <summary>
        /// Under TimeSpan.Parse, a string with no day part is read as hours, minutes and seconds,
        /// so this is five minutes (300 seconds).
        /// </summary>
        public const string GPSAgeThreshold = "00:05:00";           // hh:mm:ss
        public const bool ShowPhotoPreview = true;
        public const bool ApplyJSWorkflowToTemplateJobs = true;
        public const string SystemsWSURL = @"http://auth.vendor.example/DeviceLogin/SystemsFacade.asmx";
        /// <summary>
        /// Optional here differs from the Off defaults for the abort signature and photo.
        /// </summary>
        public const iJob2Settings.AbortStepRequired AbortNotesRequired = iJob2Settings.AbortStepRequired.Optional;

        /// <summary>
        /// Photos larger than 1024 x 768 are resized to fit; the stored keys are PhotoResizeWidth
        /// and PhotoResizeHeight.
        /// </summary>
        public const int PhotoMaxWidth = 1024;
        /// <summary>
        /// Both the resize limit (1024 x 768) and the thumbnail size (640 x 480) have a 4:3 ratio.
        /// </summary>
        public const int PhotoMaxHeight = 768;

        public const int PhotoResizeQuality = 90;
        /// <summary>
        /// Stored under PhotoThumbnailWidth, matching the field name, unlike the resize pair.
        /// </summary>
        public const int PhotoThumbnailWidth = 640;
        public const int PhotoThumbnailHeight = 480;
        public const string PortalDestination = "";
        // None pocket app specific settings below...
        // Portal variables
        public const double RegularConnectIntervalMin = 25;
        /// <summary>
        /// Stored under IMSWorkInterval, without the Sec suffix.
        /// </summary>
        public const int IMSWorkIntervalSec = 5;
        /// <summary>
        /// Portal timeout grows with record count: base 900 plus 60 per record, so 10 records give
        /// 1500 seconds (25 minutes).
        /// </summary>
        public const int PortalTimeoutBaseSec = 900;
        public const int PortalTimeoutPerRecordSec = 60;
        // Job info & homescreen
        public const bool ShowJobInfo = false;
        // Device Connect variables
        public const int CheckForUnsentJobsIntervalMin = 10;
        /// <summary>
        /// The all-zero GUID means no device ID has been assigned.
        /// </summary>
        public const string DeviceID = "00000000-0000-0000-0000-000000000000";
        public const string DeviceWSURL = "https://auth.vendor.example/DeviceService/DeviceService.asmx";
        /// <summary>
        /// Its stored key is DeviceConnectStatus, not DeviceConnectState.
        /// </summary>
        public const iJob2Settings.DeviceConnectStatus DeviceConnectState = iJob2Settings.DeviceConnectStatus.NotConnected;
        // Configure Screens settings
        public const bool ConfigureAutoNumbers = false;
        // Settings only available as Database INIs
        public const bool OnlyShowTodaysClosedJobs = false; // Default to false/0 to show all closed jobs
    }

    /// <summary>
    /// Idle is the first member and so has the value 0, which makes it the value of a new
    /// PhotoDialogState field that has not been set.
    /// </summary>
    public enum PhotoDialogState
    {
        Idle,
        CapturingPhoto,
        BrowsingToPhoto,
        ViewingPhoto,
    }

    /// <summary>
    /// Signature has the value 0, so it is the default SketchType.
    /// </summary>
    public enum SketchType
    {
        Signature,
        Sketch,
    }

    /// <summary>
    /// The four named modes take the implicit values 0 to 3 in declaration order; inserting a
    /// member before others changes their integer values.
    /// </summary>
    public enum DiaryViewMode
    {
        ByDate,
        ByDateAndProjectNo,
        ByDateProjectNoAndWorkType,
        ByProjectNo,
        /// <summary>
        /// Each alias has the same value as one of the four modes, so the alias and the mode
        /// compare equal; with duplicate values, Enum.ToString may return either name.
        /// </summary>
        DateJobsPNsPNWTs = ByDate, DatePNsPNWTsJobs = ByDateAndProjectNo, PNPNWTsDateJobs = ByDateProjectNoAndWorkType, PNDateJobsPNWTs = ByProjectNo
    }

    /// <summary>
    /// ProposedDateExactMatch has the value 0, so it is what an unset DeleteJobCriteria holds.
    /// </summary>
    public enum DeleteJobCriteria
    {
        ProposedDateExactMatch,
        ProjectNoExactMatch,
        ProjectNoWorkTypeExactMatch,
        OldAndHKIncluded,
    }

    /// <summary>
    /// Key names under which each setting is stored; changing a value makes settings stored under
    /// the old key unreadable.
    /// </summary>
    public struct SettingNames
    {
        /// <summary>
        /// Each key value here is spelled the same as its member name, so renaming a member without
        /// its value keeps stored data readable.
        /// </summary>
        public const string LogFile = "LogFile";

        // iJobSettings
        public const string AbortSigRequired = "AbortSigRequired";
        public const string CreateNewJobs = "CreateNewJobs";
        public const string ForceMandatoryItems = "ForceMandatoryItems";
        public const string MaxPhotoSize = "MaxPhotoSize";
        public const string CAFunctionality = "CAFunctionality";
        /// <summary>
        /// The matching default is StartJobFunctionality.
        /// </summary>
        public const string StartJob = "StartJob";
        /// <summary>
        /// The matching default is AbortJobFunctionality.
        /// </summary>
        public const string AbortJob = "AbortJob";
        public const string DeleteRaisedJobs = "DeleteRaisedJobs";
        public const string JobInfoScreensToShow = "JobInfoScreensToShow";
        public const string HousekeepingInterval = "HousekeepingInterval";
        public const string DeleteOldJobsPeriod = "DeleteOldJobsPeriod";
        /// <summary>
        /// Has no default in DefaultSettings, so a reader must handle the key being absent.
        /// </summary>
        public const string NextHousekeepingTime = "NextHousekeepingTime";
        public const string DelaySendJob = "DelaySendJob";
        public const string DelaySendJobLimit = "DelaySendJobLimit";
        public const string DeleteOpenActions = "DeleteOpenActions";
        /// <summary>
        /// The six JobRef and JobActionRef keys have no defaults in DefaultSettings.
        /// </summary>
        public const string JobRefPrefix = "JobRefPrefix";
        public const string JobRefPadding = "JobRefPadding";
        public const string JobRefNextNumber = "JobRefNextNumber";
        public const string JobActionRefPrefix = "JobActionRefPrefix";
        public const string JobActionRefPadding = "JobActionRefPadding";
        public const string JobActionRefNextNumber = "JobActionRefNextNumber";
        public const string CompleteJobMsgIDMethod = "CompleteJobMsgIDMethod";
        public const string CompleteJobMsgIDPrefix = "CompleteJobMsgIDPrefix";
        public const string CompleteJobMsgIDExpression = "CompleteJobMsgIDExpression";
        /// <summary>
        /// The matching default is the V03 member of iJob2Settings.CompleteJobMessageVersion.
        /// </summary>
        public const string CompleteJobMessageVersion = "CompleteJobMessageVersion";

        // iJob2Settings
        public const string GPSComPortNumber = "GPSComPortNumber";
        /// <summary>
        /// There is no key for the BarcodeScanner default.
        /// </summary>
        public const string GPSComPortBaudRate = "GPSComPortBaudRate";

        // PortalSettings
        public const string CancelledJobsMustExist = "CancelledJobsMustExist";
        public const string AcknowledgeCJAs = "AcknowledgeCJAs";
        public const string UserPrefs = "UserPrefs";
        public const string DeleteOldPhotos = "DeleteOldPhotos";
        /// <summary>
        /// Stored key for the DeleteOldPhotosThreshold default, despite the differing name.
        /// </summary>
        public const string DeleteOldPhotosLimit = "DeleteOldPhotosLimit";
        public const string UsingNCCauses = "UsingNCCauses";
        public const string UsingNCResps = "UsingNCResps";
        public const string UsingNCReqdDate = "UsingNCReqdDate";
        public const string NUQEnabled = "NUQEnabled";
        public const string NUQShowMessage = "NUQShowMessage";
        public const string NUQNavBehaviour = "NUQNavBehaviour";
        public const string RaiseJobActionMode = "RaiseJobActionMode";
        /// <summary>
        /// Stored key for the LoginMode default.
        /// </summary>
        public const string LoginType = "LoginType";
        public const string LoginTimeout = "LoginTimeout";
        public const string SecurityWSURL = "SecurityWSURL";
        /// <summary>
        /// Stored key for the BusProcWSURL default.
        /// </summary>
        public const string BusinessProcessWSURL = "BusinessProcessWSURL";
        public const string PortalINIFile = "PortalINIFile";
        public const string ClientID = "ClientID";
        public const string AbortJobMessageVersion = "AbortJobMessageVersion";
        public const string JobActionClosedMessageVersion = "JobActionClosedMessageVersion";
        public const string TimeSyncMode = "TimeSyncMode";
        public const string TimeWSURL = "TimeWSURL";
        public const string TimeWSPassword = "TimeWSPassword";
        public const string EnforcedTimeZone = "EnforcedTimeZone";
        public const string AbortPhotoRequired = "AbortPhotoRequired";
        public const string DocumentCacheFolder = "DocumentCacheFolder";
        public const string DocumentCacheBackupFolder = "DocumentCacheBackupFolder";
        public const string DocumentExpiryPeriod = "DocumentExpiryPeriod";
        public const string FTPResponseDelay = "FTPResponseDelay";
        public const string JobStatusWorkflow = "JobStatusWorkflow";
        public const string AllowBrowsePhotos = "AllowBrowsePhotos";
        public const string GPSDataFile = "GPSDataFile";
        public const string GPSAgeThreshold = "GPSAgeThreshold";
        public const string ShowPhotoPreview = "ShowPhotoPreview";
        public const string ApplyJSWorkflowToTemplateJobs = "ApplyJSWorkflowToTemplateJobs";
        public const string SystemsWSURL = "SystemsWSURL";
        public const string AbortNotesRequired = "AbortNotesRequired";
        /// <summary>
        /// The default is held in DefaultSettings.PhotoMaxWidth, whose name differs from this key.
        /// </summary>
        public const string PhotoResizeWidth = "PhotoResizeWidth";
        /// <summary>
        /// The default is held in DefaultSettings.PhotoMaxHeight.
        /// </summary>
        public const string PhotoResizeHeight = "PhotoResizeHeight";
        public const string PhotoResizeQuality = "PhotoResizeQuality";
        public const string PhotoThumbnailWidth = "PhotoThumbnailWidth";
        public const string PhotoThumbnailHeight = "PhotoThumbnailHeight";
        public const string PortalDestination = "PortalDestination";
        // None Pocket app specific settings below...
        // Portal variables
        public const string RegularConnectInterval = "RegularConnectInterval";
        /// <summary>
        /// The default field is IMSWorkIntervalSec, which is in seconds.
        /// </summary>
        public const string IMSWorkInterval = "IMSWorkInterval";
        /// <summary>
        /// The default field is PortalTimeoutBaseSec; together with the per-record key, it feeds
        /// the timeout sum worked out at that default.
        /// </summary>
        public const string PortalTimeoutBase = "PortalTimeoutBase";
        public const string PortalTimeoutPerRecord = "PortalTimeoutPerRecord";
        // Job info & homescreen
        public const string ShowJobInfo = "ShowJobInfo";
        // Device Connect variables
        public const string CheckForUnsentJobsInterval = "CheckForUnsentJobsInterval";
        /// <summary>
        /// The default field is DeviceConnectState.
        /// </summary>
        public const string DeviceConnectStatus = "DeviceConnectStatus";
        // Configure Screens settings
        public const string ConfigureAutoNumbers = "ConfigureAutoNumbers";
        /// <summary>
        /// Listed in the defaults as a setting available only as a database INI.
        /// </summary>
        public const string OnlyShowTodaysClosedJobs = "OnlyShowTodaysClosedJobs";
        /// <summary>
        /// ShowJobInfo1 to ShowJobInfo3 have no defaults in DefaultSettings.
        /// </summary>
        public const string ShowJobInfo1 = "ShowJobInfo1";
        public const string ShowJobInfo2 = "ShowJobInfo2";
        public const string ShowJobInfo3 = "ShowJobInfo3";
        public const string DeviceID = "DeviceID";
        public const string DeviceWSURL = "DeviceWSURL";
        /// <summary>
        /// Field settings come in D, R and E triples per job field; keep all three in step when
        /// adding a field.
        /// </summary>
        public const string FSJobCodeD = "FSJobCodeD";
        public const string FSJobCodeR = "FSJobCodeR";
        public const string FSJobCodeE = "FSJobCodeE";
        public const string FSWorkTypeD = "FSWorkTypeD";
        public const string FSWorkTypeR = "FSWorkTypeR";
        public const string FSWorkTypeE = "FSWorkTypeE";
        public const string FSProposedDateD = "FSProposedDateD";
        public const string FSProposedDateR = "FSProposedDateR";
        public const string FSProposedDateE = "FSProposedDateE";
        public const string FSTimeOfDayD = "FSTimeOfDayD";
        public const string FSTimeOfDayR = "FSTimeOfDayR";
        public const string FSTimeOfDayE = "FSTimeOfDayE";
        public const string FSProjectNoD = "FSProjectNoD";
        public const string FSProjectNoR = "FSProjectNoR";
        public const string FSProjectNoE = "FSProjectNoE";
        public const string FSSubProjectNoD = "FSSubProjectNoD";
        public const string FSSubProjectNoR = "FSSubProjectNoR";
        public const string FSSubProjectNoE = "FSSubProjectNoE";
        public const string FSDeveloperNameD = "FSDeveloperNameD";
        public const string FSDeveloperNameR = "FSDeveloperNameR";
        public const string FSDeveloperNameE = "FSDeveloperNameE";
        public const string FSSiteAddress1D = "FSSiteAddress1D";
        public const string FSSiteAddress1R = "FSSiteAddress1R";
        public const string FSSiteAddress1E = "FSSiteAddress1E";
        public const string FSSiteAddress2D = "FSSiteAddress2D";
        public const string FSSiteAddress2R = "FSSiteAddress2R";
        public const string FSSiteAddress2E = "FSSiteAddress2E";
        public const string FSHouseNameD = "FSHouseNameD";
        public const string FSHouseNameR = "FSHouseNameR";
        public const string FSHouseNameE = "FSHouseNameE";
        public const string FSAddress1D = "FSAddress1D";
        public const string FSAddress1R = "FSAddress1R";
        public const string FSAddress1E = "FSAddress1E";
        public const string FSAddress2D = "FSAddress2D";
        public const string FSAddress2R = "FSAddress2R";
        public const string FSAddress2E = "FSAddress2E";
        public const string FSNotesD = "FSNotesD";
        public const string FSNotesR = "FSNotesR";
        public const string FSNotesE = "FSNotesE";
        /// <summary>
        /// Only one user field has a D, R and E triple.
        /// </summary>
        public const string FSUserField1D = "FSUserField1D";
        public const string FSUserField1R = "FSUserField1R";
        public const string FSUserField1E = "FSUserField1E";
    }

    /// <summary>
    /// Success has the value 0, so an unassigned MakeDefaultResult reads as Success; the other
    /// members name the reasons a default cannot be made.
    /// </summary>
    public enum MakeDefaultResult
    {
        Success,
        NoDefaultValue,
        ReadOnlyJobDetail,
        AutoDeleteWarning,
        InvalidDefaultValueForType,
    }

    /// <summary>
    /// OneToSix has the value 0 and is the default scale.
    /// </summary>
    public enum GPSPrecisionScale { OneToSix, OneToTwenty }

    public enum ListSelectionType { Single, Multiple }

    public enum ScreenResolution
    {
        Standard,
        VGA,
    }

    /// <summary>
    /// All has the value 0, so an unset PLNoOfPhotosMode is All rather than MostRecent.
    /// </summary>
    public enum PLNoOfPhotosMode { All, MostRecent }

    /// <summary>
    /// The four members take the implicit values 0 to 3 in declaration order.
    /// </summary>
    public enum PPIType
    {
        JobComplete,
        JobActionRaised,
        JobActionClosed,
        JobAbort,
    }

    /// <summary>
    /// Result codes where NoMore signals that nothing more remains rather than a failure.
    /// </summary>
    public enum GDIResult { Success, NoMore }

    /// <summary>
    /// Unknown has the value 0, so a DBVersionStatus that has not been set reads as Unknown rather
    /// than as any concrete outcome.
    /// </summary>
    public enum DBVersionStatus
    {
        Unknown,
        DatabaseCreated,
        DatabaseUpgraded,
        DatabaseIsMostRecent,
        /// <summary>
        /// DatabaseIsNewer means the stored database version is above the version this app expects.
        /// </summary>
        DatabaseIsNewer,
    }

    /// <summary>
    /// A struct with public mutable fields; its default instance has a null Caption and a null
    /// Message, and assigning it copies both references.
    /// </summary>
    public struct LowPrecisionArgs
    {
        public string Caption;
        public string Message;
    }

    /// <summary>
    /// A struct, so assignment copies all four fields, including Password, into the new variable; a
    /// default instance has every field null.
    /// </summary>
    public struct PortalSettings
    {
        public string Username;
        public string Password;
        public string Company;
        public string GatewayServerIP;
    }
}
