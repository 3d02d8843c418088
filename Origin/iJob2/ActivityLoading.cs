using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Views;
using Android.Widget;
using Android.OS;
using System;
using System.Threading;
using Origin.iJob2.Model;

namespace Origin.iJob2
{
    // MainLauncher means this activity gets loaded when app launched.
    [Activity (MainLauncher = true, Icon ="@drawable/ic_AppIcon", Theme = "@style/Theme.Splash", NoHistory = false, ConfigurationChanges=ConfigChanges.Orientation|ConfigChanges.ScreenSize)] 
    public class ActivityLoading: Activity
    {
        /// <summary>
        /// Views are looked up in OnCreate and disposed in Finish, so they are null if Finish runs
        /// before OnCreate has found them.
        /// </summary>
        TextView _tvLoadingStatus;
        ImageView _ivSplash;

        protected override void OnCreate(Bundle bundle)
        {
            // Set before anything else so any log line written during startup is tagged with this
            // module.
            AppLog.Module = "Startup";

            base.OnCreate(bundle);			
            SetContentView (Resource.Layout.layout_loading);

            _tvLoadingStatus = FindViewById<TextView>(Resource.Id.tvLoadingStatus);
            _ivSplash = FindViewById<ImageView>(Resource.Id.ivSplash);

            // Asked before any initialisation, because the log and database setup below may need
            // these permissions.
            string[] permissionsToAskFor = Permissions.GetDeniedPermissions(this);
            // null returned means they are all granted so we can go straight to InitialiseiJob
            if (permissionsToAskFor == null)
            {
                // threadpool to stop blocking the UI during potentially long initialization
                ThreadPool.QueueUserWorkItem(o => InitialiseiJob());
            }
            else
            {
                // we need to ask for some permissions first - this starts an async process that takes user input, 
                // then calls InitialiseiJob back on the appropriate async thread.
                RequestPermissions(permissionsToAskFor);
            }
        }

        /// <summary>
        /// Finish can be called from a thread-pool thread through InitialiseiJob, so these views
        /// are disposed on the UI thread after any status update already queued there.
        /// </summary>
        public override void Finish()
        {
            this.RunOnUiThread(() =>
            {
                if (_tvLoadingStatus != null) _tvLoadingStatus.Dispose();
                if (_ivSplash != null) _ivSplash.Dispose();
            });

            base.Finish();
        }
        
        /// <summary>
        /// The following is done in sequence
        /// 1. The log is truncated and the start is logged
        /// 2. Glob is initialised
        /// 3. The database status is logged and the next screen is shown
        /// </summary>
        void InitialiseiJob()
        {
            // Runs on a thread-pool thread, so UI work must go through RunOnUiThread; this is
            // reached after a permission result even if the user refused some permissions.
            try
            {
                // Truncation comes before the start banner so the banner is never cut from a fresh
                // run's log.
                AppLog.TruncateLogFile();
                AppLog.LogMessage(AppLog.LogMT.Info, "--------------- Started ---------------");

                UpdateLoadingStatusFromThread(Resource.String.strLoadingDatabase);

                // initialize glob
                Glob.GInit(Application);

                // continue with init
                if (!InitialiseiJobPart2())
                {
                    // On failure the error is logged, the log viewer opens so the user can read
                    // why, and the loading screen closes.
                    AppLog.LogMessage(AppLog.LogMT.Error, GetLastError());
                    this.StartActivity(typeof(ActivityLogViewer));
                    this.Finish();
                    return;
                }
            }
            catch (Exception ex)
            {
                // Both the log write and the dialog run on the UI thread, and the dialog needs
                // this activity still alive.
                this.RunOnUiThread(() =>
                    {
                        AppLog.LogException("InitialiseiJob", ex);
                        UI.ShowMessageBox(this, UI.MessageBoxTitle.Error, ex.ToString(), UI.MessageBoxButtons.OK, InitErrorConfirmedCallback);
                    });
            }
        }

        /// <summary>
        /// Returns false only when an exception was recorded through Failure; on success it has
        /// already started the next activity and finished this one.
        /// </summary>
        bool InitialiseiJobPart2()
        {
            try
            {
                // show db status
                switch (Glob.BusLogic.DBVersionInfo.VersionStatus)
                {
                    // A DBVersionStatus value with no case here logs nothing and startup carries
                    // on.
                    case DBVersionStatus.DatabaseCreated:
                        AppLog.LogMessage(AppLog.LogMT.Info, "Database created at version " + Glob.BusLogic.DBVersionInfo.SupportedDBVersion.ToString());
                        break;

                    case DBVersionStatus.DatabaseUpgraded:
                        AppLog.LogMessage(AppLog.LogMT.Info, "Database upgraded from version " + Glob.BusLogic.DBVersionInfo.OriginalDBVersion.ToString() + " to version " + Glob.BusLogic.DBVersionInfo.SupportedDBVersion.ToString());
                        break;

                    case DBVersionStatus.DatabaseIsMostRecent:
                        AppLog.LogMessage(AppLog.LogMT.Info, "Database is at supported version " + Glob.BusLogic.DBVersionInfo.SupportedDBVersion.ToString());
                        break;
                }

                // Format gives, for example, "05/03/2024 14:07:09" with day first and a 24-hour
                // clock.
                AppLog.LogMessage(AppLog.LogMT.Debug, "Time is : " + Glob.GData.GetCurrentTimeUsingBaseTime().ToString("dd/MM/yyyy HH:mm:ss"));

                // if we still need to ask for permissions, start ActivityPermissions
                if (Permissions.AllPermissionsGranted(this) == false)
                {
                    // Permissions are checked again because the user may have refused some in the
                    // system dialog; ActivityPermissions then needs the connect status passed as
                    // an int extra.
                    Intent activityPermissions = new Intent(this, typeof(ActivityPermissions));
                    activityPermissions.PutExtra("DeviceConnectStatus", (int)Glob.BusLogic.iJob2Settings.deviceConnectStatus);
                    StartActivity(activityPermissions);
                }
                else
                {
                    // otherwise we're good, so go the first screen
                    NaviController.GoToFirstScreen(this);
                }

                // close the loading screen
                this.Finish();
                // Returning true tells the caller that navigation and Finish have already
                // happened.
                return true;
            }
            catch (Exception ex)
            {
                return Failure("InitialiseiJobPart2", ex);
            }
        }

        /// <summary>
        /// After the error dialog is confirmed the screen only shows an aborted status and stays
        /// open, since back is disabled.
        /// </summary>
        void InitErrorConfirmedCallback(object o, DialogClickEventArgs args)
        {
            UpdateLoadingStatusFromThread(Resource.String.strAborted);
        }

        /// <summary>
        /// Updates UI to show current loading status
        /// This is is called from a thread whereas actually updating the status needs to happen on the UI thread
        /// </summary>
        /// <param name="stringID">StringID</param>
        void UpdateLoadingStatusFromThread(int stringID)
        {
            // The string is resolved on the calling thread; only the TextView update is sent to
            // the UI thread.
            UpdateLoadingStatusFromThread(this.GetString(stringID));
        }

        void UpdateLoadingStatusFromThread(string statusString)
        {
            this.RunOnUiThread (() =>
            {
                UpdateLoadingStatus(statusString);
            });
        }

        void UpdateLoadingStatus(string newText)
        {
            _tvLoadingStatus.Text = newText;
        }

        void RequestPermissions(string[] permissionsToAskFor)
        {
            try
            {                
                // The request code is ignored in OnRequestPermissionsResult, so any value works
                // while this is the only request.
                RequestPermissions(permissionsToAskFor, 1); // 1 here is a "requestCode"
            }
            catch (Exception ex)
            {
                // If the request cannot be shown, initialisation still goes ahead so the splash
                // screen does not stay forever.
                AppLog.LogException("RequestPermissions", ex);

                // ensure we do not hang during initialization
                ThreadPool.QueueUserWorkItem(o => InitialiseiJob());
            }
        }

        /// <summary>
        /// Starts initialisation whatever the user chose; missing permissions are handled later by
        /// InitialiseiJobPart2.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {            
            // calls InitialiseiJob in a thread to avoid blocking the UI
            ThreadPool.QueueUserWorkItem(o => InitialiseiJob());
        }            

        // disable back
        public override void OnBackPressed() { return; }

        #region Error Handling

        /// <summary>
        /// These wrappers record the error in ErrorMessage, and GetLastError reads the last one
        /// recorded.
        /// </summary>
        bool Failure(string funcName, string message)
        {
            return ErrorMessage.Failure(funcName, message);
        }        

        bool Failure(string funcName, Exception ev)
        {
            return ErrorMessage.Failure(funcName, ev);
        }

        bool Failure(string funcName, string preamble, Exception ev)
        {
            return ErrorMessage.Failure(funcName, preamble, ev);
        }

        public string GetLastError()
        {
            return ErrorMessage.GetLastError();
        }

        #endregion
    }
}
