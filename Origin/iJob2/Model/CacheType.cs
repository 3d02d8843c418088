
namespace Origin.iJob2.Model
{
	/// <summary>
	/// Cache types to use.
	/// </summary>
	public enum CacheType
	{
		/// <summary>
		/// For storing info from lookup queries on dropdowns.
		/// </summary>
		SublistDBLookup = 0,
		/// <summary>
		/// For credentials from GetGeneralSettings.
		/// </summary>
		Credentials = 1
	}
}
