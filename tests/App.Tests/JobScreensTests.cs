/*
 * Drives the device app through one job's screens to test them end to end. Each test starts the
 * app on a connected device from the Setup messages plus one job message, which Job builds from
 * Detail rows. The order of the rows in EveryType or Short is the order the detail screen walks
 * the questions. The test then taps, types and picks, and checks what the screens show, what
 * Header reads back and what the outbox holds. AtQuestion and Reply are the sync points: each
 * waits until the screen or message box is ready, so the next tap cannot land on a screen that is
 * still loading.
 */
using System;
using System.Linq;
using Android.App;
using Android.StandIn;
using Android.Widget;
using Origin.iJob2;
using Xunit;
using static App.Tests.PhoneFolder;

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
			// The slots are positional, so a value in the wrong slot gives the app a different
			// rule. For example, Detail("Q02", "O", "0", "10") gives "A,JOB100,Q02,,O,0,10"
			// followed by eleven empty slots, 18 fields in all.
			return string.Join(",", "A", "JOB100", item, "", mandatory, min, max, dependsOn, dependency, "", "", "", "", "", maxLength, "", "", "");
		}

		// The V03 job message (SJ2-020) of JOB100, proposed for today, with the details.
		private static string Job(string[] details)
		{
			// The date is formatted dd/MM/yyyy, the same form the diary and action screens show.
			// The trailing empty fields keep the header's field count fixed.
			string header = "J,M9,JOB100,RAIS,,Inspection,0," + DateTime.Today.ToString("dd/MM/yyyy") + ",AM,P100,,Builder,1 High Street,Anytown,Plot 7,,,,,";
			// The E record carries the number of details that follow, so Short gives "E,3" and
			// then its three rows.
			return Lines(new[] { "SJ2-020,1-00", header, "E," + details.Length }.Concat(details).ToArray());
		}

		// Starts the app on a connected device whose database holds the setup messages and the job,
		// with the settings given.
		private static AppOnPhone StartApp(string[] details, params (string Name, string Value)[] settings)
		{
			// The job message goes last, after the lists and questions its details refer to.
			// Append returns a new sequence and leaves Setup as it is, so tests can share it. No
			// prepare step is passed.
			return AppOnPhone.StartConnected(Setup.Append(Job(details)).ToArray(), null, settings);
		}

		// Waits for the job detail screen to show the question.
		private static void AtQuestion(string question)
		{
			// All four conditions are needed. The screen may still be loading in the background, a
			// message box may still be open and would take the next tap, or the screen may still
			// show the previous question. The wait allows 30 seconds.
			Assert.True(Phone.WaitFor(() => Phone.CurrentActivity is ActivityJobDetail screen && screen.BackgroundLoadHasFinished
				&& Phone.ShowingDialogs.Count == 0 && (Phone.FindView("jobdetailTVSuppliedText") as TextView)?.Text == question, 30000),
				"Waiting for the question " + question + "\n" + Phone.Describe());
			// Lets pending UI work settle after the wait so the test acts on a quiet screen.
			Phone.WaitIdle();
		}

		// Checks that a message box says the text, and closes it with the button.
		private static void Reply(string message, string button)
		{
			// A ProgressDialog is itself an AlertDialog, so it is excluded; otherwise a progress
			// spinner would count as the expected message.
			Assert.True(Phone.WaitFor(() => Phone.ShowingDialogs.Any(d => d is AlertDialog && !(d is ProgressDialog)), 10000), "No message\n" + Phone.Describe());
			// The text is looked for anywhere in the description of the phone, so part of the
			// message is enough.
			Assert.Contains(message, Phone.Describe());
			Phone.PressDialogButton(button);
			Phone.WaitIdle();
		}

		// The rows of the question's list that are picked.
		private static int[] Picked(AppOnPhone app)
		{
			// When no position is picked, the result is an empty array rather than null, so
			// Assert.Empty and array equality both work on it.
			return Phone.RunOnUi(() => (((ListView)app.View("detailLVList")).Adapter as SelectedAdapter).GetSelectedPositions()?.ToArray() ?? new int[0]);
		}

		private static JobHeader Header()
		{
			JobHeader header = null;
			// Each call reads the header again from storage, so the tests call Header() after each
			// step instead of keeping one.
			Assert.True(Glob.BusLogic.LoadJobHeader("JOB100", ref header), Glob.BusLogic.GetLastError());
			return header;
		}

		[Fact]
		public void JobInfoRefusesAMissingOrLongProjectNumberAndSavesAGoodOne()
		{
			// With ShowJobInfo on, Next from the diary opens the job info screen before the first
			// question.
			using (AppOnPhone app = StartApp(Short, ("ShowJobInfo", "True")))
			{
				app.SelectJob();
				app.Tap("NextArrow");
				ActivityJobInfo info = app.WaitFor<ActivityJobInfo>();
				Assert.Equal("JOB100", app.Text("tvReference"));
				Assert.Equal("P100", app.Text("etProjectNo/etTextInputEntry"));

				app.Type("etProjectNo/etTextInputEntry", "");
				app.Tap("NextArrow");
				Reply("Please enter the project number.", "OK");
				// This project number has 21 characters, one more than the limit the message
				// names.
				app.Type("etProjectNo/etTextInputEntry", "P-2024-0001-0002-0003");
				app.Tap("NextArrow");
				Reply("The project number may be at most 20 characters long; it has 21.", "OK");
				// The same screen instance is still showing, so neither refusal left the screen.
				Assert.Same(info, Phone.CurrentActivity);

				app.Type("etProjectNo/etTextInputEntry", "P200");
				app.Type("etNotes/etTextInputEntry", "Key with the neighbour");
				app.Tap("NextArrow");
				AtQuestion("Meter serial");
				Assert.Equal("P200", Header().GetProjectNo());
				Assert.Equal("Key with the neighbour", Header().GetExtraInfo());

				// Back before the first question is the job info again, with what was saved.
				app.Tap("Previous");
				// Waits for the instance kept from before, showing that Previous went back to it
				// and not to a fresh screen.
				app.WaitFor<ActivityJobInfo>(info);
				Assert.Equal("P200", app.Text("etProjectNo/etTextInputEntry"));
			}
		}

		[Fact]
		public void EveryQuestionTypeLoadsItsPanel()
		{
			using (AppOnPhone app = StartApp(EveryType))
			{
				// The list has 13 entries for 14 questions because Q09 is skipped.
				app.OpenJob();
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
					// Only the lookup of the panel matters here; its result is dropped.
					app.View(panel);
					app.Tap("NextArrow");
				}
				app.WaitFor<ActivityJobSummary>();
				// No screen crashed while all the panels were loaded.
				Assert.Empty(Phone.TakeCrashes());
			}
		}

		[Fact]
		public void TextAndNumbersRefuseWhatIsTooLongOrOutOfBoundsAndKeepGoodAnswers()
		{
			using (AppOnPhone app = StartApp(EveryType))
			{
				app.OpenJob();
				AtQuestion("Meter serial");
				// "SN-4711-0815" has 12 characters, two over the 10 that Q01 allows, so the
				// message counts 12.
				app.Type("detailMATextEntry", "SN-4711-0815");
				app.Tap("NextArrow");
				Reply("A maximum of 10 characters can be entered.  You have entered 12.", "OK");
				app.Type("detailMATextEntry", "SN-4711");
				app.Tap("NextArrow");

				AtQuestion("Number of meters");
				// Q02 allows 0 to 10, so 11 is refused. Q03 allows 0 to 5.5, so 5.6 is refused.
				// The two messages are worded differently.
				app.Type("detailMATextEntry", "11");
				app.Tap("NextArrow");
				Reply("Value could not be saved: Value [11] is greater than maximum allowed value [10]", "OK");
				app.Type("detailMATextEntry", "2");
				app.Tap("NextArrow");

				AtQuestion("Gas pressure");
				app.Type("detailMATextEntry", "5.6");
				app.Tap("NextArrow");
				Reply("Value could not be saved: Value [5.6] is greater than the maximum allowed [5.5]", "OK");
				app.Type("detailMATextEntry", "1.5");
				app.Tap("NextArrow");
				AtQuestion("Date of the last service");

				// Walking back shows that each question kept the answer that was accepted, not the
				// one that was refused.
				app.Tap("Previous");
				AtQuestion("Gas pressure");
				Assert.Equal("1.5", app.Text("detailMATextEntry"));
				app.Tap("Previous");
				AtQuestion("Number of meters");
				Assert.Equal("2", app.Text("detailMATextEntry"));
				app.Tap("Previous");
				AtQuestion("Meter serial");
				Assert.Equal("SN-4711", app.Text("detailMATextEntry"));
			}
		}

		[Fact]
		public void DateOutOfRangeIsRefusedAndDateAndTimeAreKept()
		{
			using (AppOnPhone app = StartApp(EveryType))
			{
				app.OpenJob();
				// Three taps pass the unanswered optional Q01 to Q03 and reach Q04.
				for (int i = 0; i < 3; i++)
					app.Tap("NextArrow");
				AtQuestion("Date of the last service");

				app.Tap("detailETDate");
				// 31/12/2019 is one day before Q04's minimum of 01/01/2020.
				Phone.TurnPicker(new DateTime(2019, 12, 31));
				Phone.PressDialogButton("OK");
				app.Tap("NextArrow");
				Reply("The entered date '31/12/2019' is less than the minimum allowed '01/01/2020'", "OK");
				app.Tap("detailETDate");
				Phone.TurnPicker(new DateTime(2024, 6, 15));
				Phone.PressDialogButton("OK");
				app.Tap("NextArrow");

				AtQuestion("Time of the visit");
				// The time question's screen has a date field too, and both values are kept.
				app.Tap("detailETDate");
				Phone.TurnPicker(new DateTime(2024, 6, 20));
				Phone.PressDialogButton("OK");
				app.Tap("detailETTime");
				// Only the time 09:30 of this value matters; year 1 is a placeholder date for the
				// picker.
				Phone.TurnPicker(new DateTime(1, 1, 1, 9, 30, 0));
				Phone.PressDialogButton("OK");
				app.Tap("NextArrow");
				AtQuestion("Is the site safe?");

				app.Tap("Previous");
				AtQuestion("Time of the visit");
				Assert.Equal("20/06/2024", app.Text("detailETDate"));
				Assert.Equal("09:30", app.Text("detailETTime"));
				app.Tap("Previous");
				AtQuestion("Date of the last service");
				Assert.Equal("15/06/2024", app.Text("detailETDate"));
			}
		}

		[Fact]
		public void ListAnswersAreKeptAndTheSublistOffersTheChoicesOfTheAnswerItDependsOn()
		{
			using (AppOnPhone app = StartApp(EveryType))
			{
				app.OpenJob();
				// Five taps pass Q01 to Q05 and reach Q06.
				for (int i = 0; i < 5; i++)
					app.Tap("NextArrow");

				// A single pick moves on by itself; several picks wait for Next.
				AtQuestion("Is the site safe?");
				app.PickRow("detailLVList", 1);
				AtQuestion("Hazards found");
				app.PickRow("detailLVList", 0);
				app.PickRow("detailLVList", 2);
				app.Tap("NextArrow");
				AtQuestion("Where is the meter?");
				// Row 0 is Inside, whose sublist is ROOMS, so the dependent Q09 now shows and
				// offers Kitchen and Hall.
				app.PickRow("detailLVList", 0);
				AtQuestion("Which part?");
				Assert.Contains("[1] Hall", Phone.Describe());
				app.PickRow("detailLVList", 1);
				AtQuestion("Meter position");

				app.Tap("Previous");
				AtQuestion("Which part?");
				Assert.Equal(new[] { 1 }, Picked(app));
				app.Tap("Previous");
				AtQuestion("Where is the meter?");
				// Another answer is confirmed first.
				app.PickRow("detailLVList", 1);
				Reply("Change the answer to \"Outside\"?", "Yes");
				// Picking Outside switches Q09 to YARD, and the earlier pick on Q09 is not kept,
				// so it starts empty.
				Assert.Equal(new[] { 1 }, Picked(app));
				app.Tap("NextArrow");
				AtQuestion("Which part?");
				Assert.Contains("[0] Garden", Phone.Describe());
				Assert.Contains("[1] Drive", Phone.Describe());
				Assert.Empty(Picked(app));

				// Two taps go back past "Where is the meter?" to Hazards found, which still has
				// rows 0 and 2 picked.
				app.Tap("Previous");
				app.Tap("Previous");
				AtQuestion("Hazards found");
				Assert.Equal(new[] { 0, 2 }, Picked(app));
				app.Tap("Previous");
				AtQuestion("Is the site safe?");
				Assert.Equal(new[] { 1 }, Picked(app));
			}
		}

		[Fact]
		public void GpsQuestionAcceptsTheFixGiven()
		{
			using (AppOnPhone app = StartApp(EveryType))
			{
				app.OpenJob();
				// Eight taps pass Q01 to Q08. Q09 stays hidden because Q08 has no answer, so the
				// screen reaches Q10.
				for (int i = 0; i < 8; i++)
					app.Tap("NextArrow");
				AtQuestion("Meter position");
				Assert.Equal("Waiting for a GPS fix…", app.Text("detailTVGPSStatus"));
				app.Tap("Accept");
				// Accept before any fix only shows a toast and leaves the status as it was.
				Assert.Contains("There is no GPS fix to accept yet.", Phone.TakeToasts());

				// The fix is 51.501, -0.142 with accuracy 3. It arrives asynchronously, so the
				// latitude is awaited. Coordinates show twelve decimals, and accuracy 3 reads
				// "Medium accuracy    3.0".
				Phone.GiveGpsFix(51.501, -0.142, 3);
				Assert.True(Phone.WaitFor(() => ((TextView)Phone.FindView("detailTVGPSLatitude")).Text == "51.501000000000", 10000), Phone.Describe());
				Assert.Equal("-0.142000000000", app.Text("detailTVGPSLongitude"));
				Assert.Equal("Medium accuracy    3.0", app.Text("detailTVGPSAccuracy"));
				app.Tap("Accept");
				Assert.Equal("Position accepted.", app.Text("detailTVGPSStatus"));
				app.Tap("NextArrow");
				AtQuestion("Photo of the meter");

				app.Tap("Previous");
				AtQuestion("Meter position");
				Assert.Equal("51.501000000000", app.Text("detailTVGPSLatitude"));
				Assert.Equal("Position accepted.", app.Text("detailTVGPSStatus"));
			}
		}

		[Theory]
		[InlineData("Stay")]
		[InlineData("CompleteJob")]
		[InlineData("Contents")]
		public void NextUnansweredSkipsAnsweredQuestionsAndAtTheEndFollowsTheSetting(string setting)
		{
			// Q06 is answered Yes on the first pass, then the test goes back to Q01. NextArrowUn
			// skips the answered Q06 and goes to Q03. Once Q03 is answered, no unanswered question
			// is left, and the setting decides whether the app stays, goes to the summary or goes
			// to the contents.
			using (AppOnPhone app = StartApp(Short, ("NUQNavBehaviour", setting)))
			{
				app.OpenJob();
				AtQuestion("Meter serial");
				app.Tap("NextArrow");
				AtQuestion("Is the site safe?");
				app.PickRow("detailLVList", 0);
				AtQuestion("Gas pressure");
				app.Tap("Previous");
				app.Tap("Previous");
				AtQuestion("Meter serial");
				app.Type("detailMATextEntry", "SN-4711");
				app.Tap("NextArrowUn");
				AtQuestion("Gas pressure");
				app.Type("detailMATextEntry", "1.5");
				app.Tap("NextArrowUn");

				if (setting == "Stay")
				{
					AtQuestion("Gas pressure");
					Assert.IsType<ActivityJobDetail>(Phone.CurrentActivity);
				}
				else if (setting == "CompleteJob")
					app.WaitFor<ActivityJobSummary>();
				else
					app.WaitFor<ActivityContents>();
			}
		}

		[Fact]
		public void SummaryRefusesToCompleteWhileAMandatoryQuestionIsEmptyThenCompletesTheJob()
		{
			using (AppOnPhone app = StartApp(Short))
			{
				// The detail screen is kept so that later the test can wait for that same
				// instance.
				ActivityJobDetail detail = app.OpenJob();
				// Three taps pass all three questions and leave the mandatory Q06 empty.
				for (int i = 0; i < 3; i++)
					app.Tap("NextArrow");
				app.WaitFor<ActivityJobSummary>();
				Assert.Equal("JOB100", app.Text("job_code"));

				app.Tap("Complete Job");
				Reply("Complete this job?", "Yes");
				// Completion is refused because Q06 is empty, and the app goes back to the detail
				// screen at Q06. The job stays Started.
				Reply("The job could not be completed", "OK");
				app.WaitFor<ActivityJobDetail>(detail);
				AtQuestion("Is the site safe?");
				Assert.Equal(JobHeader.JobStatus.Started, Header().GetStatus());

				// Row 0 is Yes, whose code Y is what the sent JD3 record must carry.
				app.PickRow("detailLVList", 0);
				AtQuestion("Gas pressure");
				app.Tap("NextArrow");
				app.WaitFor<ActivityJobSummary>();
				app.Tap("Complete Job");
				Reply("Complete this job?", "Yes");

				app.WaitFor<ActivityDiary>();
				Assert.Equal(JobHeader.JobStatus.Completed, Header().GetStatus());
				app.PickRow("DiaryListView", 0);
				// Either icon is accepted, because sending the completed job may or may not have
				// run by the time the diary is described.
				Assert.Matches("@drawable/(JobUnsentError|JobSent) \\| Plot 7", Phone.Describe());
				// Entry 2 of the sent message holds the records separated by CRLF, and record 1 is
				// the job header with status COMP.
				string[] sent = app.Folder.Sent("JC-JOB100")[2].Split("\r\n");
				Assert.StartsWith("JH3,M9,JOB100,COMP,", sent[1]);
				Assert.Contains(sent, line => line.StartsWith("JD3,JOB100,Q06,M,") && line.Contains(",Y,"));
			}
		}

		[Fact]
		public void AbortFromTheDiaryJobMenuNeedsAReasonAndMarksTheJobAborted()
		{
			using (AppOnPhone app = StartApp(Short))
			{
				app.SelectJob();
				// The grey icon opens the diary's job menu.
				app.Tap("PreventBuildupGreyIcon");
				app.Tap("Abort job");
				app.WaitFor<ActivityAbortJob>();
				Assert.Equal("JOB100", app.Text("tvReference"));

				// Aborting before a reason is chosen is refused with a message.
				app.Tap("llButtonArea/Abort Job");
				Reply("Please choose why the job is aborted.", "OK");
				app.Tap("tvAbortReasonBorder/tvTextInputEntry");
				// Row 1 of the popup is REFUSED, the second reason sent in Setup.
				app.PickRow("lvPopupMenu", 1);
				Assert.Equal("Customer refused entry", app.Text("tvAbortReasonBorder/tvTextInputEntry"));
				app.Tap("llButtonArea/Abort Job");
				Reply("Abort this job?", "Yes");

				app.WaitFor<ActivityDiary>();
				Assert.Equal(JobHeader.JobStatus.Aborted, Header().GetStatus());
				JobAbortInfo abort = null;
				Assert.True(Glob.BusLogic.LoadJobAbortInfo(Header().GetID(), ref abort), Glob.BusLogic.GetLastError());
				Assert.Equal("REFUSED", abort.AbortReasonCode);
				// The whole outbox body is compared, the CJ2-005 record and the J line with the
				// reason code.
				Assert.Equal(Lines("CJ2-005,1-00", "J,M9,JOB100,REFUSED,REFUSED-,,"), app.Folder.Sent("JA-JOB100")[2]);
			}
		}
	}
}
