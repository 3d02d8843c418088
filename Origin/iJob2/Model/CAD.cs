// ----------------
//  Imports
// ----------------

using System;
using System.Xml;
using System.Xml.Serialization;

using Origin.iJob.ModelAndroid.DeviceService;

// ----------------
//  Namespace
// ----------------

namespace Origin.iJob2.Model
{
	// ----------------
	//  Public Types
	// ----------------

	/// <summary>
	/// Defines information for the <see cref="CADProgressStatus"/> enum value <see cref="CADProgressStatus.ProcessingMessages"/>.
	/// </summary>
	public class CADProcessingMessageInfo
	{
		/// <summary>
		/// The message set currently being processed.
		/// </summary>
		public int CurrentMessageSet;

		/// <summary>
		/// The total amount of message sets that need to be processed.
		/// </summary>
		public int TotalMessageSets;

		/// <summary>
		/// Initialises a new instance of the CADProcessingMessageInfo class.
		/// </summary>
		/// <param name="currentMessageSet">Current message set being processed.</param>
		/// <param name="totalMessageSets">Total message sets to be processed.</param>
		public CADProcessingMessageInfo (int currentMessageSet, int totalMessageSets)
		{
			// This holds the values reported with the ProcessingMessages status. They are copied
			// from the IMS single-message event.
			CurrentMessageSet = currentMessageSet;
			TotalMessageSets = totalMessageSets;
		}
	}

	/// <summary>
	/// Defines extra information for the CAD failure reason.
	/// </summary>
	public class CADFailureInfo
	{
		/// <summary>
		/// The failure reason.
		/// </summary>
		public CADFailureReason FailureReason;

		/// <summary>
		/// Extra data regarding the failure.
		/// </summary>
		public object FailureExtraData;

		/// <summary>
		/// Initialises a new instance of the <see cref="CADFailureInfo"/> class.
		/// </summary>
		/// <param name="failureReason">Failure reason.</param>
		public CADFailureInfo (CADFailureReason failureReason)
		{
			// FailureExtraData stays null when this constructor is used.
			FailureReason = failureReason;
		}

		/// <summary>
		/// Initialises a new instance of the <see cref="CADFailureInfo"/> class.
		/// </summary>
		/// <param name="failureReason">Failure reason.</param>
		/// <param name="failureExtraData">Additional data for the failure.</param>
		public CADFailureInfo (CADFailureReason failureReason, object failureExtraData)
		{
			FailureReason = failureReason;
			// In PerformConnect the extra data is the ConnectDeviceReturnValue returned by the
			// service.
			FailureExtraData = failureExtraData;
		}
	}

	/// <summary>
	/// Defines data for the CADProgressUpdateEventHandler.
	/// </summary>
	public class CADProgressUpdateEventArgs
	{
		/// <summary>
		/// The CAD progress status.
		/// </summary>
		public CADProgressStatus ProgressStatus;

		/// <summary>
		/// Optional data regarding progress.
		/// </summary>
		public object ProgressData;

		/// <summary>
		/// Initialises a new instance of the CADProgressUpdateEventArgs class.
		/// </summary>
		/// <param name="newCADProgressStatus">New CADProgressStatus value.</param>
		/// <param name="newProgressData">New progress data.</param>
		public CADProgressUpdateEventArgs (CADProgressStatus newCADProgressStatus, object newProgressData)
		{
			// ProgressData may be null. Otherwise it is a CADProcessingMessageInfo while
			// processing, or a CADFailureInfo on failure.
			ProgressStatus = newCADProgressStatus;
			ProgressData = newProgressData;
		}
	}

	/// <summary>
	/// Defines data for the CADMessageHandler.
	/// </summary>
	public class CADMessageEventArgs
	{
		/// <summary>
		/// The raised message.
		/// </summary>
		public string Message;

		/// <summary>
		/// Initialises a new instance of the <see cref="CADMessageEventArgs"/> class.
		/// </summary>
		/// <param name="newMessage">New Message.</param>
		public CADMessageEventArgs (string newMessage)
		{
			Message = newMessage;
		}
	}

	/// <summary>
	/// Connect device settings.
	/// </summary>
	[XmlRoot("ApplicationSettings")]
	public class ConnectDeviceSettings
	{
		/// <summary>
		/// The device ID.
		/// </summary>
		public Guid DeviceID;

		/// <summary>
		/// The next job reference.
		/// </summary>
		public int NextJobReference;

		/// <summary>
		/// The next job action reference.
		/// </summary>
		public int NextActionReference;

		/// <summary>
		/// The next message identifier.
		/// </summary>
		public int NextMessageID;

		/// <summary>
		/// The destination gateway user.
		/// </summary>
		public string DestinationGatewayUser;
        
		/// <summary>
		/// The configure auto numbers.
		/// </summary>
		public bool ConfigureAutoNumbers;
	}

	/// <summary>
	/// Defines Connect And Download.
	/// </summary>
	public class CAD
	{
		// ----------------
		//  Private Vars
		// ----------------

		/// <summary>
		/// The bus logic.
		/// </summary>
		private BusLogicCore _busLogic;

		/// <summary>
		/// The CAD message handler.
		/// </summary>
		private CADMessageEventHandler _cadMessageHandler;

		/// <summary>
		/// The CAD progress update handler.
		/// </summary>
		private CADProgressUpdateEventHandler _cadProgressUpdateHandler;

		// ----------------
		//  Constants
		// ----------------

		/// <summary>
		/// The DeviceService web service connection timeout.
		/// </summary>
		private const int WebServiceConnectionTimeout = 30000;

		// ----------------
		//  Functions
		// ----------------

		/// <summary>
		/// Initialises a new instance of the <see cref="CAD"/> class.
		/// </summary>
		/// <param name="newBusLogic">New bus logic.</param>
		public CAD (BusLogicCore newBusLogic)
		{
			// All settings storage and message processing go through this BusLogicCore instance.
			// Its iJob2Settings are changed in place by PerformConnect.
			_busLogic = newBusLogic;
		}

        /// <summary>
        /// Performs the connect and download.
        /// </summary>
        /// <returns>true, if connect and download was performed, false otherwise.</returns>
        /// <param name="company">Company.</param>
        /// <param name="username">Username.</param>
        /// <param name="password">Password.</param>
        public bool PerformConnectAndDownload (string company, string username, string password)
		{
			try {
				// Connecting is reported before the web service call, so a listener sees activity
				// during the wait of up to 30 seconds.
				ReportCADProgressUpdate (CADProgressStatus.Connecting, null);

				if (!PerformConnect (company, username, password))
					return Failure ("PerformConnectAndDownload", GetLastError ());

				// This status is reported only after the connect step has stored every setting.
				ReportCADProgressUpdate (CADProgressStatus.DownloadingMessages, null);

				if (!PerformMessageDownload ())
					return Failure ("PerformConnectAndDownload", GetLastError ());

				// True here means the connection is stored and message download has started. The
				// final Succeeded status is reported later, from IMSMessageProcessingFinished.
				return true;
			} catch (Exception e) {
				// This catch covers exceptions thrown by the progress handler, which
				// PerformConnect and PerformMessageDownload do not catch themselves.
				return Failure ("PerformConnectAndDownload", e);
			}
		}

		/// <summary>
		/// Performs the connection.
		/// </summary>
		/// <returns>true, if connection was performed, false otherwise.</returns>
		/// <param name="company">Company.</param>
		/// <param name="username">Username.</param>
		/// <param name="password">Password.</param>
		private bool PerformConnect (string company, string username, string password)
		{
            try
            {
                // The SOAP 1.2 endpoint is used, at the URL held in the current settings.
                var device_service = new DeviceServiceSoapClient(DeviceServiceSoapClient.EndpointConfiguration.DeviceServiceSoap12, _busLogic.iJob2Settings.deviceWSURL);

                // The operation timeout is 30000 ms, which is 30 seconds, and it applies to each
                // call made on this client's channel.
                device_service.InnerChannel.OperationTimeout = TimeSpan.FromMilliseconds(WebServiceConnectionTimeout);

                // These are passed by ref and filled in by ConnectDevice. They start empty so that
                // a failed call still leaves valid strings.
                string deviceID = "", xmlSettings = "";

                var result = device_service.ConnectDevice(company, username, password, ref xmlSettings, ref deviceID);

                // A cast from an integer to an enum never fails, even for values the enum does not
                // define. This check runs first so an unknown service return code is reported as
                // undefined, not as some other error.
                if (!Enum.IsDefined(typeof(ConnectDeviceReturnValue), result))
                {
                    ReportCADProgressUpdate(CADProgressStatus.Failed, new CADFailureInfo(CADFailureReason.UndefinedConnectDeviceWSReturnValue));
                    return Failure("PerformConnect", "There has been an unexpected value (" + result.ToString() + ") returned by the DeviceService's ConnectDevice function.");
                }

                ConnectDeviceReturnValue connectDeviceResult = (ConnectDeviceReturnValue)result;

                // None is the only return value treated as success. Any other defined value is
                // passed to the progress handler as the failure's extra data.
                if (connectDeviceResult != ConnectDeviceReturnValue.Success)
                {
                    ReportCADProgressUpdate(CADProgressStatus.Failed, new CADFailureInfo(CADFailureReason.ConnectDeviceWSFailed, connectDeviceResult));
                    return Failure("PerformConnect", "The DeviceService's ConnectDevice function returned error value: " + connectDeviceResult.ToString());
                }

                ConnectDeviceSettings settings;

                if (!RetrieveConnectDeviceXMLSettings(xmlSettings, out settings))
                {
                    ReportCADProgressUpdate(CADProgressStatus.Failed, new CADFailureInfo(CADFailureReason.XMLDeserializeFailed));
                    // GetLastError is read here for the error that
                    // RetrieveConnectDeviceXMLSettings recorded just before.
                    return Failure("PerformConnect", "The DeviceService's ConnectDevice function returned XML data that could not be serialised with error: " + GetLastError() + " - Returned XML data: '" + xmlSettings + "'");
                }

                /* Store settings */

                _busLogic.iJob2Settings.portalSettings.Company = company;
                // The credentials are stored so they can be saved later through
                // UpdatePortalSettings.
                _busLogic.iJob2Settings.portalSettings.Username = username;
                _busLogic.iJob2Settings.portalSettings.Password = password;
                // The username becomes the prefix for both job references and job action
                // references.
                _busLogic.iJob2Settings.jobRefSettings.prefix = username;
                _busLogic.iJob2Settings.jobActionRefSettings.prefix = username;

                // The server-provided values replace the in-memory settings before any of them are
                // persisted.
                _busLogic.iJob2Settings.deviceID = settings.DeviceID;
                _busLogic.iJob2Settings.portalDestination = settings.DestinationGatewayUser;
                _busLogic.iJob2Settings.configureAutoNumbers = settings.ConfigureAutoNumbers;
                _busLogic.iJob2Settings.jobRefSettings.nextNum = settings.NextJobReference;
                _busLogic.iJob2Settings.jobActionRefSettings.nextNum = settings.NextActionReference;

                // The server sends the next message ID, and one less than it is stored here. For
                // example, NextMessageID 42 stores 41, so the next message to be numbered is 42.
                if (!_busLogic.SetPortalMessageID(settings.NextMessageID - 1))
                {
                    ReportCADProgressUpdate(CADProgressStatus.Failed, new CADFailureInfo(CADFailureReason.SetPortalMessageIDFailed));
                    return Failure("PerformConnect", "Failed to set Portal Message ID to " + (settings.NextMessageID - 1).ToString() + " with error: " + _busLogic.GetLastError());
                }

                // The status is set in memory before the saves below, so that the value persisted
                // as DeviceConnectStatus is Connected.
                _busLogic.iJob2Settings.deviceConnectStatus = iJob2Settings.DeviceConnectStatus.Connected;

                // Each save stops the connection at the first failure. Settings saved before that
                // point stay saved, and the in-memory settings keep the values assigned above.
                if (!_busLogic.UpdateMainSetting("PortalDestination", _busLogic.iJob2Settings.portalDestination))
                {
                    ReportCADProgressUpdate(CADProgressStatus.Failed, new CADFailureInfo(CADFailureReason.SaveSettingsFailed));
                    return Failure("PerformConnect", "Failed to save Portal Destination (" + _busLogic.iJob2Settings.portalDestination + ") with error: " + _busLogic.GetLastError());
                }

                // The device ID is stored as the string form of the Guid.
                if (!_busLogic.UpdateMainSetting("DeviceID", _busLogic.iJob2Settings.deviceID.ToString()))
                {
                    ReportCADProgressUpdate(CADProgressStatus.Failed, new CADFailureInfo(CADFailureReason.SaveSettingsFailed));
                    return Failure("PerformConnect", "Failed to save Device ID (" + _busLogic.iJob2Settings.deviceID.ToString() + ") with error: " + _busLogic.GetLastError());
                }

                // The connect status is saved as its integer value.
                if (!_busLogic.UpdateMainSetting("DeviceConnectStatus", (int)_busLogic.iJob2Settings.deviceConnectStatus))
                {
                    ReportCADProgressUpdate(CADProgressStatus.Failed, new CADFailureInfo(CADFailureReason.SaveSettingsFailed));
                    return Failure("PerformConnect", "Failed to save Device Connect Status (" + _busLogic.iJob2Settings.deviceConnectStatus.ToString() + ") with error: " + _busLogic.GetLastError());
                }

                if (!_busLogic.UpdateMainSetting("ConfigureAutoNumbers", _busLogic.iJob2Settings.configureAutoNumbers))
                {
                    ReportCADProgressUpdate(CADProgressStatus.Failed, new CADFailureInfo(CADFailureReason.SaveSettingsFailed));
                    return Failure("PerformConnect", "Failed to save Configure Auto Numbers (" + _busLogic.iJob2Settings.configureAutoNumbers.ToString() + ") with error: " + _busLogic.GetLastError());
                }

                if (!_busLogic.UpdatePortalSettings(_busLogic.iJob2Settings.portalSettings))
                {
                    ReportCADProgressUpdate(CADProgressStatus.Failed, new CADFailureInfo(CADFailureReason.SaveSettingsFailed));
                    // The password is masked in this message, while company and username are
                    // included.
                    return Failure("PerformConnect", "Failed to save Portal Settings (Company:" + company + ",Username:" + username + ",Password:***) with error: " + _busLogic.GetLastError());
                }

                // Null is passed as the middle argument of both auto-number updates. The next
                // number comes from the server and the prefix is the username.
                if (!_busLogic.UpdateJobRefAutoNumber(_busLogic.iJob2Settings.jobRefSettings.nextNum, null, _busLogic.iJob2Settings.jobRefSettings.prefix))
                {
                    ReportCADProgressUpdate(CADProgressStatus.Failed, new CADFailureInfo(CADFailureReason.SaveSettingsFailed));
                    return Failure("PerformConnect", "Failed to save JobRef (Prefix:" + _busLogic.iJob2Settings.jobRefSettings.prefix + ",NextNum:" + _busLogic.iJob2Settings.jobRefSettings.nextNum.ToString() + ") with error: " + _busLogic.GetLastError());
                }

                if (!_busLogic.UpdateJobActionRefAutoNumber(_busLogic.iJob2Settings.jobActionRefSettings.nextNum, null, _busLogic.iJob2Settings.jobActionRefSettings.prefix))
                {
                    ReportCADProgressUpdate(CADProgressStatus.Failed, new CADFailureInfo(CADFailureReason.SaveSettingsFailed));
                    return Failure("PerformConnect", "Failed to save JobActionRef (Prefix:" + _busLogic.iJob2Settings.jobActionRefSettings.prefix + ",NextNum:" + _busLogic.iJob2Settings.jobActionRefSettings.nextNum.ToString() + ") with error: " + _busLogic.GetLastError());
                }

                // Configuration-changed is signalled only after every setting has been stored, so
                // the IMS sees the complete new configuration.
                _busLogic.IMS.ConfigChanged();

                return true;
            }
            catch (System.Net.WebException ew)
            {
                // Timeouts, connection failures and name resolution failures get their own failure
                // reasons. Every other web exception status is reported as a general web
                // exception.
                if (ew.Status == System.Net.WebExceptionStatus.Timeout)
                    ReportCADProgressUpdate(CADProgressStatus.Failed, new CADFailureInfo(CADFailureReason.ConnectDeviceWSTimeout));
                else if ((ew.Status == System.Net.WebExceptionStatus.ConnectFailure) || (ew.Status == System.Net.WebExceptionStatus.NameResolutionFailure))
                    ReportCADProgressUpdate(CADProgressStatus.Failed, new CADFailureInfo(CADFailureReason.ConnectDeviceWSConnectionFailure));
                else
                    ReportCADProgressUpdate(CADProgressStatus.Failed, new CADFailureInfo(CADFailureReason.ConnectDeviceWSGeneralWebException));

                return Failure("PerformConnect", ew);
            }
            catch (Exception ev)
            {
                ReportCADProgressUpdate(CADProgressStatus.Failed, new CADFailureInfo(CADFailureReason.Exception));
                return Failure("PerformConnect", ev);
            }
        }

		/// <summary>
		/// Retrieves the connect device XML settings.
		/// </summary>
		/// <returns>true, if connect device XML settings was retrieved, false otherwise.</returns>
		/// <param name="xmlSettings">The XML settings.</param>
		/// <param name="settings">The output settings.</param>
		private bool RetrieveConnectDeviceXMLSettings (string xmlSettings, out ConnectDeviceSettings settings)
		{
			// The out parameter is assigned before the try block, so callers always get an
			// instance, even when parsing fails and the method reports failure.
			settings = new ConnectDeviceSettings ();

			XmlTextReader reader = null;

			try {
				reader = new XmlTextReader (xmlSettings, XmlNodeType.Document, null);
				// Any DTD in the returned XML raises an exception instead of being processed. That
				// exception lands in the catch below and is reported as a deserialisation failure.
				reader.DtdProcessing = DtdProcessing.Prohibit;

				XmlSerializer serializer = new XmlSerializer (typeof(ConnectDeviceSettings));

				// The XmlRoot attribute on ConnectDeviceSettings expects the document root to be
				// named "ApplicationSettings". Field names must match the element names, or those
				// fields keep their default values.
				settings = (ConnectDeviceSettings)serializer.Deserialize (reader);

				// The reader is closed on both the success and failure paths.
				reader.Close ();

				return true;
			} catch (Exception e) {
				// The reader is null here if the XmlTextReader constructor itself threw.
				if (reader != null)
					reader.Close ();

				return Failure ("RetrieveConnectDeviceXMLSettings", e);
			}
		}

		/// <summary>
		/// Performs the message download.
		/// </summary>
		/// <returns>true, if message download was performed, false otherwise.</returns>
		private bool PerformMessageDownload ()
		{
			try {
				// The IMS must start before incoming processing is enabled. DoRefresh comes last,
				// so that refreshed messages are processed.
				if (!_busLogic.IMS.Start ()) {
					ReportCADProgressUpdate (CADProgressStatus.Failed, new CADFailureInfo (CADFailureReason.StartIMSFailed));
					return Failure ("PerformMessageDownload", "Failed to start IMS with error: " + _busLogic.IMS.GetLastError ());
				}

				// Incoming processing is enabled only for this download.
				// IMSMessageProcessingFinished disables it again.
				if (!_busLogic.IMS.EnableIncomingMessageProcessing ()) {
					ReportCADProgressUpdate (CADProgressStatus.Failed, new CADFailureInfo (CADFailureReason.IMSEnableMessageProcessingFailed));
					return Failure ("PerformMessageDownload", _busLogic.IMS.GetLastError ());
				}

				// A DoRefresh failure leaves the IMS started and processing enabled. The handlers
				// below are not attached in that case.
				if (!_busLogic.DoRefresh ()) {
					ReportCADProgressUpdate (CADProgressStatus.Failed, new CADFailureInfo (CADFailureReason.DoRefreshFailed));
					return Failure ("PerformMessageDownload", _busLogic.GetLastError ());
				}

				// The regular connect interval is changed without being persisted, for the length
				// of the initial download only. IMSMessageProcessingFinished reverts it.
				_busLogic.IMS.ChangeRegularConnectIntervalNonPersist (0.5);

				// These three handlers are attached for one processing run only.
				// IMSMessageProcessingFinished detaches them again. Removing a new delegate
				// instance works because delegates compare equal when their target and method
				// match.
				_busLogic.IMS.IMSProcessIncomingStartedEventHandler += new IMSProcessingMessagesStartedEventHandler (IMSMessageProcessingStarted);
				_busLogic.IMS.IMSSingleMessageProcessedEventHandler += new IMSSingleMessageProcessedEventHandler (IMSSingleMessageProcessed);
				_busLogic.IMS.IMSProcessIncomingFinishedEventHandler += new IMSProcessingMessagesEventHandler (IMSMessageProcessingFinished);

				return true;
			} catch (Exception e) {
				return Failure ("PerformMessageDownload", e);
			}
		}

		/// <summary>
		/// Handles the event when IMS Message processing has started.
		/// </summary>
		/// <param name="sender">Event sender.</param>
		/// <param name="e">Event Data.</param>
		private void IMSMessageProcessingStarted (object sender, IMSProcessingMessagesStartedEventArgs e)
		{
			// Exceptions thrown by the progress handler are caught here and sent as messages, so
			// they do not propagate into the IMS event source.
			try {
				ReportCADProgressUpdate (CADProgressStatus.ProcessingMessages, null);
			} catch (Exception ev) {
				ReportCADMessage ("IMSMessageProcessingStarted(): Exception: " + ev.ToString ());
			}
		}

		/// <summary>
		/// Handles the event when IMS Message has been processed.
		/// </summary>
		/// <param name="sender">Event sender.</param>
		/// <param name="e">Event Data.</param>
		private void IMSSingleMessageProcessed (object sender, IMSSingleMessageProcessedEventArgs e)
		{
			try {
				// The current and total message set counts are passed on unchanged, for example 3
				// of 10, so a handler can show progress as a fraction.
				ReportCADProgressUpdate (CADProgressStatus.ProcessingMessages,
					new CADProcessingMessageInfo (e.CurrentMessageSet, e.TotalMessageSets));
			} catch (Exception ev) {
				ReportCADMessage ("IMSSingleMessageProcessed(): Exception: " + ev.ToString ());
			}
		}

		/// <summary>
		/// Handles the event when IMS Message processing has finished.
		/// </summary>
		/// <param name="sender">Event sender.</param>
		/// <param name="e">Event Data.</param>
		private void IMSMessageProcessingFinished (object sender, EventArgs e)
		{
			try {
				// The interval is reverted and the handlers are detached before anything else. A
				// later run then starts from the normal interval with no handlers left over from
				// this one.
				_busLogic.IMS.RevertRegularConnectInterval ();
				_busLogic.IMS.IMSProcessIncomingStartedEventHandler -= new IMSProcessingMessagesStartedEventHandler (IMSMessageProcessingStarted);
				_busLogic.IMS.IMSSingleMessageProcessedEventHandler -= new IMSSingleMessageProcessedEventHandler (IMSSingleMessageProcessed);
				_busLogic.IMS.IMSProcessIncomingFinishedEventHandler -= new IMSProcessingMessagesEventHandler (IMSMessageProcessingFinished);

				// A failure to disable processing is only reported as a message. The run is still
				// reported as Succeeded, because the downloaded messages have already been
				// processed.
				if (!_busLogic.IMS.DisableIncomingMessageProcessing ())
					ReportCADMessage ("Failed to disable incoming message processing with error: " + _busLogic.IMS.GetLastError () + ".  Continuing anyway");

				// Succeeded is the last status reported by a successful connect and download.
				ReportCADProgressUpdate (CADProgressStatus.Succeeded, null);
			} catch (Exception ev) {
				ReportCADMessage ("IMSMessageProcessingFinished(): Exception: " + ev.ToString ());
			}
		}

		/// <summary>
		/// Reports the CAD message.
		/// </summary>
		/// <param name="message">Message.</param>
		private void ReportCADMessage (string message)
		{
			// With no handler assigned, messages are dropped.
			if (_cadMessageHandler != null)
				_cadMessageHandler (this, new CADMessageEventArgs (message));
		}

		/// <summary>
		/// Reports the CAD progress update.
		/// </summary>
		/// <param name="progressStatus">Progress status.</param>
		/// <param name="progressData">Progress data.</param>
		private void ReportCADProgressUpdate (CADProgressStatus progressStatus, object progressData)
		{
			// With no handler assigned, progress updates are dropped, including failure reasons.
			if (_cadProgressUpdateHandler != null)
				_cadProgressUpdateHandler (this, new CADProgressUpdateEventArgs (progressStatus, progressData));
		}

		/// <summary>
		/// Setter and Getter for CADMessageEventHandler.
		/// </summary>
		public CADMessageEventHandler CADMessageEventHandler {
			get { return _cadMessageHandler; }
			set { _cadMessageHandler = value; }
		}

		/// <summary>
		/// Setter and Getter for CADProgressUpdateEventHandler.
		/// </summary>
		public CADProgressUpdateEventHandler CADProgressUpdateEventHandler {
			get { return _cadProgressUpdateHandler; }
			set { _cadProgressUpdateHandler = value; }
		}

		/// <summary>
		/// Occurs when there is a CAD error.
		/// </summary>
		/// <param name="funcName">Function name.</param>
		/// <param name="message">Message.</param>
		private bool Failure (string funcName, string message)
		{
			return ErrorMessage.Failure (funcName, message);
		}

		/// <summary>
		/// Occurs when there is a CAD error.
		/// </summary>
		/// <param name="funcName">Function name.</param>
		/// <param name="ev">Exception object.</param>
		private bool Failure (string funcName, Exception ev)
		{
			return ErrorMessage.Failure (funcName, ev);
		}

		/// <summary>
		/// Returns the last error to occur.
		/// </summary>
		/// <returns>The last error.</returns>
		public string GetLastError ()
		{
			return ErrorMessage.GetLastError ();
		}
	}

	/// <summary>
	/// This class stores the common parameters used between text and barcode input
	/// </summary>
	public class CommonDetailInfo
	{
		/// <summary>
		/// The instruction.
		/// </summary>
		public string instruction;

		/// <summary>
		/// Boolean value indicating whether notes functionality is used.
		/// </summary>
		public bool notesFunctionality;

		/// <summary>
		/// The initial notes.
		/// </summary>
		public string initialNotes;

		/// <summary>
		/// Whether the input information can be modified.
		/// </summary>
		public bool readOnlyMode;

		/// <summary>
		/// Indicates whether the input is mandatory. 
		/// There do exist value duplicates between the mandatory state and the forceMandatory, 
		/// but to make the code easier to read, we introduce both variables. 
		/// <see cref="forceMandatory"/>
		/// </summary>
		public MandatoryState mandatoryState;

		/// <summary>
		/// Indicates whether the input is mandatory. 
		/// The state is changed based on validation, i.e., the input is allowed to become 
		/// non-mandatory after initial load, based on the validation inputs. 
		/// </summary>
		public bool forceMandatory;

		/// <summary>
		/// The running notes that have been entered, user can edit these notes. 
		/// This variable is currently in use in IOS, but not in other platforms. 
		/// </summary>
		public string runningNotes;

		/// <summary>
		/// The current job, used here to speed up Get Form for multiple inputs for the same job. 
		/// This variable is currently in use in IOS, but not in other platforms. 
		/// </summary>
		public Job currentJob;

		/// <summary>
		/// <para>This variable is used to check various return states from Get Form. </para>
		/// 
		/// <para>Carry Field Values feature must be triggered when we have carry field values configured 
		/// and when this new text input is free from input data.</para>
		/// 
		/// <para>Compare record instruction must be triggered when previous input does not exist. </para>
		/// </summary>
		public JobItem.ItemType jobItemType;

		/// <summary>
		/// The current job detail.
		/// </summary>
		public JobDetail currentJobDetail;

		/// <summary>
		/// The index of the job detail in the list of job details and job parts that belong to 
		/// the current job item. 
		/// </summary>
		public int currentJobDetailIndex;

		/// <summary>
		/// The no more unanswered questions.
		/// </summary>
		public NUQDelegate NoMoreUnansweredQuestions;
        
		/// <summary>
		/// The NUQ delegate.
		/// </summary>
		public delegate void NUQDelegate (object sender, EventArgs e);
	}

	/// <summary>
	/// This class stores the list item and formatting information for a ListDetail. 
	/// </summary>
	public class ListDetailInfo
	{
		/// <summary>
		/// The list items.
		/// </summary>
		public System.Collections.Generic.List<ListItemToView> ListItems;

		/// <summary>
		/// The initial indices.
		/// </summary>
		public int[] InitialItemIndices;

		/// <summary>
		/// The selected indices.
		/// </summary>
		public int[] SelectedItemIndices;

		/// <summary>
		/// The format info.
		/// </summary>
		public JobDetailStrFormatInfo FormatInfo;

		/// <summary>
		/// The selection type.
		/// </summary>
		public ListSelectionType SelectionType;
	}

	/// <summary>
	/// This class stores the GPS information and delegates required for a GPSDetail input. 
	/// </summary>
	public class GPSDetailInfo
	{
		/// <summary>
		/// Used to store the current GPS collected.
		/// </summary>
		public GPSInfo GPSInfo;

		/// <summary>
		/// Used to store the initial GPS.
		/// </summary>
		public GPSInfo GPSInitialInfo;

		/// <summary>
		/// This delegate handles precision low warning confirmation or 
		/// cancellation details from GPS test screen. 
		/// 
		/// The bool values that can be returned are: 
		/// True - Accept the collected GPS
		/// False - Ask for more GPS Collection
		/// </summary>
		public SavingLowPrecisionDelegate PrecisionLow;

		/// <summary>
		/// The saving low precision delegate.
		/// </summary>
		public delegate bool SavingLowPrecisionDelegate (object sender, LowPrecisionArgs e);
	}

	/// <summary>
	/// This class stores information for a Barcode detail. 
	/// </summary>
	public class BarcodeDetailInfo
	{
		/// <summary>
		/// Stores the barcode info collected.
		/// </summary>
		public BarcodeInfo BarcodeInfo;

		/// <summary>
		/// Used to store the initial barcode, if the input is not mandatory.
		/// </summary>
		public BarcodeInfo BarcodeInitialInfo;

		/// <summary>
		/// Used for storing the text format information when displayed on screen. 
		/// </summary>
		public JobDetailStrFormatInfo FormatInfo;

		/// <summary>
		/// The field value.
		/// </summary>
		public Origin.GenLib.Field FieldValue;
	}

	/// <summary>
	/// This class stores the date and time entered for this input.
	/// </summary>
	public class DateDetailInfo
	{
		/// <summary>
		/// The date time value.
		/// </summary>
		public DateTime DateTimeValue;

		/// <summary>
		/// The initial date time value.
		/// </summary>
		public DateTime InitialDateTimeValue;

		/// <summary>
		/// The enable time input bool value, if Time TagInfo is disabled, then we set this to false, true otherwise. 
		/// </summary>
		public bool EnableTimeInput;

		/// <summary>
		/// The string minimum date time value.
		/// </summary>
		public string StrMinDateTimeValue;

		/// <summary>
		/// The string max date time value.
		/// </summary>
		public string StrMaxDateTimeValue;
	}

	/// <summary>
	/// This class stores the photo data and delegates for a Photo input.
	/// </summary>
	public class PhotoDetailInfo
	{
		/// <summary>
		/// The photo data in currently on screen.
		/// </summary>
		public byte[] PhotoData;

		/// <summary>
		/// The initial photo data loaded.
		/// </summary>
		public byte[] InitialPhotoData;

		/// <summary>
		/// The required state of the Photo Dialog State to be operational when Photo Input is loaded. 
		/// 
		/// Valid values for this property are: 
		/// PhotoDialogState.LaunchCamera: Launches the camera application.
		/// PhotoDialogState.SavingPermission: Asks for a Yes or No confirmation for saving the photo locally.
		/// </summary>
		public PhotoDialogState PhotoDialogState;

		/// <summary>
		/// The max number of photos allowed for this input. 
		/// </summary>
		public int MaxPhotos;
	}

	/// <summary>
	/// This class stores the text value information like regular text input. 
	/// </summary>
	public class TextDetailInfo
	{
		/// <summary>
		/// This variable is used to store the initial text value of the input. This is used
		/// when cancel is pressed to revert back to this text.
		/// </summary>
		public string InitialTextValue;

		/// <summary>
		/// The format info. 
		/// </summary>
		public JobDetailStrFormatInfo FormatInfo;

		/// <summary>
		/// The field value.
		/// </summary>
		public Origin.GenLib.Field FieldValue;

		/// <summary>
		/// The text value loaded from the web service. 
		/// </summary>
		public string TextValue;
	}

	/// <summary>
	/// This class stores the information required for Sketch.
	/// </summary>
	public class SketchDetailInfo
	{
		/// <summary>
		/// Type of the sketch.
		/// 
		/// Valid values for this enumeration are: 
		/// SketchType.NotSet: Sketch data is not loaded, platforms will define a predefined image for these kinds.
		/// SketchType.Image: Sketch data is an image loaded from web service, these screens are read-only.
		///                   Sketch data will have the width and height data, setting back these values is invalid operation.
		/// SketchType.Sketch: Sketch data is a user drawn image, these screens allow editing, where we can 
		///                    add lines to the sketch and also remove every single "stroke" using undo operation in the platform.
		///                    The platforms need to add the platform's image as background to this drawn image.
		/// </summary>
		public SketchType SketchType;

		/// <summary>
		/// Stores the sketch data.
		/// </summary>
		public Origin.GenLib.Sketch SketchData;

		/// <summary>
		/// Stores the initial sketch loaded. IOS and PPC behaviours regarding this variable are a bit different:
		/// 
		/// IOS: It sets this property to null by itself whenever there is a change to interface and Reset method
		/// was called, i.e., Reset method resets all edits done on the screen. 
		/// When there is a request to remove the initial sketch, we set this value to null, so the platforms 
		/// do not launch with initial sketch. 
		/// 
		/// PPC: This property is only loaded when there is a set initial sketch request from the web service. 
		/// If request is not available, nothing needs to be set, this property is not set to null and Reset
		/// method does not reset the current drawn image. 
		/// 
		/// For now, we only use this variable when user can edit the image. We are not checking the MandatoryState
		/// because setting this variable to null or non-null is also not guaranteed that there will be a change 
		/// to MandatoryState. For example, An optional input may have drawn image, i.e., sketch data is not null
		/// and now when reset is called, this variable is set to null, such that the platforms can then clear the
		/// drawn image, sketch data still stores the drawn image for further modifications if required. 
		/// </summary>
		public Origin.GenLib.Sketch InitialSketchData;

		/// <summary>
		/// This value states the maximum number of points that can be there on the sketch drawn by the user.
		/// This value is set to 3000 by default for all sketches, as there will not be any change to sketches 
		/// loaded from web service. Only 100 points at max must be drawn as background when such sketches are provided.  
		/// </summary>
		public int MaxNoOfPoints;
        
		/// <summary>
		/// Max No of points that must be allowed by default is 3000. 
		/// </summary>
		public const int DefaultMaxNoOfPoints = 3000;
	}
}
