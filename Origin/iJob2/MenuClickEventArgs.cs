/*
 * Event arguments that report which dialog menu item type was clicked.
 */
using System;

namespace Origin.iJob2
{
	public class MenuClickEventArgs : EventArgs
	{
		public DialogMenuItemType	MenuItemType;
	}
}
