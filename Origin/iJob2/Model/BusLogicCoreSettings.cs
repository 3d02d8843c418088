
namespace Origin.iJob2.Model
{
	/// <summary>
	/// Data access settings for the business logic core.
	/// </summary>
	public struct BusLogicCoreSettings
	{
		/// <summary>
		/// Optional data access module (overrides the BPLC.IBLDataAccess)
		/// </summary>
		public IBusLogicDataAccess BLDA;
		/// <summary>
		/// Specific IMS Data Access connection
		/// </summary>
		public IBusLogicDataAccess IMSBLDA;
		/// <summary>
		/// Argument to pass to the BLDA builder
		/// </summary>
		public object BLDAArgs;
		/// <summary>
		/// Argument to pass to the IMSBLDA builder
		/// </summary>
		public object IMSBLDAArgs;
	}
}
