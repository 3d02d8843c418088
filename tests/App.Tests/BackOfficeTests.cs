using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Origin.iJob2;
using Origin.iJob2.Model;
using Xunit;

namespace App.Tests
{
	// The app against the back office program of stubs/BackOffice, on a free loopback port: connect and
	// download, a refused password, a completed job sent back, and a device the back office no longer knows.
	public class BackOfficeTests
	{
		private const string Company = "ACME";
		private const string User = "alice";
		private const string Password = "s3cret";

		// What the back office sends a new device, one file a message, in dependency order: a list, the
		// questions, a group, a template and a job whose first question is mandatory.
		private static readonly string[][] Download =
		{
			new[] { "SJ2-002,1-00", "L,MSG-L1,YESNO", "E,2", "LI,YESNO,Y,Yes,1", "LI,YESNO,N,No,2" },
			new[] { "SJ2-001,1-00", "A,MSG-A1,Q1,Meter serial,C,", "A,MSG-A1,Q2,Is the site safe?,L,YESNO" },
			new[] { "SJ2-004,1-00", "G,MSG-G1,GRP1,Safety checks,1,1,," },
			new[] { "SJ2-006,1-00", "T,MSG-T1,TPL1,Site inspection,1,1", "E,2", "A,TPL1,Q1,GRP1,M,,,,,,,", "A,TPL1,Q2,GRP1,O,,,,,,," },
			new[] { "SJ2-003,1-00", "J,MSG-J1,JOB001,RAIS,,Inspection,0,25/12/2026,AM,P100,,\"Builder, Ltd\",1 High Street,Anytown,Plot 7,,,,",
				"E,2", "A,JOB001,Q1,GRP1,M,,,,,,,,", "A,JOB001,Q2,GRP1,O,,,,,,,," },
		};

		[Fact]
		public void ConnectWithAGoodAccountStoresTheDeviceAndDownloadsItsMessages()
		{
			using (BackOfficeProgram backOffice = new BackOfficeProgram())
			using (PhoneFolder folder = new PhoneFolder())
			{
				backOffice.QueueDownload();
				Phone phone = new Phone(folder.StartBusLogic(), backOffice);
				phone.PointAtBackOffice();
				try
				{
					phone.ConnectAndDownload(Password);
				}
				finally
				{
					phone.StopIMS();
				}

				Assert.Contains(CADProgressStatus.Connecting, phone.Progress);
				Assert.Contains(CADProgressStatus.DownloadingMessages, phone.Progress);
				Assert.Equal(CADProgressStatus.Succeeded, phone.Progress.Last());
				Guid deviceID = Guid.Parse(backOffice.Setting("DeviceID"));
				Assert.Equal(deviceID, phone.BusLogic.iJob2Settings.deviceID);
				Assert.Equal(iJob2Settings.DeviceConnectStatus.Connected, phone.BusLogic.iJob2Settings.deviceConnectStatus);
				Assert.Empty(Directory.GetFiles(backOffice.ToDevice));

				// What the next start of the app reads from the database.
				BusLogic again = folder.StartBusLogic();
				Assert.Equal(deviceID, again.iJob2Settings.deviceID);
				Assert.Equal(iJob2Settings.DeviceConnectStatus.Connected, again.iJob2Settings.deviceConnectStatus);
				Assert.Equal(Company, again.iJob2Settings.portalSettings.Company);
				Assert.Equal(User, again.iJob2Settings.portalSettings.Username);
				Assert.Equal(backOffice.GatewayURL, again.iJob2Settings.portalSettings.GatewayServerIP);
				List<JobHeader> jobs = null;
				Assert.True(again.LoadJobHeaders(null, ref jobs), again.GetLastError());
				Assert.Equal("JOB001", Assert.Single(jobs).GetCode());
				Assert.Equal("Inspection", jobs[0].GetWorkType());
				List<JobTemplateHeader> templates = new List<JobTemplateHeader>();
				Assert.True(again.LoadJobTemplateHeaders(ref templates), again.GetLastError());
				Assert.Equal("Site inspection", Assert.Single(templates).GetDescription());
				int listID = 0;
				Assert.True(again.GetListIDOrMinus1FromCode("YESNO", ref listID), again.GetLastError());
				Assert.NotEqual(-1, listID);
			}
		}

		[Fact]
		public void WrongPasswordReportsTheBackOfficesRefusal()
		{
			using (BackOfficeProgram backOffice = new BackOfficeProgram())
			using (PhoneFolder folder = new PhoneFolder())
			{
				Phone phone = new Phone(folder.StartBusLogic(), backOffice);
				phone.PointAtBackOffice();

				Assert.False(phone.BusLogic.CAD.PerformConnectAndDownload(Company, User, "wrong"));

				Assert.Equal(new[] { CADProgressStatus.Connecting, CADProgressStatus.Failed }, phone.Progress);
				CADFailureInfo failure = Assert.IsType<CADFailureInfo>(phone.LastProgressData);
				Assert.Equal(CADFailureReason.ConnectDeviceWSFailed, failure.FailureReason);
				Assert.Equal(ConnectDeviceReturnValue.PasswordIncorrect, failure.FailureExtraData);
				Assert.Contains("PasswordIncorrect", phone.BusLogic.CAD.GetLastError());
				Assert.False(phone.BusLogic.IMS.Started);
				Assert.True(backOffice.Printed(line => line == "ConnectDevice " + Company + "/" + User + " -> -6 PasswordIncorrect"), backOffice.Output());
				Assert.Equal("", backOffice.Setting("DeviceID"));
				BusLogic again = folder.StartBusLogic();
				Assert.Equal(iJob2Settings.DeviceConnectStatus.NotConnected, again.iJob2Settings.deviceConnectStatus);
			}
		}

		[Fact]
		public void CompletedJobIsSentToTheBackOffice()
		{
			using (BackOfficeProgram backOffice = new BackOfficeProgram())
			using (PhoneFolder folder = new PhoneFolder())
			{
				backOffice.QueueDownload();
				Phone phone = new Phone(folder.StartBusLogic(), backOffice);
				phone.PointAtBackOffice();
				try
				{
					phone.ConnectAndDownload(Password);
					BusLogic busLogic = phone.BusLogic;
					Job job = null;
					Assert.True(busLogic.LoadJob("JOB001", ref job), busLogic.GetLastError());

					// The mandatory question, answered as the job detail screen answers it.
					busLogic.JDI.CurrentJob = job;
					Assert.True(busLogic.JDI.LoadNewJobDetail(0), busLogic.JDI.GetLastError());
					busLogic.JDI.TextDetailInfo.TextValue = "SN-4711";
					bool raise = false, delete = false, valid = false;
					string message = null;
					Assert.True(busLogic.JDI.ValidateAndSave(ref raise, ref delete, ref valid, ref message), busLogic.JDI.GetLastError());
					Assert.True(valid, message);

					CompleteJobFailureReason reason = CompleteJobFailureReason.NoFailure;
					int index = -1;
					JobAction action = null;
					Assert.True(busLogic.CompleteJob(job, null, ref reason, ref message, ref index, ref action), busLogic.GetLastError());
					Assert.Equal(CompleteJobFailureReason.NoFailure, reason);

					Assert.True(WaitFor(() => CompleteJobMessage(backOffice, "JOB001") != null, 60),
						"No completed job message reached the back office:\n" + backOffice.Output() + "\n" + string.Join("\n--\n", backOffice.FromDeviceTexts()));
					Assert.True(WaitFor(() => TransmitStatusOf(busLogic, "JOB001") == TransmitStatus.Outbox_Logical_Complete, 30));
				}
				finally
				{
					phone.StopIMS();
				}

				// The answer to the mandatory question goes with the job.
				string[] sent = CompleteJobMessage(backOffice, "JOB001");
				Assert.Contains(sent, line => line.Split(',') is string[] fields && fields.Length > 8 && fields[1] == "JOB001" && fields[2] == "Q1" && fields[8] == "SN-4711");
				Assert.Contains(backOffice.FromDeviceTexts(), text => text.Contains("\r\nAACK,MSG-A1,Q1,ACKN,"));
			}
		}

		[Fact]
		public void DeviceTheBackOfficeNoLongerKnowsIsMarkedDisconnected()
		{
			using (BackOfficeProgram backOffice = new BackOfficeProgram())
			using (PhoneFolder folder = new PhoneFolder())
			{
				backOffice.QueueDownload();
				Phone first = new Phone(folder.StartBusLogic(), backOffice);
				first.PointAtBackOffice();
				try
				{
					first.ConnectAndDownload(Password);
				}
				finally
				{
					first.StopIMS();
				}

				// The back office gives the account to another device; the app, started again, finds
				// out at its first Get.
				backOffice.SetSetting("DeviceID", Guid.NewGuid().ToString());
				Phone again = new Phone(folder.StartBusLogic(), backOffice);
				ManualResetEventSlim disconnected = new ManualResetEventSlim();
				List<string> disconnections = new List<string>();
				again.BusLogic.IMS.IMSDeviceDisconnectedEventHandler += (sender, e) =>
				{
					lock (disconnections)
						disconnections.Add(e.ErrorMessage);
					disconnected.Set();
				};
				try
				{
					again.StartIMS();
					Assert.True(disconnected.Wait(TimeSpan.FromSeconds(60)), "No disconnection:\n" + backOffice.Output());
				}
				finally
				{
					again.StopIMS();
				}

				// The first report is the mismatch; passes after it report the device as disconnected before.
				Assert.Contains("DeviceID mismatch", disconnections[0]);
				Assert.True(backOffice.Printed(line => line.StartsWith("GetMideZoSettings ") && line.EndsWith("-11 DeviceIDMismatch")), backOffice.Output());
				Assert.True(again.BusLogic.LoadiJob2Settings(), again.BusLogic.GetLastError());
				Assert.Equal(iJob2Settings.DeviceConnectStatus.Disconnected, again.BusLogic.iJob2Settings.deviceConnectStatus);
				Assert.Equal(iJob2Settings.DeviceConnectStatus.Disconnected, folder.StartBusLogic().iJob2Settings.deviceConnectStatus);
			}
		}

		// The lines of the complete job message (CJ2) for the job among the messages the back office
		// received, or null: its header record, then the job record naming the job with status COMP.
		private static string[] CompleteJobMessage(BackOfficeProgram backOffice, string jobCode)
		{
			foreach (string text in backOffice.FromDeviceTexts())
			{
				string[] lines = text.Split("\r\n");
				string[] job = lines.Length > 1 ? lines[1].Split(',') : new string[0];
				if (lines[0].StartsWith("CJ2-") && job.Length > 3 && job[2] == jobCode && job[3] == "COMP")
					return lines;
			}
			return null;
		}

		private static TransmitStatus TransmitStatusOf(BusLogic busLogic, string jobCode)
		{
			JobHeader header = null;
			Assert.True(busLogic.LoadJobHeader(jobCode, ref header), busLogic.GetLastError());
			return header.GetTransmitStatus();
		}

		private static bool WaitFor(Func<bool> condition, int seconds)
		{
			Stopwatch waited = Stopwatch.StartNew();
			while (!condition())
			{
				if (waited.Elapsed > TimeSpan.FromSeconds(seconds))
					return false;
				Thread.Sleep(100);
			}
			return true;
		}

		// The app's BusLogic pointed at the back office through its own settings calls, with CAD's
		// events followed as the device account screen follows them.
		private sealed class Phone
		{
			private readonly List<CADProgressStatus> _progress = new List<CADProgressStatus>();
			private readonly ManualResetEventSlim _stopped = new ManualResetEventSlim();
			private readonly BackOfficeProgram _backOffice;

			public Phone(BusLogic busLogic, BackOfficeProgram backOffice)
			{
				BusLogic = busLogic;
				_backOffice = backOffice;
				busLogic.CAD.CADProgressUpdateEventHandler += (sender, e) =>
				{
					lock (_progress)
					{
						_progress.Add(e.ProgressStatus);
						LastProgressData = e.ProgressData;
					}
				};
				busLogic.IMS.IMSStoppedEventHandler += (sender, e) => _stopped.Set();
			}

			public BusLogic BusLogic { get; }

			public object LastProgressData { get; private set; }

			public CADProgressStatus[] Progress
			{
				get
				{
					lock (_progress)
						return _progress.ToArray();
				}
			}

			// Points the app's two server addresses at the back office, with one-second passes of the
			// message service instead of five.
			public void PointAtBackOffice()
			{
				Assert.True(BusLogic.UpdateMainSetting("DeviceWSURL", _backOffice.DeviceServiceURL), BusLogic.GetLastError());
				Assert.True(BusLogic.UpdateMainSetting("IMSWorkInterval", 1), BusLogic.GetLastError());
				PortalSettings portal = BusLogic.iJob2Settings.portalSettings;
				portal.GatewayServerIP = _backOffice.GatewayURL;
				Assert.True(BusLogic.UpdatePortalSettings(portal), BusLogic.GetLastError());
				Assert.True(BusLogic.LoadiJob2Settings(), BusLogic.GetLastError());
			}

			// Starts the message service as the app does at start for a connected device.
			public void StartIMS()
			{
				Assert.True(BusLogic.IMS.Start(), BusLogic.IMS.GetLastError());
				Assert.True(BusLogic.DoRefresh(), BusLogic.GetLastError());
			}

			// Connects and waits for CAD to report the end of the first download.
			public void ConnectAndDownload(string password)
			{
				Assert.True(BusLogic.CAD.PerformConnectAndDownload(Company, User, password), BusLogic.CAD.GetLastError());
				Assert.True(WaitFor(() => Progress.Contains(CADProgressStatus.Succeeded) || Progress.Contains(CADProgressStatus.Failed), 60),
					"CAD did not finish:\n" + _backOffice.Output());
				Assert.DoesNotContain(CADProgressStatus.Failed, Progress);
			}

			// Stops the message service, if it runs, and waits for its thread to end.
			public void StopIMS()
			{
				if (!BusLogic.IMS.Started)
					return;
				BusLogic.IMS.Stop();
				Assert.True(_stopped.Wait(TimeSpan.FromSeconds(90)), "IMS did not stop");
			}
		}

		// The back office program, started on a free loopback port with a fresh data folder that holds
		// one account; killed and its folder removed at the end.
		private sealed class BackOfficeProgram : IDisposable
		{
			private readonly Process _process;
			private readonly List<string> _output = new List<string>();

			public BackOfficeProgram()
			{
				string program = ProgramPath();
				DataFolder = Path.Combine(Path.GetTempPath(), "back-office-tests-" + Path.GetRandomFileName());
				Directory.CreateDirectory(DataFolder);
				File.WriteAllText(Path.Combine(DataFolder, "accounts.txt"), "# company,user,password\n" + Company + "," + User + "," + Password + "\n");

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

			public string AccountFolder => Path.Combine(DataFolder, Company, User);

			public string ToDevice => Path.Combine(AccountFolder, "to-device");

			// What the program printed so far: the Listening line, then one line per request.
			public string[] Lines()
			{
				lock (_output)
					return _output.ToArray();
			}

			public string Output()
			{
				return string.Join("\n", Lines());
			}

			// Whether the program prints such a line within a few seconds (it prints a request's line
			// after answering it).
			public bool Printed(Func<string, bool> line)
			{
				return WaitFor(() => Lines().Any(line), 10);
			}

			// Leaves the download's messages in the account's to-device folder.
			public void QueueDownload()
			{
				Directory.CreateDirectory(ToDevice);
				for (int i = 0; i < Download.Length; i++)
					File.WriteAllText(Path.Combine(ToDevice, (i + 1).ToString("D2") + ".msg"), string.Join("\r\n", Download[i]));
			}

			// The texts of the messages the back office received from the device, oldest first; a file
			// that the program is still writing is left out.
			public string[] FromDeviceTexts()
			{
				string folder = Path.Combine(AccountFolder, "from-device");
				List<string> texts = new List<string>();
				foreach (string path in Directory.GetFiles(folder, "*.msg").OrderBy(path => path, StringComparer.Ordinal))
				{
					try
					{
						texts.Add(File.ReadAllText(path));
					}
					catch (IOException)
					{
					}
				}
				return texts.ToArray();
			}

			// A value of the account's settings.txt.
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
