using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Preferences;
using Android.StandIn;
using Android.Widget;
using Origin.iJob2;
using Origin.iJob2.Model;
using Xunit;
using static App.Tests.PhoneFolder;

namespace App.Tests
{
	// The everyday screens as the device program works them: the dashboard, the main and job menus,
	// the diary in its four view modes, the contents of a job, a new job, deleting a job, send and
	// receive, and the settings.
	public class DiaryScreensTests
	{
		private static readonly string Day1 = DateTime.Today.AddDays(1).ToString("dd/MM/yyyy");
		private static readonly string Day2 = DateTime.Today.AddDays(2).ToString("dd/MM/yyyy");
		private static readonly string Day3 = DateTime.Today.AddDays(3).ToString("dd/MM/yyyy");

		// What the back office sends before the jobs: a list, three questions, a group whose default
		// answer is Y, and two templates (the first with an ungrouped question and the group).
		private static readonly string[] Setup =
		{
			Lines("SJ2-002,1-00", "L,M1,YESNO", "E,2", "LI,YESNO,Y,Yes,1", "LI,YESNO,N,No,2"),
			Lines("SJ2-001,1-00", "A,M2,Q1,Meter serial,C,", "A,M2,Q2,Is the site safe?,L,YESNO", "A,M2,Q3,Gas smell?,L,YESNO"),
			Lines("SJ2-004,1-00", "G,M3,GRP1,Safety checks,1,1,1,Y"),
			Lines("SJ2-006,1-00", "T,M4,TPL1,Site inspection,1,1", "E,3", "A,TPL1,Q1,,M,,,,,,,", "A,TPL1,Q2,GRP1,O,,,,,,,", "A,TPL1,Q3,GRP1,O,,,,,,,"),
			Lines("SJ2-006,1-00", "T,M5,TPL2,Meter exchange,1,1", "E,1", "A,TPL2,Q1,,M,,,,,,,"),
		};

		// Four jobs on two days, two projects and two work types. JOB001 asks the ungrouped Q1 and
		// the group's Q2 (whose answer N raises a job action) and Q3; the others ask Q1 only.
		private static readonly string[] Jobs =
		{
			Job("JOB001", "Inspection", Day1, "P100", "Plot 7", "A,JOB001,Q1,,M,,,,,,,,", "A,JOB001,Q2,GRP1,O,,,,,,,,N", "A,JOB001,Q3,GRP1,O,,,,,,,,"),
			Job("JOB002", "Repair", Day1, "P200", "Plot 9", "A,JOB002,Q1,,M,,,,,,,,"),
			Job("JOB003", "Inspection", Day2, "P100", "Plot 8", "A,JOB003,Q1,,M,,,,,,,,"),
			Job("JOB004", "Repair", Day2, "P100", "Plot 10", "A,JOB004,Q1,,M,,,,,,,,"),
		};

		private static readonly string[] SetupAndJobs = Setup.Concat(Jobs).ToArray();

		// A job message (SJ2-003) for a job raised on the day, with its details.
		private static string Job(string code, string workType, string day, string project, string plot, params string[] details)
		{
			string header = "J,M-" + code + "," + code + ",RAIS,," + workType + ",0," + day + ",AM," + project + ",,Builder,1 High Street,Anytown," + plot + ",,,,";
			return Lines(new[] { "SJ2-003,1-00", header, "E," + details.Length }.Concat(details).ToArray());
		}

		// Answers the job's first question and completes it, as the job screens do.
		private static void Complete(BusLogic busLogic, string jobCode)
		{
			Job job = null;
			Assert.True(busLogic.LoadJob(jobCode, ref job), busLogic.GetLastError());
			BusLogicTests.Answer(busLogic, job, "SN-1");
			BusLogicTests.Complete(busLogic, job);
		}

		// Waits until the settings screen is on top with the stored settings read in (the device ID
		// then has its summary).
		private static ActivitySettings OpenedSettings()
		{
			Assert.True(Phone.WaitFor(() => Phone.CurrentActivity is ActivitySettings screen
				&& screen.PreferenceScreen?.FindPreference(screen.Resources.GetString(Resource.String.preferencesDeviceIDKey))?.Summary != null, 30000),
				"Waiting for ActivitySettings\n" + Phone.Describe());
			Phone.WaitIdle();
			return (ActivitySettings)Phone.CurrentActivity;
		}

		// The rows of a list of the screen that the app fills through its SelectedAdapter (a progress
		// dialog over the screen does not hide them).
		private static List<ListItemData> Items(int listID)
		{
			return Phone.RunOnUi(() => ((SelectedAdapter)Phone.CurrentActivity.FindViewById<ListView>(listID).Adapter).ListItems.ToList());
		}

		private static string[] Texts(int listID)
		{
			return Items(listID).Select(item => item.Text).ToArray();
		}

		// The diary's rows as the codes of the jobs (or the dates, projects ...) they stand for.
		private static string[] Tags()
		{
			return Items(Resource.Id.DiaryListView).Select(item => item.Tag is string[] pair ? string.Join("-", pair) : item.Tag is DateTime day ? day.ToString("dd/MM/yyyy") : (string)item.Tag).ToArray();
		}

		private static string String(int id)
		{
			return Phone.CurrentActivity.Resources.GetString(id);
		}

		// The top dialog is a message box with the message.
		private static void DialogSays(string message)
		{
			Assert.IsType<AlertDialog>(Phone.ShowingDialogs.LastOrDefault());
			string screen = Phone.Describe();
			Assert.Contains("Dialog AlertDialog", screen);
			Assert.Contains(": " + message + "\n", screen);
		}

		private static JobHeader Header(BusLogic busLogic, string jobCode)
		{
			JobHeader header = null;
			Assert.True(busLogic.LoadJobHeader(jobCode, ref header), busLogic.GetLastError());
			return header;
		}

		// The codes of the jobs in the app's database.
		private static List<string> JobCodes(AppOnPhone app)
		{
			BusLogic busLogic = app.Folder.StartBusLogic();
			List<JobHeader> headers = null;
			Assert.True(busLogic.LoadJobHeaders(null, ref headers), busLogic.GetLastError());
			return headers.ConvertAll(header => header.GetCode());
		}

		[Fact]
		public void DashboardButtonsOpenNewJobDiaryLogViewerAndSettings()
		{
			using (AppOnPhone app = AppOnPhone.StartConnected(Setup))
			{
				ActivityDashboard dashboard = app.WaitFor<ActivityDashboard>();

				// Two templates: New job offers them.
				app.Tap("button_new_job");
				Assert.Equal(String(Resource.String.screen_header_new_job), app.Text("tvHeader"));
				Assert.Equal(2, Phone.RunOnUi(() => ((ListView)app.View("lvMenuEntries")).Adapter.Count));
				app.View("lvMenuEntries/Site inspection");
				app.View("lvMenuEntries/Meter exchange");
				app.Tap("btnClosePopupMenu");
				Assert.Empty(Phone.ShowingDialogs);
				Assert.Same(dashboard, Phone.CurrentActivity);

				app.Tap("button_diary");
				app.WaitFor<ActivityDiary>();
				app.Tap("OphLogo");
				app.Tap("lvMenuEntries/" + String(Resource.String.menu_item_title_dashboard));
				dashboard = app.WaitFor<ActivityDashboard>(dashboard);

				app.Tap("button_settings");
				OpenedSettings();
				app.Tap("ijobsave32");
				dashboard = app.WaitFor<ActivityDashboard>(dashboard);

				app.Tap("button_logviewer");
				app.WaitFor<ActivityLogViewer>();
				Assert.Empty(Phone.TakeCrashes());
			}
		}

		[Fact]
		public void DiaryShowsTheJobsInItsFourModesAndDrillsDownAndBack()
		{
			using (AppOnPhone app = AppOnPhone.StartConnected(SetupAndJobs))
			{
				app.OpenDiary();

				// By date: the days, then a day's jobs.
				Assert.Equal(new[] { Day1, Day2 }, Tags());
				app.PickRow("DiaryListView", 0);
				Assert.Equal(Day1, app.Text("LevelTextView"));
				Assert.Equal(new[] { "JOB001", "JOB002" }, Tags());
				Assert.Contains("Plot 7, 1 High Street, Anytown (JOB001, Builder)", Texts(Resource.Id.DiaryListView));
				app.Tap("NavigateBackButton");
				Assert.Equal(new[] { Day1, Day2 }, Tags());
				Assert.Null(Phone.FindView("NavigateBackButton"));

				// By date and project: the days, a day's projects, a project's jobs on that day.
				app.Tap("Change mode");
				app.PickRow("DiaryListView", 0);
				Assert.Equal(new[] { "P100", "P200" }, Tags());
				app.PickRow("DiaryListView", 1);
				Assert.Equal("P200", app.Text("LevelTextView"));
				Assert.Equal(new[] { "JOB002" }, Tags());
				app.Tap("NavigateBackButton");
				Assert.Equal(new[] { "P100", "P200" }, Tags());
				app.Tap("NavigateBackButton");
				Assert.Equal(new[] { Day1, Day2 }, Tags());

				// By date, project and work type.
				app.Tap("Change mode");
				app.PickRow("DiaryListView", 1);
				Assert.Equal(new[] { "P100-Inspection", "P100-Repair" }, Tags());
				app.PickRow("DiaryListView", 1);
				Assert.Equal("P100-Repair", app.Text("LevelTextView"));
				Assert.Equal(new[] { "JOB004" }, Tags());
				app.Tap("NavigateBackButton");
				Assert.Equal(new[] { "P100-Inspection", "P100-Repair" }, Tags());

				// By project: the projects, then a project's jobs on every day.
				app.Tap("Change mode");
				Assert.Equal(new[] { "P100", "P200" }, Tags());
				app.PickRow("DiaryListView", 0);
				Assert.Equal(new[] { "JOB001", "JOB003", "JOB004" }, Tags());
				app.Tap("NavigateBackButton");
				Assert.Equal(new[] { "P100", "P200" }, Tags());

				// The mode is kept for the next start.
				Assert.Equal(DiaryViewMode.ByProjectNo, app.Folder.StartBusLogic().iJob2Settings.userPreferences.DiaryViewMode);
				app.Tap("Change mode");
				Assert.Equal(new[] { Day1, Day2 }, Tags());
				Assert.Empty(Phone.TakeCrashes());
			}
		}

		[Fact]
		public void UnsentBannerJumpsToTheFirstUnsentJob()
		{
			// JOB003, completed an hour ago, has not reached the back office (its server is closed).
			using (AppOnPhone app = AppOnPhone.StartConnected(SetupAndJobs, busLogic =>
			{
				Complete(busLogic, "JOB003");
				JobHeader header = Header(busLogic, "JOB003");
				header.SetFinishTime(DateTime.Now.AddHours(-1));
				Assert.True(busLogic.UpdateJobHeader(header), busLogic.GetLastError());
			}))
			{
				app.OpenDiary();
				Assert.Equal(string.Format(String(Resource.String.SUnsentMessage), 1), app.Text("UnsentTextView"));
				Assert.Equal(new[] { Day1, Day2 }, Tags());

				app.Tap("UnsentTextView");

				Assert.Equal(Day2, app.Text("LevelTextView"));
				Assert.Equal(new[] { "JOB003", "JOB004" }, Tags());
				Assert.Equal(0, Phone.RunOnUi(() => ((SelectedAdapter)((ListView)app.View("DiaryListView")).Adapter).GetSelectedPosition()));
				Assert.Empty(Phone.TakeCrashes());
			}
		}

		// A job action on JOB001's Q2, as its answer N raises one (job actions are raised automatically
		// by default).
		private static void RaiseActionOnTheGroupsQuestion(BusLogic busLogic)
		{
			Job job = null;
			Assert.True(busLogic.LoadJob("JOB001", ref job), busLogic.GetLastError());
			JobAction action = null;
			Assert.True(busLogic.CreateJobAction(job.GetJobHeader().GetID(), job.GetJobDetail(1).GetID(), job.GetJobHeader().GetVersionID(), ref action), busLogic.GetLastError());
			Assert.True(busLogic.SaveJobActionByStatus(action), busLogic.GetLastError());
		}

		private static int ActionsOnTheGroupsQuestion(AppOnPhone app)
		{
			BusLogic busLogic = app.Folder.StartBusLogic();
			Job job = null;
			Assert.True(busLogic.LoadJob("JOB001", ref job), busLogic.GetLastError());
			List<JobAction> actions = null;
			Assert.True(busLogic.LoadJobActions(job.GetJobDetail(1).GetID(), false, ref actions), busLogic.GetLastError());
			return actions.Count;
		}

		// From the diary's first day to JOB001's contents.
		private static void OpenContentsOfTheFirstJob(AppOnPhone app)
		{
			app.SelectJob();
			app.Tap("Contents");
			app.WaitFor<ActivityContents>();
		}

		[Fact]
		public void ContentsListsTheQuestionsAndGroupsAndResetsAGroupAfterConfirming()
		{
			using (AppOnPhone app = AppOnPhone.StartConnected(SetupAndJobs, RaiseActionOnTheGroupsQuestion))
			{
				OpenContentsOfTheFirstJob(app);
				Assert.Equal(new[] { "Meter serial", "Safety checks" }, Texts(Resource.Id.ContentsListView));
				Assert.Equal(String(Resource.String.LevelOneDescription), app.Text("LevelDisplayTextView"));

				app.PickRow("ContentsListView", 1);
				Assert.Equal("Safety checks", app.Text("LevelDisplayTextView"));
				Assert.Equal(new[] { "Is the site safe?", "Gas smell?" }, Texts(Resource.Id.ContentsListView));
				Assert.Equal(new[] { "", "" }, Items(Resource.Id.ContentsListView).Select(item => item.SubText));

				// The default Y would leave the action on Q2 without its answer N: asked first.
				app.Tap("Make default");
				DialogSays(string.Format(String(Resource.String.ConfirmToRemoveActions), "Y", 1));
				Phone.PressDialogButton(String(Resource.String.strYes));
				Phone.WaitIdle();

				Assert.Equal(new[] { "Yes", "Yes" }, Items(Resource.Id.ContentsListView).Select(item => item.SubText));
				Assert.Equal(0, ActionsOnTheGroupsQuestion(app));
				app.Tap("BackToPreviousButton");
				Assert.Equal(new[] { "Meter serial", "Safety checks" }, Texts(Resource.Id.ContentsListView));
				Assert.Empty(Phone.TakeCrashes());
			}
		}

		[Fact]
		public void ResettingIsRefusedOutsideAGroupAndUndoneByNo()
		{
			using (AppOnPhone app = AppOnPhone.StartConnected(SetupAndJobs, RaiseActionOnTheGroupsQuestion))
			{
				OpenContentsOfTheFirstJob(app);
				app.Tap("Make default");
				DialogSays(String(Resource.String.ResetGroupsMustBeInsideGroup));
				Phone.PressDialogButton(String(Resource.String.strOK));

				app.PickRow("ContentsListView", 1);
				app.Tap("Make default");
				Phone.PressDialogButton(String(Resource.String.strNo));
				Phone.WaitIdle();

				Assert.Empty(Phone.ShowingDialogs);
				Assert.Equal(new[] { "", "" }, Items(Resource.Id.ContentsListView).Select(item => item.SubText));
				Assert.Equal(1, ActionsOnTheGroupsQuestion(app));
			}
		}

		[Fact]
		public void NewJobFromTheMainMenuIsMadeFromTheChosenTemplateAndOpensAtItsFirstQuestion()
		{
			using (AppOnPhone app = AppOnPhone.StartConnected(SetupAndJobs))
			{
				ActivityDiary diary = app.OpenDiary();
				app.Tap("OphLogo");
				app.Tap("lvMenuEntries/" + String(Resource.String.menu_item_title_new_job));
				Assert.Equal(String(Resource.String.screen_header_new_job), app.Text("tvHeader"));
				app.Tap("lvMenuEntries/Meter exchange");

				ActivityJobDetail detail = app.WaitFor<ActivityJobDetail>();
				Assert.Equal("Meter serial", app.Text("jobdetailTVSuppliedText"));
				Job job = Glob.GData.CurrentJob;
				Assert.Equal(1, job.GetJobDetailsCount());
				List<string> codes = JobCodes(app);
				Assert.Equal(5, codes.Count);
				Assert.Contains(job.GetJobHeader().GetCode(), codes);
				Assert.True(diary.IsFinishing);
				Assert.Empty(Phone.TakeCrashes());
			}
		}

		[Fact]
		public void NewJobWithOneTemplateIsMadeAtOnce()
		{
			using (AppOnPhone app = AppOnPhone.StartConnected(Setup.Take(3).Append(Setup[4]).ToArray()))
			{
				app.WaitFor<ActivityDashboard>();
				app.Tap("button_new_job");

				app.WaitFor<ActivityJobDetail>();
				Assert.Equal("Meter serial", app.Text("jobdetailTVSuppliedText"));
				Assert.Equal(1, Glob.GData.CurrentJob.GetJobDetailsCount());
			}
		}

		// Selects the job on the diary's first day and chooses Delete job from the job menu.
		private static void DeleteFromTheFirstDay(AppOnPhone app, int row)
		{
			app.PickRow("DiaryListView", row);
			app.Tap("PreventBuildupGreyIcon");
			app.Tap("lvMenuEntries/" + String(Resource.String.job_menu_item_title_delete_job));
		}

		[Fact]
		public void DeleteJobRemovesASentJobAfterYesAndKeepsItAfterNo()
		{
			// JOB002 has been completed and has reached the back office.
			using (AppOnPhone app = AppOnPhone.StartConnected(SetupAndJobs, busLogic =>
			{
				Complete(busLogic, "JOB002");
				Assert.True(busLogic.UpdateJobTransmitStatus("JOB002", TransmitStatus.Sent), busLogic.GetLastError());
			}))
			{
				app.OpenDiary();
				app.PickRow("DiaryListView", 0);
				Assert.Equal(Resource.Drawable.JobSent, Items(Resource.Id.DiaryListView)[1].ResIDImage);

				DeleteFromTheFirstDay(app, 1);
				DialogSays(String(Resource.String.SDeleteJobQuestion));
				Phone.PressDialogButton(String(Resource.String.strNo));
				Phone.WaitIdle();
				Assert.Equal(new[] { "JOB001", "JOB002" }, Tags());
				Assert.Contains("JOB002", JobCodes(app));

				DeleteFromTheFirstDay(app, 1);
				Phone.PressDialogButton(String(Resource.String.strYes));
				Phone.WaitIdle();
				Assert.Equal(new[] { "JOB001" }, Tags());
				Assert.DoesNotContain("JOB002", JobCodes(app));
				Assert.Empty(Phone.TakeCrashes());
			}
		}

		[Fact]
		public void DeleteJobOfAJobNotYetSentIsRefusedWithTheReason()
		{
			using (AppOnPhone app = AppOnPhone.StartConnected(SetupAndJobs))
			{
				app.OpenDiary();
				app.PickRow("DiaryListView", 0);
				DeleteFromTheFirstDay(app, 0);
				Phone.PressDialogButton(String(Resource.String.strYes));
				Phone.WaitIdle();

				DialogSays("Job 'JOB001' cannot be deleted: Job must be completed and fully transmitted before it can be deleted");
				Phone.PressDialogButton(String(Resource.String.strOK));
				Assert.Equal(new[] { "JOB001", "JOB002" }, Tags());
			}
		}

		[Fact]
		public void DiaryShowsAJobOfEveryStatusWithItsIcon()
		{
			// On the first day: JOB001 raised, JOB002 started, cancelled by the back office, completed
			// and sent, aborted and sent.
			string[] more =
			{
				Job("JOB005", "Repair", Day1, "P300", "Plot 1", "A,JOB005,Q1,,M,,,,,,,,"),
				Job("JOB006", "Repair", Day1, "P300", "Plot 2", "A,JOB006,Q1,,M,,,,,,,,"),
				Job("JOB007", "Repair", Day1, "P300", "Plot 3", "A,JOB007,Q1,,M,,,,,,,,"),
			};
			using (AppOnPhone app = AppOnPhone.StartConnected(SetupAndJobs.Concat(more).ToArray(), busLogic =>
			{
				Job job = null;
				Assert.True(busLogic.LoadJob("JOB002", ref job), busLogic.GetLastError());
				Assert.True(busLogic.StartJob(job, DateTime.Now), busLogic.GetLastError());
				Assert.True(busLogic.CancelJob(Header(busLogic, "JOB005")), busLogic.GetLastError());
				Complete(busLogic, "JOB006");
				Assert.True(busLogic.UpdateJobTransmitStatus("JOB006", TransmitStatus.Sent), busLogic.GetLastError());
				Assert.True(busLogic.LoadJob("JOB007", ref job), busLogic.GetLastError());
				Assert.True(busLogic.AbortJob(job, new JobAbortInfo(0, 0, "NA", "No access")), busLogic.GetLastError());
				Assert.True(busLogic.UpdateJobTransmitStatus("JOB007", TransmitStatus.Sent), busLogic.GetLastError());
			}))
			{
				app.OpenDiary();
				app.PickRow("DiaryListView", 0);

				List<ListItemData> rows = Items(Resource.Id.DiaryListView);
				Assert.Equal(new[] { "JOB001", "JOB002", "JOB005", "JOB006", "JOB007" }, rows.Select(row => (string)row.Tag));
				Assert.Equal(new[] { Resource.Drawable.JobUnsent, Resource.Drawable.JobUnsent, Resource.Drawable.JobAborted, Resource.Drawable.JobSent, Resource.Drawable.JobSent },
					rows.Select(row => row.ResIDImage));
				Assert.Empty(Phone.TakeCrashes());
			}
		}

		private static Preference SettingOf(ActivitySettings settings, int keyID)
		{
			return Phone.RunOnUi(() => settings.PreferenceScreen.FindPreference(settings.Resources.GetString(keyID)));
		}

		[Fact]
		public void SettingsRefuseANonNumericReferenceAndSaveAValidChangeThatTheNextStartReads()
		{
			using (AppOnPhone app = AppOnPhone.StartConnected(Setup, null, ("ConfigureAutoNumbers", "True")))
			{
				app.WaitFor<ActivityDashboard>();
				app.Tap("button_settings");
				ActivitySettings settings = OpenedSettings();
				string jobRefKey = String(Resource.String.preferencesJobRefAutoValueKey);
				Assert.Equal("1", ((EditTextPreference)SettingOf(settings, Resource.String.preferencesJobRefAutoValueKey)).Text);
				Assert.False(SettingOf(settings, Resource.String.preferencesUsernameKey).Enabled);

				Phone.TakeToasts();
				Phone.SetPreference(jobRefKey, "12a");
				app.Tap("ijobsave32");
				Assert.Equal(new[] { String(Resource.String.msgJobRefNotNum) }, Phone.TakeToasts());
				Assert.Same(settings, Phone.CurrentActivity);

				Phone.SetPreference(jobRefKey, "500");
				Phone.SetPreference(String(Resource.String.preferencesShowJobInfoKey), "On");
				app.Tap("ijobsave32");
				app.WaitFor<ActivityDashboard>();

				// The app ended, keeping its data, and started again.
				StartScreensTests.EndProcess();
				app.Start();
				app.WaitFor<ActivityDashboard>();
				app.Tap("button_settings");
				settings = OpenedSettings();
				Assert.Equal("500", ((EditTextPreference)SettingOf(settings, Resource.String.preferencesJobRefAutoValueKey)).Text);
				Assert.Equal("True", ((ListPreference)SettingOf(settings, Resource.String.preferencesShowJobInfoKey)).Value);
				Assert.Equal("On", SettingOf(settings, Resource.String.preferencesShowJobInfoKey).Summary);
				Assert.Empty(Phone.TakeCrashes());
			}
		}

		[Fact]
		public void SendAndReceiveBringsAJobNewlyQueuedAtTheBackOfficeIntoTheDiary()
		{
			using (BackOfficeProgram backOffice = new BackOfficeProgram())
			using (AppOnPhone app = new AppOnPhone())
			{
				backOffice.Queue(SetupAndJobs);
				BackOfficeTests.ConnectAndDownload(app.Folder, backOffice);
				int gets = backOffice.Lines().Count(line => line.EndsWith("nothing waiting"));
				app.Start();
				app.OpenDiary();
				Assert.Equal(new[] { Day1, Day2 }, Tags());
				// The refresh at start has asked the back office.
				Assert.True(backOffice.Printed(line => line.EndsWith("nothing waiting"), gets + 1), backOffice.Output());

				backOffice.Queue(Job("JOB005", "Repair", Day3, "P300", "Plot 1", "A,JOB005,Q1,,M,,,,,,,,"));
				app.Tap("OphLogo");
				app.Tap("lvMenuEntries/" + String(Resource.String.menu_item_title_send_receive));
				Assert.Empty(Phone.ShowingDialogs.Where(dialog => !(dialog is ProgressDialog)));

				Assert.True(Phone.WaitFor(() => Tags().Contains(Day3), 60000), "The job did not arrive:\n" + backOffice.Output() + "\n" + Phone.Describe());
				Assert.Equal(new[] { Day1, Day2, Day3 }, Tags());
				Assert.True(backOffice.Printed(line => line.EndsWith("committed, 1 message(s) removed"), 1), backOffice.Output());
				Assert.Empty(Phone.TakeCrashes());
			}
		}
	}
}
