using System;
using System.Globalization;

namespace Origin.iJob2
{
	// GPSInfo class
	public class GPSInfo
	{
		public double latitude;
		public double longitude;
		public int noOfSatellites;
		public double precision;
		public bool userConfirmedNoFix;
		public bool readingAccepted;

		public GPSInfo()
		{
			latitude = longitude = precision = 0;
			noOfSatellites = 0;
			userConfirmedNoFix = readingAccepted = false;
		} // GPSInfo()

		public GPSInfo(double newLatitude, double newLongitude,
			int newNoOfSatellites, double newPrecision,
			bool newUserConfirmedNoFix, bool newReadingAccepted)
		{
			latitude = newLatitude;
			longitude = newLongitude;
			noOfSatellites = newNoOfSatellites;
			precision = newPrecision;
			userConfirmedNoFix = newUserConfirmedNoFix;
			readingAccepted = newReadingAccepted;
		} // GPSInfo(initialised)

		public GPSInfo(string newData)
		{
			string[] splitString;

			// Expects exactly the six comma-separated fields written by GetDataAsString; fewer
			// fields throw IndexOutOfRangeException.
			splitString = newData.Split(new Char[] { ',' });

			// Parses with en-GB, as GetDataAsString writes it, whatever the device culture.
			CultureInfo cultInfo = new CultureInfo("en-GB");
			latitude = Double.Parse(splitString[0], cultInfo);
			longitude = Double.Parse(splitString[1], cultInfo);
			noOfSatellites = Int32.Parse(splitString[2]);
			precision = Double.Parse(splitString[3], cultInfo);
			userConfirmedNoFix = Boolean.Parse(splitString[4]);
			readingAccepted = Boolean.Parse(splitString[5]);
		} // GPSInfo(String data)

		public bool FixFound()
		{
			// A reading exactly on the equator or the prime meridian counts as no fix, since zero
			// marks "no reading".
			if ((latitude != 0) &&
				(longitude != 0))
			{
				return true;
			} // if
			else
			{
				return false;
			} // else
		} // FixFound()

		public bool FixAccepted()
		{
			if (FixFound() && readingAccepted)
			{
				return true;
			} // if
			else
			{
				return false;
			} // else
		} // FixAccepted()

		public bool InfoEntered()
		{
			// Entered means either an accepted fix or an explicit user confirmation that no fix
			// could be obtained.
			if (FixAccepted() ||
				userConfirmedNoFix == true)
			{	
				return true;
			} // if
			else
			{
				return false;
			} // else
		} // InfoEntered()
		
		public string GetDataAsString()
		{
			// Needed to use en-GB else the decimal separator in numbers like 8816.43523667
			// depends on the device culture

			CultureInfo cultInfo = new CultureInfo("en-GB");

			return String.Format("{0},{1},{2},{3},{4},{5}",
				latitude.ToString(cultInfo),
				longitude.ToString(cultInfo),
				noOfSatellites.ToString(), // won't need conversion as whole number only
				precision.ToString(cultInfo),
				userConfirmedNoFix.ToString(),
				readingAccepted.ToString());
		} // GetDataAsString()

		public string GetEnteredDataAsString()
		{
			string returnValue = null;

			if (InfoEntered())
			{
				// Null when nothing was entered, so an unconfirmed or unaccepted reading is not
				// stored.
				returnValue = GetDataAsString();
			} // if

			return returnValue;
		} // GetEnteredDataAsString()
	} // GPSInfo
} // Origin.iJob2
