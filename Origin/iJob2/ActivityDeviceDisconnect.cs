using System;
using System.Threading;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Content.PM;
using Origin.iJob2.Model;

namespace Origin.iJob2
{
    /// <summary>
    /// Orientation and screen size changes are handled in place, so the poll timer and the
    /// disconnect in progress survive rotation.
    /// </summary>
    [Activity(Label = "MideZo", ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize, WindowSoftInputMode = SoftInput.StateHidden)]
    public class ActivityDeviceDisconnect : iJobActivity
    {
        /// <summary>
        /// The mode is set by each refresh and decides whether disconnect is offered and whether
        /// polling runs.
        /// </summary>
        private enum DisconnectMode { NoUnsentJobs, UnsentJobs };
        /// <summary>
        /// The interval is 60000 ms, so the unsent count can lag by up to a minute after jobs are
        /// sent.
        /// </summary>
        private const int UnsentJobsPollInterval = 60000;           // If we are disconnecting due to unsent jobs, refresh info every X millisecs to update amount of unsent jobs

        private TextView _tvInfo;
        private TextView _tvUnsentJobs;
        private TextView _tvInfo2;
        private TextView _tvFooter;
        private Button _btConnect;

        private Timer _unsentJobsTimer;
        private DisconnectMode _currentDisconnectMode;

        // Called after activity is created.
        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                OnCreate(bundle, "Device Disconnect");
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

        private bool SetupScreen()
        {
            try
            {
                // Setup content view
                if (!SetupContentView(Resource.Layout.device_disconnect))
                {
                    return Failure("SetupScreen", GetLastError());
                }

                // Setup text view title bar
                if (!SetupTextView(Resource.Id.tvTitleBar, Resource.String.DeviceConnectionTitle))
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

        private bool SetupOtherWidgets()
        {
            try
            {
                _btConnect = FindViewById<Button>(Resource.Id.btConnect);
                _btConnect.Click += ConnectClicked;

                _tvInfo = FindViewById<TextView>(Resource.Id.tvInfo);
                _tvUnsentJobs = FindViewById<TextView>(Resource.Id.tvUnsentJobs);
                _tvInfo2 = FindViewById<TextView>(Resource.Id.tvInfo2);
                _tvFooter = FindViewById<TextView>(Resource.Id.tvFooter);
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
                // The timer is disposed as well as the views, so a poll cannot refresh views that
                // have already been disposed.
                GlobalData.DisposeViewIfNotNull(_btConnect);
                GlobalData.DisposeViewIfNotNull(_tvInfo);
                GlobalData.DisposeViewIfNotNull(_tvUnsentJobs);
                GlobalData.DisposeViewIfNotNull(_tvInfo2);
                GlobalData.DisposeViewIfNotNull(_tvFooter);

                if (_unsentJobsTimer != null)
                {
                    _unsentJobsTimer.Dispose();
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
                // The views must be found before the refresh writes to them.
                if (!SetupOtherWidgets())
                {
                    return Failure("OnBackgroundLoadFinished", GetLastError());
                }

                if (!RefreshDeviceDisconnectInfo())
                {
                    return Failure("OnBackgroundLoadFinished", GetLastError());
                }

                // Polling is started only when jobs are still unsent, and a later refresh stops it
                // once the count reaches zero.
                if (_currentDisconnectMode == DisconnectMode.UnsentJobs)
                {
                    if (!StartUnsentJobsTimer())
                    {
                        return Failure("OnBackgroundLoadFinished", GetLastError());
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                return Failure("OnBackgroundLoadFinished", e);
            }
        }

        // Refreshes screen to display device disconnect correct info.
        private bool RefreshDeviceDisconnectInfo()
        {
            try
            {
                // Update info - info shown can change whilst screen is displayed as background thread can download new messages
                _tvInfo.Text = string.Format(this.Resources.GetString(Resource.String.DeviceDisconnectInfo), Glob.BusLogic.iJob2Settings.portalSettings.Username);
                _tvInfo2.Text = this.Resources.GetString(Resource.String.DeviceDisconnectInfo2);
                // The footer shows company, user name and device number, each after its own label.
                _tvFooter.Text = string.Format(this.Resources.GetString(Resource.String.PontelSettingsFooter), this.Resources.GetString(Resource.String.CompanyHintText), Glob.BusLogic.iJob2Settings.portalSettings.Company, this.Resources.GetString(Resource.String.UsernameHintText), Glob.BusLogic.iJob2Settings.portalSettings.Username, this.Resources.GetString(Resource.String.DeviceNumberHintText), Glob.BusLogic.iJob2Settings.deviceID.ToString());

                // See if device has unsent jobs
                int noOfUnsentJobs = 0;
                if (!GetUnsentJobCount(ref noOfUnsentJobs))
                {
                    return Failure("RefreshDeviceDisconnectInfo", GetLastError());
                }

                // Any job still new or pending blocks the disconnect by hiding the button, so the
                // local database is never wiped while unsent jobs remain.
                if (noOfUnsentJobs > 0)
                {
                    // Have unsent jobs
                    _currentDisconnectMode = DisconnectMode.UnsentJobs;

                    // Extra text
                    if (noOfUnsentJobs == 1)
                    {
                        _tvUnsentJobs.Text = this.Resources.GetString(Resource.String.CannotDisconnectWhileUnsentJobsSingle);
                    }
                    else
                    {
                        _tvUnsentJobs.Text = string.Format(this.Resources.GetString(Resource.String.CannotDisconnectWhileUnsentJobs), noOfUnsentJobs.ToString());
                    }

                    _btConnect.Visibility = ViewStates.Gone;
                    _tvUnsentJobs.Visibility = ViewStates.Visible;
                    _tvInfo2.Visibility = ViewStates.Visible;
                }
                else
                {
                    // Do not have unsent jobs
                    _currentDisconnectMode = DisconnectMode.NoUnsentJobs;
                    _btConnect.Visibility = ViewStates.Visible;
                    _tvUnsentJobs.Visibility = ViewStates.Gone;
                    _tvInfo2.Visibility = ViewStates.Gone;
                    // Polling stops once nothing is pending, and the timer is kept for a later
                    // restart.
                    StopUnsentJobsTimer();
                }

                return true;
            }
            catch (Exception e)
            {
                return Failure("RefreshDeviceDisconnectInfo", e);
            }
        }

        // Gets total number of jobs awaiting sending or being sent; an open job has nothing to send.
        private bool GetUnsentJobCount(ref int noOfUnsentJobs)
        {
            int noOfNewJobs = 0;
            int noOfPendingJobs = 0;

            try
            {
                // The output is reset first, so a failed lookup leaves zero, not a stale count.
                noOfUnsentJobs = 0;

                if (!Glob.BusLogic.GetNumberOfJobsAtTransmitStatus(TransmitStatus.Ready, ref noOfNewJobs))
                {
                    return Failure("GetUnsentJobCount", Glob.BusLogic.GetLastError());
                }

                if (!Glob.BusLogic.GetNumberOfJobsAtTransmitStatus(TransmitStatus.Pending, ref noOfPendingJobs))
                {
                    return Failure("GetUnsentJobCount", Glob.BusLogic.GetLastError());
                }

                // For example, 2 new jobs and 3 pending jobs give 5 unsent.
                noOfUnsentJobs = noOfNewJobs + noOfPendingJobs;

                return true;
            }
            catch (Exception e)
            {
                return Failure("GetUnsentJobCount", e);
            }
        }

        // Starts a polling time that re-checks number of unsent jobs in db and refreshes message displayed.
        private bool StartUnsentJobsTimer()
        {
            try
            {
                // A single timer is reused, and Change only reschedules it, so calling this twice
                // does not create two timers.
                if (_unsentJobsTimer == null)
                {
                    TimerCallback timerDelegate = new TimerCallback(UnsentJobsTimerEventProcessor);
                    _unsentJobsTimer = new Timer(timerDelegate);
                }

                _unsentJobsTimer.Change(UnsentJobsPollInterval, UnsentJobsPollInterval);

                return true;
            }
            catch (Exception e)
            {
                return Failure("StartUnsentJobsTimer", e);
            }
        }

        // Stops unsent jobs timer.
        private bool StopUnsentJobsTimer()
        {
            try
            {
                if (_unsentJobsTimer != null)
                {
                    // Infinite due time and period pause the timer without disposing it.
                    _unsentJobsTimer.Change(Timeout.Infinite, Timeout.Infinite);
                }

                return true;
            }
            catch (Exception e)
            {
                return Failure("StopUnsentJobsTimer", e);
            }
        }

        // Timer callback event handler.
        private void UnsentJobsTimerEventProcessor(object stateInfo)
        {
            // Perform on UI thread
            RunOnUiThread(() =>
            {
                if (!RefreshDeviceDisconnectInfo())
                {
                    AppLog.LogMessage(AppLog.LogMT.Error, "Failed to refresh screen from timer callback with error: " + GetLastError());
                }
            });
        }

        // Deletes db and re-creates on a  background thread.  When finished, navigate to device account screen if succeeded.
        private bool DeleteAndRecreateDatabase()
        {
            try
            {
                // The progress dialog reuses the Connecting text for the wipe.
                UpdateGeneralProgressDialog(this.Resources.GetString(Resource.String.Info), this.Resources.GetString(Resource.String.Connecting));
                ShowOrHideGeneralProgressDialog(true);

                // Perform action on separate thread - if it succeeds, navigate to device account screen
                System.Threading.ThreadPool.QueueUserWorkItem(delegate (object o)
                {
                    // A false return here only means an exception was caught, and it is logged as
                    // Info.
                    if (!PerformDeleteAndRecreateActionsEntryPoint())
                    {
                        AppLog.LogMessage(AppLog.LogMT.Info, GetLastError());
                    }
                });
                return true;
            }
            catch (Exception e)
            {
                return Failure("DeleteAndRecreateDatabase", e);
            }
        }

        // Entry point for 'Delete and Recreate' action.
        private bool PerformDeleteAndRecreateActionsEntryPoint()
        {
            try
            {
                bool success = PerformDeleteAndRecreateActions();
                // The last error is read straight after the work runs, before the dialog and UI
                // calls that follow could change it.
                string lastError = GetLastError();

                ShowOrHideGeneralProgressDialogFromThread(false);

                // Only show message box if failed, if success, navigate to new screen for new device account connection
                if (success)
                {
                    // Navigate to device account screen - need to do this on UI thread
                    RunOnUiThread(() =>
                    {
                        if (!GoToDeviceAccountScreen())
                        {
                            AppLog.LogMessage(AppLog.LogMT.Error, GetLastError());
                        }
                    });
                }
                else
                {
                    // Error performing delete - show message box - do this on UI thread
                    RunOnUiThread(() =>
                    {
                        UI.ShowMessageBox(this, UI.MessageBoxTitle.Error, this.Resources.GetString(Resource.String.ConnectFailAfterDelAndRecreate));
                    });

                    AppLog.LogMessage(AppLog.LogMT.Error, lastError);
                }

                return true;
            }
            catch (Exception e)
            {
                return Failure("PerformDeleteAndRecreateActionsEntryPoint", e);
            }
        }

        // Performs delete and recreate action
        private bool PerformDeleteAndRecreateActions()
        {
            try
            {
                AppLog.LogMessage(AppLog.LogMT.Info, "Starting 'Delete and Recreate' database procedure");

                // 1) Stop ims thread if started and remove all event handlers.
                AppLog.LogMessage(AppLog.LogMT.Info, "Stage 1: Stopping IMS thread and removing event handlers");

                // The stopped event lets this pool thread block until IMS has really stopped,
                // before its handlers are removed and the database is deleted.
                var waitHandle = new System.Threading.AutoResetEvent(false);
                IMSStoppedEventHandler stoppedHandler = delegate (object sender, IMSMessageEventArgs e)
                {
                    waitHandle.Set();
                };

                if (Glob.BusLogic.IMS.Started)
                {
                    // IMS is running - stop it and wait for it to officially stop before removing event handlers
                    Glob.BusLogic.IMS.IMSStoppedEventHandler += stoppedHandler;
                    Glob.BusLogic.IMS.Stop();
                    // The wait has no timeout, so if IMS never raises its stopped event this
                    // thread blocks forever.
                    waitHandle.WaitOne();
                    Glob.BusLogic.IMS.IMSStoppedEventHandler -= stoppedHandler;
                }

                // Remove event handlers - some of them can be very long-lasting operations (e.g. uploading job status to server)
                if (!Glob.GData.RemoveIMSEventHandlers())
                {
                    return Failure("PerformDeleteAndRecreateActions", Glob.GData.GetLastError());
                }

                // 2) Stop database from being accessed and delete db file.
                AppLog.LogMessage(AppLog.LogMT.Info, "Stage 2: Deleting database file");

                // The database is deleted only after IMS has stopped and its handlers are gone, so
                // no handler can reach the file during the delete.
                if (!Glob.BusLogic.DeleteDatabase())
                {
                    return Failure("PerformDeleteAndRecreateActions", Glob.BusLogic.GetLastError());
                }

                // 3) Make GlobalData null as next time we return to main screen it will feel empty - this will make it re-populate messaging etc.
                Glob.GData = null;

                AppLog.LogMessage(AppLog.LogMT.Info, "Completed 'Delete and Recreate' database procedure");
                return true;
            }
            catch (Exception e)
            {
                return Failure("PerformDeleteAndRecreateActions", e);
            }
        }

        // Goes to device account.
        private bool GoToDeviceAccountScreen()
        {
            try
            {
                AppLog.LogMessage(AppLog.LogMT.Info, "Navigating to Device Account...");
                StartActivity(typeof(ActivityDeviceAccount));
                // The disconnect screen is finished, so back does not return to a screen for a
                // wiped device.
                Finish();
                return true;
            }
            catch (Exception e)
            {
                return Failure("GoToDeviceAccountScreen", e);
            }
        }

        // Called when connect is clicked.
        private void ConnectClicked(object o, EventArgs args)
        {
            try
            {
                if (!DeleteAndRecreateDatabase())
                {
                    AppLog.LogMessage(AppLog.LogMT.Error, GetLastError());
                }
            }
            catch (Exception e)
            {
                AppLog.LogException("ConnectClicked", e);
            }
        }
    }
}
