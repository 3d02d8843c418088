namespace Origin.iJob2
{
	/// <summary>
	/// The buttons a toolbar can hold. SetupToolbar stores the value in each button's Tag as an
	/// int and ToolbarButtonClick casts it back, so the value only lives while the screen does.
	/// </summary>
	public enum ToolbarButtonName
	{
		MainMenu,
		Previous,
		Contents,
		Next,
		NextUnanswered,
		JobMenu
	}
}
