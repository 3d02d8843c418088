namespace Origin.iSite.Portal
{
	/// <summary>
	/// Encapsulates the cargo needed on initialising the PortalCore object
	/// </summary>
	public struct PortalCoreArgs
	{
		/// <summary>
		/// Both access objects are required; their matching Args fields are handed to each object's
		/// Initialise.
		/// </summary>
		public IPortalDataAccess PortalDataAccess;
		public IGatewayAccess GatewayAccess;
		public object PortalDataAccessArgs;
		public object GatewayAccessArgs;
	}
}
