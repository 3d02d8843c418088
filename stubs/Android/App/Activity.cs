// Stand-in for Android.App.Activity (a screen with its window, lifecycle, results and
// permission requests), the Activity attribute, Application and ActivityManager.
using System;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.StandIn;
using Android.Views;

namespace Android.App
{
	public enum Result
	{
		Canceled = 0,
		Ok = -1
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	public sealed class ActivityAttribute : Attribute
	{
		public bool MainLauncher { get; set; }
		public string Label { get; set; }
		public string Icon { get; set; }
		public string Theme { get; set; }
		public bool NoHistory { get; set; }
		public ConfigChanges ConfigurationChanges { get; set; }
		public SoftInput WindowSoftInputMode { get; set; }
		public ScreenOrientation ScreenOrientation { get; set; }
	}

	public class Activity : ContextWrapper
	{
		/// <summary>
		/// Where the activity is in its lifecycle.
		/// </summary>
		internal enum Stage
		{
			New,
			Created,
			Started,
			Resumed,
			Paused,
			Stopped,
			Destroyed
		}

		private Window _window;

		public Activity()
		{
			Title = GetType().GetCustomAttributes(typeof(ActivityAttribute), false).Cast<ActivityAttribute>().FirstOrDefault()?.Label;
		}

		internal Stage State { get; set; }

		/// <summary>
		/// The activity that started this one for a result, with its request code.
		/// </summary>
		internal Activity ResultTo { get; set; }
		internal int RequestCode { get; set; } = -1;
		internal Result ResultCode { get; private set; } = Result.Canceled;
		internal Intent ResultData { get; private set; }

		public Intent Intent { get; set; }
		public string Title { get; set; }
		public Window Window => _window ??= new Window(this);
		public Application Application => Application.Instance;
		public bool IsFinishing { get; private set; }
		public View CurrentFocus => Window.CurrentFocus;
		public IWindowManager WindowManager => WindowManagerImpl.Instance;

		protected virtual void OnCreate(Bundle savedInstanceState)
		{
		}

		protected virtual void OnStart()
		{
		}

		protected virtual void OnResume()
		{
		}

		protected virtual void OnPause()
		{
		}

		protected virtual void OnStop()
		{
		}

		protected virtual void OnDestroy()
		{
		}

		protected virtual void OnSaveInstanceState(Bundle outState)
		{
		}

		protected virtual void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
		{
		}

		public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
		{
		}

		public virtual void OnBackPressed() => Finish();

		/// <summary>
		/// Ends the activity: after the current work on the UI thread it is paused, taken off the
		/// back stack (its result going to the activity that asked for one), the one below is
		/// resumed, and it is destroyed.
		/// </summary>
		public virtual void Finish()
		{
			if (IsFinishing)
				return;
			IsFinishing = true;
			UiThread.Post(() => ActivityStack.Destroy(this));
		}

		public void SetResult(Result resultCode) => SetResult(resultCode, null);

		public void SetResult(Result resultCode, Intent data)
		{
			ResultCode = resultCode;
			ResultData = data;
		}

		public void StartActivityForResult(Intent intent, int requestCode) => ActivityStack.Start(this, intent, requestCode);

		/// <summary>
		/// Runs the action at once on the UI thread, or posts it there from any other thread.
		/// </summary>
		public void RunOnUiThread(Action action)
		{
			if (UiThread.IsCurrent)
				action();
			else
				UiThread.Post(action);
		}

		public void SetContentView(int layoutResID) => Window.SetContentView(layoutResID);

		public void SetContentView(View view) => Window.SetContentView(view, null);

		public void AddContentView(View view, ViewGroup.LayoutParams @params) => Window.AddContentView(view, @params);

		public View FindViewById(int id) => Window.Decor.FindViewById(id);

		public T FindViewById<T>(int id) where T : View => Window.Decor.FindViewById<T>(id);

		public bool RequestWindowFeature(WindowFeatures featureId) => Window.RequestFeature(featureId);

		/// <summary>
		/// The phone asks the user, which pauses the activity; the answer, as the phone's
		/// permission setting gives it, comes to OnRequestPermissionsResult before it resumes.
		/// </summary>
		public void RequestPermissions(string[] permissions, int requestCode)
		{
			UiThread.Post(() =>
			{
				bool resumed = State == Stage.Resumed;
				if (resumed)
					ActivityStack.Pause(this);
				OnRequestPermissionsResult(requestCode, permissions, permissions.Select(CheckSelfPermission).ToArray());
				if (resumed && !IsFinishing)
					ActivityStack.Resume(this);
			});
		}

		internal void PerformCreate(Bundle savedInstanceState) => OnCreate(savedInstanceState);
		internal void PerformStart() => OnStart();
		internal void PerformResume() => OnResume();
		internal void PerformPause() => OnPause();
		internal void PerformStop() => OnStop();
		internal void PerformDestroy() => OnDestroy();
		internal void PerformSaveInstanceState(Bundle outState) => OnSaveInstanceState(outState);
		internal void PerformActivityResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);
	}

	/// <summary>
	/// The app's process-wide context.
	/// </summary>
	public class Application : ContextWrapper
	{
		private static readonly Lazy<Application> _instance = new Lazy<Application>(() => new Application());

		public static Context Context => Instance;

		internal static Application Instance => _instance.Value;
	}

	public class ActivityManager : Java.Lang.Object
	{
		public class MemoryInfo : Java.Lang.Object
		{
			public long AvailMem { get; set; }
		}

		/// <summary>
		/// The memory the process may still use stands in for the phone's.
		/// </summary>
		public void GetMemoryInfo(MemoryInfo outInfo)
		{
			GCMemoryInfo info = GC.GetGCMemoryInfo();
			outInfo.AvailMem = Math.Max(0, info.TotalAvailableMemoryBytes - info.MemoryLoadBytes);
		}
	}
}
