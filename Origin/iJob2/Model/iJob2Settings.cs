using System;
using System.Linq;

namespace Origin.iJob2.Model
{
	/// <summary>
	/// Holds the application settings of iJob2.
	/// All settings are public, for speed of access.
	/// </summary>
	public class iJob2Settings
	{
		// The maximum number of characters allowed in the CompleteJobMsgIDPrefix
		public static int MaxCompleteJobMsgIDPrefixLength = 20;
		
		/// <summary>
		/// Used to indicate the action being performed on a named setting.
		/// </summary>
		public enum SettingAction
		{
			UpdateValue = 0,
		}
		
		/// <summary>
		/// iJob2 stores the Login behaviour required.
		/// </summary>
		public enum LoginMode
		{
			/// <summary>
			/// No login required.
			/// </summary>
			None = 0,
			/// <summary>
			/// Login is silent.  The most recent login will be remembered and used next time.
			/// </summary>
			Silent = 1,
			/// <summary>
			/// User must login.  Username will be remembered.
			/// </summary>
			Prompt = 2,
		}
		// Default login username
		public const string DefaultLoginUsername = "NoLogin";

		/// <summary>
		/// Enumeration of the possible NUQ Navigation Behaviours.
		/// </summary>
		public enum NUQNavBehaviour
		{
			Stay = 0,
			Contents = 1,
			CompleteJob = 2,
		}
	
		/// <summary>
		/// Enumeration of the possible Raise Job Action Modes
		/// </summary>
		public enum RaiseJobActionMode
		{
			ManualAutomatic = 0,
			Manual = 1,
			Automatic = 2,
		}
	
		/// <summary>
		/// Enumeration of the possible Complete Job Msg ID Methods
		/// </summary>
		public enum CompleteJobMsgIDMethod
		{
			ConstantString = 0,
			VersionIDExpression = 1,
		}
	
		/// <summary>
		/// Enumeration of the possible Complete Job Message Versions
		/// </summary>
		public enum CompleteJobMessageVersion
		{
			Initial = 0,
			V01 = 1,
			V02 = 2,
			V03 = 3,
		}
	
		/// <summary>
		/// Enumeration of the possible Abort Step Required Flags Settings
		/// </summary>
		public enum AbortStepRequired
		{
			Off = 0,
			Optional = 1,
			Mandatory = 2,
		}

		/// <summary>
		/// Enumeration of the possible Abort Job Message Versions
		/// </summary>
		public enum AbortJobMessageVersion
		{
			Initial = 0,
			V01 = 1,
		}
	
		/// <summary>
		/// Enumeration of the possible Job Action Closed Message Versions
		/// </summary>
		public enum JobActionClosedMessageVersion
		{
			Initial = 0,
			V01 = 1,
		}
	
		/// <summary>
		/// Enumeration of the possible Time Sync Mode Settings
		/// </summary>
		public enum TimeSyncMode
		{
			None = 0,
			Startup = 1,
			Login = 2,
		}
	
		/// <summary>
		/// Enumeration of the possible Device Connect Status Settings
		/// </summary>
		public enum DeviceConnectStatus
		{
			NotConnected = 0,
			Connected = 1,
			Disconnected = 2,
		}
	
		// The Job Fields that can be configured.  The order here must match the order
		// of the JobFieldSettings
		private const int JobFieldSettingIndicesCount = 14;
		
		/// <summary>
		/// Each value is an index into jobFieldSettings; adding a field means raising
		/// JobFieldSettingIndicesCount and adding a default in LoadDefaultJobFieldSettings.
		/// </summary>
		public enum JobFieldSettingIndices
		{
			JobCode = 0,
			WorkType = 1,
			ProposedDate = 2,
			TimeOfDay = 3,
			ProjectNo = 4,
			SubProjectNo = 5,
			DeveloperName = 6,
			SiteAddress1 = 7,
			SiteAddress2 = 8,
			HouseName = 9,
			Address1 = 10,
			Address2 = 11,
			Notes = 12,
			UserField1 = 13
		}
	
		/// <summary>
		/// One entry for the setting of a Job Field
		/// </summary>
		public struct JobFieldSetting
		{
			public JobFieldSetting(string newFieldName, string newUserFieldName, bool newRequired, bool newAlwaysRequired, bool newEditable)
			{
				fieldName = newFieldName;
				userFieldName = newUserFieldName;
				required = newRequired;
				alwaysRequired = newAlwaysRequired;
				editable = newEditable;
			}
	
			private string fieldName;
			private string userFieldName;
			private bool required;
			private bool alwaysRequired;
			private bool editable;
	
			public string FieldName
			{
				get { return fieldName; }
				set { fieldName = value; }
			}
	
			public string UserFieldName
			{
				get { return userFieldName; }
				set { userFieldName = value; }
			}
	
			public bool Required
			{
				get { return required; }
				set { required = value; }
			}
	
			public bool AlwaysRequired
			{
				get { return alwaysRequired; }
				set { alwaysRequired = value; }
			}
	
			public bool Editable
			{
				get { return editable; }
				set { editable = value; }
			}
		}
		
		/// <summary>
		/// User-specific application settings stored in iJob2UserPreferences.ini.
		/// </summary>
		public struct UserPreferences
		{
			private DiaryViewMode diaryViewMode;
			private int jobDetailTitleNumber;
			private PLNoOfPhotosMode photoListNumber;
			
			public UserPreferences(DiaryViewMode newDiaryViewNumber, int newJobDetailTitleNumber, PLNoOfPhotosMode newPhotoListNumber)
			{
				diaryViewMode = newDiaryViewNumber;
				jobDetailTitleNumber = newJobDetailTitleNumber;
				photoListNumber = newPhotoListNumber;
			}

			public DiaryViewMode DiaryViewMode { get => diaryViewMode; set => diaryViewMode = value; }
			public int JobDetailTitleNumber { get => jobDetailTitleNumber; set => jobDetailTitleNumber = value; }
			public PLNoOfPhotosMode PhotoListNumber { get => photoListNumber; set => photoListNumber = value; }

			/// <summary>
			/// Writes the enums as numbers, for example "0,0,0"; SetUserPrefsFromString reads this
			/// order back.
			/// </summary>
			public string GetUserPrefsAsString()
			{
				return string.Join(",",
					((int)DiaryViewMode).ToString(),
					JobDetailTitleNumber.ToString(),
					((int)PhotoListNumber).ToString());
			}

			/// <summary>
			/// Expects exactly three comma-separated integers in the order written by
			/// GetUserPrefsAsString; null, empty, the wrong count or a non-integer returns false. A
			/// failure on the second or third field leaves earlier fields already changed.
			/// </summary>
			public bool SetUserPrefsFromString(string strUserPrefs)
			{
				if (strUserPrefs == null || strUserPrefs == "") 
				{
					return false;
				}
				string [] prefArray = strUserPrefs.Split(',');
				if (prefArray.Length != 3)
				{
					return false;
				}
				try 
				{
					// Casting does not check range, so a number naming no DiaryViewMode member is
					// stored as it is.
					DiaryViewMode = (DiaryViewMode)int.Parse(prefArray[0]);
					JobDetailTitleNumber = int.Parse(prefArray[1]);
					PhotoListNumber = (PLNoOfPhotosMode)int.Parse(prefArray[2]);
				}
				catch
				{
					return false;
				}
				return true;
			}
			public static string GetUserPrefsAsString (UserPreferences userPrefs)
			{
				return userPrefs.GetUserPrefsAsString();
			}
			/// <summary>
			/// Starts from default(UserPreferences) and ignores the bool result, so bad input gives
			/// all-zero fields; for "1,2,3" each field takes its value.
			/// </summary>
			public static UserPreferences GetUserPrefsFromString (string strUserPrefs)
			{
				UserPreferences userPrefs = new UserPreferences();
				userPrefs.SetUserPrefsFromString(strUserPrefs);
				return userPrefs;
			}
		}
		
		/// <summary>
		/// Application settings stored in iJob2Settings.ini.
		/// </summary>
		public string appName;							// name of program
		public decimal appVersionNum;					// version number of program
		public bool debugLoggingOn;						// if true debug logging on else debug logging off
		public string portalDestination;				// which server to connect to (DEVELOPMENT, DEMO, FINAN or PRODUCTION)
		public double mRegularConnectInterval;			// the interval to time out the portal
		public int sIMSWorkInterval;					// the interval to time out the work
		public int sPortalTimeoutBase;					// the base value for calculating time out times
		public int sPortalTimeoutPerRecord;				// the extra value for calculating time out times
		public int mCheckForUnsentJobsInterval;			// the interval between checking for unsent jobs (in milliseconds)
		public string logFile;							// file name to store logging events in
		public AbortStepRequired abortSigRequired;		// setting for whether the abort signature step is off/optional/mandatory
		public bool createNewJobs;						// whether created jobs from template jobs
		public bool forceMandatoryItems;				// whether to force the user to provide values for Mandatory setup items
		public int maxPhotoSize;						// maximum file size in KB of photos
		public bool caFunctionality;					// whether claims adjustment functionality is turned on
		public bool startJob;							// whether to show start job menu item and raise a starting job fire/condition
		public bool abortJob;							// whether to show abort job menu item and raise a aborting job fire/condition
		public bool deleteRaisedJobs;					// whether to automatically delete raised jobs after an abort/start job has been raised
		public JobFieldSetting[] jobFieldSettings;		// settings for Job Fields
		public int showJobInfoScreens;					// bitfield, Job Info screens to show, bit 0 = first screen, bit 1 = second screen, bit 2 = third screen
		public DateTime nextHousekeepingTime;			// the time after which the application should start running housekeeping
		public double housekeepingInterval;				// the interval between running housekeeping (in hours)
		public int deleteOldJobsPeriod;					// interval to delete old jobs (in days)
		public string completeJobMsgIDPrefix;			// prefix to the message id for the Complete Job message
		public string completeJobMsgIDExpression;		// expression producing the name of the version to use as the message id for the Complete Job message
		public CompleteJobMsgIDMethod completeJobMsgIDMethod; // Whether to use a constant prefix (in completeJobMsgIDPrefix) or an expression

		public bool delaySendJob;						// Whether to delay sending EndJob messages to the Portal
		public int delaySendJobLimit;					// The maximum number of human days to delay sending completed jobs

		public bool deleteOpenActions;					// Whether to delete open actions after sending

		public CompleteJobMessageVersion completeJobMessageVersion; // The version of the Complete Job System Message to send
		public AbortJobMessageVersion abortJobMessageVersion; // The version of the Abort Job System Message to send
		public JobActionClosedMessageVersion jobActionClosedMessageVersion; // The version of the Job Action Closed System Message to send
		public int gpsComPortNumber;					// The COM port number that the GPS device is connected to
		public long gpsComPortBaudRate;					// The baud rate of the GPS COM port
		public bool cancelledJobsMustExist;				// Treat cancelled jobs as if they are raised by default
		public bool acknowledgeCJAs;					// send back acks for cancelled job actions
		public bool deleteOldPhotos;					// whether to automatically delete old photos or not
		public int deleteOldPhotosThreshold;			// number of days of photos to keep
		public bool usingNCCauses;						// whether the client is using nonconformance cause flags
		public bool usingNCResps;						// whether the client is using nonconformance responsibility flags
		public bool usingNCReqdDate;					// whether the client is using nonconformance required date flags
		public bool nuqEnabled;							// whether not up to Qsal mode is turned on or off for job items
		public bool nuqShowMessage;						// whether to show a message box jobitem controls are changed to not up to Qsal
		public NUQNavBehaviour nuqNavBehaviour;			// the behaviour of the callback after an Accept/Cancel as part of NUQ
		public RaiseJobActionMode raiseJobActionMode;	// the manual/automatic mode for raising job actions
		public LoginMode loginMode;						// the login behaviour on starting iJob2
		public TimeSpan loginTimeout;					// the timeout interval since iJob2 was last active before a login is required
		public string securityWSURL;					// URL of Security server
		public string businessProcessWSURL;				// URL of the Business Process server
		public string portalINIFile;					// INI file to use for Portal destinations etc
		public string clientID;							// Used to specify a different client id to the default in the Portal INI file
		public TimeSyncMode timeSyncMode;				// Whether to sync with Portal Time Service
		public string timeWSURL;						// URL of Portal Time Service
		public string timeWSPassword;					// Password to access Portal Time Service
		public string enforcedTimeZone;					// Used only for simulation, to consider time to be in a specific timeZone no matter what the system time is set to
		public AbortStepRequired abortPhotoRequired;	// setting for whether the abort photo step is off/optional/mandatory
		public string documentCacheFolder;				// path to the permanent document cache folder
		public string documentCacheBackupFolder;		// path to the backup document cache folder
		public int documentExpiryPeriod;				// the time interval (in days) after which documents are no longer required and can be purged
		public int ftpResponseDelay;					// delay in milliseconds after the completion of an FTP operation before returning control to the caller
		public bool jobStatusWorkflow;					// Whether job status workflow is in effect
		public bool allowBrowsePhotos;					// Whether photos can be browsed from a folder or must be from the camera only
		public string gpsDataFile;						// The path to the file containing the latest GPS data from the GPSHandler COM app
		public TimeSpan gpsAgeThreshold;				// The maximum age of the GPS data file that is valid for synchronisation
		public bool showPhotoPreview;					// Whether to show the preview screen after a photo has been taken
		public bool applyJSWorkflowToTemplateJobs;		// Whether Job Status Workflow should be applied to template jobs
		public string systemsWSURL;						// URL of the Systems WS. Used for sending tech comments to Portal.
		public AbortStepRequired abortNotesRequired;	// setting for whether the abort notes step is off/optional/mandatory
		public int PhotoMaxWidth;						// recommended maximum width of photos when resizing
		public int PhotoMaxHeight;						// recommended maximum height of photos when resizing
		public int photoResizeQuality;					// max quality of jpeg preview to save (1 to 100)
		public int photoThumbnailWidth;					// recommended maximum width of thumbnails
		public int photoThumbnailHeight;				// recommended maximum height of thumbnails
		public bool showJobInfo;						// True iff the Job Info should be disaplyed before any other screens
		public Guid deviceID;							// The unique ID number for the iJob2 instance
		public string deviceWSURL;						// URL of the Android Device WS. Used for linking devices in the system.
		public DeviceConnectStatus deviceConnectStatus;	// The current status of the device wrt the Portal Control Device entity
		public bool configureAutoNumbers;				// true to configure auto numbers on start-up from the settings file
		public bool onlyShowTodaysClosedJobs;			// true to filter closed jobs for Today or later, false otherwise

		public UserPreferences userPreferences;			// user preferences 
		public AutoNumber jobRefSettings;				// job ref auto number settings
		public AutoNumber jobActionRefSettings;			// job action ref auto number settings

		// attributes that are not settings from the ini file
		public PortalSettings portalSettings;			// portalSettings in use

		/// <summary>
		/// Constructor.
		/// </summary>
		public iJob2Settings()
		{
			// The array length must equal the number of JobFieldSettingIndices members, because
			// each member's value is used as an array index.
			jobFieldSettings = new JobFieldSetting[JobFieldSettingIndicesCount];
			LoadDefaultJobFieldSettings();
			LoadDefaultUserPreferences();
			jobRefSettings = new AutoNumber();
			jobActionRefSettings = new AutoNumber();
			SetLastError("");
		}
		
		/// <summary>
		/// Returns a copy of this object, with its own copy of the job field settings.
		/// </summary>
		public object Clone ()
		{
			// MemberwiseClone shares reference members such as jobRefSettings,
			// jobActionRefSettings and portalSettings with the original; only the job field array
			// gets its own copy, and since JobFieldSetting is a struct, its elements are copied
			// too.
			iJob2Settings theClone = (iJob2Settings)this.MemberwiseClone();
			theClone.jobFieldSettings = (JobFieldSetting[])jobFieldSettings.Clone();
			return theClone;
		}

		/// <summary>
		/// Sets the member jobFieldSettings to the defaults. 
		/// </summary>
		public void LoadDefaultJobFieldSettings()
		{
			// FieldName is the enum member's name; UserFieldName is the label shown and may be
			// replaced by an FS...D setting.
			jobFieldSettings[(int)JobFieldSettingIndices.JobCode] = new JobFieldSetting(JobFieldSettingIndices.JobCode.ToString(), "Job No", true, true, false);
			jobFieldSettings[(int)JobFieldSettingIndices.WorkType] = new JobFieldSetting(JobFieldSettingIndices.WorkType.ToString(), "Work Type", false, false, false);
			jobFieldSettings[(int)JobFieldSettingIndices.ProposedDate] = new JobFieldSetting(JobFieldSettingIndices.ProposedDate.ToString(), "Start Date", true, true, true);
			jobFieldSettings[(int)JobFieldSettingIndices.TimeOfDay] = new JobFieldSetting(JobFieldSettingIndices.TimeOfDay.ToString(), "Time Of Day", false, false, false);
			jobFieldSettings[(int)JobFieldSettingIndices.ProjectNo] = new JobFieldSetting(JobFieldSettingIndices.ProjectNo.ToString(), "Project No", true, false, true);
			jobFieldSettings[(int)JobFieldSettingIndices.SubProjectNo] = new JobFieldSetting(JobFieldSettingIndices.SubProjectNo.ToString(), "SubProj. No", true, false, true);
			jobFieldSettings[(int)JobFieldSettingIndices.DeveloperName] = new JobFieldSetting(JobFieldSettingIndices.DeveloperName.ToString(), "Developer Name", false, false, false);
			jobFieldSettings[(int)JobFieldSettingIndices.SiteAddress1] = new JobFieldSetting(JobFieldSettingIndices.SiteAddress1.ToString(), "Site", true, false, true);
			jobFieldSettings[(int)JobFieldSettingIndices.SiteAddress2] = new JobFieldSetting(JobFieldSettingIndices.SiteAddress2.ToString(), "Address", true, false, true);
			jobFieldSettings[(int)JobFieldSettingIndices.HouseName] = new JobFieldSetting(JobFieldSettingIndices.HouseName.ToString(), "House No", false, false, false);
			jobFieldSettings[(int)JobFieldSettingIndices.Address1] = new JobFieldSetting(JobFieldSettingIndices.Address1.ToString(), "Address", false, false, false);
			jobFieldSettings[(int)JobFieldSettingIndices.Address2] = new JobFieldSetting(JobFieldSettingIndices.Address2.ToString(), "", false, false, false);
			jobFieldSettings[(int)JobFieldSettingIndices.Notes] = new JobFieldSetting(JobFieldSettingIndices.Notes.ToString(), "Notes", false, false, false);
			jobFieldSettings[(int)JobFieldSettingIndices.UserField1] = new JobFieldSetting(JobFieldSettingIndices.UserField1.ToString(), "MPR No", false, false, false);
		}

		/// <summary>
		/// Sets the member userPreferences to the defaults. 
		/// </summary>
		public void LoadDefaultUserPreferences()
		{
			userPreferences = new UserPreferences(DiaryViewMode.ByDate, 0, PLNoOfPhotosMode.MostRecent);
		}

		/// <summary>
		/// Returns true iff the Show Job Info screen at screenNo should be displayed.
		/// </summary>
		/// <param name="screenNo">index (0-based) of the screen number</param>
		/// <returns>true iff the Show Job Info screen at screenNo should be displayed</returns>
		public bool GetShowJobInfoScreen (int screenNo)
		{
			// Bit screenNo of the bitfield; screen 2 tests mask 4. Math.Pow returns a double, cast
			// back to int.
			if ((showJobInfoScreens & (int)Math.Pow(2,screenNo)) > 0)
				return true;
			else
				return false;
		}
		
		/// <summary>
		/// Sets whether the Show Job Info screen at screenNo should be displayed.
		/// </summary>
		/// <param name="screenNo">index (0-based) of the screen number</param>
		/// <param name="turnOn">True to display the screen</param>
		public void SetShowJobInfoScreen (int screenNo, bool turnOn)
		{
			// For screenNo 1, bitValue is 2; turning it off clears bit 1 and leaves the others.
			int bitValue = (int)Math.Pow(2,screenNo);
			if (turnOn) 
				showJobInfoScreens = showJobInfoScreens | bitValue;
			else
			{
				// XOR would set a bit that is already clear, so the bit is toggled only when it is
				// known to be on.
				if (GetShowJobInfoScreen(screenNo) == true) 
					showJobInfoScreens = showJobInfoScreens ^ bitValue;
			}
		}

		/// <summary>
		/// Throws an exception if the passed value is not a valid value of LoginMode
		/// </summary>
		/// <param name="strValue">the string value</param>
		/// <returns>the enum value</returns>
		public LoginMode LoginModeParse (string strValue)
		{
			try
			{
				// Enum.Parse ignores case and also accepts a numeric string, including numbers
				// that name no member, such as "7", which it returns as an undefined LoginMode.
				return (LoginMode)Enum.Parse(typeof(LoginMode), strValue, true);
			}
			catch (Exception e)
			{
				throw new Exception("Invalid LoginMode '" + strValue + "'", e);
			}
		}

		/// <summary>
		/// Throws an exception if the passed value is not a valid Abort Job Message Version
		/// </summary>
		/// <param name="strValue">the string value</param>
		/// <returns>the enum value</returns>
		/// <remarks>Converts the numeric equivalent, if appropriate, first</remarks>
		public AbortJobMessageVersion AbortJobMessageVersionParse (string strValue)
		{
			try
			{
				// Enum.Parse also accepts any integer string, so "5" yields an
				// AbortJobMessageVersion with no named member rather than an error.
				return (AbortJobMessageVersion)Enum.Parse(typeof(AbortJobMessageVersion), strValue, true);
			}
			catch (Exception e)
			{
				throw new Exception("Invalid AbortJobMessageVersion '" + strValue + "'", e);
			}
		}
	
		/// <summary>
		/// Throws an exception if the passed value is not a valid Job Action Closed Message Version
		/// </summary>
		/// <param name="strValue">the string value</param>
		/// <returns>the enum value</returns>
		/// <remarks>Converts the numeric equivalent, if appropriate, first</remarks>
		public JobActionClosedMessageVersion JobActionClosedMessageVersionParse (string strValue)
		{
			try
			{
				return (JobActionClosedMessageVersion)Enum.Parse(typeof(JobActionClosedMessageVersion), strValue, true);
			}
			catch (Exception e)
			{
				throw new Exception("Invalid JobActionClosedMessageVersion '" + strValue + "'", e);
			}
		}
	
		/// <summary>
		/// Throws an exception if the passed value is not a valid Time Sync Mode
		/// </summary>
		/// <param name="strValue">the string value</param>
		/// <returns>the enum value</returns>
		public static TimeSyncMode TimeSyncModeParse (string strValue)
		{
			try
			{
				return (TimeSyncMode)Enum.Parse(typeof(TimeSyncMode), strValue, true);
			}
			catch (Exception e)
			{
				throw new Exception("Invalid TimeSyncMode '" + strValue + "'", e);
			}
		}
		
		/// <summary>
		/// Throws an exception if the passed value is not a valid NUQNavBehaviour
		/// </summary>
		/// <param name="strValue">can be the number as a string or the name of the NUQNavBehaviour</param>
		/// <returns>the enum value</returns>
		public NUQNavBehaviour NUQNavBehaviourParse (string strValue)
		{
			// Matching is exact and case-sensitive, unlike the Enum.Parse based parsers, so "stay"
			// is rejected while "Stay" and "0" are accepted.
			switch (strValue)
			{
				case "0":
				case "Stay":
					return NUQNavBehaviour.Stay;
				case "1":
				case "Contents":
					return NUQNavBehaviour.Contents;
				case "2":
				case "CompleteJob":
					return NUQNavBehaviour.CompleteJob;
				default:
					throw new Exception("Invalid NUQNavBehaviour '" + strValue + "'");
			}
		}
		
		/// <summary>
		/// Throws an exception if the passed value is not a valid RaiseJobActionMode
		/// </summary>
		/// <param name="strValue">can be the number as a string or the name of the RaiseJobActionMode</param>
		/// <returns>the enum value</returns>
		public RaiseJobActionMode RaiseJobActionModeParse (string strValue)
		{
			switch (strValue)
			{
				case "0":
				case "ManualAutomatic":
					return RaiseJobActionMode.ManualAutomatic;
				case "1":
				case "Manual":
					return RaiseJobActionMode.Manual;
				case "2":
				case "Automatic":
					return RaiseJobActionMode.Automatic;
				default:
					throw new Exception("Invalid RaiseJobActionMode '" + strValue + "'");
			}
		}
	
		/// <summary>
		/// Throws an exception if the passed value is not a valid CompleteJobMsgIDMethod
		/// </summary>
		/// <param name="strValue">can be the number as a string or the name of the CompleteJobMsgIDMethod</param>
		/// <returns>the enum value</returns>
		public CompleteJobMsgIDMethod CompleteJobMsgIDMethodParse (string strValue)
		{
			switch (strValue)
			{
				case "0":
				case "ConstantString":
					return CompleteJobMsgIDMethod.ConstantString;
				case "1":
				case "VersionIDExpression":
					return CompleteJobMsgIDMethod.VersionIDExpression;
				default:
					throw new Exception("Invalid CompleteJobMsgIDMethod '" + strValue + "'");
			}
		}

		/// <summary>
		/// Throws an exception if the passed value is not a valid CompleteJobMessageVersion
		/// </summary>
		/// <param name="strValue">can be the number as a string or the name of the CompleteJobMessageVersion</param>
		/// <returns>the enum value</returns>
		public CompleteJobMessageVersion CompleteJobMessageVersionParse (string strValue)
		{
			switch (strValue)
			{
				case "Initial":
				case "0":
					return CompleteJobMessageVersion.Initial;
				case "V01":
				case "1":
					return CompleteJobMessageVersion.V01;
				case "V02":
				case "2":
					return CompleteJobMessageVersion.V02;
				case "V03":
				case "3":
					return CompleteJobMessageVersion.V03;
				default:
					throw new Exception("Invalid CompleteJobMessageVersion '" + strValue + "'");
			}
		}
	
		/// <summary>
		/// Throws an exception if the passed value is not a valid Abort Step Required Flags Setting
		/// </summary>
		/// <param name="strValue">can be the number as a string or the name of the Abort Required Flag Setting</param>
		/// <param name="trueValue">the enum value to use when a "true" string value is passed. Replaces "Optional".</param>
		/// <returns>the enum value</returns>
		public AbortStepRequired AbortStepRequiredParse (string strValue, AbortStepRequired trueValue)
		{
			// Matching is case-insensitive. "TRUE" gives the caller's trueValue, so old boolean
			// settings still load; "FALSE", "OFF" and "0" all give Off. A null strValue throws on
			// ToUpper and is rethrown by no handler here, so it reaches the caller's catch.
			switch (strValue.ToUpper())
			{
				case "TRUE":
					return trueValue;
				case "FALSE":
				case "OFF":
				case "0":
					return AbortStepRequired.Off;
				case "OPTIONAL":
				case "1":
					return AbortStepRequired.Optional;
				case "MANDATORY":
				case "2":
					return AbortStepRequired.Mandatory;
				default:
					throw new Exception("Invalid AbortStepRequired '" + strValue + "'");
			}
		}

		/// <summary>
		/// Throws an exception if the passed value is not a valid Device Connect Status Setting
		/// </summary>
		/// <param name="strValue">can be the number as a string or the name of the Device Connect Status
		/// into to be parsed as an enum constant</param>
		/// <returns>the enum constant</returns>
		public DeviceConnectStatus DeviceConnectStatusParse (string strValue)
		{
			switch (strValue.ToUpper())
			{
				case "0":
				case "NOTCONNECTED":
					return DeviceConnectStatus.NotConnected;
				case "1":
				case "CONNECTED":
					return DeviceConnectStatus.Connected;
				case "2":
				case "DISCONNECTED":
					return DeviceConnectStatus.Disconnected;
				default:
					throw new Exception("Invalid DeviceConnectStatus '" + strValue + "'");
			}
		}
	
		/// <summary>
		/// Performs the named setting action for the named setting
		/// </summary>
		/// <param name="settingAction">enum value for the setting action to perform</param>
		/// <param name="settingName">the name of the setting to update (in the form of a Property name)</param>
		/// <param name="settingValue">the new value to assign to the setting</param>
		/// <param name="ci">the CultureInfo to use for the numerical culture</param>
		/// <param name="settingUpdated">returns false where there is a reason not to perform the update</param>
		/// <param name="resultMessage">returns a message when there is a problem</param>
		/// <returns>true iff succeeded</returns>
		public bool DoSettingAction (SettingAction settingAction, string settingName, string settingValue, System.Globalization.CultureInfo ci, ref bool settingUpdated, ref string resultMessage)
		{
			// Every case below runs only for UpdateValue; any other action is logged and returns
			// false before a setting is touched.
			bool isNoChangerSetting = false;
			// Starts true and is set false only by the two downgrade refusals, so callers can tell
			// a refused value from a failed parse, which instead returns false.
			settingUpdated = true;
			try
			{
				// UpdateValue is the only action defined, so this check only turns away values
				// cast from other integers.
				if (settingAction == SettingAction.UpdateValue)
					isNoChangerSetting = true;
				else
				{
					SetLastError("DoSettingAction(): Unhandled setting action '" + settingAction.ToString() + "'");
					return false;
				}
				
				if (isNoChangerSetting)
				{
					switch (settingName)
					{
						// logging
						case "LogFile":						logFile = settingValue;
							break;
						case "MaxPhotoSize":				maxPhotoSize = Int32.Parse(settingValue);
							break;
						// claims adjustment options
						case "CAFunctionality":				caFunctionality = Boolean.Parse(settingValue);
							break;
						case "AbortSigRequired":			abortSigRequired = this.AbortStepRequiredParse(settingValue, AbortStepRequired.Mandatory);
							break;
						// enable/disable UI items
						case "StartJob":					startJob = Boolean.Parse(settingValue);
							break;
						case "ForceMandatoryItems":			forceMandatoryItems = Boolean.Parse(settingValue);
							break;
						case "AbortJob":					abortJob = Boolean.Parse(settingValue);
							break;
						case "CreateNewJobs":				createNewJobs = Boolean.Parse(settingValue);
							break;
						case "DeleteRaisedJobs":			deleteRaisedJobs = Boolean.Parse(settingValue);
							break;
						// These three switch single bits of showJobInfoScreens, whereas
						// JobInfoScreensToShow replaces the whole bitfield, so the last of them
						// read wins.
						case "ShowJobInfo1":				SetShowJobInfoScreen(0, Boolean.Parse(settingValue));
							break;
						case "ShowJobInfo2":				SetShowJobInfoScreen(1, Boolean.Parse(settingValue));
							break;
						case "ShowJobInfo3":				SetShowJobInfoScreen(2, Boolean.Parse(settingValue));
							break;
						case "JobInfoScreensToShow":		showJobInfoScreens = Int32.Parse(settingValue);
							break;
						case "HousekeepingInterval":		housekeepingInterval = Double.Parse(settingValue, ci);
							break;
						case "DeleteOldJobsPeriod":			deleteOldJobsPeriod = Int32.Parse(settingValue);
							break;					
						// Read with the given culture, so a date written under another culture may
						// fail or be read with day and month swapped.
						case "NextHousekeepingTime":		nextHousekeepingTime = DateTime.Parse(settingValue, ci);
							break;
						case "DelaySendJob":				delaySendJob = Boolean.Parse(settingValue);
							break;
						case "DelaySendJobLimit":			delaySendJobLimit = Int32.Parse(settingValue);
							break;
						case "DeleteOpenActions":			deleteOpenActions = Boolean.Parse(settingValue);
							break;
						// job fields
						case "FSJobCodeD":					jobFieldSettings[(int)JobFieldSettingIndices.JobCode].UserFieldName = settingValue;
							break;
						case "FSJobCodeR":					jobFieldSettings[(int)JobFieldSettingIndices.JobCode].Required = Boolean.Parse(settingValue);
							break;
						case "FSJobCodeE":					jobFieldSettings[(int)JobFieldSettingIndices.JobCode].Editable = Boolean.Parse(settingValue);
							break;
						case "FSWorkTypeD":					jobFieldSettings[(int)JobFieldSettingIndices.WorkType].UserFieldName = settingValue;
							break;
						case "FSWorkTypeR":					jobFieldSettings[(int)JobFieldSettingIndices.WorkType].Required = Boolean.Parse(settingValue);
							break;
						case "FSWorkTypeE":					jobFieldSettings[(int)JobFieldSettingIndices.WorkType].Editable = Boolean.Parse(settingValue);
							break;
						case "FSProposedDateD":				jobFieldSettings[(int)JobFieldSettingIndices.ProposedDate].UserFieldName = settingValue;
							break;
						case "FSProposedDateR":				jobFieldSettings[(int)JobFieldSettingIndices.ProposedDate].Required = Boolean.Parse(settingValue);
							break;
						case "FSProposedDateE":				jobFieldSettings[(int)JobFieldSettingIndices.ProposedDate].Editable = Boolean.Parse(settingValue);
							break;
						case "FSTimeOfDayD":				jobFieldSettings[(int)JobFieldSettingIndices.TimeOfDay].UserFieldName = settingValue;
							break;
						case "FSTimeOfDayR":				jobFieldSettings[(int)JobFieldSettingIndices.TimeOfDay].Required = Boolean.Parse(settingValue);
							break;
						case "FSTimeOfDayE":				jobFieldSettings[(int)JobFieldSettingIndices.TimeOfDay].Editable = Boolean.Parse(settingValue);
							break;
						case "FSProjectNoD":				jobFieldSettings[(int)JobFieldSettingIndices.ProjectNo].UserFieldName = settingValue;
							break;
						case "FSProjectNoR":				jobFieldSettings[(int)JobFieldSettingIndices.ProjectNo].Required = Boolean.Parse(settingValue);
							break;
						case "FSProjectNoE":				jobFieldSettings[(int)JobFieldSettingIndices.ProjectNo].Editable = Boolean.Parse(settingValue);
							break;
						case "FSSubProjectNoD":				jobFieldSettings[(int)JobFieldSettingIndices.SubProjectNo].UserFieldName = settingValue;
							break;
						case "FSSubProjectNoR":				jobFieldSettings[(int)JobFieldSettingIndices.SubProjectNo].Required = Boolean.Parse(settingValue);
							break;
						case "FSSubProjectNoE":				jobFieldSettings[(int)JobFieldSettingIndices.SubProjectNo].Editable = Boolean.Parse(settingValue);
							break;
						case "FSDeveloperNameD":			jobFieldSettings[(int)JobFieldSettingIndices.DeveloperName].UserFieldName = settingValue;
							break;
						case "FSDeveloperNameR":			jobFieldSettings[(int)JobFieldSettingIndices.DeveloperName].Required = Boolean.Parse(settingValue);
							break;
						case "FSDeveloperNameE":			jobFieldSettings[(int)JobFieldSettingIndices.DeveloperName].Editable = Boolean.Parse(settingValue);
							break;
						case "FSSiteAddress1D":				jobFieldSettings[(int)JobFieldSettingIndices.SiteAddress1].UserFieldName = settingValue;
							break;
						case "FSSiteAddress1R":				jobFieldSettings[(int)JobFieldSettingIndices.SiteAddress1].Required = Boolean.Parse(settingValue);
							break;
						case "FSSiteAddress1E":				jobFieldSettings[(int)JobFieldSettingIndices.SiteAddress1].Editable = Boolean.Parse(settingValue);
							break;
						case "FSSiteAddress2D":				jobFieldSettings[(int)JobFieldSettingIndices.SiteAddress2].UserFieldName = settingValue;
							break;
						case "FSSiteAddress2R":				jobFieldSettings[(int)JobFieldSettingIndices.SiteAddress2].Required = Boolean.Parse(settingValue);
							break;
						case "FSSiteAddress2E":				jobFieldSettings[(int)JobFieldSettingIndices.SiteAddress2].Editable = Boolean.Parse(settingValue);
							break;
						case "FSHouseNameD":				jobFieldSettings[(int)JobFieldSettingIndices.HouseName].UserFieldName = settingValue;
							break;
						case "FSHouseNameR":				jobFieldSettings[(int)JobFieldSettingIndices.HouseName].Required = Boolean.Parse(settingValue);
							break;
						case "FSHouseNameE":				jobFieldSettings[(int)JobFieldSettingIndices.HouseName].Editable = Boolean.Parse(settingValue);
							break;
						case "FSAddress1D":					jobFieldSettings[(int)JobFieldSettingIndices.Address1].UserFieldName = settingValue;
							break;
						case "FSAddress1R":					jobFieldSettings[(int)JobFieldSettingIndices.Address1].Required = Boolean.Parse(settingValue);
							break;
						case "FSAddress1E":					jobFieldSettings[(int)JobFieldSettingIndices.Address1].Editable = Boolean.Parse(settingValue);
							break;
						case "FSAddress2D":					jobFieldSettings[(int)JobFieldSettingIndices.Address2].UserFieldName = settingValue;
							break;
						case "FSAddress2R":					jobFieldSettings[(int)JobFieldSettingIndices.Address2].Required = Boolean.Parse(settingValue);
							break;
						case "FSAddress2E":					jobFieldSettings[(int)JobFieldSettingIndices.Address2].Editable = Boolean.Parse(settingValue);
							break;
						case "FSNotesD":					jobFieldSettings[(int)JobFieldSettingIndices.Notes].UserFieldName = settingValue;
							break;
						case "FSNotesR":					jobFieldSettings[(int)JobFieldSettingIndices.Notes].Required = Boolean.Parse(settingValue);
							break;
						case "FSNotesE":					jobFieldSettings[(int)JobFieldSettingIndices.Notes].Editable = Boolean.Parse(settingValue);
							break;
						case "FSUserField1D":				jobFieldSettings[(int)JobFieldSettingIndices.UserField1].UserFieldName = settingValue;
							break;
						case "FSUserField1R":				jobFieldSettings[(int)JobFieldSettingIndices.UserField1].Required = Boolean.Parse(settingValue);
							break;
						case "FSUserField1E":				jobFieldSettings[(int)JobFieldSettingIndices.UserField1].Editable = Boolean.Parse(settingValue);
							break;
						// autonumbers
						case "JobRefPrefix":				jobRefSettings.prefix = settingValue;
							break;
						case "JobRefPadding":				jobRefSettings.padding = Int32.Parse(settingValue);
							break;
						case "JobRefNextNumber":			jobRefSettings.nextNum = Int32.Parse(settingValue);
							break;
						case "JobActionRefPrefix":			jobActionRefSettings.prefix = settingValue;
							break;
						case "JobActionRefPadding":			jobActionRefSettings.padding = Int32.Parse(settingValue);
							break;
						case "JobActionRefNextNumber":		jobActionRefSettings.nextNum = Int32.Parse(settingValue);
							break;
						// Job Status Update/Complete Message options
						case "CompleteJobMsgIDMethod":		
							completeJobMsgIDMethod = this.CompleteJobMsgIDMethodParse(settingValue);
							break;
						case "CompleteJobMsgIDPrefix":		
							completeJobMsgIDPrefix = settingValue;
							break;
						case "CompleteJobMsgIDExpression":	
							completeJobMsgIDExpression = settingValue;
							break;
						case "CompleteJobMessageVersion":
							// The NC flags need at least V02, so a version below V02 is refused
							// while any of them is on: settingUpdated is set false and a message
							// returned, yet the method still returns true because this is a
							// refusal, not a failure.
							CompleteJobMessageVersion newVersion = this.CompleteJobMessageVersionParse(settingValue);
							// should not be able to downgrade the Complete Job Message version where any NC flags are on
							if (newVersion < CompleteJobMessageVersion.V02)
							{
								if (usingNCCauses || usingNCResps || usingNCReqdDate) 
								{
									settingUpdated = false;
									resultMessage = "Nonconformance flags are in use." + "  The Complete Job message version cannot be downgraded.";
									break;
								}
							}
							completeJobMessageVersion = newVersion;
							break;
						case "GPSComPortNumber":			gpsComPortNumber = Int32.Parse(settingValue);
							break;
						// Int32.Parse caps the value at the int range although the field is a
						// long.
						case "GPSComPortBaudRate":			gpsComPortBaudRate = Int32.Parse(settingValue);
							break;
						case "CancelledJobsMustExist":		cancelledJobsMustExist = Boolean.Parse(settingValue);
							break;
						case "AcknowledgeCJAs":				acknowledgeCJAs = Boolean.Parse(settingValue);
							break;
						// A string that fails to parse does not raise an error here; the result is
						// default UserPreferences, with every field zero, not the values from
						// LoadDefaultUserPreferences.
						case "UserPrefs":					userPreferences = UserPreferences.GetUserPrefsFromString (settingValue);
							break;
						case "DeleteOldPhotos":				deleteOldPhotos = Boolean.Parse(settingValue);
							break;
						case "DeleteOldPhotosLimit":		deleteOldPhotosThreshold = Int32.Parse(settingValue);
							break;

						// Turning an NC flag on raises the Complete Job version to V02 when it is
						// lower, so reading the flags after the version still leaves a valid pair;
						// turning a flag off never lowers the version again.
						case "UsingNCCauses":				usingNCCauses = Boolean.Parse(settingValue);
							if (usingNCCauses && completeJobMessageVersion < CompleteJobMessageVersion.V02)
								completeJobMessageVersion = CompleteJobMessageVersion.V02;
							break;

						case "UsingNCResps":				usingNCResps = Boolean.Parse(settingValue);
							if (usingNCResps && completeJobMessageVersion < CompleteJobMessageVersion.V02)
								completeJobMessageVersion = CompleteJobMessageVersion.V02;
							break;
						case "UsingNCReqdDate":				usingNCReqdDate = Boolean.Parse(settingValue);
							if (usingNCReqdDate && completeJobMessageVersion < CompleteJobMessageVersion.V02)
								completeJobMessageVersion = CompleteJobMessageVersion.V02;
							break;
						case "NUQEnabled":					nuqEnabled = Boolean.Parse(settingValue);
							break;
						case "NUQShowMessage":				nuqShowMessage = Boolean.Parse(settingValue);
							break;
						case "NUQNavBehaviour":				nuqNavBehaviour = NUQNavBehaviourParse(settingValue);
							break;
						case "RaiseJobActionMode":			raiseJobActionMode = RaiseJobActionModeParse(settingValue);
							break;
						case "LoginType":					loginMode = LoginModeParse(settingValue);
							break;
						// TimeSpan.Parse uses the current culture rather than ci, unlike the
						// double and date settings above.
						case "LoginTimeout":				loginTimeout = TimeSpan.Parse(settingValue);
							break;
						case "SecurityWSURL":				securityWSURL = settingValue;
							break;
						case "BusinessProcessWSURL":		businessProcessWSURL = settingValue;
							break;
						case "PortalINIFile":				portalINIFile = settingValue;
							break;
						case "ClientID":					clientID = settingValue;
							break;
						case "AbortJobMessageVersion":		
							// An Abort Job version below V01 is refused while the abort photo step
							// is Off-excluded, that is Optional or Mandatory; the refusal sets
							// settingUpdated false and still returns true.
							AbortJobMessageVersion newAbortVersion = this.AbortJobMessageVersionParse(settingValue);
							// should not be able to downgrade the Abort Job Message version where
							// the Abort Photo step is on
							if (newAbortVersion < AbortJobMessageVersion.V01
							 && abortPhotoRequired != AbortStepRequired.Off)
							 {
								settingUpdated = false;
								resultMessage = "Abort Photograph is turned on."
												+ "  The Abort Job message version cannot be downgraded.";
							 }
							 else
								abortJobMessageVersion = newAbortVersion;
							break;
						case "JobActionClosedMessageVersion":
							jobActionClosedMessageVersion = JobActionClosedMessageVersionParse(settingValue);
							break;
						case "TimeSyncMode":				timeSyncMode = TimeSyncModeParse(settingValue);
							break;
						case "TimeWSURL":					timeWSURL = settingValue;
							break;
						case "TimeWSPassword":				timeWSPassword = settingValue;
							break;
						case "EnforcedTimeZone":			enforcedTimeZone = settingValue;
							break;
						// A plain "true" here means Optional, whereas AbortSigRequired and
						// AbortNotesRequired map "true" to Mandatory.
						case "AbortPhotoRequired":			abortPhotoRequired = this.AbortStepRequiredParse(settingValue, AbortStepRequired.Optional);
							break;
						case "DocumentCacheFolder":			documentCacheFolder = settingValue;
							break;
						case "DocumentCacheBackupFolder":	documentCacheBackupFolder = settingValue;
							break;
						case "DocumentExpiryPeriod":		documentExpiryPeriod = Int32.Parse(settingValue);
							break;
						case "FTPResponseDelay":			ftpResponseDelay = Int32.Parse(settingValue);
							break;
						case "JobStatusWorkflow":			jobStatusWorkflow = Boolean.Parse(settingValue);
							break;
						case "AllowBrowsePhotos":			allowBrowsePhotos = Boolean.Parse(settingValue);
							break;
						case "GPSDataFile":					gpsDataFile = settingValue;
							break;
						case "GPSAgeThreshold":				gpsAgeThreshold = TimeSpan.Parse(settingValue);
							break;
						case "ShowPhotoPreview":			showPhotoPreview = Boolean.Parse(settingValue);
							break;
						case "ApplyJSWorkflowToTemplateJobs":		applyJSWorkflowToTemplateJobs = Boolean.Parse(settingValue);
							break;
						case "SystemsWSURL":				systemsWSURL = settingValue;
							break;
						case "AbortNotesRequired":			abortNotesRequired = this.AbortStepRequiredParse(settingValue, AbortStepRequired.Mandatory);
							break;
						case "PhotoResizeWidth":			PhotoMaxWidth = Int32.Parse(settingValue);
							break;
						case "PhotoResizeHeight":			PhotoMaxHeight = Int32.Parse(settingValue);
							break;
						case "PhotoResizeQuality":			photoResizeQuality = Int32.Parse(settingValue);
							break;
						case "PhotoThumbnailWidth":			photoThumbnailWidth = Int32.Parse(settingValue);
							break;
						case "PhotoThumbnailHeight":		photoThumbnailHeight = Int32.Parse(settingValue);
							break;
						case "PortalDestination":			portalDestination = settingValue;
							break;
						case "RegularConnectInterval":		mRegularConnectInterval = Double.Parse(settingValue, ci);
							break;
						case "IMSWorkInterval":				sIMSWorkInterval = Int32.Parse(settingValue);
							break;
						case "PortalTimeoutBase":			sPortalTimeoutBase = Int32.Parse(settingValue);
							break;
						case "PortalTimeoutPerRecord":		sPortalTimeoutPerRecord = Int32.Parse(settingValue);
							break;
						case "ShowJobInfo":					showJobInfo = Boolean.Parse(settingValue);
							break;
						case "CheckForUnsentJobsInterval":	mCheckForUnsentJobsInterval = Int32.Parse(settingValue);
							break;
						case "DeviceWSURL":					deviceWSURL = settingValue;
							break;
						case "DeviceID":					deviceID = new Guid(settingValue);
							break;
						case "DeviceConnectStatus":			deviceConnectStatus = DeviceConnectStatusParse(settingValue);
							break;
						case "ConfigureAutoNumbers":		configureAutoNumbers = Boolean.Parse(settingValue);
							break;
						case "OnlyShowTodaysClosedJobs":	onlyShowTodaysClosedJobs = Boolean.Parse(settingValue);
							break;

						// An unknown name is not an exception: it sets the last error and returns
						// false with settingUpdated still true.
						default:
							SetLastError("DoSettingAction(): Unhandled setting name '" + settingName + "'");
							return false;
					}
				}

				return true;
			}
			catch (Exception e)
			{
				// Any parse failure, such as "abc" for an Int32 setting or a malformed Guid, lands
				// here, so the setting keeps its earlier value and the error text includes the
				// full exception.
				SetLastError("DoSettingAction(): Failed to update setting '" + settingName + "' to value '" + settingValue + "': " + e.ToString());
				return false;
			}
		}

		private string errorMsg;
		
		/// <summary>
		/// Keeps only the latest message; the constructor clears it to empty, and success paths
		/// never clear it, so it can hold an older error.
		/// </summary>
		private void SetLastError (string newError)
		{
			errorMsg = newError;
		}
		
		public string GetLastError()
		{
			return errorMsg;
		}
	}
}
