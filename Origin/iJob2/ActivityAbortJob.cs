/*
 * Drives a screen where the user picks an abort reason for the current job and confirms aborting
 * it. OnCreate sets the layout and title. OnBackgroundLoadFinished then wires the reference label,
 * the reason dropdown with its popup list and the two buttons, and only then fills them, because
 * the fill writes into those widgets. The chosen reason is stored as _selectedAbortReasonIndex
 * into _abortReasonListItems, where -1 means none. Abort Job validates the choice, asks for a
 * Yes/No confirmation, hands a JobAbortInfo to the business layer and returns to the diary; Cancel
 * returns to the diary directly. Helpers report problems through Failure, and callers read the
 * message back with GetLastError.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Database;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;
using Origin.iJob2.Model;
using Origin.GenLib;

using DictSection = System.Collections.Generic.KeyValuePair<string, System.Collections.Generic.List<Origin.GenLib.SimpleListItem>>;
using DictFullList = System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, System.Collections.Generic.List<Origin.GenLib.SimpleListItem>>>;

namespace Origin.iJob2
{
	//===================================================================================
	[Android.App.ActivityAttribute(ConfigurationChanges=ConfigChanges.Orientation | ConfigChanges.ScreenSize, WindowSoftInputMode=SoftInput.StateHidden)]
	public class ActivityAbortJob : iJobActivity
   {
      //-----------------------------------------------------------------------
		private int _selectedAbortReasonIndex = -1;
      /// <summary>
      /// Reasons loaded by PopulateListPopup. _selectedAbortReasonIndex indexes into this list and
      /// starts at -1 for no selection; ValidateData rejects that value, and DoAbortJob
      /// range-checks the index against this list's Count.
      /// </summary>
      private List<SimpleListItem> _abortReasonListItems = null;

			
      //-----------------------------------------------------------------------
      private TextView _tvReference;
      /// <summary>
      /// Shows the chosen reason's text. This view and the image found with it both open
      /// _lpAbortReason.
      /// </summary>
      private TextView _tvAbortReasonBorder;

      /// <summary>
      /// Single-selection popup of abort reasons, created in SetupOtherWidgets and filled in
      /// PopulateListPopup.
      /// </summary>
      private Dialog _lpAbortReason;

		
      //-----------------------------------------------------------------------
		public struct PageState
		{
			/// <summary>
			/// Job code kept across instance-state saves and shown in _tvReference by
			/// RefreshContents.
			/// </summary>
			public string JobCode;
		}
		#pragma warning disable 169, 414
		private PageState _pageState;
		/// <summary>
		/// Any setup failure or exception is logged, and the log viewer is opened instead of this
		/// screen.
		/// </summary>
		protected override void OnCreate (Android.OS.Bundle bundle)
		{
			try
			{
				OnCreate (bundle, "Abort Job");
				if (!SetupScreen())
				{
					AppLog.LogMessage(AppLog.LogMT.Error, "OnCreate", GetLastError());
					StartActivity(typeof(ActivityLogViewer));

					return;
				}
			}
			catch (System.Exception ex)
			{
				AppLog.LogException("OnCreate", ex);
				StartActivity(typeof(ActivityLogViewer));
			}
		}
		#pragma warning restore 169, 414


		//-----------------------------------------------------------------------
		private bool SetupScreen()
		{
			try
			{
				// Only the layout and the title are set here; the widgets inside the layout are
				// looked up later, once background loading has finished.
				if (!SetupContentView(Resource.Layout.activity_abortjob))
					return Failure("SetupScreen", GetLastError());

				if (!SetupTextView(Resource.Id.tvAppTitle, Resource.String.abortjob_apptitle_pending))
					return Failure("SetupScreen", GetLastError());

				return true;
			}
			catch (System.Exception ex)
			{
				return Failure("SetupScreen", ex);
			}
		}

		//-----------------------------------------------------------------------
		private bool SetupOtherWidgets()
		{
			try
			{
				ImageView imgView = null;
				_tvReference = FindViewById<TextView>(Resource.Id.tvReference);
				// FindTextView also hands back, through imgView, an image view that is treated as
				// part of the same dropdown.
				_tvAbortReasonBorder = FindTextView(Resource.Id.tvAbortReasonBorder, ref imgView);

				_tvAbortReasonBorder.Click += new EventHandler(AbortReasonDropdownClicked);
				imgView.Click += new EventHandler(AbortReasonDropdownClicked);

				// The popup must exist before RefreshContents runs, because PopulateListPopup
				// skips filling a null popup.
				if (!SetupListPopup(ref _lpAbortReason, PopupListType.Single))
					return Failure("SetupOtherWidgets", GetLastError());

				// Labels and handlers pair by position: the Abort Job label runs
				// AbortJobButtonClick and the Cancel label runs CancelButtonClick.
				if (!SetupButtonArea(new int[] { Resource.String.btnAbortJob, Resource.String.btnCancel },
					new EventHandler[] { AbortJobButtonClick, CancelButtonClick },
					false))
					return Failure("SetupOtherWidgets", GetLastError());

				imgView.Dispose();
				

				return true;
			}
			catch (System.Exception ex)
			{
				return Failure("SetupOtherWidgets", ex);
			}
		}

		//-----------------------------------------------------------------------
		protected override bool OnBackgroundLoad ()
		{
			try
			{
				// Nothing is loaded here; the reason list is loaded later by RefreshContents.
				return true;
			}
			catch (System.Exception ex)
			{
				return Failure("OnBackgroundLoad", ex);
			}
		}

		//-----------------------------------------------------------------------
		protected override bool OnBackgroundLoadFinished ()
		{
			try
			{
				// Widgets must exist before RefreshContents writes their text and fills the popup.
				if (!SetupOtherWidgets())
					return Failure("OnBackgroundLoadFinished", GetLastError());

				if (!RefreshContents())
					return Failure("OnBackgroundLoadFinished", GetLastError());

				return true;
			}
			catch (System.Exception ex)
			{
				return Failure("OnBackgroundLoadFinished", ex);
			}
		}

		//-----------------------------------------------------------------------
		private bool RefreshContents()
		{ 
			try
			{
				// JobCode stays null unless OnRestoreUIState found a bundle.
				_tvReference.Text = _pageState.JobCode;


				// Loads the reasons, preselects the first default one and routes item taps to
				// AbortReasonListView_ItemClick.
				if (!PopulateListPopup(BasicList.BasicListType.AbortReason, 
					new SelectedAdapter.ListItemClickHandler(AbortReasonListView_ItemClick), 
					ref _lpAbortReason, ref _abortReasonListItems))
						return Failure("RefreshContents", GetLastError());

				return true;
			}
			catch (System.Exception ex)
			{
				return Failure("RefreshContents", ex);
			}
		}
		
		
		//-----------------------------------------------------------------------
		private bool PopulateListPopup(BasicList.BasicListType listType, SelectedAdapter.ListItemClickHandler clickEventHandler, 
			ref Dialog listPopup, ref List<SimpleListItem> listItems)
		{ 
			try
			{
				List<ListItemData> ld;
				int selectedIndex;

				// Cleared first, so the caller's list reflects only this load.
				listItems = null;
				if (!Glob.BusLogic.LoadBasicListItems(listType, ref listItems))
					return Failure("PopulateListPopup", Glob.BusLogic.GetLastError());

				ld = new List<ListItemData>(listItems.Count);
				selectedIndex = -1;

				// Builds one display row per item and remembers only the first IsDefault item;
				// with defaults at positions 1 and 2, selectedIndex ends as 1.
				for (int i = 0; i < listItems.Count; i++)
                {
					ld.Add(new ListItemData(listItems[i].ItemValue, listItems[i].Code));

					if (listItems[i].IsDefault && selectedIndex == -1)
						selectedIndex = i;
				}
						
                // With no default item, nothing is preselected and _selectedAbortReasonIndex keeps
                // whatever value it already had.
                if (selectedIndex != -1)
                {
					switch (listType)
                    {
						case BasicList.BasicListType.AbortReason:
							_tvAbortReasonBorder.Text = listItems[selectedIndex].ItemValue;
							_selectedAbortReasonIndex = selectedIndex;
							break;
						// Only abort reasons are handled; any other list type that has a default
						// item fails here.
						default:
							return Failure("PopulateListPopup", "Unhandled case '" + listType.ToString() + "'");
                    }
				}

				// With a null popup the list is still loaded and any default still applied; only
				// the popup rows are skipped.
				if (listPopup != null)
                {
					if (!PopulateListPopupItems(ld, selectedIndex, clickEventHandler, ref listPopup, LISelectionMode.Single))
						return Failure("PopulateListPopup", GetLastError());
				}

				return true;
			}
			catch (System.Exception ex)
			{
				return Failure("PopulateListPopup", ex);
			}
		}
		
		
		//-----------------------------------------------------------------------
		private bool GoToActivity(UI.AppActivity activity)
		{ 
			try
			{
				// Releases the view wrappers before leaving; if that fails, no navigation happens.
				if (!DisposeObjects())
					return Failure("GoToActivity", GetLastError());

				Intent nextActivity;

				switch(activity)
				{ 
					case UI.AppActivity.Diary:
						nextActivity = new Intent(this, typeof(ActivityDiary));
						break;

					// The diary is the only known destination.
					default:
						return Failure("GoToActivity", "Unhandled case '" + activity.ToString() + "'");
				}

				StartActivity(nextActivity);
				// Finishing removes this screen, so going back from the diary does not return to
				// it.
				Finish();

				
				return true;
			}
			catch (System.Exception ex)
			{
				return Failure("GoToActivity", ex);
			}
		}


		//-----------------------------------------------------------------------
		private bool DoAbortJobConfirmWithUser()
        {
			try
			{
				bool isValid = false;
				string errMsg = null;
				if (!ValidateData(ref isValid, ref errMsg))
					return Failure("DoAbortJobConfirmWithUser", GetLastError());

				// Invalid input is a normal outcome: the message is shown and true is returned, so
				// callers do not report an internal error.
				if (!isValid)
                {
					UI.ShowMessageBox(this, UI.MessageBoxTitle.Attention, errMsg);
					return true;
				}

				// The abort itself happens only in AbortJobCallback, after the user answers.
				UI.ShowMessageBox(this, UI.MessageBoxTitle.Confirmation, Resources.GetString(Resource.String.abortjob_title),
					UI.MessageBoxButtons.YesNo, AbortJobCallback);

				return true;
			}
			catch (System.Exception ex)
			{
				return Failure("DoAbortJobConfirmWithUser", ex);
			}
		}

		//-----------------------------------------------------------------------
		private bool DoAbortJob()
        {
			try
			{
				// Rejects a missing selection, and also an index beyond a list that was reloaded
				// shorter.
				if (_selectedAbortReasonIndex < 0 || _selectedAbortReasonIndex >= _abortReasonListItems.Count)
					return Failure("DoAbortJob", "Unexpected Selected Abort Reason Index value of " + _selectedAbortReasonIndex);
				
				JobAbortInfo info = new JobAbortInfo();
				// The job comes from the global current job, not from _pageState.JobCode.
				info.JobID = Glob.GData.CurrentJob.GetJobHeader().GetID();
				info.AbortReasonCode = _abortReasonListItems[_selectedAbortReasonIndex].Code;
				// Notes hold the reason code followed by a hyphen; for example, code RX gives RX-.
				info.AbortNotes = string.Format("{0}-", _abortReasonListItems[_selectedAbortReasonIndex].Code);

				if (!Glob.BusLogic.AbortJob(Glob.GData.CurrentJob, info))
					return Failure("DoAbortJob", Glob.BusLogic.GetLastError());

				// The diary opens only after the business layer reports success.
				if (!GoToActivity(UI.AppActivity.Diary))
					return Failure("DoAbortJob", GetLastError());

				return true;
			}
			catch (System.Exception ex)
			{
				return Failure("DoAbortJob", ex);
			}
		}

		//-----------------------------------------------------------------------
		private bool DoCancel()
        {
			try
			{
				// A navigation failure is only logged; returning true keeps CancelButtonClick from
				// showing the internal error box.
				if (!GoToActivity(UI.AppActivity.Diary))
                {
					AppLog.LogMessage(AppLog.LogMT.Error, GetLastError());
				}

				return true;
			}
			catch (System.Exception ex)
			{
				return Failure("DoCancel", ex);
			}
		}

        //-----------------------------------------------------------------------
        private bool ValidateData(ref bool result, ref string resultMessage)
		{ 
			try
			{
				// result stays false until every check passes; the return value only says whether
				// the checks themselves ran.
				result = false;

				// validate that an abort reason is selected
				if (_selectedAbortReasonIndex < 0)
				{
					// The caller shows this message. Focus moves to the reason dropdown and the
					// keyboard is hidden so that the field is in view.
					resultMessage = Resources.GetString(Resource.String.data_missing_reason);

					// set focus to the abort reason widget
					_tvAbortReasonBorder.RequestFocus();
					UI.HideKeyboard(this);

					return true;
				}

				result = true;
				return true;
			}
			catch (System.Exception ex)
			{
				return Failure("ValidateData", ex);
			}
		}
		



		//-----------------------------------------------------------------------
		public bool DisposeObjects()
		{
			try
			{
				// The null checks allow this to run before SetupOtherWidgets has looked up the
				// views.
				if (_tvReference != null) _tvReference.Dispose();
				if (_tvAbortReasonBorder != null) _tvAbortReasonBorder.Dispose();

				return true;
			}
			catch (System.Exception ex)
			{
				return Failure("DisposeObjects", ex);
			}
		}
		//===================================================================
		#region State Support
		//===================================================================
		//-----------------------------------------------------------------------
		protected override void OnSaveInstanceState (Bundle bundle)
		{
			base.OnSaveInstanceState (bundle);
			// Only the job code goes into the bundle; the selected reason is not saved.
			SaveUIState (_pageState, ref bundle);
		}

		private void SaveUIState (PageState pageState, ref Bundle bundle)
		{
			// The key must match the one read back in OnRestoreUIState.
			bundle.PutString ("JobCode", pageState.JobCode);
		}
		
		//-----------------------------------------------------------------------
		protected override bool OnRestoreUIState (Bundle bundle, ref string jobCode)
		{
			try
			{
				// A fresh state is created on every restore, so a null bundle leaves JobCode null
				// and the jobCode argument untouched.
				_pageState = new PageState();
				if (bundle != null)
				{
					_pageState.JobCode = bundle.GetString ("JobCode");
					jobCode = _pageState.JobCode;
				}

				return true;
			}
			catch (System.Exception ex)
			{
				return Failure("OnRestoreUIState", ex);
			}		
		}
		#endregion

		// event handler
		//-----------------------------------------------------------------------
		private void AbortJobButtonClick (object sender, System.EventArgs e)
		{
            // A false return means an internal failure rather than invalid input; the OK button of
            // the error box leads back to the diary.
            if (!DoAbortJobConfirmWithUser())
            {
				AppLog.LogMessage(AppLog.LogMT.Error, GetLastError());
				UI.ShowInternalErrorMessageBox(this, InternalErrorOKPressed);
			}
		}
	
		//-----------------------------------------------------------------------
		private void CancelButtonClick (object sender, System.EventArgs e)
		{
			if (!DoCancel())
            {
				AppLog.LogMessage(AppLog.LogMT.Error, GetLastError());
				UI.ShowInternalErrorMessageBox(this, InternalErrorOKPressed);
			}
		}

		//-----------------------------------------------------------------------
		private void InternalErrorOKPressed(object o, DialogClickEventArgs args)
		{
			try
			{
				// Leaves the screen after an internal error; a failure here can only be logged.
				if (!GoToActivity (UI.AppActivity.Diary))
                {
					AppLog.LogMessage(AppLog.LogMT.Error, GetLastError());
				}
			}
			catch (System.Exception ex)
			{
				AppLog.LogException("InternalErrorOKPressed", ex);
			}
		}
   		//-----------------------------------------------------------------------
		private void AbortReasonListView_ItemClick(object sender, ListItemClickEventArgs args)
		{
            try
            {
                // The shared helper receives the popup, the border to relabel, the items and the
                // tapped position, and can update _selectedAbortReasonIndex through the ref.
                if (!CommonListViewItemClick(_lpAbortReason, _tvAbortReasonBorder, _abortReasonListItems,
                    args.Position, ref _selectedAbortReasonIndex))
                {
					AppLog.LogMessage(AppLog.LogMT.Error, GetLastError());
					UI.ShowInternalErrorMessageBox(this, InternalErrorOKPressed);
				}
			}
			catch (System.Exception ex)
			{
				AppLog.LogException("AbortReasonListView_ItemClick", ex);
			}
		}

		//-----------------------------------------------------------------------
		private void AbortReasonDropdownClicked(object o, EventArgs args)
        {
            try
            {
				// Shows the popup that RefreshContents filled with reasons.
				_lpAbortReason.Show();
			}
			catch (System.Exception ex)
			{
				AppLog.LogException("AbortReasonDropdownClicked", ex);
			}
		}

		//-----------------------------------------------------------------------
		private void AbortJobCallback(object o, DialogClickEventArgs args)
        {
			try
			{
				// A Which value of 2 returns without aborting; any other answer goes ahead with
				// the abort.
				if (args.Which == 2)
					return;

				if (!DoAbortJob())
                {
					// Falls back to an empty code when the current job has no header.
					string jobCode = "";
					JobHeader jobHeader = Glob.GData.CurrentJob.GetJobHeader();
					if (jobHeader != null)
						jobCode = jobHeader.GetCode();

					AppLog.LogMessage(AppLog.LogMT.Error, "AbortJobCallback", "There was a problem aborting job '" + jobCode + "': "+ GetLastError());
                    // The user stays on this screen and can try the abort again.
                    UI.ShowMessageBox(this, UI.MessageBoxTitle.Attention, Resources.GetString(Resource.String.save_failed) + ": " +
                        Resources.GetString(Resource.String.save_internal_error));
                }
			}
			catch (System.Exception ex)
			{
				AppLog.LogException("AbortJobCallback", ex);
			}
		}
   	}
}
