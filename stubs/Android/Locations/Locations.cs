// Stand-in for Android.Locations: the location manager hands the phone's GPS fixes to the
// listeners registered for the GPS provider, on the UI thread.
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Runtime;
using Android.StandIn;

namespace Android.Locations
{
	public enum Availability
	{
	}

	public interface ILocationListener : IJavaObject
	{
		void OnLocationChanged(Location location);
		void OnProviderDisabled(string provider);
		void OnProviderEnabled(string provider);
		void OnStatusChanged(string provider, [GeneratedEnum] Availability status, Bundle extras);
	}

	public class Location : Java.Lang.Object
	{
		public Location(string provider)
		{
			Provider = provider;
		}

		public Location(Location l)
		{
			Provider = l.Provider;
			Latitude = l.Latitude;
			Longitude = l.Longitude;
			Accuracy = l.Accuracy;
			Time = l.Time;
		}

		public string Provider { get; set; }
		public double Latitude { get; set; }
		public double Longitude { get; set; }

		/// <summary>
		/// Metres.
		/// </summary>
		public float Accuracy { get; set; }

		/// <summary>
		/// Milliseconds since 1970 (UTC).
		/// </summary>
		public long Time { get; set; }
	}

	public class LocationManager : Java.Lang.Object
	{
		public const string GpsProvider = "gps";

		internal static readonly LocationManager Instance = new LocationManager();

		private readonly List<(string Provider, ILocationListener Listener)> _listeners = new List<(string, ILocationListener)>();

		/// <summary>
		/// Registers the listener for the provider's fixes, in place of an earlier registration
		/// of the same listener.
		/// </summary>
		public void RequestLocationUpdates(string provider, long minTime, float minDistance, ILocationListener listener)
		{
			lock (_listeners)
			{
				_listeners.RemoveAll(l => l.Listener == listener);
				_listeners.Add((provider, listener));
			}
		}

		public void RemoveUpdates(ILocationListener listener)
		{
			lock (_listeners)
				_listeners.RemoveAll(l => l.Listener == listener);
		}

		/// <summary>
		/// A fix from the GPS, for each listener of the GPS provider.
		/// </summary>
		internal void GiveFix(Location fix)
		{
			ILocationListener[] listeners;
			lock (_listeners)
				listeners = _listeners.Where(l => l.Provider == GpsProvider).Select(l => l.Listener).ToArray();
			foreach (ILocationListener listener in listeners)
				UiThread.Post(() => listener.OnLocationChanged(new Location(fix)));
		}
	}
}
