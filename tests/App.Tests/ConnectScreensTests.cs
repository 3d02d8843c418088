using System;
using System.Collections.Generic;
using System.Linq;
using Android.StandIn;
using Android.Views;
using Origin.iJob2;
using Origin.iJob2.Model;
using Xunit;
using static App.Tests.BackOfficeProgram;
using static App.Tests.PhoneFolder;

namespace App.Tests
{
	// The device account and device disconnect screens, driven as a user drives them, against the
	// back office program of stubs/BackOffice.
	public class ConnectScreensTests
	{
		// What the back office sends a new device: a question, a group, a template and job JOB001,
		// whose question is optional.
		private static readonly string[] Download =
		{
			Lines("SJ2-001,1-00", "A,MSG-A1,Q1,Meter serial,C,"),
			Lines("SJ2-004,1-00", "G,MSG-G1,GRP1,Safety checks,1,1,,"),
			Lines("SJ2-006,1-00", "T,MSG-T1,TPL1,Site inspection,1,1", "E,1", "A,TPL1,Q1,GRP1,O,,,,,,,"),
			Lines("SJ2-003,1-00", "J,MSG-J1,JOB001,RAIS,,Inspection,0,25/12/2026,AM,P100,,Builder,1 High Street,Anytown,Plot 7,,,,",
				"E,1", "A,JOB001,Q1,GRP1,O,,,,,,,,"),
		};

		// The app started on a new device pointed at the back office, on its device account screen.
		private static AppOnPhone StartNewDevice(BackOfficeProgram backOffice)
		{
			AppOnPhone app = new AppOnPhone();
			try
			{
				app.Folder.StartBusLogic(backOffice.DeviceServiceURL, backOffice.GatewayURL);
				app.Start();
				app.WaitFor<ActivityDeviceAccount>();
				return app;
			}
			catch
			{
				app.Dispose();
				throw;
			}
		}

		// Types the account into the three fields and taps Connect; returns the button.
		private static View Connect(AppOnPhone app, string company, string user, string password)
		{
			app.Type("etCompany/etTextInputEntry", company);
			app.Type("etUsername/etTextInputEntry", user);
			app.Type("etPassword/etTextInputEntry", password);
			View connect = app.View("btConnect");
			Phone.Tap(connect);
			return connect;
		}

		// The message of the error box once it shows and Connect is usable again; only one shows.
		private static string ErrorShown(View connect)
		{
			const string Head = "Dialog AlertDialog \"Error\": ";
			Assert.True(Phone.WaitFor(() => Phone.Describe().Contains(Head) && connect.Enabled, 60000), Phone.Describe());
			Phone.WaitIdle();
			string[] errors = Phone.Describe().Split('\n').Where(line => line.StartsWith(Head)).ToArray();
			Assert.True(errors.Length == 1, Phone.Describe());
			return errors[0].Substring(Head.Length).TrimEnd('\r');
		}

		private static List<JobHeader> Jobs(BusLogic busLogic)
		{
			List<JobHeader> jobs = null;
			Assert.True(busLogic.LoadJobHeaders(null, ref jobs), busLogic.GetLastError());
			return jobs;
		}

		[Fact]
		public void ConnectWithTheRightAccountReachesTheDashboardWithTheAccountsJobs()
		{
			using (BackOfficeProgram backOffice = new BackOfficeProgram())
			using (AppOnPhone app = StartNewDevice(backOffice))
			{
				backOffice.Queue(Download);

				Connect(app, Company, User, Password);

				app.WaitFor<ActivityDashboard>();
				Assert.Single(Phone.Activities);
				// Each progress step was reached (the screen logs each as it shows it).
				string log = AppLog.GetAllContent();
				Assert.Contains("Connecting as device '" + User + "', Company '" + Company + "'.", log);
				Assert.Contains("Connect successful.  Downloading messages.", log);
				Assert.Contains("Message download successful.", log);
				BusLogic busLogic = Glob.BusLogic;
				Assert.Equal(iJob2Settings.DeviceConnectStatus.Connected, busLogic.iJob2Settings.deviceConnectStatus);
				Assert.Equal(Guid.Parse(backOffice.Setting("DeviceID")), busLogic.iJob2Settings.deviceID);
				Assert.Equal("JOB001", Assert.Single(Jobs(busLogic)).GetCode());
				List<JobTemplateHeader> templates = new List<JobTemplateHeader>();
				Assert.True(busLogic.LoadJobTemplateHeaders(ref templates), busLogic.GetLastError());
				Assert.Equal("Site inspection", Assert.Single(templates).GetDescription());
				Assert.Empty(Phone.Crashes);
			}
		}

		[Fact]
		public void EachRefusalOfTheBackOfficeShowsItsOwnMessage()
		{
			using (BackOfficeProgram backOffice = new BackOfficeProgram())
			using (AppOnPhone app = StartNewDevice(backOffice))
			{
				foreach ((string company, string user, string password, string message) in new[]
				{
					(Company, User, "wrong", "Unable to connect: the Password is incorrect."),
					(Company, "bob", Password, "Unable to connect: the User name is not known to the server."),
					("NOPE", User, Password, "Unable to connect: the Company does not exist on the server.")
				})
				{
					View connect = Connect(app, company, user, password);

					Assert.Equal(message, ErrorShown(connect));
					Phone.PressDialogButton("OK");
					Phone.WaitIdle();
				}

				Assert.True(backOffice.Printed(line => line == "ConnectDevice ACME/alice -> -6 PasswordIncorrect"), backOffice.Output());
				Assert.IsType<ActivityDeviceAccount>(Phone.CurrentActivity);
				Assert.Equal(iJob2Settings.DeviceConnectStatus.NotConnected, Glob.BusLogic.iJob2Settings.deviceConnectStatus);
				Assert.Empty(Phone.Crashes);
			}
		}

		[Fact]
		public void BlankFieldIsRefusedBeforeTheBackOfficeIsAsked()
		{
			using (BackOfficeProgram backOffice = new BackOfficeProgram())
			using (AppOnPhone app = StartNewDevice(backOffice))
			{
				foreach ((string company, string user, string password, string message) in new[]
				{
					("", User, Password, "Please enter the company."),
					(Company, "", Password, "Please enter a user name."),
					(Company, User, "", "Please enter a password.")
				})
				{
					Connect(app, company, user, password);
					Phone.WaitIdle();

					Assert.Equal(new[] { message }, Phone.TakeToasts());
					Assert.True(app.View("btConnect").Enabled);
				}

				Assert.DoesNotContain(backOffice.Lines(), line => line.StartsWith("ConnectDevice"));
			}
		}

		[Fact]
		public void ScreenOpenedAgainAnswersAConnectOnce()
		{
			using (BackOfficeProgram backOffice = new BackOfficeProgram())
			using (AppOnPhone app = StartNewDevice(backOffice))
			{
				// The user leaves the app and starts it again while its process lives on.
				StartScreensTests.CloseScreens();
				app.Start();
				app.WaitFor<ActivityDeviceAccount>();

				View connect = Connect(app, Company, User, "wrong");

				Assert.Equal("Unable to connect: the Password is incorrect.", ErrorShown(connect));
				Assert.Single(Phone.Activities);
				Assert.Empty(Phone.Crashes);
			}
		}

		[Fact]
		public void DisconnectWithNoUnsentJobsReturnsToTheAccountScreenWithAnEmptyDatabase()
		{
			using (BackOfficeProgram backOffice = new BackOfficeProgram())
			using (AppOnPhone app = StartNewDevice(backOffice))
			{
				backOffice.Queue(Download);
				Connect(app, Company, User, Password);
				app.WaitFor<ActivityDashboard>();
				Guid deviceID = Glob.BusLogic.iJob2Settings.deviceID;

				// The back office gives the account to another device; the app's message service finds
				// out at its next pass, and the app's next start shows the disconnect screen. Its open
				// job has nothing to send.
				backOffice.SetSetting("DeviceID", Guid.NewGuid().ToString());
				Assert.True(Phone.WaitFor(() => Glob.BusLogic.IMS.IsDisconnected, 60000), backOffice.Output());
				StartScreensTests.EndProcess();
				app.Start();
				app.WaitFor<ActivityDeviceDisconnect>();
				Assert.Equal("JOB001", Assert.Single(Jobs(Glob.BusLogic)).GetCode());
				Assert.Contains(User, app.Text("tvInfo"));
				Assert.Equal("Company: " + Company + "\nUser name: " + User + "\nDevice number: " + deviceID, app.Text("tvFooter"));
				Assert.Null(Phone.FindView("tvUnsentJobs"));

				Phone.Tap(app.View("btConnect"));

				app.WaitFor<ActivityDeviceAccount>();
				Assert.Single(Phone.Activities);
				BusLogic busLogic = Glob.BusLogic;
				Assert.Empty(Jobs(busLogic));
				List<JobTemplateHeader> templates = new List<JobTemplateHeader>();
				Assert.True(busLogic.LoadJobTemplateHeaders(ref templates), busLogic.GetLastError());
				Assert.Empty(templates);
				Assert.Equal(iJob2Settings.DeviceConnectStatus.NotConnected, busLogic.iJob2Settings.deviceConnectStatus);
				Assert.Equal("", app.Text("etCompany/etTextInputEntry"));
				Assert.True(app.View("btConnect").Enabled);
				Assert.Empty(Phone.Crashes);
			}
		}

		[Fact]
		public void DisconnectIsRefusedWhileAJobIsUnsent()
		{
			// A disconnected device holding a completed job that its server (a closed port on this
			// machine) never took.
			using (AppOnPhone app = AppOnPhone.StartConnected(Download, busLogic =>
			{
				Job job = null;
				Assert.True(busLogic.LoadJob("JOB001", ref job), busLogic.GetLastError());
				BusLogicTests.Complete(busLogic, job);
				Assert.True(busLogic.UpdateMainSetting("DeviceConnectStatus", (int)iJob2Settings.DeviceConnectStatus.Disconnected), busLogic.GetLastError());
			}))
			{
				app.WaitFor<ActivityDeviceDisconnect>();

				Assert.Equal("There is 1 unsent job on this device.", app.Text("tvUnsentJobs"));
				Assert.Null(Phone.FindView("btConnect"));
				Assert.Empty(Phone.Crashes);
			}
		}
	}
}
