using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Android.App;
using Android.Preferences;
using Android.StandIn;
using Android.Widget;
using Origin.iJob2;
using Origin.iJob2.Model;
using Origin.iSite.Portal;
using Xunit;
using Activity = Android.App.Activity;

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

		// A job message (SJ2-003) for a job raised on the day, with its details.
		private static string Job(string code, string workType, string day, string project, string plot, params string[] details)
		{
			string header = "J,M-" + code + "," + code + ",RAIS,," + workType + ",0," + day + ",AM," + project + ",,Builder,1 High Street,Anytown," + plot + ",,,,";
			return Lines(new[] { "SJ2-003,1-00", header, "E," + details.Length }.Concat(details).ToArray());
		}

		private static string Lines(params string[] lines)
		{
			return string.Join("\r\n", lines);
		}

		// Starts the app on a connected device whose database holds the messages, processed as the
		// message service processes them, then what prepare does through BusLogic; the servers are a
		// closed port.
		private static AppOnPhone StartApp(string[] messages, Action<BusLogic> prepare = null)
		{
			AppOnPhone app = new AppOnPhone();
			BusLogic busLogic = app.Folder.StartBusLogic();
			app.Folder.PutInInbox(messages);
			ProcessInbox(busLogic);
			Assert.True(busLogic.UpdateMainSetting("DeviceConnectStatus", (int)iJob2Settings.DeviceConnectStatus.Connected), busLogic.GetLastError());
			Assert.True(busLogic.UpdateMainSetting("DeviceWSURL", "http://127.0.0.1:9/"), busLogic.GetLastError());
			PortalSettings portal = busLogic.iJob2Settings.portalSettings;
			portal.GatewayServerIP = "http://127.0.0.1:9/";
			Assert.True(busLogic.UpdatePortalSettings(portal), busLogic.GetLastError());
			prepare?.Invoke(busLogic);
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

		// Answers the job's first question and completes it, as the job screens do.
		private static void Complete(BusLogic busLogic, string jobCode)
		{
			Job job = null;
			Assert.True(busLogic.LoadJob(jobCode, ref job), busLogic.GetLastError());
			BusLogicTests.Answer(busLogic, job, "SN-1");
			BusLogicTests.Complete(busLogic, job);
		}

		// Waits until a screen of type T other than the one before is on top and has loaded.
		private static T Opened<T>(Activity before = null) where T : iJobActivity
		{
			Assert.True(Phone.WaitFor(() => Phone.CurrentActivity is T screen && screen != before && screen.BackgroundLoadHasFinished, 30000),
				"Waiting for " + typeof(T).Name + "\n" + Phone.Describe());
			Phone.WaitIdle();
			return (T)Phone.CurrentActivity;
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

		private static string Text(AppOnPhone app, string view)
		{
			return Phone.RunOnUi(() => ((TextView)app.View(view)).Text);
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

		// From the dashboard to the diary.
		private static ActivityDiary OpenDiary(AppOnPhone app)
		{
			Opened<ActivityDashboard>();
			Tap(app, "button_diary");
			return Opened<ActivityDiary>();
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
			using (AppOnPhone app = StartApp(Setup))
			{
				ActivityDashboard dashboard = Opened<ActivityDashboard>();

				// Two templates: New job offers them.
				Tap(app, "button_new_job");
				Assert.Equal(String(Resource.String.screen_header_new_job), Text(app, "tvHeader"));
				Assert.Equal(2, Phone.RunOnUi(() => ((ListView)app.View("lvMenuEntries")).Adapter.Count));
				app.View("lvMenuEntries/Site inspection");
				app.View("lvMenuEntries/Meter exchange");
				Tap(app, "btnClosePopupMenu");
				Assert.Empty(Phone.ShowingDialogs);
				Assert.Same(dashboard, Phone.CurrentActivity);

				Tap(app, "button_diary");
				Opened<ActivityDiary>();
				Tap(app, "OphLogo");
				Tap(app, "lvMenuEntries/" + String(Resource.String.menu_item_title_dashboard));
				dashboard = Opened<ActivityDashboard>(dashboard);

				Tap(app, "button_settings");
				OpenedSettings();
				Tap(app, "ijobsave32");
				dashboard = Opened<ActivityDashboard>(dashboard);

				Tap(app, "button_logviewer");
				Opened<ActivityLogViewer>();
				Assert.Empty(Phone.TakeCrashes());
			}
		}

		[Fact]
		public void DiaryShowsTheJobsInItsFourModesAndDrillsDownAndBack()
		{
			using (AppOnPhone app = StartApp(Setup.Concat(Jobs).ToArray()))
			{
				OpenDiary(app);

				// By date: the days, then a day's jobs.
				Assert.Equal(new[] { Day1, Day2 }, Tags());
				PickRow(app, "DiaryListView", 0);
				Assert.Equal(Day1, Text(app, "LevelTextView"));
				Assert.Equal(new[] { "JOB001", "JOB002" }, Tags());
				Assert.Contains("Plot 7, 1 High Street, Anytown (JOB001, Builder)", Texts(Resource.Id.DiaryListView));
				Tap(app, "NavigateBackButton");
				Assert.Equal(new[] { Day1, Day2 }, Tags());
				Assert.Null(Phone.FindView("NavigateBackButton"));

				// By date and project: the days, a day's projects, a project's jobs on that day.
				Tap(app, "Change mode");
				PickRow(app, "DiaryListView", 0);
				Assert.Equal(new[] { "P100", "P200" }, Tags());
				PickRow(app, "DiaryListView", 1);
				Assert.Equal("P200", Text(app, "LevelTextView"));
				Assert.Equal(new[] { "JOB002" }, Tags());
				Tap(app, "NavigateBackButton");
				Assert.Equal(new[] { "P100", "P200" }, Tags());
				Tap(app, "NavigateBackButton");
				Assert.Equal(new[] { Day1, Day2 }, Tags());

				// By date, project and work type.
				Tap(app, "Change mode");
				PickRow(app, "DiaryListView", 1);
				Assert.Equal(new[] { "P100-Inspection", "P100-Repair" }, Tags());
				PickRow(app, "DiaryListView", 1);
				Assert.Equal("P100-Repair", Text(app, "LevelTextView"));
				Assert.Equal(new[] { "JOB004" }, Tags());
				Tap(app, "NavigateBackButton");
				Assert.Equal(new[] { "P100-Inspection", "P100-Repair" }, Tags());

				// By project: the projects, then a project's jobs on every day.
				Tap(app, "Change mode");
				Assert.Equal(new[] { "P100", "P200" }, Tags());
				PickRow(app, "DiaryListView", 0);
				Assert.Equal(new[] { "JOB001", "JOB003", "JOB004" }, Tags());
				Tap(app, "NavigateBackButton");
				Assert.Equal(new[] { "P100", "P200" }, Tags());

				// The mode is kept for the next start.
				Assert.Equal(DiaryViewMode.ByProjectNo, app.Folder.StartBusLogic().iJob2Settings.userPreferences.DiaryViewMode);
				Tap(app, "Change mode");
				Assert.Equal(new[] { Day1, Day2 }, Tags());
				Assert.Empty(Phone.TakeCrashes());
			}
		}

		[Fact]
		public void UnsentBannerJumpsToTheFirstUnsentJob()
		{
			// JOB003, completed an hour ago, has not reached the back office (its server is closed).
			using (AppOnPhone app = StartApp(Setup.Concat(Jobs).ToArray(), busLogic =>
			{
				Complete(busLogic, "JOB003");
				JobHeader header = Header(busLogic, "JOB003");
				header.SetFinishTime(DateTime.Now.AddHours(-1));
				Assert.True(busLogic.UpdateJobHeader(header), busLogic.GetLastError());
			}))
			{
				OpenDiary(app);
				Assert.Equal(string.Format(String(Resource.String.SUnsentMessage), 1), Text(app, "UnsentTextView"));
				Assert.Equal(new[] { Day1, Day2 }, Tags());

				Tap(app, "UnsentTextView");

				Assert.Equal(Day2, Text(app, "LevelTextView"));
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
			OpenDiary(app);
			PickRow(app, "DiaryListView", 0);
			PickRow(app, "DiaryListView", 0);
			Tap(app, "Contents");
			Opened<ActivityContents>();
		}

		[Fact]
		public void ContentsListsTheQuestionsAndGroupsAndResetsAGroupAfterConfirming()
		{
			using (AppOnPhone app = StartApp(Setup.Concat(Jobs).ToArray(), RaiseActionOnTheGroupsQuestion))
			{
				OpenContentsOfTheFirstJob(app);
				Assert.Equal(new[] { "Meter serial", "Safety checks" }, Texts(Resource.Id.ContentsListView));
				Assert.Equal(String(Resource.String.LevelOneDescription), Text(app, "LevelDisplayTextView"));

				PickRow(app, "ContentsListView", 1);
				Assert.Equal("Safety checks", Text(app, "LevelDisplayTextView"));
				Assert.Equal(new[] { "Is the site safe?", "Gas smell?" }, Texts(Resource.Id.ContentsListView));
				Assert.Equal(new[] { "", "" }, Items(Resource.Id.ContentsListView).Select(item => item.SubText));

				// The default Y would leave the action on Q2 without its answer N: asked first.
				Tap(app, "Make default");
				DialogSays(string.Format(String(Resource.String.ConfirmToRemoveActions), "Y", 1));
				Phone.PressDialogButton(String(Resource.String.strYes));
				Phone.WaitIdle();

				Assert.Equal(new[] { "Yes", "Yes" }, Items(Resource.Id.ContentsListView).Select(item => item.SubText));
				Assert.Equal(0, ActionsOnTheGroupsQuestion(app));
				Tap(app, "BackToPreviousButton");
				Assert.Equal(new[] { "Meter serial", "Safety checks" }, Texts(Resource.Id.ContentsListView));
				Assert.Empty(Phone.TakeCrashes());
			}
		}

		[Fact]
		public void ResettingIsRefusedOutsideAGroupAndUndoneByNo()
		{
			using (AppOnPhone app = StartApp(Setup.Concat(Jobs).ToArray(), RaiseActionOnTheGroupsQuestion))
			{
				OpenContentsOfTheFirstJob(app);
				Tap(app, "Make default");
				DialogSays(String(Resource.String.ResetGroupsMustBeInsideGroup));
				Phone.PressDialogButton(String(Resource.String.strOK));

				PickRow(app, "ContentsListView", 1);
				Tap(app, "Make default");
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
			using (AppOnPhone app = StartApp(Setup.Concat(Jobs).ToArray()))
			{
				ActivityDiary diary = OpenDiary(app);
				Tap(app, "OphLogo");
				Tap(app, "lvMenuEntries/" + String(Resource.String.menu_item_title_new_job));
				Assert.Equal(String(Resource.String.screen_header_new_job), Text(app, "tvHeader"));
				Tap(app, "lvMenuEntries/Meter exchange");

				ActivityJobDetail detail = Opened<ActivityJobDetail>();
				Assert.Equal("Meter serial", Text(app, "jobdetailTVSuppliedText"));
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
			using (AppOnPhone app = StartApp(Setup.Take(3).Append(Setup[4]).ToArray()))
			{
				Opened<ActivityDashboard>();
				Tap(app, "button_new_job");

				Opened<ActivityJobDetail>();
				Assert.Equal("Meter serial", Text(app, "jobdetailTVSuppliedText"));
				Assert.Equal(1, Glob.GData.CurrentJob.GetJobDetailsCount());
			}
		}

		// Selects the job on the diary's first day and chooses Delete job from the job menu.
		private static void DeleteFromTheFirstDay(AppOnPhone app, int row)
		{
			PickRow(app, "DiaryListView", row);
			Tap(app, "PreventBuildupGreyIcon");
			Tap(app, "lvMenuEntries/" + String(Resource.String.job_menu_item_title_delete_job));
		}

		[Fact]
		public void DeleteJobRemovesASentJobAfterYesAndKeepsItAfterNo()
		{
			// JOB002 has been completed and has reached the back office.
			using (AppOnPhone app = StartApp(Setup.Concat(Jobs).ToArray(), busLogic =>
			{
				Complete(busLogic, "JOB002");
				Assert.True(busLogic.UpdateJobTransmitStatus("JOB002", TransmitStatus.Sent), busLogic.GetLastError());
			}))
			{
				OpenDiary(app);
				PickRow(app, "DiaryListView", 0);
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
			using (AppOnPhone app = StartApp(Setup.Concat(Jobs).ToArray()))
			{
				OpenDiary(app);
				PickRow(app, "DiaryListView", 0);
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
			using (AppOnPhone app = StartApp(Setup.Concat(Jobs).Concat(more).ToArray(), busLogic =>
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
				OpenDiary(app);
				PickRow(app, "DiaryListView", 0);

				List<ListItemData> rows = Items(Resource.Id.DiaryListView);
				Assert.Equal(new[] { "JOB001", "JOB002", "JOB005", "JOB006", "JOB007" }, rows.Select(row => (string)row.Tag));
				Assert.Equal(new[] { Resource.Drawable.JobUnsent, Resource.Drawable.JobUnsent, Resource.Drawable.JobAborted, Resource.Drawable.JobSent, Resource.Drawable.JobSent },
					rows.Select(row => row.ResIDImage));
				Assert.Empty(Phone.TakeCrashes());
			}
		}

		// Closes the app as at the end of a test, keeping its data, and starts it again.
		private static void Restart(AppOnPhone app)
		{
			Phone.RunOnUi(() =>
			{
				foreach (Activity activity in Phone.Activities.Reverse())
					activity.Finish();
			});
			Assert.True(Phone.WaitFor(() => Phone.Activities.Count == 0, 30000));
			ManualResetEventSlim stopped = new ManualResetEventSlim();
			Glob.BusLogic.IMS.IMSStoppedEventHandler += (sender, e) => stopped.Set();
			Glob.BusLogic.IMS.Stop();
			Assert.True(stopped.Wait(TimeSpan.FromSeconds(60)));
			Glob.GData = null;
			app.Start();
		}

		private static Preference SettingOf(ActivitySettings settings, int keyID)
		{
			return Phone.RunOnUi(() => settings.PreferenceScreen.FindPreference(settings.Resources.GetString(keyID)));
		}

		[Fact]
		public void SettingsRefuseANonNumericReferenceAndSaveAValidChangeThatTheNextStartReads()
		{
			using (AppOnPhone app = StartApp(Setup, busLogic =>
				Assert.True(busLogic.UpdateMainSetting("ConfigureAutoNumbers", true), busLogic.GetLastError())))
			{
				Opened<ActivityDashboard>();
				Tap(app, "button_settings");
				ActivitySettings settings = OpenedSettings();
				string jobRefKey = String(Resource.String.preferencesJobRefAutoValueKey);
				Assert.Equal("1", ((EditTextPreference)SettingOf(settings, Resource.String.preferencesJobRefAutoValueKey)).Text);
				Assert.False(SettingOf(settings, Resource.String.preferencesUsernameKey).Enabled);

				Phone.TakeToasts();
				Phone.SetPreference(jobRefKey, "12a");
				Tap(app, "ijobsave32");
				Assert.Equal(new[] { String(Resource.String.msgJobRefNotNum) }, Phone.TakeToasts());
				Assert.Same(settings, Phone.CurrentActivity);

				Phone.SetPreference(jobRefKey, "500");
				Phone.SetPreference(String(Resource.String.preferencesShowJobInfoKey), "On");
				Tap(app, "ijobsave32");
				Opened<ActivityDashboard>();

				Restart(app);
				Opened<ActivityDashboard>();
				Tap(app, "button_settings");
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
				backOffice.Queue(Setup.Concat(Jobs).ToArray());
				ConnectAndDownload(app.Folder.StartBusLogic(), backOffice);
				int gets = backOffice.Lines().Count(line => line.EndsWith("nothing waiting"));
				app.Start();
				OpenDiary(app);
				Assert.Equal(new[] { Day1, Day2 }, Tags());
				// The refresh at start has asked the back office.
				Assert.True(backOffice.Printed(line => line.EndsWith("nothing waiting"), gets + 1), backOffice.Output());

				backOffice.Queue(Job("JOB005", "Repair", Day3, "P300", "Plot 1", "A,JOB005,Q1,,M,,,,,,,,"));
				Tap(app, "OphLogo");
				Tap(app, "lvMenuEntries/" + String(Resource.String.menu_item_title_send_receive));
				Assert.Empty(Phone.ShowingDialogs.Where(dialog => !(dialog is ProgressDialog)));

				Assert.True(Phone.WaitFor(() => Tags().Contains(Day3), 60000), "The job did not arrive:\n" + backOffice.Output() + "\n" + Phone.Describe());
				Assert.Equal(new[] { Day1, Day2, Day3 }, Tags());
				Assert.True(backOffice.Printed(line => line.EndsWith("committed, 1 message(s) removed"), 1), backOffice.Output());
				Assert.Empty(Phone.TakeCrashes());
			}
		}

		// Points the app's servers at the back office (with one-second passes of the message service),
		// connects as the device account screen does, waits for the download and stops the message
		// service again.
		private static void ConnectAndDownload(BusLogic busLogic, BackOfficeProgram backOffice)
		{
			Assert.True(busLogic.UpdateMainSetting("DeviceWSURL", backOffice.DeviceServiceURL), busLogic.GetLastError());
			Assert.True(busLogic.UpdateMainSetting("IMSWorkInterval", 1), busLogic.GetLastError());
			PortalSettings portal = busLogic.iJob2Settings.portalSettings;
			portal.GatewayServerIP = backOffice.GatewayURL;
			Assert.True(busLogic.UpdatePortalSettings(portal), busLogic.GetLastError());
			Assert.True(busLogic.LoadiJob2Settings(), busLogic.GetLastError());

			ManualResetEventSlim done = new ManualResetEventSlim(), stopped = new ManualResetEventSlim();
			CADProgressStatus last = CADProgressStatus.Connecting;
			busLogic.CAD.CADProgressUpdateEventHandler += (sender, e) =>
			{
				last = e.ProgressStatus;
				if (last == CADProgressStatus.Succeeded || last == CADProgressStatus.Failed)
					done.Set();
			};
			busLogic.IMS.IMSStoppedEventHandler += (sender, e) => stopped.Set();
			Assert.True(busLogic.CAD.PerformConnectAndDownload(BackOfficeProgram.Company, BackOfficeProgram.User, BackOfficeProgram.Password), busLogic.CAD.GetLastError());
			Assert.True(done.Wait(TimeSpan.FromSeconds(60)), "CAD did not finish:\n" + backOffice.Output());
			Assert.Equal(CADProgressStatus.Succeeded, last);
			busLogic.IMS.Stop();
			Assert.True(stopped.Wait(TimeSpan.FromSeconds(90)), "IMS did not stop");
		}

		// The back office program (as BackOfficeTests starts it), on a free loopback port with a fresh
		// data folder that holds one account; killed and its folder removed at the end.
		private sealed class BackOfficeProgram : IDisposable
		{
			public const string Company = "ACME";
			public const string User = "alice";
			public const string Password = "s3cret";

			private readonly Process _process;
			private readonly List<string> _output = new List<string>();
			private int _queued;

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
						StartInfo = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet")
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

			public string[] Lines()
			{
				lock (_output)
					return _output.ToArray();
			}

			public string Output()
			{
				return string.Join("\n", Lines());
			}

			// Whether the program prints, within a few seconds, at least count lines that match.
			public bool Printed(Func<string, bool> line, int count)
			{
				return Phone.WaitFor(() => Lines().Count(line) >= count, 10000);
			}

			// Leaves messages for the device in the account's to-device folder, after those before.
			public void Queue(params string[] messages)
			{
				string toDevice = Path.Combine(DataFolder, Company, User, "to-device");
				Directory.CreateDirectory(toDevice);
				foreach (string message in messages)
					File.WriteAllText(Path.Combine(toDevice, (++_queued).ToString("D2") + ".msg"), message);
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

			// The back office's build output beside this test's (same configuration and framework).
			private static string ProgramPath()
			{
				DirectoryInfo output = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
				DirectoryInfo root = output;
				while (root != null && !File.Exists(Path.Combine(root.FullName, "App.sln")))
					root = root.Parent;
				Assert.True(root != null, "App.sln not found above " + output.FullName);
				string program = Path.Combine(root.FullName, "stubs", "BackOffice", "bin", output.Parent.Name, output.Name, "BackOffice.dll");
				Assert.True(File.Exists(program), program + " not found");
				return program;
			}
		}
	}
}
