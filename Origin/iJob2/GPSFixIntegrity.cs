namespace Origin.iJob2
{
	/// <summary>
	/// How usable the latest GPS fix is, as judged by GPSFixData.GetGPSFixIntegrity: no fix held,
	/// a fix older than the freshness timeout, or a fresh fix.
	/// </summary>
	public enum GPSFixIntegrity
	{
		NoFix,
		TooOld,
		OK
	}
}
