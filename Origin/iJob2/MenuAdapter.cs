using System.Collections.Generic;

using Android.Content;
using Android.Views;
using Android.Widget;
using Object = Java.Lang.Object;

namespace Origin.iJob2
{
	/// <summary>
	/// Shows the entries of a popup menu (lvMenuEntries) one row each: icon, title, subtitle and,
	/// for an entry that opens a further menu, an arrow. Row positions are the list's indexes, so
	/// the click handlers index the same list.
	/// </summary>
	public class MenuAdapter : BaseAdapter
	{
		LayoutInflater _layoutInflater;
		List<DialogMenuItem> _menuItems;

		public MenuAdapter(Context context, List<DialogMenuItem> menuItems)
		{
			_layoutInflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
			_menuItems = menuItems;
		}

		public override int Count
		{
			get { return _menuItems.Count; }
		}

		/// <summary>
		/// The position stands in for the item, as in SelectedAdapter.
		/// </summary>
		public override Object GetItem(int position)
		{
			return position;
		}

		public override long GetItemId(int position)
		{
			return position;
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			View view = convertView;
			if (view == null)
			{
				view = _layoutInflater.Inflate(Resource.Layout.MenuItem, parent, false);
			}

			DialogMenuItem menuItem = _menuItems[position];

			ImageView ivIcon = view.FindViewById<ImageView>(Resource.Id.ivMenuItemIcon);
			ivIcon.SetImageResource(menuItem.DrawableID);
			ivIcon.Dispose();

			TextView tvTitle = view.FindViewById<TextView>(Resource.Id.tvMenuItemTitle);
			tvTitle.Text = menuItem.Title;
			tvTitle.Dispose();

			TextView tvSubtitle = view.FindViewById<TextView>(Resource.Id.tvMenuItemSubtitle);
			tvSubtitle.Text = menuItem.Subtitle;
			tvSubtitle.Visibility = string.IsNullOrEmpty(menuItem.Subtitle) ? ViewStates.Gone : ViewStates.Visible;
			tvSubtitle.Dispose();

			ImageView ivArrow = view.FindViewById<ImageView>(Resource.Id.ivMenuItemArrow);
			ivArrow.Visibility = menuItem.HasSubMenu ? ViewStates.Visible : ViewStates.Invisible;
			ivArrow.Dispose();

			return view;
		}
	}
}
