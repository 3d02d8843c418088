using System;
using System.Linq;
using System.Threading;
using Android.App;
using Android.StandIn;
using Android.Widget;
using Origin.iJob2;
using Origin.iJob2.Model;
using Xunit;
using Stopwatch = System.Diagnostics.Stopwatch;

namespace App.Tests
{
	// A job worked through its screens as the device program works it: opened from the diary, its
	// header edited, its questions answered, completed from the summary, or aborted from the diary.
	public class JobScreensTests
	{
		// What the back office sends before any job: lists (the items of AREA each name a sublist),
		// one question of each type that the app stores, and two abort reasons.
		private static readonly string[] Setup =
		{
			Lines("SJ2-002,1-00", "L,M1,YESNO", "E,2", "LI,YESNO,Y,Yes,1", "LI,YESNO,N,No,2"),
			Lines("SJ2-002,1-00", "L,M2,HAZARDS", "E,3", "LI,HAZARDS,GAS,Gas smell,1", "LI,HAZARDS,WAT,Water,2", "LI,HAZARDS,ASB,Asbestos,3"),
			Lines("SJ2-002,1-00", "L,M3,ROOMS", "E,2", "LI,ROOMS,KIT,Kitchen,1", "LI,ROOMS,HAL,Hall,2"),
			Lines("SJ2-002,1-00", "L,M4,YARD", "E,2", "LI,YARD,GAR,Garden,1", "LI,YARD,DRI,Drive,2"),
			Lines("SJ2-009,1-00", "L,M5,AREA", "E,2", "LI,AREA,IN,Inside,1,ROOMS", "LI,AREA,OUT,Outside,2,YARD"),
			Lines("SJ2-001,1-00",
				"A,M6,Q01,Meter serial,C,", "A,M6,Q02,Number of meters,I,", "A,M6,Q03,Gas pressure,N,",
				"A,M6,Q04,Date of the last service,D,", "A,M6,Q05,Time of the visit,T,", "A,M6,Q06,Is the site safe?,L,YESNO",
				"A,M6,Q07,Hazards found,MSL,HAZARDS", "A,M6,Q08,Where is the meter?,L,AREA", "A,M6,Q09,Which part?,SL,",
				"A,M6,Q10,Meter position,GPS,", "A,M6,Q11,Photo of the meter,G,", "A,M6,Q12,Customer's signature,S,",
				"A,M6,Q13,Sketch of the site,P,", "A,M6,Q14,Meter barcode,B,"),
			Lines("SJ2-005,1-00", "R,M7,NOACCESS,No access to site,1,1"),
			Lines("SJ2-005,1-00", "R,M8,REFUSED,Customer refused entry,2,1"),
		};

		// Job JOB100 with one detail a question: at most 10 characters of text, 0 to 10 meters, 0 to
		// 5.5 bar, a service date from 2020 to today, the mandatory Q06, and Q09 shown once Q08 has an
		// answer.
		private static readonly string[] EveryType =
		{
			Detail("Q01", "O", maxLength: "10"), Detail("Q02", "O", "0", "10"), Detail("Q03", "O", "0", "5.5"),
			Detail("Q04", "O", "01/01/2020", "$$TODAY"), Detail("Q05", "O"), Detail("Q06", "M"), Detail("Q07", "O"),
			Detail("Q08", "O"), Detail("Q09", "O", dependsOn: "8", dependency: "$$NOTNULL"), Detail("Q10", "O"),
			Detail("Q11", "O"), Detail("Q12", "O"), Detail("Q13", "O"), Detail("Q14", "O")
		};

		// A short job JOB100: text, the mandatory list question, a decimal.
		private static readonly string[] Short = { Detail("Q01", "O"), Detail("Q06", "M"), Detail("Q03", "O") };

		// A V03 job detail of JOB100: item, group, mandatory state, min, max, the detail (from 1) it
		// depends on and the value it needs there, no value (two empty slots), notes, actions, min and
		// max length, format, format helper and document link.
		private static string Detail(string item, string mandatory, string min = "", string max = "", string dependsOn = "", string dependency = "", string maxLength = "")
		{
			return string.Join(",", "A", "JOB100", item, "", mandatory, min, max, dependsOn, dependency, "", "", "", "", "", maxLength, "", "", "");
		}

		// The V03 job message (SJ2-020) of JOB100, proposed for today, with the details.
		private static string Job(string[] details)
		{
			string header = "J,M9,JOB100,RAIS,,Inspection,0," + DateTime.Today.ToString("dd/MM/yyyy") + ",AM,P100,,Builder,1 High Street,Anytown,Plot 7,,,,,";
			return Lines(new[] { "SJ2-020,1-00", header, "E," + details.Length }.Concat(details).ToArray());
		}

		private static string Lines(params string[] lines)
		{
			return string.Join("\r\n", lines);
		}

		// Starts the app on a connected device whose database holds the setup messages and the job,
		// processed as the message service processes them, and the settings given; the servers are a
		// closed port, so what the app sends stays in the portal outbox.
		private static AppOnPhone StartApp(string[] details, params (string Name, string Value)[] settings)
		{
			AppOnPhone app = new AppOnPhone();
			BusLogic busLogic = app.Folder.StartBusLogic();
			app.Folder.PutInInbox(Setup.Append(Job(details)).ToArray());
			ProcessInbox(busLogic);
			Assert.True(busLogic.UpdateMainSetting("DeviceConnectStatus", (int)iJob2Settings.DeviceConnectStatus.Connected), busLogic.GetLastError());
			Assert.True(busLogic.UpdateMainSetting("PortalDestination", "DEMO"), busLogic.GetLastError());
			Assert.True(busLogic.UpdateMainSetting("DeviceWSURL", "http://127.0.0.1:9/"), busLogic.GetLastError());
			PortalSettings portal = busLogic.iJob2Settings.portalSettings;
			portal.GatewayServerIP = "http://127.0.0.1:9/";
			Assert.True(busLogic.UpdatePortalSettings(portal), busLogic.GetLastError());
			foreach ((string name, string value) in settings)
				Assert.True(busLogic.UpdateMainSetting(name, value), busLogic.GetLastError());
			app.Start();
			return app;
		}

		// Runs the message service until it has processed the inbox once.
		private static void ProcessInbox(BusLogic busLogic)
		{
			Assert.True(busLogic.UpdateMainSetting("IMSWorkInterval", 1), busLogic.GetLastError());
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

		// Waits until a screen of type T other than the one before is on top and has loaded.
		private static T Opened<T>(Activity before = null) where T : iJobActivity
		{
			Assert.True(Phone.WaitFor(() => Phone.CurrentActivity is T screen && screen != before && screen.BackgroundLoadHasFinished, 30000),
				"Waiting for " + typeof(T).Name + "\n" + Phone.Describe());
			Phone.WaitIdle();
			return (T)Phone.CurrentActivity;
		}

		// From the dashboard to the diary, its day, the job, and Next (job info or the first question).
		private static void OpenJob(AppOnPhone app)
		{
			app.WaitFor<ActivityDashboard>();
			Tap(app, "button_diary");
			Opened<ActivityDiary>();
			PickRow(app, "DiaryListView", 0);
			PickRow(app, "DiaryListView", 0);
			Tap(app, "NextArrow");
		}

		private static void Tap(AppOnPhone app, string view)
		{
			Phone.Tap(app.View(view));
			Phone.WaitIdle();
		}

		private static void PickRow(AppOnPhone app, string list, int row)
		{
			Phone.PickRow((AdapterView)app.View(list), row);
			Phone.WaitIdle();
		}

		private static void Type(AppOnPhone app, string field, string text)
		{
			Phone.Type((TextView)app.View(field), text);
		}

		private static string Text(AppOnPhone app, string view)
		{
			return Phone.RunOnUi(() => ((TextView)app.View(view)).Text);
		}

		// Waits for the job detail screen to show the question.
		private static void AtQuestion(string question)
		{
			Assert.True(Phone.WaitFor(() => Phone.CurrentActivity is ActivityJobDetail screen && screen.BackgroundLoadHasFinished
				&& Phone.ShowingDialogs.Count == 0 && (Phone.FindView("jobdetailTVSuppliedText") as TextView)?.Text == question, 30000),
				"Waiting for the question " + question + "\n" + Phone.Describe());
			Phone.WaitIdle();
		}

		// Checks that a message box says the text, and closes it with the button.
		private static void Reply(string message, string button)
		{
			Assert.True(Phone.WaitFor(() => Phone.ShowingDialogs.Any(d => d is AlertDialog && !(d is ProgressDialog)), 10000), "No message\n" + Phone.Describe());
			Assert.Contains(message, Phone.Describe());
			Phone.PressDialogButton(button);
			Phone.WaitIdle();
		}

		// The rows of the question's list that are picked.
		private static int[] Picked(AppOnPhone app)
		{
			return Phone.RunOnUi(() => (((ListView)app.View("detailLVList")).Adapter as SelectedAdapter).GetSelectedPositions()?.ToArray() ?? new int[0]);
		}

		private static JobHeader Header()
		{
			JobHeader header = null;
			Assert.True(Glob.BusLogic.LoadJobHeader("JOB100", ref header), Glob.BusLogic.GetLastError());
			return header;
		}

		// The message that the app's message service puts in the portal outbox under the reference.
		private static string SentMessage(AppOnPhone app, string reference)
		{
			string[] row = null;
			for (Stopwatch waited = Stopwatch.StartNew(); row == null && waited.Elapsed < TimeSpan.FromSeconds(30); Thread.Sleep(200))
				row = app.Folder.OutboxRows().FirstOrDefault(r => r[1] == reference);
			Assert.True(row != null, "Nothing sent as " + reference);
			return row[2];
		}

		[Fact]
		public void JobInfoRefusesAMissingOrLongProjectNumberAndSavesAGoodOne()
		{
			using (AppOnPhone app = StartApp(Short, ("ShowJobInfo", "True")))
			{
				OpenJob(app);
				ActivityJobInfo info = Opened<ActivityJobInfo>();
				Assert.Equal("JOB100", Text(app, "tvReference"));
				Assert.Equal("P100", Text(app, "etProjectNo/etTextInputEntry"));

				Type(app, "etProjectNo/etTextInputEntry", "");
				Tap(app, "NextArrow");
				Reply("Please enter the project number.", "OK");
				Type(app, "etProjectNo/etTextInputEntry", "P-2024-0001-0002-0003");
				Tap(app, "NextArrow");
				Reply("The project number may be at most 20 characters long; it has 21.", "OK");
				Assert.Same(info, Phone.CurrentActivity);

				Type(app, "etProjectNo/etTextInputEntry", "P200");
				Type(app, "etNotes/etTextInputEntry", "Key with the neighbour");
				Tap(app, "NextArrow");
				AtQuestion("Meter serial");
				Assert.Equal("P200", Header().GetProjectNo());
				Assert.Equal("Key with the neighbour", Header().GetExtraInfo());

				// Back before the first question is the job info again, with what was saved.
				Tap(app, "Previous");
				Opened<ActivityJobInfo>(info);
				Assert.Equal("P200", Text(app, "etProjectNo/etTextInputEntry"));
			}
		}

		[Fact]
		public void EveryQuestionTypeLoadsItsPanel()
		{
			using (AppOnPhone app = StartApp(EveryType))
			{
				OpenJob(app);
				Opened<ActivityJobDetail>();
				// Q09, the sublist, stays hidden while Q08 has no answer.
				(string Question, string Panel)[] questions =
				{
					("Meter serial", "detailMATextEntry"), ("Number of meters", "detailMATextEntry"), ("Gas pressure", "detailMATextEntry"),
					("Date of the last service", "detailETDate"), ("Time of the visit", "detailETTime"), ("Is the site safe?", "detailLVList"),
					("Hazards found", "detailLVList"), ("Where is the meter?", "detailLVList"), ("Meter position", "detailTVGPSLatitude"),
					("Photo of the meter", "detailIVThumbnail"), ("Customer's signature", "detailSVGeneral"), ("Sketch of the site", "detailSVGeneral"),
					("Meter barcode", "detailETBarcode")
				};
				foreach ((string question, string panel) in questions)
				{
					AtQuestion(question);
					app.View(panel);
					Tap(app, "NextArrow");
				}
				Opened<ActivityJobSummary>();
				Assert.Empty(Phone.TakeCrashes());
			}
		}

		[Fact]
		public void TextAndNumbersRefuseWhatIsTooLongOrOutOfBoundsAndKeepGoodAnswers()
		{
			using (AppOnPhone app = StartApp(EveryType))
			{
				OpenJob(app);
				Opened<ActivityJobDetail>();
				AtQuestion("Meter serial");
				Type(app, "detailMATextEntry", "SN-4711-0815");
				Tap(app, "NextArrow");
				Reply("A maximum of 10 characters can be entered.  You have entered 12.", "OK");
				Type(app, "detailMATextEntry", "SN-4711");
				Tap(app, "NextArrow");

				AtQuestion("Number of meters");
				Type(app, "detailMATextEntry", "11");
				Tap(app, "NextArrow");
				Reply("Value could not be saved: Value [11] is greater than maximum allowed value [10]", "OK");
				Type(app, "detailMATextEntry", "2");
				Tap(app, "NextArrow");

				AtQuestion("Gas pressure");
				Type(app, "detailMATextEntry", "5.6");
				Tap(app, "NextArrow");
				Reply("Value could not be saved: Value [5.6] is greater than the maximum allowed [5.5]", "OK");
				Type(app, "detailMATextEntry", "1.5");
				Tap(app, "NextArrow");
				AtQuestion("Date of the last service");

				Tap(app, "Previous");
				AtQuestion("Gas pressure");
				Assert.Equal("1.5", Text(app, "detailMATextEntry"));
				Tap(app, "Previous");
				AtQuestion("Number of meters");
				Assert.Equal("2", Text(app, "detailMATextEntry"));
				Tap(app, "Previous");
				AtQuestion("Meter serial");
				Assert.Equal("SN-4711", Text(app, "detailMATextEntry"));
			}
		}

		[Fact]
		public void DateOutOfRangeIsRefusedAndDateAndTimeAreKept()
		{
			using (AppOnPhone app = StartApp(EveryType))
			{
				OpenJob(app);
				Opened<ActivityJobDetail>();
				for (int i = 0; i < 3; i++)
					Tap(app, "NextArrow");
				AtQuestion("Date of the last service");

				Tap(app, "detailETDate");
				Phone.TurnPicker(new DateTime(2019, 12, 31));
				Phone.PressDialogButton("OK");
				Tap(app, "NextArrow");
				Reply("The entered date '31/12/2019' is less than the minimum allowed '01/01/2020'", "OK");
				Tap(app, "detailETDate");
				Phone.TurnPicker(new DateTime(2024, 6, 15));
				Phone.PressDialogButton("OK");
				Tap(app, "NextArrow");

				AtQuestion("Time of the visit");
				Tap(app, "detailETDate");
				Phone.TurnPicker(new DateTime(2024, 6, 20));
				Phone.PressDialogButton("OK");
				Tap(app, "detailETTime");
				Phone.TurnPicker(new DateTime(1, 1, 1, 9, 30, 0));
				Phone.PressDialogButton("OK");
				Tap(app, "NextArrow");
				AtQuestion("Is the site safe?");

				Tap(app, "Previous");
				AtQuestion("Time of the visit");
				Assert.Equal("20/06/2024", Text(app, "detailETDate"));
				Assert.Equal("09:30", Text(app, "detailETTime"));
				Tap(app, "Previous");
				AtQuestion("Date of the last service");
				Assert.Equal("15/06/2024", Text(app, "detailETDate"));
			}
		}

		[Fact]
		public void ListAnswersAreKeptAndTheSublistOffersTheChoicesOfTheAnswerItDependsOn()
		{
			using (AppOnPhone app = StartApp(EveryType))
			{
				OpenJob(app);
				Opened<ActivityJobDetail>();
				for (int i = 0; i < 5; i++)
					Tap(app, "NextArrow");

				// A single pick moves on by itself; several picks wait for Next.
				AtQuestion("Is the site safe?");
				PickRow(app, "detailLVList", 1);
				AtQuestion("Hazards found");
				PickRow(app, "detailLVList", 0);
				PickRow(app, "detailLVList", 2);
				Tap(app, "NextArrow");
				AtQuestion("Where is the meter?");
				PickRow(app, "detailLVList", 0);
				AtQuestion("Which part?");
				Assert.Contains("[1] Hall", Phone.Describe());
				PickRow(app, "detailLVList", 1);
				AtQuestion("Meter position");

				Tap(app, "Previous");
				AtQuestion("Which part?");
				Assert.Equal(new[] { 1 }, Picked(app));
				Tap(app, "Previous");
				AtQuestion("Where is the meter?");
				// Another answer is confirmed first.
				PickRow(app, "detailLVList", 1);
				Reply("Change the answer to \"Outside\"?", "Yes");
				Assert.Equal(new[] { 1 }, Picked(app));
				Tap(app, "NextArrow");
				AtQuestion("Which part?");
				Assert.Contains("[0] Garden", Phone.Describe());
				Assert.Contains("[1] Drive", Phone.Describe());
				Assert.Empty(Picked(app));

				Tap(app, "Previous");
				Tap(app, "Previous");
				AtQuestion("Hazards found");
				Assert.Equal(new[] { 0, 2 }, Picked(app));
				Tap(app, "Previous");
				AtQuestion("Is the site safe?");
				Assert.Equal(new[] { 1 }, Picked(app));
			}
		}

		[Fact]
		public void GpsQuestionAcceptsTheFixGiven()
		{
			using (AppOnPhone app = StartApp(EveryType))
			{
				OpenJob(app);
				Opened<ActivityJobDetail>();
				for (int i = 0; i < 8; i++)
					Tap(app, "NextArrow");
				AtQuestion("Meter position");
				Assert.Equal("Waiting for a GPS fix…", Text(app, "detailTVGPSStatus"));
				Tap(app, "Accept");
				Assert.Contains("There is no GPS fix to accept yet.", Phone.TakeToasts());

				Phone.GiveGpsFix(51.501, -0.142, 3);
				Assert.True(Phone.WaitFor(() => ((TextView)Phone.FindView("detailTVGPSLatitude")).Text == "51.501000000000", 10000), Phone.Describe());
				Assert.Equal("-0.142000000000", Text(app, "detailTVGPSLongitude"));
				Tap(app, "Accept");
				Assert.Equal("Position accepted.", Text(app, "detailTVGPSStatus"));
				Tap(app, "NextArrow");
				AtQuestion("Photo of the meter");

				Tap(app, "Previous");
				AtQuestion("Meter position");
				Assert.Equal("51.501000000000", Text(app, "detailTVGPSLatitude"));
				Assert.Equal("Position accepted.", Text(app, "detailTVGPSStatus"));
			}
		}

		[Theory]
		[InlineData("Stay")]
		[InlineData("CompleteJob")]
		[InlineData("Contents")]
		public void NextUnansweredSkipsAnsweredQuestionsAndAtTheEndFollowsTheSetting(string setting)
		{
			using (AppOnPhone app = StartApp(Short, ("NUQNavBehaviour", setting)))
			{
				OpenJob(app);
				Opened<ActivityJobDetail>();
				AtQuestion("Meter serial");
				Tap(app, "NextArrow");
				AtQuestion("Is the site safe?");
				PickRow(app, "detailLVList", 0);
				AtQuestion("Gas pressure");
				Tap(app, "Previous");
				Tap(app, "Previous");
				AtQuestion("Meter serial");
				Type(app, "detailMATextEntry", "SN-4711");
				Tap(app, "NextArrowUn");
				AtQuestion("Gas pressure");
				Type(app, "detailMATextEntry", "1.5");
				Tap(app, "NextArrowUn");

				if (setting == "Stay")
				{
					AtQuestion("Gas pressure");
					Assert.IsType<ActivityJobDetail>(Phone.CurrentActivity);
				}
				else if (setting == "CompleteJob")
					Opened<ActivityJobSummary>();
				else
					Opened<ActivityContents>();
			}
		}

		[Fact]
		public void SummaryRefusesToCompleteWhileAMandatoryQuestionIsEmptyThenCompletesTheJob()
		{
			using (AppOnPhone app = StartApp(Short))
			{
				OpenJob(app);
				ActivityJobDetail detail = Opened<ActivityJobDetail>();
				for (int i = 0; i < 3; i++)
					Tap(app, "NextArrow");
				Opened<ActivityJobSummary>();
				Assert.Equal("JOB100", Text(app, "job_code"));

				Tap(app, "Complete Job");
				Reply("Complete this job?", "Yes");
				Reply("The job could not be completed", "OK");
				Opened<ActivityJobDetail>(detail);
				AtQuestion("Is the site safe?");
				Assert.Equal(JobHeader.JobStatus.Started, Header().GetStatus());

				PickRow(app, "detailLVList", 0);
				AtQuestion("Gas pressure");
				Tap(app, "NextArrow");
				Opened<ActivityJobSummary>();
				Tap(app, "Complete Job");
				Reply("Complete this job?", "Yes");

				Opened<ActivityDiary>();
				Assert.Equal(JobHeader.JobStatus.Completed, Header().GetStatus());
				PickRow(app, "DiaryListView", 0);
				Assert.Matches("@drawable/(JobUnsentError|JobSent) \\| Plot 7", Phone.Describe());
				string[] sent = SentMessage(app, "JC-JOB100").Split("\r\n");
				Assert.StartsWith("JH3,M9,JOB100,COMP,", sent[1]);
				Assert.Contains(sent, line => line.StartsWith("JD3,JOB100,Q06,M,") && line.Contains(",Y,"));
			}
		}

		[Fact]
		public void AbortFromTheDiaryJobMenuNeedsAReasonAndMarksTheJobAborted()
		{
			using (AppOnPhone app = StartApp(Short))
			{
				app.WaitFor<ActivityDashboard>();
				Tap(app, "button_diary");
				Opened<ActivityDiary>();
				PickRow(app, "DiaryListView", 0);
				PickRow(app, "DiaryListView", 0);
				Tap(app, "PreventBuildupGreyIcon");
				Tap(app, "Abort job");
				Opened<ActivityAbortJob>();
				Assert.Equal("JOB100", Text(app, "tvReference"));

				Tap(app, "llButtonArea/Abort Job");
				Reply("Please choose why the job is aborted.", "OK");
				Tap(app, "tvAbortReasonBorder/tvTextInputEntry");
				PickRow(app, "lvPopupMenu", 1);
				Assert.Equal("Customer refused entry", Text(app, "tvAbortReasonBorder/tvTextInputEntry"));
				Tap(app, "llButtonArea/Abort Job");
				Reply("Abort this job?", "Yes");

				Opened<ActivityDiary>();
				Assert.Equal(JobHeader.JobStatus.Aborted, Header().GetStatus());
				JobAbortInfo abort = null;
				Assert.True(Glob.BusLogic.LoadJobAbortInfo(Header().GetID(), ref abort), Glob.BusLogic.GetLastError());
				Assert.Equal("REFUSED", abort.AbortReasonCode);
				Assert.Equal(Lines("CJ2-005,1-00", "J,M9,JOB100,REFUSED,REFUSED-,,"), SentMessage(app, "JA-JOB100"));
			}
		}
	}
}
