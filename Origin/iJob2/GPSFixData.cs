/*
 * Holds one location together with the local time it was stored. It grades that fix as NoFix,
 * TooOld or OK against a freshness timeout. It clones by building a new Location, so the copy
 * never shares the original object.
 */
using System;
using Android.Content;
using Android.Locations;

namespace Origin.iJob2
{
	public class GPSFixData : ICloneable
	{
		public Location Location;
		public DateTime LocationSetTime;

		public GPSFixData ()
		{
			Location = null;
		}

		public GPSFixIntegrity GetGPSFixIntegrity(int msFreshnessTimeout)
		{
			return (GetGPSFixIntegrity(TimeSpan.FromMilliseconds(msFreshnessTimeout)));
		}

		public GPSFixIntegrity GetGPSFixIntegrity(TimeSpan tsFreshnessTimeout)
		{
			if (Location == null)
				return (GPSFixIntegrity.NoFix);
				
			// The test is strictly greater, so with a 5000 ms timeout a fix 6 s old is TooOld but
			// one exactly 5 s old is OK.
			if ((DateTime.Now - LocationSetTime) > tsFreshnessTimeout)
				return (GPSFixIntegrity.TooOld);

			return (GPSFixIntegrity.OK);
		}
		
		public Object Clone()
		{
			GPSFixData newGPSFixData = new GPSFixData();
			newGPSFixData.LocationSetTime = LocationSetTime;
			
			if (Location != null)
			{
				// Use the copy constructor to avoid internal copy()s
				newGPSFixData.Location = new Location(Location);
			}

			return (newGPSFixData);
		}
	}
}
