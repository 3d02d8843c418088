/*
 * Pairs an integer ID with a string code for one job detail list; the constructor sets both
 * through the setters, which store them without checks.
 */
using Origin.GenLib;

namespace Origin.iJob2
{
	// JobDetailList class
	public class JobDetailList
	{
		int ID;	
		string code;
			
		public JobDetailList(int newID, string newCode)
		{
			SetID(newID);
			SetCode(newCode);
		} // JobDetailList()

		public int GetID()
		{
			return ID;
		} // GetID()

		public string GetCode()
		{
			return code;
		} // GetCode()

		public void SetID(int newID)
		{
			ID = newID;
		} // SetID()

		public void SetCode(string newCode)
		{
			code = newCode;
		} // SetCode()
	} // JobDetailList
} // Origin.iJob2
