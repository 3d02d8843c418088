/*
 * Shows a job's actions as a tappable list and lets the user switch between open-only and all
 * actions. Restored page state supplies the job code. GetJobActionSummaries loads the full summary
 * list in the background, and RefreshJobActionList then filters it into the adapter each time the
 * mode changes. Tapping a row opens that action. Previous goes back to whichever screen is
 * recorded in the page state. Either way this screen finishes once the next one starts.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Context = Android.Content.Context;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Content.PM;

namespace Origin.iJob2
{
	[Activity(ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
	public class ActivityJobActionList : iJobActivity
	{
		/// <summary>
		/// Everything needed to rebuild this screen and to route back from it. SaveUIState writes
		/// it to the bundle and OnRestoreUIState reads it back under the same keys.
		/// </summary>
		public struct PageState
		{
			/// <summary>
			/// Not used on this screen itself; it is only carried along to the JobDetail screen and
			/// the action screen.
			/// </summary>
			public int JobDetailIndex;
			public bool ShowAllJobActions;
			public string JobCode;
			public UI.AppActivity PreviousActivity;
		}

		private PageState _pageState;

		private List<Origin.iJob2.Model.JobActionSummary> JobActionSummaries { get; set; }
		/// <summary>
		/// Rows in the order the adapter shows them, so a click position indexes straight into this
		/// list.
		/// </summary>
		private List<ListItemData> JobActionSummariesFiltered { get; set; }

		private ListView _lvJobActions { get; set; }

		protected override void OnCreate(Bundle bundle)
		{
			try
			{
				// The base overload is given this screen's name.
				OnCreate(bundle, "JobActionsList");

				if (!SetupScreen())
				{
					AppLog.LogMessage(AppLog.LogMT.Error, "OnCreate", GetLastError());
					StartActivity(typeof(ActivityLogViewer));
					return;
				}
			}
			catch (Exception ex)
			{
				AppLog.LogException("OnCreate", ex);
				StartActivity(typeof(ActivityLogViewer));
			}
		}

		private bool SetupScreen()
		{
			try
			{
				if (!SetupContentView(Resource.Layout.ActivityJobActionList))
				{ return Failure("SetupScreen", GetLastError()); }

				if (!SetupTextView(Resource.Id.labelJobDetailDescription, Resource.String.app_formatJobNumber))
				{ return Failure("SetupScreen", GetLastError()); }

				if (!SetupWidgets())
				{ return Failure("SetupScreen", GetLastError()); }

				// Starts in open-only mode to agree with the initial JA_ShowOpen button caption.
				// ChangeModeButtonClick decides the next mode from that caption, so the flag and
				// the caption must stay in step.
				_pageState.ShowAllJobActions = false;

				return true;
			}
			catch (Exception ex)
			{
				return Failure("SetupScreen", ex);
			}
		}

		private bool SetupWidgets()
		{
			try
			{
				_lvJobActions = FindViewById<ListView>(Resource.Id.ListViewJobActions);

				return true;
			}
			catch (Exception ex)
			{
				return Failure("SetupJobActionListWidgets", ex);
			}
		}

		protected override bool OnBackgroundLoad()
		{
			try
			{
				// JobActionSummaries stays unset until this succeeds. RefreshJobActionList
				// iterates it, so a null list would throw there and be reported through Failure.
				if (!GetJobActionSummaries())
				{ return Failure("OnBackgroundLoad", GetLastError()); }

				return true;
			}
			catch (Exception ex)
			{
				return Failure("OnBackgroundLoad", ex);
			}
		}

		protected override bool OnBackgroundLoadFinished()
		{
			try
			{
				// One button, whose caption also records the current mode; see
				// ChangeModeButtonClick.
				if (!SetupButtonArea(new string[] { this.Resources.GetText(Resource.String.JA_ShowOpen) }, new EventHandler[] { new EventHandler(this.ChangeModeButtonClick) }, false))
				{ return Failure("OnBackgroundLoadFinished", GetLastError()); }

				if (!SetupToolbar(ToolbarConfigType.Prev, new ToolbarClickHandler(this.ToolbarButtonClick)))
				{ return Failure("OnBackgroundLoadFinished", GetLastError()); }

				if (!RefreshJobActionList())
				{ return Failure("OnBackgroundLoadFinished", GetLastError()); }

				return true;
			}
			catch (Exception ex)
			{
				return Failure("OnBackgroundLoadFinished", ex);
			}
		}

		private bool GetJobActionSummaries()
		{
			try
			{
				List<Origin.iJob2.Model.JobActionSummary> summaryList = new List<Origin.iJob2.Model.JobActionSummary>();

				// Loads every action for the page's job code, whatever its status. Filtering
				// happens later, so switching modes needs no reload.
				if (!((Origin.iJob2.Model.BusLogicCore)Glob.BusLogic).LoadJobActionSummaryList(_pageState.JobCode, ref summaryList))
				{ return Failure("GetJobActionSummaries", GetLastError()); }

				JobActionSummaries = summaryList;

				return true;
			}
			catch (Exception ex)
			{
				return Failure("GetJobActionSummaries", ex);
			}
		}

		private bool RefreshJobActionList()
		{
			// Rebuilt from scratch on each call, so toggling the mode never leaves stale rows
			// behind.
			JobActionSummariesFiltered = new List<ListItemData>();

			try
			{
				foreach (Origin.iJob2.Model.JobActionSummary summaryRow in JobActionSummaries)
				{
					// Example: with two open actions and one closed one, open-only mode lists 2
					// rows and all mode lists 3. The closed row gets imgPriority2.
					if ((summaryRow.ActionStatus == Origin.iJob2.Model.JobActionSummary.JobActionStatus.Open) || ( _pageState.ShowAllJobActions))
					{
						int statusImage;

						if (summaryRow.ActionStatus == Origin.iJob2.Model.JobActionSummary.JobActionStatus.Open)
						{
							statusImage = Resource.Drawable.imgPriority1;
						}
						else
						{
							statusImage = Resource.Drawable.imgPriority2;
						}

						// The last argument, ActionReference, becomes the row Tag that the item
						// click sends to the action screen. The date is formatted with the current
						// culture's short date pattern.
						JobActionSummariesFiltered.Add(new ListItemData(statusImage, summaryRow.JobItemDescription, "Ref: " + summaryRow.ActionReference, summaryRow.Priority, summaryRow.ActionCreatedDate.ToShortDateString(), summaryRow.ActionReference));
					}
				}

				// A new adapter is built over the freshly filtered list, which keeps click
				// positions aligned with JobActionSummariesFiltered.
				SelectedAdapter objAdapter = new SelectedAdapter(this, Resource.Layout.ListViewTemplate,
																Resource.Id.XLST_ImageView1,
																Resource.Id.XLST_TextViewMain,
																Resource.Id.XLST_TextViewSubMain,
																Resource.Id.XLST_TextViewTertiaryLeft,
																Resource.Id.XLST_TextViewTertiaryRight,
																JobActionSummariesFiltered);

				objAdapter.ListItemClick = new SelectedAdapter.ListItemClickHandler(this.JobActionListListView_ItemClick);

				_lvJobActions.Adapter = objAdapter;

				return true;
			}
			catch (Exception ex)
			{
				return Failure("RefreshJobActionList", ex);
			}
		}

		private void HandleToolbarButtonPress(ToolbarButtonName toolbarButtonName)
		{
			try
			{
				Intent intent = null;

				// Only Previous is handled. For any other button, or an unknown previous screen,
				// the method logs and returns without starting or finishing anything, so the user
				// stays here.
				switch (toolbarButtonName)
				{
					case ToolbarButtonName.Previous:

						switch (_pageState.PreviousActivity)
						{
							case UI.AppActivity.Diary:
								// The diary is the only target that gets no job code.
								intent = new Intent(this, typeof(ActivityDiary));
								break;

							case UI.AppActivity.Contents:
								intent = new Intent(this, typeof(ActivityContents));
								intent.PutExtra("JobCode", _pageState.JobCode);
								break;

							case UI.AppActivity.JobDetail:
								intent = new Intent(this, typeof(ActivityJobDetail));
								intent.PutExtra("JobCode", _pageState.JobCode);
								intent.PutExtra("JobDetailIndex", _pageState.JobDetailIndex);
								break;

							case UI.AppActivity.Summary:
								intent = new Intent(this, typeof(ActivityJobSummary));
								intent.PutExtra("JobCode", _pageState.JobCode);
								break;

							case UI.AppActivity.JobInfo:
								intent = new Intent(this, typeof(ActivityJobInfo));
								intent.PutExtra("JobCode", _pageState.JobCode);
								break;

							default:
								AppLog.LogMessage(AppLog.LogMT.Error, "HandleToolbarButtonPress", "Unhandled previousActivity case '" + _pageState.PreviousActivity.ToString() + "'");
								return;

						}
						break;

					default:
						AppLog.LogMessage(AppLog.LogMT.Error, "HandleToolbarButtonPress", "Unhandled case '" + toolbarButtonName.ToString() + "'");
						return;
				}

				StartActivity(intent);
				// Closes this screen once the target is started, so Back does not return to it.
				Finish();
			}
			catch (Exception ex)
			{
				AppLog.LogException("HandleToolbarButtonPress", ex);
			}
		}

		protected override void OnSaveInstanceState(Bundle bundle)
		{
			base.OnSaveInstanceState(bundle);

			SaveUIState(_pageState, ref bundle);
		}

		private void SaveUIState(PageState pageState, ref Bundle bundle)
		{
			bundle.PutInt("JobDetailIndex", pageState.JobDetailIndex);
			bundle.PutString("JobCode", pageState.JobCode);
			// The mode is stored under the key JobActionSummaryMode, and OnRestoreUIState must
			// read that same key.
			bundle.PutBoolean("JobActionSummaryMode", pageState.ShowAllJobActions);
			// The enum travels as an int and is cast back on restore.
			bundle.PutInt("PreviousActivity", (int)pageState.PreviousActivity);
		}

		protected override bool OnRestoreUIState(Bundle bundle, ref string jobCode)
		{
			try
			{
				// Starts from defaults, so a null bundle leaves a null job code, index 0 and the
				// enum's zero value. A Bundle also returns 0, null or false for any key that is
				// absent.
				_pageState = new PageState();

				if (bundle != null)
				{
					_pageState.JobDetailIndex = bundle.GetInt("JobDetailIndex");
					_pageState.JobCode = bundle.GetString("JobCode");
					_pageState.ShowAllJobActions = bundle.GetBoolean("JobActionSummaryMode");
					_pageState.PreviousActivity = (UI.AppActivity)bundle.GetInt("PreviousActivity");
				}

				return true;
			}
			catch (Exception ex)
			{
				return Failure("OnRestoreUIState", ex);
			}
		}

		private void ChangeModeButtonClick(object sender, EventArgs e)
		{
			Button changeModeButton = (Button)sender;

			// The caption shows the current mode. If it reads JA_ShowOpen, the press switches to
			// showing every action; otherwise it switches back to open-only.
			if (changeModeButton.Text == this.Resources.GetText(Resource.String.JA_ShowOpen))
			{
				changeModeButton.Text = this.Resources.GetText(Resource.String.JA_ShowOpenAndClosed);

				_pageState.ShowAllJobActions = true;
			}
			else
			{
				changeModeButton.Text = this.Resources.GetText(Resource.String.JA_ShowOpen);

				_pageState.ShowAllJobActions = false;
			}

			// Redraws from the already loaded summaries; nothing is fetched again.
			RefreshJobActionList();
		}

		private void ToolbarButtonClick(object sender, ToolbarClickEventArgs e)
		{
			HandleToolbarButtonPress(e.ToolbarButton);
		}

		private void JobActionListListView_ItemClick(object sender, ListItemClickEventArgs args)
		{
			Intent intent = new Intent(this, typeof(ActivityJobAction));
			intent.PutExtra("JobCode", _pageState.JobCode);
			// Tag holds the ActionReference set when the row was built.
			intent.PutExtra("JobActionCode", JobActionSummariesFiltered[args.Position].Tag.ToString());
			// Opens an existing action rather than creating one.
			intent.PutExtra("NewJobAction", false);
			intent.PutExtra("PreviousActivity", (int)UI.AppActivity.JobActionList);
			// Handed back by the action, so that Previous here still leads where it did.
			intent.PutExtra("ListPreviousActivity", (int)_pageState.PreviousActivity);
			// Lets the action screen hand the index back along the same route.
			intent.PutExtra("JobDetailIndex", _pageState.JobDetailIndex);
			intent.PutExtra("NextActivity", (int)UI.AppActivity.JobActionList);

			StartActivity(intent);
			Finish();
		}
	}
}
