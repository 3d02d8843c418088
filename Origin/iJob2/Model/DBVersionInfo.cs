using System;

namespace Origin.iJob2.Model
{
	/// <summary>
	/// Struct for returning the version info of a database
	/// </summary>
	public struct DBVersionInfo
	{
        /// <summary>
        /// DB Version, as stated in Version table
        /// </summary>
        public int SupportedDBVersion;
        /// <summary>
        /// DB Version, as stated in originalVersion table
        /// </summary>
        public int OriginalDBVersion;
        /// <summary>
        /// Status of the database version
        /// </summary>
        public DBVersionStatus VersionStatus;
	}
}
