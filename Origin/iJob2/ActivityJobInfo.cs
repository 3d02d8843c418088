/*
 * Shows and edits the current job's header fields: project number, two site address lines and
 * notes, beside a read-only reference code. OnCreate lays out the screen. OnBackgroundLoad asks
 * the business logic whether the job is read-only. OnBackgroundLoadFinished then binds the
 * widgets, locks them or gives them hints according to that flag, builds the toolbar and copies
 * the header into them. Every move away from the page through the toolbar or the actions view goes
 * through GoToActivity, which validates and saves an editable job first and stays on the page when
 * validation fails. The job code is kept in a small page state that is saved to and restored from
 * the instance-state bundle.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using System;
using Origin.iJob2.Model;

namespace Origin.iJob2
{
    /// <summary>
    /// Declaring screen-size and orientation changes as handled means rotating the device does not
    /// recreate the activity, so typed field values and the page state stay in memory.
    /// </summary>
    [Activity(ConfigurationChanges = Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.Orientation, Label = "MideZo", WindowSoftInputMode = SoftInput.StateHidden)]
    public class ActivityJobInfo : iJobActivity
    {
        /// <summary>
        /// Holds the only value this page carries across recreation, the job code. It is written by
        /// OnSaveInstanceState, read back in OnRestoreUIState, and passed to the job menu and to
        /// every target GoToActivity opens except the diary.
        /// </summary>
        public struct PageState
        {
            public string JobCode;
        }

        /// <summary>
        /// Set only by OnBackgroundLoad and false until then. It decides whether SetupOtherWidgets
        /// locks the edit fields and whether GoToActivity validates and saves before leaving.
        /// </summary>
        private bool _jobIsReadonly = false;
        /// <summary>
        /// Also the marker Finish checks to decide whether the widget wrappers were looked up and
        /// still need disposing.
        /// </summary>
        private TextView _tvReference;
        private EditText _etProjectNo;
        private EditText _etSiteAddress1;
        private EditText _etSiteAddress2;
        private EditText _etNotes;

        /// <summary>
        /// Stays a default struct with a null job code until OnRestoreUIState replaces it.
        /// </summary>
        private PageState _pageState;

        /// <summary>
        /// If setup fails or throws, the error is logged, the log viewer is opened and this
        /// activity is finished, so no half-built page is left showing.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle, "Job Info");
                if (!SetupScreen())
                {
                    AppLog.LogMessage(AppLog.LogMT.Error, nameof(OnCreate), GetLastError());
                    StartActivity(typeof(ActivityLogViewer));
                    Finish();
                    return;
                }
            }
            catch (Exception ex)
            {
                AppLog.LogException(nameof(OnCreate), ex);
                StartActivity(typeof(ActivityLogViewer));
                Finish();
            }
        }

        /// <summary>
        /// Only inflates the JobInfo layout and sets the header title. The field widgets are bound
        /// later in SetupOtherWidgets, once the read-only state is known. A failing step passes its
        /// last error text upward.
        /// </summary>
        private bool SetupScreen()
        {
            try
            {
                if (!SetupContentView(Resource.Layout.JobInfo))
                {
                    return Failure(nameof(SetupScreen), GetLastError());
                }

                if (!SetupTextView(Resource.Id.headerText, Resource.String.JIdetailsPageTitle))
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
        /// Binds the reference label and the four edit fields. For a read-only job every edit field
        /// is locked through UI.MakeEditTextReadOnly; for an editable job each field gets the same
        /// Optional hint string. It reads _jobIsReadonly, so it must run after OnBackgroundLoad has
        /// set that flag.
        /// </summary>
        private bool SetupOtherWidgets()
        {
            try
            {
                _tvReference = FindViewById<TextView>(Resource.Id.tvReference);
                _etProjectNo = FindEditText(Resource.Id.etProjectNo);
                _etSiteAddress1 = FindEditText(Resource.Id.etSiteAddress1);
                _etSiteAddress2 = FindEditText(Resource.Id.etSiteAddress2);
                _etNotes = FindEditText(Resource.Id.etNotes);
                if (_jobIsReadonly)
                {
                    UI.MakeEditTextReadOnly(this, _etProjectNo);
                    UI.MakeEditTextReadOnly(this, _etSiteAddress1);
                    UI.MakeEditTextReadOnly(this, _etSiteAddress2);
                    UI.MakeEditTextReadOnly(this, _etNotes);
                }
                else
                {
                    _etProjectNo.Hint = Resources.GetString(Resource.String.Optional);
                    _etSiteAddress1.Hint = Resources.GetString(Resource.String.Optional);
                    _etSiteAddress2.Hint = Resources.GetString(Resource.String.Optional);
                    _etNotes.Hint = Resources.GetString(Resource.String.Optional);
                }
                return true;
            }
            catch (Exception ex)
            {
                return Failure(nameof(SetupOtherWidgets), ex);
            }
        }

        /// <summary>
        /// Asks the business logic whether the current job is read-only and stores the answer in
        /// _jobIsReadonly through the ref parameter. If the check itself returns false, that
        /// becomes this method's failure, carrying the business logic's last error.
        /// </summary>
        protected override bool OnBackgroundLoad()
        {
            try
            {
                if (!Glob.BusLogic.IsJobReadOnly(Glob.GData.CurrentJob, true, ref _jobIsReadonly))
                {
                    return Failure(nameof(OnBackgroundLoad), Glob.BusLogic.GetLastError());
                }

                return true;
            }
            catch (Exception ex)
            {
                return Failure(nameof(OnBackgroundLoad), ex);
            }
        }

        /// <summary>
        /// Finishes setup in a fixed order. The widgets must be bound before RefreshJobInfo writes
        /// into them, and the toolbar is wired to ToolbarButtonClick. The first step that fails
        /// stops the chain and reports its error.
        /// </summary>
        protected override bool OnBackgroundLoadFinished()
        {
            try
            {
                if (!SetupOtherWidgets())
                {
                    return Failure(nameof(OnBackgroundLoadFinished), GetLastError());
                }

                if (!SetupToolbar(ToolbarConfigType.MenusPrevNextContents, ToolbarButtonClick))
                {
                    return Failure(nameof(OnBackgroundLoadFinished), GetLastError());
                }

                if (!RefreshJobInfo())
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
        /// Copies the current job header into the screen. The code goes into the label; the project
        /// number, both site address lines and the extra info go into the edit fields.
        /// </summary>
        private bool RefreshJobInfo()
        {
            try
            {
                JobHeader jh = Glob.GData.CurrentJob.GetJobHeader();
                _tvReference.Text = jh.GetCode();
                SetEditTextText(_etProjectNo, jh.GetProjectNo());
                SetEditTextText(_etSiteAddress1, jh.GetSiteAddress1());
                SetEditTextText(_etSiteAddress2, jh.GetSiteAddress2());
                SetEditTextText(_etNotes, jh.GetExtraInfo());

                return true;
            }
            catch (Exception ex)
            {
                return Failure(nameof(RefreshJobInfo), ex);
            }
        }

        /// <summary>
        /// Writes text into an edit field, turning a null value into an empty string.
        /// </summary>
        private void SetEditTextText(EditText etControl, string text)
        {
            if (text == null)
            {
                etControl.Text = "";
            }
            else
            {
                etControl.Text = text;
            }
        }

        /// <summary>
        /// Gives two results. The return value says whether validation and saving ran without
        /// error; result says whether the input passed validation. On invalid input the message is
        /// shown in an Attention box and nothing is saved. The method still returns true with
        /// result false, so the caller stays on the page.
        /// </summary>
        private bool ValidateAndSave(ref bool result)
        {
            try
            {
                string resultMessage = null;

                if (!ValidateData(ref result, ref resultMessage))
                {
                    return Failure(nameof(ValidateAndSave), GetLastError());
                }
                if (!result)
                {
                    UI.ShowMessageBox(this, UI.MessageBoxTitle.Attention, resultMessage);
                    return true;
                }

                if (!SaveData())
                {
                    return Failure(nameof(ValidateAndSave), GetLastError());
                }

                return true;
            }
            catch (Exception ex)
            {
                return Failure(nameof(ValidateAndSave), ex);
            }
        }

        /// <summary>
        /// Checks the fields in order and stops at the first problem, putting its message in
        /// resultMessage and moving focus to that field. The project number and both site address
        /// lines must be non-empty. The project number is capped at 20 characters; the address
        /// lines and notes are capped at 255. Example: a 25-character project number yields the
        /// ProjectNoTooLong text formatted with "20" and "25". result is set false first and
        /// becomes true only after every check passes.
        /// </summary>
        private bool ValidateData(ref bool result, ref string resultMessage)
        {
            try
            {
                result = false;

                if (_etProjectNo.Text == "")
                {
                    resultMessage = Resources.GetString(Resource.String.ProjectNoMissing);
                    _etProjectNo.RequestFocus();
                    return true;
                }
                if (_etProjectNo.Text.Length > 20)
                {
                    resultMessage = string.Format(Resources.GetString(Resource.String.ProjectNoTooLong), 20.ToString(), _etProjectNo.Text.Length.ToString());
                    _etProjectNo.RequestFocus();
                    return true;
                }

                if (_etSiteAddress1.Text == "")
                {
                    resultMessage = Resources.GetString(Resource.String.SiteAddress1Missing);
                    _etSiteAddress1.RequestFocus();
                    return true;
                }

                if (_etSiteAddress1.Text.Length > 255)
                {
                    resultMessage = string.Format(Resources.GetString(Resource.String.SiteAddress1TooLong), 255.ToString(), _etSiteAddress1.Text.Length.ToString());
                    _etSiteAddress1.RequestFocus();
                    return true;
                }

                if (_etSiteAddress2.Text == "")
                {
                    resultMessage = Resources.GetString(Resource.String.SiteAddress2Missing);
                    _etSiteAddress2.RequestFocus();
                    return true;
                }
                if (_etSiteAddress2.Text.Length > 255)
                {
                    resultMessage = string.Format(Resources.GetString(Resource.String.SiteAddress2TooLong), 255.ToString(), _etSiteAddress2.Text.Length.ToString());
                    _etSiteAddress2.RequestFocus();
                    return true;
                }

                // Notes get only a length check, so empty notes pass.
                if (_etNotes.Text.Length > 255)
                {
                    resultMessage = string.Format(Resources.GetString(Resource.String.NotesTooLong), 255.ToString(), _etNotes.Text.Length.ToString());
                    _etNotes.RequestFocus();
                    return true;
                }

                result = true;

                return true;
            }
            catch (Exception ex)
            {
                return Failure(nameof(ValidateData), ex);
            }
        }

        /// <summary>
        /// Writes the four edit field values into the current job header and persists it through
        /// UpdateJobHeader. A false result from the update becomes this method's failure, carrying
        /// the business logic's error.
        /// </summary>
        private bool SaveData()
        {
            try
            {
                JobHeader jh = Glob.GData.CurrentJob.GetJobHeader();

                jh.SetProjectNo(_etProjectNo.Text);
                jh.SetSiteAddress1(_etSiteAddress1.Text);
                jh.SetSiteAddress2(_etSiteAddress2.Text);
                jh.SetExtraInfo(_etNotes.Text);

                if (!Glob.BusLogic.UpdateJobHeader(jh))
                {
                    return Failure(nameof(SaveData), Glob.BusLogic.GetLastError());
                }
                return true;
            }
            catch (Exception ex)
            {
                return Failure(nameof(SaveData), ex);
            }
        }

        /// <summary>
        /// Every navigation away from this page goes through here. For an editable job the input is
        /// validated and saved first. If validation fails, the method returns true without
        /// navigating, so the user stays to correct the field. A read-only job skips both steps.
        /// The chosen target is then started and this activity finished.
        /// </summary>
        private bool GoToActivity(UI.AppActivity activity)
        {
            try
            {
                if (!_jobIsReadonly)
                {
                    bool result = true;

                    if (!ValidateAndSave(ref result))
                    {
                        return Failure(nameof(GoToActivity), GetLastError());
                    }
                    if (!result)
                    {
                        return true;
                    }
                }

                Intent intent;

                switch (activity)
                {
                    case UI.AppActivity.Diary:
                        {
                            // The diary is opened without the job code extra, unlike the other
                            // targets.
                            intent = new Intent(this, typeof(ActivityDiary));
                            break;
                        }
                    case UI.AppActivity.Contents:
                        {
                            intent = new Intent(this, typeof(ActivityContents));
                            intent.PutExtra("JobCode", _pageState.JobCode);
                            break;
                        }
                    case UI.AppActivity.JobDetail:
                        {
                            intent = new Intent(this, typeof(ActivityJobDetail));
                            intent.PutExtra("JobCode", _pageState.JobCode);
                            intent.PutExtra("JobDetailIndex", -1);
                            break;
                        }
                    case UI.AppActivity.JobActionList:
                        {
                            intent = new Intent(this, typeof(ActivityJobActionList));
                            intent.PutExtra("JobCode", _pageState.JobCode);
                            intent.PutExtra("PreviousActivity", (int)UI.AppActivity.JobInfo);
                            intent.PutExtra("JobActionSummaryMode", false);
                            break;
                        }
                    default:
                        {
                            // An activity with no case here is reported as a failure, and nothing
                            // is started.
                            return Failure(nameof(GoToActivity), "Unhandled case '" + activity.ToString() + "'");
                        }
                }
                StartActivity(intent);
                Finish();
                return true;
            }
            catch (Exception ex)
            {
                return Failure(nameof(GoToActivity), ex);
            }
        }

        /// <summary>
        /// Builds the job menu for this page's job code and shows it. This path does no validation
        /// or saving, and the activity stays open.
        /// </summary>
        private bool GoToJobMenu()
        {
            try
            {
                SetUpJobMenu(_pageState.JobCode);
                JobMenu.Show();
                return true;
            }
            catch (Exception ex)
            {
                return Failure(nameof(GoToJobMenu), ex);
            }
        }

        /// <summary>
        /// Goes to the action list through GoToActivity, so an editable job is validated and saved
        /// first.
        /// </summary>
        protected override void ViewActions()
        {
            string sSource = nameof(ViewActions);
            try
            {
                GoToActivity(UI.AppActivity.JobActionList);
            }
            catch(Exception ex)
            {
                AppLog.LogException(sSource, ex);
            }
        }

        /// <summary>
        /// Maps toolbar buttons to destinations: Previous opens the diary, Contents the contents
        /// page, Next the job detail page, and JobMenu shows the menu. An unlisted button, or a
        /// navigation that fails, returns a failure with the last error.
        /// </summary>
        private bool HandleToolbarButtonPress(Origin.iJob2.ToolbarButtonName toolbarButtonName)
        {
            try
            {
                bool result;
                switch (toolbarButtonName)
                {
                    case ToolbarButtonName.Previous:
                        result = GoToActivity(UI.AppActivity.Diary);
                        break;
                    case ToolbarButtonName.Contents:
                        result = GoToActivity(UI.AppActivity.Contents);
                        break;
                    case ToolbarButtonName.JobMenu:
                        result = GoToJobMenu();
                        break;
                    case ToolbarButtonName.Next:
                        result = GoToActivity(UI.AppActivity.JobDetail);
                        break;
                    default:
                        return Failure(nameof(HandleToolbarButtonPress), "Unhandled case '" + toolbarButtonName.ToString() + "'");
                }
                if (!result)
                {
                    return Failure(nameof(HandleToolbarButtonPress), GetLastError());
                }
                return true;
            }
            catch (Exception ex)
            {
                return Failure(nameof(HandleToolbarButtonPress), ex);
            }
        }

        /// <summary>
        /// Disposes the field wrappers before finishing. Only _tvReference is reset to null, and it
        /// is the guard, so a second call skips disposal. It is also null when Finish runs after a
        /// setup failure that happened before the widgets were bound.
        /// </summary>
        public override void Finish()
        {
            try
            {
                if (_tvReference != null)
                {
                    _tvReference.Dispose();
                    _etProjectNo.Dispose();
                    _etSiteAddress1.Dispose();
                    _etSiteAddress2.Dispose();
                    _etNotes.Dispose();

                    _tvReference = null;

                }
                base.Finish();
            }
            catch (Exception ex)
            {
                AppLog.LogException(nameof(Finish), ex);
            }
        }

        /// <summary>
        /// Stores the page state in the bundle after the base class has written its own state.
        /// </summary>
        protected override void OnSaveInstanceState(Bundle bundle)
        {
            base.OnSaveInstanceState(bundle);
            SaveUIState(_pageState, ref bundle);
        }

        private void SaveUIState(PageState pageState, ref Bundle bundle)
        {
            bundle.PutString("JobCode", pageState.JobCode);
        }

        /// <summary>
        /// Rebuilds the page state from scratch. With a null bundle the job code stays null and
        /// jobCode is left as the caller passed it. Otherwise the saved job code is restored and
        /// also handed back through jobCode.
        /// </summary>
        protected override bool OnRestoreUIState(Bundle bundle, ref string jobCode)
        {
            try
            {
                _pageState = new PageState();
                if (bundle != null)
                {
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

        #region Widget event handlers

        /// <summary>
        /// A failed toolbar action is logged and an internal-error box is shown; its OK button
        /// tries to return to the diary.
        /// </summary>
        private void ToolbarButtonClick(object sender, ToolbarClickEventArgs e)
        {
            if (HandleToolbarButtonPress(e.ToolbarButton) == false)
            {
                AppLog.LogMessage(AppLog.LogMT.Error, GetLastError());
                UI.ShowInternalErrorMessageBox(this, InternalErrorOKPressed);
            }
        }

        /// <summary>
        /// Goes to the diary through GoToActivity, so an editable job with invalid fields still
        /// shows the validation message and stays here instead of leaving.
        /// </summary>
        private void InternalErrorOKPressed(object o, DialogClickEventArgs args)
        {
            try
            {
                GoToActivity(UI.AppActivity.Diary);
            }
            catch (Exception ex)
            {
                AppLog.LogException(nameof(InternalErrorOKPressed), ex);
            }
        }

        #endregion
    }
}
