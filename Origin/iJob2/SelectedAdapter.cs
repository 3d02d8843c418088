/*
 * A list adapter that shows ListItemData rows built from a layout and tracks which rows are
 * selected, in single or multiple mode. Selection state lives in two parallel structures: an
 * ordered list of selected positions and a per-row flag list, which every add, remove and clear
 * updates together. Callers change the selection through ToggleSelectedPosition,
 * SetSelectedPosition or ClearSelections, each of which refreshes the list. GetView reads the
 * flags to colour each row. The touch handler attached to each inflated row paints pressed
 * feedback and raises ListItemClick with the row's position.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using Java.Lang;
using System.Collections.Generic;
using Android.Graphics;
using Object = Java.Lang.Object;

namespace Origin.iJob2
{
    /// <summary>
    /// Single keeps at most one selected row; Multiple allows up to MaxNoOfSelectedItems.
    /// </summary>
    public enum LISelectionMode
    {
        Single,
        Multiple
    }

    public class SelectedAdapter : BaseAdapter
    {
        /// <summary>
        /// Selected positions in the order they were chosen; null rather than empty when nothing is
        /// selected.
        /// </summary>
        List<int> _selectedPositions;
        /// <summary>
        /// One flag per list item, indexed by position and sized to the item count at construction;
        /// null when the list is null or empty.
        /// </summary>
        List<bool> _itemIsSelected;
        /// <summary>
        /// A resource id of -1 means the row layout has no such view, and GetView skips it.
        /// </summary>
        int _listItemLayoutId;
        int _imageViewResourceId;
        int _textViewResourceId;
        int _textView2ResourceId;
        int _textView3ResourceId;
        int _textView4ResourceId;
        Android.Views.LayoutInflater _layoutInflator;
        List<ListItemData> _listItems;

        /// <summary>
        /// Row colours come from app resources; the selected colour is also used as pressed
        /// feedback while a row is touched.
        /// </summary>
        Color _listItemBackground;
        Color _selectedListItemBackground;

        /// <summary>
        /// The shorter constructors pass -1 for each view they omit and chain to the full
        /// constructor.
        /// </summary>
        public SelectedAdapter(Context context, int listItemLayoutId, int textViewResourceId,
                        List<ListItemData> listItems)
            : this(context, listItemLayoutId, -1, textViewResourceId, -1,
                   -1, listItems)
        {
        }

        public SelectedAdapter(Context context, int listItemLayoutId, int imageViewResourceId, int textViewResourceId,
                    List<ListItemData> listItems)
            : this(context, listItemLayoutId, imageViewResourceId, textViewResourceId, -1,
                   -1, listItems)
        {
        }

        public SelectedAdapter(Context context, int listItemLayoutId, int imageViewResourceId, int textViewResourceId,
                    int textView2ResourceId, List<ListItemData> listItems)
            : this(context, listItemLayoutId, imageViewResourceId, textViewResourceId,
                    textView2ResourceId, -1, listItems)
        {
        }
        LISelectionMode _selectionMode = LISelectionMode.Single;
        /// <summary>
        /// A negative value removes the limit, because the limit check only applies when this is
        /// zero or more.
        /// </summary>
        int _maxSelectableItems = 20;
        bool _enabled = true;

        public SelectedAdapter(Context context, int listItemLayoutId, int imageViewResourceId, int textViewResourceId,
                    int textView2ResourceId, int textView3ResourceId, List<ListItemData> listItems)
            : this(context, listItemLayoutId, imageViewResourceId, textViewResourceId,
                    textView2ResourceId, textView3ResourceId, -1, listItems)
        {
        }

        /// <summary>
        /// The text views show Text, SubText, SubText1 and SubText2 in that order.
        /// </summary>
        public SelectedAdapter(Context context, int listItemLayoutId, int imageViewResourceId, int textViewResourceId,
                    int textView2ResourceId, int textView3ResourceId, int textView4ResourceId, List<ListItemData> listItems)
        {
            // The inflater is taken once from the context and reused for every row GetView
            // inflates.
            _layoutInflator = (Android.Views.LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
            _listItemLayoutId = listItemLayoutId;
            _imageViewResourceId = imageViewResourceId;
            _textViewResourceId = textViewResourceId;
            _textView2ResourceId = textView2ResourceId;
            _textView3ResourceId = textView3ResourceId;
            _textView4ResourceId = textView4ResourceId;
            _listItems = listItems;
            // Every item starts unselected.
            if (_listItems == null || _listItems.Count == 0)
            {
                _itemIsSelected = null;
            }
            else
            {
                _itemIsSelected = new List<bool>(_listItems.Count);
                for (int i = 0; i < _listItems.Count; i++)
                {
                    _itemIsSelected.Add(false);
                }
            }
            _listItemBackground = context.Resources.GetColor(Resource.Color.listitem_line_bg);
            _selectedListItemBackground = context.Resources.GetColor(Resource.Color.listitem_line_sel_bg);
        }

        public bool Enabled
        {
            get
            {
                return _enabled;
            }
            set
            {
                _enabled = value;
            }
        }

        public LISelectionMode SelectionMode
        {
            get
            {
                return _selectionMode;
            }
            set
            {
                _selectionMode = value;
            }
        }

        public int MaxNoOfSelectedItems
        {
            get
            {
                return _maxSelectableItems;
            }
            set
            {
                _maxSelectableItems = value;
            }
        }

        public List<ListItemData> ListItems
        {
            get
            {
                return _listItems;
            }
        }

        public delegate void ListItemClickHandler(object sender, ListItemClickEventArgs data);
        /// <summary>
        /// Raised on touch release with the row position; the adapter does not change the selection
        /// itself when this fires.
        /// </summary>
        public ListItemClickHandler ListItemClick = null;

        /// <summary>
        /// Refreshes the list only if the toggle actually changed the selection, so a refused add
        /// costs no redraw.
        /// </summary>
        public void ToggleSelectedPosition(int pos)
        {
            bool posChanged = AddOrRemoveSelectedPos(pos);

            if (!posChanged)
                return;

            NotifyDataSetChanged();
        }

        /// <summary>
        /// Replaces any selection with exactly this one position, whatever the selection mode.
        /// </summary>
        public void SetSelectedPosition(int pos)
        {
            ClearSelectedPositions();
            AddFirstSelectedPosition(pos);
            NotifyDataSetChanged();
        }

        /// <summary>
        /// Returns whether the selection changed. A position already selected is always removed,
        /// including in Single mode, so tapping the selected row deselects it. In Single mode a new
        /// position replaces the old one. In Multiple mode, with a limit of 2 and {1, 4} selected,
        /// position 7 is refused and false is returned, while position 4 is removed, leaving {1}.
        /// </summary>
        private bool AddOrRemoveSelectedPos(int pos)
        {
            if (_selectedPositions == null) 
            {
                AddFirstSelectedPosition(pos);
                return true;
            }
            if (!_selectedPositions.Contains(pos))
            {
                if (_selectionMode == LISelectionMode.Single)
                {
                    if (_selectedPositions.Count > 0)
                    {
                        ClearSelectedPositions();
                    }

                    AddFirstSelectedPosition(pos);
                    return true;
                }
                else if (_selectedPositions.Count == _maxSelectableItems && _maxSelectableItems >= 0)
                {
                    return false;
                }
                else
                {
                    AddSelectedPosition(pos);
                    return true;
                }
            }
            else
            {
                RemoveSelectedPosition(pos);
                return true;
            }
        }

        /// <summary>
        /// Resets the flag of every selected position before dropping the list, keeping both
        /// structures in step.
        /// </summary>
        private void ClearSelectedPositions()
        {
            if (_selectedPositions == null)
                return;

            foreach (var item in _selectedPositions)
            {
                _itemIsSelected[item] = false;
            }

            _selectedPositions = null;
        }

        public void ClearSelections()
        {
            ClearSelectedPositions();
            NotifyDataSetChanged();
        }

        /// <summary>
        /// Starts a fresh list, since the position list is null whenever nothing is selected.
        /// </summary>
        void AddFirstSelectedPosition(int selectedPos)
        {
            _selectedPositions = new List<int>();
            AddSelectedPosition(selectedPos);
        }

        void AddSelectedPosition(int selectedPos)
        {
            _selectedPositions.Add(selectedPos);
            _itemIsSelected[selectedPos] = true;
        }

        void RemoveSelectedPosition(int selectedPos)
        {
            if (_selectedPositions == null)
                return;

            // Callers reach this only for a position known to be in the list, so IndexOf finds it.
            _selectedPositions.RemoveAt(_selectedPositions.IndexOf(selectedPos));
            _itemIsSelected[selectedPos] = false;
        }

        /// <summary>
        /// Returns the earliest chosen position, or -1 when nothing is selected.
        /// </summary>
        public int GetSelectedPosition()
        {
            if (_selectedPositions == null)
               return -1;

            if (_selectedPositions.Count == 0)
                return -1;

            return _selectedPositions[0];

        }

        /// <summary>
        /// Returns the adapter's own list, or null when nothing is selected; editing it directly
        /// bypasses the per-row flags.
        /// </summary>
        public List<int> GetSelectedPositions()
        {
            return _selectedPositions;
        }

        /// <summary>
        /// Out-of-range indexes count as unselected.
        /// </summary>
        public bool IsListItemSelected(int listItemIndex)
        {
            if (listItemIndex < 0 || listItemIndex >= _itemIsSelected.Count)
                return false;

            return _itemIsSelected[listItemIndex];
        }

        public ListItemData GetItemAt(int position)
        {
            return _listItems[position];
        }
	
        public override int Count {
            get { return _listItems.Count; }
        }
	
        /// <summary>
        /// Returns the position itself, not the row data; GetItemAt returns the data.
        /// </summary>
        public override Object GetItem (int position)
	    {
		    return position;
	    }
	
	    public override long GetItemId (int position)
	    {
		    return position;
	    }
	
        public override Android.Views.View GetView(int position, Android.Views.View convertView, ViewGroup parent)
	    {
		    Android.Views.View view = convertView;
		
		    // The touch handler is attached only when a row is first inflated, so recycled rows do
		    // not gain a second handler.
		    if (view == null) 
		    {		
			    view = _layoutInflator.Inflate(_listItemLayoutId, null);
			    view.Touch += new System.EventHandler<Android.Views.View.TouchEventArgs>(v_Touch);
		    }
				
		    // The tag is rewritten on every bind, so the touch handler reads the position the row
		    // currently shows, not the one it was created for.
		    view.Tag = position;
		    ListItemData itemData = _listItems[position];
		    if (_imageViewResourceId != -1) 
		    {
			    ImageView iv = view.FindViewById<ImageView>(_imageViewResourceId);
			    iv.SetImageResource(itemData.ResIDImage);
			    // Dispose releases only the managed wrapper for the view; the view itself stays in
			    // the row.
			    iv.Dispose();
		    }
	 
		    TextView tt = view.FindViewById<TextView>(_textViewResourceId);
		    tt.SetText(itemData.Text,TextView.BufferType.Normal);	
		    tt.Dispose();
		
		    if (_textView2ResourceId != -1)
		    {
			    TextView tt1 = view.FindViewById<TextView>(_textView2ResourceId);
			    // An empty or null subtext collapses its view, so the row takes no space for it.
			    if (string.IsNullOrEmpty(itemData.SubText))
			    {
				    tt1.Visibility = ViewStates.Gone;
			    }
			    else
			    {
				    tt1.Visibility = ViewStates.Visible;
				    tt1.SetText(itemData.SubText, TextView.BufferType.Normal);	
			    }
			    tt1.Dispose();
		    }

		    if (_textView3ResourceId != -1)
		    {
			    TextView tt2 = view.FindViewById<TextView>(_textView3ResourceId);
			    if (string.IsNullOrEmpty(itemData.SubText1))
			    {
				    tt2.Visibility = ViewStates.Gone;
			    }
			    else
			    {
				    tt2.Visibility = ViewStates.Visible;
				    tt2.SetText(itemData.SubText1, TextView.BufferType.Normal);
			    }
		    }

		    if (_textView4ResourceId != -1)
		    {
			    TextView tt3 = view.FindViewById<TextView>(_textView4ResourceId);
			    if (string.IsNullOrEmpty(itemData.SubText2))
			    {
				    tt3.Visibility = ViewStates.Gone;
			    }
			    else
			    {
				    tt3.Visibility = ViewStates.Visible;
				    tt3.SetText(itemData.SubText2, TextView.BufferType.Normal);
			    }
		    }

		    // The background is set in both branches because a recycled row may still carry the
		    // previous row's colour.
		    if (_itemIsSelected[position])
		    {
			    view.SetBackgroundColor(_selectedListItemBackground);
		    }
		    else
		    {
			    view.SetBackgroundColor(_listItemBackground);
		    }

		    return view;
		}

        /// <summary>
        /// Does nothing while the adapter is disabled, so there is no feedback and no click.
        /// </summary>
        void v_Touch(object sender, Android.Views.View.TouchEventArgs args)
        {
            if (!_enabled)
                return;

            Android.Views.View v = (Android.Views.View)sender;
            // Press paints the selected colour as immediate feedback.
            if(args.Event.Action == MotionEventActions.Down)
            {
                v.SetBackgroundColor(_selectedListItemBackground);
                return;
            }

            // On release, the normal colour is restored unless the row is really selected, and
            // then click listeners are told the row's position.
            if(args.Event.Action == MotionEventActions.Up)
            {
                if(!IsListItemSelected((int)v.Tag))
                    v.SetBackgroundColor(_listItemBackground);

                if (ListItemClick != null)
                    ListItemClick(v, new ListItemClickEventArgs((int)v.Tag));
                
                return;
            }

            // A cancelled gesture restores the colour without raising a click.
            if(args.Event.Action == MotionEventActions.Cancel)
            {
                if (!IsListItemSelected((int)v.Tag))
                    v.SetBackgroundColor(_listItemBackground);

                return;
            }
            return;
        }
    }
}
