/*
 * Sets up a home screen with four buttons found inside the button_area view: new job, diary, log
 * viewer and settings. The diary, log viewer and settings buttons each start their activity and
 * finish this one. The back button is disabled.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using System;

namespace Origin.iJob2
{
    [Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class ActivityDashboard : iJobActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                OnCreate(bundle, "Dashboard");

                SetContentView(Resource.Layout.dashboard);
            }
            catch (Exception ex)
            {
                string msg = ex.StackTrace;
            }

            View btnArea = FindViewById(Resource.Id.button_area);

            Button button_new_job = btnArea.FindViewById<Button>(Resource.Id.button_new_job);
            // Unlike the other three buttons, the new-job button delegates to NewJobClicked and
            // does not call Finish here.
            button_new_job.Click += (object o, EventArgs e) =>
            {
                NewJobClicked();
            };
            button_new_job.Dispose();

            Button button_diary = btnArea.FindViewById<Button>(Resource.Id.button_diary);
            button_diary.Click += (object o, EventArgs e) =>
            {
                StartActivity(typeof(ActivityDiary));
                Finish();
            };
            button_diary.Dispose();

            Button button_logviewer = btnArea.FindViewById<Button>(Resource.Id.button_logviewer);
            button_logviewer.Click += (object o, EventArgs e) =>
            {
                StartActivity(typeof(ActivityLogViewer));
                Finish();
            };
            button_logviewer.Dispose();

            Button button_settings = btnArea.FindViewById<Button>(Resource.Id.button_settings);
            button_settings.Click += (object o, EventArgs e) =>
            {
                StartActivity(typeof(ActivitySettings));
                Finish();
            };
            button_settings.Dispose();

            btnArea.Dispose();
        }

        public override void OnBackPressed()
        {
            // Do nothing as we need to prevent the user navigating back to sync in an error state
        }
    }
}
