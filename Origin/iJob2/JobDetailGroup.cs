using Origin.GenLib;

namespace Origin.iJob2
{
    // A group can carry a default value, namely the implicit value that will be used
    // for that particular group.
   
    public class JobDetailGroup: SimpleListItem
    {
		private byte[] defaultValue;
			
		/// <summary>
		/// The default value array is stored by reference, not copied.
		/// </summary>
		public JobDetailGroup(int newGroupID, string newCode, string newValue, int newOrder, bool newEnabledFlag,
			byte[] newDefaultValue): base(newGroupID, newCode, newValue, newOrder, newEnabledFlag)
		{	
			SetDefaultValue(newDefaultValue);
		} // JobDetailGroup()

		public byte[] GetDefaultValue()
		{
			return defaultValue;
		} // GetDefaultValue()

		public void SetDefaultValue(byte[] newDefaultValue)
		{
			defaultValue = newDefaultValue;
		} // SetDefaultValue()
    } // JobDetailGroup
} // Origin.iJob2
