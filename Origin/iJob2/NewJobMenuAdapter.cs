using System.Collections.Generic;

using Android.Content;

namespace Origin.iJob2
{
	/// <summary>
	/// Shows the job templates of the new-job menu as menu rows: the new-job icon and the
	/// template's description, with no subtitle or arrow. Row positions are the list's indexes.
	/// </summary>
	public class NewJobMenuAdapter : MenuAdapter
	{
		public NewJobMenuAdapter(Context context, List<NewJobMenuItem> menuItems)
			: base(context, menuItems.ConvertAll(item => new DialogMenuItem(item.Description, null, Resource.Drawable.Jet, DialogMenuItemType.NewJob, false)))
		{
		}
	}
}
