// Stand-in for Android.Widget's adapters and adapter views: a list, grid or spinner asks its
// adapter for one row view per item when the adapter is set or its data changes, and raises
// ItemClick for a tapped row.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
	public interface IAdapter : IJavaObject
	{
		int Count { get; }
		long GetItemId(int position);
		View GetView(int position, View convertView, ViewGroup parent);
	}

	public interface IListAdapter : IAdapter
	{
	}

	public interface ISpinnerAdapter : IAdapter
	{
	}

	public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
	{
		/// <summary>
		/// Raised when the data changes, for the adapter views that show it.
		/// </summary>
		internal event Action DataSetChanged;

		public abstract int Count { get; }
		public abstract Java.Lang.Object GetItem(int position);
		public abstract long GetItemId(int position);
		public abstract View GetView(int position, View convertView, ViewGroup parent);

		public virtual void NotifyDataSetChanged() => DataSetChanged?.Invoke();
	}

	/// <summary>
	/// Shows each item's text in the text view of the given row layout.
	/// </summary>
	public class ArrayAdapter<T> : BaseAdapter
	{
		private readonly Context _context;
		private readonly int _resource;
		private readonly int _textViewResourceId;
		private readonly IList<T> _objects;

		public ArrayAdapter(Context context, int resource, int textViewResourceId, IList<T> objects)
		{
			_context = context;
			_resource = resource;
			_textViewResourceId = textViewResourceId;
			_objects = objects;
		}

		public override int Count => _objects.Count;
		public override Java.Lang.Object GetItem(int position) => new Java.Lang.Object(_objects[position]);
		public override long GetItemId(int position) => position;

		/// <summary>
		/// No list drops down: the rows are the spinner's own.
		/// </summary>
		public void SetDropDownViewResource(int resource)
		{
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			View view = convertView ?? LayoutInflater.From(_context).Inflate(_resource, parent, false);
			TextView text = _textViewResourceId == 0 ? (TextView)view : view.FindViewById<TextView>(_textViewResourceId);
			text.Text = _objects[position]?.ToString();
			return view;
		}
	}

	public abstract class AdapterView : ViewGroup
	{
		public class ItemClickEventArgs : EventArgs
		{
			public ItemClickEventArgs(AdapterView parent, View view, int position, long id)
			{
				Position = position;
			}

			public int Position { get; }
		}

		private IAdapter _adapter;
		private bool _rowsStale;

		protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public event EventHandler<ItemClickEventArgs> ItemClick;

		public int SelectedItemPosition { get; private set; } = -1;

		public virtual void SetSelection(int position) => SelectedItemPosition = position;

		/// <summary>
		/// Raises ItemClick; false when nothing listens.
		/// </summary>
		public bool PerformItemClick(View view, int position, long id)
		{
			EventHandler<ItemClickEventArgs> itemClick = ItemClick;
			if (itemClick == null)
				return false;
			itemClick(this, new ItemClickEventArgs(this, view, position, id));
			return true;
		}

		internal IAdapter RawAdapter
		{
			get { return _adapter; }
			set
			{
				if (_adapter is BaseAdapter old)
					old.DataSetChanged -= OnDataSetChanged;
				_adapter = value;
				// As on Android, a new adapter makes its own rows: none of the old one's is reused.
				RemoveAllViewsInLayout();
				if (_adapter is BaseAdapter adapter)
					adapter.DataSetChanged += OnDataSetChanged;
				OnDataSetChanged();
			}
		}

		/// <summary>
		/// One row view per item of the adapter, made again when the adapter or its data has
		/// changed since they were last made.
		/// </summary>
		internal IReadOnlyList<View> Rows
		{
			get
			{
				if (_rowsStale)
					MakeRows();
				return Children;
			}
		}

		private void OnDataSetChanged()
		{
			_rowsStale = true;
			RequestLayout();
		}

		/// <summary>
		/// Asks the adapter for each row, giving it the row that stood at the same place before
		/// to reuse.
		/// </summary>
		private void MakeRows()
		{
			_rowsStale = false;
			List<View> old = new List<View>(Children);
			RemoveAllViewsInLayout();
			int count = _adapter?.Count ?? 0;
			for (int position = 0; position < count; position++)
			{
				View row = _adapter.GetView(position, position < old.Count ? old[position] : null, this);
				if (row.Parent != null)
					((ViewGroup)row.Parent).RemoveView(row);
				base.AddView(row, -1);
			}
		}

		protected override void OnLayout(bool changed, int left, int top, int right, int bottom)
		{
			if (_rowsStale)
				MakeRows();
			base.OnLayout(changed, left, top, right, bottom);
		}

		/// <summary>
		/// An adapter view's children are its adapter's rows.
		/// </summary>
		public override void AddView(View child, int index)
		{
			throw new Java.Lang.UnsupportedOperationException("addView(View, int) is not supported in AdapterView");
		}
	}

	public abstract class AdapterView<T> : AdapterView where T : class, IAdapter
	{
		protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public virtual T Adapter
		{
			get { return (T)RawAdapter; }
			set { RawAdapter = value; }
		}
	}

	public abstract class AbsListView : AdapterView<IListAdapter>
	{
		protected AbsListView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}
	}

	public class ListView : AbsListView
	{
		public ListView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}
	}

	public class GridView : AbsListView
	{
		public GridView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}
	}

	public class Spinner : AdapterView<ISpinnerAdapter>
	{
		public Spinner(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}
	}

	public enum ToastLength
	{
		Short = 0
	}

	/// <summary>
	/// A shown toast goes to the phone's list of toasts.
	/// </summary>
	public class Toast : Java.Lang.Object
	{
		private Toast(string text)
		{
			Text = text;
		}

		internal string Text { get; }

		public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);

		/// <summary>
		/// A toast is listed by its text alone, wherever it would show.
		/// </summary>
		public void SetGravity(GravityFlags gravity, int xOffset, int yOffset)
		{
		}

		public void Show() => Android.StandIn.Phone.AddToast(this);
	}
}
