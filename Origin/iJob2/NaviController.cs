using System;

using Android.App;
using Android.Content;

using Origin.iJob2.Model;

namespace Origin.iJob2
{
	/// <summary>
	/// Every screen change of the app goes through here. iJobActivity hides Activity.StartActivity
	/// and routes it to these methods, which call Android's StartActivity on the Activity-typed
	/// argument, so they do not come back into the hiding method. Whether the calling screen
	/// finishes itself is left to the caller.
	/// </summary>
	public static class NaviController
	{
		public static void StartActivity(Activity activity, Type type)
		{
			activity.StartActivity(type);
		}

		public static void StartActivity(Activity activity, Intent intent)
		{
			activity.StartActivity(intent);
		}

		/// <summary>
		/// Opens the first screen for the device's stored connect status. Glob must be initialised.
		/// </summary>
		public static void GoToFirstScreen(Activity activity)
		{
			GoToFirstScreen(activity, Glob.BusLogic.iJob2Settings.deviceConnectStatus);
		}

		/// <summary>
		/// A device not yet connected opens the device account screen, where it is connected; a
		/// connected device opens the dashboard; a device disconnected by the back office opens the
		/// device disconnect screen.
		/// </summary>
		public static void GoToFirstScreen(Activity activity, iJob2Settings.DeviceConnectStatus deviceConnectStatus)
		{
			switch (deviceConnectStatus)
			{
				case iJob2Settings.DeviceConnectStatus.Connected:
					StartActivity(activity, typeof(ActivityDashboard));
					break;

				case iJob2Settings.DeviceConnectStatus.Disconnected:
					StartActivity(activity, typeof(ActivityDeviceDisconnect));
					break;

				case iJob2Settings.DeviceConnectStatus.NotConnected:
				default:
					StartActivity(activity, typeof(ActivityDeviceAccount));
					break;
			}
		}
	}
}
