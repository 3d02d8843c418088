namespace Origin.iJob2.Model
{
	/// <summary>
	/// Lists the possible reasons why CompleteJob may fail.
	/// </summary>
	public enum CompleteJobFailureReason
	{
		/// <summary>
		/// Zero is NoFailure, so a default value means success.
		/// </summary>
		NoFailure = 0,
		IncompleteHeader = 1,
		IncompleteDetail = 2,
		IncompleteAction = 3,
		RedundantAction = 4,
		UserCancelled = 5
	}
}
