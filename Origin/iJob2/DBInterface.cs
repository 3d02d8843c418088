using Origin.GenLib;

namespace Origin.iJob2
{
	/// <summary>
	/// Summary description for DBInterface
	/// </summary>
	public abstract class DBInterface
	{
		/// <summary>
		/// On true, sublistID is filled through the ref parameter; on false, GetLastError is
		/// expected to describe the failure.
		/// </summary>
		public abstract bool GetSublistIDFromCodeAndListID(string currentDetailValue, int currentListID, ref int sublistID);
		public abstract string GetLastError();
	} // DBInterface
} // Origin.iJob2
