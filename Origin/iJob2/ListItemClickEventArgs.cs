using System;

namespace Origin.iJob2
{
	/// <summary>
	/// Carries the row that was tapped in a SelectedAdapter list; Position indexes the adapter's
	/// list items.
	/// </summary>
	public class ListItemClickEventArgs : EventArgs
	{
		public int Position;

		public ListItemClickEventArgs(int position)
		{
			Position = position;
		}
	}
}
