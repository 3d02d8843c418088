/*
 * Loads or creates one job action record, shows its raise fields (reason, action required,
 * priority, required date, cause, responsibility and a general photo) and its closure fields
 * (details, closure photo and sketch signature), then validates, saves and moves to another
 * screen. OnBackgroundLoad fills _jobAction and _jobItem off the UI thread.
 * OnBackgroundLoadFinished then runs SetupOtherWidgets, which wires or locks widgets by three
 * business-logic editability checks, and RefreshContents, which copies the record into them. Save
 * goes through ValidateData, an optional Yes/No prompt, DoSave and GoToActivity. Cancel compares
 * the screen with the record in HasInfoChanged. _pageState carries identity and navigation through
 * the bundle, and its PhotoTypePressed routes every photo result and removal to the general or the
 * closure slot.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using System;
using System.Collections.Generic;
using Java.Lang;
using Origin.iJob2.Model;
using Origin.GenLib;
using Origin.Controls.AndroidWidgets;

namespace Origin.iJob2
{
	/// <summary>
	/// ScreenSize and Orientation are listed as handled changes, so Android does not recreate the
	/// activity on rotation and the loaded action and unsaved edits stay in place; StateHidden
	/// keeps the soft keyboard closed when the screen opens.
	/// </summary>
	[Activity(ConfigurationChanges = Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.Orientation
		, WindowSoftInputMode = SoftInput.StateHidden)]

	public class ActivityJobAction : iJobActivity
	{
		private TextView _tvReference;
		private TextView _tvPhoto;
		private EditText _etJobDetailText;
		private EditText _etReason;
		private ImageView _ivPhoto;
		private ImageView _ivReason;
		private ImageView _ivActionRequired;
		private EditText _etActionRequired;
		private TextView _tvPriorityBorder;
		private LinearLayout _llRequiredDate;
		private LinearLayout _llAllCloseFields;
		/// <summary>
		/// Despite its prefix this is a TextView holding the required date as ToShortDateString
		/// text; DoSave and ValidateData read it back with DateTime.Parse, which uses the same
		/// current culture, so the text written by DateSetListener parses again.
		/// </summary>
		private TextView _etRequiredDate;
        private TextView _tvCauseBorder;
		private TextView _tvResponsibilityBorder;
		private TextView _tvRequiredDate;        
        private TextView _tvCause;
		private TextView _tvResponsibility;
		private Button _btAddRemovePhoto;
		private Button _btUseExistingPhoto;
		private Button _btAddRemoveClosurePhoto;
		private Button _btUseExistingClosurePhoto;
		private Button _btClearSketch;
		/// <summary>
		/// The five popup dialogs are created by SetupListPopup only when raise info is editable;
		/// otherwise they stay null, and both PopulateListPopup overloads then load the item lists
		/// without filling any dialog.
		/// </summary>
		private Dialog _lpPriority;
		private Dialog _lpNonconfCause;
		private Dialog _lpResponsibility;
		private Dialog _lpReason;
		private Dialog _lpActionRequired;		
		private LinearLayout _llCause;
		private LinearLayout _llResponsibility;
		/// <summary>
		/// True while a thumbnail for that slot is shown; set from the stored bytes in
		/// RefreshContents and by AttachPhotograph, cleared by RemovePhoto. AddPhoto refuses a
		/// second photo while it is true and RemovePhoto has nothing to remove while it is false.
		/// </summary>
		private bool _imageAttached = false;
		private bool _closureimageAttached = false;
		/// <summary>
		/// Set by every attach and every removal and never cleared here, so HasInfoChanged reports
		/// a change even when a photo is removed and another one added back.
		/// </summary>
		private bool _photoValueChanged = false;
		/// <summary>
		/// -1 means nothing is picked. Any other value indexes the matching list
		/// (_priorityListItems, _causeListItems, _responsibilityListItems), so it is only
		/// meaningful for the list loaded at the same time; it is set from the stored code in
		/// PopulateListPopup and from the user's pick in the item click handlers.
		/// </summary>
		private int _selectedPriorityIndex = -1;
		private int _selectedNonConfCauseIndex = -1;
		private int _selectedResponsibilityIndex = -1;
		/// <summary>
		/// Created once in SetupOtherWidgets when raise info is editable; ShowDatePicker moves it
		/// to the current text date before each show.
		/// </summary>
		private DatePickerDialog _datePicker;
		/// <summary>
		/// Holds the closure signature; ValidateData and HasInfoChanged only look at its point
		/// count.
		/// </summary>
		private SketchView _svSignature;
		private EditText _etCloseDetails;
		private CheckBox _cbCloseJobAction;
		private ImageView _ivClosurePhoto;
		private TextView _tvClosurePhoto;
		/// <summary>
		/// Each PopulateListPopup(Preset) call overwrites these two, so after RefreshContents they
		/// refer to the action-required popup's buttons, which are the ones DisposeObjects
		/// releases.
		/// </summary>
		private ImageButton _btListPopupOK;
		private ImageButton _btListPopupCancel;
		/// <summary>
		/// Filled by OnRestoreUIState and written back by SaveUIState; OnBackgroundLoad reads it,
		/// so it must be filled before the load starts.
		/// </summary>
		private PageState _pageState;
		/// <summary>
		/// Loaded or created in OnBackgroundLoad and read by nearly every method here, including
		/// the editability checks in SetupOtherWidgets, so no widget setup may run before the load
		/// has finished.
		/// </summary>
		private JobAction _jobAction;
		/// <summary>
		/// Gives the description shown in the read-only detail text and the ID that filters the
		/// preset lists.
		/// </summary>
		private JobItem _jobItem;
		/// <summary>
		/// Filled by the BasicList overload of PopulateListPopup; DoSave turns the selected index
		/// back into a code through this list.
		/// </summary>
		private List<SimpleListItem> _priorityListItems = null;
		private List<SimpleListItem> _causeListItems = null;
		private List<SimpleListItem> _responsibilityListItems = null;		
		/// <summary>
		/// Source lists for the two multi-select popups; the adapter's selected positions index
		/// into them when PopulateMultiListSelectTextBox builds the text.
		/// </summary>
		private List<Preset> _reasonListItems = null;		
		private List<Preset> _actionRequiredListItems = null;		

		/// <summary>
		/// Identity and navigation values for this screen, written to the bundle by SaveUIState and
		/// read back by OnRestoreUIState so they survive the activity being recreated.
		/// </summary>
		public struct PageState
		{
			public string JobCode;
			public string JobActionCode;
			/// <summary>
			/// When true OnBackgroundLoad creates a fresh action for the detail at JobDetailIndex
			/// and RefreshContents shows the next auto-number; when false the action named by
			/// JobActionCode is loaded and its own detail ID is used.
			/// </summary>
			public bool NewJobAction;
			public int JobDetailIndex;
			/// <summary>
			/// Target of Cancel and Back; GoToActivity(false) handles only JobActionList, JobDetail
			/// and Summary and fails on anything else, including the Unset restore default.
			/// </summary>
			public UI.AppActivity PreviousActivity;
			public UI.AppActivity NextActivity;
			/// <summary>
			/// Used only when Save goes to JobDetail and EndOfDetails is false; at the end of the
			/// details JobDetailIndex is sent again instead.
			/// </summary>
			public int NextJobDetailIndex;
			public bool EndOfDetails;
			/// <summary>
			/// Which photo slot the last photo button press was for; AttachPhotograph and
			/// RemovePhoto read it to pick the slot, the view and the attached flag.
			/// </summary>
			public JobAction.PhotoType PhotoTypePressed;
		}

		// ================================= Overriden Activity Methods ==================================		
		protected override void OnCreate(Bundle bundle)
		{
			// The two-argument OnCreate sets up the base screen with its title before SetupScreen
			// adds the layout; on any failure the error is logged, the log viewer is opened and
			// this activity is finished, so a half-built screen is never left showing.
			try
			{
				// Set up the screen in the base class first
				this.OnCreate(bundle, "Job Action");

				if (!SetupScreen())
				{
					// Display error message and log internal error
					AppLog.LogMessage(AppLog.LogMT.Error, "OnCreate", this.GetLastError());

					// Show error log screen so user can email logs
					StartActivity(typeof(ActivityLogViewer));
					Finish();
					return;
				}
			}
			catch (System.Exception ex)
			{
				AppLog.LogException("OnCreate", ex);

				// Show error log screen so user can email logs
				StartActivity(typeof(ActivityLogViewer));
				Finish();
			}
		}

		// =================================== Activity Life Cycle Methods ====================================

		private bool SetupScreen()
		{
			// Only the layout and heading are set here; the other widgets depend on the loaded
			// _jobAction for their editability checks, so SetupOtherWidgets waits for
			// OnBackgroundLoadFinished.
			try
			{
				// Setup which xml layout to use
				if (!SetupContentView(Resource.Layout.page_job_action))
					return this.Failure("SetupScreen", this.GetLastError());

				// Headings for each row
				if (!SetupTextView(Resource.Id.llHeading, Resource.String.job_action_heading))
					return this.Failure("SetupScreen", this.GetLastError());

				return true;
			}
			catch (System.Exception ex)
			{
				return this.Failure("SetupScreen", ex);
			}
		}

		/// <summary>
		/// Finds every widget, then applies three separate editability checks: raise info (reason,
		/// action required, priority, date, cause, responsibility, general photo), closure info
		/// (details, closure photo, sketch, close checkbox) and the whole action (Save/Cancel
		/// buttons or only Back). Editable parts get click handlers, hints and popups; locked parts
		/// are styled read-only and get no handlers.
		/// </summary>
		private bool SetupOtherWidgets()
		{
			try
			{
				// The three dropdown arrows are kept only as locals because nothing after setup
				// needs them; they are disposed at the end of this method.
				ImageView ivPriorityDropdown = null;
				ImageView ivCauseDropdown = null;
				ImageView ivResponsibilityDropdown = null;

				_tvReference = FindViewById<TextView>(Resource.Id.JobActionReference);
				_etJobDetailText = FindEditText(Resource.Id.etJobActionJobDetailText);
				// This FindEditText overload also returns the dropdown arrow beside the field
				// through the ref argument, which is the view that opens the reason popup.
				_etReason = FindEditText(Resource.Id.etReason, ref _ivReason);
				_ivPhoto = FindViewById<ImageView>(Resource.Id.ivPhoto);
				_tvPhoto = FindViewById<TextView>(Resource.Id.tvPhoto);

				_btAddRemovePhoto = FindViewById<Button>(Resource.Id.btAddRemovePhoto);
				_btUseExistingPhoto = FindViewById<Button>(Resource.Id.btUseExistingPhoto);
				
				_btAddRemoveClosurePhoto = FindViewById<Button>(Resource.Id.btAddRemoveClosurePhoto);
				_btUseExistingClosurePhoto = FindViewById<Button>(Resource.Id.btUseExistingClosurePhoto);
				
				_etActionRequired = FindEditText(Resource.Id.etActionRequired, ref _ivActionRequired);
				_tvPriorityBorder = FindTextView(Resource.Id.svPriority, ref ivPriorityDropdown);

				_tvRequiredDate = FindViewById<TextView>(Resource.Id.tvRequiredDate);
				// Also returns the row layout holding the date, so RefreshContents can hide the
				// whole row when the required date feature is off.
				_etRequiredDate = FindDateTextView(Resource.Id.dtpDate, ref _llRequiredDate);

				_tvCause = FindViewById<TextView>(Resource.Id.tvCause);
				_tvCauseBorder = FindTextView(Resource.Id.svCause, ref _llCause, ref ivCauseDropdown);

				_tvResponsibility = FindViewById<TextView>(Resource.Id.tvResponsibility);
				_tvResponsibilityBorder = FindTextView(Resource.Id.svResponsibility, ref _llResponsibility, ref ivResponsibilityDropdown);
				
				_svSignature = FindViewById<SketchView>(Resource.Id.jaSketch);
				_cbCloseJobAction = FindViewById<CheckBox>(Resource.Id.cbClose);			
				_llAllCloseFields = FindViewById<LinearLayout>(Resource.Id.llCloseFields);
				_etCloseDetails = FindEditText(Resource.Id.etCloseDetails);
				_ivClosurePhoto = FindViewById<ImageView>(Resource.Id.ivClosurePhoto);
				_tvClosurePhoto = FindViewById<TextView>(Resource.Id.tvClosurePhoto);
				_btClearSketch = FindViewById<Button>(Resource.Id.btClearSketch);

				// Starts unticked so RefreshContents alone decides the final state from the
				// record.
				_cbCloseJobAction.Checked = false;

				UI.MakeEditTextReadOnly(this, _etJobDetailText);
				
				if (Glob.BusLogic.ActionRaiseInfoIsEditable(Glob.GData.CurrentJob.GetJobHeader(), _jobAction))
				{
					//Setup Input fields
					_etReason.Hint = this.Resources.GetString(Resource.String.bSelect);
					_ivReason.Click += new System.EventHandler(ReasonDropdownClicked);

					_etActionRequired.Hint = this.Resources.GetString(Resource.String.bSelect);
					_ivActionRequired.Click += new System.EventHandler(RequiredActionsDropdownClicked);

					_tvPriorityBorder.Click += new System.EventHandler(PriorityDropdownClicked);
					ivPriorityDropdown.Click += new System.EventHandler(PriorityDropdownClicked);

					_btAddRemovePhoto.Click += new System.EventHandler(AddRemovePhotoClicked);
					_btUseExistingPhoto.Click += new System.EventHandler(UseExistingPhotoClicked);

					_tvCauseBorder.Click += new System.EventHandler(NonconfCauseDropdownClicked);
					ivCauseDropdown.Click += new System.EventHandler(NonconfCauseDropdownClicked);

					_tvResponsibilityBorder.Click += new System.EventHandler(NonconfResponsibilityDropdownClicked);
					ivResponsibilityDropdown.Click += new System.EventHandler(NonconfResponsibilityDropdownClicked);

					// The date field reacts to Touch rather than Click and is made non-clickable;
					// OnRequiredDateClicked filters the touch events itself.
					_etRequiredDate.Touch += OnRequiredDateClicked;
                    _etRequiredDate.Hint = this.Resources.GetString(Resource.String.bSelectDate);
                    _etRequiredDate.Clickable = false;
				
					//Setup pop-ups (list boxes)
					if (!SetupListPopup(ref _lpPriority, iJobActivity.PopupListType.Single)) // Single
						return this.Failure("SetupOtherWidgets", this.GetLastError());
					
					if (!SetupListPopup (ref _lpNonconfCause, iJobActivity.PopupListType.Single)) // Single
						return this.Failure("SetupOtherWidgets", this.GetLastError());
					
					if (!SetupListPopup (ref _lpResponsibility, iJobActivity.PopupListType.Single)) // Single
						return this.Failure("SetupOtherWidgets", this.GetLastError());

					if (!SetupListPopup (ref _lpReason, iJobActivity.PopupListType.Multiple)) // multi
						return this.Failure("SetupOtherWidgets", this.GetLastError());

					if (!SetupListPopup(ref _lpActionRequired, iJobActivity.PopupListType.Multiple)) // multi
						return this.Failure("SetupOtherWidgets", this.GetLastError());	

					//Setup Data Picker
					DateTime now = DateTime.Now;
					// Android's DatePickerDialog takes zero-based months, so the current month is
					// reduced by one; ShowDatePicker moves the date again before each show.
					if (_datePicker == null)
						_datePicker = new DatePickerDialog (this, DateSetListener, now.Year, now.Month - 1, now.Day);

				}
				else
				{
					// Locked raise info: fields become read-only, the arrows that open the
					// multi-select popups are removed, and no popups or date picker are created,
					// so the dialog and picker fields stay null.
					UI.MakeEditTextReadOnly(this, _etReason);
					_ivReason.Visibility = ViewStates.Gone;

					UI.MakeEditTextReadOnly(this, _etActionRequired);
					_ivActionRequired.Visibility = ViewStates.Gone;

					UI.MakeTextLookReadOnly(this, _tvPriorityBorder);
					UI.MakeImageViewLookReadOnly(this, ivPriorityDropdown);

					UI.MakeTextLookReadOnly(this, _etRequiredDate);
					UI.MakeTextLookReadOnly(this, _tvCauseBorder);
					UI.MakeImageViewLookReadOnly(this, ivCauseDropdown);
					UI.MakeTextLookReadOnly(this, _tvResponsibilityBorder);
					UI.MakeImageViewLookReadOnly(this, ivResponsibilityDropdown);

					_btAddRemovePhoto.SetBackgroundDrawable(this.Resources.GetDrawable(Resource.Drawable.button_green_readonly));
					_btUseExistingPhoto.SetBackgroundDrawable(this.Resources.GetDrawable(Resource.Drawable.button_green_readonly));
				}

				// Closure editability is checked on its own, so an action can keep locked raise
				// fields and still be closable.
				if (Glob.BusLogic.ActionClosureInfoIsEditable(Glob.GData.CurrentJob.GetJobHeader(), _jobAction))
				{
					_etCloseDetails.Hint = this.Resources.GetString(Resource.String.bSelect);

					_btAddRemoveClosurePhoto.Click += new System.EventHandler(AddRemoveClosurePhotoClicked);
					_btUseExistingClosurePhoto.Click += new System.EventHandler(UseExistingClosurePhotoClicked);

					_btClearSketch.Click += new System.EventHandler(ClearSketchButtonClick);

					// Attached before RefreshContents runs, so the Checked assignments there and
					// in UncheckCloseNow also run ToggleCloseJobAction.
					_cbCloseJobAction.CheckedChange += ToggleCloseJobAction;
				}
				else
				{
					UI.MakeEditTextReadOnly(this, _etCloseDetails);
					_btAddRemoveClosurePhoto.SetBackgroundDrawable(this.Resources.GetDrawable(Resource.Drawable.button_green_readonly));
					_btUseExistingClosurePhoto.SetBackgroundDrawable(this.Resources.GetDrawable(Resource.Drawable.button_green_readonly));
					_svSignature.Enabled = false;
					_btClearSketch.SetBackgroundDrawable(this.Resources.GetDrawable(Resource.Drawable.button_green_readonly));
					_cbCloseJobAction.Enabled = false;
				}

				// Fully editable actions get Save and Cancel; others get only Back, which leaves
				// without checking for changes.
				if (Glob.BusLogic.ActionIsEditable(Glob.GData.CurrentJob.GetJobHeader(), _jobAction))
				{
					// Button area
					if (!SetupButtonArea(new int[2] { Resource.String.btSave, Resource.String.btCancelPage },
					                     new EventHandler[2] { new System.EventHandler(SaveButtonClick), new System.EventHandler(CancelButtonClick) },
					                     false))
						return this.Failure("SetupOtherWidgets", this.GetLastError());
				}
				else
                {
					if (!SetupButtonArea(new int[1] { Resource.String.btBack}, new EventHandler[1] { new System.EventHandler(BackButtonClick) }, false))
                        return this.Failure("SetupOtherWidgets", this.GetLastError());
                }

				// Released here because nothing else keeps these locals; DisposeObjects covers
				// only fields.
				ivPriorityDropdown.Dispose();
				ivCauseDropdown.Dispose();
				ivResponsibilityDropdown.Dispose();

				return true;
			}
			catch (System.Exception ex)
			{
				return this.Failure("SetupOtherWidgets", ex);
			}
		}

		/// <summary>
		/// Finds an image button inside a popup dialog by its layout ID, attaches the handler and
		/// sets its icon; the ref argument stores the button in a field so DisposeObjects can
		/// release it later.
		/// </summary>
		private void SetupMultiSelectListButton(Dialog popupDialog, int layoutResourceID, int drawableResourceID, System.EventHandler handler, ref ImageButton imageButton)
		{
			imageButton = (ImageButton)popupDialog.FindViewById(layoutResourceID);
			imageButton.Click += new System.EventHandler(handler);
			imageButton.SetImageResource(drawableResourceID);
		}

		protected override bool OnBackgroundLoad()
		{
			// NOTE: this function is called asynchronously! Do not touch any UI controls here
			try
			{
				JobDetail jobDetail;
				// A new action is created for the detail at JobDetailIndex using the current job's
				// header ID and version; an existing one is loaded by JobActionCode, and its
				// detail is then found through the detail ID stored in the action.
				if (_pageState.NewJobAction)
				{
					JobHeader jobHeader = Glob.GData.CurrentJob.GetJobHeader();
					jobDetail = Glob.GData.CurrentJob.GetJobDetail(_pageState.JobDetailIndex);

					if (!Glob.BusLogic.CreateJobAction(jobHeader.GetID(), jobDetail.GetID(), jobHeader.GetVersionID(), ref _jobAction))
						return this.Failure("OnBackgroundLoad", Glob.BusLogic.GetLastError());
				}
				else
				{
					// Load job action
					if (!Glob.BusLogic.LoadJobAction(_pageState.JobActionCode, ref _jobAction))
						return this.Failure("OnBackgroundLoad", Glob.BusLogic.GetLastError());

					// Load job detail
					int iJobDetailID = _jobAction.GetJobDetailID();
					// In this branch the detail comes from the action itself, so JobDetailIndex
					// from the page state is not used to find it.
					jobDetail = null;
					if (!Glob.BusLogic.LoadJobDetail(iJobDetailID, ref jobDetail))
						return this.Failure("OnBackgroundLoad", Glob.BusLogic.GetLastError());
				}
				// The job item is needed for the description line and for the ID that filters both
				// preset lists in RefreshContents.
				if (!Glob.BusLogic.GetJobItemFromJobDetail(jobDetail, ref _jobItem))
					return this.Failure("OnBackgroundLoad", Glob.BusLogic.GetLastError());

				return true;
			}
			catch (System.Exception ex)
			{
				return this.Failure("OnBackgroundLoad", ex);
			}
		}

		protected override bool OnBackgroundLoadFinished()
		{
			try
			{
				// SetupOtherWidgets must come first, because RefreshContents writes into the views
				// it finds and fills the popups it creates.
				if (!SetupOtherWidgets())
					return this.Failure("OnBackgroundLoadFinished", this.GetLastError());

				if (!RefreshContents())
					return this.Failure("OnBackgroundLoadFinished", this.GetLastError());

				return true;
			}
			catch (System.Exception ex)
			{
				return this.Failure("OnBackgroundLoadFinished", ex);
			}
		}

		private bool RefreshContents()
		{
			try
			{
				// Update UI with data
				if (_pageState.NewJobAction)
				{
					// A new action shows the next auto-number string from the action reference
					// settings; this string goes only to the label.
					string refNumberString = "";
					if (!Glob.BusLogic.GetAutoNumberString(Glob.BusLogic.iJob2Settings.jobActionRefSettings, ref refNumberString))
						return this.Failure("RefreshContents", Glob.BusLogic.GetLastError());
					_tvReference.Text = refNumberString;
				}
				else
				{
					_tvReference.Text = _jobAction.GetReference();
				}
				_etJobDetailText.Text = _jobItem.GetDescription();
				
				SetEditTextText(_etReason, _jobAction.GetNonConformanceDetails());
				// Loads the reason presets for this job item into _reasonListItems and, when the
				// popup exists, into the dialog, then wires that dialog's OK and Cancel buttons.
				PopulateListPopup(Preset.PresetCategory.ReasonForNonconformance, new SelectedAdapter.ListItemClickHandler(ReasonListView_ItemClick), ref _lpReason, ref _reasonListItems);
				// The reason dropdown arrow shows only while the action is not yet raised (Created)
				// and presets exist for this job item.
				_ivReason.Visibility = (_jobAction.GetStatus() != JobAction.RaisedStatus.Created || _reasonListItems.Count <= 0) ? ViewStates.Gone : ViewStates.Visible;

				SetEditTextText(_etActionRequired, _jobAction.GetCorrectiveActionDetails());
				PopulateListPopup(Preset.PresetCategory.CorrectiveActionRequired, new SelectedAdapter.ListItemClickHandler(RequiredActionsListView_ItemClick), ref _lpActionRequired, ref _actionRequiredListItems);
				// Same rule as the reason arrow: hidden unless the action is still Created and
				// there is at least one preset.
				_ivActionRequired.Visibility = (_jobAction.GetStatus() != JobAction.RaisedStatus.Created || _actionRequiredListItems.Count <= 0) ? ViewStates.Gone : ViewStates.Visible;

				SetEditTextText(_etCloseDetails, _jobAction.GetClosureDetails());
				// WhenToClose CloseNow ticks the box here. The status check further down sets the
				// final state.
				if (_jobAction.GetWhenToClose() == JobAction.WhenToClose.CloseNow)
					_cbCloseJobAction.Checked = true;


				// Shows any stored photos and sets the attached flags from them, so AddPhoto and
				// RemovePhoto start from the record's real state.
				if (!SetThumbnailImageFromBytes(_jobAction.GetPhotograph(JobAction.PhotoType.General), _ivPhoto, _tvPhoto, ref _imageAttached))
					return this.Failure("RefreshContents", this.GetLastError());

				if (!SetThumbnailImageFromBytes(_jobAction.GetPhotograph(JobAction.PhotoType.Closure), _ivClosurePhoto, _tvClosurePhoto, ref _closureimageAttached))
					return this.Failure("RefreshContents", this.GetLastError());

				// Chooses Add or Remove captions and the visibility of the use-existing buttons
				// from whether photo bytes are stored.
				if (!UpdatePhotoButtonAppearances(JobAction.PhotoType.General))
					return this.Failure("RefreshContents", this.GetLastError());

				if (!UpdatePhotoButtonAppearances(JobAction.PhotoType.Closure))
					return this.Failure("RefreshContents", this.GetLastError());

				// Priority is always loaded; a stored code that matches an item fills the field
				// and _selectedPriorityIndex.
				if (!PopulateListPopup(BasicList.BasicListType.NonConfPriority, _jobAction.GetNonconfPriorityCode(), 
				                       new SelectedAdapter.ListItemClickHandler(PriorityListView_ItemClick), ref _lpPriority, ref _priorityListItems))
					return this.Failure("RefreshContents", this.GetLastError());
				
				// A stored null date leaves the field empty so the hint shows; with the feature
				// off both the label and the date row are hidden.
				if (Glob.BusLogic.iJob2Settings.usingNCReqdDate)
				{
					if (_jobAction.GetNonconfReqdDate() != MiscFunc.GetNullDate())
                        _etRequiredDate.Text = _jobAction.GetNonconfReqdDate().Date.ToShortDateString();
                }
                else
                {
                   _tvRequiredDate.Visibility = ViewStates.Gone;
                   _llRequiredDate.Visibility = ViewStates.Gone;
                }

                if (Glob.BusLogic.iJob2Settings.usingNCCauses)
                {
                    if (!PopulateListPopup(BasicList.BasicListType.NonConfCause, _jobAction.GetNonconfCauseCode(),
                                           new SelectedAdapter.ListItemClickHandler(NonconfCauseListView_ItemClick), ref _lpNonconfCause, ref _causeListItems))
                        return this.Failure("RefreshContents", this.GetLastError());

                    // The feature is on but the list is empty: the row is hidden, and DoSave and
                    // ValidateData also skip the cause because they check the same list.
                    if (_causeListItems == null || _causeListItems.Count == 0)
					{
                        _llCause.Visibility = ViewStates.Gone;
                        _tvCause.Visibility = ViewStates.Gone;
                    }
                }
                else
                {
                    _llCause.Visibility = ViewStates.Gone;
                    _tvCause.Visibility = ViewStates.Gone;
                }

                if (Glob.BusLogic.iJob2Settings.usingNCResps)
                {
                    if (!PopulateListPopup(BasicList.BasicListType.NonConfResponsibility, _jobAction.GetNonconfRespCode(),
                                           new SelectedAdapter.ListItemClickHandler(NonconfResponsibilityListView_ItemClick), ref _lpResponsibility, ref _responsibilityListItems))
                        return this.Failure("RefreshContents", this.GetLastError());

                    // Same rule as for the cause list: an empty responsibility list hides the row
                    // and is skipped on validate and save.
                    if (_responsibilityListItems == null || _responsibilityListItems.Count == 0)
					{
                        _llResponsibility.Visibility = ViewStates.Gone;
                        _tvResponsibility.Visibility = ViewStates.Gone;
                    }
                }
                else
                {
                    _llResponsibility.Visibility = ViewStates.Gone;
                    _tvResponsibility.Visibility = ViewStates.Gone;
                }

                UpdateJobActionSketchArea();

                // Closed actions and actions set to close now show the closure fields ticked; all
                // others hide them unticked. This sets visibility directly, whatever the checkbox
                // handler did earlier.
                if (_jobAction.GetStatus() == JobAction.RaisedStatus.Closed || _jobAction.GetWhenToClose() == JobAction.WhenToClose.CloseNow)
				{
					ShowCloseFields(true);
					_cbCloseJobAction.Checked = true;
				}
				else
				{
					ShowCloseFields(false);
					_cbCloseJobAction.Checked = false;
				}
				return true;
			}
			catch (System.Exception ex)
			{
				return this.Failure("RefreshContents", ex);
			}
		}

		/// <summary>
		/// Sizes the signature box and loads the stored signature, or a blank sketch when none is
		/// stored.
		/// </summary>
		public bool UpdateJobActionSketchArea()
		{
			try
			{
				// Redraw is held off while size and data change, and it is resumed on both the
				// normal and the exception path so the view never stays frozen.
				_svSignature.SuppressRedraw();
				Sketch sketch = _jobAction.GetClosureSignature();
				_svSignature.SetSketchBoxSize(224, 90, 2.5f);
				_svSignature.InScrollView();
				// A blank sketch has zero points, which is what ValidateData treats as an unsigned
				// closure and HasInfoChanged treats as unchanged for a record with no signature.
				if (sketch == null)
				{
					_svSignature.SketchData = new Sketch(3000, 224, 90); // 224 wide, 90 high
				}
				else
				{
					_svSignature.SketchData = sketch;
				}
				_svSignature.ResumeRedraw();
				return true;
			}
			catch (System.Exception ex)
			{
				if (_svSignature != null)
					_svSignature.ResumeRedraw();

				return this.Failure("UpdateJobActionSketchArea", ex);
			}
		}

		// ================================= Update UI Methods ==================================

		private void ShowCloseFields(bool show)
		{
			// Showing moves focus to the clear-sketch button and then to the close details, so
			// focus ends on the details box; hiding moves focus to the checkbox so it does not
			// stay on a hidden field.
			if (show)
			{
				_llAllCloseFields.Visibility = ViewStates.Visible;
				_btClearSketch.RequestFocus();
				_etCloseDetails.RequestFocus();
			}
			else
			{
				_llAllCloseFields.Visibility = ViewStates.Gone;
				_cbCloseJobAction.RequestFocus();
			}
		}

		/// <summary>
		/// Null and empty both become "", which matches HasInfoChanged turning a null stored value
		/// into "" before it compares, so an untouched null field is not reported as a change.
		/// </summary>
		private void SetEditTextText(EditText etControl, string text)
		{
			if (string.IsNullOrEmpty(text))
				etControl.Text = "";
			else
				etControl.Text = text;
		}

		/// <summary>
		/// No stored photo gives an Add caption and shows the use-existing button; a stored photo
		/// gives Remove and hides it, so only one photo per slot can be chosen. Unknown photo types
		/// fail.
		/// </summary>
		private bool UpdatePhotoButtonAppearances(JobAction.PhotoType photoType)
		{
			try
			{
				int buttonTitle;
				ViewStates viewStates;

				if (_jobAction.GetPhotograph(photoType) == null)
				{
					buttonTitle = Resource.String.bAdd;
					viewStates = ViewStates.Visible;
				}
				else
				{
					buttonTitle = Resource.String.bRemove;
					viewStates = ViewStates.Gone;
				}

				switch (photoType)
				{
				case JobAction.PhotoType.General:
					_btAddRemovePhoto.Text = this.Resources.GetString(buttonTitle);
					_btUseExistingPhoto.Visibility = viewStates;
					break;

				case JobAction.PhotoType.Closure:
					_btAddRemoveClosurePhoto.Text = this.Resources.GetString(buttonTitle);
					_btUseExistingClosurePhoto.Visibility = viewStates;
					break;

				default:
					return this.Failure("UpdatePhotoButtonText", "Unknown photo type '" + photoType.ToString() + "'");
				}

				return true;
			}
			catch (System.Exception ex)
			{
				return this.Failure("UpdatePhotoButtonText", ex);
			}
		}

		/// <summary>
		/// Loads presets of one category for the current job item, turns each into list data (Value
		/// shown, Code kept) and, when the popup exists, fills it in multi-select mode and wires
		/// its OK and Cancel buttons.
		/// </summary>
		private bool PopulateListPopup(Preset.PresetCategory listType, SelectedAdapter.ListItemClickHandler clickEventHandler, ref Dialog listPopup, ref List<Preset> listItems)
		{
			try
			{
				// Load from database
				listItems = null;
				if (!Glob.BusLogic.LoadPresetListItems(listType, _jobItem.GetID(), ref listItems))
					return this.Failure("PopulateListPopup", Glob.BusLogic.GetLastError());

				// Convert to data for list view
				List<ListItemData> listItemData = new List<ListItemData>(listItems.Count);
				for (int index = 0; index < listItems.Count; ++index)
					listItemData.Add(new ListItemData(listItems[index].Value, listItems[index].Code));

				// Null when raise info is locked, since SetupListPopup was never called; the list
				// is still loaded so the dropdown visibility checks in RefreshContents can count
				// it.
				if (listPopup != null)
				{
					// Assign to dialog
					PopulateListPopupItems(listItemData, 0, clickEventHandler, ref listPopup, LISelectionMode.Multiple);

					// The buttons are taken from the _lpReason or _lpActionRequired field, not
					// from the listPopup argument, and any category other than reason wires the
					// action-required buttons.
					if (listType == Preset.PresetCategory.ReasonForNonconformance)
					{
						SetupMultiSelectListButton(_lpReason, Resource.Id.btnOK, Resource.Drawable.selection_done_34x34, new System.EventHandler(btnReasonOK_Click), ref _btListPopupOK);
						SetupMultiSelectListButton(_lpReason, Resource.Id.btnCancel, Resource.Drawable.selection_cancel_34x34, new System.EventHandler(btnReasonCancel_Click), ref _btListPopupCancel);
					}
					else
					{
						SetupMultiSelectListButton(_lpActionRequired, Resource.Id.btnOK, Resource.Drawable.selection_done_34x34, new System.EventHandler(btnRequiredActionsOK_Click), ref _btListPopupOK);
						SetupMultiSelectListButton(_lpActionRequired, Resource.Id.btnCancel, Resource.Drawable.selection_cancel_34x34, new System.EventHandler(btnRequiredActionCancel_Click), ref _btListPopupCancel);
					}
				}

				return true;
			}
			catch (System.Exception ex)
			{
				return this.Failure("PopulateListPopup", ex);
			}
		}

		/// <summary>
		/// Loads a basic list, converts it for the popup and finds the item whose Code equals the
		/// stored code, then shows its value in the matching field and records its index.
		/// </summary>
		private bool PopulateListPopup(BasicList.BasicListType listType, string selectedItemCode, SelectedAdapter.ListItemClickHandler clickEventHandler, ref Dialog listPopup, ref List<SimpleListItem> listItems)
		{
			try
			{
				// Load from database
				listItems = null;
				if (!Glob.BusLogic.LoadBasicListItems(listType, ref listItems))
					return this.Failure("PopulateListPopup", Glob.BusLogic.GetLastError());

				// Convert to data for list view
				List<ListItemData> listItemData = new List<ListItemData>(listItems.Count);
				int index;
				int selectedIndex = -1;
				// The loop does not stop at a match, so with duplicate codes the last one wins:
				// codes A, B, A with stored code A give selectedIndex 2. A stored code that
				// matches nothing leaves -1 and keeps the field's current text.
				for (index = 0; index < listItems.Count; ++index)
				{
					listItemData.Add(new ListItemData(listItems[index].ItemValue, listItems[index].Code));
					if (listItems[index].Code == selectedItemCode)
						selectedIndex = index;
				}

				if (selectedIndex != -1)
				{
					// Only the three non-conformance list types update a field; other list types
					// are loaded but no text or index is set.
					switch (listType)
					{
					case BasicList.BasicListType.NonConfPriority:
						_tvPriorityBorder.Text = listItems[selectedIndex].ItemValue;
						_selectedPriorityIndex = selectedIndex;
						break;

					case BasicList.BasicListType.NonConfCause:
						_tvCauseBorder.Text = listItems[selectedIndex].ItemValue;
						_selectedNonConfCauseIndex = selectedIndex;
						break;

					case BasicList.BasicListType.NonConfResponsibility:
						_tvResponsibilityBorder.Text = listItems[selectedIndex].ItemValue;
						_selectedResponsibilityIndex = selectedIndex;
						break;
					}
				}

				// In read-only mode there is no dialog, but the text and index above are still
				// set, so the stored value is still shown.
				if (listPopup != null)
				{
					if (!PopulateListPopupItems(listItemData, selectedIndex, clickEventHandler, ref listPopup, LISelectionMode.Single))
						return this.Failure("PopulateListPopup", this.GetLastError());
				}

				return true;
			}
			catch (System.Exception ex)
			{
				return this.Failure("PopulateListPopup", ex);
			}
		}

		/// <summary>
		/// OK and Cancel handlers for the two multi-select popups differ only in the category they
		/// pass on.
		/// </summary>
		private void btnReasonOK_Click(object sender, System.EventArgs args)
		{
			PopulateMultiListSelectTextBox(Preset.PresetCategory.ReasonForNonconformance);
		}

		private void btnReasonCancel_Click(object sender, System.EventArgs args)
		{
			HandleMultiSelectPopupListCancel(Preset.PresetCategory.ReasonForNonconformance);
		}

		private void btnRequiredActionsOK_Click(object sender, System.EventArgs args)
		{
			PopulateMultiListSelectTextBox(Preset.PresetCategory.CorrectiveActionRequired);
		}

		private void btnRequiredActionCancel_Click(object sender, System.EventArgs args)
		{
			HandleMultiSelectPopupListCancel(Preset.PresetCategory.CorrectiveActionRequired);
		}

		/// <summary>
		/// Cancel on a multi-select popup: if anything is ticked the user is asked whether to keep
		/// it; Yes applies the ticks the same way OK does, No just closes the dialog. With nothing
		/// ticked it closes at once.
		/// </summary>
		private void HandleMultiSelectPopupListCancel(Preset.PresetCategory category)
        {
			Dialog popupDialog = (category == Preset.PresetCategory.ReasonForNonconformance) ? _lpReason : _lpActionRequired;
			ListView lvListPopupItems = (ListView)popupDialog.FindViewById(Resource.Id.lvPopupMenu);
			List<int> selectedPositions = ((SelectedAdapter)lvListPopupItems.Adapter).GetSelectedPositions();

			if (selectedPositions != null && selectedPositions.Count > 0)
			{
				UI.ShowMessageBox(this, UI.MessageBoxTitle.Attention, this.Resources.GetString(Resource.String.msgJobActionSelected), UI.MessageBoxButtons.YesNo,
				                  (o, e) => { if (e.Which == (int)UI.DialogResult.Yes) { PopulateMultiListSelectTextBox(category); } else { popupDialog.Dismiss(); } });
			}
			else
			{
				popupDialog.Dismiss();
			}

	        lvListPopupItems.Dispose();
        }
        /// <summary>
        /// Applies the ticked items of one multi-select popup to its text field, after closing the
        /// dialog.
        /// </summary>
        private void PopulateMultiListSelectTextBox(Preset.PresetCategory type)
		{
			string selectedItemsValues = string.Empty;
			Dialog dialog;
			List<Preset> listItems;
            EditText etText;
			
            if (type == Preset.PresetCategory.ReasonForNonconformance)
            {
                dialog = _lpReason;
				listItems = _reasonListItems;
                etText = _etReason;
            }
            else
            {
                dialog = _lpActionRequired;
                listItems = _actionRequiredListItems;
                etText = _etActionRequired;
            }

            // The dialog is dismissed before its list view is read; the adapter still holds the
            // ticked positions.
            dialog.Dismiss();
			ListView lvListPopupItems = (ListView)dialog.FindViewById(Resource.Id.lvPopupMenu);
			List<int> selectedPositions = ((SelectedAdapter)lvListPopupItems.Adapter).GetSelectedPositions();
			if (selectedPositions != null && selectedPositions.Count > 0)
			{
				// Values are joined with ", " and the trailing separator removed. With values
				// Leak, Crack, Rust and positions 0 and 2 the result is "Leak, Rust".
				foreach (int selectedPosition in selectedPositions)
					 selectedItemsValues += listItems[selectedPosition].Value + ", ";
				
                 if(selectedItemsValues.EndsWith(", "))
					 selectedItemsValues = selectedItemsValues.Substring(0, selectedItemsValues.Length - ", ".Length);
				
				// Existing text is kept and the new values are appended: existing "Damp" becomes
				// "Damp, Leak, Rust". Because ClearMultiListSelections clears the ticks each time
				// the popup opens, the same value can be added twice only when the user picks it
				// again.
				if(etText.Text.Length > 0)
                    etText.Text += ", " + selectedItemsValues;
				else
                    etText.Text = selectedItemsValues;
			}

		    lvListPopupItems.Dispose();
		}

		/// <summary>
		/// Fills a spinner from a basic list with the item values and selects the item whose Code
		/// matches the stored code; with no match the spinner keeps its default position.
		/// </summary>
		private bool PopulateSpinner(Spinner spinner, BasicList.BasicListType listType, string selectedItemCode, ref List<SimpleListItem> listItems)
		{
			try
			{
				// Load from database
				listItems = null;
				if (!Glob.BusLogic.LoadBasicListItems(listType, ref listItems))
					return this.Failure("PopulateSpinner", Glob.BusLogic.GetLastError());

				// Convert to data for list view
				List<string> adapterArgs = new List<string>(listItems.Count);

				int index;
				int selectedIndex = -1;
				for (index = 0; index < listItems.Count; ++index)
				{
					adapterArgs.Add(listItems[index].ItemValue);
					if (listItems[index].Code == selectedItemCode)
						selectedIndex = index;
				}

				var dataAdapter = new ArrayAdapter<string>(this, Resource.Layout.spinner_item_popup, Resource.Id.sliTextViewItem, adapterArgs);
				dataAdapter.SetDropDownViewResource(Resource.Layout.spinner_item_popup);
				spinner.Adapter = dataAdapter;

				if (selectedIndex != -1)
				{
					spinner.SetSelection(selectedIndex);
				}

				return true;
			}
			catch (System.Exception ex)
			{
				return this.Failure("PopulateSpinner", ex);
			}
		}

		// ================================= Logic Methods ==================================

		private bool AddRemovePhoto(JobAction.PhotoType PhotoType)
		{
			// Add or remove is chosen from the stored photograph bytes, while AddPhoto and
			// RemovePhoto then check the attached flags as well.
			if (_jobAction.GetPhotograph(PhotoType) == null)
				return AddPhoto(PhotoType);
			else
				return RemovePhoto(PhotoType);
		}

		private bool AddPhoto(JobAction.PhotoType PhotoType)
		{
			try
			{
				// One photo per slot: when the slot already has one, the user is told and the call
				// still returns true, because refusing is not an error.
				if ((_imageAttached && PhotoType == JobAction.PhotoType.General) || (_closureimageAttached && PhotoType == JobAction.PhotoType.Closure))
				{
					UI.ShowMessageBox(this, UI.MessageBoxTitle.Attention, 
					                      string.Format(this.Resources.GetString(Resource.String.msgOnlyAddOnePhoto), "1"));
					
					return true;
				}

				// The captured image is stored later by AttachPhotograph, reached through
				// OnNewPhotoTaken, into the slot named by PhotoTypePressed.
				if (!TakeNewPhotograph())
					return this.Failure("AddPhoto", this.GetLastError());

				return true;
			}
			catch (System.Exception ex)
			{
				return this.Failure("AddPhoto", ex);
			}
		}

		private bool RemovePhoto(JobAction.PhotoType PhotoType)
		{
			try
			{
				// Nothing attached to this slot gives an information message only; otherwise the
				// actual removal waits for a Yes in RemovePhotoCallback.
				if ((!_imageAttached && PhotoType == JobAction.PhotoType.General) ||
					(!_closureimageAttached && PhotoType == JobAction.PhotoType.Closure))
				{
					UI.ShowMessageBox(this, UI.MessageBoxTitle.Information, this.Resources.GetString(Resource.String.mJINoPhotoToRemove));
					return true;
				}

				// Remove image from display
				UI.ShowMessageBox(this, UI.MessageBoxTitle.Confirmation, this.Resources.GetString(Resource.String.msgMobileJIRemovePhotoPrompt),
				                  UI.MessageBoxButtons.YesNo, RemovePhotoCallback);

				return true;
			}
			catch (System.Exception ex)
			{
				return this.Failure("RemovePhoto", ex);
			}
		}

		private bool BrowsePhoto(JobAction.PhotoType PhotoType)
		{
			try
			{
				// Opens the gallery for this job with request code 3; the photo type is not passed
				// along, so PhotoTypePressed decides which slot the chosen file fills in
				// AttachPhotograph.
				Intent intent = new Intent(this, typeof(ActivityGallery));
				intent.PutExtra("JobCode", _pageState.JobCode);
				StartActivityForResult(intent, 3);

				return true;
			}
			catch (System.Exception ex)
			{
				return this.Failure("BrowsePhoto", ex);
			}
		}
		
		// ================================= Misc Methods ==================================

		private void ShowDatePicker(object o, Android.Content.DialogClickEventArgs args)
		{
			// This overload matches the message box click signature, so ValidateData can hand it
			// over as the OK handler that reopens the date picker after a date error.
			try
			{
				ShowDatePicker();
			}
			catch (System.Exception ex)
			{
				AppLog.LogException("ShowDatePicker", ex);
			}
		}

		private bool DoSaveConfirmWithUser()
		{
			try
			{
				// ValidateData sets dataOK, the message and an optional click handler; a false
				// return means the check itself failed, not that the data is bad.
				bool dataOK = false;
				string resultMessage = null;
				EventHandler<Android.Content.DialogClickEventArgs> onClickEventHandler = null; // null is default = OK only with no event

				if (!ValidateData(ref dataOK, ref resultMessage, ref onClickEventHandler))
					return this.Failure("DoSaveConfirmWithUser", this.GetLastError());

				// Invalid data shows the message (with the date picker handler for date errors)
				// and returns true so the caller treats it as handled.
				if (!dataOK)
				{
					UI.ShowMessageBox(this, UI.MessageBoxTitle.Attention, resultMessage, UI.MessageBoxButtons.OK, onClickEventHandler);
					return true;
				}
				
				// Ticked close asks to confirm closing; an unticked Created action asks to confirm
				// leaving it open. For example a Raised action with the box unticked gets no
				// prompt and goes straight to DoSave.
				int resID = 0;
				if (_cbCloseJobAction.Checked)
					resID = Resource.String.msgJobActionCloseConfirm;
				else if (_jobAction.GetStatus() == JobAction.RaisedStatus.Created)
					resID = Resource.String.msgJobActionLeaveOpenConfirm;

				if (resID != 0)
				{
					UI.ShowMessageBox(this, UI.MessageBoxTitle.Confirmation, 
					                  this.Resources.GetString(resID), 
					                  UI.MessageBoxButtons.YesNo, SaveJobActionCallback);
					
					return true;
				}

				// OK means no confirm or failure message required
				if (!DoSave())
					return this.Failure("DoSaveConfirmWithUser", this.GetLastError());

				return true;
			}
			catch (System.Exception ex)
			{
				return this.Failure("DoSaveConfirmWithUser", ex);
			}
		}
		
		/// <summary>
		/// Copies the screen into _jobAction, applies the closure rules, saves through
		/// SaveJobActionByStatus and then leaves through GoToActivity(true). A failed closure check
		/// shows a message and returns true without saving, but the in-memory action already holds
		/// the edited values.
		/// </summary>
		private bool DoSave()
		{
			try
			{
				_jobAction.SetNonConformanceDetails(_etReason.Text);
				_jobAction.SetCorrectiveActionDetails(_etActionRequired.Text);
				
                SimpleListItem slItem;
                // -1 clears the stored priority code; otherwise the index is mapped back to the
                // code of the item picked from _priorityListItems.
                if (_selectedPriorityIndex == -1)
                {
                    _jobAction.ClearNonconfPriorityCode();
                }
                else
                {
                    slItem = _priorityListItems[_selectedPriorityIndex];
                    _jobAction.SetNonconfPriorityCode(slItem.Code);
                }

                // Cause is written only when the feature is on and its list has items; otherwise
                // the stored cause code is left as loaded.
                if (Glob.BusLogic.iJob2Settings.usingNCCauses && _causeListItems != null && _causeListItems.Count > 0)
                {
                    if (_selectedNonConfCauseIndex == -1)
                    {
                        _jobAction.ClearNonconfCauseCode();
                    }
                    else
                    {
                        slItem = _causeListItems[_selectedNonConfCauseIndex];
                        _jobAction.SetNonconfCauseCode(slItem.Code);
                    }
                }

                if (Glob.BusLogic.iJob2Settings.usingNCResps && _responsibilityListItems != null && _responsibilityListItems.Count > 0)
                {
                    if (_selectedResponsibilityIndex == -1)
                    {
                        _jobAction.ClearNonconfRespCode();
                    }
                    else
                    {
                        slItem = _responsibilityListItems[_selectedResponsibilityIndex];
                        _jobAction.SetNonconfRespCode(slItem.Code);
                    }
                }

                if (Glob.BusLogic.iJob2Settings.usingNCReqdDate)
                {
                    // Blank date text stores the null date from MiscFunc; otherwise the short date
                    // text is parsed back, which ValidateData has already checked when the action
                    // is Created.
                    if (_etRequiredDate.Text != null && _etRequiredDate.Text.Trim() != "")
                    {
                        _jobAction.SetNonconfReqdDate(DateTime.Parse(_etRequiredDate.Text));
                    }
                    else
                    {
                        _jobAction.SetNonconfReqdDate(MiscFunc.GetNullDate());
                    }
                }

                // Unticking close resets the action to close later and wipes the stored closure
                // details and signature.
                if (_cbCloseJobAction.Checked == false)
				{
					_jobAction.SetWhenToClose(JobAction.WhenToClose.CloseLater);
					_jobAction.SetClosureDetails("");
					_jobAction.SetClosureSignature(null);
				}
				else
				{
					_jobAction.SetClosureDetails(_etCloseDetails.Text);
					_jobAction.SetClosureSignature(_svSignature.SketchData);
					// Only a not yet raised action is moved to CloseNow. At other stages the existing
					// WhenToClose value is kept.
					if (_jobAction.GetStatus() == JobAction.RaisedStatus.Created)
						_jobAction.SetWhenToClose(JobAction.WhenToClose.CloseNow);

					// Check details (except message)
					bool bResult = false;
					// DoChecksForClosure fills bResult, message and detailError; its own false
					// return is a processing error, while bResult false is a failed check that
					// only shows the message.
					string message = "";
					JobAction.DetailComponent detailError = JobAction.DetailComponent.NonConformance;
					if (!_jobAction.DoChecksForClosure(true, ref bResult, ref message, ref detailError))
						return this.Failure("DoSave", "DoChecksForClosure() has encountered an error: " + message);
					
					if (!bResult)
					{
						UI.ShowMessageBox(this, UI.MessageBoxTitle.Attention, message);
						return true;
					}
					
					// Closure info is set by the business logic only when the action is already
					// raised, before the save.
					if (_jobAction.GetStatus() == JobAction.RaisedStatus.Raised)
					{
						if (!Glob.BusLogic.SetJobActionClosureInfo(ref _jobAction))
							return this.Failure("DoSave", Glob.BusLogic.GetLastError());
					}
				}

				// Runs only after every check above has passed; navigation follows a successful
				// save only.
				if (!Glob.BusLogic.SaveJobActionByStatus(_jobAction))
					return this.Failure("DoSave", Glob.BusLogic.GetLastError());

				if (!GoToActivity(true))
					return this.Failure("DoSave", this.GetLastError());

				return true;
			}
			catch (System.Exception ex)
			{
				return this.Failure("DoSave", ex);
			}
		}

		/// <summary>
		/// Leaves at once when nothing has changed; otherwise asks first, and
		/// CancelJobActionCallback continues only on Yes. Nothing is written back to the record on
		/// cancel.
		/// </summary>
		private bool DoCancelConfirmIfNecessary()
		{
			try
			{
				// Check if unsaved data
				bool changed = false;
				if (!HasInfoChanged(ref changed))
					return this.Failure("DoCancelConfirmIfNecessary", this.GetLastError());
				if (changed)
				{
					UI.ShowMessageBox(this, UI.MessageBoxTitle.Confirmation, this.Resources.GetString(Resource.String.msgMobileJICancelPrompt),
					                  UI.MessageBoxButtons.YesNo, CancelJobActionCallback);
				}
				else
				{
					// Normal cancellation if the user hasn't changed anything
					if (!DoCancel())
						return this.Failure("DoCancelConfirmIfNecessary", this.GetLastError());
				}
				return true;
			}
			catch (System.Exception ex)
			{
				return this.Failure("DoCancelConfirmIfNecessary", ex);
			}
		}

		/// <summary>
		/// Leaves through the back path; the loaded action is dropped without saving.
		/// </summary>
		private bool DoCancel()
		{
			try
			{
				// No need to reset anything, just move on to the next activity
				if (!GoToActivity(false))
					return this.Failure("DoCancel", this.GetLastError());

				return true;
			}
			catch (System.Exception ex)
			{
				return this.Failure("DoCancel", ex);
			}
		}

		// ==================================== Activity Navigation ==================================

		private void GoToActivity(UI.AppActivity activity)
		{
			// Error path target used by InternalErrorOKPressed. Only Diary is handled; any other
			// value is logged and the screen stays open.
			try
			{
				Intent newActivityIntent;
						
				switch (activity)
				{
				case UI.AppActivity.Diary:
					newActivityIntent = new Intent(this, typeof(ActivityDiary));
					break;

				default:
					AppLog.LogMessage(AppLog.LogMT.Error, "GoToActivity", "Unhandled case '" + activity.ToString() + "'");
					return;
				}
				StartActivity(newActivityIntent);
				Finish();
			}
			catch (System.Exception ex)
			{
				AppLog.LogException("GoToActivity", ex);
			}
		}

		/// <summary>
		/// Chooses the next screen and its extras from PreviousActivity (back) or NextActivity
		/// (save), then starts it and finishes this one. Any value without a case returns a failure
		/// and stays here.
		/// </summary>
		private bool GoToActivity(bool userRequestedSave)
		{
			try
			{
				// Free unmanaged resources, handle errors
				if (!DisposeObjects())
					return this.Failure("GoToActivity", this.GetLastError());

				Intent newActivityIntent;

				if (!userRequestedSave)
				{
					// Back button
					switch (_pageState.PreviousActivity)
					{
					case UI.AppActivity.JobActionList:
						// Go directly to the previous versions of the screen
						newActivityIntent = new Intent(this, typeof(ActivityJobActionList));
						newActivityIntent.PutExtra("JobCode", _pageState.JobCode);
						// The list gets back the screen it was opened from (or this action's own, for
						// an auto-action).
						newActivityIntent.PutExtra("PreviousActivity", Intent.GetIntExtra("ListPreviousActivity", (int)_pageState.PreviousActivity));
						newActivityIntent.PutExtra("JobActionSummaryMode", false);
						newActivityIntent.PutExtra("JobDetailIndex", _pageState.JobDetailIndex);
						break;

					case UI.AppActivity.JobDetail:
						newActivityIntent = new Intent(this, typeof(ActivityJobDetail));
						newActivityIntent.PutExtra("JobCode", _pageState.JobCode);
						newActivityIntent.PutExtra("JobDetailIndex", _pageState.JobDetailIndex);
						// The job detail screen is opened with ClearAnswer set to true.
						newActivityIntent.PutExtra("ClearAnswer", true);
						break;
					
					case UI.AppActivity.Summary:
						newActivityIntent = new Intent(this, typeof(ActivityJobSummary));
						newActivityIntent.PutExtra("JobSummaryMode", (int)UI.JobSummaryMode.Viewing);
						newActivityIntent.PutExtra("JobCode", _pageState.JobCode);
						break;

					default:
						return this.Failure("GoToActivity", "Unhandled case '" + _pageState.PreviousActivity.ToString() + "'");
					}
				}
				else
				{
					// Save button
					switch (_pageState.NextActivity)
					{
					case UI.AppActivity.Dashboard:
                        newActivityIntent = new Intent(this, typeof(ActivityDashboard));
						break;

					case UI.AppActivity.LogViewer:
						newActivityIntent = new Intent(this, typeof(ActivityLogViewer));
						break;

					case UI.AppActivity.Diary:
						newActivityIntent = new Intent(this, typeof(ActivityDiary));
						break;

					case UI.AppActivity.Contents:
						newActivityIntent = new Intent(this, typeof(ActivityContents));
						newActivityIntent.PutExtra("JobCode", _pageState.JobCode);
						break;

					case UI.AppActivity.JobDetail:
						newActivityIntent = new Intent(this, typeof(ActivityJobDetail));
						newActivityIntent.PutExtra("JobCode", _pageState.JobCode);
						// Between details Save moves on to NextJobDetailIndex; at the end of the
						// details it reopens the same detail.
						if (!_pageState.EndOfDetails) // in between jobdetails
							newActivityIntent.PutExtra("JobDetailIndex", _pageState.NextJobDetailIndex);
						else
							newActivityIntent.PutExtra("JobDetailIndex", _pageState.JobDetailIndex);
						break;
					
					case UI.AppActivity.Summary:
						newActivityIntent = new Intent(this, typeof(ActivityJobSummary));
						newActivityIntent.PutExtra("JobSummaryMode", (int)UI.JobSummaryMode.Viewing);
						newActivityIntent.PutExtra("JobCode", _pageState.JobCode);
						break;

					case UI.AppActivity.JobActionList:
						newActivityIntent = new Intent(this, typeof(ActivityJobActionList));
						newActivityIntent.PutExtra("JobCode", _pageState.JobCode);
						newActivityIntent.PutExtra("PreviousActivity", Intent.GetIntExtra("ListPreviousActivity", (int)_pageState.PreviousActivity));
						newActivityIntent.PutExtra("JobActionSummaryMode", false);
						newActivityIntent.PutExtra("JobDetailIndex", _pageState.JobDetailIndex);
						break;

					default:
						return this.Failure("GoToActivity", "Unhandled case '" + _pageState.NextActivity.ToString() + "'");
					}
				}

				StartActivity(newActivityIntent);
				Finish();

				return true;
			}
			catch (System.Exception ex)
			{
				return this.Failure("GoToActivity", ex);
			}
		}

		/// <summary>
		/// Checks the fields in a fixed order and stops at the first problem: it sets
		/// resultMessage, moves focus there and returns true with result still false. Only when
		/// every check passes is result set to true; a false return means the check itself threw.
		/// </summary>
		private bool ValidateData(ref bool result, ref string resultMessage, ref EventHandler<Android.Content.DialogClickEventArgs> onClickEventHandler)
		{
			try
			{
				// Cleared first so every early return reports invalid data.
				result = false;

				// Reason
				if (_jobAction.GetStatus() == JobAction.RaisedStatus.Created)
				{
					// The reason, required action, priority, date, cause and responsibility checks
					// apply only while the action is not yet raised. Later stages skip straight to the
					// closure checks.
					if (_etReason.Text == "")
					{
						resultMessage = this.Resources.GetString(Resource.String.cJAInvalidReasonEmpty);
						_etReason.RequestFocus();
						return true;
					}
					if (_etReason.Text.Length > JobAction.MaxCAReasonLength)
					{
						// The message is filled with the limit and the actual length; with a limit
						// of 250 and 260 characters typed it gets "250" and "260".
						resultMessage = string.Format(this.Resources.GetString(Resource.String.cJAInvalidReasonLength), JobAction.MaxCAReasonLength.ToString(), _etReason.Text.Length.ToString());
						_etReason.RequestFocus();
						return true;
					}
					// Required action
					if (_etActionRequired.Text == "")
					{
						resultMessage = this.Resources.GetString(Resource.String.cJAInvalidActionRequiredEmpty);
						_etActionRequired.RequestFocus();
						return true;
					}
					if (_etActionRequired.Text.Length > JobAction.MaxCAActionLength)
					{
						resultMessage = string.Format(this.Resources.GetString(Resource.String.cJAInvalidActionRequiredLength), JobAction.MaxCAActionLength.ToString(), _etActionRequired.Text.Length.ToString());
						_etActionRequired.RequestFocus();
						return true;
					}
					// Priority
					if (_selectedPriorityIndex == -1)
					{
						resultMessage = this.Resources.GetString(Resource.String.cJAInvalidPriorityNull);
						_tvPriorityBorder.RequestFocus();
						// The keyboard is hidden when focus moves to a non-text field such as the
						// priority box or the signature.
						UI.HideKeyboard(this);
						return true;
					}
					// Required date
					if (Glob.BusLogic.iJob2Settings.usingNCReqdDate)
					{
                        // A date that does not parse or is blank sets a handler that reopens the
                        // date picker when the user presses OK on the message.
                        if (_etRequiredDate.Text != null && _etRequiredDate.Text.Trim() != "")
                        {
                            try
                            {
                                DateTime validDate = DateTime.Parse(_etRequiredDate.Text);
                            }
                            catch
                            {
                                resultMessage = string.Format(this.Resources.GetString(Resource.String.cJAInvalidNCReqdDate), _etRequiredDate.Text);
                                onClickEventHandler = new System.EventHandler<Android.Content.DialogClickEventArgs>(ShowDatePicker);
                                return true;
                            }
                        }
                        else
                        {
                            resultMessage = string.Format(this.Resources.GetString(Resource.String.cJAInvalidNCReqdDateMissing), _etRequiredDate.Text);
                            onClickEventHandler = new System.EventHandler<Android.Content.DialogClickEventArgs>(ShowDatePicker);
                            return true;
                        }
                    }
					// Cause and Responsibility
					if (Glob.BusLogic.iJob2Settings.usingNCCauses && _causeListItems != null && _causeListItems.Count > 0)
                    {
						if (_selectedNonConfCauseIndex == -1)
						{
							resultMessage = this.Resources.GetString(Resource.String.cJAInvalidNonconfCauseNull);
							_tvCauseBorder.RequestFocus();
							UI.HideKeyboard(this);
							return true;
                        }
                    }

                    if (Glob.BusLogic.iJob2Settings.usingNCResps && _responsibilityListItems != null && _responsibilityListItems.Count > 0)
                    {
						if (_selectedResponsibilityIndex == -1)
						{
							resultMessage = this.Resources.GetString(Resource.String.cJAInvalidNonconfRespNull);
							_tvResponsibilityBorder.RequestFocus();
							UI.HideKeyboard(this);
							return true;
						}
					}
				}

				// Closure checks run for any action not yet Closed, whatever its raise stage, but
				// only when the close box is ticked.
				if (_jobAction.GetStatus() != JobAction.RaisedStatus.Closed)
				{
					if (_cbCloseJobAction.Checked)
					{
						// Safety closure signature
						if (string.IsNullOrEmpty(_etCloseDetails.Text))
							{
							resultMessage = Resources.GetString(Resource.String.msgNoSafetyClosureDetail);
							_etCloseDetails.RequestFocus();
							return true;
						}
						// Uses the reason-length message text, filled with the closure limit and
						// the closure length.
						if (_etCloseDetails.Text.Length > JobAction.MaxCAClosureInfoLength)
						{
							resultMessage = string.Format(this.Resources.GetString(Resource.String.cJAInvalidReasonLength), JobAction.MaxCAClosureInfoLength.ToString(), _etCloseDetails.Text.Length.ToString());
							_etCloseDetails.RequestFocus();
							return true;
						}
						// Safety signature
						if (_svSignature.SketchData.NoOfPoints == 0)
						{
							resultMessage = this.Resources.GetString(Resource.String.msgJAPleaseChooseClosure);
							_svSignature.RequestFocus();
							UI.HideKeyboard(this);
							return true;
						}
					}

				}
				result = true;
				return true;
			}
			catch (System.Exception ex)
			{
				return this.Failure("ValidateData", ex);
			}
		}

		/// <summary>
		/// Both multi-select item clicks only toggle the tick in the popup adapter; the text field
		/// changes later, when OK or Cancel with Yes runs PopulateMultiListSelectTextBox.
		/// </summary>
		private void ReasonListView_ItemClick(object sender, ListItemClickEventArgs args)
		{
			try
			{
				CommonListViewMultiItemClick(_lpReason, _etReason, args.Position);
			}
			catch (System.Exception ex)
			{
				AppLog.LogException("ReasonListView_ItemClick", ex);
			}
		}

		private void RequiredActionsListView_ItemClick(object sender, ListItemClickEventArgs args)
		{
			try
			{
				CommonListViewMultiItemClick(_lpActionRequired, _etActionRequired, args.Position);
			}
			catch (System.Exception ex)
			{
				AppLog.LogException("RequiredActionsListView_ItemClick", ex);
			}
		}

		/// <summary>
		/// Toggles the clicked position in the popup's adapter and releases the list view wrapper;
		/// the text view argument is not written.
		/// </summary>
		private bool CommonListViewMultiItemClick(Dialog listPopupDialog, TextView textViewForList, int clickedItemIndex)
		{
			try
			{
				ListView lvListPopupItems = (ListView)listPopupDialog.FindViewById(Resource.Id.lvPopupMenu);
				SelectedAdapter selectedAdapter = (SelectedAdapter)lvListPopupItems.Adapter;
				selectedAdapter.ToggleSelectedPosition(clickedItemIndex);
				lvListPopupItems.Dispose();
				return true;
			}
			catch (System.Exception ex)
			{
				return this.Failure("CommonListViewMultiItemClick", ex);
			}
		}

		/// <summary>
		/// Removes all points from the signature, so ValidateData will again ask for a signature
		/// when closing.
		/// </summary>
		public void ClearSketch()
		{
			try
			{
				_svSignature.Clear();
			}
			catch (System.Exception ex)
			{
				AppLog.LogException("ClearSketch", ex);
			}
		}
		
		/// <summary>
		/// Opens the picker on the date in the field, or on today when the field is empty or does
		/// not parse.
		/// </summary>
		public void ShowDatePicker()
		{
			try
			{
				DateTime date;
				// TryParse sets date to DateTime.MinValue when it fails, which the next line turns
				// into today.
				DateTime.TryParse(_etRequiredDate.Text, out date);
				if (date == DateTime.MinValue)
					date = DateTime.Now;

				// Months are zero based for date picker
				int dpMonth = date.Month - 1;

				_datePicker.UpdateDate (date.Year, dpMonth, date.Day);
				_datePicker.Show();
			}
			catch (System.Exception ex)
			{
				AppLog.LogException("ShowDatePicker", ex);
			}
		}
        
        /// <summary>
        /// Writes the picked date as ToShortDateString text and hides the soft keyboard; any
        /// failure is shown as a short invalid-format toast.
        /// </summary>
        protected void DateSetListener(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            try
            {
                _etRequiredDate.Text = e.Date.ToShortDateString();
                InputMethodManager imm = (InputMethodManager)GetSystemService (Context.InputMethodService);
                imm.HideSoftInputFromWindow(_etRequiredDate.WindowToken, 0);
            }
            catch
            {
				UI.ShowToast(this, this.Resources.GetString(Resource.String.cDateTimeInvalidFormat));
            }
        }
        
        /// <summary>
        /// Compares the screen with the loaded record and stops at the first difference, setting
        /// infoChanged to true; it returns false only if the comparison throws.
        /// </summary>
        private bool HasInfoChanged(ref bool infoChanged)
		{
			try
			{
				// Has the user changed the data since they first came here?
				infoChanged = false;
				
				// RequiredDate
				if (Glob.BusLogic.iJob2Settings.usingNCReqdDate && !string.IsNullOrEmpty(_etRequiredDate.Text))
				{
					DateTime date;
					if (DateTime.TryParse(_etRequiredDate.Text, out date))
					{
						// Only day, month and year are compared, so a stored value with a time of
						// day still counts as unchanged. A blank or unparsable date is not
						// checked.
						if (date.Day != _jobAction.GetNonconfReqdDate().Day || date.Month != _jobAction.GetNonconfReqdDate().Month ||
							date.Year != _jobAction.GetNonconfReqdDate().Year)
						{
							infoChanged = true;
							return true;
						}
					}
				}
				
				// CA Signature
				if (_jobAction.GetClosureSignature() == null)
				{
					if (_svSignature.SketchData.NoOfPoints > 0)
					{
						infoChanged = true;
						return true;
					}
				}
				else
				{
					if (_jobAction.GetClosureSignature().NoOfPoints != _svSignature.SketchData.NoOfPoints)
					{
						infoChanged = true;
						return true;
					}
				}
				
				// Non-conformance Details
				string nonconfDet = _jobAction.GetNonConformanceDetails();
				if (nonconfDet == null)
					nonconfDet = "";
				if (nonconfDet != _etReason.Text)
				{
					infoChanged = true;
					return true;
				}

				// Action Required Detail
				string actreq = _jobAction.GetCorrectiveActionDetails();
				if (actreq == null)
					actreq = "";
				if (actreq != _etActionRequired.Text)
				{
					infoChanged = true;
					return true;
				}
				
				// Closure Info
				string closure = _jobAction.GetClosureDetails();
				if (closure == null)
					closure = "";
				if (closure != _etCloseDetails.Text)
				{
					infoChanged = true;
					return true;
				}
				
				// Priority
				if (_selectedPriorityIndex != -1 && _priorityListItems[_selectedPriorityIndex].Code != _jobAction.GetNonconfPriorityCode())
				{
					infoChanged = true;
					return true;
				}

                // Cause
                if (Glob.BusLogic.iJob2Settings.usingNCCauses && _selectedNonConfCauseIndex != -1 && _causeListItems[_selectedNonConfCauseIndex].Code != _jobAction.GetNonconfCauseCode())
                {
                    infoChanged = true;
                    return true;
                }

                // Responsibility
                if (Glob.BusLogic.iJob2Settings.usingNCResps && _selectedResponsibilityIndex != -1 && _responsibilityListItems[_selectedResponsibilityIndex].Code != _jobAction.GetNonconfRespCode())
                {
                    infoChanged = true;
                    return true;
                }

                // Photos
				if (_photoValueChanged)
				{
					infoChanged = true;
					return true;
				}

				// No changes
				return true;
			}
			catch (System.Exception ex)
			{
				return this.Failure("HasInfoChanged", ex);
			}
		}

		/// <summary>
		/// Releases the widget wrappers, the date picker and three of the popup dialogs;
		/// GoToActivity calls it before leaving, so the screen must not be used afterwards.
		/// </summary>
		public bool DisposeObjects()
		{
			try
			{
				GlobalData.DisposeViewIfNotNull(_tvReference);
				GlobalData.DisposeViewIfNotNull(_etJobDetailText);
				GlobalData.DisposeViewIfNotNull(_etReason);
				GlobalData.DisposeViewIfNotNull(_ivPhoto);
				GlobalData.DisposeViewIfNotNull(_tvPhoto);
				GlobalData.DisposeViewIfNotNull(_btAddRemovePhoto);
				GlobalData.DisposeViewIfNotNull(_btUseExistingPhoto);
				GlobalData.DisposeViewIfNotNull(_etActionRequired);
				GlobalData.DisposeViewIfNotNull(_tvPriorityBorder);
				GlobalData.DisposeViewIfNotNull(_tvRequiredDate);
				GlobalData.DisposeViewIfNotNull(_llRequiredDate);
				GlobalData.DisposeViewIfNotNull(_etRequiredDate);
                GlobalData.DisposeViewIfNotNull(_tvCause);
                GlobalData.DisposeViewIfNotNull(_tvCauseBorder);
                GlobalData.DisposeViewIfNotNull(_tvResponsibility);
                GlobalData.DisposeViewIfNotNull(_tvResponsibilityBorder);
                GlobalData.DisposeViewIfNotNull(_llCause);
                GlobalData.DisposeViewIfNotNull(_llResponsibility);
				GlobalData.DisposeViewIfNotNull(_etCloseDetails);
				GlobalData.DisposeViewIfNotNull(_svSignature);
				GlobalData.DisposeViewIfNotNull(_cbCloseJobAction);
				GlobalData.DisposeViewIfNotNull(_ivClosurePhoto);
				GlobalData.DisposeViewIfNotNull(_tvClosurePhoto);
				GlobalData.DisposeViewIfNotNull(_btAddRemoveClosurePhoto);
				GlobalData.DisposeViewIfNotNull(_btUseExistingClosurePhoto);
				GlobalData.DisposeViewIfNotNull(_llAllCloseFields);
				GlobalData.DisposeViewIfNotNull(_btClearSketch);
				// The picker exists only when raise info was editable, hence the null check.
				if (_datePicker != null)
					_datePicker.Dispose();
                GlobalData.DisposeViewIfNotNull(_ivReason);
                GlobalData.DisposeViewIfNotNull(_ivActionRequired);
				GlobalData.DisposeDialogIfNotNull(_lpPriority);
				GlobalData.DisposeDialogIfNotNull(_lpReason);
				GlobalData.DisposeDialogIfNotNull(_lpActionRequired);
				GlobalData.DisposeViewIfNotNull(_btListPopupOK);
				GlobalData.DisposeViewIfNotNull(_btListPopupCancel);

				return true;
			}
			catch (System.Exception ex)
			{
				return this.Failure("DisposeObjects", ex);
			}
		}

		// Save the UI state to a bundle - we need this for when devices are in low memory
		protected override void OnSaveInstanceState(Bundle bundle)
		{
			// Runs the base save first and then adds the page state under fixed keys that
			// OnRestoreUIState reads back.
			base.OnSaveInstanceState(bundle);
			SaveUIState(_pageState, ref bundle);
		}

		/// <summary>
		/// Each key here must match the one read in OnRestoreUIState; enums are stored as ints and
		/// cast back there.
		/// </summary>
		private void SaveUIState(PageState pageState, ref Bundle bundle)
		{
			// Key is a string, value is a piece of UI data, e.g. check state etc.
			bundle.PutString("JobCode", pageState.JobCode);
			bundle.PutString("JobActionCode", pageState.JobActionCode);
			bundle.PutBoolean("NewJobAction", pageState.NewJobAction);
			bundle.PutInt("JobDetailIndex", pageState.JobDetailIndex);
			bundle.PutInt("PreviousActivity", (int)pageState.PreviousActivity);
			bundle.PutInt("NextActivity", (int)pageState.NextActivity);
			bundle.PutInt("NextJobDetailIndex", pageState.NextJobDetailIndex);
			bundle.PutBoolean("EndOfDetails", pageState.EndOfDetails);
			bundle.PutInt("PhotoTypePressed", (int)pageState.PhotoTypePressed);
		}

		// Restore the UI state from saved bundle previously saved in OnSaveInstanceState
		protected override bool OnRestoreUIState(Bundle bundle, ref string jobCode)
		{
			try
			{
				// Starts from a default struct, so a null bundle leaves every field at its default
				// and jobCode unchanged.
				_pageState = new PageState();
				if (bundle != null)
				{
					_pageState.JobCode = bundle.GetString("JobCode");
					_pageState.JobActionCode = bundle.GetString("JobActionCode");
					_pageState.NewJobAction = bundle.GetBoolean("NewJobAction");
					// Missing keys fall back to -1 for the indexes, Unset for the activities and
					// General for the photo type.
					_pageState.JobDetailIndex = bundle.GetInt("JobDetailIndex", -1);
					_pageState.PreviousActivity = (UI.AppActivity)bundle.GetInt("PreviousActivity", (int)UI.AppActivity.Unset);
					_pageState.NextActivity = (UI.AppActivity)bundle.GetInt("NextActivity", (int)UI.AppActivity.Unset);
					_pageState.NextJobDetailIndex = bundle.GetInt("NextJobDetailIndex", -1);
					_pageState.EndOfDetails = bundle.GetBoolean("EndOfDetails", false);
					_pageState.PhotoTypePressed = (JobAction.PhotoType)bundle.GetInt("PhotoTypePressed", (int)JobAction.PhotoType.General);

					// Hands the job code back to the caller through the ref parameter.
					jobCode = _pageState.JobCode;
				}

				return true;
			}
			catch (System.Exception ex)
			{
				return this.Failure("OnRestoreUIState", ex);
			}
		}

		/// <summary>
		/// A freshly taken photo is attached with newPhoto set to true.
		/// </summary>
		protected override bool OnNewPhotoTaken(string newPhotoFilePath)
		{
			try
			{
				// Add the photo to the UI
				if (!AttachPhotograph(newPhotoFilePath, true))
					return this.Failure("OnNewPhotoTaken", this.GetLastError());

				return true;
			}
			catch (System.Exception ex)
			{
				return this.Failure("OnNewPhotoTaken", ex);
			}
		}

		// Called from Gallery activity
		protected override bool OnExistingPhotoSelected(string existingPhotoFilePath)
		{
			// A photo picked from the gallery is attached with newPhoto set to false.
			try
			{
				// Add the photo to the UI
				if (!AttachPhotograph(existingPhotoFilePath, false))
					return this.Failure("OnExistingPhotoSelected", this.GetLastError());

				return true;
			}
			catch (System.Exception ex)
			{
				return this.Failure("OnExistingPhotoSelected", ex);
			}
		}

		/// <summary>
		/// Loads the file into the thumbnail of the slot named by PhotoTypePressed, stores its
		/// bytes in the action and switches that slot's buttons to Remove. _photoValueChanged is
		/// set first, so it stays set even if loading the file fails.
		/// </summary>
		protected bool AttachPhotograph(string photoFilePath, bool newPhoto)
		{
			try 
			{
				_photoValueChanged = true;

				byte[] photoBytes = null;
				// PhotoTypePressed was set by the button handler that started the capture or
				// gallery pick, so it names the slot the result belongs to.
				switch (_pageState.PhotoTypePressed)
				{
				case JobAction.PhotoType.General:
					if (!AttachPhotoFromFile(photoFilePath, newPhoto, _ivPhoto, _tvPhoto, ref photoBytes))
						return this.Failure("OnNewPhotoTaken", this.GetLastError());
					_imageAttached = true;
					break;

				case JobAction.PhotoType.Closure:
					if (!AttachPhotoFromFile(photoFilePath, newPhoto, _ivClosurePhoto, _tvClosurePhoto, ref photoBytes))
						return this.Failure("OnNewPhotoTaken", this.GetLastError());
					_closureimageAttached = true;
					break;
				
				default:
					return this.Failure("OnNewPhotoTaken", "Unhandled Photo Type '" + _pageState.PhotoTypePressed.ToString() + "'");
				}

				// Store the JPEG
				_jobAction.SetPhotograph(_pageState.PhotoTypePressed, photoBytes);
				
				// Change button area
				UpdatePhotoButtonAppearances(_pageState.PhotoTypePressed);

				return true;
			}
			catch (System.Exception ex)
			{
				return this.Failure("OnNewPhotoTaken", ex);
			}
		}


		// ============================ UI Event Callbacks ============================

		public void ClearSketchButtonClick(System.Object sender, System.EventArgs e)
		{
			ClearSketch();
		}

		/// <summary>
		/// Closed actions ignore Save. Any processing failure is logged, and the internal error box
		/// leads to the Diary through InternalErrorOKPressed.
		/// </summary>
		private void SaveButtonClick(System.Object sender, System.EventArgs e)
		{
			if (_jobAction.GetStatus() != JobAction.RaisedStatus.Closed)
			{
				if (!DoSaveConfirmWithUser())
				{
					AppLog.LogMessage(AppLog.LogMT.Error, this.GetLastError());
					UI.ShowInternalErrorMessageBox(this, InternalErrorOKPressed);
				}
			}
        }

		/// <summary>
		/// Failures here use the same log and error box path as Save.
		/// </summary>
		private void CancelButtonClick(System.Object sender, System.EventArgs e)
		{
			if (!DoCancelConfirmIfNecessary())
			{
				AppLog.LogMessage(AppLog.LogMT.Error, this.GetLastError());
				UI.ShowInternalErrorMessageBox(this, InternalErrorOKPressed);
            }
		}

		/// <summary>
		/// Back leaves without checking for unsaved changes; it is the only button on screens where
		/// the action is not editable.
		/// </summary>
		private void BackButtonClick(System.Object sender, System.EventArgs e)
		{
			if (!GoToActivity(false))
			{
				AppLog.LogMessage(AppLog.LogMT.Error, this.GetLastError());
				UI.ShowInternalErrorMessageBox(this, InternalErrorOKPressed);
            }
		}

		/// <summary>
		/// Handler for the internal error box: moves to the Diary so the user is not kept on a
		/// failing screen.
		/// </summary>
		private void InternalErrorOKPressed(object o, Android.Content.DialogClickEventArgs args)
		{
			try
			{
				// If something went wrong then go to the diary, don't force user to continue with job... so they can press back twice to return to Dashboard and then Stop the Job and report the exception.
				this.GoToActivity(UI.AppActivity.Diary);
			}
			catch (System.Exception ex)
			{
				AppLog.LogException("InternalErrorOKPressed", ex);
			}
		}

		/// <summary>
		/// PhotoTypePressed is set after AddRemovePhoto returns; the photo result and the removal
		/// confirmation that read it come later, so they see the new value.
		/// </summary>
		private void AddRemovePhotoClicked(object o, System.EventArgs args)
		{
			try
			{
				if (!AddRemovePhoto(JobAction.PhotoType.General))
					AppLog.LogMessage(AppLog.LogMT.Error, this.GetLastError());

				// Marks the general slot for the photo result or the removal confirmation that
				// follows.
				_pageState.PhotoTypePressed = JobAction.PhotoType.General;
			}
			catch (System.Exception ex)
			{
				AppLog.LogException("AddRemovePhotoClicked", ex);
			}
		}

		private void UseExistingPhotoClicked(object o, System.EventArgs args)
		{
			try
			{
				if (!BrowsePhoto(JobAction.PhotoType.General))
					AppLog.LogMessage(AppLog.LogMT.Error, this.GetLastError());

				_pageState.PhotoTypePressed = JobAction.PhotoType.General;
			}
			catch (System.Exception ex)
			{
				AppLog.LogException("UseExistingPhotoClicked", ex);
			}
		}

		private void AddRemoveClosurePhotoClicked(object o, System.EventArgs args)
		{
			try
			{
				if (!AddRemovePhoto(JobAction.PhotoType.Closure))
					AppLog.LogMessage(AppLog.LogMT.Error, this.GetLastError());

				_pageState.PhotoTypePressed = JobAction.PhotoType.Closure;
			}
			catch (System.Exception ex)
			{
				AppLog.LogException("AddRemovePhotoClicked", ex);
			}
		}

		private void UseExistingClosurePhotoClicked(object o, System.EventArgs args)
		{
			try
			{
				if (!BrowsePhoto(JobAction.PhotoType.Closure))
					AppLog.LogMessage(AppLog.LogMT.Error, this.GetLastError());

				_pageState.PhotoTypePressed = JobAction.PhotoType.Closure;
			}
			catch (System.Exception ex)
			{
				AppLog.LogException("UseExistingClosurePhotoClicked", ex);
			}
		}

		/// <summary>
		/// Any answer other than No goes on to remove the photo of the slot named by
		/// PhotoTypePressed.
		/// </summary>
		private void RemovePhotoCallback(object o, Android.Content.DialogClickEventArgs args)
		{
			try
			{
				if(args.Which == (int)UI.DialogResult.No)
                    return;

				RemovePhoto();
			}
			catch (System.Exception ex)
			{
				AppLog.LogException("RemovePhotoCallback", ex);
			}	
		}
		
		/// <summary>
		/// Runs on the UI thread because it changes views; it clears the stored bytes, the
		/// thumbnail and the attached flag of the slot named by PhotoTypePressed and turns that
		/// slot's button back to Add.
		/// </summary>
		private void RemovePhoto()
		{
			try
			{
				this.RunOnUiThread(() =>
				{
					_photoValueChanged = true;

					if (_pageState.PhotoTypePressed == JobAction.PhotoType.General)
					{
						_jobAction.SetPhotograph(JobAction.PhotoType.General, null);
						ClearThumbnailImage(_ivPhoto, _tvPhoto);
						UpdatePhotoButtonAppearances(JobAction.PhotoType.General);
						_imageAttached = false;
					}
					if (_pageState.PhotoTypePressed == JobAction.PhotoType.Closure)
					{
						_jobAction.SetPhotograph(JobAction.PhotoType.Closure, null);
						ClearThumbnailImage(_ivClosurePhoto, _tvClosurePhoto);
						UpdatePhotoButtonAppearances(JobAction.PhotoType.Closure);
						_closureimageAttached = false;
					}
				});
			}
			catch (System.Exception ex)
			{
				AppLog.LogException("RemovePhoto", ex);
			}
		}

		/// <summary>
		/// The priority popup exists only when raise info is editable, which is also the only time
		/// this handler is attached.
		/// </summary>
		private void PriorityDropdownClicked(object o, System.EventArgs args)
        {
			try
			{
				_lpPriority.Show();
			}
			catch (System.Exception ex)
			{
				AppLog.LogException("PriorityDropdownClicked", ex);
			}
        }

		/// <summary>
		/// Opening a multi-select popup clears earlier ticks first, so OK adds only what was picked
		/// this time.
		/// </summary>
		private void ReasonDropdownClicked(object o, System.EventArgs args)
        {
			try
			{
				ClearMultiListSelections(_lpReason);
			}
			catch (System.Exception ex)
			{
				AppLog.LogException("ReasonDropdownClicked", ex);
			}
        }

		private void RequiredActionsDropdownClicked(object o, System.EventArgs args)
        {
			try
			{
				ClearMultiListSelections(_lpActionRequired);
			}
			catch (System.Exception ex)
			{
				AppLog.LogException("RequiredActionsDropdownClicked", ex);
			}
        }

		/// <summary>
		/// Clears every tick in the popup's adapter, releases the list view wrapper and shows the
		/// dialog.
		/// </summary>
		private void ClearMultiListSelections(Dialog dialog)
		{
			try
			{
				ListView lvListPopupItems = (ListView)dialog.FindViewById(Resource.Id.lvPopupMenu);
				SelectedAdapter selectedAdapter = (SelectedAdapter)lvListPopupItems.Adapter;
				selectedAdapter.ClearSelections();
				lvListPopupItems.Dispose();
				dialog.Show();
			}
			catch (System.Exception ex)
			{
				AppLog.LogException("ClearMultiListSelections", ex);
			}
	 	}

		/// <summary>
		/// Ticking shows the closure fields. Unticking hides them at once only when they are empty;
		/// otherwise the user must confirm in UncheckCloseNow, which wipes them.
		/// </summary>
		private void ToggleCloseJobAction(object sender, Android.Widget.CompoundButton.CheckedChangeEventArgs e)
		{
			// Check for closure info before unchecking
			bool withData = false;
			// Closure data exists when there is detail text or signature points, or a closure
			// photo. For example, a signature with 15 points and no text still counts as data.
			if (!(string.IsNullOrEmpty(_etCloseDetails.Text) && _svSignature.SketchData.NoOfPoints == 0) || _closureimageAttached)
				withData = true;

			if (!e.IsChecked && withData)
			{
				UI.ShowMessageBox(this, UI.MessageBoxTitle.Confirmation, this.Resources.GetString(Resource.String.msgMobileJIClosurePrompt),
				                  UI.MessageBoxButtons.YesNo, UncheckCloseNow);
			}
			else
				ShowCloseFields(e.IsChecked);
		}

		/// <summary>
		/// On Yes the closure photo, sketch and details are cleared and the fields hidden; on No
		/// the box is ticked again, which runs ToggleCloseJobAction again and shows the fields.
		/// </summary>
		private void UncheckCloseNow(object o, Android.Content.DialogClickEventArgs args)
		{
			try
			{
				if (args.Which == (int)UI.DialogResult.Yes)
				{
					this.RunOnUiThread(() =>
				    {
					    // RemovePhoto works on the slot named by PhotoTypePressed, so it is
					    // pointed at the closure slot first.
					    _pageState.PhotoTypePressed = JobAction.PhotoType.Closure;
					    RemovePhoto();
					    _svSignature.Clear();
					    _etCloseDetails.Text = "";
					    ShowCloseFields(false);
					});
				}
				else
				{
					_cbCloseJobAction.Checked = true;
				}
			}
			catch (System.Exception ex)
			{
				AppLog.LogException("UncheckCloseNow", ex);
			}
		}

		/// <summary>
		/// Continues the save only on Yes; No leaves the user on the screen with their edits.
		/// </summary>
		private void SaveJobActionCallback(object o, Android.Content.DialogClickEventArgs args)
		{
			try
			{
				if(args.Which == (int)UI.DialogResult.No)
					return;

				if (!DoSave())
				{
					AppLog.LogMessage(AppLog.LogMT.Error, this.GetLastError());
					UI.ShowInternalErrorMessageBox(this, InternalErrorOKPressed);
				}
			}
			catch (System.Exception ex)
			{
				AppLog.LogException("SaveJobActionCallback", ex);
				UI.ShowInternalErrorMessageBox(this, InternalErrorOKPressed);
			}
		}

		/// <summary>
		/// Leaves without saving only on Yes; No keeps the edits on screen.
		/// </summary>
		private void CancelJobActionCallback(object o, Android.Content.DialogClickEventArgs args)
		{
			try
			{
				if(args.Which == (int)UI.DialogResult.No)
					return;

				if (!DoCancel())
				{
					AppLog.LogMessage(AppLog.LogMT.Error, this.GetLastError());
					UI.ShowInternalErrorMessageBox(this, InternalErrorOKPressed);
				}
			}
			catch (System.Exception ex)
			{
				AppLog.LogException("CancelJobActionCallback", ex);
				UI.ShowInternalErrorMessageBox(this, InternalErrorOKPressed);
			}
		}

		/// <summary>
		/// The cause popup is created only when raise info is editable, the same time this handler
		/// is attached.
		/// </summary>
		private void NonconfCauseDropdownClicked (object sender, EventArgs args)
        {
			try
			{
				_lpNonconfCause.Show();
			}
			catch (System.Exception ex)
			{
				AppLog.LogException("NonconfCauseDropdownClicked", ex);
			}
		}

		private void NonconfResponsibilityDropdownClicked(object o, System.EventArgs args)
        {
			try
			{
				_lpResponsibility.Show();
			}
			catch (System.Exception ex)
			{
				AppLog.LogException("NonconfResponsibilityDropdownClicked", ex);
			}
        }

		/// <summary>
		/// CommonListViewItemClick takes the popup, the field to fill, the list and the clicked
		/// position, and updates the selected index through the ref argument, the same index DoSave
		/// and ValidateData later read.
		/// </summary>
		private void PriorityListView_ItemClick(object sender, ListItemClickEventArgs args)
		{
			try
			{
				if (!CommonListViewItemClick(_lpPriority, _tvPriorityBorder, _priorityListItems, args.Position, ref _selectedPriorityIndex))
				{
					AppLog.LogMessage(AppLog.LogMT.Error, this.GetLastError());
					UI.ShowInternalErrorMessageBox(this, InternalErrorOKPressed);
                }
			}
			catch (System.Exception ex)
			{
				AppLog.LogException("PriorityListView_ItemClick", ex);
			}
		}

		/// <summary>
		/// Same flow as priority, for the cause list and _selectedNonConfCauseIndex.
		/// </summary>
		private void NonconfCauseListView_ItemClick(object sender, ListItemClickEventArgs args)
		{
			try
			{
				if (!CommonListViewItemClick(_lpNonconfCause, _tvCauseBorder, _causeListItems, args.Position, ref _selectedNonConfCauseIndex))
				{
					AppLog.LogMessage(AppLog.LogMT.Error, this.GetLastError());
					UI.ShowInternalErrorMessageBox(this, InternalErrorOKPressed);
                }
			}
			catch (System.Exception ex)
			{
				AppLog.LogException("NonconfCauseListView_ItemClick", ex);
			}
		}

		/// <summary>
		/// Same flow as priority, for the responsibility list and _selectedResponsibilityIndex.
		/// </summary>
		private void NonconfResponsibilityListView_ItemClick(object sender, ListItemClickEventArgs args)
		{
			try
			{
				if (!CommonListViewItemClick(_lpResponsibility, _tvResponsibilityBorder, _responsibilityListItems, args.Position, ref _selectedResponsibilityIndex))
				{
					AppLog.LogMessage(AppLog.LogMT.Error, this.GetLastError());
					UI.ShowInternalErrorMessageBox(this, InternalErrorOKPressed);
                }
			}
			catch (System.Exception ex)
			{
				AppLog.LogException("NonconfResponsibilityListView_ItemClick", ex);
			}
		}

		public void OnRequiredDateClicked(object sender, View.TouchEventArgs e) 
		{
			// The picker opens only on touch-up, so one tap opens one dialog and a press that
			// moves does not open it. Only actions not yet raised (Created) allow a date change.
			if (e.Event.Action == MotionEventActions.Up) 
			{
				if (_jobAction.GetStatus() == JobAction.RaisedStatus.Created)
					ShowDatePicker();
			}
		}
	}
}
