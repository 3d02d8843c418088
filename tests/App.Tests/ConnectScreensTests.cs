using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Android.StandIn;
using Android.Views;
using Android.Widget;
using Origin.iJob2;
using Origin.iJob2.Model;
using Origin.iSite.Portal;
using Xunit;

namespace App.Tests
{
	// The device account and device disconnect screens, driven as a user drives them, against the
	// back office program of stubs/BackOffice.
	public class ConnectScreensTests
	{
		private const string Company = "ACME";
		private const string User = "alice";
		private const string Password = "s3cret";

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

		private static string Lines(params string[] lines)
		{
			return string.Join("\r\n", lines);
		}

		// Points the app's two server addresses at the back office through its own settings calls,
		// with one-second passes of the message service, before the app starts.
		private static BusLogic PointAtBackOffice(AppOnPhone app, string deviceServiceURL, string gatewayURL)
		{
			BusLogic busLogic = app.Folder.StartBusLogic();
			Assert.True(busLogic.UpdateMainSetting("DeviceWSURL", deviceServiceURL), busLogic.GetLastError());
			Assert.True(busLogic.UpdateMainSetting("IMSWorkInterval", 1), busLogic.GetLastError());
			PortalSettings portal = busLogic.iJob2Settings.portalSettings;
			portal.GatewayServerIP = gatewayURL;
			Assert.True(busLogic.UpdatePortalSettings(portal), busLogic.GetLastError());
			Assert.True(busLogic.LoadiJob2Settings(), busLogic.GetLastError());
			return busLogic;
		}

		// The app started on a new device pointed at the back office, on its device account screen.
		private static AppOnPhone StartNewDevice(BackOfficeProgram backOffice)
		{
			AppOnPhone app = new AppOnPhone();
			try
			{
				PointAtBackOffice(app, backOffice.DeviceServiceURL, backOffice.GatewayURL);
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
			Phone.Type((TextView)app.View("etCompany/etTextInputEntry"), company);
			Phone.Type((TextView)app.View("etUsername/etTextInputEntry"), user);
			Phone.Type((TextView)app.View("etPassword/etTextInputEntry"), password);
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

		private static string Text(AppOnPhone app, string view)
		{
			return Phone.RunOnUi(() => ((TextView)app.View(view)).Text);
		}

		[Fact]
		public void ConnectWithTheRightAccountReachesTheDashboardWithTheAccountsJobs()
		{
			using (BackOfficeProgram backOffice = new BackOfficeProgram())
			using (AppOnPhone app = StartNewDevice(backOffice))
			{
				backOffice.QueueDownload(Download);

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
				backOffice.QueueDownload(Download);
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
				Assert.Contains(User, Text(app, "tvInfo"));
				Assert.Equal("Company: " + Company + "\nUser name: " + User + "\nDevice number: " + deviceID, Text(app, "tvFooter"));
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
				Assert.Equal("", Text(app, "etCompany/etTextInputEntry"));
				Assert.True(app.View("btConnect").Enabled);
				Assert.Empty(Phone.Crashes);
			}
		}

		[Fact]
		public void DisconnectIsRefusedWhileAJobIsUnsent()
		{
			using (AppOnPhone app = new AppOnPhone())
			{
				// A disconnected device holding a completed job that its server (a closed port on
				// this machine) never took.
				BusLogic busLogic = PointAtBackOffice(app, "http://127.0.0.1:9/", "http://127.0.0.1:9/");
				app.Folder.PutInInbox(Download);
				ProcessInbox(busLogic);
				Job job = null;
				Assert.True(busLogic.LoadJob("JOB001", ref job), busLogic.GetLastError());
				CompleteJobFailureReason reason = CompleteJobFailureReason.NoFailure;
				string message = null;
				int index = -1;
				JobAction action = null;
				Assert.True(busLogic.CompleteJob(job, null, ref reason, ref message, ref index, ref action), busLogic.GetLastError());
				Assert.Equal(CompleteJobFailureReason.NoFailure, reason);
				Assert.True(busLogic.UpdateMainSetting("DeviceConnectStatus", (int)iJob2Settings.DeviceConnectStatus.Disconnected), busLogic.GetLastError());

				app.Start();
				app.WaitFor<ActivityDeviceDisconnect>();

				Assert.Equal("There is 1 unsent job on this device.", Text(app, "tvUnsentJobs"));
				Assert.Null(Phone.FindView("btConnect"));
				Assert.Empty(Phone.Crashes);
			}
		}

		// Runs the message service on the prepared database until it has processed the inbox once.
		private static void ProcessInbox(BusLogic busLogic)
		{
			ManualResetEventSlim finished = new ManualResetEventSlim(), stopped = new ManualResetEventSlim();
			IMS ims = busLogic.IMS;
			ims.IMSProcessIncomingFinishedEventHandler += (sender, e) => finished.Set();
			ims.IMSStoppedEventHandler += (sender, e) => stopped.Set();
			Assert.True(ims.Start(), ims.GetLastError());
			Assert.True(ims.EnableIncomingMessageProcessing(), ims.GetLastError());
			Assert.True(finished.Wait(TimeSpan.FromSeconds(30)));
			ims.Stop();
			Assert.True(stopped.Wait(TimeSpan.FromSeconds(30)));
		}

		// The back office program, started on a free loopback port with a fresh data folder that holds
		// one account; killed and its folder removed at the end. (As BackOfficeTests starts it.)
		private sealed class BackOfficeProgram : IDisposable
		{
			private readonly Process _process;
			private readonly List<string> _output = new List<string>();

			public BackOfficeProgram()
			{
				string program = ProgramPath();
				DataFolder = Path.Combine(Path.GetTempPath(), "back-office-tests-" + Path.GetRandomFileName());
				Directory.CreateDirectory(DataFolder);
				File.WriteAllText(Path.Combine(DataFolder, "accounts.txt"), Company + "," + User + "," + Password + "\n");

				// A port found free may be taken before the program listens on it: then try another.
				for (int attempt = 0; attempt < 3 && _process == null; attempt++)
				{
					int port = FreePort();
					Process process = new Process
					{
						StartInfo = new ProcessStartInfo(DotNet())
						{
							ArgumentList = { program, port.ToString(), DataFolder },
							RedirectStandardOutput = true,
							RedirectStandardError = true,
							UseShellExecute = false
						}
					};
					ManualResetEventSlim listening = new ManualResetEventSlim();
					process.OutputDataReceived += (sender, e) =>
					{
						if (e.Data == null)
							return;
						lock (_output)
							_output.Add(e.Data);
						if (e.Data.StartsWith("Listening on http://127.0.0.1:" + port + "/"))
							listening.Set();
					};
					process.ErrorDataReceived += (sender, e) =>
					{
						if (e.Data != null)
							lock (_output)
								_output.Add(e.Data);
					};
					process.Start();
					process.BeginOutputReadLine();
					process.BeginErrorReadLine();
					Stopwatch waited = Stopwatch.StartNew();
					while (!listening.Wait(100) && !process.HasExited && waited.Elapsed < TimeSpan.FromSeconds(30))
					{
					}
					if (listening.IsSet)
					{
						_process = process;
						Url = "http://127.0.0.1:" + port + "/";
					}
					else
						Stop(process);
				}
				if (_process == null)
				{
					Directory.Delete(DataFolder, true);
					Assert.Fail("The back office did not start:\n" + Output());
				}
			}

			public string DataFolder { get; }

			public string Url { get; }

			public string DeviceServiceURL => Url + "DeviceService/DeviceService.asmx";

			public string GatewayURL => Url + "GatewayWebService/GatewayWebService.asmx";

			private string AccountFolder => Path.Combine(DataFolder, Company, User);

			public string[] Lines()
			{
				lock (_output)
					return _output.ToArray();
			}

			public string Output()
			{
				return string.Join("\n", Lines());
			}

			// Whether the program prints such a line within a few seconds.
			public bool Printed(Func<string, bool> line)
			{
				return Phone.WaitFor(() => Lines().Any(line), 10000);
			}

			// Leaves the messages in the account's to-device folder, one file a message.
			public void QueueDownload(string[] messages)
			{
				string toDevice = Path.Combine(AccountFolder, "to-device");
				Directory.CreateDirectory(toDevice);
				for (int i = 0; i < messages.Length; i++)
					File.WriteAllText(Path.Combine(toDevice, (i + 1).ToString("D2") + ".msg"), messages[i]);
			}

			public string Setting(string name)
			{
				return File.ReadAllLines(Path.Combine(AccountFolder, "settings.txt"))
					.Where(line => line.StartsWith(name + "=")).Select(line => line.Substring(name.Length + 1)).Single();
			}

			public void SetSetting(string name, string value)
			{
				string path = Path.Combine(AccountFolder, "settings.txt");
				File.WriteAllLines(path, File.ReadAllLines(path).Select(line => line.StartsWith(name + "=") ? name + "=" + value : line));
			}

			public void Dispose()
			{
				if (_process != null)
					Stop(_process);
				Directory.Delete(DataFolder, true);
			}

			private static void Stop(Process process)
			{
				if (!process.HasExited)
					process.Kill(true);
				process.WaitForExit();
				process.Dispose();
			}

			private static int FreePort()
			{
				TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
				listener.Start();
				int port = ((IPEndPoint)listener.LocalEndpoint).Port;
				listener.Stop();
				return port;
			}

			private static string DotNet()
			{
				return Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet";
			}

			// The back office's build output beside this test's (same configuration and framework), built
			// first when missing.
			private static string ProgramPath()
			{
				DirectoryInfo output = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
				DirectoryInfo root = output;
				while (root != null && !File.Exists(Path.Combine(root.FullName, "App.sln")))
					root = root.Parent;
				Assert.True(root != null, "App.sln not found above " + output.FullName);
				string project = Path.Combine(root.FullName, "stubs", "BackOffice");
				string program = Path.Combine(project, "bin", output.Parent.Name, output.Name, "BackOffice.dll");
				if (!File.Exists(program))
				{
					using (Process build = Process.Start(new ProcessStartInfo(DotNet())
					{
						ArgumentList = { "build", Path.Combine(project, "BackOffice.csproj"), "-c", output.Parent.Name },
						UseShellExecute = false
					}))
					{
						build.WaitForExit();
					}
				}
				Assert.True(File.Exists(program), program + " not found");
				return program;
			}
		}
	}
}
