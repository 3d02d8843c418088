/*
 * Describes one toolbar button: its drawable plus either a click handler or a button name. The
 * handler constructor sets the name to MainMenu, and the name constructor leaves the handler null.
 */
using System;

namespace Origin.iJob2
{
	public struct ToolbarItemSetupInfo
	{
		public int					DrawableID;
		public ToolbarButtonName	ToolbarButton;
		public EventHandler			ClickEventHandler;

		public ToolbarItemSetupInfo(int newDrawableID,
			                        EventHandler newClickEventHandler)
		{
			DrawableID = newDrawableID;
			ToolbarButton = ToolbarButtonName.MainMenu;
			ClickEventHandler = newClickEventHandler;
		}

		public ToolbarItemSetupInfo(int newDrawableID,
			                        ToolbarButtonName newToolbarButton)
		{
			DrawableID = newDrawableID;
			ToolbarButton = newToolbarButton;
			ClickEventHandler = null;
		}
	}
}
