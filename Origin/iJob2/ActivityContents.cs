/*
 * Shows the current job's contents as a two-level list. Level 0 holds one entry per visible
 * ungrouped detail and one group entry per run of grouped details. Level 1 holds the visible
 * details of the chosen run, with their answers. The page state tracks the level and the chosen
 * run; it is restored in OnRestoreUIState, saved in OnSaveInstanceState, and read by
 * RefreshContents each time it rebuilds the adapter. The Make Default button resets the listed
 * details in two passes: SetGroupToDefaultValues checks first, then MakeDefaultForReal applies,
 * either straight away or after a Yes/No dialog. _jobDetailIndices carries the list of detail
 * indices between the two passes.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;

namespace Origin.iJob2
{
    /// <summary>
    /// Orientation and screen-size changes are handled by the running activity rather than by
    /// recreating it, so the list and page state survive rotation without a reload.
    /// </summary>
    [Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class ActivityContents : iJobActivity
    {
        /// <summary>
        /// The adapter attached to this view is replaced on every refresh; Finish disposes the
        /// view.
        /// </summary>
        private ListView _lvContents;
        /// <summary>
        /// Holds the adapter currently attached to _lvContents; SetListViewItems disposes it before
        /// creating a replacement.
        /// </summary>
        private SelectedAdapter _selectedAdapter;
        /// <summary>
        /// A struct, so member assignments such as _pageState.CurrentListIndex++ change this field
        /// in place. CurrentListIndex is 0 for the groups level and 1 inside a group; any other
        /// value makes RefreshContents fail.
        /// </summary>
        private PageState _pageState;
        /// <summary>
        /// Filled by OnBackgroundLoad through a ref argument; when true, MakeDefault only shows a
        /// warning and changes nothing.
        /// </summary>
        private bool _jobIsReadonly;

        //This is the list of indices of the job details to be reset when the level 2 'Make Default' button is clicked
        //It used can be updated via the call back of a dialogue box
        private List<int> _jobDetailIndices;

        /// <summary>
        /// On a failed screen setup, or on an exception, the error is logged and the log viewer
        /// activity is started.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                OnCreate(bundle, "Contents");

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
                return;
            }
        }

        /// <summary>
        /// Releases the list view and its adapter before the base Finish; every navigation away in
        /// this class calls Finish right after StartActivity.
        /// </summary>
        public override void Finish()
        {
            if (_lvContents != null)
            {
                _lvContents.Dispose();
            }
            if(_selectedAdapter != null)
            {
                _selectedAdapter.Dispose();
            }
            base.Finish();
        }

        /// <summary>
        /// Inflates the contents layout, shows the level-one description, wires the back button to
        /// ShowPreviousLevel and looks up the list view, stopping at the first step that fails.
        /// </summary>
        private bool SetupScreen()
        {
            try
            {
                if (!SetupContentView(Resource.Layout.contents))
                {
                    return Failure("SetupScreen", GetLastError());
                }
                if (!SetupTextView(Resource.Id.LevelDisplayTextView, Resource.String.LevelOneDescription))
                {
                    return Failure("SetupScreen", GetLastError());
                }
                if (!SetupSingleButton(Resource.Id.BackToPreviousButton, NavigateBackButtonClick))
                {
                    return Failure("SetupScreen", GetLastError());
                }
                if (!SetupContentsListView())
                {
                    return Failure("SetupScreen", GetLastError());
                }
                return true;
            }
            catch (Exception ex)
            {
                return Failure("SetupScreen", ex);
            }
        }

        /// <summary>
        /// Only looks up the list view; no adapter is attached until RefreshContents calls
        /// SetListViewItems.
        /// </summary>
        private bool SetupContentsListView()
        {
            try
            {
                _lvContents = FindViewById<ListView>(Resource.Id.ContentsListView);
                return true;
            }
            catch (Exception ex)
            {
                return Failure("SetupContentsListView", ex);
            }
        }

        /// <summary>
        /// Stores whether the current job is read-only in _jobIsReadonly, which MakeDefault checks
        /// before any reset.
        /// </summary>
        protected override bool OnBackgroundLoad()
        {
            try
            {
                if(!Glob.BusLogic.IsJobReadOnly(Glob.GData.CurrentJob, false, ref _jobIsReadonly))
                {
                    return Failure("OnBackgroundLoad", Glob.BusLogic.GetLastError());
                }
                return true;
            }
            catch (Exception ex)
            {
                return Failure("OnBackgroundLoad", ex);
            }
        }

        /// <summary>
        /// Adds the single Make Default button and the menus/previous/next toolbar, then builds the
        /// list for whatever level OnRestoreUIState left in _pageState.
        /// </summary>
        protected override bool OnBackgroundLoadFinished()
        {
            try
            {
                if (!SetupButtonArea(new int[] { Resource.String.MakeDefaultButton }, new EventHandler[] { MakeDefaultButtonClick }, false))
                {
                    return Failure("OnBackgroundLoadFinished", GetLastError());
                }
                if (!SetupToolbar(ToolbarConfigType.MenusPrevNext, this.ToolbarButtonClick))
                {
                    return Failure("OnBackgroundLoadFinished", GetLastError());
                }
                if (!RefreshContents())
                {
                    return Failure("OnBackgroundLoadFinished", GetLastError());
                }
                return true;
            }
            catch (Exception ex)
            {
                return Failure("OnBackgroundLoadFinished", ex);
            }
        }

        /// <summary>
        /// Updates the back button and title first, then gathers the entries for the current level
        /// and installs them in a new adapter.
        /// </summary>
        private bool RefreshContents()
        {
            try
            {
                bool resultCode = true;
                // Passed to SetListViewItems as its expandable flag: true at level 0 selects the
                // single-line layout, false at level 1 selects the layout that also shows each
                // answer.
                bool allowsChildAdd = true;
                List<ListItemData> contentsEntries = null;

                UpdateLevelArea();

                switch (_pageState.CurrentListIndex)
                {
                    case 0:
                        resultCode = GetAllGroupContentsEntries(Glob.GData.CurrentJob, ref contentsEntries);
                        break;
                    case 1:
                        // Both the group ID and the first visible detail index are needed, because
                        // the same group ID can occur in several separate runs of details.
                        resultCode = GetJobDetailContentsEntriesForGroup(Glob.GData.CurrentJob, _pageState.SelectedGroupID, _pageState.SelectedGroupFirstVisibleDetailIndex, ref contentsEntries);
                        allowsChildAdd = false;
                        break;
                    default:
                        // An unknown level is logged here directly rather than through Failure,
                        // and the method returns false.
                        AppLog.LogMessage(AppLog.LogMT.Error, "RefreshContents", "Unhandled List Index " + _pageState.CurrentListIndex.ToString());
                        return false;
                }

                if (!resultCode)
                {
                    return Failure("RefreshContents", GetLastError());
                }

                SetListViewItems(allowsChildAdd, contentsEntries);

                return true;
            }
            catch (Exception ex)
            {
                return Failure("RefreshContents", ex);
            }
        }

        /// <summary>
        /// Walks every detail in order. Group 0 details are ungrouped, and each visible one gets
        /// its own entry. For each run of consecutive details sharing a non-zero group ID, at most
        /// one group entry is added, anchored at the run's first visible detail. Example: groups
        /// [0,5,5,5,0,5] with detail 1 hidden give entries for detail 0, group 5 at index 2, detail
        /// 4, and group 5 again at index 5.
        /// </summary>
        private bool GetAllGroupContentsEntries(Job job, ref List<ListItemData> resultContentsEntries)
        {
            try
            {
                // Starts at -1 so that the first non-zero group met starts a new run.
                int currentGroupID = -1;
                int groupID;
                int detailIndex;
                int noOfDetails;

                List<ListItemData> contentsEntries = new List<ListItemData>();
                ListItemData contentsEntry = null;

                JobDetail jobDetail;
                // True while the current non-zero run still has no entry. It is set when a new
                // group ID starts and cleared once the run's first visible detail has been added.
                bool lastVisibleJobDetailWasInNonZeroGroup = false;
                bool jobDetailIsVisible = false;

                noOfDetails = job.GetJobDetailsCount();

                for(detailIndex = 0; detailIndex < noOfDetails; detailIndex++)
                {
                    jobDetail = job.GetJobDetail(detailIndex);

                    groupID = jobDetail.GetGroupID();

                    if(groupID == 0)
                    {
                        // Setting the current group to 0 makes any following non-zero group differ
                        // from it, so that group starts a fresh run even if it repeats the group
                        // ID seen before the ungrouped details.
                        currentGroupID = groupID;
                        if (!Glob.BusLogic.JobDetailIsVisible(job, detailIndex, (detailIndex != 0), ref jobDetailIsVisible))
                        {
                            return Failure("GetAllGroupContentsEntries", Glob.BusLogic.GetLastError());
                        }
                        if (jobDetailIsVisible)
                        {
                            if (!CreateNewJobDetailContentsEntry(job, detailIndex, ref contentsEntry))
                            {
                                return Failure("GetAllGroupContentsEntries", GetLastError());
                            }
                            contentsEntries.Add(contentsEntry);
                            lastVisibleJobDetailWasInNonZeroGroup = false;
                        }
                    }
                    else
                    {
                        if(groupID != currentGroupID)
                        {
                            lastVisibleJobDetailWasInNonZeroGroup = true;
                            currentGroupID = groupID;
                        }

                        // Details after the one that produced the run's entry are skipped without
                        // a visibility check. A run whose details are all hidden produces no
                        // entry.
                        if(lastVisibleJobDetailWasInNonZeroGroup)
                        {
                            if (!Glob.BusLogic.JobDetailIsVisible(job, detailIndex, (detailIndex != 0), ref jobDetailIsVisible))
                            {
                                return Failure("GetAllGroupContentsEntries", Glob.BusLogic.GetLastError());
                            }
                            if (jobDetailIsVisible)
                            {
                                if (!CreateNewGroupContentsEntry(groupID, detailIndex, ref contentsEntry))
                                {
                                    return Failure("GetAllGroupContentsEntries", GetLastError());
                                }
                                contentsEntries.Add(contentsEntry);
                                lastVisibleJobDetailWasInNonZeroGroup = false;
                            }
                        }
                    }
                }

                resultContentsEntries = contentsEntries;

                return true;
            }
            catch (Exception ex)
            {
                return Failure("GetAllGroupContentsEntries", ex);
            }
        }

        /// <summary>
        /// Builds a level-0 group entry with the group icon and group text. Its Tag is int[]
        /// {groupID, index of first visible detail}, which ListItemSelected reads back; the group
        /// icon is how ListItemSelected tells group entries from detail entries.
        /// </summary>
        private bool CreateNewGroupContentsEntry(int groupID, int detailIndexOfFirstVisibleDetail, ref ListItemData contentsEntry)
        {
            string groupText = "";

            try
            {
                if (!Glob.BusLogic.GetGroupText(groupID, ref groupText))
                {
                    return Failure("CreateNewGroupContentsEntry", Glob.BusLogic.GetLastError());
                }
                contentsEntry = new ListItemData(Resource.Drawable.group_icon, groupText, new int[] { groupID, detailIndexOfFirstVisibleDetail });

                return true;
            }
            catch(Exception ex)
            {
                return Failure("CreateNewGroupContentsEntry", ex);
            }
        }

        /// <summary>
        /// Builds one detail entry from the detail's text, an icon for its mandatory/answered state
        /// and its value for display. The Tag is the plain int detail index that GoToJobDetailPage
        /// and SetGroupToDefaultValues cast back.
        /// </summary>
        private bool CreateNewJobDetailContentsEntry(Job job, int detailIndex, ref ListItemData contentsEntry)
        {
            JobDetail jobDetail;
            MandatoryState ms;
            bool detailIsAnswered = false;

            try
            {
                jobDetail = job.GetJobDetail(detailIndex);

                //Get text for contents entry
                string jobDetailText = "";

                if (!Glob.BusLogic.GetDetailText(jobDetail, ref jobDetailText))
                {
                    return Failure("CreateNewJobDetailContentsEntry", Glob.BusLogic.GetLastError());
                }

                //Check what image to for this job detail
                if (!Glob.BusLogic.JobDetailIsAnswered(jobDetail, ref detailIsAnswered))
                {
                    return Failure("CreateNewJobDetailContentsEntry", Glob.BusLogic.GetLastError());
                }

                // Read-only (summary) details always get the info icon whether answered or not.
                // Answered details of other states keep the question-mark icon.
                ms = jobDetail.GetMandatoryState();
                int imageIndex = Resource.Drawable.question_mark;
                if (ms == MandatoryState.ReadOnly)
                {
                    imageIndex = Resource.Drawable.info;
                }
                else if (!detailIsAnswered)
                {
                    // Unanswered details whose state is neither Mandatory nor Optional keep the
                    // question-mark icon.
                    switch (ms)
                    {
                        case MandatoryState.Mandatory:
                            imageIndex = Resource.Drawable.mandatory_unanswered;
                            break;
                        case MandatoryState.Optional:
                            imageIndex = Resource.Drawable.optional_unanswered;
                            break;
                    }
                }

                //Get JobDetail value
                string jobDetailValue = "";

                // Use DetailValueForUser as the DetailValue is encrypted for password questions.
                Glob.BusLogic.GetDetailValueAsStringForUser(jobDetail, ref jobDetailValue);


                //Create the contents entry
                contentsEntry = new ListItemData(imageIndex, jobDetailText, jobDetailValue, detailIndex);

                return true;
            }
            catch(Exception ex)
            {
                return Failure("CreateNewJobDetailContentsEntry", ex);
            }
        }

        /// <summary>
        /// Finds the run of consecutive details with groupID that contains
        /// firstVisibleJobDetailIndex, then lists that run's visible details. Example: with groups
        /// [0,5,5,0,5,5] and target 4, run 1..2 closes at index 3 and is rejected because 4 is
        /// outside it. The run starting at 4 is still open at the end, so it becomes 4..5 and two
        /// details are checked.
        /// </summary>
        private bool GetJobDetailContentsEntriesForGroup(Job job, int groupID, int firstVisibleJobDetailIndex, ref List<ListItemData> contentsEntries)
        {
            try
            {
                int firstIndexOfGroup = 0;
                int lastIndexOfGroup = 0;
                int detailIndex;
                int detailGroupID;
                int noOfDetails;
                bool firstDetailForGroupFound = false;
                bool lastDetailForGroupFound = false;
                JobDetail jobDetail;

                noOfDetails = job.GetJobDetailsCount();

                for(detailIndex = 0; detailIndex < noOfDetails; detailIndex++)
                {
                    jobDetail = job.GetJobDetail(detailIndex);

                    detailGroupID = jobDetail.GetGroupID();

                    //Find the first detail in the group
                    if ((detailGroupID == groupID) && !firstDetailForGroupFound)
                    {
                        firstIndexOfGroup = detailIndex;
                        firstDetailForGroupFound = true;
                    }
                    else if ((detailGroupID != groupID) && firstDetailForGroupFound)
                    {
                        lastIndexOfGroup = detailIndex - 1;
                        lastDetailForGroupFound = true;

                        //Check this is the correct group, i.e. we have the right group ID and
                        //that it it the correct detail index range
                        if((firstVisibleJobDetailIndex >= firstIndexOfGroup) && 
                           (firstVisibleJobDetailIndex <= lastIndexOfGroup))
                        {
                            break;
                        }

                        //Else in the wrong group continue round the list of details for the next group that might match
                        lastDetailForGroupFound = false;
                        lastIndexOfGroup = 0;
                        firstDetailForGroupFound = false;
                    }
                }

                //Check we got the first job detail/group and the last (if we are at the end)
                if(!firstDetailForGroupFound)
                {
                    // Reached when the group ID never occurs, or when every run found was rejected
                    // and no later run began.
                    return Failure("GetContentsEntriesForGroup", "Failed to find any job details for group with ID "+groupID.ToString()+" and containing detail with index "+ firstVisibleJobDetailIndex.ToString());
                }
                // Without a break the open run reaches the final detail; the loop has left
                // detailIndex at the detail count, so detailIndex - 1 is its last index.
                if (!lastDetailForGroupFound)
                {
                    lastIndexOfGroup = detailIndex - 1;

                    if((firstVisibleJobDetailIndex < firstIndexOfGroup) ||
                       (firstVisibleJobDetailIndex > lastIndexOfGroup))
                    {
                        return Failure("GetContentsEntriesForGroup", "Failed to find any job details for (last) group with ID " + groupID.ToString() + " and containing detail with index " + firstVisibleJobDetailIndex.ToString());
                    }
                }

                //Now we have the range, so just get the contents entries
                return GetJobDetailContentsEntries(job, firstIndexOfGroup, (lastIndexOfGroup - firstIndexOfGroup) + 1, ref contentsEntries);
            }
            catch(Exception ex)
            {
                return Failure("GetContentsEntriesForGroup", ex);
            }
        }

        /// <summary>
        /// Covers the whole job, indices 0 to count - 1, through GetJobDetailContentsEntries.
        /// </summary>
        private bool GetAllJobDetailContentsEntries(Job job, ref List<ListItemData> contentsEntries)
        {
            try
            {
                int startIndex = 0;
                int noOfDetails = job.GetJobDetailsCount();

                return GetJobDetailContentsEntries(job, startIndex, noOfDetails, ref contentsEntries);


            }
            catch(Exception ex)
            {
                return Failure("GetAllJobDetailContentsEntries", ex);
            }
        }

        /// <summary>
        /// Checks each index from startIndex to startIndex + noOfDetails - 1 and adds a detail
        /// entry for each visible one. A count of 0 gives an empty list. The caller's list is
        /// assigned only when every detail succeeds.
        /// </summary>
        private bool GetJobDetailContentsEntries(Job job, int startIndex, int noOfDetails, ref List<ListItemData> resultContentsEntries)
        {
            try
            {
                List<ListItemData> contentsEntries = new List<ListItemData>();

                int noJobDetails = job.GetJobDetailsCount();

                ListItemData contentsEntry = null;
                int detailIndex;
                int lastIndex = startIndex + noOfDetails - 1;

                bool jobDetailIsVisible = false;

                for(detailIndex = startIndex; detailIndex <= lastIndex; detailIndex++)
                {
                    if (!Glob.BusLogic.JobDetailIsVisible(job, detailIndex, (detailIndex != startIndex), ref jobDetailIsVisible))
                    {
                        return Failure("GetAllContentsEntries", Glob.BusLogic.GetLastError());
                    }
                    if (jobDetailIsVisible)
                    {
                        if (!CreateNewJobDetailContentsEntry(job, detailIndex, ref contentsEntry))
                        {
                            return Failure("GetAllContentsEntries", GetLastError());
                        }
                        contentsEntries.Add(contentsEntry);
                    }
                }

                resultContentsEntries = contentsEntries;

                return true;
            }
            catch(Exception ex)
            {
                return Failure("GetAllContentsEntries", ex);
            }
        }

        /// <summary>
        /// The adapter forwards item clicks through its ListItemClick callback, which is wired to
        /// ContentsListView_ItemClick before the adapter is attached to the view.
        /// </summary>
        private bool SetListViewItems(bool expandable, List<ListItemData> entries)
        {
            try
            {
                if (_selectedAdapter != null)
                {
                    _selectedAdapter.Dispose();
                }

                if (!expandable)
                {
                    // Multiple line contents entry, no explicit delete option
                    _selectedAdapter = new SelectedAdapter(this, Resource.Layout.item_type7, Resource.Id.ContentsItemText, Resource.Id.ContentsItemExpandImage, Resource.Id.ContentsItemAnswerText, entries);
                }
                else
                {
                    // Single line contents entry, with no explicit delete option
                    _selectedAdapter = new SelectedAdapter(this, Resource.Layout.item_type8, Resource.Id.ContentsItemText, Resource.Id.ContentsItemExpandImage, entries);
                }

                _selectedAdapter.ListItemClick = ContentsListView_ItemClick;

                _lvContents.Adapter = _selectedAdapter;

                return true;
            }
            catch(Exception ex)
            {
                return Failure("SetListViewItems", ex);
            }
        }

        /// <summary>
        /// Marks the tapped position as selected; the toolbar's Next reads it in GoToJobDetailPage.
        /// Tapping a detail entry, at either level, only selects it. Tapping a group entry at level
        /// 0 also stores the group's run and description from its Tag and Text, moves to level 1
        /// and rebuilds the list.
        /// </summary>
        private void ListItemSelected(int listItemIndex)
        {
            try
            {
                int listIndex = _pageState.CurrentListIndex;

                SelectedAdapter adapter = (SelectedAdapter)_lvContents.Adapter;

                adapter.SetSelectedPosition(listItemIndex);

                ListItemData item = adapter.GetItemAt(listItemIndex);

                // Level 0 also lists ungrouped detail entries, so the icon rather than the level
                // decides whether a tap navigates.
                if (item.ResIDImage != Resource.Drawable.group_icon)
                {
                    listIndex = 1;
                }
                switch (listIndex)
                {
                    case 0:
                        _pageState.SelectedGroupID = ((int[])item.Tag)[0];
                        _pageState.SelectedGroupFirstVisibleDetailIndex = ((int[])item.Tag)[1];
                        _pageState.SelectedGroupDescription = item.Text;
                        _pageState.CurrentListIndex++;
                        break;
                    case 1:
                        return;
                    default:
                        return;
                }
                if (!RefreshContents())
                {
                    AppLog.LogMessage(AppLog.LogMT.Error, "ListItemSelected", GetLastError());
                    return;
                }
            }
            catch (Exception ex)
            {
                AppLog.LogException("ListItemSelected", ex);
                return;
            }
        }
        #region Level Handling

        /// <summary>
        /// Level 0 hides the back button and shows the level-one description as the title. Level 1
        /// shows the back button labelled "&lt; " plus the level-two description, with the group
        /// description as the title. Any other level shows "Error" in both.
        /// </summary>
        private bool UpdateLevelArea()
        {
            try
            {
                string displayText1;
                string displayText2;
                string levelOneDescription = this.Resources.GetString(Resource.String.LevelOneDescription);
                string levelTwoDescription = this.Resources.GetString(Resource.String.LevelTwoDescription);

                ViewStates viewState;

                switch (_pageState.CurrentListIndex)
                {
                    case 0:
                        viewState = ViewStates.Gone;
                        displayText1 = "";
                        displayText2 = levelOneDescription;
                        break;
                    case 1:
                        viewState = ViewStates.Visible;
                        displayText1 = $"< {levelTwoDescription}";
                        displayText2 = _pageState.SelectedGroupDescription;
                        break;
                    default:
                        viewState = ViewStates.Visible;
                        displayText1 = "Error";
                        displayText2 = "Error";
                        break;
                }

                Button backButton = FindViewById<Button>(Resource.Id.BackToPreviousButton);
                backButton.Visibility = viewState;
                backButton.Text = displayText1;
                backButton.Dispose();

                TextView levelDisplay = FindViewById<TextView>(Resource.Id.LevelDisplayTextView);
                levelDisplay.Text = displayText2;
                levelDisplay.Dispose();
                return true;
            }
            catch (Exception ex)
            {
                return Failure("UpdateLevelArea", ex);
            }
        }

        /// <summary>
        /// The equality test runs before clamping, so ShowLevel(-1) at level 0 still clamps to 0
        /// and rebuilds the list. There is no upper clamp; RefreshContents rejects levels above 1.
        /// </summary>
        private void ShowLevel(int levelIndex0)
        {
            try
            {
                if (_pageState.CurrentListIndex == levelIndex0)
                {
                    return;
                }
                if (levelIndex0 < 0)
                {
                    levelIndex0 = 0;
                }
                _pageState.CurrentListIndex = levelIndex0;

                if (!RefreshContents())
                {
                    AppLog.LogMessage(AppLog.LogMT.Error, "ShowLevel", GetLastError());
                    return;
                }
            }
            catch (Exception ex)
            {
                AppLog.LogException("ShowLevel", ex);
                return;
            }
        }

        /// <summary>
        /// Does nothing at level 0, where UpdateLevelArea has already hidden the back button.
        /// </summary>
        private void ShowPreviousLevel()
        {
            try
            {
                if (_pageState.CurrentListIndex > 0)
                {
                    ShowLevel(_pageState.CurrentListIndex - 1);
                }
            }
            catch (Exception ex)
            {
                AppLog.LogException("ShowPreviousLevel", ex);
                return;
            }
        }

        #endregion
        #region Make Default button handler

        /// <summary>
        /// A read-only job and the groups level only show a message and return true, so
        /// MakeDefaultButtonClick reports no error for them. Level 0 is refused because its entries
        /// carry int[] tags, which the int cast in SetGroupToDefaultValues needs to be plain detail
        /// indices.
        /// </summary>
        private bool MakeDefault()
        {
            try
            {
                if (_jobIsReadonly)
                {
                    UI.ShowMessageBox(this, UI.MessageBoxTitle.Information, Resources.GetString(Resource.String.ReadOnlyWarning));
                    return true;
                }
                //Check if we are on level 0/1
                if (_pageState.CurrentListIndex == 0)
                {
                    //We are not, we are at the main groups level
                    UI.ShowMessageBox(this, UI.MessageBoxTitle.Information, Resources.GetString(Resource.String.ResetGroupsMustBeInsideGroup));
                    return true;
                }
                else
                {
                    bool pendingQuestion = false;
                    //We are in a group level, reset the questions in that group
                    if (!SetGroupToDefaultValues(ref pendingQuestion))
                    {
                        return Failure("MakeDefault", GetLastError());
                    }

                    // While a confirmation dialog is open, the refresh is left to
                    // MakeDefaultForReal, which DeleteAutoActionsCallback calls after Yes.
                    if (!pendingQuestion)
                    {
                        if (!RefreshContents())
                        {
                            return Failure("MakeDefault", GetLastError());
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                return Failure("MakeDefault", ex);
            }
        }

        /// <summary>
        /// Collects the detail index from every entry in the list, so only details visible at level
        /// 1 are reset. A first SetJobDetailsToDefaultValue call, with true, yields a result.
        /// Informational results show a message and return without MakeDefaultForReal.
        /// AutoDeleteWarning defers the work to the Yes/No dialog. Success, and any result not
        /// listed in the switch, go on to MakeDefaultForReal.
        /// </summary>
        private bool SetGroupToDefaultValues(ref bool pendingQuestion)
        {
            try
            {
                pendingQuestion = false;

                SelectedAdapter adapter = (SelectedAdapter)_lvContents.Adapter;

                List<ListItemData> listData = adapter.ListItems;

                _jobDetailIndices = new List<int>();

                for (int i = 0; i < listData.Count; i++)
                {
                    _jobDetailIndices.Add((int)listData[i].Tag);
                }

                Origin.iJob2.Model.MakeDefaultResultInfo _mdr = new Model.MakeDefaultResultInfo();

                if (!Glob.BusLogic.SetJobDetailsToDefaultValue(Glob.GData.CurrentJob, _jobDetailIndices, true, ref _mdr))
                {
                    return Failure("SetGroupToDefaultValues", Glob.BusLogic.GetLastError());
                }


                switch (_mdr.Result)
                {
                    case Model.MakeDefaultResult.Success:
                        {
                            break;
                        }
                    case Model.MakeDefaultResult.NoDefaultValue:
                        {
                            UI.ShowMessageBox(this, UI.MessageBoxTitle.Information, Resources.GetString(Resource.String.NoDefaultSet));
                            return true;
                        }
                    case Model.MakeDefaultResult.ReadOnlyJobDetail:
                        {
                            UI.ShowMessageBox(this, UI.MessageBoxTitle.Information, string.Format(Resources.GetString(Resource.String.DefaultSetActionsInvalid), _mdr.DefaultValue, _mdr.QuestionText));
                            return true;
                        }
                    case Model.MakeDefaultResult.AutoDeleteWarning:
                        {
                            // Tells MakeDefault not to refresh; the dialog's callback continues
                            // the reset.
                            pendingQuestion = true;

                            UI.ShowMessageBox(this,
                             UI.MessageBoxTitle.Confirmation,
                             string.Format(Resources.GetString(Resource.String.ConfirmToRemoveActions), _mdr.DefaultValue, _mdr.NoOfActionsToDelete.ToString()),
                             UI.MessageBoxButtons.YesNo,
                             DeleteAutoActionsCallback);
                            
                            return true;
                        }
                    case Model.MakeDefaultResult.InvalidDefaultValueForType:
                        {
                            UI.ShowMessageBox(this, UI.MessageBoxTitle.Information, string.Format(Resources.GetString(Resource.String.ErrorDefaultValueSetting), _mdr.DefaultValue, _mdr.QuestionText, _mdr.ReasonForFailure));

                            return true;
                        }
                }

                if (!MakeDefaultForReal())
                {
                    return Failure("SetGroupToDefaultValues", GetLastError());
                }

                return true;
            }
            catch (Exception ex)
            {
                return Failure("SetGroupToDefaultValues", ex);
            }
        }

        /// <summary>
        /// Repeats the call with false on the same _jobDetailIndices. Any result other than Success
        /// is reported as a failure naming the default value, the question and the result, plus the
        /// reason for an invalid type. On success the list is rebuilt to show the new values.
        /// </summary>
        private bool MakeDefaultForReal()
        {
            try
            {
                Origin.iJob2.Model.MakeDefaultResultInfo _mdr = new Model.MakeDefaultResultInfo();

                if (!Glob.BusLogic.SetJobDetailsToDefaultValue(Glob.GData.CurrentJob, _jobDetailIndices, false, ref _mdr))
                {
                    return Failure("MakeDefaultForReal", Glob.BusLogic.GetLastError());
                }

                if (_mdr.Result != Model.MakeDefaultResult.Success)
                {
                    string reason = $"Failed to apply Default Value '{_mdr.DefaultValue}' to question '{_mdr.QuestionText}'.  MDResult is {_mdr.Result.ToString()}";

                    if (_mdr.Result == Model.MakeDefaultResult.InvalidDefaultValueForType)
                    {
                        reason += $", Error is: {_mdr.ReasonForFailure}";
                    }

                    return Failure("MakeDefaultForReal", reason);
                }

                if (!RefreshContents())
                {
                    return Failure("MakeDefaultForReal", GetLastError());
                }

                return true;
            }
            catch (Exception ex)
            {
                return Failure("MakeDefaultForReal", ex);
            }
        }

        #endregion
        #region Toolbar button presses

        /// <summary>
        /// Previous opens the diary, Next opens the selected detail, and JobMenu builds the job
        /// menu for the page's job code before showing it; other buttons are only logged.
        /// </summary>
        private void HandleToolbarButtonPress(ToolbarButtonName toolbarButtonName)
        {
            try
            {
                switch(toolbarButtonName)
                {
                    case ToolbarButtonName.Previous:
                        GoToDiaryPage();
                        break;
                    case ToolbarButtonName.Next:
                        GoToJobDetailPage();
                        break;
                    case ToolbarButtonName.JobMenu:
                        SetUpJobMenu(_pageState.JobCode);
                        JobMenu.Show();
                        break;
                    default:
                        AppLog.LogMessage(AppLog.LogMT.Error, "HandleToolbarButtonPress", "Unhandled case '"+toolbarButtonName.ToString());
                        break;
                }
            }
            catch(Exception ex)
            {
                AppLog.LogException("HandleToolbarButtonPress", ex);
            }
        }

        /// <summary>
        /// Needs a selected position within the adapter's range; otherwise a toast says there is
        /// nothing to answer.
        /// </summary>
        private void GoToJobDetailPage()
        {
            try
            {
                SelectedAdapter adapter = (SelectedAdapter)_lvContents.Adapter;

                int curSelection = adapter.GetSelectedPosition();

                if(curSelection < 0 || curSelection >= adapter.Count)
                {
                    UI.ShowToast(this, Resources.GetString(Resource.String.NoQuestionsToAnswer));
                    return;
                }

                int myIndex = (int)(adapter.GetItemAt(curSelection).Tag);

                GoToJobDetailPage(_pageState.JobCode, myIndex);
            }
            catch(Exception ex)
            {
                AppLog.LogException("GoToJobDetailPage", ex);
                return;
            }
        }

        /// <summary>
        /// Opens the job action list for this job with Contents as the previous activity, summary
        /// mode off and detail index -1, then closes this screen.
        /// </summary>
        protected override void ViewActions()
        {
            string THIS_FUNC_NAME = "ViewActions";
            try
            {
                //Get activity job action list to view the actions for this job
                Android.Content.Intent actIntent = new Android.Content.Intent(this, typeof(ActivityJobActionList));
                actIntent.PutExtra("JobCode", _pageState.JobCode);
                actIntent.PutExtra("PreviousActivity", (int)UI.AppActivity.Contents);
                actIntent.PutExtra("JobActionSummaryMode", false);
                actIntent.PutExtra("JobDetailIndex", -1);

                StartActivity(actIntent);

                Finish();
            }
            catch(Exception ex)
            {
                AppLog.LogException(THIS_FUNC_NAME, ex);
                return;
            }

        }

        #endregion Toolbar button presses
        #region Screen to screen navigation

        /// <summary>
        /// Passes the job code and detail index to the job detail screen, then finishes so this
        /// screen is not left on the back stack.
        /// </summary>
        private void GoToJobDetailPage(string jobCode, int jobDetailIndex)
        {
            Android.Content.Intent jobDetailIntent = new Android.Content.Intent(this, typeof(ActivityJobDetail));
            jobDetailIntent.PutExtra("JobCode", jobCode);
            jobDetailIntent.PutExtra("JobDetailIndex", jobDetailIndex);

            StartActivity(jobDetailIntent);

            Finish();
        }

        private void GoToDiaryPage()
        {
            StartActivity(typeof(ActivityDiary));
            Finish();
        }

        #endregion

        #region Screen UI-State 
  
        /// <summary>
        /// The keys written in SaveUIState must match those read in OnRestoreUIState; the detail
        /// index is stored under "SelectedGroupFirstVisibleDetailID" on both sides.
        /// </summary>
        protected override void OnSaveInstanceState(Bundle bundle)
        {
            base.OnSaveInstanceState(bundle);
            SaveUIState(_pageState, ref bundle);
        }

        private void SaveUIState(PageState pageState, ref Bundle bundle)
        {
            bundle.PutInt("CurrentListIndex", pageState.CurrentListIndex);
            bundle.PutInt("SelectedGroupID", pageState.SelectedGroupID);
            bundle.PutInt("SelectedGroupFirstVisibleDetailID", pageState.SelectedGroupFirstVisibleDetailIndex);
            bundle.PutString("SelectedGroupDescription", pageState.SelectedGroupDescription);
            bundle.PutString("JobCode", pageState.JobCode);
        }

        /// <summary>
        /// Always starts from a fresh PageState: level 0, IDs 0 and null strings. Only when a
        /// bundle exists are the saved values copied in and the job code returned through jobCode;
        /// with a null bundle jobCode is left unchanged.
        /// </summary>
        protected override bool OnRestoreUIState(Bundle bundle, ref string jobCode)
        {
            try
            {
                _pageState = new PageState();

                if (bundle != null)
                {
                    _pageState.CurrentListIndex = bundle.GetInt("CurrentListIndex");
                    _pageState.SelectedGroupID = bundle.GetInt("SelectedGroupID");
                    _pageState.SelectedGroupFirstVisibleDetailIndex = bundle.GetInt("SelectedGroupFirstVisibleDetailID");
                    _pageState.SelectedGroupDescription = bundle.GetString("SelectedGroupDescription");
                    _pageState.JobCode = bundle.GetString("JobCode");

                    jobCode = _pageState.JobCode;
                }
                return true;
            }
            catch (Exception ex)
            {
                return Failure("OnRestoreUIState", ex);
            }
        }

        #endregion
        #region Event Handlers

        private void NavigateBackButtonClick(object sender, EventArgs e)
        {
            ShowPreviousLevel();
        }

        private void ToolbarButtonClick(object sender, ToolbarClickEventArgs e)
        {
            HandleToolbarButtonPress(e.ToolbarButton);
        }

        private void ContentsListView_ItemClick(object sender, ListItemClickEventArgs args)
        {
            ListItemSelected(args.Position);
        }

        /// <summary>
        /// Only genuine failures reach the error box; informational outcomes of MakeDefault return
        /// true.
        /// </summary>
        private void MakeDefaultButtonClick(object sender, EventArgs e)
        {
            if (!MakeDefault())
            {
                AppLog.LogMessage(AppLog.LogMT.Error, GetLastError());
                UI.ShowInternalErrorMessageBox(this);
            }
        }

        /// <summary>
        /// Answering No abandons the reset; any other answer applies it through MakeDefaultForReal
        /// on the indices saved earlier.
        /// </summary>
        private void DeleteAutoActionsCallback(
            object o,
            Android.Content.DialogClickEventArgs args)
        {
            if (args.Which == (int)UI.DialogResult.No)
            {
                return;
            }

            if (!MakeDefaultForReal())
            {
                AppLog.LogMessage(AppLog.LogMT.Error, GetLastError());
                UI.ShowInternalErrorMessageBox(this);
            }
        }

        #endregion

        /// <summary>
        /// Holds everything needed to rebuild the list after recreation. SelectedGroupID and
        /// SelectedGroupFirstVisibleDetailIndex come from a group entry's Tag and together identify
        /// one run of details.
        /// </summary>
        public struct PageState
        {
            public string JobCode;
            public int CurrentListIndex;
            public int SelectedGroupID;
            public int SelectedGroupFirstVisibleDetailIndex;
            public string SelectedGroupDescription;
        }
    }
}
