namespace Origin.iJob2.Model
{
	/// <summary>
	/// Handler for the UpdateCADProgress event
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="e"></param>
	public delegate void CADProgressUpdateEventHandler(object sender, CADProgressUpdateEventArgs e);
}
