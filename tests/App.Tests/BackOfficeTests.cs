using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Origin.iJob2;
using Origin.iJob2.Model;
using Xunit;
using static App.Tests.BackOfficeProgram;
using static App.Tests.PhoneFolder;

namespace App.Tests
{
	// The app against the back office program of stubs/BackOffice, on a free loopback port: connect and
	// download, a refused password, a completed job sent back, and a device the back office no longer knows.
	public class BackOfficeTests
	{
		// What the back office sends a new device, one file a message, in dependency order: a list, the
		// questions, a group, a template and a job whose first question is mandatory.
		private static readonly string[] Download =
		{
			Lines("SJ2-002,1-00", "L,MSG-L1,YESNO", "E,2", "LI,YESNO,Y,Yes,1", "LI,YESNO,N,No,2"),
			Lines("SJ2-001,1-00", "A,MSG-A1,Q1,Meter serial,C,", "A,MSG-A1,Q2,Is the site safe?,L,YESNO"),
			Lines("SJ2-004,1-00", "G,MSG-G1,GRP1,Safety checks,1,1,,"),
			Lines("SJ2-006,1-00", "T,MSG-T1,TPL1,Site inspection,1,1", "E,2", "A,TPL1,Q1,GRP1,M,,,,,,,", "A,TPL1,Q2,GRP1,O,,,,,,,"),
			Lines("SJ2-003,1-00", "J,MSG-J1,JOB001,RAIS,,Inspection,0,25/12/2026,AM,P100,,\"Builder, Ltd\",1 High Street,Anytown,Plot 7,,,,",
				"E,2", "A,JOB001,Q1,GRP1,M,,,,,,,,", "A,JOB001,Q2,GRP1,O,,,,,,,,"),
		};

		[Fact]
		public void ConnectWithAGoodAccountStoresTheDeviceAndDownloadsItsMessages()
		{
			using (BackOfficeProgram backOffice = new BackOfficeProgram())
			using (PhoneFolder folder = new PhoneFolder())
			{
				backOffice.Queue(Download);
				Phone phone = ConnectAndDownload(folder, backOffice);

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
				Phone phone = new Phone(folder.StartBusLogic(backOffice.DeviceServiceURL, backOffice.GatewayURL), backOffice);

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
				backOffice.Queue(Download);
				Phone phone = new Phone(folder.StartBusLogic(backOffice.DeviceServiceURL, backOffice.GatewayURL), backOffice);
				try
				{
					phone.ConnectAndDownload();
					BusLogic busLogic = phone.BusLogic;
					Job job = null;
					Assert.True(busLogic.LoadJob("JOB001", ref job), busLogic.GetLastError());

					// The mandatory question answered, and the job completed.
					BusLogicTests.Answer(busLogic, job, "SN-4711");
					BusLogicTests.Complete(busLogic, job);

					Assert.True(Poll(() => CompleteJobMessage(backOffice, "JOB001") != null, 60),
						"No completed job message reached the back office:\n" + backOffice.Output() + "\n" + string.Join("\n--\n", backOffice.FromDeviceTexts()));
					Assert.True(Poll(() => TransmitStatusOf(busLogic, "JOB001") == TransmitStatus.Outbox_Logical_Complete, 30));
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
				backOffice.Queue(Download);
				ConnectAndDownload(folder, backOffice);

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

		// A device on the folder connected to the back office, with its first download done and its
		// message service stopped again.
		internal static Phone ConnectAndDownload(PhoneFolder folder, BackOfficeProgram backOffice)
		{
			Phone phone = new Phone(folder.StartBusLogic(backOffice.DeviceServiceURL, backOffice.GatewayURL), backOffice);
			try
			{
				phone.ConnectAndDownload();
			}
			finally
			{
				phone.StopIMS();
			}
			return phone;
		}

		// The app's BusLogic with CAD's events followed as the device account screen follows them.
		internal sealed class Phone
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

			// Starts the message service as the app does at start for a connected device.
			public void StartIMS()
			{
				Assert.True(BusLogic.IMS.Start(), BusLogic.IMS.GetLastError());
				Assert.True(BusLogic.DoRefresh(), BusLogic.GetLastError());
			}

			// Connects with the account and waits for CAD to report the end of the first download.
			public void ConnectAndDownload()
			{
				Assert.True(BusLogic.CAD.PerformConnectAndDownload(Company, User, Password), BusLogic.CAD.GetLastError());
				Assert.True(Poll(() => Progress.Contains(CADProgressStatus.Succeeded) || Progress.Contains(CADProgressStatus.Failed), 60),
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
	}
}
