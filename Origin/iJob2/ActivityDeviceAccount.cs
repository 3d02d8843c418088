/*
 * Shows the device account screen, where a user enters a company, a username and a password, then
 * connects the device and downloads its messages. OnCreate lays out the screen.
 * OnBackgroundLoadFinished then finds the widgets, fills them from the stored portal settings and
 * subscribes to the CAD message and progress events. A click on Connect validates the fields,
 * copies them into private fields and queues Glob.BusLogic.CAD.PerformConnectAndDownload on a
 * thread-pool thread. The result then comes back through CAD progress events, which drive the
 * progress dialog, turn a failure into a message box, or open the dashboard on success. Errors are
 * passed up as false returns, and callers read the text through GetLastError.
 */
using System;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Content.PM;
using Origin.iJob2.Model;

namespace Origin.iJob2
{
    /// <summary>
    /// Handling Orientation and ScreenSize changes keeps the activity alive on rotation, so the
    /// fields and the CAD subscriptions are not lost. StateHidden keeps the soft keyboard closed
    /// when the screen opens.
    /// </summary>
    [Activity(Label = "MideZo", ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize, WindowSoftInputMode = SoftInput.StateHidden)]
    public class ActivityDeviceAccount : iJobActivity
    {
        /// <summary>
        /// These hold the values taken from the editors at the moment Connect was clicked. The
        /// worker thread and the Connecting log line read these fields, not the editors, which the
        /// user may still change.
        /// </summary>
        private string _userName = "";
        private string _password = "";
        private string _company = "";
        private EditText _etCompany;
        private EditText _etUsername;
        private EditText _etPassword;
        private Button _btConnect;
        private const int webServiceConnectionTimeout = 30000;              // in millisecs

        // Called after activity is created.
        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                OnCreate(bundle, "Device Account");
                // If SetupScreen returns false or throws, the error is logged and the activity
                // ends at once through Finish.
                if (!SetupScreen())
                {
                    AppLog.LogMessage(AppLog.LogMT.Error, "OnCreate", GetLastError());
                    Finish();
                    return;
                }
            }
            catch (Exception e)
            {
                AppLog.LogException("OnCreate", e);
                Finish();
            }
        }

        /// <summary>
        /// Sets only the layout and the title bar. The editors and the button are looked up later,
        /// in SetupOtherWidgets.
        /// </summary>
        private bool SetupScreen()
        {
            try
            {
                // Setup content view
                if (!SetupContentView(Resource.Layout.device_account))
                {
                    return Failure("SetupScreen", GetLastError());
                }

                // Setup text view title bar
                if (!SetupTextView(Resource.Id.tvTitleBar, Resource.String.DeviceAccountTitle))
                {
                    return Failure("SetupScreen", GetLastError());
                }

                return true;
            }
            catch (Exception e)
            {
                return Failure("SetupScreen", e);
            }
        }

        /// <summary>
        /// Must run after SetupScreen has set the layout, or the FindViewById lookups have nothing
        /// to search.
        /// </summary>
        private bool SetupOtherWidgets()
        {
            // Setup text editors and button
            try
            {
                _etCompany = FindEditText(Resource.Id.etCompany);
                _etUsername = FindEditText(Resource.Id.etUsername);
                _etPassword = FindEditText(Resource.Id.etPassword);

                _btConnect = FindViewById<Button>(Resource.Id.btConnect);

                // Once the device is connected, the screen only displays the stored settings. The
                // editors become read-only and no Click handler is attached, so a second connect
                // cannot be started here.
                if (Glob.GData.BusLogic.iJob2Settings.deviceConnectStatus == iJob2Settings.DeviceConnectStatus.Connected)
                {
                    UI.MakeEditTextReadOnly(this, _etCompany);
                    UI.MakeEditTextReadOnly(this, _etUsername);
                    UI.MakeEditTextReadOnly(this, _etPassword);
                    // Invisible hides the button but, unlike Gone, keeps its space in the layout.
                    _btConnect.Visibility = ViewStates.Invisible;
                }
                else
                {
                    _etCompany.Hint = this.Resources.GetString(Resource.String.CompanyHintText);
                    _etUsername.Hint = this.Resources.GetString(Resource.String.UsernameHintText);
                    _etPassword.Hint = this.Resources.GetString(Resource.String.PasswordHintText);
                    // The handler is attached only in the not-connected branch. The hints only
                    // show while an editor's text is empty.
                    _btConnect.Click += ConnectClicked;
                }
                return true;
            }
            catch (Exception e)
            {
                return Failure("SetupOtherWidgets", e);
            }
        }
    
        // Called when activity is destroyed.
        public override void Finish()
        {
            try
            {
                // Finish can run from the OnCreate failure path before SetupOtherWidgets has found
                // the widgets. In that case these fields are still null, so the null-tolerant
                // dispose helper is used.
                GlobalData.DisposeViewIfNotNull(_etCompany);
                GlobalData.DisposeViewIfNotNull(_etUsername);
                GlobalData.DisposeViewIfNotNull(_etPassword);
                GlobalData.DisposeViewIfNotNull(_btConnect);
                // The CAD handlers go with the screen, so a later screen does not find them doubled.
                if (Glob.GInitialised)
                {
                    Glob.BusLogic.CAD.CADMessageEventHandler -= CADMessage;
                    Glob.BusLogic.CAD.CADProgressUpdateEventHandler -= CADProgressUpdate;
                }
                base.Finish();
            }
            catch (Exception e)
            {
                AppLog.LogException("Finish", e);
            }
        }

        // Perform any work that needs to be done in background thread - called by OnBackgroundLoad() base method.
        protected override bool OnBackgroundLoad()
        {
            try
            {
                // Nothing on this screen needs loading off the UI thread.
                return true;
            }
            catch (Exception e)
            {
                return Failure("OnBackgroundLoad", e);
            }
        }

        // Perform work that should be done once all UI thread work is finished - called by OnBackgroundLoadFinished() base method.
        protected override bool OnBackgroundLoadFinished()
        {
            try
            {
                // The widgets must be found first, because RefreshDeviceAccountInfo writes
                // directly into _etCompany, _etUsername and _etPassword.
                if (!SetupOtherWidgets())
                {
                    return Failure("OnBackgroundLoadFinished", GetLastError());
                }

                // A failure here stops the load before the CAD handlers are subscribed.
                if (!RefreshDeviceAccountInfo())
                {
                    return Failure("OnBackgroundLoadFinished", GetLastError());
                }

                // These subscriptions are removed when the download completes and in Finish.
                Glob.BusLogic.CAD.CADMessageEventHandler += CADMessage;
                Glob.BusLogic.CAD.CADProgressUpdateEventHandler += CADProgressUpdate;

                return true;
            }
            catch (Exception e)
            {
                return Failure("OnBackgroundLoadFinished", e);
            }
        }

        // Refreshes screen to display device account info.
        private bool RefreshDeviceAccountInfo()
        {
            try
            {
                if (!UpdateControlsWithMemValues())
                {
                    return Failure("RefreshDeviceAccountInfo", GetLastError());
                }
                return true;
            }
            catch (Exception e)
            {
                return Failure("RefreshDeviceAccountInfo", e);
            }
        }

        // Updates info on UI thread.
        private bool UpdateControlsWithMemValues()
        {
            try
            {
                // Copies the stored portal settings, including the password, into the editors. In
                // the connected state this is all the screen shows.
                _etCompany.Text = Glob.BusLogic.iJob2Settings.portalSettings.Company;
                _etUsername.Text = Glob.BusLogic.iJob2Settings.portalSettings.Username;
                _etPassword.Text = Glob.BusLogic.iJob2Settings.portalSettings.Password;
                return true;
            }
            catch (Exception e)
            {
                return Failure("UpdateControlsWithMemValues", e);
            }
        }

        // Calls portal settings download operation - asynchronously.
        private bool CallConnect()
        {
            try
            {
                // The connect and download run on a thread-pool thread, so CallConnect returns
                // true as soon as the work is queued, not when it finishes. The outcome arrives
                // later through the CAD events.
                System.Threading.ThreadPool.QueueUserWorkItem(delegate (object callback)
                {
                    // This runs on the worker thread and reads the credential fields that
                    // DoConnect set just before queuing the work.
                    if (!Glob.BusLogic.CAD.PerformConnectAndDownload(_company, _userName, _password))
                    {
                        AppLog.LogMessage(AppLog.LogMT.Error, Glob.BusLogic.CAD.GetLastError());
                        // A false return is handled here rather than through a Failed event. The
                        // dialog is hidden and the button re-enabled through helpers that marshal
                        // onto the UI thread.
                        ShowOrHideGeneralProgressDialogFromThread(false);
                        EnableConnectButton(true);
                    }
                });
                return true;
            }
            catch (Exception e)
            {
                return Failure("CallConnect", e);
            }
        }
    
        // Called when a device connect message is received.
        private void CADMessage(object sender, CADMessageEventArgs e)
        {
            AppLog.LogMessage(AppLog.LogMT.Info, string.Format("CAD: {0}", e.Message));
        }

        // Called when a device connect progress update is received.
        private void CADProgressUpdate(object sender, CADProgressUpdateEventArgs e)
        {
            // An event handler cannot return a failure, so a false result from the handler is only
            // logged.
            if (!HandleCADProgressUpdate(e))
            {
                AppLog.LogMessage(AppLog.LogMT.Error, GetLastError());
            }
        }

        // Called when a device connect progress update is received.
        private bool HandleCADProgressUpdate(CADProgressUpdateEventArgs e)
        {
            try
            {
                // The Connecting, DownloadingMessages and ProcessingMessages cases only update the
                // progress dialog text, through the FromThread helpers. Only Connecting also shows
                // the dialog. Any status not listed falls through and returns true.
                switch (e.ProgressStatus)
                {
                    case CADProgressStatus.Connecting:
                        AppLog.LogMessage(AppLog.LogMT.Info, "Connecting as device '" + _userName + "', Company '" + _company + "'.");
                        UpdateGeneralProgressDialogFromThread(this.Resources.GetString(Resource.String.Info), this.Resources.GetString(Resource.String.Connecting));
                        ShowOrHideGeneralProgressDialogFromThread(true);
                        break;
                    case CADProgressStatus.DownloadingMessages:
                        AppLog.LogMessage(AppLog.LogMT.Info, "Connect successful.  Downloading messages.");
                        UpdateGeneralProgressDialogFromThread(this.Resources.GetString(Resource.String.DownloadingMessages));
                        break;
                    case CADProgressStatus.ProcessingMessages:
                        if (e.ProgressData == null)
                        {
                            UpdateGeneralProgressDialogFromThread(this.Resources.GetString(Resource.String.ExecutingMessages));
                        }
                        else
                        {
                            // When ProgressData is present it is expected to be a
                            // CADProcessingMessageInfo. For example, set 2 of 5 is formatted into
                            // the ExecutingMessageGroup template as the current and total counts.
                            CADProcessingMessageInfo processingMessageInfo = (CADProcessingMessageInfo)e.ProgressData;
                            UpdateGeneralProgressDialogFromThread(string.Format(this.Resources.GetString(Resource.String.ExecutingMessageGroup), processingMessageInfo.CurrentMessageSet, processingMessageInfo.TotalMessageSets));
                        }
                        break;
                    case CADProgressStatus.Failed:
                        // The failure text is chosen from the failure reason in CADFailed. A false
                        // return from CADFailed is passed up with its recorded error.
                        if (!CADFailed(e))
                        {
                            return Failure("HandleCADProgressUpdate", GetLastError());
                        }
                        break;
                    case CADProgressStatus.Succeeded:
                        AppLog.LogMessage(AppLog.LogMT.Info, "Message download successful.");

                        // The unsubscribing, the dialog change and the navigation are queued
                        // together onto the UI thread. Removing the handlers first means no
                        // further progress event reaches this screen while it closes.
                        RunOnUiThread(() =>
                        {
                            Glob.BusLogic.CAD.CADMessageEventHandler -= CADMessage;
                            Glob.BusLogic.CAD.CADProgressUpdateEventHandler -= CADProgressUpdate;
                            ShowOrHideGeneralProgressDialog(false);
                            StartActivity(typeof(ActivityDashboard));
                            Finish();
                        });
                        break;
                }
                return true;
            }
            catch (Exception e2)
            {
                return Failure("HandleCADProgressUpdate", e2);
            }
        }

        // Called when cad connect/download fails.  Error message is shown on UI thread.
        private bool CADFailed(CADProgressUpdateEventArgs e)
        {
            try
            {
                // Respond to device connect failure event - messages could either come from app statics or from returned results in progress data.
                string failureMessage = null;

                // For a Failed status, ProgressData is cast to CADFailureInfo. A null or different
                // object makes the cast throw, which the catch below turns into a false return.
                CADFailureInfo cadFailureInfo = (CADFailureInfo)e.ProgressData;
                switch (cadFailureInfo.FailureReason)
                {
                    case CADFailureReason.XMLDeserializeFailed:
                        failureMessage = this.Resources.GetString(Resource.String.NoPortalSettings);
                        break;

                    case CADFailureReason.ConnectDeviceWSFailed:
                        // For this reason, FailureExtraData carries the web service's
                        // ConnectDeviceReturnValue, which is mapped to user-facing text.
                        failureMessage = GetConnectDeviceResultFriendlyText((ConnectDeviceReturnValue)cadFailureInfo.FailureExtraData);
                        break;

                    case CADFailureReason.StartIMSFailed:
                    case CADFailureReason.DoRefreshFailed:
                        failureMessage = this.Resources.GetString(Resource.String.DownloadError);
                        break;

                    case CADFailureReason.SetPortalMessageIDFailed:
                        failureMessage = this.Resources.GetString(Resource.String.CannotPutDeviceInSync);
                        break;

                    case CADFailureReason.ConnectDeviceWSConnectionFailure:
                        failureMessage = this.Resources.GetString(Resource.String.UnableToConnect);
                        break;

                    case CADFailureReason.ConnectDeviceWSGeneralWebException:
                    case CADFailureReason.Exception:
                        failureMessage = this.Resources.GetString(Resource.String.ConnectException);
                        break;

                    case CADFailureReason.IMSEnableMessageProcessingFailed:
                        failureMessage = this.Resources.GetString(Resource.String.MessageProcessingError);
                        break;

                    case CADFailureReason.UndefinedConnectDeviceWSReturnValue:
                    case CADFailureReason.SaveSettingsFailed:
                        failureMessage = this.Resources.GetString(Resource.String.ServerCommsErrorHasOccurred);
                        break;

                    case CADFailureReason.ConnectDeviceWSTimeout:
                        failureMessage = this.Resources.GetString(Resource.String.UnableToConnect);
                        break;
                }

                // Any reason not listed in the switch leaves failureMessage null, so the failure
                // is not shown to the user.
                if (failureMessage != null)
                {
                    ShowErrorMessageDialogFromThread(failureMessage);
                }

                return true;
            }
            catch (Exception e2)
            {
                return Failure("CADFailed", e2);
            }
        }

        // Enables/disables connect on buttons.  Usually to prevent the user from clicking connect more than once.  Disabled initially - re-enabled if failure occurs.
        private void EnableConnectButton(bool enable)
        {
            // Handled on UI thread.
            RunOnUiThread(() =>
            {
                // The setter runs inside RunOnUiThread, so this method can be called from the
                // worker thread, as CallConnect does.
                _btConnect.Enabled = enable;
            });
        }

        // Shows error message dialog on UI thread.
        private void ShowErrorMessageDialogFromThread(string title)
        {
            RunOnUiThread(() =>
            {
                UI.ShowMessageBox(this, UI.MessageBoxTitle.Error, title);
            });
        }

        // Validates Settings before connecting.
        private bool ValidateSettings(ref bool validateSuccess, ref string validateFailureMessage)
        {
            try
            {
                // The return value only reports whether the check ran without an exception. The
                // outcome goes back through validateSuccess. Fields are checked in the order
                // company, username, password, and only the first empty one sets the message. For
                // example, a filled company with an empty username and an empty password gives
                // EnterAUsername. Only an exactly empty string fails, so text made of spaces
                // passes.
                validateSuccess = false;

                // See if company is empty
                if (_etCompany.Text == "")
                {
                    validateFailureMessage = this.Resources.GetString(Resource.String.EnterCompany);
                    return true;
                }

                // See if user name is empty
                if (_etUsername.Text == "")
                {
                    validateFailureMessage = this.Resources.GetString(Resource.String.EnterAUsername);
                    return true;
                }

                // See if password is empty
                if (_etPassword.Text == "")
                {
                    validateFailureMessage = this.Resources.GetString(Resource.String.EnterAPassword);
                    return true;
                }

                // Passed validation...
                validateSuccess = true;

                return true;
            }
            catch (Exception e)
            {
                return Failure("ValidateSettings", e);
            }
        }

        // Called when connect is clicked.
        private void ConnectClicked(object o, EventArgs args)
        {
            try
            {
                if (!DoConnect())
                {
                    AppLog.LogMessage(AppLog.LogMT.Error, GetLastError());
                }

            }
            catch (Exception e)
            {
                AppLog.LogException("ConnectClicked", e);
            }
        }

        // Handles a connect action on the user interface
        private bool DoConnect()
        {
            try
            {
                bool validateSuccess = false;
                string validateFailureMessage = "";

                // A false return means ValidateSettings threw. Invalid input is signalled through
                // validateSuccess instead.
                if (!ValidateSettings(ref validateSuccess, ref validateFailureMessage))
                {
                    return Failure("DoConnect", GetLastError());
                }

                // Invalid input is not an error. A toast shows the message, and true is returned
                // so nothing is logged.
                if (!validateSuccess)
                {
                    UI.ShowToast(this, validateFailureMessage);
                    return true;
                }

                // Save user name, company & password
                _userName = _etUsername.Text;
                // The fields are copied before CallConnect queues the work, because the worker
                // reads them.
                _password = _etPassword.Text;
                _company = _etCompany.Text;

                // Start connect and download on a background thread
                if (!CallConnect())
                {
                    return Failure("DoConnect", GetLastError());
                }

                // The button is disabled only after the work has been queued. It is re-enabled
                // from the worker if PerformConnectAndDownload returns false.
                _btConnect.Enabled = false;

                return true;
            }
            catch (Exception e)
            {
                return Failure("DoConnect", e);
            }
        }

        private string GetConnectDeviceResultFriendlyText(ConnectDeviceReturnValue value)
        {
            string returnString = string.Empty;
            // Values not listed fall to default and, like DeviceAccountIsDisconnected, show
            // UnableToConnect.
            switch (value)
            {
                case ConnectDeviceReturnValue.DeviceIDMismatch:
                // A Success or DeviceIDMismatch value reaching this failure path is shown as an
                // unknown error, as are the back office's own failures.
                case ConnectDeviceReturnValue.Success:
                case ConnectDeviceReturnValue.Exception:
                case ConnectDeviceReturnValue.GatewayWSReturnedFailure:
                case ConnectDeviceReturnValue.iJobBPLCWSReturnedFailure:
                    returnString = this.Resources.GetString(Resource.String.UnknownErrorContactServer);
                    break;

                case ConnectDeviceReturnValue.UsernameDoesNotExist:
                    // The templates receive the field's label, taken from the same resource used
                    // as its hint. For example, PasswordIncorrect fills
                    // DevConnUnsuccessfulInvalidPassword with the PasswordHintText string.
                    returnString = string.Format(this.Resources.GetString(Resource.String.DevConnUnsuccessfulInvalidField), this.Resources.GetString(Resource.String.UsernameHintText));
                    break;

                case ConnectDeviceReturnValue.CompanyDoesNotExist:
                    returnString = string.Format(this.Resources.GetString(Resource.String.DevConnUnsuccessfulInvalidCompany), this.Resources.GetString(Resource.String.CompanyHintText));
                    break;

                case ConnectDeviceReturnValue.PasswordIncorrect:
                    returnString = string.Format(this.Resources.GetString(Resource.String.DevConnUnsuccessfulInvalidPassword), this.Resources.GetString(Resource.String.PasswordHintText));
                    break;

                case ConnectDeviceReturnValue.UsernameNullOrEmpty:
                    // A blank username uses its own template, DevConnUnsuccessfulBlankUsername,
                    // while a blank company or password shares DevConnUnsuccessfulBlankField.
                    returnString = string.Format(this.Resources.GetString(Resource.String.DevConnUnsuccessfulBlankUsername), this.Resources.GetString(Resource.String.UsernameHintText));
                    break;

                case ConnectDeviceReturnValue.CompanyNullOrEmpty:
                    returnString = string.Format(this.Resources.GetString(Resource.String.DevConnUnsuccessfulBlankField), this.Resources.GetString(Resource.String.CompanyHintText));
                    break;

                case ConnectDeviceReturnValue.PasswordNullOrEmpty:
                    returnString = string.Format(this.Resources.GetString(Resource.String.DevConnUnsuccessfulBlankField), this.Resources.GetString(Resource.String.PasswordHintText));
                    break;

                case ConnectDeviceReturnValue.DeviceAccountIsDisconnected:
                    returnString = this.Resources.GetString(Resource.String.UnableToConnect);
                    break;

                case ConnectDeviceReturnValue.DeviceAccountDisabled:
                // A disabled device account and a disabled user both show the same
                // DevConnUnsuccessfulDeviceDisabled text.
                case ConnectDeviceReturnValue.UserIsDisabled:
                    returnString = this.Resources.GetString(Resource.String.DevConnUnsuccessfulDeviceDisabled);
                    break;

                default:
                    returnString = this.Resources.GetString(Resource.String.UnableToConnect);
                    break;
            }
            return returnString;
        }
    }
}
