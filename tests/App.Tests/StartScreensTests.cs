using System;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Provider;
using Android.StandIn;
using Android.Widget;
using Origin.iJob2;
using Xunit;

namespace App.Tests
{
	// The app's start as the device program starts it: the loading screen, the permissions screen,
	// the first screen of a new device, a start on a folder used before, and the log viewer.
	public class StartScreensTests
	{
		// Closes the app's screens as the user leaving it does; the process (and the app's
		// globals) stays.
		internal static void CloseScreens()
		{
			Phone.RunOnUi(() =>
			{
				foreach (Activity activity in Phone.Activities.Reverse())
					activity.Finish();
			});
			Assert.True(Phone.WaitFor(() => Phone.Activities.Count == 0, 30000));
		}

		// Ends the app as the end of its process does: its screens close, its message service stops
		// and its globals go.
		internal static void EndProcess()
		{
			CloseScreens();
			if (Glob.GData != null && Glob.BusLogic.IMS.Started)
			{
				ManualResetEventSlim stopped = new ManualResetEventSlim();
				Glob.BusLogic.IMS.IMSStoppedEventHandler += (sender, e) => stopped.Set();
				Glob.BusLogic.IMS.Stop();
				Assert.True(stopped.Wait(TimeSpan.FromSeconds(60)), "IMS did not stop");
			}
			Glob.GData = null;
		}

		[Fact]
		public void StartOfANewDeviceReachesTheDeviceAccountScreen()
		{
			using (AppOnPhone app = new AppOnPhone())
			{
				app.Start();
				app.WaitFor<ActivityDeviceAccount>();

				// The loading screen has gone; the title is the app's name and the manifest's version.
				Assert.Equal(new[] { typeof(ActivityDeviceAccount) }, Phone.Activities.Select(a => a.GetType()));
				Assert.Equal("Field Jobs (2.0)", Phone.CurrentActivity.Title);
				Assert.Equal("Device account", app.Text("tvTitleBar"));
				foreach ((string field, string hint) in new[] { ("etCompany", "Company"), ("etUsername", "User name"), ("etPassword", "Password") })
				{
					EditText entry = (EditText)app.View(field + "/etTextInputEntry");
					Assert.Equal(hint, entry.Hint);
					Assert.Equal("", entry.Text);
				}
				Assert.True(app.View("btConnect").Enabled);
				Assert.Empty(Phone.Crashes);
			}
		}

		[Fact]
		public void StartWithPermissionsRefusedShowsThePermissionsScreenUntilTheyAreGranted()
		{
			using (AppOnPhone app = new AppOnPhone(permissionsGranted: false))
			{
				// In the app's settings screen the user allows the permissions and comes back.
				Phone.RegisterAction(Settings.ActionApplicationDetailsSettings, settings =>
				{
					Phone.PermissionsGranted = true;
					settings.Finish();
				});
				try
				{
					app.Start();
					app.WaitFor<ActivityPermissions>();
					Assert.Equal("Permissions needed", app.Text("tvPageHeaderText"));
					Assert.Contains("needs the camera", app.Text("tvReasonForPermissions"));

					Phone.Tap(app.View("btnGoToSettings"));

					app.WaitFor<ActivityDeviceAccount>();
					Assert.Single(Phone.Activities);
				}
				finally
				{
					Phone.RegisterAction(Settings.ActionApplicationDetailsSettings, settings => settings.Finish());
				}
			}
		}

		[Fact]
		public void SecondStartOnTheSameFolderOpensTheDatabaseAndTrimsALongLog()
		{
			using (AppOnPhone app = new AppOnPhone())
			{
				// A log past its size limit, as long use leaves it.
				AppLog.LogMessage(AppLog.LogMT.Info, new string('x', AppLog.FileSizeLimit));
				app.Start();
				app.WaitFor<ActivityDeviceAccount>();

				// The app ended and started anew on the same folder.
				EndProcess();
				app.Start();
				app.WaitFor<ActivityDeviceAccount>();

				string log = AppLog.GetAllContent();
				Assert.True(log.Length < AppLog.TruncateSize + 20000, "Log of " + log.Length + " characters");
				Assert.DoesNotContain("TruncateLogFile", log);
				int created = log.IndexOf("Database created at version");
				Assert.True(created >= 0 && log.IndexOf("Database is at supported version", created) > created, log.Substring(log.Length - 3000));
				Assert.Empty(Phone.Crashes);
			}
		}

		[Fact]
		public void LogViewerShowsTheLogAndDeletesItOnlyWhenConfirmed()
		{
			// A connected device, whose servers are a closed port on this machine.
			using (AppOnPhone app = AppOnPhone.StartConnected(new string[0]))
			{
				app.WaitFor<ActivityDashboard>();
				Phone.Tap(app.View("button_logviewer"));
				app.WaitFor<ActivityLogViewer>();

				Assert.Equal("Log", app.Text("tvPageHeaderText"));
				Assert.Contains("--------------- Started ---------------", app.Text("tvLogContents"));

				app.Tap("Delete log");
				Assert.Contains("Dialog AlertDialog \"Confirmation\": Are you sure you want to delete the log?", Phone.Describe());
				Phone.PressDialogButton("No");
				Phone.WaitIdle();
				Assert.Contains("--- Started ---", app.Text("tvLogContents"));
				Assert.Contains("--- Started ---", AppLog.GetAllContent());

				app.Tap("Delete log");
				Phone.PressDialogButton("Yes");
				Phone.WaitIdle();
				Assert.DoesNotContain("--- Started ---", app.Text("tvLogContents"));
				Assert.DoesNotContain("--- Started ---", AppLog.GetAllContent());
				Assert.Empty(Phone.Crashes);
			}
		}
	}
}
