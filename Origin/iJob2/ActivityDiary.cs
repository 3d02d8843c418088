/*
 * Shows jobs as a drill-down list of up to three levels, chosen by the user's DiaryViewMode, and
 * lets the user open, delete or abort a selected job or leave for other screens. The level is held
 * in _pageState.CurrentListIndex. RetrieveDiaryEntries picks the loader for that level and mode,
 * and SetListViewItems binds the resulting ListItemData rows. Each row's Tag is a DateTime, a
 * project number, a {project, work type} pair or a job code, and ListItemSelected reads it back to
 * go one level deeper. Before the user can leave, CheckNavigateAway suspends incoming message
 * processing, detaches the IMS handlers, stops the housekeeping timer and saves _pageState into
 * Glob.GData so the next diary can restore it. A System.Threading.Timer polls for housekeeping
 * every few seconds off the UI thread and sends UI work back with RunOnUiThread.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using Origin.GenLib;
using Origin.iJob2;
using Origin.iJob2.Model;
using System;
using System.Collections.Generic;

namespace Origin.iJob2
{
	/// <summary>
	/// Because keyboard, orientation and screen-size changes are declared here, Android does not
	/// recreate the activity for them, so OnCreate and the state restore are not re-run on
	/// rotation.
	/// </summary>
	[Activity(ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize)]			
	public class ActivityDiary : iJobActivity
	{
		/// <summary>
		/// Chooses how DeleteJobs reads its criteria object. For SingleJob the criteria is the job
		/// code string taken from the selected row's Tag.
		/// </summary>
		public enum DeleteJobRangeType { SingleJob, JobsForDate, };

		/// <summary>
		/// Set to true by OnRestoreUIState when it gets a non-null bundle. OnBackgroundLoadFinished
		/// then keeps the bundle-restored _pageState instead of overwriting it with
		/// Glob.GData.SavedDiaryPageState.
		/// </summary>
		private bool _restoredFromOSTermination = false;

		/// <summary>
		/// Used as both the first delay and the repeat period in StartHousekeepingTimer. With 5000,
		/// the first check runs 5 seconds after arming and then every 5 seconds.
		/// </summary>
		private const int HousekeepingPollInterval = 5000; //In millis
		private ListView _lvDiary;
		private TextView _tvUnsent;
		private ProgressDialog _progressDialog;
		/// <summary>
		/// A threading timer runs its callback on a thread-pool thread, not the UI thread. For that
		/// reason every UI change made during housekeeping goes through RunOnUiThread.
		/// </summary>
		private System.Threading.Timer _housekeepingTimer;
		//
		private JobHeader _currentJobHeaderAtLaunch = null;
		// A struct that holds the state of the diary page.
		public struct PageState
		{
			/// <summary>
			/// Drill-down depth: 0 is the top grouping, 1 the second list and 2 the third. Only the
			/// DatePNsPNWTsJobs and PNPNWTsDateJobs modes use level 2, and RetrieveDiaryEntries
			/// fails for any other value.
			/// </summary>
			public int CurrentListIndex;
			/// <summary>
			/// Set when a date row is tapped at level 0, or by SetPageStateForSpecificJob. Read at
			/// levels 1 and 2 by the date-based loaders, and shown as the level title or
			/// back-button text.
			/// </summary>
			public DateTime SelectedDate;
			/// <summary>
			/// Filled from a project-number row (level 0 in PNDateJobsPNWTs, level 1 in
			/// DatePNsPNWTsJobs) or from the first element of a project/work-type pair.
			/// </summary>
			public string SelectedProjectNo;
			/// <summary>
			/// Used only by PNPNWTsDateJobs, where it comes from the second element of the string[]
			/// Tag on a level-1 row.
			/// </summary>
			public string SelectedWorkType;
			/// <summary>
			/// Job code to highlight when the list is rebuilt. It is cleared at the start of every
			/// row tap and after a successful delete, and it is matched only against job-list rows.
			/// </summary>
			public string SelectedJobCode;
		} // PageState
		//
		PageState _pageState;
		//
		// Use this to get our adapter back!
		private SelectedAdapter _selectedAdapter;
		//
		private DeleteJobRangeType _deleteJobRangeType;
		/// <summary>
		/// Kept in a field because the delete confirmation box answers later, through
		/// DeleteJobsCallback, which passes this value to DeleteJobs.
		/// </summary>
		private object _deleteJobInfo; // Dependent on _deleteJobRangeType value
		
		/// <summary>
		/// Holds the selected row's Tag, which AbortJobRequested casts to string as the job code.
		/// </summary>
		private object _abortJobInfo; // Currently string, as other JobStatus types are not yet supported.
									  
		/// <summary>
		/// Reads the current job before the base OnCreate runs. Any failure in screen setup,
		/// whether a false return or an exception, is logged, the log viewer is opened and this
		/// activity is finished.
		/// </summary>
		protected override void OnCreate(Bundle bundle)
		{
			try
			{
				// Check to see if our GData contains the CurrentJob.  If it does, it means the app was suspended
				// while in the ActivityJobDetail.  We will use the JobHeader from the current job to
				// highlight that job on the diary when it is displayed.
				if (Glob.GData!=null && Glob.GData.CurrentJob!=null)
				{
					// Kept only until the first parameterless RefreshDiary call, which uses it to
					// open the diary on that job's list and then clears it.
					_currentJobHeaderAtLaunch = Glob.GData.CurrentJob.GetJobHeader();
				}

				//
				OnCreate(bundle, "Diary");
				//
				if (!SetupScreen())
				{
					AppLog.LogMessage(AppLog.LogMT.Error, "OnCreate", GetLastError());

					// The log viewer is opened so the logged setup error can be seen, because the
					// diary cannot be shown.
					StartActivity(typeof(ActivityLogViewer));
					Finish();  // We could not setup our screen, so close!!
					return;
				}
			}
			catch (Exception ex)
			{
				AppLog.LogException("OnCreate", ex);

				StartActivity(typeof(ActivityLogViewer));
				Finish();  // We could not setup our screen, so close!!
			}
		} // OnCreate

		/// <summary>
		/// Disposes the views, dialog, timer and adapter held by this activity before the base
		/// Finish. Every navigation method here ends in Finish, so this cleanup runs whenever the
		/// diary is left that way. The timer is disabled before it is disposed so no further ticks
		/// are scheduled.
		/// </summary>
		public override void Finish()
		{
			if (_lvDiary != null) _lvDiary.Dispose();
			if (_tvUnsent != null) _tvUnsent.Dispose();
			if (_progressDialog != null) _progressDialog.Dispose();
			//
			if (_housekeepingTimer != null)
			{
				StopHousekeepingTimer();
				_housekeepingTimer.Dispose();
			}
			if (_selectedAdapter != null) _selectedAdapter.Dispose();
			base.Finish();
		} // Finish

		//*********
		// Actions
		//*********
		private bool SetupScreen()
		{
			// Each setup step reports failure through GetLastError. The first failing step stops
			// the sequence, and OnCreate then closes the activity. The content view must be set
			// first because the later steps look up views inside that layout.
			try
			{
				// Always call base method first, so our data is setup correctly.  
				// Feel free to set the title after it returns, if you want.
				if (!SetupContentView(Resource.Layout.Diary))
				{
					return Failure("SetupScreen", GetLastError());
				}
				//
				if (!SetupTextView(Resource.Id.LevelTextView, Resource.String.SScreenTitleDiary))
				{
					return Failure("SetupScreen", GetLastError());
				}
				//
				if (!SetupSingleButton(Resource.Id.NavigateBackButton, NavigateBackButtonClick))
				{
					return Failure("SetupScreen", GetLastError());
				}
				//
				if (!SetupDiaryWidgets())
				{
					return Failure("SetupScreen", GetLastError());
				}
				//
				if (!SetupProgressDialog())
				{
					return Failure("SetupScreen", GetLastError());
				}
				//
				return true;	// Successfully setup screen.
			}
			catch (Exception ex)
			{
				return Failure("SetupScreen", ex);
			}
		} // SetupScreen

		private bool SetupDiaryWidgets()
		{
			try
			{
				// The list view is kept for the whole activity. Each refresh replaces its adapter,
				// not the view.
				_lvDiary = FindViewById<ListView>(Resource.Id.DiaryListView);
				//
				_tvUnsent = FindViewById<TextView>(Resource.Id.UnsentTextView);
				_tvUnsent.Clickable = true;
				// Tapping the unsent-jobs text runs SelectFirstUnsentJob, which drills the diary
				// down to the first unsent job and highlights it.
				_tvUnsent.Click += UnsentJobsTextView_Click;
				//
				return true; // Success
			}
			catch (Exception ex)
			{
				return Failure("SetupDiaryWidgets", ex);
			}
		} // SetupDiaryWidgets

		private bool SetupProgressDialog()
		{
			try
			{
				//
				_progressDialog = new ProgressDialog(this);
				// A single non-cancelable horizontal progress dialog is reused both for
				// housekeeping and for incoming message processing, so each user resets its title,
				// message, Max and Progress before showing it.
				_progressDialog.SetCancelable(false);
				_progressDialog.SetProgressStyle(ProgressDialogStyle.Horizontal);
				//
				return true; // Success
			}
			catch (Exception ex)
			{
				return Failure("SetupProgressDialog", ex);
			}
		} // SetupProgressDialog

		// This is still called by the main thread before screen draws.
		protected override bool OnBackgroundLoad()
		{
			try
			{
				// Nothing to do here.
				//
				return true;  // Success
			}
			catch (Exception ex)
			{
				return Failure("OnBackgroundLoad", ex);
			}
		} // OnBackgroundLoad

		// This is called after connection has been made to DB, but control is still
		// in main thread.  Call UI methods here to refresh main page, etc.
		protected override bool OnBackgroundLoadFinished()
		{
			// Order matters here: the buttons and toolbar are set up first, then incoming message
			// processing is enabled and the four IMS events are subscribed, then page state is
			// restored, the list is built and polling starts. The handlers stay attached until
			// CheckNavigateAway removes them.
			try
			{
				// First, set up buttons and other controls
				if (!SetupButtonArea(new int[] { Resource.String.SChangeModeButton }, new EventHandler[] { ChangeModeButtonClick }, false))
				{
					return Failure("OnBackgroundLoadFinished", GetLastError());
				}
				//
				if (!SetupToolbar(ToolbarConfigType.MenusPrevNextContents, ToolbarButtonClick))
				{
					return Failure("OnBackgroundLoadFinished", GetLastError());
				}

				// Now wire-up IMS events.
				if (!Glob.BusLogic.IMS.EnableIncomingMessageProcessing())
				{
					return Failure("OnBackgroundLoadFinished", Glob.BusLogic.IMS.GetLastError());
				}
				// Each handler is added as a new delegate instance. Removing a new instance in
				// CheckNavigateAway still works because delegates compare equal when they have the
				// same target and method.
				Glob.BusLogic.IMS.IMSDataChangedEventHandler += new IMSDataChangedEventHandler(IMSDataChanged);
				Glob.BusLogic.IMS.IMSProcessIncomingStartedEventHandler += new IMSProcessingMessagesStartedEventHandler(IMSMessageProcessingStarted);
				Glob.BusLogic.IMS.IMSSingleMessageProcessedEventHandler += new IMSSingleMessageProcessedEventHandler(IMSSingleMessageProcessed);
				Glob.BusLogic.IMS.IMSProcessIncomingFinishedEventHandler += new IMSProcessingMessagesEventHandler(IMSMessageProcessingFinished);

				// PageState is a struct, so this copies the values saved by CheckNavigateAway when
				// the diary was last left. A state restored from the OS bundle takes priority.
				if (!_restoredFromOSTermination) _pageState = Glob.GData.SavedDiaryPageState;

				//
				if (!RefreshDiary())
				{
					return Failure("OnBackgroundLoadFinished", GetLastError());
				}
				//
				StartHousekeepingTimer();
				//
				return true; // Success
			}
			catch (Exception ex)
			{
				return Failure("OnBackgroundLoadFinished", ex);
			}
		} // OnBackgroundLoadFinished

		private bool RefreshDiary()
		{
			try
			{
				// The launch job header is applied once only. After it is cleared, later refreshes
				// rely on _pageState alone.
				bool rv = RefreshDiary(_currentJobHeaderAtLaunch);
				_currentJobHeaderAtLaunch = null; // this flag only is good for the first call to refresh diary at app launch.
				return rv;
			}
			catch (Exception ex)
			{
				return Failure("RefreshDiary", ex);
			}
		} // RefreshDiary

		/// <summary>
		/// Optionally moves _pageState to the list that contains jobHeader, then updates the title
		/// and unsent areas, loads the entries, finds the row to highlight and binds the adapter.
		/// For example, in DateJobsPNsPNWTs a header dated the 3rd sets level 1 with SelectedDate
		/// the 3rd. The loop then finds the row whose Tag equals that job's code, and that row is
		/// scrolled to and highlighted.
		/// </summary>
		private bool RefreshDiary(JobHeader jobHeader)
		{
			try
			{
				// Only an initial value: RetrieveDiaryEntries always overwrites it through its out
				// parameter.
				bool expandable = true;
				List<ListItemData> diaryEntries = null;
				int selectedIndex;

				if (jobHeader != null)
				{
					// Reconfigure _pageState to display the detail that the JobHeader supports!
					if (!SetPageStateForSpecificJob(jobHeader))
					{
						return Failure("RefreshDiary", GetLastError());
					}
				}
				//
				if (!UpdateLevelArea())
				{
					return Failure("RefreshDiary", GetLastError());
				}
				//
				if (!UpdateUnsentArea())
				{
					return Failure("RefreshDiary", GetLastError());
				}
				//
				if (!RetrieveDiaryEntries(out expandable, out diaryEntries))
				{
					return Failure("RefreshDiary", GetLastError());
				}
				//
				selectedIndex = -1;
				string selectedJobCode;
				if (jobHeader != null)
				{
					selectedJobCode = jobHeader.GetCode();
					_pageState.SelectedJobCode = selectedJobCode;
				}
				else
				{
					selectedJobCode = _pageState.SelectedJobCode;
				}
				//
				if (!String.IsNullOrEmpty(selectedJobCode) && (!expandable))
				{
					for (int i = 0; i < diaryEntries.Count; i++)
					{
						if ((string)diaryEntries[i].Tag == selectedJobCode)
						{
							selectedIndex = i;
							break;
						}
					}
				}
				//
				SetListViewItems(expandable, diaryEntries, selectedIndex);
				//
				return true; // Success
			}
			catch (Exception ex)
			{
				return Failure("RefreshDiary", ex);
			}
		} // RefreshDiary

		/// <summary>
		/// Maps (level, mode) to a loader. At level 0, three modes group by date and
		/// PNDateJobsPNWTs groups by project. At level 1 the lists are jobs for the date, projects
		/// for the date, project/work-type pairs for the date, or jobs for the project. Level 2 has
		/// jobs for date+project or jobs for date+project+work type. expandable is set to false
		/// only for job lists, which controls the row layout and highlighting.
		/// </summary>
		private bool RetrieveDiaryEntries(out bool expandable, out List<ListItemData> diaryEntries)
		{
			expandable = true;
			diaryEntries = null;
			try
			{
				bool rv = true;
				expandable = true;
				//
				diaryEntries = null;
				//
				switch (_pageState.CurrentListIndex)
				{
					case 0:
						// For example, in DatePNsPNWTsJobs the user moves from dates at level 0,
						// to project numbers for the chosen date at level 1, to jobs for that date
						// and project at level 2.
						switch (Glob.BusLogic.iJob2Settings.userPreferences.DiaryViewMode)
						{
							case DiaryViewMode.DateJobsPNsPNWTs:
							case DiaryViewMode.DatePNsPNWTsJobs:
							case DiaryViewMode.PNPNWTsDateJobs:
								rv = GetDE_TopLevelDates(out diaryEntries);
								break;

							case DiaryViewMode.PNDateJobsPNWTs:
								rv = GetDE_TopLevelProjectNos(out diaryEntries);
								break;

							default:
								// Reached only if a DiaryViewMode value is added without a branch
								// here. The error names both the level and the mode.
								return Failure("RetrieveDiaryEntries", "Unhandled case '" + _pageState.CurrentListIndex.ToString() + ":" + Glob.BusLogic.iJob2Settings.userPreferences.DiaryViewMode.ToString());
						}

						break;
					//
					case 1:
						switch (Glob.BusLogic.iJob2Settings.userPreferences.DiaryViewMode)
						{
							case DiaryViewMode.DateJobsPNsPNWTs:
								rv = GetDE_JobsForDate(_pageState.SelectedDate, out diaryEntries);
								//
								expandable = false;
								break;

							case DiaryViewMode.DatePNsPNWTsJobs:
								rv = GetDE_PNsForDate(_pageState.SelectedDate, out diaryEntries);
								break;

							case DiaryViewMode.PNPNWTsDateJobs:
								rv = GetDE_PNWTsForDate(_pageState.SelectedDate, out diaryEntries);
								break;
							//
							case DiaryViewMode.PNDateJobsPNWTs:
								rv = GetDE_JobsForPN(_pageState.SelectedProjectNo, out diaryEntries);
								//
								expandable = false;
								break;

							default:
								return Failure("RetrieveDiaryEntries", "Unhandled case '" + _pageState.CurrentListIndex.ToString() + ":" + Glob.BusLogic.iJob2Settings.userPreferences.DiaryViewMode.ToString());
						}

						break;
					//
					case 2:
						switch (Glob.BusLogic.iJob2Settings.userPreferences.DiaryViewMode)
						{
							case DiaryViewMode.DatePNsPNWTsJobs:
								rv = GetDE_JobsForDateAndPN(_pageState.SelectedDate, _pageState.SelectedProjectNo, out diaryEntries);
								//
								expandable = false;
								break;
							//
							case DiaryViewMode.PNPNWTsDateJobs:
								rv = GetDE_JobsForDateAndPNWT(_pageState.SelectedDate, _pageState.SelectedProjectNo, _pageState.SelectedWorkType, out diaryEntries);
								//
								expandable = false;
								break;

							default:
								return Failure("RetrieveDiaryEntries", "Unhandled case '" + _pageState.CurrentListIndex.ToString() + ":" + Glob.BusLogic.iJob2Settings.userPreferences.DiaryViewMode.ToString());
						}

						break;

					default:
						// Reached when CurrentListIndex is outside 0 to 2, for example from a bad
						// saved state.
						return Failure("RetrieveDiaryEntries", "Unhandled case '" + _pageState.CurrentListIndex.ToString() + "'");
				}
				//
				if (!rv)
				{
					return Failure("RetrieveDiaryEntries", GetLastError());
				}
				//
				return true; // Success
			}
			catch (Exception ex)
			{
				return Failure("RetrieveDiaryEntries", ex);
			}
		} // RetrieveDiaryEntries

		/// <summary>
		/// When onlyShowTodaysClosedJobs is set, DateTime.Today is passed to every job-header
		/// loader as its closed-jobs date argument; otherwise null is passed.
		/// </summary>
		private DateTime? GetIncludeClosedJobsDateFromSetting() => Glob.BusLogic.iJob2Settings.onlyShowTodaysClosedJobs ? DateTime.Today : null;

		/// <summary>
		/// Builds one row per distinct proposed date. It keeps a header only when its date is later
		/// than the last date added, so it expects the headers sorted by date. For example, dates
		/// 1, 1, 2, 5 give rows 1, 2, 5. The row's Tag is the full DateTime, which later becomes
		/// SelectedDate.
		/// </summary>
		private bool GetDE_TopLevelDates(out List<ListItemData> outDiaryEntries)
		{
			outDiaryEntries = null;
			try
			{
				DateTime lowestSeenDate = new DateTime(1700, 1, 1);
				DateTime thisJobHeaderDate;
				// Forces the first header to be added whatever its date, so the 1700 starting
				// value only has to be lower than real dates for the later comparisons.
				bool addListEntryAnyway = true;
				List<JobHeader> jobHeaders = null;
				//
				if (!Glob.BusLogic.LoadJobHeaders(GetIncludeClosedJobsDateFromSetting(), ref jobHeaders))
				{
					return Failure("GetDE_TopLevelDates", "Failed to load job headers with error: " + Glob.BusLogic.GetLastError());
				}
				//
				outDiaryEntries = new List<ListItemData>();
				foreach (JobHeader jobHeader in jobHeaders)
				{
					thisJobHeaderDate = jobHeader.GetProposedDate();
					//
					if ((thisJobHeaderDate > lowestSeenDate) || (addListEntryAnyway))
					{
						outDiaryEntries.Add(GetNewDiaryEntry(jobHeader.GetProposedDate().ToShortDateString(), jobHeader.GetProposedDate()));
						//
						lowestSeenDate = thisJobHeaderDate;
						addListEntryAnyway = false;
					}
				}
				//
				return true; // Success
			}
			catch (Exception ex)
			{
				return Failure("GetDE_TopLevelDates", ex);
			}
		} // GetDE_TopLevelDates

		/// <summary>
		/// Produces one row per job header for the date. GetNewJobDiaryEntry throws if a job
		/// description cannot be built, and the catch here turns that into a Failure.
		/// </summary>
		private bool GetDE_JobsForDate(DateTime forDate, out List<ListItemData> outDiaryEntries)
		{
			outDiaryEntries = null;
			try
			{
				List<JobHeader> jobHeaders = null;
				//
				if (!Glob.BusLogic.LoadJobHeadersForDate(forDate, GetIncludeClosedJobsDateFromSetting(), ref jobHeaders))
				{
					return Failure("GetDE_JobsForDate", Glob.BusLogic.GetLastError());
				}
				//
				outDiaryEntries = new List<ListItemData>();
				foreach (JobHeader jobHeader in jobHeaders)
				{
					outDiaryEntries.Add(GetNewJobDiaryEntry(jobHeader));
				}
				//
				return true; // Success
			}
			catch (Exception ex)
			{
				return Failure("GetDE_JobsForDate", ex);
			}
		} // GetDE_JobsForDate

		/// <summary>
		/// Same as GetDE_JobsForDate, but the jobs are filtered by project number. Used at level 1
		/// of PNDateJobsPNWTs.
		/// </summary>
		private bool GetDE_JobsForPN(string forProjectNo, out List<ListItemData> outDiaryEntries)
		{
			outDiaryEntries = null;
			try
			{
				List<JobHeader> jobHeaders = null;
				//
				if (!Glob.BusLogic.LoadJobHeadersForPN(forProjectNo, GetIncludeClosedJobsDateFromSetting(), ref jobHeaders))
				{
					return Failure("GetDE_JobsForPN", Glob.BusLogic.GetLastError());
				}
				//
				outDiaryEntries = new List<ListItemData>();
				foreach (JobHeader jobHeader in jobHeaders)
				{
					outDiaryEntries.Add(GetNewJobDiaryEntry(jobHeader));
				}
				//
				return true; // Success
			}
			catch (Exception ex)
			{
				return Failure("GetDE_JobsForPN", ex);
			}
		} // GetDE_JobsForPN

		/// <summary>
		/// Collapses runs of equal project numbers into one row, so it expects headers that arrive
		/// grouped by project. For example, A, A, B gives rows A and B. The first-entry flag
		/// ensures a first project number of "" still gets a row even though it equals the starting
		/// value.
		/// </summary>
		private bool GetDE_TopLevelProjectNos(out List<ListItemData> outDiaryEntries)
		{
			outDiaryEntries = null;
			try
			{
				List<JobHeader> jobHeaders = null;
				string lowestSeenProjectNo = "";
				string thisJobHeaderProjectNo;
				bool addListEntryAnyway = true;
				//
				if (!Glob.BusLogic.LoadJobHeadersByPN(GetIncludeClosedJobsDateFromSetting(), ref jobHeaders))
				{
					return Failure("GetDE_TopLevelProjectNos", Glob.BusLogic.GetLastError());
				}
				//
				outDiaryEntries = new List<ListItemData>();
				foreach (JobHeader jobHeader in jobHeaders)
				{
					thisJobHeaderProjectNo = jobHeader.GetProjectNo();
					//
					if ((thisJobHeaderProjectNo != lowestSeenProjectNo) || (addListEntryAnyway))
					{
						// Both the text and the Tag are the project number, and ListItemSelected
						// casts that Tag back to string.
						outDiaryEntries.Add(GetNewDiaryEntry(thisJobHeaderProjectNo, thisJobHeaderProjectNo));
						//
						lowestSeenProjectNo = thisJobHeaderProjectNo;
						addListEntryAnyway = false;
					}
				}
				//
				return true; // Success
			}
			catch (Exception ex)
			{
				return Failure("GetDE_TopLevelProjectNos", ex);
			}
		} // GetDE_TopLevelProjectNos

		/// <summary>
		/// Same run-collapsing as GetDE_TopLevelProjectNos, but limited to headers for one date.
		/// The resulting Tag is the project number that level 2 of DatePNsPNWTsJobs filters on.
		/// </summary>
		private bool GetDE_PNsForDate(DateTime forDate, out List<ListItemData> outDiaryEntries)
		{
			outDiaryEntries = null;
			try
			{
				List<JobHeader> jobHeaders = null;
				string lowestSeenProjectNo = "";
				string thisJobHeaderProjectNo;
				bool addListEntryAnyway = true;
				//
				if (!Glob.BusLogic.LoadJobHeadersForDateByPN(forDate, GetIncludeClosedJobsDateFromSetting(), ref jobHeaders))
				{
					return Failure("GetDE_PNsForDate", Glob.BusLogic.GetLastError());
				}
				//
				outDiaryEntries = new List<ListItemData>();
				foreach (JobHeader jobHeader in jobHeaders)
				{
					thisJobHeaderProjectNo = jobHeader.GetProjectNo();
					//
					if ((thisJobHeaderProjectNo != lowestSeenProjectNo) || (addListEntryAnyway))
					{
						outDiaryEntries.Add(GetNewDiaryEntry(thisJobHeaderProjectNo, thisJobHeaderProjectNo));
						//
						lowestSeenProjectNo = thisJobHeaderProjectNo;
						addListEntryAnyway = false;
					}
				}
				//
				return true; // Success
			}
			catch (Exception ex)
			{
				return Failure("GetDE_PNsForDate", ex);
			}
		} // GetDE_PNsForDate

		/// <summary>
		/// Groups the date's headers by combined project and work type, collapsing consecutive
		/// equal keys. For project P1 and work type W2 the row text is "P1-W2". The Tag is a
		/// string[] {P1, W2}, which ListItemSelected splits into SelectedProjectNo and
		/// SelectedWorkType.
		/// </summary>
		private bool GetDE_PNWTsForDate(DateTime forDate, out List<ListItemData> outDiaryEntries)
		{
			outDiaryEntries = null;
			try
			{
				List<JobHeader> jobHeaders = null;
				string lowestSeen = "";
				string thisJobHeaderDesc;
				bool addListEntryAnyway = true;
				//
				if (!Glob.BusLogic.LoadJobHeadersForDateByPNWT(forDate, GetIncludeClosedJobsDateFromSetting(), ref jobHeaders))
				{
					return Failure("GetDE_PNWTsForDate", Glob.BusLogic.GetLastError());
				}
				//
				outDiaryEntries = new List<ListItemData>();

				foreach (JobHeader jobHeader in jobHeaders)
				{
					thisJobHeaderDesc = String.Format("{0}-{1}", jobHeader.GetProjectNo(), jobHeader.GetWorkType());
					//
					if ((thisJobHeaderDesc != lowestSeen) || (addListEntryAnyway))
					{
						outDiaryEntries.Add(GetNewDiaryEntry(thisJobHeaderDesc, new string[] { jobHeader.GetProjectNo(), jobHeader.GetWorkType() }));
						//
						lowestSeen = thisJobHeaderDesc;
						addListEntryAnyway = false;
					}
				}
				//
				return true; // Success
			}
			catch (Exception ex)
			{
				return Failure("GetDE_PNWTsForDate", ex);
			}
		} // GetDE_PNWTsForDate

		/// <summary>
		/// Job list for level 2 of DatePNsPNWTsJobs: one row per header that matches both the date
		/// and the project number.
		/// </summary>
		private bool GetDE_JobsForDateAndPN(DateTime forDate, string forProjectNo, out List<ListItemData> outDiaryEntries)
		{
			outDiaryEntries = null;
			try
			{
				List<JobHeader> jobHeaders = null;
				//
				if (!Glob.BusLogic.LoadJobHeadersForDateAndPN(forDate, forProjectNo, GetIncludeClosedJobsDateFromSetting(), ref jobHeaders))
				{
					return Failure("GetDE_JobsForDateAndPN", Glob.BusLogic.GetLastError());
				}
				//
				outDiaryEntries = new List<ListItemData>();
				foreach (JobHeader jobHeader in jobHeaders)
				{
					outDiaryEntries.Add(GetNewJobDiaryEntry(jobHeader));
				}
				//
				return true; // Success
			}
			catch (Exception ex)
			{
				return Failure("GetDE_JobsForDateAndPN", ex);
			}
		} // GetDE_JobsForDateAndPN

		/// <summary>
		/// Job list for level 2 of PNPNWTsDateJobs, filtered by date, project and work type from
		/// _pageState.
		/// </summary>
		private bool GetDE_JobsForDateAndPNWT(DateTime forDate, string forProjectNo, string forWorkType, out List<ListItemData> outDiaryEntries)
		{
			outDiaryEntries = null;
			try
			{
				List<JobHeader> jobHeaders = null;
				//
				if (!Glob.BusLogic.LoadJobHeadersForDateAndPNWT(forDate, forProjectNo, forWorkType, GetIncludeClosedJobsDateFromSetting(), ref jobHeaders))
				{
					return Failure("GetDE_JobsForDateAndPNWT", Glob.BusLogic.GetLastError());
				}
				//
				outDiaryEntries = new List<ListItemData>();
				foreach (JobHeader jobHeader in jobHeaders)
				{
					outDiaryEntries.Add(GetNewJobDiaryEntry(jobHeader));
				}
				//
				return true; // Success
			}
			catch (Exception ex)
			{
				return Failure("GetDE_JobsForDateAndPNWT", ex);
			}
		} // GetDE_JobsForDateAndPNWT

		/// <summary>
		/// Builds a job row whose Tag is the job code, which is what highlighting, navigation,
		/// delete and abort all read back. A failed description lookup throws instead of returning,
		/// so the calling loader reports it.
		/// </summary>
		private ListItemData GetNewJobDiaryEntry(JobHeader jobHeader)
		{
			string jobDesc = "";
			string jobCode = jobHeader.GetCode();
			if (!Glob.BusLogic.GetJobDescription(jobHeader, true, ref jobDesc))
			{
				throw new Exception("Failed to get simple job description for job with code '" + jobCode + "' with error: " + Glob.BusLogic.GetLastError());
			}
			//
			return GetNewDiaryEntry(jobHeader, jobDesc, jobCode);
		} // GetNewJobDiaryEntry

		private ListItemData GetNewDiaryEntry(string text, object tag)
		{
			// Grouping rows such as dates and project numbers always use the JobClosed drawable,
			// whatever their jobs' statuses.
			return new ListItemData(Resource.Drawable.JobClosed, text, tag);
		} // GetNewDiaryEntry

		/// <summary>
		/// Chooses the icon from status. Raised gives unsent. Started gives started when the
		/// startJob setting is on, otherwise unsent. Cancelled gives aborted. Completed or Aborted
		/// give unsent-error while the transmit status is AwaitSending, otherwise sent. Any other
		/// status, or any exception, returns null instead of a row.
		/// </summary>
		private ListItemData GetNewDiaryEntry(JobHeader jobHeader, string text, object tag)
		{
			try
			{
				int resId;
				//
				switch (jobHeader.GetStatus())
				{
					case JobHeader.JobStatus.Raised:
						resId = Resource.Drawable.JobUnsent;
						break;
					//
					case JobHeader.JobStatus.Started:
						if (Glob.BusLogic.iJob2Settings.startJob) 
						{
							resId = Resource.Drawable.JobStarted;
						}
						else 
						{
							resId = Resource.Drawable.JobUnsent;
						}
						break;
					//
					case JobHeader.JobStatus.Cancelled:
						resId = Resource.Drawable.JobAborted;
						break;

					case JobHeader.JobStatus.Completed:
					case JobHeader.JobStatus.Aborted:
						if (jobHeader.GetTransmitStatus() == TransmitStatus.AwaitSending) 
						{
							resId = Resource.Drawable.JobUnsentError;
						}
						else 
						{
							resId = Resource.Drawable.JobSent;
						}
						break;
					//
					default:

						return null;
				}
				//
				return new ListItemData(resId, text, tag);
			}
			catch
			{
				return null;
			}
		} // GetNewDiaryEntry

		/// <summary>
		/// Replaces the adapter on every refresh. The row layout depends on expandable, and the
		/// click callback is attached to each new adapter. A selectedIndex of 0 or more both
		/// scrolls to the row and marks it selected, and SelectedIndex later reads that mark back.
		/// </summary>
		private bool SetListViewItems(bool expandable, List<ListItemData> entries, int selectedIndex)
		{
			try
			{
				if (_selectedAdapter != null) _selectedAdapter.Dispose();
				//
				// Call this even if _selectedAdapter!=null, in case of dispose!
				if (!expandable)
				{
					_selectedAdapter = new SelectedAdapter(this, Resource.Layout.DiaryListItem, Resource.Id.DiaryItemLayout, Resource.Id.DiaryItemLayoutText, entries);
				}
				else
				{
					_selectedAdapter = new SelectedAdapter(this, Resource.Layout.ExpandableDiaryListItem, Resource.Id.DiaryItemLayout, Resource.Id.DiaryItemLayoutText, entries);
				}
				_selectedAdapter.ListItemClick = DiaryListView_ItemClick;
				//
				_lvDiary.Adapter = _selectedAdapter;
				//
				if (selectedIndex >= 0)
				{
					_lvDiary.SetSelection(selectedIndex);
					_selectedAdapter.SetSelectedPosition(selectedIndex);
				}
				//
				return true; // Success
			}
			catch (Exception ex)
			{
				return Failure("SetListViewItems", ex);
			}
		} // SetListViewItems

		/// <summary>
		/// Marks the tapped row, then handles its Tag by level and mode. On a grouping row it
		/// stores the value in _pageState, goes one level deeper and rebuilds the list. On a job
		/// row it stores the job code and returns without refreshing, so the row only stays
		/// highlighted. For example, in PNPNWTsDateJobs at level 1, tapping "P1-W2" sets the
		/// project and work type and shows level 2.
		/// </summary>
		private void ListItemSelected(int listItemIndex)
		{
			try
			{
				// Cleared first so that only a tap on a job row leaves a job code to highlight.
				// Tapping a grouping row drops any earlier highlight.
				_pageState.SelectedJobCode = string.Empty;
				SelectedAdapter adapter = (SelectedAdapter)_lvDiary.Adapter;
				adapter.SetSelectedPosition(listItemIndex);

				object t = adapter.GetItemAt(listItemIndex).Tag;
				switch (_pageState.CurrentListIndex)
				{
					case 0:
						switch (Glob.BusLogic.iJob2Settings.userPreferences.DiaryViewMode)
						{
							case DiaryViewMode.DateJobsPNsPNWTs:
							case DiaryViewMode.DatePNsPNWTsJobs:
							case DiaryViewMode.PNPNWTsDateJobs:
								_pageState.SelectedDate = (DateTime)t;
								break;
							//
							case DiaryViewMode.PNDateJobsPNWTs:
								_pageState.SelectedProjectNo = (string)t;
								break;
							//
							default:
								{
									AppLog.LogMessage(AppLog.LogMT.Error, "ListItemSelected", "Unhandled case '" + _pageState.CurrentListIndex.ToString() + ":" + Glob.BusLogic.iJob2Settings.userPreferences.DiaryViewMode.ToString());
									return;
								}
						}
						//
						_pageState.CurrentListIndex = _pageState.CurrentListIndex + 1;
						break;

					case 1:
						switch (Glob.BusLogic.iJob2Settings.userPreferences.DiaryViewMode)
						{
							//
							case DiaryViewMode.DateJobsPNsPNWTs:
							case DiaryViewMode.PNDateJobsPNWTs:
								_pageState.SelectedJobCode = (string)t;
								// At level 1 in these two-level modes the rows are jobs, so the
								// tap only records which job is selected.
								return;

							case DiaryViewMode.DatePNsPNWTsJobs:
								_pageState.SelectedProjectNo = (string)t;
								break;

							case DiaryViewMode.PNPNWTsDateJobs:
								_pageState.SelectedProjectNo = ((string[])t)[0];
								_pageState.SelectedWorkType = ((string[])t)[1];
								break;
							//
							default:
								{
									AppLog.LogMessage(AppLog.LogMT.Error, "ListItemSelected", "Unhandled case '" + _pageState.CurrentListIndex.ToString() + ":" + Glob.BusLogic.iJob2Settings.userPreferences.DiaryViewMode.ToString());
									return;
								}
						}
						_pageState.CurrentListIndex = _pageState.CurrentListIndex + 1;
						break;

					case 2:
						switch (Glob.BusLogic.iJob2Settings.userPreferences.DiaryViewMode)
						{
							//
							case DiaryViewMode.DatePNsPNWTsJobs:
							case DiaryViewMode.PNPNWTsDateJobs:
								_pageState.SelectedJobCode = (string)t;
								return;

							default:
								{
									AppLog.LogMessage(AppLog.LogMT.Error, "ListItemSelected", "Unhandled case '" + _pageState.CurrentListIndex.ToString() + ":" + Glob.BusLogic.iJob2Settings.userPreferences.DiaryViewMode.ToString());
									return;
								}
						}

					// Levels outside 0 to 2 ignore the tap.
					default:
						return;
				} // switch

				//
				if (!RefreshDiary())
				{
					AppLog.LogMessage(AppLog.LogMT.Error, "ListItemSelected", GetLastError());
					return;
				}
			}
			catch (Exception ex)
			{
				AppLog.LogException("ListItemSelected", ex);
			}
		} // ListItemSelected

		/// <summary>
		/// BusLogic moves to the next view mode, and the diary returns to level 0. Level meanings
		/// differ between modes, and level 2 exists in only two of them, so keeping the old depth
		/// could select an unhandled case.
		/// </summary>
		private void ChangeViewMode()
		{
			try
			{
				if (!Glob.BusLogic.CycleDiaryViewMode())
				{
					AppLog.LogMessage(AppLog.LogMT.Error, "ChangeViewMode", Glob.BusLogic.GetLastError());
					return;
				}
				//
				_pageState.CurrentListIndex = 0;
				if (!RefreshDiary())
				{
					AppLog.LogMessage(AppLog.LogMT.Error, "ChangeViewMode", GetLastError());
					return;
				}
			}
			catch (Exception ex)
			{
				AppLog.LogException("ChangeViewMode", ex);
			}
		} // ChangeViewMode

		/// <summary>
		/// Sets the back button and title for the current level. At level 0 the back button is
		/// hidden and the title is the diary name. At level 1 the back text is "&lt; " plus the
		/// back-to prefix and the title is the selected date or project. At level 2 the back text
		/// shows the selected date and the title is the project or "project-worktype". An unknown
		/// level shows "Error".
		/// </summary>
		private bool UpdateLevelArea()
		{
			try
			{
				string backButtonText;
				string levelText;
				//
				string topLevelDesc = Resources.GetString(Resource.String.SScreenTitleDiary);
				string backToText = Resources.GetString(Resource.String.SBackToPrefix);
				//
				ViewStates levelAreaVisibility;
				switch (_pageState.CurrentListIndex)
				{
					case 0:
						{
							levelAreaVisibility = ViewStates.Gone;
							backButtonText = "";
							levelText = topLevelDesc;
							break;
						}
					//
					case 1:
						{
							levelAreaVisibility = ViewStates.Visible;
							backButtonText = "< " + backToText;
							switch (Glob.BusLogic.iJob2Settings.userPreferences.DiaryViewMode)
							{
								case DiaryViewMode.DateJobsPNsPNWTs:
								case DiaryViewMode.DatePNsPNWTsJobs:
								case DiaryViewMode.PNPNWTsDateJobs:
									levelText = _pageState.SelectedDate.ToShortDateString();
									break;

								case DiaryViewMode.PNDateJobsPNWTs:
									levelText = _pageState.SelectedProjectNo;
									break;
								//
								default:
									levelText = "Error";
									break;
							}
							break;
						}
					//
					case 2:
						{
							levelAreaVisibility = ViewStates.Visible;
							backButtonText = "< " + _pageState.SelectedDate.ToShortDateString();
							switch (Glob.BusLogic.iJob2Settings.userPreferences.DiaryViewMode)
							{
								case DiaryViewMode.DatePNsPNWTsJobs:
									levelText = _pageState.SelectedProjectNo;
									break;

								case DiaryViewMode.PNPNWTsDateJobs:
									levelText = String.Format("{0}-{1}", _pageState.SelectedProjectNo, _pageState.SelectedWorkType);
									break;
								//
								default:
									levelText = "Error";
									break;
							}
							break;
						}
					//
					default:
						{
							levelAreaVisibility = ViewStates.Visible;
							backButtonText = "Error";
							levelText = "Error";
							break;
						}
				} // switch
				//
				Button navigateBackButton = FindViewById<Button>(Resource.Id.NavigateBackButton);
				navigateBackButton.Visibility = levelAreaVisibility;
				navigateBackButton.Text = backButtonText;
				navigateBackButton.Dispose();
				//
				TextView levelTextView = FindViewById<TextView>(Resource.Id.LevelTextView);
				levelTextView.Text = levelText;
				levelTextView.Dispose();
				//
				return true; // Success
			}
			catch (Exception ex)
			{
				return Failure("UpdateLevelArea", ex);
			}
		} // UpdateLevelArea

		/// <summary>
		/// Shows or hides the unsent-jobs bar. A count of 0 hides it, 1 uses the singular string
		/// and anything else uses the plural, filled with the count. For example, 3 unsent jobs
		/// format the plural message with "3".
		/// </summary>
		private bool UpdateUnsentArea()
		{
			try
			{
				int numUnsent = 0;
				//
				LinearLayout unsentLayout = FindViewById<LinearLayout>(Resource.Id.UnsentLayout);
				//
				if (!Glob.BusLogic.GetNumberOfUnsentJobs(ref numUnsent))
				{
					return Failure("UpdateUnsentArea", Glob.BusLogic.GetLastError());
				}
				//
				if (numUnsent == 0)
				{
					unsentLayout.Visibility = ViewStates.Gone;
					unsentLayout.Dispose();
					return true;
				}

				int resId;
				//
				if (numUnsent == 1)
				{
					resId = Resource.String.SUnsentMessage;
				}
				else
				{
					resId = Resource.String.SUnsentMessagePlural;
				}
				//
				_tvUnsent.Text = String.Format(Resources.GetString(resId), numUnsent.ToString());
				//
				unsentLayout.Visibility = ViewStates.Visible;
				unsentLayout.Dispose();
				//
				return true; // Success
			}
			catch (Exception ex)
			{
				return Failure("UpdateUnsentArea", ex);
			}
		} // UpdateUnsentArea

		private void ShowLevel(int levelIndex0)
		{
			try
			{
				// The comparison runs before the negative clamp, and values above 2 are not
				// clamped; RetrieveDiaryEntries rejects those.
				if (_pageState.CurrentListIndex == levelIndex0) return; // No need to do anything.
				// Ensure that levelIndex0 is >= 0.
				if (levelIndex0 < 0) levelIndex0 = 0;
				//
				_pageState.CurrentListIndex = levelIndex0;
				if (!RefreshDiary())
				{
					AppLog.LogMessage(AppLog.LogMT.Error, "ShowLevel", GetLastError());
					return;
				}
			}
			catch (Exception ex)
			{
				AppLog.LogException("ShowLevel", ex);
			}
		} // ShowLevel

		private void HandleToolbarButtonPress(ToolbarButtonName toolbarButtonName)
		{
			try
			{
				// Only Contents, JobMenu and Next act here. Next opens job info or the first job
				// detail, depending on the showJobInfo setting.
				switch (toolbarButtonName)
				{
					case ToolbarButtonName.MainMenu:
						// See LoadMainMenuList for implementation.
						break;

					case ToolbarButtonName.Previous:
						// We are already on diary screen, so there is nothing to do here.
						break;

					case ToolbarButtonName.Contents:
						GoToContents();
						break;

					case ToolbarButtonName.JobMenu:
						GoToJobMenu();
						break;

					case ToolbarButtonName.Next:
						if (Glob.BusLogic.iJob2Settings.showJobInfo)
						{
							GoToJobInfo();
						}
						else
						{
							GoToFirstJobDetail();
						}
						break;

					default:
						{
							AppLog.LogMessage(AppLog.LogMT.Error, "HandleToolbarButtonPress", "Unhandled case '" + toolbarButtonName.ToString() + "'");
							return;
						}
				} // switch
			}
			catch (Exception ex)
			{
				AppLog.LogException("HandleToolbarButtonPress", ex);
			}
		} // HandleToolbarButtonPress

		/// <summary>
		/// A load error is logged but does not stop the method. A null header ends it quietly.
		/// Otherwise RefreshDiary moves the diary to that job's list and highlights it.
		/// </summary>
		private void SelectFirstUnsentJob()
		{
			try
			{
				JobHeader jobHeader = null;
				//
				if (!Glob.BusLogic.LoadFirstUnsentJobHeader(ref jobHeader))
				{
					AppLog.LogMessage(AppLog.LogMT.Error, "SelectFirstUnsentJob", Glob.BusLogic.GetLastError());
				}
				//
				if (jobHeader == null) return; // Just return without error.  This can occur if the user
											   // force-closed the iJob App just as it was sending a message.
											   // Now, simply send the user back to the diary screen.
				if (!RefreshDiary(jobHeader))
				{
					AppLog.LogMessage(AppLog.LogMT.Error, "SelectFirstUnsentJob", GetLastError());
					return;
				}
			}
			catch (Exception ex)
			{
				AppLog.LogException("SelectFirstUnsentJob", ex);
			}
		} // SelectFirstUnsentJob

		/// <summary>
		/// Moves _pageState to the job-list level that contains jobHeader: level 1 for the
		/// two-level modes and level 2 for the three-level modes. It also fills every selection
		/// that RetrieveDiaryEntries reads at that level. SelectedJobCode is set afterwards by
		/// RefreshDiary.
		/// </summary>
		private bool SetPageStateForSpecificJob(JobHeader jobHeader)
		{
			try
			{
				switch (Glob.BusLogic.iJob2Settings.userPreferences.DiaryViewMode)
				{
					case DiaryViewMode.DateJobsPNsPNWTs:
						_pageState.CurrentListIndex = 1;
						_pageState.SelectedDate = jobHeader.GetProposedDate();
						break;

					case DiaryViewMode.PNDateJobsPNWTs:
						_pageState.CurrentListIndex = 1;
						_pageState.SelectedProjectNo = jobHeader.GetProjectNo();
						break;

					case DiaryViewMode.DatePNsPNWTsJobs:
						_pageState.CurrentListIndex = 2;
						_pageState.SelectedDate = jobHeader.GetProposedDate();
						_pageState.SelectedProjectNo = jobHeader.GetProjectNo();
						break;

					case DiaryViewMode.PNPNWTsDateJobs:
						_pageState.CurrentListIndex = 2;
						_pageState.SelectedDate = jobHeader.GetProposedDate();
						_pageState.SelectedProjectNo = jobHeader.GetProjectNo();
						_pageState.SelectedWorkType = jobHeader.GetWorkType();
						break;

					default:
						return Failure("SetPageStateForSpecificJob", "Unhandled case '" + Glob.BusLogic.iJob2Settings.userPreferences.DiaryViewMode.ToString() + "'");
				}
				//
				return true; // Success
			}
			catch (Exception ex)
			{
				return Failure("SetPageStateForSpecificJob", ex);
			}
		} // SetPageStateForSpecificJob

		private void ShowPreviousLevel()
		{
			try
			{
				// At level 0 there is nothing to go back to, so the back button does nothing.
				if (_pageState.CurrentListIndex > 0)
				{
					ShowLevel(_pageState.CurrentListIndex - 1);
				}
			}
			catch (Exception ex)
			{
				AppLog.LogException("ShowPreviousLevel", ex);
			}
		} // ShowPreviousLevel

		/// <summary>
		/// Requires a selected job, and passes its code in the "JobCode" extra to the contents
		/// screen before finishing the diary.
		/// </summary>
		private void GoToContents()
		{
			try
			{
				object selectedItemTagInfo = null;
				if (!CheckNavigateAway(true, out selectedItemTagInfo)) return;
				//
				string jobCode = (string)selectedItemTagInfo;
				//
				Intent intent = new Intent(this, typeof(ActivityContents));
				intent.PutExtra("JobCode", jobCode);
				StartActivity(intent);
				Finish();
			}
			catch (Exception ex)
			{
				AppLog.LogException("GoToContents", ex);
			}
		} // GoToContents

		private void GoToJobInfo()
		{
			try
			{
				object selectedItemTagInfo = null;
				if (!CheckNavigateAway(true, out selectedItemTagInfo)) return;
				//
				string jobCode = (string)selectedItemTagInfo;
				//
				Intent intent = new Intent(this, typeof(ActivityJobInfo));
				intent.PutExtra("JobCode", jobCode);
				StartActivity(intent);
				Finish();
			}
			catch (Exception ex)
			{
				AppLog.LogException("GoToJobInfo", ex);
			}
		} // GoToJobInfo

		/// <summary>
		/// Does not call CheckNavigateAway, because the menu opens over the diary. Without a
		/// selected row the job code is null. LoadJobMenu suspends message processing and the menu
		/// is shown only if that succeeds; CloseJobMenu resumes processing.
		/// </summary>
		private void GoToJobMenu()
		{
			try
			{
				object selectedItemTagInfo = null;
				if (SelectedIndex >= 0)
				{
					selectedItemTagInfo = SelectedListItem.Tag;
				}
				//
				string jobCode = (string)selectedItemTagInfo;
				//
				if (LoadJobMenu())
				{
					SetUpJobMenu(jobCode, true);
					//
					JobMenu.Show();
				}
			}
			catch (Exception ex)
			{
				AppLog.LogException("GoToJobMenu", ex);
			}
		} // GoToJobMenu

		private void GoToFirstJobDetail()
		{
			try
			{
				object selectedItemTagInfo = null;
				if (!CheckNavigateAway(true, out selectedItemTagInfo)) return;
				//
				string jobCode = (string)selectedItemTagInfo;
				//
				Intent intent = new Intent(this, typeof(ActivityJobDetail));
				intent.PutExtra("JobCode", jobCode);
				intent.PutExtra("JobDetailIndex", -1);
				StartActivity(intent);
				Finish();
			}
			catch (Exception ex)
			{
				AppLog.LogException("GoToFirstJobDetail", ex);
			}
		} // GoToFirstJobDetail

		/// <summary>
		/// The single gate for leaving the diary. The steps run in order: the selection check,
		/// suspending incoming message processing (which fails while processing is running, so the
		/// user is asked to wait), detaching the four IMS handlers, stopping the timer, reading the
		/// selected Tag and saving _pageState for the next diary. A false return before the suspend
		/// leaves everything unchanged. After a true return, processing stays suspended until some
		/// caller resumes it.
		/// </summary>
		private bool CheckNavigateAway(bool jobMustBeSelected, out object selectedItemTagInfo)
		{
			selectedItemTagInfo = null;  // To make the compile smile
			if (jobMustBeSelected && SelectedIndex < 0)
			{
				UI.ShowToast(this, Resources.GetString(Resource.String.SSelectJobMessage));
				return false;
			}

			if (!Glob.BusLogic.IMS.DisableIncomingMessageProcessing())
			{
				UI.ShowToast(this, Resources.GetString(Resource.String.SWaitForMessageProcessingToCompleteMessage));
				return false;
			}

			Glob.BusLogic.IMS.IMSDataChangedEventHandler -= new IMSDataChangedEventHandler(IMSDataChanged);
			Glob.BusLogic.IMS.IMSProcessIncomingStartedEventHandler -= new IMSProcessingMessagesStartedEventHandler(IMSMessageProcessingStarted);
			Glob.BusLogic.IMS.IMSSingleMessageProcessedEventHandler -= new IMSSingleMessageProcessedEventHandler(IMSSingleMessageProcessed);
			Glob.BusLogic.IMS.IMSProcessIncomingFinishedEventHandler -= new IMSProcessingMessagesEventHandler(IMSMessageProcessingFinished);
			//
			StopHousekeepingTimer();
			//
			if (SelectedIndex >= 0)
			{
				selectedItemTagInfo = SelectedListItem.Tag; // This is job code.
			}
			//
			Glob.GData.SavedDiaryPageState = _pageState;
			//
			return true;
		}

		/// <summary>
		/// Returns the adapter's marked position, or -1 when it falls outside 0 to Count-1. For
		/// example, a stored position of 5 with 3 rows gives -1.
		/// </summary>
		private int SelectedIndex
		{
			get
			{
				SelectedAdapter selectedAdapter = (SelectedAdapter)_lvDiary.Adapter;
				int selectedIndex = selectedAdapter.GetSelectedPosition();
				//
				if ((selectedIndex < 0) || (selectedIndex >= selectedAdapter.Count)) return -1;
				//
				return selectedIndex;
			}
		} // SelectedIndex

		/// <summary>
		/// Returns null when nothing is selected, so callers check SelectedIndex first before
		/// reading Tag.
		/// </summary>
		private ListItemData SelectedListItem
		{
			get
			{
				int selectedIndex = SelectedIndex;
				// -1 means there is nothing selected.  Return null for this case.
				if (selectedIndex < 0) return null;
				//
				SelectedAdapter selectedAdapter = (SelectedAdapter)_lvDiary.Adapter;
				return selectedAdapter.GetItemAt(selectedIndex);
			}
		} // SelectedListItem

		/// <summary>
		/// Creates the timer once, unarmed, then arms it with Change. Calling this again only
		/// re-arms the existing timer, which the housekeeping callback relies on after each run.
		/// </summary>
		private void StartHousekeepingTimer()
		{
			if (_housekeepingTimer == null)
			{
				System.Threading.TimerCallback timerCallBack = new System.Threading.TimerCallback(HousekeepingTimerEventProcessor);
				_housekeepingTimer = new System.Threading.Timer(timerCallBack);
			}
			//
			_housekeepingTimer.Change(HousekeepingPollInterval, HousekeepingPollInterval);
		} // StartHousekeepingTimer

		private void StopHousekeepingTimer()
		{
			if (_housekeepingTimer != null)
			{
				// -1 is Timeout.Infinite for both the delay and the period, so the timer is
				// disabled but not disposed and can be re-armed later.
				_housekeepingTimer.Change(-1, -1);
			}
		} // StopHousekeepingTimer

		/// <summary>
		/// Runs on a thread-pool thread on every tick and does nothing until BusLogic reports that
		/// housekeeping is due. The timer is paused during the work so further ticks do not start
		/// another run. After a failure it is not re-armed, so polling stays off until
		/// StartHousekeepingTimer is called again.
		/// </summary>
		private void HousekeepingTimerEventProcessor(object stateInfo)
		{
			try
			{
				if (!Glob.BusLogic.ReadyToRunHousekeeping()) return;
				//
				StopHousekeepingTimer();
				//
				if (!PerformHousekeeping())
				{
					AppLog.LogMessage(AppLog.LogMT.Error, "HousekeepingTimerEventProcessor", GetLastError());
					return;
				}
				//
				StartHousekeepingTimer();
			}
			catch (Exception ex)
			{
				AppLog.LogException("HousekeepingTimerEventProcessor", ex);
			}
		} // HousekeepingTimerEventProcessor

		/// <summary>
		/// Runs on the timer thread in two reported steps (Max is 2): database housekeeping, then
		/// log truncation. It then schedules the next run housekeepingInterval days from now, for
		/// example 7 days, stores that as "NextHousekeepingTime", and refreshes the diary on the UI
		/// thread. Every exit path dismisses the progress dialog.
		/// </summary>
		private bool PerformHousekeeping()
		{
			try
			{
				//
				// Check each piece of data and delete if necessary!
				RunOnUiThread(() =>
				{
					_progressDialog.SetTitle(Resources.GetString(Resource.String.STitleBackgroundTask));
					_progressDialog.SetMessage(Resources.GetString(Resource.String.SCheckingDatabaseIntegrityMessage));
					_progressDialog.Progress = 0;
					_progressDialog.Max = 2;
					_progressDialog.Show();
				});
				//
				if (!Glob.BusLogic.PerformHousekeeping())
				{
					DismissProgressDialogFromUIThread();
					return Failure("PerformHousekeeping", Glob.BusLogic.GetLastError());
				}
				//
				RunOnUiThread(() =>
				{
					_progressDialog.SetMessage(Resources.GetString(Resource.String.STruncatingLogfileMessage));
					// Moves the bar from 0 to 1 of 2 once database housekeeping has finished.
					_progressDialog.Progress = _progressDialog.Progress + 1;
				});
				//
				AppLog.TruncateLogFile();
				//
				Glob.BusLogic.iJob2Settings.nextHousekeepingTime = DateTime.Now.AddDays(Glob.BusLogic.iJob2Settings.housekeepingInterval);
				//
				if (!Glob.BusLogic.UpdateMainSetting("NextHousekeepingTime", Glob.BusLogic.iJob2Settings.nextHousekeepingTime))
				{
					DismissProgressDialogFromUIThread();
					return Failure("PerformHousekeeping", Glob.BusLogic.GetLastError());
				}
				//
				AppLog.LogMessage(AppLog.LogMT.Info, "Housekeeping finished.  Next HK will be at " + Glob.BusLogic.iJob2Settings.nextHousekeepingTime.ToShortDateString() + " " + Glob.BusLogic.iJob2Settings.nextHousekeepingTime.ToLongTimeString());
				//
				RunOnUiThread(() =>
				{
					if (!RefreshDiary())
					{
						AppLog.LogMessage(AppLog.LogMT.Error, GetLastError());
					}
				});
				//
				DismissProgressDialogFromUIThread();
				//
				return true; // Success
			}
			catch (Exception ex)
			{
				DismissProgressDialogFromUIThread();
				return Failure("PerformHousekeeping", ex);
			}
		} // PerformHousekeeping

		/// <summary>
		/// Dismiss touches a view, so it is posted to the UI thread. That makes this method
		/// callable from the timer thread.
		/// </summary>
		private void DismissProgressDialogFromUIThread()
		{
			RunOnUiThread(() =>
			{
				_progressDialog.Dismiss();
			});
		} // DismissProgressDialogFromUIThread

		/// <summary>
		/// Builds the header list from the criteria; for SingleJob it loads the one header by job
		/// code. BusLogic reports a failed call separately from a refused delete. A refusal shows
		/// its reason and keeps the highlight, while success clears SelectedJobCode. The list is
		/// refreshed in both cases.
		/// </summary>
		private bool DeleteJobs(DeleteJobRangeType deleteJobRangeType, object deleteCriteria)
		{
			try
			{
				bool wasSuccessful;
				string reason;
				JobHeader jobHeader;
				List<JobHeader> jobHeaders = null;
				//
				jobHeader = null;  // To make compiler smile
				jobHeaders = new List<JobHeader>();
				switch (deleteJobRangeType)
				{
					case DeleteJobRangeType.SingleJob:
						string jobCode = (string)deleteCriteria;
						// Load the single JobHeader
						if (!Glob.BusLogic.LoadJobHeader(jobCode, ref jobHeader))
						{
							return Failure("DeleteJobs", Glob.BusLogic.GetLastError());
						}
						jobHeaders.Add(jobHeader);
						break;
				} // switch
				//
				wasSuccessful = false;
				reason = "";
				if (!Glob.BusLogic.DeleteJobs(jobHeaders, ref wasSuccessful, ref reason))
				{
					return Failure("DeleteJobs", Glob.BusLogic.GetLastError());
				}
				if (!wasSuccessful)
				{
					UI.ShowMessageBox(this, UI.MessageBoxTitle.Information, reason);
				}
				else
				{
					_pageState.SelectedJobCode = string.Empty;
				}
				//
				if (!RefreshDiary())
				{
					return Failure("DeleteJobs", GetLastError());
				}
				//
				return true; // Success
			}
			catch (Exception ex)
			{
				return Failure("DeleteJobs", ex);
			}
		} // DeleteJobs

		/// <summary>
		/// Goes through CheckNavigateAway without requiring a selection, because the job code
		/// arrives as abortJobCriteria. It then opens the abort screen with that code and finishes
		/// the diary.
		/// </summary>
		private bool AbortJob(object abortJobCriteria)
		{
			try
			{
				object selectedListItemInfo = null;
				if (!CheckNavigateAway(false, out selectedListItemInfo))
				{
					DiaryEnableProcessing(); // This is required here, because we don't call this after the user says 'Yes' to 'Abort Job?'
					return true;
				}
				//
				Intent intent = new Intent(this, typeof(ActivityAbortJob));
				intent.PutExtra("JobCode", (string)abortJobCriteria);
				StartActivity(intent);
				Finish();
				return true; // Success
			}
			catch (Exception ex)
			{
				return Failure("AbortJob", ex);
			}
		} // AbortJob

		protected override void OnSaveInstanceState(Bundle bundle)
		{
			// The base state is saved first; the page state is then added under its own keys,
			// which OnRestoreUIState reads back.
			base.OnSaveInstanceState(bundle);
			//
			SaveUIState(_pageState, ref bundle);
		} // OnSaveInstanceState

		private void SaveUIState(PageState pageState, ref Bundle bundle)
		{
			bundle.PutInt("CurrentListIndex", pageState.CurrentListIndex);
			// A DateTime is stored as its Ticks. Its Kind is not saved, so the restored value has
			// DateTimeKind.Unspecified.
			bundle.PutLong("SelectedDate", pageState.SelectedDate.Ticks);
			bundle.PutString("SelectedProjectNo", pageState.SelectedProjectNo);
			bundle.PutString("SelectedWorkType", pageState.SelectedWorkType);
			bundle.PutString("SelectedJobCode", pageState.SelectedJobCode);
		} // SaveUIState

		/// <summary>
		/// Always starts from an empty PageState. A non-null bundle fills it and sets the flag that
		/// stops OnBackgroundLoadFinished from replacing it. The jobCode argument is not changed.
		/// </summary>
		protected override bool OnRestoreUIState(Bundle bundle, ref string jobCode)
		{
			try
			{
				_pageState = new PageState();
				//
				if (bundle != null)
				{
					_pageState.CurrentListIndex = bundle.GetInt("CurrentListIndex");
					_pageState.SelectedDate = new DateTime(bundle.GetLong("SelectedDate"));
					_pageState.SelectedProjectNo = bundle.GetString("SelectedProjectNo");
					_pageState.SelectedWorkType = bundle.GetString("SelectedWorkType");
					_pageState.SelectedJobCode = bundle.GetString("SelectedJobCode");
					_restoredFromOSTermination = true;
				}
				//
				return true;
			}
			catch (Exception ex)
			{
				return Failure("OnRestoreUIState", ex);
			}
		} // OnRestoreUIState;

		// First line of defense in navigation management.  Ensures IMS processing is suspended before allowing
		// user to go to new page.
		protected override void OnMenuItemClick(object sender, MenuClickEventArgs e)
		{
			try
			{
				// Only the Diary and Dashboard items go through CheckNavigateAway here. Other
				// items go straight to the base handler.
				switch (e.MenuItemType)
				{
					case DialogMenuItemType.Diary:
					case DialogMenuItemType.Dashboard:
						object selectedItemTagInfo = null;
						//
						if (!CheckNavigateAway(false, out selectedItemTagInfo)) return; //Immediate return
						break;
				}
				//
				// Still here?  OK, just call base.  Assume everything is okay.
				base.OnMenuItemClick(sender, e);
			}
			catch (Exception ex)
			{
				AppLog.LogException("OnMenuItemClick", ex);
			}
		} // OnMenuItemClick

		/// <summary>
		/// Opens the action list for the selected job. It passes the job code, this screen as the
		/// previous activity, summary mode off and a detail index, then finishes the diary.
		/// </summary>
		protected override void ViewActions()
		{
			string section = "ViewActions";
			//
			try
			{
				object selectedListItemInfo = null;
				if (!CheckNavigateAway(true, out selectedListItemInfo))
				{
					DiaryEnableProcessing();
					return;
				}
				//
				string selectedJobCode = (string)selectedListItemInfo;
				//
				Intent intent = new Intent(this, typeof(ActivityJobActionList));
				intent.PutExtra("JobCode", selectedJobCode);
				intent.PutExtra("PreviousActivity", (int)UI.AppActivity.Diary);
				intent.PutExtra("JobActionSummaryMode", false);
				intent.PutExtra("JobDetailIndex", -1);
				StartActivity(intent);
				Finish();
			}
			catch (Exception ex)
			{
				AppLog.LogException(section, ex);
			}
		} // ViewActions

		/// <summary>
		/// Saves the range type and the selected job code in fields and asks for confirmation. The
		/// delete itself happens later in DeleteJobsCallback, and only if the answer is not No.
		/// </summary>
		protected override bool DeleteJobRequested()
		{
			string section = "DeleteJobRequested";
			// 
			try
			{
				if (SelectedIndex < 0)
				{
					UI.ShowToast(this, Resources.GetString(Resource.String.SSelectJobMessage));
					return false; // Failure
				}
				//
				_deleteJobRangeType = DeleteJobRangeType.SingleJob;
				_deleteJobInfo = SelectedListItem.Tag;
				//
				UI.ShowMessageBox(this, UI.MessageBoxTitle.Confirmation, Resources.GetString(Resource.String.SDeleteJobQuestion), UI.MessageBoxButtons.YesNo, DeleteJobsCallback);
				//
				return true; // Success
			}
			catch (Exception ex)
			{
				AppLog.LogMessage(AppLog.LogMT.Error, section, ex.ToString());
				UI.ShowInternalErrorMessageBox(this);
				return false;
			}
		} // DeleteJobRequested

		/// <summary>
		/// Checks, in order, that a job is selected, that abort reasons exist, and that BusLogic
		/// allows the change to Aborted. A disallowed change shows BusLogic's message and still
		/// returns true. A failed AbortJob is logged and shown as an internal error.
		/// </summary>
		protected override bool AbortJobRequested()
		{
			string section = "AbortJobRequested";
			//
			// So far, we only support AbortReasons, so we check for their presence before allowing the user to abort.
			//
			try
			{
				if (SelectedIndex < 0)
				{
					UI.ShowToast(this, Resources.GetString(Resource.String.SSelectJobMessage));
					return false; // Failure
				}

				List<SimpleListItem> listItems = null;
				if (!Glob.BusLogic.LoadBasicListItems(BasicList.BasicListType.AbortReason, ref listItems))
				{
					return Failure(section, Glob.BusLogic.GetLastError());
				}
				if (listItems.Count <= 0)
				{
					UI.ShowToast(this, Resources.GetString(Resource.String.SNoAbortReasonsFoundMessage));
					return false;
				}

				//
				_abortJobInfo = SelectedListItem.Tag;

				//Need to check whether status change is allowed
				bool isStatusChangeAllowed = false;
				string statusChangeError = "";

				if (!Glob.BusLogic.IsJobStatusChangeAllowed((string)_abortJobInfo, JobHeader.JobStatus.Aborted, ref isStatusChangeAllowed, ref statusChangeError))
				{
					return Failure(section, Glob.BusLogic.GetLastError());
				}

				if (!isStatusChangeAllowed)
				{
					UI.ShowMessageBox(this, UI.MessageBoxTitle.Information, statusChangeError);
					return true;
				}


				if (!AbortJob(_abortJobInfo))
				{
					AppLog.LogMessage(AppLog.LogMT.Error, GetLastError());
					UI.ShowInternalErrorMessageBox(this);
				}
				//
				return true; // Success
			}
			catch (Exception ex)
			{
				AppLog.LogMessage(AppLog.LogMT.Error, section, ex.ToString());
				UI.ShowInternalErrorMessageBox(this);
				return false; // Failure
			}
		} // AbortJobRequested

		protected override void OnNewJobMenuListItemClick(object sender, Android.Widget.AdapterView.ItemClickEventArgs e)
		{
			//
			RunOnUiThread(() =>
			{

				// The new-job menu is dismissed before the navigation check, so it is closed even
				// if CheckNavigateAway then keeps the user on the diary.
				NewJobMenu.Dismiss();

				NewJobMenuItem selectedItem = NewJobMenuItems[e.Position];

				// OK, let's go to another activity now.
				object selectedItemTagInfo = null;
				if (!CheckNavigateAway(false, out selectedItemTagInfo)) return; //Immediate Return
				//
				CreateNewJobAndGoToDetail(selectedItem.JobTemplateCode);
			});
		} // OnNewJobMenuListItemClick

		protected override bool OnLeavingDiaryScreen()
		{
			object selectedItemTagInfo = null;
			// A false return keeps the user on the diary, either because no job is selected or
			// because messages are still being processed.
			if (!CheckNavigateAway(false, out selectedItemTagInfo)) return false; // Immediate Return
			return true;
		} // OnLeavingDiaryScreen

		protected override void DiaryEnableProcessing()
		{
			string section = "DiaryEnableProcessing";
			// Resumes incoming message processing after a menu closes or a navigation is
			// cancelled; a failure is only logged.
			if (!Glob.BusLogic.IMS.EnableIncomingMessageProcessing())
			{
				AppLog.LogMessage(AppLog.LogMT.Error, section, GetLastError());
			}
		} // DiaryEnableProcessing

		protected bool DiaryDisableProcessing()
		{
			// Tells the user to wait when processing cannot be suspended. Callers open their menu
			// only when this returns true.
			if (!Glob.BusLogic.IMS.DisableIncomingMessageProcessing())
			{
				UI.ShowToast(this, Resources.GetString(Resource.String.SWaitForMessageProcessingToCompleteMessage));
				return false;
			}
			else
			{
				return true;
			}
		} // DiaryDisableProcessing

		// Suspends incoming message processing while the main menu is shown.
		protected override bool LoadMainMenu()
		{
			return DiaryDisableProcessing();
		} // LoadMainMenu

		//
		protected override bool LoadJobMenu()
		{
			// The job menu opens only when incoming message processing has been suspended;
			// CloseJobMenu resumes it.
			return DiaryDisableProcessing();
		} // LoadJobMenu

		// Closes the main menu and resumes incoming message processing.
		protected override void CloseMainMenu()
		{
			MainMenu.Dismiss();
			DiaryEnableProcessing();
		} // CloseMainMenu

		//
		protected override void CloseJobMenu()
		{
			// The job menu is disposed on close, and GoToJobMenu sets it up again before each
			// show.
			JobMenu.Dismiss();
			JobMenu.Dispose();
			DiaryEnableProcessing();
		} // CloseJobMenu

		//
		protected override void CloseNewJobMenu()
		{
			NewJobMenu.Dismiss();
			NewJobMenu.Dispose();
			DiaryEnableProcessing();
		} // CloseNewJobMenu

		private void NavigateBackButtonClick(object sender, EventArgs e)
		{
			ShowPreviousLevel();
		} // NavigateBackButtonClick

		private void ChangeModeButtonClick(object sender, EventArgs e)
		{
			ChangeViewMode();
		} // ChangeModeButtonClick

		// When the user presses a toolbar button, handle gracefully depending
		// on where we are in the app.  For instance, if they are at the diary screen,
		// they can go out to contents, job, or settings pages.
		private void ToolbarButtonClick(object sender, ToolbarClickEventArgs e)
		{
			HandleToolbarButtonPress(e.ToolbarButton);
		} // ToolbarButtonClick

		private void DiaryListView_ItemClick(object sender, ListItemClickEventArgs args)
		{
			ListItemSelected(args.Position);
		} // DiaryListView_ItemClick

		private void UnsentJobsTextView_Click(object sender, EventArgs args)
		{
			SelectFirstUnsentJob();
		} // UnsentJobsTextView_Click

		/// <summary>
		/// IMS events may not arrive on the UI thread, so the list is rebuilt through RunOnUiThread
		/// after incoming data changes.
		/// </summary>
		private void IMSDataChanged(object sender, IMSDataChangedEventArgs e)
		{
			RunOnUiThread(() =>
			{
				if (!RefreshDiary())
				{
					AppLog.LogMessage(AppLog.LogMT.Error, GetLastError());
				}
			});
		} // IMSDataChanged

		private void IMSMessageProcessingStarted(object sender, IMSProcessingMessagesStartedEventArgs e)
		{
			RunOnUiThread(() =>
			{
				_progressDialog.SetTitle(Resources.GetString(Resource.String.SMessageSendTypeIncoming));
				// Shows message set 1 of the total before any single-message event arrives. Max is
				// set to 100 until IMSSingleMessageProcessed replaces it with the size of the
				// current set.
				_progressDialog.SetMessage(String.Format(Resources.GetString(Resource.String.SMessageProcessingXOfYMessage), 1, e.TotalMessageSets));
				_progressDialog.Progress = 0;
				_progressDialog.Max = 100;
				_progressDialog.Show();
			});
		} // IMSMessageProcessingStarted

		private void IMSSingleMessageProcessed(object sender, IMSSingleMessageProcessedEventArgs e)
		{
			RunOnUiThread(() =>
			{
				_progressDialog.SetMessage(String.Format(Resources.GetString(Resource.String.SMessageProcessingXOfYMessage), e.CurrentMessageSet, e.TotalMessageSets));
				// The bar tracks messages within the current set. For example, set 2 of 3 holding
				// 10 messages, at message 4, shows "2 of 3" with the bar at 4 of 10.
				_progressDialog.Max = e.TotalMessagesInSet;
				_progressDialog.Progress = e.CurrentMessageInSet;
			});
		} // IMSSingleMessageProcessed

		private void IMSMessageProcessingFinished(object sender, EventArgs e)
		{
			RunOnUiThread(() =>
			{
				_progressDialog.Dismiss();
			});
		} // IMSMessageProcessingFinished

		private void DeleteJobsCallback(object o, DialogClickEventArgs args)
		{
			// Only an explicit No cancels. Any other button result goes ahead with the delete
			// stored by DeleteJobRequested.
			if (args.Which == (int)UI.DialogResult.No) return;
			//
			if (!DeleteJobs(_deleteJobRangeType, _deleteJobInfo))
			{
				AppLog.LogMessage(AppLog.LogMT.Error, GetLastError());
				UI.ShowInternalErrorMessageBox(this);
			}
		} // DeleteJobsCallback

	} // ActivityDiary
} // Origin.iJob2
