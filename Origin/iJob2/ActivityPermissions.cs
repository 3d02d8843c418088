/*
 * Holds the app on a screen explaining why permissions are needed until Permissions reports every
 * one granted, then moves on to the first screen. The loading screen starts it with the device
 * connect status as an int extra; OnCreate reads that into _deviceConnectStatus before building
 * the layout, and OnResume hands it on to NaviController. The only way forward is the settings
 * button, which leaves for the system settings; coming back runs OnResume again, which is where
 * the check is repeated. Back presses are ignored.
 */
using Android.App;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using Origin.iJob2.Model;
using System;

namespace Origin.iJob2
{
    [Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class ActivityPermissions : Android.App.Activity
    {
        /// <summary>
        /// Read once in OnCreate and passed unchanged to the first screen.
        /// </summary>
        private iJob2Settings.DeviceConnectStatus _deviceConnectStatus;

        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                AppLog.Module = "Permissions";

                base.OnCreate(bundle);

                // If the connect status is missing the activity finishes without showing
                // anything, and that is logged.
                if (GetDeviceConnectStatus(ref _deviceConnectStatus) == false)
                {
                    AppLog.LogMessage(AppLog.LogMT.Error, "OnCreate", GetLastError());
                    Finish();
                    return;
                }

                if (SetupScreen() == false)
                {
                    AppLog.LogMessage(AppLog.LogMT.Error, "OnCreate", GetLastError());
                    Finish();
                    return;
                }
                
            }
            catch (Exception ex)
            {
                AppLog.LogException("OnCreate", ex); Finish();
            } 
        }

        bool SetupScreen()
        {
            try
            {
                SetContentView(Resource.Layout.layout_permissions);

                TextView tvPageHeaderText = FindViewById<TextView>(Resource.Id.tvPageHeaderText);
                tvPageHeaderText.Text = Resources.GetString(Resource.String.strPageHeaderPermissions);

                TextView tvReasonForPermissions = FindViewById<TextView>(Resource.Id.tvReasonForPermissions);
                // The reason text is a format string whose {0} placeholder receives the
                // application name.
                tvReasonForPermissions.Text = string.Format(Resources.GetString(Resource.String.strReasonForPermissions), ApplicationProperties.GetApplicationName());

                Button btnGoToSettings = FindViewById<Button>(Resource.Id.btnGoToSettings);
                btnGoToSettings.Click += GoToSettingsClicked;

                // Only the managed references are released, once the text is set and the click
                // handler attached; none of the three views is touched again by this class.
                tvPageHeaderText.Dispose();
                tvReasonForPermissions.Dispose();
                btnGoToSettings.Dispose(); 
                return true;
            }
            catch (Exception ex) { return Failure("SetupScreen", ex); }
        }

        /// <summary>
        /// Each missing piece, whether no intent, no extras or no key, returns through Failure with
        /// its own message, so the logged error tells which one was absent.
        /// </summary>
        bool GetDeviceConnectStatus(ref iJob2Settings.DeviceConnectStatus deviceConnectStatus)
        {
            try
            {                
                if (Intent == null)
                {
                    return Failure("GetDeviceConnectStatus", "Null Intent");
                }

                Bundle bundle = Intent.Extras;
                if (bundle == null)
                {
                    return Failure("GetDeviceConnectStatus", "Null Bundle in Intent");
                }

                if (bundle.ContainsKey("DeviceConnectStatus") == false)
                {
                    return Failure("GetDeviceConnectStatus", "DeviceConnectStatus not found in Bundle");
                }

                // The loading screen stores the enum as an int, so this cast turns it back; for
                // example a status stored as 2 becomes the member whose value is 2.
                deviceConnectStatus = (iJob2Settings.DeviceConnectStatus)bundle.GetInt("DeviceConnectStatus");

                return true;
            }
            catch (Exception ex)
            {
                return Failure("GetDeviceConnectStatus", ex);
            }
        }

        // disable back
        public override void OnBackPressed() { return; }
        
        protected override void OnResume()
        {
            try
            {
                // OnResume also runs right after OnCreate; the loading screen opens this activity
                // only when some permission is denied, so on that first pass the check normally
                // fails and the screen stays.
                base.OnResume();

                // this will trigger if we did a round trip to system settings
                if (Permissions.AllPermissionsGranted(this))
                {
                    NaviController.GoToFirstScreen(this, _deviceConnectStatus);
                    Finish();
                }
            }
            catch (Exception e)
            {
                AppLog.LogException("OnResume", e);
            }
        }

        private void GoToSettingsClicked(object o, EventArgs args)
        {
            // Request code 0 has no result handler in this class; the return from settings is
            // noticed in OnResume instead.
            try
            {
                // The app-details page is opened at this app through a package URI built from
                // PackageName; if it cannot be started, the inner catch opens the general
                // application settings list instead, and if that also throws, the outer catch logs
                // it.
                try
                {
                    // go to settings page for our app
                    StartActivityForResult(new Android.Content.Intent(Android.Provider.Settings.ActionApplicationDetailsSettings, Android.Net.Uri.Parse("package:" + PackageName)), 0);
                }
                catch
                {
                    // go to general application settings whence user can find the application.
                    StartActivityForResult(new Android.Content.Intent(Android.Provider.Settings.ActionApplicationSettings), 0);
                }
                // we'll be back when the user comes back
            }
            catch (Exception e)
            {
                AppLog.LogException("GoToSettingsClicked", e);
            }
        }
        
        #region Error Handling

        /// <summary>
        /// These forwarders keep error handling shared with the other activities, which call the
        /// same ErrorMessage methods with a function name and a message or exception.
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
