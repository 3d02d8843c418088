using System.Collections.Generic;

using Android.Content;
using Android.Views;
using Android.Widget;
using Object = Java.Lang.Object;

namespace Origin.iJob2
{
	/// <summary>
	/// Shows the job templates of the new-job menu in the menu row layout: the new-job icon and the
	/// template's description, with no subtitle or arrow. Row positions are the list's indexes.
	/// </summary>
	public class NewJobMenuAdapter : BaseAdapter
	{
		LayoutInflater _layoutInflater;
		List<NewJobMenuItem> _menuItems;

		public NewJobMenuAdapter(Context context, List<NewJobMenuItem> menuItems)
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

			ImageView ivIcon = view.FindViewById<ImageView>(Resource.Id.ivMenuItemIcon);
			ivIcon.SetImageResource(Resource.Drawable.Jet);
			ivIcon.Dispose();

			TextView tvTitle = view.FindViewById<TextView>(Resource.Id.tvMenuItemTitle);
			tvTitle.Text = _menuItems[position].Description;
			tvTitle.Dispose();

			TextView tvSubtitle = view.FindViewById<TextView>(Resource.Id.tvMenuItemSubtitle);
			tvSubtitle.Visibility = ViewStates.Gone;
			tvSubtitle.Dispose();

			ImageView ivArrow = view.FindViewById<ImageView>(Resource.Id.ivMenuItemArrow);
			ivArrow.Visibility = ViewStates.Invisible;
			ivArrow.Dispose();

			return view;
		}
	}
}
