namespace Origin.iJob2
{
	/// <summary>
	/// The fixed toolbar layouts that SetupToolbar builds, named by the buttons they hold from left
	/// to right: the main and job menus, Previous, Next, Next unanswered (NU) and Contents.
	/// </summary>
	public enum ToolbarConfigType
	{
		MenusPrevNextContents,
		MenusPrevNext,
		MenusPrev,
		MenusPrevNextNUContents,
		Prev
	}
}
