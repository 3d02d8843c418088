using System;
using System.Linq;
using System.Threading;
using Android.App;
using Android.StandIn;
using Android.Views;
using Android.Widget;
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

		// The app started on a connected device whose database holds the messages, processed as the
		// message service processes them, then the settings given and what prepare does through
		// BusLogic; its servers are a closed port on this machine, so what it sends stays in the
		// portal outbox.
		public static AppOnPhone StartConnected(string[] messages, Action<BusLogic> prepare = null, params (string Name, string Value)[] settings)
		{
			AppOnPhone app = new AppOnPhone();
			try
			{
				BusLogic busLogic = app.Folder.StartBusLogic(PhoneFolder.ClosedPort, PhoneFolder.ClosedPort);
				if (messages.Length > 0)
				{
					app.Folder.PutInInbox(messages);
					ProcessInbox(busLogic);
				}
				Assert.True(busLogic.UpdateMainSetting("DeviceConnectStatus", (int)iJob2Settings.DeviceConnectStatus.Connected), busLogic.GetLastError());
				Assert.True(busLogic.UpdateMainSetting("PortalDestination", "DEMO"), busLogic.GetLastError());
				foreach ((string name, string value) in settings)
					Assert.True(busLogic.UpdateMainSetting(name, value), busLogic.GetLastError());
				prepare?.Invoke(app.Folder.StartBusLogic());
				app.Start();
				return app;
			}
			catch
			{
				app.Dispose();
				throw;
			}
		}

		// Runs the message service until it has processed the inbox once.
		private static void ProcessInbox(BusLogic busLogic)
		{
			ManualResetEventSlim finished = new ManualResetEventSlim(), stopped = new ManualResetEventSlim();
			IMS ims = busLogic.IMS;
			ims.IMSProcessIncomingFinishedEventHandler += (sender, e) => finished.Set();
			ims.IMSStoppedEventHandler += (sender, e) => stopped.Set();
			Assert.True(ims.Start(), ims.GetLastError());
			Assert.True(ims.EnableIncomingMessageProcessing(), ims.GetLastError());
			Assert.True(finished.Wait(TimeSpan.FromSeconds(30)));
			ims.Stop();
			Assert.True(stopped.Wait(TimeSpan.FromSeconds(30)));
		}

		public void Start()
		{
			Phone.StartLauncher(typeof(Glob).Assembly);
		}

		// Waits until a screen of type T other than the one before is on top and has finished
		// loading.
		public T WaitFor<T>(Activity before = null) where T : Activity
		{
			Assert.True(Phone.WaitFor(() => Phone.CurrentActivity is T screen && screen != before && (!(screen is iJobActivity loading) || loading.BackgroundLoadHasFinished), 30000),
				"Waiting for " + typeof(T).Name + "\n" + Phone.Describe());
			Phone.WaitIdle();
			return (T)Phone.CurrentActivity;
		}

		public View View(string name)
		{
			View view = Phone.FindView(name);
			Assert.True(view != null, "No view " + name + "\n" + Phone.Describe());
			return view;
		}

		public string Text(string name)
		{
			TextView view = (TextView)View(name);
			return Phone.RunOnUi(() => view.Text);
		}

		public void Type(string field, string text)
		{
			Phone.Type((TextView)View(field), text);
		}

		public void Tap(string name)
		{
			Phone.Tap(View(name));
			Phone.WaitIdle();
		}

		public void PickRow(string list, int row)
		{
			Phone.PickRow((AdapterView)View(list), row);
			Phone.WaitIdle();
		}

		// From the dashboard to the diary.
		public ActivityDiary OpenDiary()
		{
			WaitFor<ActivityDashboard>();
			Tap("button_diary");
			return WaitFor<ActivityDiary>();
		}

		// From the dashboard to the diary with the first day's first job selected.
		public void SelectJob()
		{
			OpenDiary();
			PickRow("DiaryListView", 0);
			PickRow("DiaryListView", 0);
		}

		// From the dashboard to the first day's first job and Next: the job at its first question.
		public ActivityJobDetail OpenJob()
		{
			SelectJob();
			Tap("NextArrow");
			return WaitFor<ActivityJobDetail>();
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
