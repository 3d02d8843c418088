/*
 * Shows the application log in a scrolling text view, with one button that deletes the log and a
 * toolbar whose previous button returns to the dashboard. OnCreate lays out the screen and caches
 * the text and scroll views. OnBackgroundLoadFinished then adds the delete button and the toolbar
 * and fills the text through RefreshLog, which needs those cached views and so must come after
 * SetupScreen. Deleting goes through a confirmation box and reloads the text, and the loading
 * screen opens this viewer when startup fails.
 */
using Android.App;
using Android.Widget;
using Android.OS;
using Android.Content;
using Android.Content.PM;
using System;
using Android.Views;
using Origin.iJob2.Model;

namespace Origin.iJob2
{
    /// <summary>
    /// Displays the application log.
    /// </summary>
    [Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)] 
    public class ActivityLogViewer : iJobActivity
    {
        /// <summary>
        /// Cached by SetupLogView; RefreshLog writes the whole log here, both when the screen loads
        /// and after a delete.
        /// </summary>
        TextView _tvLogContents;
        ScrollView _svLogContents;

        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle, "Log");

                // A setup failure is only logged; the activity stays open with whatever part of
                // the layout was reached.
                if (SetupScreen() == false)
                {
                    AppLog.LogMessage(AppLog.LogMT.Error, "OnCreate", GetLastError());
                    return;
                }
            }
            catch (Exception ex)
            {
                AppLog.LogException("OnCreate", ex);
            }
        }

        /// <summary>
        /// The cached view wrappers are disposed before the base finish; either may still be null
        /// if setup stopped early, hence the checks.
        /// </summary>
        public override void Finish()
        {
            if (_tvLogContents != null) _tvLogContents.Dispose();
            if (_svLogContents != null) _svLogContents.Dispose();
            base.Finish();
        }
        
        bool SetupScreen()
        {
            try
            {
                if (SetupContentView(Resource.Layout.layout_log) == false)
                {
                    return Failure("SetupScreen", GetLastError());
                }

                // first position of the layout is the page header
                if (SetupTextView(Resource.Id.tvPageHeaderText, Resource.String.strViewingLog) == false)
                {
                    return Failure("SetupScreen", GetLastError());
                }

                if (SetupLogView() == false)
                {
                    return Failure("SetupScreen", GetLastError());
                }

                return true;
            }
            catch (Exception ex) { return Failure("SetupScreen", ex); }
        }

        bool SetupLogView()
        {
            try
            {
                _tvLogContents = FindViewById<TextView>(Resource.Id.tvLogContents);
                _svLogContents = FindViewById<ScrollView>(Resource.Id.svLogContents);
                return true;
            }
            catch (Exception ex) { return Failure("SetupLogView", ex); }
        }


        /// <summary>
        /// Nothing is loaded ahead here; the log itself is read later in RefreshLog.
        /// </summary>
        protected override bool OnBackgroundLoad()
        {
            try
            {
                return true;
            }
            catch (Exception ex)
            {
                return Failure("OnBackgroundLoad", ex);
            }
        }

        protected override bool OnBackgroundLoadFinished()
        {
            try
            {
                // The two arrays are paired by index: the first string ID labels a button whose
                // click runs the first handler, so here a single Delete Log button calls
                // DeleteLogButtonClick.
                int[] iDs = { Resource.String.strDeleteLog };
                EventHandler[] handlers = { DeleteLogButtonClick };

                if (SetupButtonArea(iDs, handlers, false) == false)
                {
                    return Failure("OnBackgroundLoadFinished", GetLastError());
                }

                // layout setup finished, continue:
                if (SetupToolbar(ToolbarConfigType.Prev, ToolbarButtonClick) == false)
                {
                    return Failure("OnBackgroundLoadFinished", GetLastError());
                }

                if (RefreshLog() == false)
                {
                    return Failure("OnBackgroundLoadFinished", GetLastError());
                }

                return true;
            }
            catch (Exception ex)
            {
                return Failure("OnBackgroundLoadFinished", ex);
            }
        }

        bool RefreshLog()
        {
            try
            {
                // The whole log is read into the view each time, so after a delete it shows
                // whatever GetAllContent returns at that point.
                _tvLogContents.Text = AppLog.GetAllContent();
                // Scrolling at once would measure the old content; posting queues the scroll on
                // the view's message queue so it runs after the new text has been laid out and
                // lands on the last line.
                _svLogContents.Post(DelayedScrollToBottom); // suggested work around...
                return true;
            }
            catch (Exception ex) { return Failure("RefreshLog", ex); }
        }

        void DelayedScrollToBottom()
        {
            _svLogContents.FullScroll(FocusSearchDirection.Down);
        }

        void HandleToolbarButtonPress(ToolbarButtonName toolbarButtonName)
        {
            try
            {
                switch (toolbarButtonName)
                {
                    case ToolbarButtonName.Previous:
                        // Previous always leads to the dashboard rather than back to whichever
                        // screen opened the log, and this activity is finished so it leaves no
                        // entry behind.
                        StartActivity(typeof(ActivityDashboard));
                        this.Finish();
                        break;

                    default:
                        AppLog.LogMessage(AppLog.LogMT.Error, "HandleToolbarButtonPress", "Unhandled case '" + toolbarButtonName.ToString() + "'");
                        break;
                }
            }
            catch (Exception ex)
            {
                AppLog.LogException("HandleToolbarButtonPress", ex);
            }
        }

        void DeleteLogButtonClick(object sender, EventArgs e)
        {
            UI.ShowMessageBox(this, UI.MessageBoxTitle.Confirmation, this.Resources.GetString(Resource.String.strAreYouSureDeleteLog), UI.MessageBoxButtons.YesNo, DeleteLogConfirmed);
        }

        void DeleteLogConfirmed(object o, DialogClickEventArgs args)
        {
            try
            {
                // Only a Which value of 1 deletes and reloads; any other answer from the yes/no
                // box leaves the log as it is.
                if (args.Which == 1)
                {
                    AppLog.DeleteLogFile();
                    RefreshLog();
                }
            }
            catch (Exception ex)
            {
                AppLog.LogException("DeleteLogConfirmed", ex);
            }
        }

        void ToolbarButtonClick(Object sender, ToolbarClickEventArgs e)
        {
            HandleToolbarButtonPress(e.ToolbarButton);
        }
    }
}
