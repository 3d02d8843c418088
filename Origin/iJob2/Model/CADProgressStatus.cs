namespace Origin.iJob2.Model
{
	/// <summary>
	/// The status of the connection
	/// </summary>
	public enum CADProgressStatus
	{
		/// <summary>
		/// Zero is the default, so a status that was never set reads as Connecting.
		/// </summary>
		Connecting = 0,
		DownloadingMessages = 1,
		ProcessingMessages = 2,
		Failed = 3,
		Succeeded = 4
	}
}
