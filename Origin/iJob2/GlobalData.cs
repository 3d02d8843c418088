/*
 * Holds the app-wide state that Glob exposes: BusLogic, the current job, the latest GPS fix, the
 * app name and title, and saved screen state. InitialiseBusLogic builds BusLogic on the given
 * context's database and routes three IMS events to AppLog. It starts IMS only when the device
 * connect status is nonzero, then refreshes. RemoveIMSEventHandlers undoes the three hooks. Errors
 * go to the shared ErrorMessage store and are read back through GetLastError.
 */
using System;
using System.Timers;

using Android.Locations;
using Android.Telephony;
using Android.Content;
using Android.OS;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Android.Runtime;

using Origin.iJob2.Model;
using Android.App;

namespace Origin.iJob2
{
	public class GlobalData
	{
		public struct Const
		{
			public const string DBPath = "MideZoDB";
			public const int PollGPSDataInterval = 1000;
			public const int GPSLocationUpdatesMinTime = 2000;			// milliseconds
			public const int GPSLocationUpdatesMinDistance = 0;			// meters
		}

		// References
		public BusLogic BusLogic = null;
		
		// Current job
		public Job CurrentJob;
		
		// GPS data
		public GPSFixData LatestGPSFixData;

		// Application/Activity name
		public string AppName;
		public string ActivityTitle;

		/// <summary>
		/// Pairs a wall-clock moment with the SystemClock.ElapsedRealtime reading taken at that
		/// moment. A zero _elapsedRealTime means no base is set.
		/// </summary>
		private DateTime _baseTime;
		private long _elapsedRealTime;

		// Saved page state - for the Diary
		public ActivityDiary.PageState SavedDiaryPageState;

		// Saved scan mode - for the Barcode scanner
		public ActivityBarcodeScannerOverlay.ScanMode	CurrentBarcodeScanMode;

		public GlobalData()
		{
			// LatestGPSFixData is never null after construction; its Location starts null, which
			// GetGPSFixIntegrity reports as NoFix.
			LatestGPSFixData = new GPSFixData();
			// The bool result is ignored, because on failure both names still get the fallback
			// value and construction goes on.
			SetApplicationProperties();
			CurrentBarcodeScanMode = ActivityBarcodeScannerOverlay.ScanMode.FullScreen;
		}
		
		/// <summary>
		/// On failure, falls back to "MideZo" for both names so titles are never null, and
		/// records the error.
		/// </summary>
		public bool SetApplicationProperties()
		{
			try
			{
				AppName = ApplicationProperties.GetApplicationName();
				ActivityTitle = ApplicationProperties.GetActivityTitle();

				return true;
			}

			catch (Exception ev)
			{
				// Set defaults here to avoid embarrassment
				AppName = ActivityTitle = "MideZo";

				// Stores the exception text in ErrorMessage and returns false.
				return Failure("SetApplicationProperties", ev);
			}
		}

		public bool InitialiseBusLogic(Context newContext)
		{
			try
			{
				BusLogicSettings busLogicSettings = new BusLogicSettings();
				busLogicSettings.DBContext = newContext;
				busLogicSettings.DBPath = "MideZoDB";

				BusLogic = new BusLogic(busLogicSettings);

				// Register IMS event handlers
				BusLogic.IMS.IMSMessageEventHandler += this.IMSMessage;
				// These handlers are instance methods, so IMS keeps this GlobalData referenced
				// until RemoveIMSEventHandlers runs.
				BusLogic.IMS.IMSErrorEventHandler += this.IMSErrorOccurred;
				BusLogic.IMS.IMSDeviceDisconnectedEventHandler += this.IMSDeviceDisconnected;

				// Start IMS go go go!! but only if device has been connected
				if ((int)BusLogic.iJob2Settings.deviceConnectStatus != 0) 
				{
					if (!BusLogic.IMS.Start())
					{
						// Returns before DoRefresh, with the three handlers already registered.
						return Failure ("InitialiseBusLogic", "Failed to start IMS with error: " + BusLogic.IMS.GetLastError());
					}
				}

				// Now allowed to do refresh here, database must have been set up
				BusLogic.DoRefresh();

				return true;
			}

			catch (Exception ev)
			{
				// An exception from building BusLogic, starting IMS or refreshing ends here with
				// false; any handlers registered before the throw stay registered.
				return Failure("InitialiseBusLogic", ev);
			}
		}

		private void ClearBaseTime()
		{
			_baseTime = Origin.GenLib.MiscFunc.GetNullDate();
			// The zero here, not the date, is what GetCurrentTimeUsingBaseTime checks to fall back
			// to DateTime.Now.
			_elapsedRealTime = 0;
		}
				
		private void SetBaseTime(DateTime newBaseTime, long newElapsedRealTime)
		{
			_baseTime = newBaseTime;
			_elapsedRealTime = newElapsedRealTime;
		}
		
		public DateTime GetCurrentTimeUsingBaseTime()
		{
			if (_elapsedRealTime == 0)
			{
				return DateTime.Now;
			}

			// Example: a base of 10:00:00 set when ElapsedRealtime read 50000 gives 10:01:15 when
			// it reads 125000. ToLocalTime leaves a Local-kind base unchanged and treats other
			// kinds as UTC.
			return _baseTime.AddMilliseconds(SystemClock.ElapsedRealtime() - _elapsedRealTime).ToLocalTime();
		}
		
		private void IMSMessage(Object sender, IMSMessageEventArgs e)
		{
			// IMS messages and disconnects are logged as Info and IMS errors as Error, each with
			// AppLog.Module as the location.
			AppLog.LogMessage(AppLog.LogMT.Info, string.Format("IMS: {0}", e.Message));
		}

		private void IMSErrorOccurred(Object sender, IMSErrorEventArgs e)
		{
			AppLog.LogMessage(AppLog.LogMT.Error, string.Format("IMS reported an error: {0}", e.ErrorMessage));
		}
        
        private void IMSDeviceDisconnected(Object sender, IMSErrorEventArgs e)
		{
			AppLog.LogMessage(AppLog.LogMT.Info, string.Format("IMS: {0}", e.ErrorMessage));
		}
		
		public bool RemoveIMSEventHandlers()
		{
			try
			{
				// Removing a handler that was never added has no effect, so this works after a
				// partial InitialiseBusLogic; a null BusLogic throws and returns false.
				BusLogic.IMS.IMSMessageEventHandler -= this.IMSMessage;
				BusLogic.IMS.IMSErrorEventHandler -= this.IMSErrorOccurred;
				BusLogic.IMS.IMSDeviceDisconnectedEventHandler -= this.IMSDeviceDisconnected;

				return true;
			}
			
			catch (Exception ev)
			{
				return Failure("RemoveIMSEventHandlers", ev);
			}
		}

		public static void DisposeDialogIfNotNull(Dialog dialog)
		{
			// A null argument is ignored, so fields that were never created can be passed in
			// directly.
			if (dialog != null)
			{
				dialog.Dispose();
			}
		}


		public static void DisposeViewIfNotNull(View view)
		{
			if (view != null)
			{
				view.Dispose();
			}
		}

		public static void DisposeDialogPreferenceIfNotNull(Android.Preferences.DialogPreference dlgPref)
		{
			if (dlgPref != null)
			{
				dlgPref.Dispose();
			}
		}

		private bool Failure(string funcName, string message)
		{
			// These helpers forward to the static ErrorMessage store, so this object shares one
			// last-error slot with every other caller.
			return ErrorMessage.Failure(funcName, message);
		}

		private bool Failure(string funcName, Exception ev)
		{
			return ErrorMessage.Failure(funcName, ev);
		}
		
		private bool Failure(string funcName, string preamble, Exception ev)
		{
			return ErrorMessage.Failure(funcName, preamble, ev);
		}
		
		public string GetLastError()
		{
			// Returns the error stored last by any ErrorMessage caller, which may not come from
			// this object.
			return ErrorMessage.GetLastError();
		}
	}
}
