// Stand-in for Android's activity manager: the back stack of activities and the order of their
// lifecycle calls, all on the UI thread.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;

namespace Android.StandIn
{
	internal static class ActivityStack
	{
		private static readonly List<Activity> _stack = new List<Activity>();

		/// <summary>
		/// Bottom first. Only for the UI thread.
		/// </summary>
		public static IReadOnlyList<Activity> Activities => _stack.ToArray();

		public static Activity Top => _stack.Count == 0 ? null : _stack[_stack.Count - 1];

		/// <summary>
		/// Finds what the intent starts (throwing ActivityNotFoundException, as Android does, when
		/// nothing answers it) and starts it on the UI thread after the work there now. A request
		/// code of 0 or more asks for a result.
		/// </summary>
		public static void Start(Context from, Intent intent, int requestCode)
		{
			Type type = intent.ComponentType;
			if (type == null)
			{
				if (!Phone.AnswersAction(intent.Action))
					throw new ActivityNotFoundException("No Activity found to handle Intent { act=" + intent.Action + (intent.Data != null ? " dat=" + intent.Data : "") + " }");
				type = typeof(OutsideActivity);
			}
			else if (!typeof(Activity).IsAssignableFrom(type))
				throw new ActivityNotFoundException("Unable to find explicit activity class " + type.FullName);

			Activity caller = from as Activity;
			UiThread.Post(() => Launch(type, intent, requestCode >= 0 ? caller : null, requestCode));
		}

		/// <summary>
		/// Pauses the top activity, creates the new one on top and resumes it (unless it finished
		/// in OnCreate), then stops the one it covers.
		/// </summary>
		private static void Launch(Type type, Intent intent, Activity resultTo, int requestCode)
		{
			Activity below = Top;
			if (below != null)
				Pause(below);

			Activity activity = (Activity)Activator.CreateInstance(type);
			activity.Intent = intent;
			activity.ResultTo = resultTo;
			activity.RequestCode = requestCode;
			_stack.Add(activity);

			activity.State = Activity.Stage.Created;
			activity.PerformCreate(null);
			if (activity.IsFinishing)
				return;
			Resume(activity);
			if (below != null)
				Stop(below);
		}

		/// <summary>
		/// Ends a finishing activity: pause, off the stack, its result to the activity that asked,
		/// the one below resumed if this was on top, then stop and destroy, and its dialogs go.
		/// </summary>
		public static void Destroy(Activity activity)
		{
			if (!_stack.Contains(activity))
				return;
			bool wasTop = Top == activity;
			Pause(activity);
			_stack.Remove(activity);

			Activity resultTo = activity.ResultTo;
			if (resultTo != null && resultTo.State != Activity.Stage.Destroyed)
				resultTo.PerformActivityResult(activity.RequestCode, activity.ResultCode, activity.ResultData);
			if (wasTop && Top != null && !Top.IsFinishing)
				Resume(Top);

			Stop(activity);
			activity.State = Activity.Stage.Destroyed;
			activity.PerformDestroy();
			Phone.DismissDialogsOf(activity);
		}

		public static void Resume(Activity activity)
		{
			if (activity.State == Activity.Stage.Created || activity.State == Activity.Stage.Stopped)
			{
				activity.State = Activity.Stage.Started;
				activity.PerformStart();
			}
			activity.State = Activity.Stage.Resumed;
			activity.PerformResume();
			activity.Window.Visible = true;
		}

		public static void Pause(Activity activity)
		{
			if (activity.State != Activity.Stage.Resumed)
				return;
			activity.State = Activity.Stage.Paused;
			activity.PerformPause();
		}

		/// <summary>
		/// An activity that is covered, but not finishing, saves its state first.
		/// </summary>
		public static void Stop(Activity activity)
		{
			Pause(activity);
			if (activity.State != Activity.Stage.Paused && activity.State != Activity.Stage.Started)
				return;
			if (!activity.IsFinishing)
				activity.PerformSaveInstanceState(new Bundle());
			activity.State = Activity.Stage.Stopped;
			activity.PerformStop();
			activity.Window.Visible = false;
		}
	}

	/// <summary>
	/// The screen of another app, started by an intent's action: the phone's handler for that
	/// action decides when it finishes and with what result.
	/// </summary>
	internal sealed class OutsideActivity : Activity
	{
		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			Title = Intent.Action;
			Phone.HandleAction(this);
		}
	}
}
