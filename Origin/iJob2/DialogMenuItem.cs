namespace Origin.iJob2
{
	/// <summary>
	/// The entries of the main and job menus. A click is reported by this value, so the menus may
	/// list any subset of them in any order.
	/// </summary>
	public enum DialogMenuItemType
	{
		Dashboard,
		Diary,
		NewJob,
		SendAndReceive,
		ViewLog,
		JobActions,
		DeleteJob,
		AbortJob
	}

	/// <summary>
	/// One row of a popup menu: icon, title, subtitle, what it does, and whether choosing it opens
	/// a further menu (shown as an arrow; New job with more than one template).
	/// </summary>
	public class DialogMenuItem
	{
		public string Title;
		public string Subtitle;
		public int DrawableID;
		public DialogMenuItemType ItemType;
		public bool HasSubMenu;

		public DialogMenuItem(string title, string subtitle, int drawableID, DialogMenuItemType itemType, bool hasSubMenu)
		{
			Title = title;
			Subtitle = subtitle;
			DrawableID = drawableID;
			ItemType = itemType;
			HasSubMenu = hasSubMenu;
		}
	}
}
