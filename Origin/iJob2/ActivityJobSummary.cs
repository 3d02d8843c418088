/*
 * Shows a summary of the current job and lets the user complete it. After background loading, the
 * job is checked for whether it may move to Complete. If it may not, an information box sends the
 * user to the job detail page. If it may, a job that has no start time is started now, and the
 * summary shows the code, address, start time and current time. The single action button asks for
 * confirmation; CompleteClickDialog then calls the business logic's CompleteJob. On a failure
 * reason it sends the user to the header, detail or action needing attention, using the index and
 * action that CompleteJob returned into fields. The summary mode and job code survive recreation
 * through the instance-state bundle.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Origin.iJob2.Model;
using Origin.GenLib;
using System;

namespace Origin.iJob2
{
    /// <summary>
    /// Handling screen-size and orientation changes itself keeps the activity alive across
    /// rotation, along with its start time and completion results.
    /// </summary>
    [Activity(ConfigurationChanges = Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.Orientation)]
    public class ActivityJobSummary : iJobActivity
    {
        /// <summary>
        /// CompleteJob is the only mode and also the enum's zero value. A default page state, or a
        /// bundle without the mode key (Bundle.GetInt then gives 0), therefore selects it.
        /// </summary>
        public enum JobSummaryMode
        {
            CompleteJob,
        };

        /// <summary>
        /// Carried across recreation through the bundle. The job code is forwarded in every intent
        /// this page starts and to the job menu.
        /// </summary>
        public struct PageState
        {
            public JobSummaryMode SummaryMode;
            public string JobCode;
        }
        private PageState _pageState;
        /// <summary>
        /// Filled by PrepareForCompleteJob, either with the header's start time or with the moment
        /// the job was started here, and shown in the summary.
        /// </summary>
        private DateTime StartTime { get; set; }
        private DateTime CompletionTime { get; set; }
        /// <summary>
        /// Header of the current job, read in OnBackgroundLoadFinished. The later setup steps and
        /// CompleteClickDialog use it, so they depend on that step having run.
        /// </summary>
        private JobHeader jh;
        /// <summary>
        /// Action returned by CompleteJob through a ref parameter; IncompleteJobActionDialog opens
        /// it.
        /// </summary>
        private JobAction _jobAction;
        /// <summary>
        /// Detail index returned by CompleteJob through a ref parameter; IncompleteJobDetailDialog
        /// passes it to the job detail page.
        /// </summary>
        private int idxErrorValue1 = 0;

        /// <summary>
        /// If setup fails or throws, the error is logged and the log viewer is opened.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle, "Summary");
                if(!SetupScreen())
                {
                    AppLog.LogMessage(AppLog.LogMT.Error, nameof(OnCreate), GetLastError());
                    StartActivity(typeof(ActivityLogViewer));
                    return;
                }
            }
            catch(Exception ex)
            {
                AppLog.LogException(nameof(OnCreate), ex);
                StartActivity(typeof(ActivityLogViewer));
            }
        }

        /// <summary>
        /// Inflates the summary layout, sets the title and builds a button area with one button.
        /// The button's label comes from the current summary mode, and its click runs
        /// SummaryActionButtonClick.
        /// </summary>
        private bool SetupScreen()
        {
            try
            {
                if (!SetupContentView(Resource.Layout.JobSummary))
                {
                    return Failure(nameof(SetupScreen), GetLastError());
                }

                if (!SetupTextView(Resource.Id.headerText, Resource.String.SummaryPageTitle))
                {
                    return Failure(nameof(SetupScreen), GetLastError());
                }

                if (!SetupButtonArea(new string[] { GetSummaryActionText() }, new EventHandler[] { SummaryActionButtonClick }, false))
                {
                    return Failure(nameof(SetupScreen), GetLastError());
                }

                return true;
            }
            catch (Exception ex)
            {
                return Failure(nameof(SetupScreen), ex);
            }
        }

        /// <summary>
        /// Nothing is loaded here; all setup happens in OnBackgroundLoadFinished.
        /// </summary>
        protected override bool OnBackgroundLoad()
        {
            try
            {
                return true;
            }
            catch (Exception ex)
            {
                return Failure(nameof(OnBackgroundLoad), ex);
            }
        }

        /// <summary>
        /// Order matters: jh must be read before the status check, and before PrepareForUserAction
        /// and SetupSummaryArea use it. If the business logic says the job may not be completed,
        /// its message is shown and the method returns true with the summary area left unfilled.
        /// </summary>
        protected override bool OnBackgroundLoadFinished()
        {
            try
            {
                if (!SetupToolbar(ToolbarConfigType.MenusPrev, ToolbarButtonClick))
                {
                    return Failure(nameof(OnBackgroundLoadFinished), GetLastError());
                }

                jh = Glob.GData.CurrentJob.GetJobHeader();

                bool complete = false;
                string message = "";
                // Two outcomes are distinct here. A false return means the check itself failed.
                // complete false, with a message, means the status change is not allowed.
                if(!Glob.BusLogic.IsJobStatusChangeAllowed(jh.GetCode(), JobHeader.JobStatus.Complete, ref complete, ref message))
                {
                    return Failure(nameof(OnBackgroundLoadFinished), Glob.BusLogic.GetLastError());
                }
                else if (!complete) 
                {
                    UI.ShowMessageBox(this, UI.MessageBoxTitle.Information, message, UI.MessageBoxButtons.OK, CompleteJobNotAllowedCallback);
                    return true;
                }

                if (!PrepareForUserAction())
                {
                    return Failure(nameof(OnBackgroundLoadFinished), GetLastError());
                }

                if (!SetupSummaryArea())
                {
                    return Failure(nameof(OnBackgroundLoadFinished), GetLastError());
                }
                return true;
            }
            catch (Exception ex)
            {
                return Failure(nameof(OnBackgroundLoadFinished), ex);
            }
        }

        /// <summary>
        /// Dispatches on the summary mode. For CompleteJob it makes sure the job has a start time;
        /// any other mode is a failure.
        /// </summary>
        private bool PrepareForUserAction()
        {
            try
            {
                switch (_pageState.SummaryMode)
                {
                    case JobSummaryMode.CompleteJob:
                        {
                            if (!PrepareForCompleteJob())
                            {
                                return Failure(nameof(PrepareForUserAction), GetLastError());
                            }
                            break;
                        }
                    default:
                        {
                            return Failure(nameof(PrepareForUserAction), "Unhandled Summary Mode '" + _pageState.SummaryMode.ToString());
                        }
                }

                return true;
            }
            catch (Exception ex)
            {
                return Failure(nameof(PrepareForUserAction), ex);
            }
        }

        /// <summary>
        /// When IsNullDate on the header's start time yields no value, the job is started through
        /// StartJob at the current time, and that time is kept. Otherwise the header's start time
        /// is used. A failed StartJob becomes a failure carrying the business logic's error.
        /// </summary>
        private bool PrepareForCompleteJob()
        {
            try
            {
                if(!jh.GetStartTime().IsNullDate().HasValue)
                {
                    StartTime = DateTime.Now;
                    if(!Glob.BusLogic.StartJob(Glob.GData.CurrentJob, StartTime))
                    {
                        return Failure(nameof(PrepareForCompleteJob), "Failed to start job with error: " + Glob.BusLogic.GetLastError());
                    }
                }
                else
                {
                    StartTime = jh.GetStartTime();
                }

                return true;
            }
            catch (Exception ex)
            {
                return Failure(nameof(PrepareForCompleteJob), ex);
            }
        }

        /// <summary>
        /// Returns the button label for the mode. It throws for any other mode instead of returning
        /// a failure flag; the catch in SetupScreen turns that into a failure.
        /// </summary>
        private string GetSummaryActionText()
        {
            switch (_pageState.SummaryMode)
            {
                case JobSummaryMode.CompleteJob:
                    {
                        return Resources.GetString(Resource.String.CompleteJob);
                    }
                default:
                    {
                        throw new Exception("GetSummaryActionText(): Unhandled Summary Mode '" + _pageState.SummaryMode.ToString());
                    }
            }
        }

        /// <summary>
        /// Dispatches on the summary mode to fill the summary area, and fails for any mode other
        /// than CompleteJob.
        /// </summary>
        private bool SetupSummaryArea()
        {
            try
            {
                switch (_pageState.SummaryMode)
                {
                    case JobSummaryMode.CompleteJob:
                        {
                            if (!SetupSAForCompleteJob())
                            {
                                return Failure(nameof(SetupSummaryArea), GetLastError());
                            }
                            break;
                        }
                    default:
                        {
                            return Failure(nameof(SetupSummaryArea), "Unhandled Summary Mode '" + _pageState.SummaryMode.ToString());
                        }
                }

                return true;
            }
            catch (Exception ex)
            {
                return Failure(nameof(SetupSummaryArea), ex);
            }
        }

        /// <summary>
        /// Fills the summary views, disposing each TextView wrapper as soon as it is set. An empty
        /// or null address hides both the address value and its label. The end field shows the time
        /// this page was set up.
        /// </summary>
        private bool SetupSAForCompleteJob()
        {
            try
            {
                TextView t = FindViewById<TextView>(Resource.Id.job_code);
                t.Text = jh.GetCode();
                t.Dispose();
                
                if (!string.IsNullOrEmpty(jh.GetAddress1()))
                {
                    t = FindViewById<TextView>(Resource.Id.address_1);
                    t.Text = jh.GetAddress1();
                    t.Dispose();
                }
                else
                {
                    t  = FindViewById<TextView>(Resource.Id.address_1);
                    t.Visibility = ViewStates.Gone;
                    t.Dispose();

                    t = FindViewById<TextView>(Resource.Id.sa_lblAddress);
                    t.Visibility = ViewStates.Gone;
                    t.Dispose();
                }

                t = FindViewById<TextView>(Resource.Id.start);
                t.Text = StartTime.ToString();
                t.Dispose();

                t = FindViewById<TextView>(Resource.Id.end);
                t.Text = DateTime.Now.ToString();
                t.Dispose();

                return true;
            }
            catch (Exception ex)
            {
                return Failure(nameof(SetupSAForCompleteJob), ex);
            }
        }

        /// <summary>
        /// Runs after the Yes/No confirmation; No does nothing. A GPS position is attached only
        /// when the latest fix passes the integrity check against the configured age threshold;
        /// otherwise null is passed. CompleteJob fills failureReason, resultMessage, idxErrorValue1
        /// and _jobAction. A false return is logged and shown as a database error. A failure reason
        /// opens a message whose OK callback leads to the part to fix. Success is logged, then the
        /// diary is opened and this page finished.
        /// </summary>
        private void CompleteClickDialog(object o, DialogClickEventArgs args)
        {
            if(args.Which == (int)UI.DialogResult.No)
            {
                return;
            }

            GPSFixData gpsFixData = GetLatestGPSFixData();
            GPSInfo latestSiteGPSInfo = null;

            if (gpsFixData.GetGPSFixIntegrity(Glob.BusLogic.iJob2Settings.gpsAgeThreshold) == GPSFixIntegrity.OK)
            {
                latestSiteGPSInfo = new GPSInfo(gpsFixData.Location.Latitude, gpsFixData.Location.Longitude, (int)gpsFixData.Location.Accuracy, gpsFixData.Location.Accuracy, false, false);
            }

            CompleteJobFailureReason failureReason = CompleteJobFailureReason.NoFailure;
            string resultMessage = null;
            if (!Glob.BusLogic.CompleteJob(Glob.GData.CurrentJob, latestSiteGPSInfo, ref failureReason, ref resultMessage, ref idxErrorValue1, ref _jobAction))
            {
                AppLog.LogMessage(AppLog.LogMT.Error, nameof(CompleteClickDialog), "Failed to complete job '" + jh.GetCode() + "' with error: " + Glob.BusLogic.GetLastError());
                UI.ShowMessageBox(this, UI.MessageBoxTitle.Attention, Resources.GetString(Resource.String.JobCompleteFailed) + ": " + Resources.GetString(Resource.String.DatabaseError));
            }
            else if (failureReason != CompleteJobFailureReason.NoFailure)
            {
                switch (failureReason)
                {
                    case CompleteJobFailureReason.IncompleteHeader:
                        {
                            UI.ShowMessageBox(this, UI.MessageBoxTitle.Information, Resources.GetString(Resource.String.JobCompleteFailed) + ": " + resultMessage, UI.MessageBoxButtons.OK, IncompleteJobHeaderDialog);
                            break;
                        } 
                    case CompleteJobFailureReason.IncompleteDetail:
                        {
                            UI.ShowMessageBox(this, UI.MessageBoxTitle.Information, Resources.GetString(Resource.String.JobCompleteFailed) + ": " + resultMessage, UI.MessageBoxButtons.OK, IncompleteJobDetailDialog);
                            break;
                        }
                    case CompleteJobFailureReason.IncompleteAction:
                        {
                            UI.ShowMessageBox(this, UI.MessageBoxTitle.Information, Resources.GetString(Resource.String.JobCompleteFailed) + ": " + resultMessage, UI.MessageBoxButtons.OK, IncompleteJobActionDialog);
                            break;
                        }
                    // These two reasons show no message and leave the user on this page.
                    case CompleteJobFailureReason.RedundantAction:
                    case CompleteJobFailureReason.UserCancelled:
                        break;
                    // Any other reason shows the returned message with no follow-up action and is
                    // logged as unhandled.
                    default:
                        {
                            UI.ShowMessageBox(this, UI.MessageBoxTitle.Attention, Resources.GetString(Resource.String.JobCompleteFailed) + ": " + resultMessage);
                            AppLog.LogMessage(AppLog.LogMT.Error, nameof(CompleteClickDialog), "Unhandled CompleteJob failure case '" + failureReason.ToString() + "'");
                            break;
                        }
                }
            }
            else
            {
                AppLog.LogMessage(AppLog.LogMT.Info, "Completed job '" + jh.GetCode() + "'");
                StartActivity(typeof(ActivityDiary));
                Finish();
            }
        }

        /// <summary>
        /// OK after an incomplete-header message opens the job info page for this job.
        /// </summary>
        private void IncompleteJobHeaderDialog(object o, DialogClickEventArgs args)
        {
            GoToJobHeader();
        }

        /// <summary>
        /// Opens the job detail page at the index CompleteJob reported, kept in idxErrorValue1.
        /// </summary>
        private void IncompleteJobDetailDialog(object o, DialogClickEventArgs args)
        {
            GoToJobDetail(idxErrorValue1);
        }

        /// <summary>
        /// Opens the action CompleteJob reported, kept in _jobAction.
        /// </summary>
        private void IncompleteJobActionDialog(object o, DialogClickEventArgs args)
        {
            GoToJobAction(_jobAction);
        }

        /// <summary>
        /// OK after the not-allowed message opens the job detail page with index -2, the same value
        /// the Previous button passes.
        /// </summary>
        private void CompleteJobNotAllowedCallback(object o, DialogClickEventArgs args)
        {
            GoToJobDetail(-2);
        }

        /// <summary>
        /// Opens the job info page for this job and finishes this page; exceptions are only logged.
        /// </summary>
        private void GoToJobHeader()
        {
            try
            {
                Intent intent = new Intent(this, typeof(ActivityJobInfo));
                intent.PutExtra("JobCode", _pageState.JobCode);

                StartActivity(intent);
                Finish();
            }
            catch (Exception ex)
            {
                AppLog.LogException(nameof(GoToJobHeader), ex);
            }
        }

        /// <summary>
        /// Opens the job detail page for this job at the given index and finishes this page.
        /// </summary>
        private void GoToJobDetail(int index)
        {
            try
            {
                Intent intent = new Intent(this, typeof(ActivityJobDetail));
                intent.PutExtra("JobCode", _pageState.JobCode);
                intent.PutExtra("JobDetailIndex", index);

                StartActivity(intent);
                Finish();
            }
            catch (Exception ex)
            {
                AppLog.LogException(nameof(GoToJobDetail), ex);
            }
        }

        /// <summary>
        /// Opens an existing action (not a new one) by its reference. This summary is named as both
        /// the previous and the next activity, so the action page can return here.
        /// </summary>
        private void GoToJobAction(JobAction jobAction)
        {
            try
            {
                Intent intent = new Intent(this, typeof(ActivityJobAction));
                intent.PutExtra("JobCode", _pageState.JobCode);
                intent.PutExtra("JobActionCode", jobAction.GetReference());
                intent.PutExtra("NewJobAction", false);
                intent.PutExtra("PreviousActivity", (int)UI.AppActivity.JobSummary);
                intent.PutExtra("NextActivity", (int)UI.AppActivity.JobSummary);
                StartActivity(intent);
                Finish();
            }
            catch (Exception ex)
            {
                AppLog.LogException(nameof(GoToJobDetail), ex);
            }
        }

        /// <summary>
        /// For CompleteJob the button shows a Yes/No confirmation whose answer goes to
        /// CompleteClickDialog; any other mode is only logged.
        /// </summary>
        private void DoActionSummary()
        {
            try
            {
                switch (_pageState.SummaryMode)
                {
                    case JobSummaryMode.CompleteJob:
                        {
                            UI.ShowMessageBox(this, UI.MessageBoxTitle.Confirmation, Resources.GetString(Resource.String.WarningConfirmJobComplete), UI.MessageBoxButtons.YesNo, CompleteClickDialog);
                            break;
                        }
                    default:
                        {
                            AppLog.LogMessage(AppLog.LogMT.Error, nameof(DoActionSummary), "Unhandled Summary Mode '" + _pageState.SummaryMode.ToString());
                            break;
                        }
                }
            }
            catch (Exception ex)
            {
                AppLog.LogException(nameof(DoActionSummary), ex);
            }
        }

        /// <summary>
        /// Previous opens the job detail page with index -2, and JobMenu builds and shows the menu
        /// for this job. Any other button is logged and ignored.
        /// </summary>
        private void HandleToolbarButtonPress(Origin.iJob2.ToolbarButtonName toolbarButtonName)
        {
            try
            {
                switch (toolbarButtonName)
                {
                    case ToolbarButtonName.Previous:
                        {
                            GoToJobDetail(-2);
                            break;
                        }
                    case ToolbarButtonName.JobMenu:
                        {
                            SetUpJobMenu(_pageState.JobCode);
                            JobMenu.Show();
                            break;
                        }
                    default:
                        {
                            AppLog.LogMessage(AppLog.LogMT.Error, nameof(HandleToolbarButtonPress), "Unhandled case '" + toolbarButtonName.ToString());
                            return;
                        }
                }
            }
            catch (Exception ex)
            {
                AppLog.LogException(nameof(HandleToolbarButtonPress), ex);
            }
        }

        /// <summary>
        /// Opens the job action list outside summary mode, naming this summary as the previous
        /// activity and passing detail index -1, then finishes this page.
        /// </summary>
        protected override void ViewActions()
        {
            string sSource = nameof(ViewActions);
            try
            {
                Intent intent = new Intent(this, typeof(ActivityJobActionList));
                intent.PutExtra("JobCode", _pageState.JobCode);
                intent.PutExtra("PreviousActivity", (int)UI.AppActivity.JobSummary);
                intent.PutExtra("JobActionSummaryMode", false);
                intent.PutExtra("JobDetailIndex", -1);
                StartActivity(intent);
                Finish();
            }
            catch (Exception ex)
            {
                AppLog.LogException(sSource, ex);
            }
        }

        #region Save/restore state

        /// <summary>
        /// Saves the page state after the base class has saved its own.
        /// </summary>
        protected override void OnSaveInstanceState(Bundle bundle)
        {
            base.OnSaveInstanceState(bundle);
            SaveUIState(_pageState, ref bundle);
        }

        /// <summary>
        /// The mode is stored as its int value and cast back on restore.
        /// </summary>
        private void SaveUIState(PageState pageState, ref Bundle bundle)
        {
            bundle.PutInt("JobSummaryMode", (int)pageState.SummaryMode);
            bundle.PutString("JobCode", pageState.JobCode);
        }

        /// <summary>
        /// Starts from a default page state, so a null bundle leaves the mode as CompleteJob and
        /// the job code null. Otherwise both are read back, and the job code is also returned
        /// through jobCode.
        /// </summary>
        protected override bool OnRestoreUIState(Bundle bundle, ref string jobCode)
        {
            try
            {
                _pageState = new PageState();
                if (bundle != null)
                {
                    _pageState.SummaryMode = (JobSummaryMode)bundle.GetInt("JobSummaryMode");
                    _pageState.JobCode = bundle.GetString("JobCode");
                    jobCode = _pageState.JobCode;
                }
                return true;

            }
            catch (Exception ex)
            {
                return Failure(nameof(OnRestoreUIState), ex);
            }
        }
        #endregion

        #region Widget event handlers

        /// <summary>
        /// The single summary button starts the action for the current mode.
        /// </summary>
        private void SummaryActionButtonClick(object sender, EventArgs e)
        {
            DoActionSummary();
        }

        /// <summary>
        /// Toolbar clicks go straight to HandleToolbarButtonPress, which logs its own errors.
        /// </summary>
        private void ToolbarButtonClick(object sender, ToolbarClickEventArgs e)
        {
            HandleToolbarButtonPress(e.ToolbarButton);
        }
        #endregion
    }

}
