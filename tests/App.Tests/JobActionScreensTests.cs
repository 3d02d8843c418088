using System;
using System.Collections.Generic;
using Android.StandIn;
using Android.Widget;
using Origin.GenLib;
using Origin.iJob2;
using Origin.iJob2.Model;
using Xunit;
using static App.Tests.PhoneFolder;

namespace App.Tests
{
	// The job's non-conformance actions on the screens: an answer that raises one, the action screen
	// (presets, priority, closure and signature) and the job's action list.
	public class JobActionScreensTests
	{
		private const string JobCode = "JOB1";
		private const string Question = "Is the meter sound?";

		// What the back office sends: the YESNO list and two preset lists, the action priorities,
		// causes and responsibilities, the questions (Q1 offers the REASONS and FIXES presets) and a
		// job for today whose answer "N" to Q1 raises an action.
		private static string[] Messages()
		{
			return new[]
			{
				Lines("SJ2-002,1-00", "L,M1,YESNO", "E,2", "LI,YESNO,Y,Yes,1", "LI,YESNO,N,No,2"),
				Lines("SJ2-002,1-00", "L,M2,REASONS", "E,2", "LI,REASONS,R1,Meter leaking,1", "LI,REASONS,R2,Seal broken,2"),
				Lines("SJ2-002,1-00", "L,M3,FIXES", "E,2", "LI,FIXES,F1,Replace the meter,1", "LI,FIXES,F2,Fit a new seal,2"),
				Lines("SJ2-016,1-00", "AP,M4", "E,2", "API,P1,High,1,1", "API,P2,Low,2,1"),
				Lines("SJ2-014,1-00", "NC,M5", "E,1", "NCI,C1,Wear,1,1"),
				Lines("SJ2-015,1-00", "NR,M6", "E,1", "NRI,S1,Contractor,1,1"),
				Lines("SJ2-023,1-00", "A,M7,Q1," + Question + ",L,YESNO,\"NCReasons,REASONS,NCReqActions,FIXES\"", "A,M7,Q2,Meter reading,C,,"),
				Lines("SJ2-003,1-00", "J,M8," + JobCode + ",RAIS,,Inspection,0," + DateTime.Today.ToString("dd/MM/yyyy") + ",AM,P100,,Builder,1 High Street,Anytown,Plot 7,,,,",
					"E,2", "A," + JobCode + ",Q1,,O,,,,,,,,N", "A," + JobCode + ",Q2,,O,,,,,,,,"),
			};
		}

		// Starts the app on a connected device with corrective actions on, whose database holds what
		// Messages gives and what prepare adds.
		private static AppOnPhone StartApp(Action<BusLogic> prepare = null)
		{
			AppOnPhone app = AppOnPhone.StartConnected(Messages(), prepare, ("CAFunctionality", "True"));
			app.WaitFor<ActivityDashboard>();
			return app;
		}

		// Q1 answered "No" as the job detail screen answers it, and the action that raises, as the
		// action screen saves it (reason, corrective action, priority); raised when the job is
		// completed, closed with details and a signature when closed too.
		private static void PrepareAction(BusLogic busLogic, bool complete = false, bool closed = false, string priority = "P1")
		{
			Job job = null;
			Assert.True(busLogic.LoadJob(JobCode, ref job), busLogic.GetLastError());
			busLogic.JDI.CurrentJob = job;
			Assert.True(busLogic.JDI.LoadNewJobDetail(0), busLogic.JDI.GetLastError());
			busLogic.JDI.ListDetailInfo.SelectedItemIndices = new[] { 1 };
			bool raise = false, delete = false, valid = false;
			string message = null;
			Assert.True(busLogic.JDI.ValidateAndSave(ref raise, ref delete, ref valid, ref message), busLogic.JDI.GetLastError());
			Assert.True(valid && raise, message);
			JobAction action = null;
			Assert.True(busLogic.CreateJobAction(job.GetJobHeader().GetID(), job.GetJobDetail(0).GetID(), job.GetJobHeader().GetVersionID(), ref action), busLogic.GetLastError());
			action.SetNonConformanceDetails("Meter leaking");
			action.SetCorrectiveActionDetails("Replace the meter");
			if (priority != null)
				action.SetNonconfPriorityCode(priority);
			Assert.True(busLogic.SaveJobActionByStatus(action), busLogic.GetLastError());
			if (complete)
				BusLogicTests.Complete(busLogic, job);
			if (closed)
			{
				action = Action(busLogic);
				action.SetClosureDetails("Meter replaced");
				Sketch signature = new Sketch(3000, 224, 90);
				signature.AddPoint(new SketchPoint(new Point(10, 10), false));
				signature.AddPoint(new SketchPoint(new Point(50, 40), true));
				action.SetClosureSignature(signature);
				Assert.True(busLogic.SetJobActionClosureInfo(ref action), busLogic.GetLastError());
				Assert.True(busLogic.SaveJobActionByStatus(action), busLogic.GetLastError());
			}
		}

		// The job's first action as stored now.
		private static JobAction Action(BusLogic busLogic)
		{
			JobAction action = null;
			Assert.True(busLogic.LoadJobAction("000001", ref action), busLogic.GetLastError());
			return action;
		}

		// The job menu's "Job actions" on the current screen.
		private static void OpenActionList(AppOnPhone app)
		{
			app.Tap("PreventBuildupGreyIcon");
			Phone.PickRow((AdapterView)app.View("lvMenuEntries"), 0);
			app.WaitFor<ActivityJobActionList>();
		}

		// The first action of the action list opened.
		private static void OpenFirstAction(AppOnPhone app)
		{
			Phone.PickRow((AdapterView)app.View("ListViewJobActions"), 0);
			app.WaitFor<ActivityJobAction>();
		}

		// The first question of the job answered "No", which raises the new action.
		private static void AnswerNo(AppOnPhone app)
		{
			app.OpenJob();
			Phone.PickRow((AdapterView)app.View("detailLVList"), 1);
			app.WaitFor<ActivityJobAction>();
		}

		// Opens the dropdown of a field and ticks the popup's rows, then OK.
		private static void PickPresets(AppOnPhone app, string field, params int[] rows)
		{
			app.Tap(field + "/IVtextInputEntryDownArrow");
			foreach (int row in rows)
				Phone.PickRow((AdapterView)app.View("lvPopupMenu"), row);
			app.Tap("btnOK");
		}

		// Waits for a message box showing the text.
		private static void WaitForMessage(string message)
		{
			Assert.True(Phone.WaitFor(() => Phone.Describe().Contains("\": " + message + "\n"), 10000),
				"No message \"" + message + "\"\n" + Phone.Describe());
		}

		private static int RowCount(AppOnPhone app, string list)
		{
			ListView view = (ListView)app.View(list);
			return Phone.RunOnUi(() => view.Adapter.Count);
		}

		// Complete Job on the summary, confirmed, and the message that the action is incomplete.
		private static void CompleteFromTheSummary(AppOnPhone app)
		{
			app.Tap("Complete Job");
			Phone.PressDialogButton("Yes");
			Phone.WaitIdle();
			Assert.Contains("A Priority must be specified", Phone.Describe());
			Phone.PressDialogButton("OK");
		}

		[Fact]
		public void AnswerThatTriggersAnAutoActionOpensTheNewAction()
		{
			using (AppOnPhone app = StartApp())
			{
				AnswerNo(app);

				// The next reference from the settings, the question, empty fields and no priority.
				Assert.Equal("000001", app.Text("JobActionReference"));
				Assert.Equal(Question, app.Text("etJobActionJobDetailText/etTextInputEntry"));
				Assert.Equal("", app.Text("etReason/etTextInputEntry"));
				Assert.Equal("", app.Text("svPriority/tvTextInputEntry"));
				Assert.NotNull(Phone.FindView("btAddRemovePhoto"));
				Assert.NotNull(Phone.FindView("Save"));
				Assert.NotNull(Phone.FindView("Cancel"));
			}
		}

		[Fact]
		public void SaveRefusesAMissingPriorityThenRaisesTheActionWithThePickedPresets()
		{
			using (AppOnPhone app = StartApp())
			{
				AnswerNo(app);

				PickPresets(app, "etReason", 0, 1);
				PickPresets(app, "etActionRequired", 1);
				Assert.Equal("Meter leaking, Seal broken", app.Text("etReason/etTextInputEntry"));
				Assert.Equal("Fit a new seal", app.Text("etActionRequired/etTextInputEntry"));

				Phone.Tap(app.View("Save"));
				WaitForMessage("Please choose a priority.");
				Phone.PressDialogButton("OK");
				Assert.IsType<ActivityJobAction>(Phone.CurrentActivity);

				app.Tap("svPriority/IVtextViewEntryDownArrow");
				app.PickRow("lvPopupMenu", 0);
				Assert.Equal("High", app.Text("svPriority/tvTextInputEntry"));
				Phone.Tap(app.View("Save"));
				WaitForMessage("Raise this action and leave it open?");
				Phone.PressDialogButton("Yes");

				// Back on the job at the question after the one answered.
				app.WaitFor<ActivityJobDetail>();
				Assert.Equal("Meter reading", app.Text("jobdetailTVSuppliedText"));
				JobAction action = Action(app.Folder.StartBusLogic());
				Assert.Equal("Meter leaking, Seal broken", action.GetNonConformanceDetails());
				Assert.Equal("Fit a new seal", action.GetCorrectiveActionDetails());
				Assert.Equal("P1", action.GetNonconfPriorityCode());
				Assert.Equal(JobAction.RaisedStatus.Created, action.GetStatus());
			}
		}

		[Fact]
		public void PresetPopupCancelledWithTickedEntriesAsksWhetherToAddThem()
		{
			using (AppOnPhone app = StartApp())
			{
				AnswerNo(app);

				app.Tap("etReason/IVtextInputEntryDownArrow");
				Phone.PickRow((AdapterView)app.View("lvPopupMenu"), 1);
				Phone.Tap(app.View("btnCancel"));
				WaitForMessage("Some entries are ticked. Add them?");
				Phone.PressDialogButton("Yes");
				Phone.WaitIdle();
				Assert.Equal("Seal broken", app.Text("etReason/etTextInputEntry"));

				// Opened again, the popup starts with nothing ticked; No adds nothing.
				app.Tap("etReason/IVtextInputEntryDownArrow");
				Assert.DoesNotContain("listitem_line_sel_bg", Phone.Describe());
				Phone.PickRow((AdapterView)app.View("lvPopupMenu"), 0);
				Phone.Tap(app.View("btnCancel"));
				WaitForMessage("Some entries are ticked. Add them?");
				Phone.PressDialogButton("No");
				Phone.WaitIdle();
				Assert.Empty(Phone.ShowingDialogs);
				Assert.Equal("Seal broken", app.Text("etReason/etTextInputEntry"));
			}
		}

		[Fact]
		public void ActionListShowsTheActionAsOpenWithItsReference()
		{
			using (AppOnPhone app = StartApp(busLogic => PrepareAction(busLogic)))
			{
				app.SelectJob();
				OpenActionList(app);

				Assert.Equal(1, RowCount(app, "ListViewJobActions"));
				Assert.NotNull(Phone.FindView("ListViewJobActions/imgPriority1"));
				Assert.Equal(Question, app.Text("ListViewJobActions/XLST_TextViewMain"));
				Assert.Equal("Ref: 000001", app.Text("ListViewJobActions/XLST_TextViewSubMain"));
				Assert.Equal("High", app.Text("ListViewJobActions/XLST_TextViewTertiaryLeft"));
				Assert.Equal(DateTime.Today.ToString("dd/MM/yyyy"), app.Text("ListViewJobActions/XLST_TextViewTertiaryRight"));
				Assert.Equal("Showing open actions", app.Text("llButtonArea/Showing open actions"));
			}
		}

		[Fact]
		public void TickingCloseWithDetailsAndASignatureClosesTheAction()
		{
			using (AppOnPhone app = StartApp(busLogic => PrepareAction(busLogic, complete: true)))
			{
				app.SelectJob();
				OpenActionList(app);
				OpenFirstAction(app);

				// A raised action keeps its raise details; the closure fields show once Close is ticked.
				Assert.Null(Phone.FindView("etReason/IVtextInputEntryDownArrow"));
				Assert.Null(Phone.FindView("llCloseFields"));
				Phone.Tick((CompoundButton)app.View("cbClose"), true);

				// Save wants the closure details, then the signature.
				Phone.Tap(app.View("Save"));
				WaitForMessage("Please give the closure details.");
				Phone.PressDialogButton("OK");
				app.Type("etCloseDetails/etTextInputEntry", "Meter replaced");
				Phone.Tap(app.View("Save"));
				WaitForMessage("Please sign to close the action.");
				Phone.PressDialogButton("OK");
				Phone.Draw(app.View("jaSketch"), new List<(float, float)> { (10, 10), (50, 40), (90, 20) });
				Phone.Tap(app.View("Save"));
				WaitForMessage("Close this action now?");
				Phone.PressDialogButton("Yes");

				app.WaitFor<ActivityJobActionList>();
				Assert.Equal(0, RowCount(app, "ListViewJobActions"));
				JobAction action = Action(app.Folder.StartBusLogic());
				Assert.Equal(JobAction.RaisedStatus.Closed, action.GetStatus());
				Assert.Equal("Meter replaced", action.GetClosureDetails());
				Assert.NotEqual(0, action.GetClosureSignature().NoOfPoints);
			}
		}

		[Fact]
		public void ListWithOpenAndClosedShowsTheClosedAction()
		{
			using (AppOnPhone app = StartApp(busLogic => PrepareAction(busLogic, complete: true, closed: true)))
			{
				app.SelectJob();
				OpenActionList(app);
				Assert.Equal(0, RowCount(app, "ListViewJobActions"));

				app.Tap("Showing open actions");
				Assert.NotNull(Phone.FindView("Showing open and closed actions"));
				Assert.Equal(1, RowCount(app, "ListViewJobActions"));
				Assert.NotNull(Phone.FindView("ListViewJobActions/imgPriority2"));
				Assert.Equal("Ref: 000001", app.Text("ListViewJobActions/XLST_TextViewSubMain"));

				// A closed action opens with Back only, and Back returns to the list.
				OpenFirstAction(app);
				Assert.Null(Phone.FindView("Save"));
				Assert.Equal("Meter replaced", app.Text("etCloseDetails/etTextInputEntry"));
				Phone.Tap(app.View("Back"));
				app.WaitFor<ActivityJobActionList>();
			}
		}

		[Fact]
		public void CancelAfterAChangeAsksFirst()
		{
			using (AppOnPhone app = StartApp(busLogic => PrepareAction(busLogic)))
			{
				app.SelectJob();
				OpenActionList(app);
				OpenFirstAction(app);

				// Nothing changed: Cancel leaves at once.
				Phone.Tap(app.View("Cancel"));
				app.WaitFor<ActivityJobActionList>();
				OpenFirstAction(app);

				app.Type("etReason/etTextInputEntry", "Meter leaking, dial cracked");
				Phone.Tap(app.View("Cancel"));
				WaitForMessage("Leave without saving your changes to this action?");
				Phone.PressDialogButton("No");
				Phone.WaitIdle();
				Assert.IsType<ActivityJobAction>(Phone.CurrentActivity);
				Assert.Equal("Meter leaking, dial cracked", app.Text("etReason/etTextInputEntry"));

				Phone.Tap(app.View("Cancel"));
				WaitForMessage("Leave without saving your changes to this action?");
				Phone.PressDialogButton("Yes");
				app.WaitFor<ActivityJobActionList>();
				Assert.Equal("Meter leaking", Action(app.Folder.StartBusLogic()).GetNonConformanceDetails());
			}
		}

		[Fact]
		public void ClosedActionIsSentAsAClosedActionMessage()
		{
			using (AppOnPhone app = StartApp(busLogic => PrepareAction(busLogic, complete: true, closed: true)))
			{
				// The running app's message service puts it in the outbox for the back office.
				string[] sent = app.Folder.Sent("JAC-000001");
				Assert.Equal("DEMO", sent[0]);
				string[] records = sent[2].Split("\r\n");
				Assert.Equal("CJ2-011,1-00", records[0]);
				Assert.Equal(new[] { "JAC", "M8", "000001", "Meter replaced" }, records[1].Split(',')[..4]);
				Assert.True(Poll(() => Action(app.Folder.StartBusLogic()).GetTransmitStatus(JobAction.TransmitStatusType.Closed) == TransmitStatus.Sending, 10));
			}
		}

		[Fact]
		public void ListPreviousAfterAnActionLeadsWhereTheListWasOpenedFrom()
		{
			using (AppOnPhone app = StartApp(busLogic => PrepareAction(busLogic)))
			{
				// Opened from the diary.
				app.SelectJob();
				OpenActionList(app);
				OpenFirstAction(app);
				Phone.Tap(app.View("Cancel"));
				app.WaitFor<ActivityJobActionList>();
				Phone.Tap(app.View("Previous"));
				app.WaitFor<ActivityDiary>();

				// Opened from the job's second question.
				app.PickRow("DiaryListView", 0);
				Phone.Tap(app.View("NextArrow"));
				app.WaitFor<ActivityJobDetail>();
				Phone.Tap(app.View("NextArrow"));
				Assert.True(Phone.WaitFor(() => Phone.FindView("Meter reading") != null, 10000), Phone.Describe());
				OpenActionList(app);
				OpenFirstAction(app);
				Phone.Tap(app.View("Cancel"));
				app.WaitFor<ActivityJobActionList>();
				Phone.Tap(app.View("Previous"));
				app.WaitFor<ActivityJobDetail>();
				Assert.Equal("Meter reading", app.Text("jobdetailTVSuppliedText"));
			}
		}

		[Fact]
		public void ActionOpenedFromTheSummaryReturnsThereOnCancelAndSave()
		{
			using (AppOnPhone app = StartApp(busLogic => PrepareAction(busLogic, priority: null)))
			{
				app.OpenJob();
				app.Tap("NextArrow");
				Phone.Tap(app.View("NextArrow"));
				app.WaitFor<ActivityJobSummary>();

				// The action lacks its priority, so completing opens it; Cancel, with nothing changed,
				// returns to the summary.
				CompleteFromTheSummary(app);
				app.WaitFor<ActivityJobAction>();
				Phone.Tap(app.View("Cancel"));
				app.WaitFor<ActivityJobSummary>();

				// Saved with a priority, it returns there too, and the job then completes.
				CompleteFromTheSummary(app);
				app.WaitFor<ActivityJobAction>();
				app.Tap("svPriority/IVtextViewEntryDownArrow");
				app.PickRow("lvPopupMenu", 2);
				Phone.Tap(app.View("Save"));
				WaitForMessage("Raise this action and leave it open?");
				Phone.PressDialogButton("Yes");
				app.WaitFor<ActivityJobSummary>();
				app.Tap("Complete Job");
				Phone.PressDialogButton("Yes");
				app.WaitFor<ActivityDiary>();
				JobAction action = Action(app.Folder.StartBusLogic());
				Assert.Equal("P2", action.GetNonconfPriorityCode());
				Assert.Equal(JobAction.RaisedStatus.Raised, action.GetStatus());
			}
		}
	}
}
