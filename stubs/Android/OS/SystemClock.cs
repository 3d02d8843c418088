// Stand-in for Android.OS.SystemClock: milliseconds since the process started.
using System.Diagnostics;

namespace Android.OS
{
	public static class SystemClock
	{
		private static readonly Stopwatch _clock = Stopwatch.StartNew();

		public static long ElapsedRealtime() => _clock.ElapsedMilliseconds;
		public static long UptimeMillis() => _clock.ElapsedMilliseconds;
	}
}
