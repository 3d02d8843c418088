using System;
using System.Collections.Generic;
using System.Threading;
using System.Text.RegularExpressions;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Content.Res;
using Android.Text;
using Android.Text.Method;
using Android.Util;
using Android.Runtime;
using Android.Database;
using Android.Locations;
using Android.Telephony;

using Origin.GenLib;
using Origin.Controls.AndroidWidgets;
using iJ2Logic = Origin.iJob2.Model;

namespace Origin.iJob2
{
	/// <summary>
	/// Rotation and screen-size changes are declared handled here, so the activity is not recreated
	/// on them and the detail being edited stays loaded.
	/// </summary>
	[Activity (ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize, WindowSoftInputMode = SoftInput.StateHidden | SoftInput.AdjustResize)]
	public class ActivityJobDetail : iJobActivity
	{
		/// <summary>
		/// Minimal state needed to rebuild this screen; it is written to and read from the instance
		/// bundle by SaveUIState and OnRestoreUIState.
		/// </summary>
		public struct PageState
		{
			public string JobCode;
			public int CurrentDetailIndex;
		}

		ImageView		_ivNotes;
		ListView		_lvListGeneral;
		EditText		_etTextGeneral;
		LinearLayout	_llDateTime;
		EditText		_etDateGeneral;
		EditText		_etTimeGeneral;

		DatePickerDialog _datePicker;
		TimePickerDialog _timePicker;

		ImageView		_ivThumbnailPreview;
		TextView		_tvThumbnailLabel;

		TextView		_tvGPSLatitude;
		TextView		_tvGPSLongitude;
		TextView		_tvGPSAccuracy;
		TextView		_tvGPSStatus;
		CheckBox		_cbGPSConfirmNoFix;

		SketchView		_svGeneral;

		EditText		_etBarcode;
		TextView		_tvBarcodeStatus;
		CheckBox		_cbConfirmNoAutoScan;

		bool			_imageAttached = false;

		/// <summary>
		/// Index held while the deselect confirmation dialog is open, so DeselectListItemCallback
		/// knows which position to toggle.
		/// </summary>
		int				_listItemIndexToBeDeselected;

		/// <summary>
		/// When set, the detail at the index being initialised is cleared and saved before it is
		/// loaded, then the flag is reset.
		/// </summary>
		bool			_clearAnswer = false;

		// Popup purpose
		enum PopupPurpose
		{
			GeneralLabel,
			Notes,
			TitleChange,
		};

		PopupPurpose			_popupPurpose;

		Timer					_pollForGPSData;

		PageState				_pageState;

		BarcodeInfo.BarcodeJobDetailState _currentBarcodeState = BarcodeInfo.BarcodeJobDetailState.Nothing;

		Handler					_jobDetailUIUpdateHandler;
		/// <summary>
		/// Milliseconds the UI thread sleeps before leaving a single-pick list, so the new
		/// selection can be seen.
		/// </summary>
		public const int		TransitionSleepPeriod = 200;

		string					_scannedBarcode;

		// just for when cancelled from real time scan
		bool					_fromCancelledRealTimeScan;

		#region Android.App.Activity
		// Called when the activity is first created
		protected override void OnCreate (Bundle bundle)
		{
			try
			{
				// The base overload runs first; a false SetupScreen or any exception sends the
				// user to the log viewer and closes this screen.
				OnCreate (bundle, "Job Detail");

				_jobDetailUIUpdateHandler = new Handler();

				// do the UI setup stuff that only needs to be done once - no matter how many times
				// this method is called...
				if (SetupScreen() == false)
				{
					AppLog.LogMessage(AppLog.LogMT.Error, "OnCreate", GetLastError());
					StartActivity(typeof(ActivityLogViewer));
					Finish();
					return;
				}
			}
			catch (Exception ex)
			{
				AppLog.LogException("OnCreate", ex);
				StartActivity(typeof(ActivityLogViewer));
				Finish();
			}
		}

		/// <summary>
		/// Every route out of this screen goes through Finish, so the widget wrappers and the GPS
		/// timer are always disposed here.
		/// </summary>
		public override void Finish()
		{
			// do activity-related clear-up work this activity, regardless of how it gets closed....

			if (DisposeObjects() == false)
			{
				AppLog.LogMessage(AppLog.LogMT.Error, "Finish", GetLastError());
			}

			base.Finish();

		}

		bool SetupScreen()
		{
			try
			{
				if (SetupContentView(Resource.Layout.screenjobdetail) == false)
				{
					// GetLastError() already set by internal function
					return Failure("SetupScreen", GetLastError());
				}

				return true;
			}
			catch (Exception ex) { return Failure("SetupScreen", ex); }
		}

		bool SetupListWidgets()
		{
			try
			{
				// Each Setup*Widgets method looks up its views only once, guarded by a null check,
				// so later calls for other details reuse the same wrappers and handlers are not
				// attached twice.
				if (_lvListGeneral == null)
				{
					_lvListGeneral = FindViewById<ListView>(Resource.Id.detailLVList);
				}

				return true;
			}
			catch (Exception ex) { return Failure("SetupGeneralListWidgets", ex); }
		}

		bool SetupTextWidgets()
		{
			try
			{
				if (_etTextGeneral == null)
				{
					_etTextGeneral = FindViewById<EditText>(Resource.Id.detailMATextEntry);
				}

				return true;
			}
			catch (Exception ex) { return Failure("SetupTextWidgets", ex); }
		}

		bool SetupDateWidgets()
		{
			try
			{
				if (_etDateGeneral == null)
				{
					// instantiate date and time fields
					_etDateGeneral = FindViewById<EditText>(Resource.Id.detailETDate);
					_etTimeGeneral = FindViewById<EditText>(Resource.Id.detailETTime);

					// register clicks
					_etDateGeneral.Touch += new EventHandler<View.TouchEventArgs>(OnDateClicked);
					_etTimeGeneral.Touch += new EventHandler<View.TouchEventArgs>(OnTimeClicked);

					// disable soft keyboard for date entry
					_etDateGeneral.KeyListener = null;
					_etTimeGeneral.KeyListener = null;

					// get pointer to linear layout instance
					_llDateTime = FindViewById<LinearLayout>(Resource.Id.detailETDateTimeLayout);
				}

				return true;
			}
			catch (Exception ex) { return Failure("SetupDateWidgets", ex); }
		}

		bool SetupPhotoWidgets()
		{
			try
			{
				if (_ivThumbnailPreview == null)
				{
					_ivThumbnailPreview = FindViewById<ImageView>(Resource.Id.detailIVThumbnail);
					_tvThumbnailLabel = FindViewById<TextView>(Resource.Id.detailTVThumbnailLabel);
				}

				return true;
			}
			catch (Exception ex) { return Failure("SetupPhotoWidgets", ex); }
		}
			
		bool SetupGPSWidgets()
		{
			try
			{
				if (_tvGPSLatitude == null)
				{
					_tvGPSLatitude = FindViewById<TextView>(Resource.Id.detailTVGPSLatitude);
					_tvGPSLongitude = FindViewById<TextView>(Resource.Id.detailTVGPSLongitude);
					_tvGPSAccuracy = FindViewById<TextView>(Resource.Id.detailTVGPSAccuracy);
					_tvGPSStatus = FindViewById<TextView>(Resource.Id.detailTVGPSStatus);

					_cbGPSConfirmNoFix = FindViewById<CheckBox>(Resource.Id.detailCBGPSConfirmNoFix);
					_cbGPSConfirmNoFix.CheckedChange += new EventHandler<CompoundButton.CheckedChangeEventArgs>(OnGPSConfirmNoFixChanged);
				}

				return true;
			}
			catch (Exception ex) { return Failure("SetupGPSWidgets", ex); }
		}

		bool SetupBarcodeWidgets()
		{
			try
			{
				if (_tvBarcodeStatus == null)
				{
					_tvBarcodeStatus = FindViewById<TextView>(Resource.Id.detailTVConfirmNoAutoScan);
					_cbConfirmNoAutoScan = FindViewById<CheckBox>(Resource.Id.detailCBConfirmAutoScan);
					_etBarcode = FindViewById<EditText>(Resource.Id.detailETBarcode);
					_cbConfirmNoAutoScan.CheckedChange += new EventHandler<CompoundButton.CheckedChangeEventArgs>(BarcodeNoAutoScanClick);
				}

				return true;
			}
			catch (Exception ex) { return Failure("SetupBarcodeWidgets", ex); }
		}

		bool SetupSketchWidgets()
		{
			try
			{
				if (_svGeneral == null)
				{
					_svGeneral = FindViewById<SketchView>(Resource.Id.detailSVGeneral);
				}

				return true;
			}
			catch (Exception ex) { return Failure("SetupSketchWidgets", ex); }
		}
		#endregion

		#region iJobActivity (and parents) overrides
		#region -Inherited from BaseActivity-
		protected override bool OnBackgroundLoad()
		{
			try
			{ 
				return true;
			}
			catch (Exception ex) { return Failure("OnBackgroundLoad", ex); }
		}

		protected override bool OnBackgroundLoadFinished()
		{
			try
			{
				// do post-background processing stuff e.g. update UI based on background stuff

				if (SetupToolbar(ToolbarConfigType.MenusPrevNextNUContents, ToolbarButtonClick) == false)
				{
					return Failure("OnBackgroundLoadFinished", GetLastError());
				}

				// from toolbar inflated layout
				_ivNotes = FindViewById<ImageView>(Resource.Id.toolbarIVNotes);
				_ivNotes.Click += new EventHandler(NotesClick);

				// set up datacontext
				if (InitialiseJobDetail(Glob.GData.CurrentJob, _pageState.CurrentDetailIndex) == false)
				{
					return Failure("OnBackgroundLoadFinished", GetLastError());
				}

				return true;
			}
			catch (Exception ex) { return Failure("OnBackgroundLoadFinished", ex); }
		}

		protected override void OnActivityResult(int requestCode, Android.App.Result resultCode, Android.Content.Intent data)
		{
			AppLog.Module = "Job Detail";
			base.OnActivityResult(requestCode, resultCode, data);
		}

		#endregion

		#region -Initialisation-
		/// <summary>
		/// jobDetailIndex -1 means the first visible detail and -2 the last visible one; any other
		/// value is loaded as given.
		/// </summary>
		bool InitialiseJobDetail(Job job, int jobDetailIndex)
		{
			try
			{
				// set the job
				Glob.BusLogic.JDI.CurrentJob = job;

				if (jobDetailIndex == -1)
				{
					iJ2Logic.GDIResult result = iJ2Logic.GDIResult.Success;

					// get the first job detail index that is visible
					if (Glob.BusLogic.GetNextDetailIndex(job, true, ref jobDetailIndex, ref result) == false)
					{
						return Failure("InitialiseJobDetail", "Failed to get first visible job detail index with error: " + Glob.BusLogic.GetLastError());
					}

					// do a quick sanity check: if result == GDIResult.NoMore then although it's not an error it does mean that at
					// this point we can't proceed with showing a job detail!
					if (result == iJ2Logic.GDIResult.NoMore)
					{
						UI.ShowToast(this, Resource.String.JDI_no_visible_details);
						return Failure("InitialiseJobDetail", "There are no visible job details");
					}
				}

				if (jobDetailIndex == -2)
				{
					iJ2Logic.GDIResult result = iJ2Logic.GDIResult.Success;

					// get the last job detail index that is visible
					jobDetailIndex = job.GetJobDetailsCount();

					if (Glob.BusLogic.GetPreviousDetailIndex(job, true, ref jobDetailIndex, ref result) == false)
					{
						return Failure("InitialiseJobDetail", "Failed to get last visible job detail index with error: " + Glob.BusLogic.GetLastError());
					}

					// do a quick sanity check: if result == GDIResult.NoMore then although it's not an error it does mean that at
					// this point we can't proceed with showing a job detail!
					if (result == iJ2Logic.GDIResult.NoMore)
					{
						UI.ShowToast(this, Resource.String.JDI_no_visible_details);
						return Failure("InitialiseJobDetail", "There are no visible job details");
					}
				}

				// clear answer if we were told to by previous operation
				// clear the value of the current (old) detail if need be...
				if (_clearAnswer == true)
				{
					if (Glob.BusLogic.ClearJobDetailValueAndSave(job, jobDetailIndex) == false)
					{
						return Failure("InitialiseJobDetail", "Failed to clear job detail value and save with error: " + Glob.BusLogic.GetLastError());
					}
					// reset the clear setting so that this method works next time round
					_clearAnswer = false;
				}

				// set up current job detail
				if (Glob.BusLogic.JDI.LoadNewJobDetail(jobDetailIndex) == false)
				{
					return Failure("InitialiseJobDetail", "Failed to load job detail with error: " + Glob.BusLogic.JDI.GetLastError());
				}

				// store current job detail index
				_pageState.CurrentDetailIndex = jobDetailIndex;

				// register 'NUQ' delegate
				Glob.BusLogic.JDI.CommonDetailInfo.NoMoreUnansweredQuestions = NoMoreUnansweredQuestions;

				// subscribe to validation events
				ValidationSubscribe();

				// to fill screen
				if (UpdateScreen() == false)
				{
					return Failure("InitialiseJobDetail", "Failed to update screen with error: " + GetLastError());
				}

				return true;
			}
			catch (Exception ex) { return Failure("InitialiseJobDetail", ex); }
		}

		/// <summary>
		/// Saves the current answer first; invalid data keeps the user on this detail. At either
		/// end of the job it leaves for the job info, diary, contents or summary screen, and a
		/// raised auto action leads to the job action screen.
		/// </summary>
		bool ShowNewDetail(bool forwards, bool showNextUnanswered)
		{
			bool endOfJob = false;
			bool raiseAutoAction = false;

			try
			{
				bool leaveDetails = false;
				bool beforeFirstDetail = false;
				bool afterLastDetail = false;

				// goto logon screen if we lose connection to the host
				if (Glob.BusLogic.IMS.IsDisconnected)
				{
					GoToActivity(UI.AppActivity.DeviceDisconnect);
					return true;
				}

				// revalidate and save (if succeeded) the data
				bool vsResult = true;

				// vsResult starts true but is overwritten by ValidateAndSave; only a false return
				// here counts as an internal error.
				if (ValidateAndSave(ref vsResult, ref raiseAutoAction) == false)
				{
					AppLog.LogMessage(AppLog.LogMT.Error, "ShowNewDetail", GetLastError());
					return false;
				}

				// data is invalid - give the user a chance to rectify...
				if (vsResult == false)
				{
					// just don't go to the new detail...!
					return true;
				}

				int nextDetailIndex = 0;

				if (Glob.BusLogic.JDI.FindNewJobDetail(forwards, showNextUnanswered, ref nextDetailIndex, ref endOfJob) == false)
				{
					AppLog.LogMessage(AppLog.LogMT.Error, "ShowNewDetail", Glob.BusLogic.JDI.GetLastError());
					return false;
				}

				// check if we're at the end of the job or not...
				if (raiseAutoAction == false)
				{
					if (endOfJob == true)
					{
						if (showNextUnanswered == true)
						{
							// no further navigation wanted when there are no more unanswered questions
							if (Glob.BusLogic.iJob2Settings.nuqNavBehaviour == iJ2Logic.iJob2Settings.NUQNavBehaviour.Stay)
							{
								return true;
							}

							leaveDetails = true;
						}
						else
						{
							leaveDetails = true;
							if (forwards == true)
							{
								afterLastDetail = true;
							}
							else
							{
								beforeFirstDetail = true;
							}
						}
					}
				}

				// unload old job detail (even if it's not actually the last job detail in the job)
				if (Unload() == false)
				{
					return false;
				}

				// leave the job details if we've run off either end of them...
				if (leaveDetails == true)
				{
					// ...back past the first one...
					if (beforeFirstDetail == true)
					{
						if (Glob.BusLogic.iJob2Settings.showJobInfo == true)
						{
							GoToActivity(UI.AppActivity.JobInfo);
						}
						else
						{
							GoToActivity(UI.AppActivity.Diary);
						}
						return true;
					}

					// ...or on past the last one...
					if (afterLastDetail == true)
					{
						GoToActivity(UI.AppActivity.Summary);
						return true;
					}


					// must be doing unanswered navigation and need to respect the job options.
					switch (Glob.BusLogic.iJob2Settings.nuqNavBehaviour)
					{
						case Origin.iJob2.Model.iJob2Settings.NUQNavBehaviour.Contents:
							GoToActivity(UI.AppActivity.Contents);
							return true;

						case Origin.iJob2.Model.iJob2Settings.NUQNavBehaviour.CompleteJob:
							GoToActivity(UI.AppActivity.Summary);
							return true;
					}
				}

				// route to jobaction screen
				if (raiseAutoAction == true)
				{
					GoToJobActionActivity(UI.AppActivity.JobDetail, nextDetailIndex, endOfJob);
					return true;
				}
				else
				{
					// load new job detail
					_pageState.CurrentDetailIndex = nextDetailIndex;
					if (Glob.BusLogic.JDI.LoadNewJobDetail(nextDetailIndex) == false)
					{
						AppLog.LogMessage(AppLog.LogMT.Error, "ShowNewDetail", Glob.BusLogic.JDI.GetLastError());
						return false;
					}
				}

				// update screen
				if (UpdateScreen() == false)
				{
					AppLog.LogMessage(AppLog.LogMT.Error, "ShowNewDetail", GetLastError());
					return false;
				}

				return true;
			}
			catch (Exception ex)
			{
				AppLog.LogException("ShowNewDetail", ex);
				return false;
			}
		}
		#endregion


		void ValidationUnsubscribe()
		{
		}

		void ValidationSubscribe()
		{
		}

		/// <summary>
		/// Returns false only on internal error. vsResult false means either validation failed,
		/// with any warning shown, or an auto-action confirmation is still open; callers must not
		/// navigate in either case.
		/// </summary>
		bool ValidateAndSave(ref bool vsResult, ref bool raiseAutoAction)
		{
			try
			{
				string warningMsg = "";
				bool confirmNeeded = false;

				// first get the data from the screen...
				if (UpdateJDIDataFromProps() == false)
				{
					return Failure("ValidateAndSave", GetLastError());
				}

				// now validate and save...
				if (Glob.BusLogic.JDI.ValidateAndSave(ref raiseAutoAction, ref confirmNeeded, ref vsResult, ref warningMsg) == false)
				{
					return Failure("ValidateAndSave", Glob.BusLogic.JDI.GetLastError());
				}

				// the validation has failed!
				if (vsResult == false)
				{
					// if we have a non-no-entry question with a warning message then show it to the caller!
					if (string.IsNullOrEmpty(warningMsg) == false)
					{
						UI.ShowMessageBox(this, UI.MessageBoxTitle.Attention, warningMsg);
					}

					return true;
				}

				// ask whether to delete existing auto actions or not
				if (confirmNeeded == true)
				{
					UI.ShowMessageBox(
						this, 
						UI.MessageBoxTitle.Confirmation,
						Resources.GetString(Resource.String.JDI_override_actions),
						UI.MessageBoxButtons.YesNo, 
						DeleteAutoActionCallback
					);
					// Reported as not valid so the caller stays put while the Yes/No dialog is
					// open; DeleteAutoActionCallback handles the answer.
					vsResult = false;
					return true;
				}

				return true;
			}
			catch (Exception ex) { return Failure("ValidateAndSave", ex); }
		}
		#region DoUpdateJDIDataFromProps
		/// <summary>
		/// Copies the widget values for the current item type into the detail info; types without a
		/// case are reported as failures.
		/// </summary>
		bool UpdateJDIDataFromProps()
		{
			try
			{
				switch (Glob.BusLogic.JDI.CommonDetailInfo.jobItemType)
				{
				case JobItem.ItemType.Multi:
				case JobItem.ItemType.Single:
				case JobItem.ItemType.Dynamic:
					if (UpdateListJDIDataFromProps() == false)
					{
						return Failure("UpdateJDIDataFromProps", GetLastError());
					}
					break;

				case JobItem.ItemType.Alphanumeric:
				case JobItem.ItemType.Numeric:
				case JobItem.ItemType.noEntry:
					if (UpdateTextJDIDataFromProps() == false)
					{
						return Failure("UpdateJDIDataFromProps", GetLastError());
					}
					break;
				case JobItem.ItemType.Barcode:
					if (UpdateBarcodeJDIDataFromProps() == false)
					{
						return Failure("UpdateJDIDataFromProps", GetLastError());
					}
					break;
				case JobItem.ItemType.Date:
				case JobItem.ItemType.DateTime:
					if (UpdateDateJDIDataFromProps() == false)
					{
						return Failure("UpdateJDIDataFromProps", GetLastError());
					}
					break;
				case JobItem.ItemType.GPS:
					if (UpdateGPSJDIDataFromProps() == false)
					{
						return Failure("UpdateJDIDataFromProps", GetLastError());
					}
					break;

				case JobItem.ItemType.Photo:
					if (UpdatePhotographJDIDataFromProps() == false)
					{
						return Failure("UpdateJDIDataFromProps", GetLastError());
					}
					break;

				case JobItem.ItemType.Line:
				case JobItem.ItemType.Area:
					if (UpdateSketchJDIDataFromProps() == false)
					{
						return Failure("UpdateJDIDataFromProps", GetLastError());
					}
					break;

				default:
					return Failure("UpdateJDIDataFromProps", "Unhandled case '" + Glob.BusLogic.JDI.CommonDetailInfo.jobItemType.ToString() + "'");
				}

				return true;
			}
			catch (Exception ex) { return Failure("UpdateJDIDataFromProps", ex); }
		}

		bool UpdateListJDIDataFromProps()
		{
			try
			{
				SelectedAdapter adapter = (SelectedAdapter)_lvListGeneral.Adapter;

				// create a sorted list of selected positions and put that into the propmap (it doesn't matter whether it has anything in it or not...)
				List<int> selectedPositions = adapter.GetSelectedPositions();
				// No selection, whether null or empty, is stored as null, never as an empty array.
				if (selectedPositions == null)
				{
					// nothing selected
					Glob.BusLogic.JDI.ListDetailInfo.SelectedItemIndices = null;
				}
				else
				{
					// nothing selected
					if (selectedPositions.Count == 0)
					{
						Glob.BusLogic.JDI.ListDetailInfo.SelectedItemIndices = null;
					}
					else
					{
						Glob.BusLogic.JDI.ListDetailInfo.SelectedItemIndices = selectedPositions.ToArray();
					}
				}

				return true;
			}
			catch (Exception ex) { return Failure("UpdateListJDIDataFromProps", ex); }
		}

		bool UpdateTextJDIDataFromProps()
		{
			try
			{
				Glob.BusLogic.JDI.TextDetailInfo.TextValue = _etTextGeneral.Text;

				return true;
			}
			catch (Exception ex) { return Failure("UpdateTextJDIDataFromProps", ex); }
		}

		bool UpdateBarcodeJDIDataFromProps()
		{
			try
			{
				Glob.BusLogic.JDI.BarcodeDetailInfo.BarcodeInfo.barcode = _etBarcode.Text;
				Glob.BusLogic.JDI.BarcodeDetailInfo.BarcodeInfo.state = _currentBarcodeState;

				return true;
			}
			catch (Exception ex) { return Failure("UpdateBarcodeJDIDataFromProps", ex); }
		}

		bool UpdateDateJDIDataFromProps()
		{
			try
			{
				// first check if there's actually anything to set...
				if (_etDateGeneral.Text == string.Empty || _etDateGeneral.Text == "")
				{
					// nothing to set..
					Glob.BusLogic.JDI.DateDetailInfo.DateTimeValue = MiscFunc.GetNullDate();
					return true;
				}

				// date part
				DateTime combinedDateTimeValue = DateTime.Parse(_etDateGeneral.Text);

				int combinedDay = combinedDateTimeValue.Day;
				int combinedMonth = combinedDateTimeValue.Month;
				int combinedYear = combinedDateTimeValue.Year;

				// time part (if need be)
				int combinedMinute = 0;
				int combinedHour = 0;

				// Only DateTime items read the time field; Date items get midnight. Seconds are
				// always zero.
				if (Glob.BusLogic.JDI.CommonDetailInfo.jobItemType == JobItem.ItemType.DateTime)
				{
					DateTime justTime = DateTime.Parse(_etTimeGeneral.Text);
					combinedHour = justTime.Hour;
					combinedMinute = justTime.Minute;
				}

				// combine
				Glob.BusLogic.JDI.DateDetailInfo.DateTimeValue = new DateTime(combinedYear, combinedMonth, combinedDay, combinedHour, combinedMinute, 0);

				return true;
			}
			catch (Exception ex) { return Failure("UpdateDateJDIDataFromProps", ex); }
		}

		bool UpdateGPSJDIDataFromProps()
		{
			try
			{
				// GPS values are written straight into GPSDetailInfo by the timer and button
				// handlers, so nothing is copied here.
				return true;
			}
			catch (Exception ex) { return Failure("UpdateGPSJDIDataFromProps", ex); }
		}

		bool UpdatePhotographJDIDataFromProps()
		{
			try
			{
				// Photo bytes are stored when a photo is attached or removed, so nothing is copied
				// here.
				return true;
			}
			catch (Exception ex) { return Failure("UpdatePhotographJDIDataFromProps", ex); }
		}

		bool UpdateSketchJDIDataFromProps()
		{
			try
			{
				Glob.BusLogic.JDI.SketchDetailInfo.SketchData = _svGeneral.SketchData;
				return true;
			}
			catch (Exception ex) { return Failure("UpdateSketchJDIDataFromProps", ex); }
		}
		#endregion
		#region Unload
		/// <summary>
		/// Releases resources of the current detail (stops GPS polling for GPS items) before the
		/// business layer unloads it.
		/// </summary>
		public bool Unload()
		{
			try
			{
				// unload stuff where necessary...
				bool result = true;

				switch (Glob.BusLogic.JDI.CommonDetailInfo.jobItemType)
				{
				case JobItem.ItemType.GPS:
					result = UnloadGPSJobDetail();
					break;
				case JobItem.ItemType.Photo:
					result = UnloadPhotoJobDetail();
					break;
				}

				if (result == false)
				{
						AppLog.LogMessage(AppLog.LogMT.Error, "Unload", GetLastError());
						return false;
				}
				if (Glob.BusLogic.JDI.UnloadJobDetail() == false)
				{
					AppLog.LogMessage(AppLog.LogMT.Error, "Unload", Glob.BusLogic.JDI.GetLastError());
					return false;
				}
				return true;
			}
			catch (Exception ex)
			{
				AppLog.LogException("Unload", ex);
				return false;
			}
		}

		bool UnloadGPSJobDetail()
		{
			try
			{
				// stop the watcher getting any more GPS position information
				if (StopGPSWatcher() == false)
				{
					return Failure("UnloadGPSJobDetail", GetLastError());
				}

				// remove all delegate calls to prevent memory leaks
				ValidationUnsubscribe();

				return true;
			}
			catch (Exception ex) { return Failure("UnloadGPSJobDetail", ex); }
		}

		bool UnloadPhotoJobDetail()
		{
			try
			{
				return true;
			}
			catch (Exception ex) { return Failure("UnloadPhotoJobDetail", ex); }
		}
		#endregion
		#region DoUpdateScreen
		protected override void Dispose(bool disposing)
		{
			AppLog.LogMessage(AppLog.LogMT.Info, "DISPOSE0!");
			if (disposing)
			{
				AppLog.LogMessage(AppLog.LogMT.Info, "DISPOSE1!");
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Called from Finish. Each group is disposed only when its first field was looked up,
		/// since the Setup methods assign a whole group together.
		/// </summary>
		public bool DisposeObjects()
		{
			try
			{
				if (_lvListGeneral != null)
				{
					_lvListGeneral.Dispose();
				}
				if (_etTextGeneral != null)
				{
					_etTextGeneral.Dispose();
				}
				if (_etDateGeneral != null)
				{
					_etDateGeneral.Dispose();
					_etTimeGeneral.Dispose();
					_llDateTime.Dispose();
					if (_datePicker != null)
					{
						_datePicker.Dispose();
					}
					if (_timePicker != null)
					{
						_timePicker.Dispose();
					}
				}
				if (_ivThumbnailPreview != null)
				{
					_ivThumbnailPreview.Dispose();
					_tvThumbnailLabel.Dispose();
				}
				if (_tvGPSLatitude != null)
				{
					_tvGPSLatitude.Dispose();
					_tvGPSLongitude.Dispose();
					_tvGPSAccuracy.Dispose();
					_tvGPSStatus.Dispose();
					_cbGPSConfirmNoFix.Dispose();
					if (_pollForGPSData != null)
					{
						_pollForGPSData.Dispose();
					}
				}
				if (_svGeneral != null)
				{
					_svGeneral.Dispose();
				}
				if (_jobDetailUIUpdateHandler != null)
					_jobDetailUIUpdateHandler.Dispose();

				if (_etBarcode != null)
					_etBarcode.Dispose();

				return true;
			}
			catch (Exception ex) { return Failure("DisposeObjects", ex); }
		}

		/// <summary>
		/// Shows only the layout group for the item type and hides the rest. controlsToShow is an
		/// index into layout_ids, so the two must stay in the same order.
		/// </summary>
		public bool SetVisibilities(JobItem.ItemType visibleJobItemType)
		{
			try
			{
				// hide and show the appropriate control group
				int[] layout_ids = 
				{
					Resource.Id.detailLayoutList,
					Resource.Id.detailLayoutText,
					Resource.Id.detailLayoutDatetime,
					Resource.Id.detailLayoutPhoto,
					Resource.Id.detailLayoutGPS,
					Resource.Id.detailLayoutSketch,
					Resource.Id.detailLayoutBarcode,
				};

				int controlsToShow;
				switch (visibleJobItemType)
				{
				case JobItem.ItemType.Multi:
				case JobItem.ItemType.Single:
				case JobItem.ItemType.Dynamic:
					controlsToShow = 0;
					break;
				
				case JobItem.ItemType.Alphanumeric:
				case JobItem.ItemType.Numeric:
				case JobItem.ItemType.noEntry:
					controlsToShow = 1;
					break;
				
				case JobItem.ItemType.Date:		// either of these two will show the complete date and time layout section
				case JobItem.ItemType.DateTime:
					controlsToShow = 2;
					break;
				
				case JobItem.ItemType.Photo:
					controlsToShow = 3;
					break;

				case JobItem.ItemType.GPS:
					controlsToShow = 4;
					break;
				
				case JobItem.ItemType.Line:
				case JobItem.ItemType.Area:
					controlsToShow = 5;
					break;
				
				case JobItem.ItemType.Barcode:
					controlsToShow = 6;
					break;
				
				default:
					return Failure("SetVisibilities", "Unhandled case '" + visibleJobItemType.ToString() + "'");
				}

				for (int i = 0; i < layout_ids.Length; i++)
				{
					ViewGroup viewGroup = FindViewById<ViewGroup>(layout_ids[i]);
					if (i == controlsToShow)
					{
						viewGroup.Visibility = ViewStates.Visible;
					}
					else
					{
						viewGroup.Visibility = ViewStates.Gone;
					}
					// Only the managed wrapper from this lookup is released; the view stays in the
					// layout.
					viewGroup.Dispose();
				}
				return true;
			}
			catch (Exception ex) { return Failure("SetVisibilities", ex); }
		}
		#endregion
		#region DoUpdateScreen
		public bool UpdateScreen()
		{
			try
			{
				// update job details
				if (UpdateHeadingArea() == false)
				{
					return Failure("UpdateScreen", GetLastError());
				}
				
				// update job detail contents
				if (UpdateJobDetailArea() == false)
				{
					return Failure("UpdateScreen", GetLastError());
				}

				return true;
			}
			catch (Exception ex) { return Failure("UpdateScreen", ex); }
		}

		public bool UpdateHeadingArea()
		{
			try
			{
				// the supplied detail text - to appear in the main label area
				string customerSupplied = "";
		
				// job code - add this in code, as we'd end up with two strings separated by a space anyway, because the code is prefixed with spaces
				TextView tvScreenTitle = FindViewById<TextView>(Resource.Id.toolbarTVScreenTitle);
				// The title format string takes the job code as its only argument.
				tvScreenTitle.Text = string.Format(Resources.GetString(Resource.String.JDE_title), _pageState.JobCode);
				tvScreenTitle.Dispose();

				// get customer supplied string - this may be null...
				Glob.BusLogic.GetDetailText(Glob.BusLogic.JDI.CommonDetailInfo.currentJobDetail, ref customerSupplied);

				// show the supplied text
				TextView label = FindViewById<TextView>(Resource.Id.jobdetailTVSuppliedText);
				label.Text = customerSupplied;
				label.Dispose();

				// scroll the text view to the top if it's visible!
				ScrollView sv = FindViewById<ScrollView>(Resource.Id.jobdetailSVMain);
				sv.ScrollTo(0, 0);
				sv.Dispose();

				// show the mandatory icon if required - as always, map accordingly....
				int mandatoryIconResource;
				switch (Glob.BusLogic.JDI.CommonDetailInfo.mandatoryState)
				{
				case MandatoryState.Optional:
					// -1 means no mandatory icon; the image is cleared instead.
					mandatoryIconResource = -1;
					break;
				case MandatoryState.Mandatory:
					mandatoryIconResource = Resource.Drawable.mandatory_with_warning;
					break;
				case MandatoryState.ReadOnly:
					mandatoryIconResource = Resource.Drawable.mandatory_with_forbidden;
					break;

				default:
					AppLog.LogMessage(AppLog.LogMT.Error, "UpdateHeadingArea", "Unhandled mandatory case '" + Glob.BusLogic.JDI.CommonDetailInfo.mandatoryState.ToString() + "'");
					return false;
				}

				// get pointer to image view
				ImageView mandatoryState = FindViewById<ImageView>(Resource.Id.jobdetailIVMandatory);

				if (mandatoryIconResource == -1)
				{
					mandatoryState.SetImageDrawable(null);
				}
				else
				{
					mandatoryState.SetImageResource(mandatoryIconResource);
				}

				// update notes icon
				UpdateNotesImage();

				mandatoryState.Dispose();

				return true;
			}
			catch (Exception ex)
			{
				AppLog.LogException("UpdateHeadingArea", ex);
				return false;
			}
		}

		/// <summary>
		/// Without notes functionality no icon is shown. Read-only details show the icon only when
		/// notes exist. Editable details show the edit icon when notes are empty.
		/// </summary>
		private void UpdateNotesImage()
		{
			if (Glob.BusLogic.JDI.CommonDetailInfo.notesFunctionality == false)
			{
				_ivNotes.SetImageDrawable(null);
			}
			else
			{
				if (Glob.BusLogic.JDI.IsCurrentDetailReadOnly() == true)
				{
					if (string.IsNullOrEmpty(Glob.BusLogic.JDI.CommonDetailInfo.runningNotes) == true)
					{
						// question is read only and has no notes - show nothing at all
						_ivNotes.SetImageDrawable(null);
					}
					else
					{
						// question already has running notes - allow them to be read only...
						_ivNotes.SetImageResource(Resource.Drawable.notes);
					}
				}
				else
				{
					if (string.IsNullOrEmpty(Glob.BusLogic.JDI.CommonDetailInfo.runningNotes) == true)
					{
						// notes are not visible - but they can be edited
						_ivNotes.SetImageResource(Resource.Drawable.notes_edit);
					}
					else
					{
						// notes are non null and can be update
						_ivNotes.SetImageResource(Resource.Drawable.notes);
					}
				}
			}
		}

		public bool UpdateJobDetailArea()
		{
			try
			{
				// Hidden first so a keyboard opened for the previous detail does not stay over the
				// new one.
				ShowOrHideKeyboard(false);

				// clear buttonbar in case there was something there before...
				if (ClearButtonArea() == false)
				{
					return Failure("UpdateJobDetailArea", GetLastError());
				}

				// call different handlers based on the question JobItemType. for efficiency the common code (that does the same thing for all
				// handlers) is executed in the handlers, rather than here....
				switch (Glob.BusLogic.JDI.CommonDetailInfo.jobItemType)
				{
				case JobItem.ItemType.Dynamic:
				case JobItem.ItemType.Single:
				case JobItem.ItemType.Multi:
					if (UpdateJobDetailListArea() == false)
					{
						return Failure("UpdateJobDetailArea", GetLastError());
					}
					break;

				case JobItem.ItemType.Alphanumeric:
				case JobItem.ItemType.Numeric:
				case JobItem.ItemType.noEntry:
					if (UpdateJobDetailTextArea() == false)
					{
						return Failure("UpdateJobDetailArea", GetLastError());
					}
					break;

				case JobItem.ItemType.Barcode:
					if (UpdateJobDetailBarcodeArea() == false)
					{
						return Failure("UpdateJobDetailArea", GetLastError());
					}
					break;

				case JobItem.ItemType.Date:
				case JobItem.ItemType.DateTime:
					if (UpdateJobDetailDateArea() == false)
					{
						return Failure("UpdateJobDetailArea", GetLastError());
					}
					break;

				case JobItem.ItemType.GPS:
					if (UpdateJobDetailGPSArea() == false)
					{
						return Failure("UpdateJobDetailArea", GetLastError());
					}
					break;

				case JobItem.ItemType.Photo:
					if (UpdateJobDetailPhotographArea() == false)
					{
						return Failure("UpdateJobDetailArea", GetLastError());
					}
					break;

				case JobItem.ItemType.Line:
				case JobItem.ItemType.Area:
					if (UpdateJobDetailSketchArea() == false)
					{
						return Failure("UpdateJobDetailArea", GetLastError());
					}
					break;

				default:
					return Failure("UpdateJobDetailArea", "Unhandled case '" + Glob.BusLogic.JDI.CommonDetailInfo.jobItemType.ToString() + "'");
				}

				// make the appropriate child layout of the detailLLMiddle visible, and all those that aren't gone...
				if (SetVisibilities(Glob.BusLogic.JDI.CommonDetailInfo.jobItemType) == false)
				{
					return Failure("UpdateJobDetailArea", GetLastError());
				}

				return true;
			}
			catch (Exception ex)
			{
				return Failure("UpdateJobDetailArea", ex);
			}
		}

		public bool ShowOrHideKeyboard(bool show)
		{
			try
			{
				if (show)
				{
					InputMethodManager inputMethodManager = (InputMethodManager)GetSystemService(Context.InputMethodService);
					if (Glob.BusLogic.JDI.CommonDetailInfo.jobItemType == JobItem.ItemType.Barcode)
					{
						// Get focus into the edit text control first...
						_etBarcode.RequestFocus();
						inputMethodManager.ShowSoftInput(_etBarcode, ShowFlags.Implicit);
					}
					else
					{
						// Get focus into the edit text control first...
						_etTextGeneral.RequestFocus();
						inputMethodManager.ShowSoftInput(_etTextGeneral, ShowFlags.Implicit);
					}
				}
				else
				{
					InputMethodManager inputMethodManager = (InputMethodManager)GetSystemService(Context.InputMethodService);
					if (Glob.BusLogic.JDI.CommonDetailInfo.jobItemType == JobItem.ItemType.Barcode)
					{
						// Take it out from view.
						inputMethodManager.HideSoftInputFromWindow(_etBarcode.WindowToken, HideSoftInputFlags.None);
					}
					else
					{
						// Take it out from view.
						inputMethodManager.HideSoftInputFromWindow(_etTextGeneral.WindowToken, HideSoftInputFlags.None);
					}
				}

				return true;
			}
			catch (Exception ex) { return Failure("ShowOrHideKeyboard", ex); }
		}
			
		/// <summary>
		/// Rebuilds the adapter for every detail and replays the stored selection by toggling each
		/// saved index. The old adapter is disposed before it is replaced.
		/// </summary>
		public bool UpdateJobDetailListArea()
		{
			try
			{
				// get pointer to setup list widgets
				if (SetupListWidgets() == false)
				{
					return Failure("UpdateJobDetailListArea", GetLastError());
				}

				// get the data
				List<ListItemData> listData = new List<ListItemData>();

				// make list data
				for (int i = 0; i < Glob.BusLogic.JDI.ListDetailInfo.ListItems.Count; i++)
				{
					listData.Add(new ListItemData(Glob.BusLogic.JDI.ListDetailInfo.ListItems[i].Name, Glob.BusLogic.JDI.ListDetailInfo.ListItems[i].ListItemCode));
				}

				SelectedAdapter adapter = new SelectedAdapter(
					this, 
					Resource.Layout.componentlistview, 
					Resource.Id.componentlistviewTVListItem, 
					listData
				);

				adapter.ListItemClick = GeneralListView_ItemClick;
				adapter.SelectionMode = (Glob.BusLogic.JDI.ListDetailInfo.SelectionType == iJ2Logic.ListSelectionType.Single ? LISelectionMode.Single : LISelectionMode.Multiple);
				// At most 20 items can be selected at once.
				adapter.MaxNoOfSelectedItems = 20;

				if (Glob.BusLogic.JDI.ListDetailInfo.SelectedItemIndices != null)
				{
					foreach (int i in Glob.BusLogic.JDI.ListDetailInfo.SelectedItemIndices)
					{
						adapter.ToggleSelectedPosition(i);
					}
				}

				if (_lvListGeneral.Adapter != null)
				{
					_lvListGeneral.Adapter.Dispose();
				}

				_lvListGeneral.Adapter = adapter;

				// enable/disable the list according to whether or not this is a read-only job item
				if (Glob.BusLogic.JDI.IsCurrentDetailReadOnly() == true)
				{
					_lvListGeneral.Enabled = false;
					adapter.Enabled = false;
				}
				else
				{
					_lvListGeneral.Enabled = true;
					adapter.Enabled = true;
				}

				return true;
			}
			catch (Exception ex)
			{
				return Failure("UpdateJobDetailListArea", ex);
			}
		}

		public bool UpdateJobDetailTextArea()
		{
			try
			{
				// get pointer to setup list widgets
				if (SetupTextWidgets() == false)
				{
					return Failure("UpdateJobDetailTextArea", GetLastError());
				}

				// the different forms of input that we want to handle...
				Android.Text.InputTypes inputMethod;
				bool oneLinerOnly = false;
				int editTextHeight;

				// set the limit input type based on the value of jobItemType...
				switch (Glob.BusLogic.JDI.CommonDetailInfo.jobItemType)
				{
				case JobItem.ItemType.Alphanumeric:
					inputMethod = Android.Text.InputTypes.ClassText | Android.Text.InputTypes.TextFlagMultiLine;
					oneLinerOnly = false;
					editTextHeight = ViewGroup.LayoutParams.FillParent;
					break;

				case JobItem.ItemType.Numeric:
					// Numeric and no-entry items use the phone class keyboard on a single line.
					inputMethod = Android.Text.InputTypes.ClassPhone;
					oneLinerOnly = true;
					editTextHeight = ViewGroup.LayoutParams.WrapContent;
					break;

				case JobItem.ItemType.noEntry:
					inputMethod = Android.Text.InputTypes.ClassPhone;
					oneLinerOnly = true;
					editTextHeight = ViewGroup.LayoutParams.WrapContent;
					break;
					
				default:
					return Failure("UpdateJobDetailTextArea", "Unhandled case '" + Glob.BusLogic.JDI.CommonDetailInfo.jobItemType.ToString() + "'");
				}

				// setup the single line stuff
				_etTextGeneral.SetSingleLine(oneLinerOnly);
				_etTextGeneral.LayoutParameters.Height = editTextHeight;
				// Reassigning the same LayoutParameters object makes the height change take
				// effect.
				_etTextGeneral.LayoutParameters = _etTextGeneral.LayoutParameters;
				_etTextGeneral.SetCursorVisible(true);

				// make sure the widget value is correct
				_etTextGeneral.Text = Glob.BusLogic.JDI.TextDetailInfo.TextValue;

				// set the cursor to the end of the text
				_etTextGeneral.SetSelection(_etTextGeneral.Text.Length);

				// finally - this is a hack so that the cursor stays in the box even though we've set the inputtype to no entry. If read only 
				// just hide the cursor!
				if (Glob.BusLogic.JDI.IsCurrentDetailReadOnly() == true)
				{
					// hide keypad
					_etTextGeneral.Tag = (Java.Lang.Object)_etTextGeneral.KeyListener;
					_etTextGeneral.KeyListener = null;
					_etTextGeneral.SetCursorVisible(false);
					_etTextGeneral.Hint = null;
				}
				else
				{
					// Restores the listener only if a previous read-only detail stored one; Tag is
					// cleared afterwards.
					if (_etTextGeneral.Tag != null)
					{
						_etTextGeneral.KeyListener = (IKeyListener)_etTextGeneral.Tag;
					}
					_etTextGeneral.Tag = null;
					_etTextGeneral.InputType = inputMethod;

					_etTextGeneral.Hint = Resources.GetString(Resource.String.JDText_touch_to_edit);
				}

				return true;
			}
			catch (Exception ex) { return Failure("UpdateJobDetailTextArea", ex); }
		}

		public bool UpdateJobDetailDateArea()
		{
			// get readonly status
			bool readOnly = Glob.BusLogic.JDI.IsCurrentDetailReadOnly();
			
			try
			{
				// get pointer to setup list widgets
				if (SetupDateWidgets() == false)
				{
					return Failure("UpdateJobDetailDateArea", GetLastError());
				}

				// date stuff
				// instantiate date picker
				DateTime now = DateTime.Now;
				// fires weird events...
				if (_datePicker == null)
				{
					// DatePickerDialog months are zero-based, so January is passed as 0.
					_datePicker = new DatePickerDialog(this, DateSetListener, now.Year, now.Month - 1, now.Day);
				}

				// setup date part buttonbar
				string[] dateButtonNames = new string[]
				{
					"Clear Date",
					"Today"
				};
				EventHandler[] dateButtonBarEventHandlers = new EventHandler[]
				{
						ClearDateButtonClick,
						TodayDateButtonClick
				};
				if (SetupButtonArea(dateButtonNames, dateButtonBarEventHandlers, readOnly) == false)
				{
					return Failure("UpdateJobDetailDateArea", GetLastError());
				}

				_etDateGeneral.Clickable = false;
				_etDateGeneral.RequestFocus();
				_etDateGeneral.SetSingleLine(true);
				_etDateGeneral.Hint = null;

				// The fields are filled only when IsNullDate().HasValue is true; otherwise they
				// are cleared.
				if (Glob.BusLogic.JDI.DateDetailInfo.DateTimeValue.IsNullDate().HasValue)
				{
					_etDateGeneral.Text = Glob.BusLogic.JDI.DateDetailInfo.DateTimeValue.ToShortDateString();
				}
				else
				{
					_etDateGeneral.Text = string.Empty;
				}

				if (readOnly == false)
				{
					_etDateGeneral.Clickable = true;
					_etDateGeneral.Hint = Resources.GetString(Resource.String.JDText_touch_to_edit);
				}

				if (Glob.BusLogic.JDI.CommonDetailInfo.jobItemType == JobItem.ItemType.Date)
				{
					// Invisible rather than Gone, so the time row still takes its space in the
					// layout for date-only items.
					_llDateTime.Visibility = ViewStates.Invisible;
				}
				else
				{
					// make time part appear again
					_llDateTime.Visibility = ViewStates.Visible;

					// instantiate time picker
					// fires weird events...
					if (_timePicker == null)
					{
						_timePicker = new TimePickerDialog(this, TimeSetListener, now.Hour, now.Minute, true);
					}

					_etTimeGeneral.Clickable = false;
					_etTimeGeneral.SetSingleLine(true);
					_etTimeGeneral.Hint = null;

					// different text if there's a value...
					if (Glob.BusLogic.JDI.DateDetailInfo.DateTimeValue.IsNullDate().HasValue)
					{
						_etTimeGeneral.Text = Glob.BusLogic.JDI.DateDetailInfo.DateTimeValue.ToShortTimeString();
					}
					else
					{
						_etTimeGeneral.Text = string.Empty;
					}

					if (readOnly == false)
					{
						_etTimeGeneral.Clickable = true;
						_etTimeGeneral.Hint = Resources.GetString(Resource.String.JDDateTime_touch_to_edit_time);
					}
				}

				return true;
			}
			catch (Exception ex) { return Failure("UpdateJobDetailDateArea", ex); }
		}

		public bool UpdateJobDetailBarcodeArea()
		{
			// get readonly status
			bool readOnly = Glob.BusLogic.JDI.IsCurrentDetailReadOnly();

			try
			{
				// get pointer to setup list widgets
				if (SetupBarcodeWidgets() == false)
				{
					return Failure("UpdateJobDetailBarcodeArea", GetLastError());
				}

				// setup button bar
				string[] buttonNames = new string[]
				{
					GetString(Resource.String.JDBarcode_button_scan),
					GetString(Resource.String.JDBarcode_button_clear)
				};
				EventHandler[] eventHandlers = new EventHandler[]
				{
					BarcodeScanButtonClick,
					BarcodeClearButtonClick
				};
				if (SetupButtonArea(buttonNames, eventHandlers, readOnly) == false)
				{
					return Failure("UpdateJobDetailBarcodeArea", GetLastError());
				}

				// do the stuff against the appropriate UI controls
				UpdateBarcodeControls();
				return true;
			}
			catch (Exception ex) { return Failure("UpdateJobDetailBarcodeArea", ex); }
		}

		public bool UpdateJobDetailGPSArea()
		{
			// get readonly status
			bool readOnly = Glob.BusLogic.JDI.IsCurrentDetailReadOnly();

			try
			{
				// get pointer to setup list widgets
				if (SetupGPSWidgets() == false)
				{
					return Failure("UpdateJobDetailGPSArea", GetLastError());
				}

				// setup button bar
				string[] buttonNames = new string[]
				{
					"Accept", 
					"Reset", 
				};
				EventHandler[] eventHandlers = new EventHandler[]
				{
					AcceptGPSButtonClick,
					ResetGPSButtonClick,
				};
				if (SetupButtonArea(buttonNames, eventHandlers, readOnly) == false)
				{
					return Failure("UpdateJobDetailGPSArea", GetLastError());
				}

				_cbGPSConfirmNoFix.Enabled = (readOnly == true ? false : true);

				// now - kick off GPS stuff if a reading still needs taking
				if (GPSReadingNeedsTaking() == true)
				{
					if (StartGPSWatcher() == false)
					{
						return Failure("UpdateJobDetailGPSArea", GetLastError());
					}
				}

				UpdateGPSControls();

				return true;
			}
			catch (Exception ex) { return Failure("UpdateJobDetailGPSArea", ex); }
		}

		bool GPSReadingNeedsTaking()
		{
			// No reading is needed for read-only or forbidden details, after the user confirmed
			// there is no fix, or once a reading is accepted.
			if ((Glob.BusLogic.JDI.CommonDetailInfo.readOnlyMode == true || Glob.BusLogic.JDI.CommonDetailInfo.mandatoryState == MandatoryState.ReadOnly || Glob.BusLogic.JDI.GPSDetailInfo.GPSInfo.userConfirmedNoFix == true)
				|| Glob.BusLogic.JDI.GPSDetailInfo.GPSInfo.readingAccepted == true)
			{
				return false;
			}
			else
			{
				return true;
			}
		}

		/// <summary>
		/// Marks any earlier reading as not accepted before polling restarts, so the user has to
		/// accept again.
		/// </summary>
		bool StartGPSWatcher()
		{
			try
			{
				// update GPS information
				ReadingAccepted(false);

				// start timer
				StartGPSTimer();

				// update status
				UpdateStatusText(Resource.String.JDGPS_status_waitingforfix);

				return true;
			}
			catch (Exception ex) { return Failure("StartGPSWatcher", ex); }
		}

		bool StopGPSWatcher()
		{
			try
			{
				// update status
				UpdateStatusText("");

				// stop timer
				StopGPSTimer();

				return true;
			}
			catch (Exception ex) { return Failure("StopGPSWatcher", ex); }
		}

		private void StartGPSTimer()
		{
			if (_pollForGPSData == null)
			{
				var autoEvent = new TimerCallback(PollDataTimerEventProcessor);
				_pollForGPSData = new Timer(autoEvent);
			}
			// First tick after 1000 ms, then every 1000 ms. StopGPSTimer disables it with -1 for
			// both values but keeps the Timer for reuse.
			_pollForGPSData.Change(1000, 1000);
		}

		private void StopGPSTimer()
		{
			if (_pollForGPSData != null)
			{
				_pollForGPSData.Change(-1, -1);
			}
		}

		/// <summary>
		/// Runs on a timer thread. TryEnter skips a tick while the previous one still holds the
		/// lock, and all view updates are posted to the UI thread.
		/// </summary>
		private void PollDataTimerEventProcessor(object stateInfo)
		{
			GPSFixData fixData;

			try
			{
				if (Monitor.TryEnter(this))
				{
					try
					{
						// do thread work....
						fixData = GetLatestGPSFixData();

						RunOnUiThread(delegate
							{
								PollDataTimerEventProcessorUIWork(fixData);
							});
					}
					finally
					{
						Monitor.Exit(this);
					}
				}
			}
			catch (Exception ex) { AppLog.LogException("PollDataTimerEventProcessor", ex); }

		}

		private void PollDataTimerEventProcessorUIWork(GPSFixData gpsFixData)
		{
			try
			{
				// A fix older than gpsAgeThreshold clears the shown position, just as having no
				// fix does.
				switch (gpsFixData.GetGPSFixIntegrity(Glob.BusLogic.iJob2Settings.gpsAgeThreshold))
				{
				case GPSFixIntegrity.NoFix:
					ClearData();
					UpdateStatusText(Resource.String.JDGPS_status_waitingforfix);
					break;

				case GPSFixIntegrity.TooOld:
					ClearData();
					UpdateStatusText(Resource.String.JDGPS_status_waitingfornewfix);
					break;

				case GPSFixIntegrity.OK:

					// display the latest position details even if it's been accepted....
					if (NewGPSPosition(gpsFixData) == false)
					{
						AppLog.LogMessage(AppLog.LogMT.Error, GetLastError());
					}

					break;
				}
			}
			catch (Exception ex) { AppLog.LogException("PollDataTimerEventProcessorUIWork", ex); }
		}

		private void UpdateStatusText(int resID)
		{
			UpdateStatusText(Resources.GetString(resID));
		}

		private void UpdateStatusText(string text)
		{
			_tvGPSStatus.Text = text;
		}

		private void ReadingAccepted(bool newValue)
		{
			Glob.BusLogic.JDI.GPSDetailInfo.GPSInfo.readingAccepted = newValue;
			if (newValue == true)
			{
				UpdateStatusText(Resource.String.JDGPS_status_userconfirmedfix);
			}
		}

		private void NoFixChecked(bool noFixChecked)
		{
			Glob.BusLogic.JDI.GPSDetailInfo.GPSInfo.userConfirmedNoFix = noFixChecked;

			if (noFixChecked == true)
			{
				// Confirming no fix stops polling. Unchecking starts polling again and resets the
				// accepted flag.
				StopGPSWatcher();
				UpdateStatusText("");
			}
			else
			{
				StartGPSWatcher();
			}
		}

		private void NoAutoScanChecked(bool noAutoScanChecked)
		{
			if (noAutoScanChecked)
			{
				_etBarcode.Text = "";
				_etBarcode.Enabled = true;
			}
			else
			{
				_etBarcode.Text = "";
				_etBarcode.Enabled = false;
			}
		}

		/// <summary>
		/// Stopping before starting leaves the Timer active from a fresh 1000 ms due time.
		/// </summary>
		private void ResetGPSFix()
		{
			// do this to clear any entered data....
			ClearData();

			// restart watcher
			StopGPSWatcher();
			StartGPSWatcher();
		}

		private void ClearData()
		{
			// do this to clear any entered data....
			Glob.BusLogic.JDI.GPSDetailInfo.GPSInfo = new GPSInfo();

			// update UI controls
			UpdateGPSControls();

			// finally - get rid of status text - only want it visible when there's a problem with the location display 
			UpdateStatusText("");
		}

		public bool UpdateBarcodeControls()
		{
			try
			{
				// store the current state
				_currentBarcodeState = Glob.BusLogic.JDI.BarcodeDetailInfo.BarcodeInfo.state;

				// set controls
				SetBarcodeControlsByCurrentState();

				// and put the barcode in
				_etBarcode.Text = Glob.BusLogic.JDI.BarcodeDetailInfo.BarcodeInfo.barcode;

				// putting the cursor at the end of any possible scanned barcode...
				if (_currentBarcodeState == BarcodeInfo.BarcodeJobDetailState.ManualRbOn && Glob.BusLogic.JDI.IsCurrentDetailReadOnly() == false)
				{
					_etBarcode.SetSelection(_etBarcode.Text.Length);
				}


				return true;
			}
			catch (Exception ex) { return Failure("UpdateBarcodeControls", ex); }
		}

		private void AcceptGPSFix()
		{
			try
			{
				// ignore request if the GPS fix is missing or the user has already confirmed reading...
				if (Glob.BusLogic.JDI.GPSDetailInfo.GPSInfo.FixFound() == false)
				{
					// if the fix is missing then just return
					UI.ShowToast(this, Resource.String.JDGPS_status_missingfix);
					return;
				}

				if (Glob.BusLogic.JDI.GPSDetailInfo.GPSInfo.readingAccepted == true)
				{
					// the reading has already been accepted - tell the user
					UI.ShowToast(this, Resource.String.JDGPS_status_readingalreadyaccepted);
					return;
				}

				// ask the user whether a low precision reading should be accepted
				string warningMsg = null;
				if (Glob.BusLogic.JDI.GetPrecisionLowQuestionForUser(false, ref warningMsg) == false)
				{
					AppLog.LogMessage(AppLog.LogMT.Error, "AcceptGPSFix", Glob.BusLogic.JDI.GetLastError());
					return;
				}

				// Polling stops before the dialog so the position being confirmed does not change;
				// LowGPSPrecisionCallback restarts it if the user says No.
				StopGPSTimer();
				if (warningMsg != null)
				{
					// give the user a message and show them Yes and No buttons
					UI.ShowMessageBox(
						this,
						UI.MessageBoxTitle.Confirmation,
						warningMsg,
						UI.MessageBoxButtons.YesNo,
						LowGPSPrecisionCallback
					);
				}
				else
				{
					// set the flag
					ReadingAccepted(true);
				}
			}
			catch (Exception ex) { AppLog.LogException("AcceptGPSFix", ex); }
		}

		public bool UpdateGPSControls()
		{
			try
			{
				// update the fields 
				UpdatePositionDisplay(_tvGPSLatitude, Glob.BusLogic.JDI.GPSDetailInfo.GPSInfo.latitude);
				UpdatePositionDisplay(_tvGPSLongitude, Glob.BusLogic.JDI.GPSDetailInfo.GPSInfo.longitude);
				UpdatePrecisionDisplay(Glob.BusLogic.JDI.GPSDetailInfo.GPSInfo.precision);
				UpdateNoFixCheckbox();

				ReadingAccepted(Glob.BusLogic.JDI.GPSDetailInfo.GPSInfo.readingAccepted);

				return true;
			}
			catch (Exception ex) { return Failure("UpdateGPSControls", ex); }
		}

		void UpdatePositionDisplay(TextView tv, double displayVal)
		{
			string display = "0";

			// Zero is shown as "0"; other values get 12 decimals, for example 51.5 becomes
			// "51.500000000000".
			if (displayVal != 0)
			{
				display = displayVal.ToString("F12");
			}

			tv.Text = display;
		}

		void UpdateNoFixCheckbox()
		{
			// A latitude of exactly 0 is treated as no fix, so the no-fix checkbox is shown only
			// then.
			if (Glob.BusLogic.JDI.GPSDetailInfo.GPSInfo.latitude == 0)
			{
				// The handler is detached while the checkbox is synced from the data, so
				// NoFixChecked does not run and restart or stop the watcher.
				_cbGPSConfirmNoFix.CheckedChange -= new EventHandler<CompoundButton.CheckedChangeEventArgs>(OnGPSConfirmNoFixChanged);
				_cbGPSConfirmNoFix.Checked = Glob.BusLogic.JDI.GPSDetailInfo.GPSInfo.userConfirmedNoFix;
				_cbGPSConfirmNoFix.CheckedChange += new EventHandler<CompoundButton.CheckedChangeEventArgs>(OnGPSConfirmNoFixChanged);
				_cbGPSConfirmNoFix.Visibility = ViewStates.Visible;
			}
			else
			{
				_cbGPSConfirmNoFix.Visibility = ViewStates.Gone;
			}
		}

		void UpdatePrecisionDisplay(double precision)
		{
			_tvGPSAccuracy.Text = GetVerboseAccuracyDescription(precision);
		}

		// network or gps arrived...
		private bool NewGPSPosition(GPSFixData gpsFixData)
		{
			try
			{
				// try to gather some useful data....
				Glob.BusLogic.JDI.GPSDetailInfo.GPSInfo = new GPSInfo(
					gpsFixData.Location.Latitude, gpsFixData.Location.Longitude, (int)gpsFixData.Location.Accuracy, (double)gpsFixData.Location.Accuracy, false, false
				);

				UpdatePositionDisplay(_tvGPSLatitude, Glob.BusLogic.JDI.GPSDetailInfo.GPSInfo.latitude);
				UpdatePositionDisplay(_tvGPSLongitude, Glob.BusLogic.JDI.GPSDetailInfo.GPSInfo.longitude);
				UpdatePrecisionDisplay(Glob.BusLogic.JDI.GPSDetailInfo.GPSInfo.precision);
				UpdateNoFixCheckbox();

				UpdateStatusText(Resource.String.JDGPS_status_currentaccurarcy);

				return true;
			}
			catch (Exception ex) { return Failure ("NewGPSPosition", ex); }
		}

		public bool UpdateJobDetailPhotographArea()
		{
			try
			{
				if (SetupPhotoWidgets() == false)
				{
					return Failure("UpdateJobDetailPhotographArea", GetLastError());
				}

				// setup button bar
				string[] buttonNames = new string[]
				{
					GetString(Resource.String.JDPhoto_button_new),
					GetString(Resource.String.JDPhoto_button_browse),
					GetString(Resource.String.JDPhoto_button_remove)
				};
				EventHandler[] eventHandlers = new EventHandler[]
				{
					NewPhotoButtonClick,
					BrowsePhotoButtonClick,
					RemovePhotoButtonClick
				};
				if (SetupButtonArea(
					buttonNames, 
					eventHandlers, 
					Glob.BusLogic.JDI.IsCurrentDetailReadOnly()
				) == false)
				{
					return Failure("UpdateJobDetailPhotographArea", GetLastError());
				}

				if (SetThumbnailImageFromBytes(
					Glob.BusLogic.JDI.PhotoDetailInfo.PhotoData, 
					_ivThumbnailPreview, 
					_tvThumbnailLabel,
					ref _imageAttached
				) == false)
				{
					return Failure("UpdateJobDetailPhotographArea", GetLastError());
				}

				if (Glob.BusLogic.JDI.IsCurrentDetailReadOnly() == true)
				{
					_ivThumbnailPreview.Enabled = false;
				}
				else
				{
					_ivThumbnailPreview.Enabled = true;
				}

				return true;
			}
			catch (Exception ex) { return Failure("UpdateJobDetailPhotographArea", ex); }
		}

		public bool UpdateJobDetailSketchArea()
		{
			try
			{
				if (SetupSketchWidgets() == false)
				{
					return Failure("UpdateJobDetailSketchArea", GetLastError());
				}

				int sketchViewHeight;
				if (Glob.BusLogic.JDI.CommonDetailInfo.jobItemType == JobItem.ItemType.Line)
				{
					// we need a reasonably decent amount of space in the middle........
					sketchViewHeight = 194;
                }
				else
				{
					// smaller box for areas
					sketchViewHeight = 90;
				}

				// setup button bar
				string[] buttonNames = new string[]
				{
					"Clear",
				};
				EventHandler[] eventHandlers = new EventHandler[]
				{
					ClearSketchButtonClick,
				};
				if (SetupButtonArea(
					buttonNames, 
					eventHandlers, 
					Glob.BusLogic.JDI.IsCurrentDetailReadOnly()
				) == false)
				{
					return Failure("UpdateJobDetailSketchArea", GetLastError());
				}

				// apparently sizing is done AFTER the control is rendered on the device (in android) - an extrapass
				// during configuration is to be expected...
				_svGeneral.SuppressRedraw();
				_svGeneral.SetSketchBoxSize(224, sketchViewHeight, 2.5f);
				if (Glob.BusLogic.JDI.SketchDetailInfo.SketchData == null)
				{
					// A detail without sketch data gets a new empty sketch limited to
					// MaxNoOfPoints and sized to the box.
					_svGeneral.SketchData = new Sketch(
						(int)Glob.BusLogic.JDI.SketchDetailInfo.MaxNoOfPoints, 224, sketchViewHeight
					);
				}
				else
				{
					_svGeneral.SketchData = Glob.BusLogic.JDI.SketchDetailInfo.SketchData;
				}

				if (Glob.BusLogic.JDI.IsCurrentDetailReadOnly() == true)
				{
					_svGeneral.Enabled = false;
				}
				else
				{
					_svGeneral.Enabled = true;
				}

				_svGeneral.ResumeRedraw();

				return true;
			}
			catch (Exception ex)
			{
				// make sure the UI is back to normal....
				if (_svGeneral != null)
				{
					_svGeneral.ResumeRedraw();
				}

				return Failure("UpdateJobDetailSketchArea", ex);
			}
		}
		#endregion
		#endregion

		#region Android.Activity overrides
		protected override void OnSaveInstanceState(Bundle bundle)
		{
			base.OnSaveInstanceState(bundle);

			// set/unset variables
			SaveUIState(_pageState, ref bundle);
		}

		void SaveUIState(PageState pageState, ref Bundle bundle)
		{
			bundle.PutInt("JobDetailIndex", pageState.CurrentDetailIndex);
			bundle.PutString("JobCode", pageState.JobCode);
		}

		/// <summary>
		/// With no bundle the page state stays at defaults (index 0, null job code) and jobCode is
		/// not changed.
		/// </summary>
		protected override bool OnRestoreUIState(Bundle bundle, ref string jobCode)
		{
			try
			{
				_pageState = new PageState();
				if (bundle != null)
				{
					_pageState.CurrentDetailIndex = bundle.GetInt("JobDetailIndex", 0);
					_pageState.JobCode = bundle.GetString("JobCode");
					// "ClearAnswer" is read here but SaveUIState does not write it, so it is true
					// only if another writer put it in the bundle.
					_clearAnswer = bundle.GetBoolean("ClearAnswer", false);
					jobCode = _pageState.JobCode;
				}
				return true;
			}
			catch (Exception ex) { return Failure("OnRestoreUIState", ex); }
		}
		#endregion

		#region Event and Timer Handlers
		void ListItemSelected(int listItemIndex)
		{
			bool performSleepOnTransition;

			try
			{
				SelectedAdapter lia = (SelectedAdapter)_lvListGeneral.Adapter;
				// Decided before the toggle, from the selection that existed before this tap.
				performSleepOnTransition = (lia.GetSelectedPosition() > 0);

				// do setup for showing new activity (NB If this returns false then there are still more options to choose from...)
				if (ToggleSelectedPosition(listItemIndex) == true)
				{
					// Posted rather than called directly so the list can redraw the new selection
					// before the transition sleep and navigation.
					_jobDetailUIUpdateHandler.Post(
						delegate
						{
							PerformShowNewDetail(performSleepOnTransition);
						}
					);
				}
			}
			catch (Exception ex)
			{
				AppLog.LogException("ListItemSelected", ex);
			}
		}

		/// <summary>
		/// Multi-select and read-only details never advance on a pick; the user moves on with the
		/// toolbar.
		/// </summary>
		public void PerformShowNewDetail(bool performSleep)
		{
			try
			{
				// allow screen to redraw as it is, to make things cleaner...
				if (Glob.BusLogic.JDI.CommonDetailInfo.jobItemType != JobItem.ItemType.Multi && Glob.BusLogic.JDI.IsCurrentDetailReadOnly() == false)
				{
					if (performSleep) System.Threading.Thread.Sleep(TransitionSleepPeriod);
					if (ShowNewDetail(true, false) == false)
					{
						UI.ShowInternalErrorMessageBox(this, InternalErrorOKPressed);
					}
				}
			}
			catch (Exception ex) { AppLog.LogException("PerformShowNewDetail", ex); }
		}

		/// <summary>
		/// Returns true only when the toggle was applied at once. It returns false when a
		/// confirmation dialog is opened, either to deselect a selected item or to replace another
		/// single selection.
		/// </summary>
		bool ToggleSelectedPosition(int listItemIndex)
		{
			try
			{
				SelectedAdapter lia = (SelectedAdapter)_lvListGeneral.Adapter;
				if (lia.IsListItemSelected(listItemIndex) == true)
				{
					// request confirmation from user that they really want to delelect the item in question
					_listItemIndexToBeDeselected = listItemIndex;
					UI.ShowMessageBox(
						this,
						UI.MessageBoxTitle.Confirmation,
						Resources.GetString(Resource.String.JD_verify_remove_all_options),
						UI.MessageBoxButtons.YesNo,
						DeselectListItemCallback
					);
					return false;
				}
				else
				{
					// don't proceed to next question if it's a multiple selection list
					// or readonly job. (if it's single then the prospective new JD will
					// respect this setting...
					if (Glob.BusLogic.JDI.CommonDetailInfo.jobItemType != JobItem.ItemType.Multi && Glob.BusLogic.JDI.IsCurrentDetailReadOnly() == false)
					{
						// we've got a new position!
						int selectedPosition = lia.GetSelectedPosition();

						// we've actually got an old position, and we're dealing with a single selection list...
						if (selectedPosition >= 0 && listItemIndex != selectedPosition)
						{
							_listItemIndexToBeDeselected = listItemIndex;
							UI.ShowMessageBox(
								this,
								UI.MessageBoxTitle.Confirmation,
								string.Format(Resources.GetString(Resource.String.JD_verify_remove_selected_option), Glob.BusLogic.JDI.ListDetailInfo.ListItems[listItemIndex].Name),
								UI.MessageBoxButtons.YesNo,
								DeselectListItemCallback
							);
							return false;
						}
					}
					lia.ToggleSelectedPosition(listItemIndex);
					return true;
				}
			}
			catch (Exception ex)
			{
				AppLog.LogException("ToggleSelectedPosition", ex);
				return false;
			}
		}

		void DeleteAutoActionCallback(object o, DialogClickEventArgs args)
		{
			try
			{ 
				// cancel button...
				if (args.Which == 2)
				{
					return;
				}

				// delete the auto properties for this detail, if they exist!
				if (Glob.BusLogic.DeleteJobActionsForDetail(Glob.BusLogic.JDI.CommonDetailInfo.currentJobDetail.GetID()) == false)
				{
					AppLog.LogMessage(AppLog.LogMT.Error, "DeleteAutoActionCallback", Glob.BusLogic.GetLastError());
				}
			}
			catch (Exception ex) { AppLog.LogException("DeleteAutoActionCallback", ex); }
		}

		void DeselectListItemCallback(object o, DialogClickEventArgs args)
		{
			try
			{
				// cancel button...
				if (args.Which == 2)
				{
					return;
				}

				// unselect list item
				SelectedAdapter lia = (SelectedAdapter) _lvListGeneral.Adapter;
				// The stored index is the tapped one. For a replaced single pick this toggles the
				// new item on.
				lia.ToggleSelectedPosition(_listItemIndexToBeDeselected);
			}
			catch (Exception ex) { AppLog.LogException("DeselectListItemCallback", ex); }
		}

		void RemovePhotoCallback(object o, DialogClickEventArgs args)
		{
			try
			{
				// cancel button...
				if (args.Which == 2)
				{
					return;
				}

				// clear data and UI controls....
				Glob.BusLogic.JDI.PhotoDetailInfo.PhotoData = null;
				ClearThumbnailImage(_ivThumbnailPreview, _tvThumbnailLabel);
				_imageAttached = false;
			}
			catch (Exception ex) { AppLog.LogException("RemovePhotoCallback", ex); }
		}

		void LowGPSPrecisionCallback(object o, DialogClickEventArgs args)
		{
			try
			{
				// the user is telling us to ignore the GPS fix: re-start the monitoring...
				if (args.Which == 2)
				{
					// Declining the low-precision reading resumes polling with the reading left
					// unaccepted.
					StartGPSTimer();
					return;
				}

				ReadingAccepted(true);
			}
			catch (Exception ex) { AppLog.LogException("LowGPSPrecisionCallback", ex); }
		}

		public void ShowDatePicker()
		{
			try
			{
				DateTime dateTime;
				// A failed parse leaves MinValue, so empty or unreadable text opens the picker at
				// now.
				DateTime.TryParse(_etDateGeneral.Text, out dateTime);
				if (dateTime == DateTime.MinValue)
				{
					dateTime = DateTime.Now;
				}
				// Converted to the zero-based month that the picker expects.
				int realMonth = dateTime.Month - 1;
				_datePicker.UpdateDate(dateTime.Year, realMonth, dateTime.Day);

				_datePicker.Show();
			}
			catch (Exception ex) { AppLog.LogException("ShowDatePicker", ex); }
		}

		public void ShowTimePicker()
		{
			try
			{
				DateTime dateTime;
				DateTime.TryParse(_etTimeGeneral.Text, out dateTime);
				if (dateTime == DateTime.MinValue)
				{
					dateTime = DateTime.Now;
				}
				_timePicker.UpdateTime(dateTime.Hour, dateTime.Minute);

				_timePicker.Show();
			}
			catch (Exception ex) { AppLog.LogException("ShowTimePicker", ex); }
		}

		public void TakeNewPhoto()
		{
			try
			{
				// should be handled by buttonbar already...
				if (_imageAttached == true)
				{
					UI.ShowMessageBox(this, UI.MessageBoxTitle.Attention, string.Format(Resources.GetString(Resource.String.JD_photo_max_no_reached), Glob.BusLogic.JDI.PhotoDetailInfo.MaxPhotos.ToString()));
					return;
				}

				// take new photo - this is an asynchronous event...
				if (TakeNewPhotograph() == false)
				{
					AppLog.LogMessage(AppLog.LogMT.Error, GetLastError());
				}
			}
			catch (Exception ex) { AppLog.LogException("TakeNewPhoto", ex); }
		}

		protected override bool OnNewPhotoTaken(string newPhotoFilePath)
		{
			try
			{
				// create the scaled image...
				if (AttachPhotograph(newPhotoFilePath, true) == false)
				{
					return Failure("OnNewPhotoTaken", GetLastError());
				}

				return true;
			}
			catch (Exception ex) { return Failure("OnNewPhotoTaken", ex); }
		}
		protected override bool OnExistingPhotoSelected(string existingPhotoFilePath)
		{
			try
			{
				// create the scaled image...
				if (AttachPhotograph(existingPhotoFilePath, false) == false)
				{
					return Failure("OnExistingPhotoSelected", GetLastError());
				}

				return true;
			}
			catch (Exception ex) { return Failure("OnExistingPhotoSelected", ex); }
		}

		private bool AttachPhotograph(string photoFilePath, bool newPhoto)
		{
			try
			{
				byte[] val = null;
				if (AttachPhotoFromFile(photoFilePath, newPhoto, _ivThumbnailPreview, _tvThumbnailLabel, ref val) == false)
				{
					return Failure("AttachPhotograph", GetLastError());
				}

				// store bitmap at the ready...
				_imageAttached = true;
				Glob.BusLogic.JDI.PhotoDetailInfo.PhotoData = val;

				return true;
			}
			catch (Exception ex) { return Failure("AttachPhotograph", ex); }
		}

		public void BrowsePhoto()
		{
			try
			{
				// should be handled by buttonbar already...
				if (_imageAttached == true)
				{
					UI.ShowMessageBox(this, UI.MessageBoxTitle.Attention, string.Format(Resources.GetString(Resource.String.JD_photo_max_no_reached), Glob.BusLogic.JDI.PhotoDetailInfo.MaxPhotos.ToString()));
					return;
				}

				// display thumbnail gallery
				GoToActivity(UI.AppActivity.Gallery);

				// ... return result expected via onActivityResult...

			}
			catch (Exception ex) { AppLog.LogException("BrowsePhoto", ex); }
		}

		public void RemovePhoto()
		{
			try
			{
				// ignore if no image is displayed
				if (_imageAttached == false)
				{
					UI.ShowMessageBox(this, UI.MessageBoxTitle.Information, Resources.GetString(Resource.String.JD_photo_no_photo_attached));
					return;
				}

				// else handle confirmation stuff and remove image...
				UI.ShowMessageBox(
					this,
					UI.MessageBoxTitle.Confirmation,
					Resources.GetString(Resource.String.JD_photo_remove_photo),
					UI.MessageBoxButtons.YesNo,
					RemovePhotoCallback
				);
			}
			catch (Exception ex) { AppLog.LogException("RemovePhoto", ex); }
		}

		protected override bool OnRealTimeBarcodeScanCancel()
		{
			try
			{
				// to be used in case of reverting to old barcode state
				_fromCancelledRealTimeScan = true;

				// Any barcode already shown is cleared only after confirmation, whether the scan
				// was cancelled or the clear button was pressed.
				if (_etBarcode.Text.Length > 0)
				{
					// there is already a barcode in place, we need to confirm removal
					UI.ShowMessageBox(
						this,
						UI.MessageBoxTitle.Confirmation,
						Resources.GetString(Resource.String.JDBarcode_confirm_clear_barcode),
						UI.MessageBoxButtons.YesNo,
						HandleBarcodeClearConfirmation
					);
				}
				else
				{
					SetBarcodeClearUIStatus(_fromCancelledRealTimeScan);
				}

				return true;
			}
			catch (Exception ex) { return Failure("OnRealTimeBarcodeScanCancel", ex); }
		}

		void HandleBarcodeClearConfirmation(object o, Android.Content.DialogClickEventArgs args)
		{
			// cancel button...
			if (args.Which == 2)
			{
				return;
			}

			SetBarcodeClearUIStatus(_fromCancelledRealTimeScan);
		}

		void HandleBarcodeNoAutoScanClearConfirmation(object o, Android.Content.DialogClickEventArgs args)
		{
			// cancel button...
			if (args.Which == 2)
			{
				// Restores the checkbox without firing BarcodeNoAutoScanClick, which would open
				// the confirmation again.
				if (_cbConfirmNoAutoScan.Checked == false)
				{
					// dodgy boolean logic to wrap original action - so that no further calls are made to the original event handler!
					_cbConfirmNoAutoScan.CheckedChange -= new EventHandler<CompoundButton.CheckedChangeEventArgs>(BarcodeNoAutoScanClick);
					_cbConfirmNoAutoScan.Checked = true;
					_cbConfirmNoAutoScan.CheckedChange += new EventHandler<CompoundButton.CheckedChangeEventArgs>(BarcodeNoAutoScanClick);
				}
				return;
			}

			SetManualEntryUIStatus();
		}
		
		void HandleReturnToAutoScan(object o, DialogClickEventArgs args)
		{
			// After an invalid-barcode message, scanning restarts only for Which equal to 0.
			if (args.Which == 0)
			{
				
				StartBarcodeRealTimeScan();
			}
		}

		/// <summary>
		/// Checks the scan against FormatExpression when one is set, otherwise against the default
		/// rule. An invalid code shows a message and leaves the field unchanged; a different code
		/// already shown needs confirmation before it is replaced.
		/// </summary>
		protected override bool OnRealTimeBarcodeScanned(string barcode)
		{
			string error = string.Empty;
			try
			{
				// first validate against the current format string - get this from the bus logic - store it there..
				if (Glob.BusLogic.JDI.BarcodeDetailInfo.FormatInfo.FormatExpression != null)
				{
					// check that it matches the regex pattern			
					if (Regex.Match(barcode, Glob.BusLogic.JDI.BarcodeDetailInfo.FormatInfo.FormatExpression).Success == false)
					{
						error = string.Format(Resources.GetString(Resource.String.JDBarcode_invalid_barcode), barcode);
						if (Glob.BusLogic.JDI.BarcodeDetailInfo.FormatInfo.FormatDescription != null)
						{
							error = error + " " + string.Format(Resources.GetString(Resource.String.JDBarcode_format_description), Glob.BusLogic.JDI.BarcodeDetailInfo.FormatInfo.FormatDescription);
						}

						// remove scanner
						UI.ShowMessageBox(
							this,
							UI.MessageBoxTitle.Attention,
							error,
							UI.MessageBoxButtons.OK,
							HandleReturnToAutoScan
						);
						return true;
					}
				}
				else
				{
					// check the barcode against the hard-wired default constraints (If there is no pattern setup)
					if (BarcodeInfo.IsDefaultBarcodeValid(barcode) == false)
					{
						AppLog.LogMessage(AppLog.LogMT.Warning, "barcode value " + barcode + " does not match default barcode validation constraint");
						
						// remove scanner
						UI.ShowMessageBox(
							this,
							UI.MessageBoxTitle.Attention,
							string.Format(Resources.GetString(Resource.String.JDBarcode_invalid_barcode), barcode),
							UI.MessageBoxButtons.OK,
							HandleReturnToAutoScan
						);
						return true;
					}
				}

				// store the scanned value in case the user needs to confirm reset
				_scannedBarcode = barcode;
				
				// Rescanning the same code needs no confirmation.
				if (_etBarcode.Text.Length > 0 && _etBarcode.Text != barcode)
				{
					UI.ShowMessageBox(
						this,
						UI.MessageBoxTitle.Confirmation,
						string.Format(Resources.GetString(Resource.String.JDBarcode_confirm_barcode_resent), barcode),
						UI.MessageBoxButtons.YesNo,
						HandleBarcodeOverride
					);
				}
				else
				{
					SetBarcodeValue(barcode);
				}

				return true;
			}
			catch (Exception ex) { return Failure("OnRealTimeBarcodeScanned", ex); }
		}

		void HandleBarcodeOverride(object o, DialogClickEventArgs args)
		{
			// cancel button...
			if (args.Which == 2)
			{
				return;
			}

			SetBarcodeValue(_scannedBarcode);
		}

		void SetBarcodeValue(string barcode)
		{
			// set the visible interface to the new state...
			_currentBarcodeState = BarcodeInfo.BarcodeJobDetailState.Scanned;
			// The controls are set first because every state clears the text; the barcode is
			// written afterwards.
			SetBarcodeControlsByCurrentState();

			// set the barcode itself
			_etBarcode.Text = barcode;
		}

		void SetBarcodeControlsByCurrentState()
		{
			SetBarcodeControlsByState(_currentBarcodeState);
		}

		void SetBarcodeControlsByState(BarcodeInfo.BarcodeJobDetailState state)
		{
			// put these in by default...
			bool oneLinerOnly = true;
			int editTextHeight = ViewGroup.LayoutParams.WrapContent;

			// unsubscribe to checked change events
			_cbConfirmNoAutoScan.CheckedChange -= new EventHandler<CompoundButton.CheckedChangeEventArgs>(BarcodeNoAutoScanClick);

			_etBarcode.SetCursorVisible(false);
			_etBarcode.SetSingleLine(oneLinerOnly);
			_etBarcode.LayoutParameters.Height = editTextHeight;
			_etBarcode.LayoutParameters = _etBarcode.LayoutParameters;

			// set all stuff based on current state
			switch (state)
			{
			case BarcodeInfo.BarcodeJobDetailState.Nothing:
				_tvBarcodeStatus.Text = GetString(Resource.String.JDBarcode_status_ready);
				_cbConfirmNoAutoScan.Visibility = ViewStates.Gone;
				_cbConfirmNoAutoScan.Enabled = false;
				_cbConfirmNoAutoScan.Checked = false;
				_etBarcode.Text = string.Empty;
				_etBarcode.Enabled = false;
				_etBarcode.Clickable = false;
				_etBarcode.InputType = Android.Text.InputTypes.Null;
				_etBarcode.Hint = "";
				break;

			case BarcodeInfo.BarcodeJobDetailState.ManualRbOff:
				_tvBarcodeStatus.Text = GetString(Resource.String.JDBarcode_status_manualentry);
				_cbConfirmNoAutoScan.Visibility = ViewStates.Visible;
				_cbConfirmNoAutoScan.Enabled = !Glob.BusLogic.JDI.IsCurrentDetailReadOnly();
				_cbConfirmNoAutoScan.Checked = false;
				_etBarcode.Text = string.Empty;
				_etBarcode.Enabled = false;
				_etBarcode.Clickable = false;
				_etBarcode.InputType = Android.Text.InputTypes.Null;
				_etBarcode.Hint = "";
				break;

			case BarcodeInfo.BarcodeJobDetailState.Scanned:
				_tvBarcodeStatus.Text = GetString(Resource.String.JDBarcode_status_scanning);
				_cbConfirmNoAutoScan.Visibility = ViewStates.Gone;
				_cbConfirmNoAutoScan.Enabled = false;
				_cbConfirmNoAutoScan.Checked = false;
				_etBarcode.Text = string.Empty;
				_etBarcode.Enabled = false;
				_etBarcode.Clickable = false;
				_etBarcode.InputType = Android.Text.InputTypes.Null;
				_etBarcode.Hint = "";
				break;

			case BarcodeInfo.BarcodeJobDetailState.ManualRbOn:
				_tvBarcodeStatus.Text = GetString(Resource.String.JDBarcode_status_manualentry);
				_cbConfirmNoAutoScan.Visibility = ViewStates.Visible;
				_cbConfirmNoAutoScan.Checked = true;
				_etBarcode.Text = string.Empty;
				if (Glob.BusLogic.JDI.IsCurrentDetailReadOnly() == false)
				{
					_etBarcode.Enabled = true;
					_etBarcode.Clickable = true;
					_cbConfirmNoAutoScan.Enabled = true;
					_etBarcode.SetCursorVisible(true);
					_etBarcode.InputType = Android.Text.InputTypes.ClassText;
					_etBarcode.Hint = Resources.GetString(Resource.String.JDBarcode_manual_entry_hint);
				}
				else
				{
					_etBarcode.Enabled = false;
					_etBarcode.Clickable = false;
					_etBarcode.InputType = Android.Text.InputTypes.Null;
					_cbConfirmNoAutoScan.Enabled = false;
				}
				break;
			}

			// re-subscribe to checked change events!
			_cbConfirmNoAutoScan.CheckedChange += new EventHandler<CompoundButton.CheckedChangeEventArgs>(BarcodeNoAutoScanClick);
		}

		public void ClearSketch()
		{
			try
			{
				_svGeneral.Clear();
			}
			catch (Exception ex)
			{
				AppLog.LogException("ClearSketch", ex);
			}
		}

		private void EditNote()
		{
			if (Glob.BusLogic.JDI.CommonDetailInfo.notesFunctionality == false)
			{
				return;
			}

			_popupPurpose = PopupPurpose.Notes;

			// two cases - (1) we've got an editable text field, or (2) a read only text field - just need static text message box
			if (Glob.BusLogic.JDI.IsCurrentDetailReadOnly() == false)
			{
				ShowEditTextPopup(Glob.BusLogic.JDI.CommonDetailInfo.runningNotes);
			}
			else
			{
				if (string.IsNullOrEmpty(Glob.BusLogic.JDI.CommonDetailInfo.runningNotes) == false)
				{
					// use label...
					ShowLabelPopup(Glob.BusLogic.JDI.CommonDetailInfo.runningNotes);
				}
			}
		}

		/// <summary>
		/// Saves and unloads first; a validation failure or an open confirmation keeps the user
		/// here, and a raised auto action goes to the job action screen, which is passed the
		/// requested screen.
		/// </summary>
		void SaveValueAndGoToActivity(UI.AppActivity requestedActivity)
		{
			try
			{
				bool vsResult;
				bool raiseAutoAction;

				vsResult = raiseAutoAction = false;

				if (SaveValueAndUnload(ref vsResult, ref raiseAutoAction) == false)
				{
					AppLog.LogMessage(AppLog.LogMT.Error, "SaveValueAndGoToActivity", GetLastError());
					return;
				}

				// user validation failure - just return silently
				if (vsResult == false)
				{
					return;
				}

				// go to requested screen
				if (raiseAutoAction == false)
				{
					GoToActivity(requestedActivity);
				}
				else
				{
					GoToJobActionActivity(requestedActivity, _pageState.CurrentDetailIndex, false);
				}

			}
			catch (Exception ex)
			{
				AppLog.LogException("SaveValueAndGoToActivity", ex);
			}
		}

		void GoToJobMenu()
		{
			try
			{
				// set this up before we attempt to save anything...
				SetUpJobMenu(_pageState.JobCode);

				JobMenu.Show();
			}
			catch (Exception ex)
			{
				AppLog.LogException("GoToJobMenu", ex);
			}
		}

		/// <summary>
		/// Unload runs only when the data is valid, so a failed validation leaves the detail loaded
		/// for correction.
		/// </summary>
		bool SaveValueAndUnload(ref bool vsResult, ref bool raiseAutoAction)
		{
			try
			{
				raiseAutoAction = vsResult = false;
				if (ValidateAndSave(ref vsResult, ref raiseAutoAction) == false)
				{
					return Failure("SaveValueAndUnload", GetLastError());
				}

				// user validation failure - just return silently
				if (vsResult == false)
				{
					return true;
				}

				if (Unload() == false)
				{
					return Failure("SaveValueAndUnload", GetLastError());
				}

				return true;
			}
			catch (Exception ex) { return Failure("SaveValueAndUnload", ex); }
		}

		void GoToActivity(UI.AppActivity actualActivity)
		{
			GoToActivity(actualActivity, false, UI.AppActivity.Diary, null);
		}

		void GoToJobActionActivity(UI.AppActivity requestedActivity, int nextDetailIndex, bool endOfDetails)
		{
			// extraInfo must be an object array holding the next detail index (int) and then the
			// end-of-details flag (bool); the JobAction case reads them in that order.
			GoToActivity(UI.AppActivity.JobAction, true, requestedActivity, new object[] {nextDetailIndex, endOfDetails});
		}

		void GoToActivity(UI.AppActivity actualActivity, bool storeRequestedActivity, UI.AppActivity requestedActivity, object extraInfo)
		{
			try
			{
				Intent intent;

				switch (actualActivity)
				{
					case UI.AppActivity.Diary:
						intent = new Intent(this, typeof(ActivityDiary));
						break;
					case UI.AppActivity.Contents:
						intent = new Intent(this, typeof(ActivityContents));
						intent.PutExtra("JobCode", _pageState.JobCode);
						break;
					case UI.AppActivity.Summary:
						intent = new Intent(this, typeof(ActivityJobSummary));
						intent.PutExtra("JobSummaryMode", (int)UI.JobSummaryMode.Normal);
						intent.PutExtra("JobCode", _pageState.JobCode);
						break;
					case UI.AppActivity.JobActionList:
						intent = new Intent(this, typeof(ActivityJobActionList));
						intent.PutExtra("JobCode", _pageState.JobCode);
						intent.PutExtra("PreviousActivity", (int)UI.AppActivity.JobDetail);
						intent.PutExtra("JobActionSummaryMode", false);
						intent.PutExtra("JobDetailIndex", _pageState.CurrentDetailIndex);
						break;
					case UI.AppActivity.JobAction:
						intent = new Intent(this, typeof(ActivityJobAction));
						intent.PutExtra("JobCode", _pageState.JobCode);
						intent.PutExtra("NewJobAction", true);
						intent.PutExtra("JobDetailIndex", _pageState.CurrentDetailIndex);
						intent.PutExtra("NextJobDetailIndex", (int)((object[])extraInfo)[0]);
						intent.PutExtra("EndOfDetails", (bool)((object[])extraInfo)[1]);
						break;
					case UI.AppActivity.JobInfo:
						intent = new Intent(this, typeof(ActivityJobInfo));
						intent.PutExtra("JobCode", _pageState.JobCode);
						break;
					case UI.AppActivity.DeviceDisconnect:
						intent = new Intent(this, typeof(ActivityDeviceDisconnect));
						break;
					case UI.AppActivity.Gallery:
						intent = new Intent(this, typeof(ActivityGallery));
						intent.PutExtra("JobCode", _pageState.JobCode);
						break;
					default:
						AppLog.LogMessage(AppLog.LogMT.Error, "GoToActivity", "Unhandled case '" + actualActivity.ToString() + "'");
						return;
				}
					
				// if a goto jobaction was needed store stuff
				if (storeRequestedActivity)
				{
					intent.PutExtra("PreviousActivity", (int)UI.AppActivity.JobDetail);
					intent.PutExtra("NextActivity", (int) requestedActivity);
				}

				// either start the new activity or wait to retrieve the data...
				if (actualActivity != iJob2.UI.AppActivity.Gallery)
				{
					StartActivity(intent);
					Finish();
				}
				else
				{
					// request code for getting a photo
					StartActivityForResult(intent, 3);
				}
			}
			catch (Exception ex)
			{
				AppLog.LogException ("GoToActivity", ex);
			}
		}

		protected override void OnNewJobMenuListItemClick (object sender, AdapterView.ItemClickEventArgs e)
		{
			RunOnUiThread (delegate {
				// close popupwindow
				NewJobMenu.Dismiss ();

				NewJobMenuItem njmi = NewJobMenuItems [e.Position];

				// we now have to save the current job detail.
				// important - this is a custom operation; we cannot call the
				// SaveValueAndGotoActivity() methods because the save is happening in 2 contexts at the same time:
				// before we create a new job, and before we go to a new activity...
				// ...the bus logic only needs to be informed about the new job after the current one's been saved - this is
				// normal shelved job behaviour...
				bool vsResult = false;
				bool raiseAutoAction = false;
				// vsResult starts false, so after a save failure nothing else happens.
				if (SaveValueAndUnload (ref vsResult, ref raiseAutoAction) == false) {
					AppLog.LogMessage (AppLog.LogMT.Error, "OnNewJobMenuListItemClick", GetLastError ());
				}

				if (vsResult == true)
				{
					if (raiseAutoAction == false) {
						CreateNewJobAndGoToDetail(njmi.JobTemplateCode);
					} else {
						// When an auto action is raised, the new job is not created; the user goes
						// to the job action screen instead.
						GoToJobActionActivity (UI.AppActivity.JobDetail, _pageState.CurrentDetailIndex, false);
					}
				}
			});
		}
		#endregion

		#region Button Click Handlers
		protected override void ViewActions ()
		{
			string module = "ViewActions";
			try {
				SaveValueAndGoToActivity (UI.AppActivity.JobActionList);
			} catch (Exception ex) {
				AppLog.LogException (module, ex);
			}
		}

		protected override void OnMenuItemClick (object sender, MenuClickEventArgs e)
		{
			bool vsResult;
			bool raiseAutoAction;
			UI.AppActivity toActivity;

			raiseAutoAction = false;
			switch (e.MenuItemType)
			{
			case DialogMenuItemType.Dashboard:
				toActivity = UI.AppActivity.Dashboard;
				break;
			case DialogMenuItemType.Diary:
				toActivity = UI.AppActivity.Diary;
				break;
			case DialogMenuItemType.ViewLog:
				toActivity = UI.AppActivity.LogViewer;
				break;
			default:
				base.OnMenuItemClick (sender, e);
				return;
			}

			// toActivity is used only when an auto action is raised; otherwise the base handler
			// navigates.
			vsResult = raiseAutoAction = false;

			if (SaveValueAndUnload(ref vsResult, ref raiseAutoAction) == false)
			{
				AppLog.LogMessage(AppLog.LogMT.Error, "OnMenuItemClick", GetLastError());
				return;
			}

			// user validation failure - just return silently
			if (vsResult == false)
			{
				return;
			}

			// go to requested screen
			if (raiseAutoAction == false)
			{
				base.OnMenuItemClick(sender, e);
			}
			else
			{
				GoToJobActionActivity(toActivity, _pageState.CurrentDetailIndex, false);
			}
		}

		void InternalErrorOKPressed(object o, DialogClickEventArgs args)
		{
			try
			{
				// all menus disabled anyway
				GoToActivity(UI.AppActivity.Diary);
			}
			catch (Exception ex) { AppLog.LogException("InternalErrorOKPressed", ex); }
		}

		void HandleToolbarButtonPress(ToolbarButtonName toolbarButtonName)
		{
			try
			{
				bool result = true;

				switch (toolbarButtonName)
				{
				case ToolbarButtonName.Previous:
					result = ShowNewDetail(false, false);
					break;
				case ToolbarButtonName.Contents:
					SaveValueAndGoToActivity(UI.AppActivity.Contents);
					break;
				case ToolbarButtonName.JobMenu:
					GoToJobMenu();
					break;
				case ToolbarButtonName.Next:
					result = ShowNewDetail(true, false);
					break;
				case ToolbarButtonName.NextUnanswered:
					result = ShowNewDetail(true, true);
					break;
				default:
					AppLog.LogMessage(AppLog.LogMT.Error, "HandleToolbarButtonPress", "Unhandled case '" + toolbarButtonName.ToString());
					return;
				}

				if (result == false)
				{
					// internal error message box - always goes to diary (only way to get back into job)...
					UI.ShowInternalErrorMessageBox(this, InternalErrorOKPressed);
				}
			}
			catch (Exception ex) { AppLog.LogException("HandleToolbarButtonPress", ex); }
		}

		void ToolbarButtonClick(object sender, ToolbarClickEventArgs e)
		{
			HandleToolbarButtonPress(e.ToolbarButton);
		}

		void GeneralListView_ItemClick (object sender, ListItemClickEventArgs args)
		{
			ListItemSelected (args.Position);
		}

		#endregion

		#region Delegates
		public void NoMoreUnansweredQuestions(object sender, EventArgs e)
		{

		}
		#endregion

		#region More Events
		// date set
		protected void DateSetListener(object sender, DatePickerDialog.DateSetEventArgs e)
		{
			try
			{ 
				_etDateGeneral.Text = e.Date.ToShortDateString();

				// put a sensible default in if we don't already have a time
				if (_etTimeGeneral.Text == string.Empty)
				{
					_etTimeGeneral.Text = DateTime.Now.ToShortTimeString();
				}

				// close soft keyboard
				InputMethodManager inputManager = (InputMethodManager)GetSystemService(Context.InputMethodService);

				// Take it out from view.
				inputManager.HideSoftInputFromWindow(_etDateGeneral.WindowToken, HideSoftInputFlags.None);
			}
			catch
			{
				UI.ShowToast (this, Resources.GetString(Resource.String.JD_date_selection_error));
			}
		}

		// time set
		protected void TimeSetListener(object sender, TimePickerDialog.TimeSetEventArgs e)
		{
			try
			{
				// construct a DateTime from the picked hour and minute so that it can be
				// formatted as a short time string
				DateTime time = new DateTime (2012, 1, 1, e.HourOfDay, e.Minute, 0);

				// set the time on the control!
				_etTimeGeneral.Text = time.ToShortTimeString();
			}
			catch
			{
				UI.ShowToast(this, Resources.GetString(Resource.String.JD_time_selection_error));
			}
		}

		public void ClearDateButtonClick(object sender, EventArgs e)
		{
			_etDateGeneral.Text = string.Empty;
			_etTimeGeneral.Text = string.Empty;
			_etTimeGeneral.Hint = Resources.GetString(Resource.String.JDDateTime_touch_to_edit_time);
		}

		public void TodayDateButtonClick(object sender, EventArgs e)
		{
			DateTime now = DateTime.Now;
			_etDateGeneral.Text = now.ToShortDateString();
			_etTimeGeneral.Text = now.ToShortTimeString();
		}

		public void OnDateClicked (object sender, View.TouchEventArgs e)
		{
			if (e.Event.Action == MotionEventActions.Up && Glob.BusLogic.JDI.IsCurrentDetailReadOnly() == false)
			{
				ShowDatePicker();
			}
		}

		public void OnTimeClicked(object sender, View.TouchEventArgs e)
		{
			// The time picker opens only once a date has been entered.
			if (e.Event.Action == MotionEventActions.Up && Glob.BusLogic.JDI.IsCurrentDetailReadOnly() == false && _etDateGeneral.Text != string.Empty)
			{
				ShowTimePicker();
			}
		}

		public void NewPhotoButtonClick(object sender, EventArgs e)
		{
			TakeNewPhoto();
		}

		public void BrowsePhotoButtonClick(object sender, EventArgs e)
		{
			BrowsePhoto();
		}

		public void RemovePhotoButtonClick(object sender, EventArgs e)
		{
			RemovePhoto();
		}

		public void AcceptGPSButtonClick(object sender, EventArgs e)
		{
			AcceptGPSFix();
		}

		public void BarcodeScanButtonClick(object sender, EventArgs e)
		{
			StartBarcodeRealTimeScan();
		}

		public void BarcodeClearButtonClick(object sender, EventArgs e)
		{
			// to be used in case of reverting to old barcode state
			_fromCancelledRealTimeScan = false;

			if (_etBarcode.Text.Length > 0)
			{
				// there is already a barcode in place, we need to confirm removal
				UI.ShowMessageBox(
					this,
					UI.MessageBoxTitle.Confirmation,
					Resources.GetString(Resource.String.JDBarcode_confirm_clear_barcode),
					UI.MessageBoxButtons.YesNo,
					HandleBarcodeClearConfirmation
				);
			}
			else
			{
				SetBarcodeClearUIStatus(_fromCancelledRealTimeScan);
			}
		}

		void SetBarcodeClearUIStatus(bool fromCancelledRealTimeScan)
		{
			// if we came from a cancelled real time scan then return manually
			// entry will be correctly dislayed if it was enabled before we went into real time scanning
			if (fromCancelledRealTimeScan == true)
			{
				_currentBarcodeState = BarcodeInfo.BarcodeJobDetailState.ManualRbOff;
				SetBarcodeControlsByCurrentState();
				return;
			}

			_currentBarcodeState = BarcodeInfo.BarcodeJobDetailState.Nothing;
			SetBarcodeControlsByCurrentState();
		}

		public void BarcodeNoAutoScanClick(object sender, EventArgs e)
		{
			if (_etBarcode.Text.Length > 0)
			{
				UI.ShowMessageBox(
					this,
					UI.MessageBoxTitle.Confirmation,
					Resources.GetString(Resource.String.JDBarcode_confirm_clear_barcode),
					UI.MessageBoxButtons.YesNo,
					HandleBarcodeNoAutoScanClearConfirmation
				);
				return;
			}

			SetManualEntryUIStatus();
		}

		void SetManualEntryUIStatus()
		{
			// Reads the checkbox as it is now, so this also works after the confirmation dialog
			// has closed.
			if (_cbConfirmNoAutoScan.Checked == true)
			{
				_currentBarcodeState = BarcodeInfo.BarcodeJobDetailState.ManualRbOn;
				SetBarcodeControlsByCurrentState();
				return;
			}

			_currentBarcodeState = BarcodeInfo.BarcodeJobDetailState.ManualRbOff;
			SetBarcodeControlsByCurrentState();
		}

		public void ResetGPSButtonClick(object sender, EventArgs e)
		{
			ResetGPSFix();
		}
		#endregion

		#region Checkbox and other change event handlers
		public void OnGPSConfirmNoFixChanged(object sender, CompoundButton.CheckedChangeEventArgs ea)
		{
			NoFixChecked(ea.IsChecked);
		}

		public void OnBarcodeNoAutoScan(object sender, CompoundButton.CheckedChangeEventArgs ea)
		{
			NoAutoScanChecked(ea.IsChecked);
		}
		#endregion

		#region Clear Sketch Button
		public void ClearSketchButtonClick(object sender, EventArgs e)
		{
			ClearSketch();
		}
		#endregion
		
		#region (New) Notes functionality
		void NotesClick(object sender, EventArgs e)
		{
			EditNote();
		}

		protected override void PopupClosed(object sender, CloseEventArgs e)
		{
			// read only notes need no code at all!
			if (_popupDialog.PopupType == PopupDialogType.Label)
			{
				return;
			}
			// OKed notes need to store notes...
			else if (e.Result == PopupDialogResult.OK)
			{
				switch (_popupPurpose)
				{
				case PopupPurpose.Notes:
					Glob.BusLogic.JDI.CommonDetailInfo.runningNotes = _popupDialog.Text;
					UpdateNotesImage();
					break;
				}
			}
		}
		#endregion
	}
}
