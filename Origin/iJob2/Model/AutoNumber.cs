using System;

namespace Origin.iJob2.Model
{
	/// <summary>
	/// Tells the BL what to do with a Job or JobAction if the WorkCode has zero JobChecks or JobActionChecks
	/// </summary>
	public enum AutoActionResult
	{
		/// <summary>
		/// The values are explicit, so the number behind each result stays fixed if members are
		/// reordered.
		/// </summary>
		NoWorkNecessaryContinue = 0,
		NoWorkNecessaryCancel = 1,
		AutoActionNeedsDeleting = 2
	}

	/// <summary>
	/// Type of AutoNumber
	/// </summary>
	public enum AutoNumberType
	{
		Job = 0,
		JobAction = 1
	}

	/// <summary>
	/// Prefix, padding and next number of an AutoNumber.
	/// </summary>
	public struct AutoNumber
    {
        /// <summary>
        /// The prefix, padding and next number are held together, so all three describe the same
        /// numbering sequence.
        /// </summary>
        public string prefix;
        public Int32 padding;
        public Int32 nextNum;
    }
}
