/*
 * Shows the iJob2 settings as an Android preference screen, lets the user change some of them, and
 * writes the changes back through Glob.BusLogic. OnCreate looks up the preference widgets, adds a
 * save button to the toolbar, shows a progress dialog if Glob is not yet initialised, and queues
 * BackgroundLoad on the thread pool. BackgroundLoad runs Glob.GInit and hands control back to the
 * UI thread through BackgroundLoadFinished, which fills the widgets from iJob2Settings. Pressing
 * save runs ValidateSettings, then UpdateDBFromPreferences, then opens the dashboard. Between
 * OnResume and OnPause a shared-preference listener keeps each summary line in step with its
 * edited value, and every error path ends in the log viewer.
 */
namespace Origin.iJob2
{
    using System;
    using System.Threading;

    using Android.App;
    using Android.Content;
    using Android.Content.PM;
    using Android.OS;
    using Android.Preferences;
    using Android.Runtime;
    using Android.Views;
    using Android.Widget;

    using Origin.iJob2.Model;
    using MideZo.Android.Core;

    /// <summary>
    /// Orientation and screen-size changes are handled by the activity itself, so rotating the
    /// device does not recreate it while the background load or progress dialog is active.
    /// </summary>
    [Activity(Label = "MideZo", Theme = "@style/SettingsTheme", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class ActivitySettings : PreferenceActivity, ISharedPreferencesOnSharedPreferenceChangeListener
    {
        /// <summary>
        /// Preference handles are looked up by key in OnCreate. A key missing from the XML resource
        /// would make a later member access throw, and the catch in OnCreate would then send the
        /// user to the log viewer.
        /// </summary>
        private EditTextPreference _prefUsername;
        private EditTextPreference _prefCompany;
        private EditTextPreference _prefDeviceID;
        /// <summary>
        /// The two auto-number preferences are detached from the screen when auto-numbers are not
        /// configurable, but these fields still refer to them, so every use is guarded by
        /// configureAutoNumbers.
        /// </summary>
        private EditTextPreference _prefJobRefNextNum;
        private EditTextPreference _prefJobActionRefNextNum;
        /// <summary>
        /// The list preferences hold strings: the message version as an integer string and the
        /// other three as bool.ToString output ("True"/"False").
        /// </summary>
        private ListPreference _prefCompleteJobMessageVersion;
        private ListPreference _prefShowJobInfo;
        private ListPreference _prefExtendedActionFields;
        private ListPreference _prefOnlyTodaysCompletedJobs;
        /// <summary>
        /// Created only when Glob was not yet initialised, so it can stay null;
        /// DismissProgressDialog and Finish both allow for that.
        /// </summary>
        private ProgressDialog _progDlg;

        // Activity

        protected override void OnCreate(Bundle? bundle)
        {
            // Any exception during setup is logged, and the user is moved to the log viewer while
            // this screen closes.
            try
            {
                base.OnCreate(bundle);

                // Set log module
                AppLog.Module = "Settings";

                // Load prefs
                AddPreferencesFromResource(Resource.Xml.Preferences);
                // The custom layout supplies the title text view and the toolbar that are looked
                // up below.
                SetContentView(Resource.Layout.Settings);

                // Get preferences
                _prefUsername = (EditTextPreference)PreferenceScreen.FindPreference(Resources.GetString(Resource.String.preferencesUsernameKey));
                _prefCompany = (EditTextPreference)PreferenceScreen.FindPreference(Resources.GetString(Resource.String.preferencesCompanyKey));
                _prefDeviceID = (EditTextPreference)PreferenceScreen.FindPreference(Resources.GetString(Resource.String.preferencesDeviceIDKey));
                _prefJobRefNextNum = (EditTextPreference)PreferenceScreen.FindPreference(Resources.GetString(Resource.String.preferencesJobRefAutoValueKey));
                _prefJobActionRefNextNum = (EditTextPreference)PreferenceScreen.FindPreference(Resources.GetString(Resource.String.preferencesJobActionRefAutoValueKey));

                // Username, company and device ID are shown but cannot be edited, and
                // UpdateDBFromPreferences does not write them back.
                _prefUsername.Enabled = false;
                _prefCompany.Enabled = false;
                _prefDeviceID.Enabled = false;

                _prefCompleteJobMessageVersion = (ListPreference)PreferenceScreen.FindPreference(Resources.GetString(Resource.String.preferencesCompleteJobMessageVersionKey));
                _prefShowJobInfo = (ListPreference)PreferenceScreen.FindPreference(Resources.GetString(Resource.String.preferencesShowJobInfoKey));
                _prefExtendedActionFields = (ListPreference)PreferenceScreen.FindPreference(Resources.GetString(Resource.String.preferencesExtendedActionFieldsKey));
                _prefOnlyTodaysCompletedJobs = (ListPreference)PreferenceScreen.FindPreference(Resources.GetString(Resource.String.preferencesOnlyTodaysClosedJobsKey));

                // Show the activity title
                TextView titleView = FindViewById<TextView>(Resource.Id.textViewSettingsTitle);
                titleView.SetText(Resource.String.titleSettings);
                // Dispose only releases the managed wrapper; the Android view stays in the layout.
                titleView.Dispose();

                // Add toolbar save button
                LinearLayout llToolbar = FindViewById<LinearLayout>(Resource.Id.toolbarSettings);
                LayoutInflater inflater = (LayoutInflater)this.GetSystemService(Context.LayoutInflaterService);
                // attachToRoot is false, so the toolbar only supplies layout parameters, and the
                // button is attached once, by AddView below.
                ImageButton btnSave = (ImageButton)inflater.Inflate(Resource.Layout.ImageButtonwuth25DMargin, llToolbar, false);
                btnSave.SetImageResource(Resource.Drawable.ijobsave32);
                // Saving happens only through this button, because the back button does nothing on
                // this screen.
                btnSave.Click += new EventHandler(ToolbarButtonClick);
                llToolbar.AddView(btnSave);
                llToolbar.Dispose();
                btnSave.Dispose();

                // Show "Initialising..." dialog (if not already initialised)...
                if (Glob.GInitialised == false)
                {
                    _progDlg = new ProgressDialog(this);
                    _progDlg.SetMessage(Resources.GetString(Resource.String.dlgMessageInit));
                    _progDlg.Indeterminate = true;
                    _progDlg.SetCancelable(false);
                    _progDlg.Show();
                }

                // Start background load...
                ThreadPool.QueueUserWorkItem(o => BackgroundLoad(bundle));
            }
            catch (Exception e)
            {
                AppLog.LogException("OnCreate", e);
                StartActivity(typeof(ActivityLogViewer));
                Finish();
                return;
            }
        }

        /// <summary>
        /// Disposes the progress dialog and every dialog preference before the base Finish. Every
        /// exit path in this class goes through Finish. A field can still be null here if OnCreate
        /// failed before assigning it.
        /// </summary>
        public override void Finish()
        {
            // IMPORTANT: If we don't do this then a Dialog Preference leaks a 'Window Origin' when the activity goes away...
            GlobalData.DisposeDialogIfNotNull(_progDlg);
            GlobalData.DisposeDialogPreferenceIfNotNull(_prefUsername);
            GlobalData.DisposeDialogPreferenceIfNotNull(_prefCompany);
            GlobalData.DisposeDialogPreferenceIfNotNull(_prefDeviceID);
            GlobalData.DisposeDialogPreferenceIfNotNull(_prefJobRefNextNum);
            GlobalData.DisposeDialogPreferenceIfNotNull(_prefJobActionRefNextNum);
            GlobalData.DisposeDialogPreferenceIfNotNull(_prefCompleteJobMessageVersion);
            GlobalData.DisposeDialogPreferenceIfNotNull(_prefShowJobInfo);
            GlobalData.DisposeDialogPreferenceIfNotNull(_prefExtendedActionFields);
            GlobalData.DisposeDialogPreferenceIfNotNull(_prefOnlyTodaysCompletedJobs);

            // The base call comes last, after the dialog-backed objects have been released.
            base.Finish();
        }

        // General

        private void BackgroundLoad(Bundle? bundle)
        {
            // This runs on a thread-pool thread, so it touches no views; both outcomes are passed
            // back with RunOnUiThread.
            try
            {
                // Init iJob2
                Glob.GInit(Application);
                // GInit has completed by now, so BackgroundLoadFinished can read Glob.BusLogic and
                // Glob.GData.
                RunOnUiThread(() => BackgroundLoadFinished(true));
            }
            catch (Exception e)
            {
                AppLog.LogException("BackgroundLoad", e);
                RunOnUiThread(() => BackgroundLoadFinished(false));
            }
        }

        /// <summary>
        /// Runs on the UI thread. The dialog is dismissed first so that it is gone on the failure
        /// paths too. Auto-number preferences are then removed if needed, and the widgets are
        /// filled from the settings.
        /// </summary>
        private void BackgroundLoadFinished(bool success)
        {
            try
            {
                DismissProgressDialog();

                if (success == false)
                {
                    StartActivity(typeof(ActivityLogViewer));
                    Finish();
                    return;
                }

                // Remove Ref autonumbering settings if they are not configurable
                if (Glob.BusLogic.iJob2Settings.configureAutoNumbers == false)
                {
                    // RemovePreference detaches these preferences from the screen only; the fields
                    // keep their references.
                    PreferenceScreen.RemovePreference(_prefJobRefNextNum);
                    PreferenceScreen.RemovePreference(_prefJobActionRefNextNum);
                }

                // Load current prefs from iJob2Settings
                if (UpdatePreferencesFromDB() == false)
                {
                    AppLog.LogMessage(AppLog.LogMT.Error, "BackgroundLoadFinished", GetLastError());
                    StartActivity(typeof(ActivityLogViewer));
                    Finish();
                }

                // Update title (now compnayID is known)
                Title = Glob.GData.ActivityTitle;
            }
            catch (Exception e)
            {
                AppLog.LogException("BackgroundLoadFinished", e);
                StartActivity(typeof(ActivityLogViewer));
                Finish();
                return;
            }
        }

        /// <summary>
        /// The null check covers the case where no dialog was created because Glob was already
        /// initialised. The IsShowing check avoids dismissing a dialog that is already closed.
        /// </summary>
        private void DismissProgressDialog()
        {
            if (_progDlg != null)
            {
                if (_progDlg.IsShowing)
                    _progDlg.Dismiss();
            }
        }

        // Preferences

        private bool UpdatePreferencesFromDB()
        {
            // Returns true on success. On an exception it returns the result of Failure, which
            // callers treat as false before fetching the message with GetLastError.
            try
            {
                // Preferences from settings database
                _prefUsername.Text = Glob.BusLogic.iJob2Settings.portalSettings.Username;
                _prefCompany.Text = Glob.BusLogic.iJob2Settings.portalSettings.Company;
                _prefDeviceID.Text = Glob.BusLogic.iJob2Settings.deviceID.ToString();
                if (Glob.BusLogic.iJob2Settings.configureAutoNumbers)
                {
                    _prefJobRefNextNum.Text = Glob.BusLogic.iJob2Settings.jobRefSettings.nextNum.ToString();
                    _prefJobActionRefNextNum.Text = Glob.BusLogic.iJob2Settings.jobActionRefSettings.nextNum.ToString();
                }

                // Other preferences from iJob2Settings
                _prefCompleteJobMessageVersion.Value = ((int)Glob.BusLogic.iJob2Settings.completeJobMessageVersion).ToString();
                // bool.ToString yields "True" or "False", the same strings bool.Parse accepts on
                // save and UpdateSummaryText searches for in the onoff array.
                _prefShowJobInfo.Value = Glob.BusLogic.iJob2Settings.showJobInfo.ToString();
                // Only usingNCCauses is shown here, because on save this single list sets three
                // flags to the same value.
                _prefExtendedActionFields.Value = Glob.BusLogic.iJob2Settings.usingNCCauses.ToString();
                _prefOnlyTodaysCompletedJobs.Value = Glob.BusLogic.iJob2Settings.onlyShowTodaysClosedJobs.ToString();

                // Summaries
                UpdateSummaryText(_prefUsername, Glob.BusLogic.iJob2Settings.portalSettings.Username);
                UpdateSummaryText(_prefCompany, Glob.BusLogic.iJob2Settings.portalSettings.Company);
                UpdateSummaryText(_prefDeviceID, Glob.BusLogic.iJob2Settings.deviceID.ToString());
                if (Glob.BusLogic.iJob2Settings.configureAutoNumbers)
                {
                    UpdateSummaryText(_prefJobRefNextNum, Glob.BusLogic.iJob2Settings.jobRefSettings.nextNum.ToString());
                    UpdateSummaryText(_prefJobActionRefNextNum, Glob.BusLogic.iJob2Settings.jobActionRefSettings.nextNum.ToString());
                }
                // The initial summary here is the enum member's name. After a later change, the
                // listener shows the matching entry of completeJobMessageVersionsValues instead.
                UpdateSummaryText(_prefCompleteJobMessageVersion, Glob.BusLogic.iJob2Settings.completeJobMessageVersion.ToString());
                // The bool overload maps the flag to display text through the two parallel arrays.
                UpdateSummaryText(_prefShowJobInfo, Glob.BusLogic.iJob2Settings.showJobInfo, Resources.GetStringArray(Resource.Array.onoffOptions), Resources.GetStringArray(Resource.Array.onoff));
                UpdateSummaryText(_prefExtendedActionFields, Glob.BusLogic.iJob2Settings.usingNCCauses, Resources.GetStringArray(Resource.Array.onoffOptions), Resources.GetStringArray(Resource.Array.onoff));
                UpdateSummaryText(_prefOnlyTodaysCompletedJobs, Glob.BusLogic.iJob2Settings.onlyShowTodaysClosedJobs, Resources.GetStringArray(Resource.Array.todaysOnlyOptions), Resources.GetStringArray(Resource.Array.onoff));

                return true;
            }
            catch (Exception e)
            {
                return Failure("UpdatePreferencesFromDB", e);
            }
        }

        /// <summary>
        /// Copies the widget values into iJob2Settings, persists each one through BusLogic, then
        /// notifies IMS. It expects ValidateSettings to have passed. int.Parse and bool.Parse throw
        /// on bad text, and that ends as a false return through Failure.
        /// </summary>
        private bool UpdateDBFromPreferences()
        {
            try
            {
                if (Glob.BusLogic.iJob2Settings.configureAutoNumbers)
                {
                    // Empty text leaves the existing nextNum unchanged. ValidateSettings already
                    // rejects empty text, because TryParse fails on it.
                    if (string.IsNullOrEmpty(_prefJobRefNextNum.Text) == false)
                        Glob.BusLogic.iJob2Settings.jobRefSettings.nextNum = int.Parse(_prefJobRefNextNum.Text);
                    if (string.IsNullOrEmpty(_prefJobActionRefNextNum.Text) == false)
                        Glob.BusLogic.iJob2Settings.jobActionRefSettings.nextNum = int.Parse(_prefJobActionRefNextNum.Text);
                }

                Glob.BusLogic.iJob2Settings.completeJobMessageVersion = (iJob2Settings.CompleteJobMessageVersion)int.Parse(_prefCompleteJobMessageVersion.Value);
                Glob.BusLogic.iJob2Settings.showJobInfo = bool.Parse(_prefShowJobInfo.Value);
                // A chained assignment: the single extended-fields choice sets usingNCCauses,
                // usingNCResps and usingNCReqdDate to the same value.
                Glob.BusLogic.iJob2Settings.usingNCCauses = Glob.BusLogic.iJob2Settings.usingNCResps = Glob.BusLogic.iJob2Settings.usingNCReqdDate = bool.Parse(_prefExtendedActionFields.Value);

                // Save current setting of "OnlyShowTodaysClosedJobs"
                bool oldOnlyTodaysClosedJobsSetting = Glob.BusLogic.iJob2Settings.onlyShowTodaysClosedJobs;

                // Get new setting of "OnlyShowTodaysClosedJobs"
                Glob.BusLogic.iJob2Settings.onlyShowTodaysClosedJobs = bool.Parse(_prefOnlyTodaysCompletedJobs.Value);

                // Update database settings
                if (Glob.BusLogic.iJob2Settings.configureAutoNumbers)
                {
                    // Writes the next number together with the existing prefix for job refs, then
                    // for job action refs.
                    Glob.BusLogic.UpdateJobRefAutoNumber(Glob.BusLogic.iJob2Settings.jobRefSettings.nextNum, null, Glob.BusLogic.iJob2Settings.jobRefSettings.prefix);
                    Glob.BusLogic.UpdateJobActionRefAutoNumber(Glob.BusLogic.iJob2Settings.jobActionRefSettings.nextNum, null, Glob.BusLogic.iJob2Settings.jobActionRefSettings.prefix);
                }

                string value;
                // Written as the integer string, the same form the list preference holds.
                value = ((int)Glob.BusLogic.iJob2Settings.completeJobMessageVersion).ToString();
                Glob.BusLogic.UpdateMainSetting("CompleteJobMessageVersion", value);
                Glob.BusLogic.UpdateMainSetting("ShowJobInfo", Glob.BusLogic.iJob2Settings.showJobInfo);
                Glob.BusLogic.UpdateMainSetting("UsingNCCauses", Glob.BusLogic.iJob2Settings.usingNCCauses);
                Glob.BusLogic.UpdateMainSetting("UsingNCResps", Glob.BusLogic.iJob2Settings.usingNCResps);
                Glob.BusLogic.UpdateMainSetting("UsingNCReqdDate", Glob.BusLogic.iJob2Settings.usingNCReqdDate);
                Glob.BusLogic.UpdateMainSetting("OnlyShowTodaysClosedJobs", Glob.BusLogic.iJob2Settings.onlyShowTodaysClosedJobs);

                // If "Only Todays Jobs" setting has been switched on then reset the diary saved page
                if (Glob.BusLogic.iJob2Settings.onlyShowTodaysClosedJobs && !oldOnlyTodaysClosedJobsSetting)
                    Glob.GData.SavedDiaryPageState = default(ActivityDiary.PageState);

                // Indicate configuration changed since it might impact CompleteJob message
                Glob.BusLogic.IMS.ConfigChanged();

                return true;
            }
            catch (Exception e)
            {
                return Failure("UpdateDBFromPreferences", e);
            }
        }

        /// <summary>
        /// The result has two levels. A false return means an exception was recorded through
        /// Failure. A true return means the checks ran: validateSuccess tells whether the input is
        /// acceptable, and validateFailureMessage holds the text of the first failing check. Checks
        /// run in order, and the first failure returns.
        /// </summary>
        private bool ValidateSettings(ref bool validateSuccess, ref string validateFailureMessage)
        {
            try
            {
                // Cleared first, so every early return reports failure; only the final path sets
                // it to true.
                validateSuccess = false;

                if (Glob.BusLogic.iJob2Settings.configureAutoNumbers)
                {
                    int num;

                    // TryParse fails on empty text, on non-digits, and on values beyond the int
                    // range such as "3000000000".
                    if (int.TryParse(_prefJobRefNextNum.Text, out num) == false)
                    {
                        validateFailureMessage = Resources.GetString(Resource.String.msgJobRefNotNum);
                        return true;
                    }

                    // "0" and negative numbers parse but are rejected here, with the same message
                    // as non-numeric text.
                    if (num <= 0)
                    {
                        validateFailureMessage = Resources.GetString(Resource.String.msgJobRefNotNum);
                        return true;
                    }

                    if (int.TryParse(_prefJobActionRefNextNum.Text, out num) == false)
                    {
                        validateFailureMessage = Resources.GetString(Resource.String.msgJobActionRefNotNum);
                        return true;
                    }

                    if (num <= 0)
                    {
                        validateFailureMessage = Resources.GetString(Resource.String.msgJobActionRefNotNum);
                        return true;
                    }
                }

                // An empty value means no entry is selected. Each list gets its own message
                // resource.
                if (_prefCompleteJobMessageVersion.Value == "")
                {
                    validateFailureMessage = Resources.GetString(Resource.String.msgCompleteJobMessageVersion);
                    return true;
                }

                if (_prefShowJobInfo.Value == "")
                {
                    validateFailureMessage = Resources.GetString(Resource.String.msgShowJobInfo);
                    return true;
                }

                if (_prefExtendedActionFields.Value == "")
                {
                    validateFailureMessage = Resources.GetString(Resource.String.msgExtendedActionFields);
                    return true;
                }

                if (_prefOnlyTodaysCompletedJobs.Value == "")
                {
                    validateFailureMessage = Resources.GetString(Resource.String.msgOnlyTodaysCompletedJobs);
                    return true;
                }

                validateSuccess = true;
                return true;
            }
            catch (Exception e)
            {
                return Failure("ValidateSettings",e);
            }
        }

        /// <summary>
        /// Validation failure shows a toast and keeps the user on the screen with nothing saved.
        /// Success saves the settings and moves to the dashboard. Internal errors go to the log
        /// viewer.
        /// </summary>
        private void ToolbarButtonClick(object sender, System.EventArgs e)
        {
            try
            {
                // Validate settings
                bool validateSuccess = false;
                string validateFailureMessage = "";
                // A false result here means ValidateSettings hit an exception, not that the input
                // was invalid.
                if (ValidateSettings(ref validateSuccess, ref validateFailureMessage) == false)
                {
                    AppLog.LogMessage(AppLog.LogMT.Error, "ToolbarButtonClick", GetLastError());
                    StartActivity(typeof(ActivityLogViewer));
                    Finish();
                    return;
                }
                // Invalid input returns right after the toast, before UpdateDBFromPreferences, so
                // no setting is changed.
                if (validateSuccess == false)
                {
                    UI.ShowToast(this, validateFailureMessage);
                    return;
                }

                // Update database
                if (UpdateDBFromPreferences() == false)
                {
                    AppLog.LogMessage(AppLog.LogMT.Error, "ToolbarButtonClick", GetLastError());
                    StartActivity(typeof(ActivityLogViewer));
                    Finish();
                    return;
                }

                // Show homepage
                StartActivity(typeof(ActivityDashboard));
                Finish();
            }
            catch (Exception ev)
            {
                AppLog.LogException("ToolbarButtonClick", ev);
                StartActivity(typeof(ActivityLogViewer));
                Finish();
            }
        }

        // Overrides

        public override void OnBackPressed()
        {
            // Back button is disabled on this screen
        }

        /// <summary>
        /// The listener is registered only while the activity is resumed and is removed again in
        /// OnPause.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            PreferenceScreen.SharedPreferences.RegisterOnSharedPreferenceChangeListener(this);
        }

        protected override void OnPause()
        {
            base.OnPause();
            // No summary updates happen while paused.
            PreferenceScreen.SharedPreferences.UnregisterOnSharedPreferenceChangeListener(this);
        }

        // Listener

        public void OnSharedPreferenceChanged(ISharedPreferences sharedPreferences, string key)
        {
            // Runs for every key change while registered, including changes made by
            // UpdatePreferencesFromDB writing Text and Value.
            try
            {
                // Update summary preferences based on preferences
                Preference pref = PreferenceScreen.FindPreference(key);

                string value;
                // Every preference on this screen stores a string, so GetString is used for all
                // keys.
                value = sharedPreferences.GetString(key, "");

                // Convert to description from codes...
                if (pref.Key == Resources.GetString(Resource.String.preferencesCompleteJobMessageVersionKey))
                {
                    // The stored value is an index into completeJobMessageVersionsValues; "1"
                    // shows element [1].
                    value = Resources.GetStringArray(Resource.Array.completeJobMessageVersionsValues)[int.Parse(value)];
                }
                else
                {
                    if (pref.Key == Resources.GetString(Resource.String.preferencesShowJobInfoKey) ||
                        pref.Key == Resources.GetString(Resource.String.preferencesExtendedActionFieldsKey))
                    {
                        bool v;
                        // A value that does not parse as a bool leaves the summary as it was. The
                        // return skips the generic string summary below.
                        if (bool.TryParse(value, out v))
                            UpdateSummaryText(pref, v, Resources.GetStringArray(Resource.Array.onoffOptions), Resources.GetStringArray(Resource.Array.onoff));
                        return;
                    }
                    else if (pref.Key == Resources.GetString(Resource.String.preferencesOnlyTodaysClosedJobsKey))
                    {
                        bool v;
                        if (bool.TryParse(value, out v))
                            UpdateSummaryText(pref, v, Resources.GetStringArray(Resource.Array.todaysOnlyOptions), Resources.GetStringArray(Resource.Array.onoff));
                        return;
                    }
                }

                // Text preferences and the message version reach here and get the plain or
                // shortened string.
                UpdateSummaryText(pref, value);
            }
            catch (Exception e)
            {
                AppLog.LogException("OnSharedPreferenceChanged", e);
                // The OK button of the error box leads to the log viewer through
                // InternalErrorOKPressed.
                UI.ShowInternalErrorMessageBox(this, InternalErrorOKPressed);
                return;
            }
        }

        /// <summary>
        /// Looks up "True" or "False" in values with a case-sensitive match and shows the options
        /// entry at the same index. If values held "False" at index 1, options[1] would be shown.
        /// With no match, the summary is left unchanged.
        /// </summary>
        public void UpdateSummaryText(Preference p, bool summaryValue, string[] options, string[] values)
        {
            string v = summaryValue.ToString();
            int ix = Array.IndexOf(values, v);
            if (ix != -1)
            {
                p.Summary = options[ix];
            }
        }

        public void UpdateSummaryText(Preference p, string summaryText)
        {
            // Don't show full path of url
            if (summaryText.StartsWith("http://"))
            {
                summaryText = summaryText.Replace("http://", "");
                int ix;
                ix = summaryText.IndexOf('/');
                // ix > 0 keeps the text whole when the first '/' is at position 0 after stripping.
                if (ix > 0)
                {
                    summaryText = summaryText.Substring(0, ix);
                }
            }

            p.Summary = summaryText;
        }

        // Button/Menu events

        private void InternalErrorOKPressed(object o, DialogClickEventArgs args)
        {
            // Exceptions here are only logged, because this handler is already on an error path.
            try
            {
                StartActivity(typeof(ActivityLogViewer));
                Finish();
            }
            catch (Exception ev)
            {
                AppLog.LogException("InternalErrorOKPressed", ev);
            }
        }

        // Helpers

        private void StartActivity(Type type)
        {
            // All navigation in this class goes through NaviController.
            NaviController.StartActivity(this, type);
        }

        // Errors

        protected bool Failure(string funcName, string message)
        {
            // The Failure overloads forward to ErrorMessage, and their result becomes the caller's
            // own return value.
            return ErrorMessage.Failure(funcName, message);
        }

        protected bool Failure(string funcName, Exception ev)
        {
            return ErrorMessage.Failure(funcName, ev);
        }

        protected bool Failure(string funcName, string preamble, Exception ev)
        {
            return ErrorMessage.Failure(funcName, preamble, ev);
        }

        /// <summary>
        /// Returns the message recorded by ErrorMessage; it is read after UpdatePreferencesFromDB,
        /// ValidateSettings or UpdateDBFromPreferences returns false.
        /// </summary>
        public string GetLastError()
        {
            return ErrorMessage.GetLastError();
        }
    }
}
