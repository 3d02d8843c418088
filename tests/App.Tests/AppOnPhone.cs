using System;
using System.Linq;
using System.Threading;
using Android.App;
using Android.StandIn;
using Android.Views;
using Origin.iJob2;
using Origin.iJob2.Model;
using Xunit;

namespace App.Tests
{
	// The app on the phone stand-in, started as the device program starts it, on a fresh data
	// folder. At the end its screens are closed, its message service stopped and its globals
	// dropped, so the next test starts the app anew.
	internal sealed class AppOnPhone : IDisposable
	{
		public readonly PhoneFolder Folder = new PhoneFolder();

		public AppOnPhone(bool permissionsGranted = true)
		{
			Phone.PermissionsGranted = permissionsGranted;
		}

		public void Start()
		{
			Phone.StartLauncher(typeof(Glob).Assembly);
		}

		// Waits until the screen of type T is on top and has finished loading.
		public T WaitFor<T>() where T : Activity
		{
			Assert.True(Phone.WaitFor(() => Phone.CurrentActivity is T, 30000), "Waiting for " + typeof(T).Name + "\n" + Phone.Describe());
			Phone.WaitIdle();
			return (T)Phone.CurrentActivity;
		}

		public View View(string name)
		{
			View view = Phone.FindView(name);
			Assert.True(view != null, "No view " + name + "\n" + Phone.Describe());
			return view;
		}

		public void Dispose()
		{
			Phone.RunOnUi(() =>
			{
				foreach (Activity activity in Phone.Activities.Reverse())
					activity.Finish();
			});
			Phone.WaitFor(() => Phone.Activities.Count == 0, 30000);
			GlobalData globals = Glob.GData;
			if (globals != null && globals.BusLogic.iJob2Settings.deviceConnectStatus != iJob2Settings.DeviceConnectStatus.NotConnected)
			{
				ManualResetEventSlim stopped = new ManualResetEventSlim();
				globals.BusLogic.IMS.IMSStoppedEventHandler += (sender, e) => stopped.Set();
				globals.BusLogic.IMS.Stop();
				stopped.Wait(TimeSpan.FromSeconds(60));
			}
			Glob.GData = null;
			Phone.TakeToasts();
			Phone.TakeCrashes();
			Phone.PermissionsGranted = true;
			Folder.Dispose();
		}
	}
}
