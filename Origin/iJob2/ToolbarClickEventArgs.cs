/*
 * Event arguments that report which toolbar button was clicked.
 */
using System;

namespace Origin.iJob2
{
	public class ToolbarClickEventArgs : EventArgs
	{
		public ToolbarButtonName	ToolbarButton;
	}
}
