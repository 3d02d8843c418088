/*
 * Formats memory and thread diagnostics and logs them at Debug level through AppLog. It covers
 * native heap size and allocation, the device's available memory, and the current managed thread's
 * ID and name.
 */
using Android.Content;
using Android.OS;
using Android.Runtime;

using System.Threading;

namespace Origin.iJob2
{
	public class iJobDebug
	{
		public static string GetHeapMemoryString()
		{
			// Byte counts are divided by 1048576, so 3145728 bytes prints as "3.00MB", rounded to
			// two decimals.
			double totalMB = (double)Android.OS.Debug.NativeHeapSize / (double)1048576.0f;
			double usedMB = (double)Android.OS.Debug.NativeHeapAllocatedSize / (double)1048576.0f;
			
			return (string.Format("Total: {0:0.00}MB - Used: {1:0.00}MB", totalMB, usedMB));
		}
		
		public static void LogHeapMemory()
		{
			AppLog.LogMessage(AppLog.LogMT.Debug, "Heap Mem: " + GetHeapMemoryString());
		}

		public static string GetDeviceMemoryString(Context c)
		{
			Android.App.ActivityManager actManager = (Android.App.ActivityManager) c.GetSystemService(Context.ActivityService);
			Android.App.ActivityManager.MemoryInfo memInfo = new Android.App.ActivityManager.MemoryInfo();
		 
			// GetMemoryInfo fills memInfo in place; AvailMem is in bytes.
			actManager.GetMemoryInfo(memInfo);
			double availMB = (double)memInfo.AvailMem / (double)1048576.0f;

			return (string.Format("Available: {0:0.00}MB", availMB));
		}
		
		public static void LogDeviceMemory(Context c)
		{
			AppLog.LogMessage(AppLog.LogMT.Debug, "Device Mem: " + GetDeviceMemoryString(c));
		}
		
		public static void LogCurrentThread(string message)
		{
			// An unnamed thread's Name is null, which the concatenation prints as empty quotes.
			AppLog.LogMessage(AppLog.LogMT.Debug, "Thread " + Thread.CurrentThread.ManagedThreadId.ToString() + " ('" + Thread.CurrentThread.Name + 
				"'): " + message);
		}
	}
}
